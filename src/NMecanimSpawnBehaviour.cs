/*
 * Spawns a prefab when an animator state is entered and destroys it when that state exits. On
 * enter, any earlier spawn is destroyed, the prefab is instantiated and then placed by one of two
 * rules. A Cutscene is parented and zeroed locally, bound to the animator's parent as actor, and
 * played. Any other object is put under the shared spawn root at the animator parent's world pose.
 */
using UnityEngine;
using CinemaDirector;

public class NMecanimSpawnBehaviour : StateMachineBehaviour
{
	public GameObject m_SpawnPrefab;
	/// <summary>
	/// The single live spawn of this behaviour instance, destroyed on the next enter or on exit.
	/// </summary>
	GameObject m_SpawnObj;

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// Outside play mode nothing is spawned, so animator previews in the editor create no
		// objects.
		if( !Application.isPlaying )
			return;

		// 이전에 만들어졌던 Spawn 은 여기서 파괴해 준다.
		if( m_SpawnObj != null )
		{
            GameObject.Destroy(m_SpawnObj);
			m_SpawnObj = null;
		}

		GameObject spawnRoot = null;
		GameObject animator_parent = null;
		// The spawn root only comes from the NCineConfig singleton; without it the method
		// instantiates and then returns before placing.
		if( NCineConfig.sm_Instance )
			spawnRoot = NCineConfig.sm_Instance.GetSpawnRoot(false);

		if( animator.transform.parent != null )
			animator_parent = animator.transform.parent.gameObject;

		if( m_SpawnPrefab != null )
			m_SpawnObj = GameObject.Instantiate( m_SpawnPrefab );

		// An instantiated object can remain unplaced here, but it is still held in m_SpawnObj, so
		// exit or the next enter destroys it.
		if( m_SpawnObj == null || spawnRoot == null || animator_parent == null )
			return;

		// create spawn
		Cutscene cutscene = m_SpawnObj.GetComponent<Cutscene>();
		if( cutscene != null )
		{
			// A plain Instantiate result has no parent, so in practice ChildCine alone picks the
			// animator's parent over the spawn root.
			if( cutscene.ChildCine && m_SpawnObj.transform.parent == null )
			{
				m_SpawnObj.transform.parent = animator_parent.transform;
			}
			else
			{
				m_SpawnObj.transform.parent	= spawnRoot.transform;
			}
			m_SpawnObj.transform.localPosition = Vector3.zero;
			m_SpawnObj.transform.localRotation = Quaternion.identity;
			// Local scale is copied from the animator's parent, so a scaled character gets an
			// equally scaled cutscene.
			m_SpawnObj.transform.localScale = animator_parent.transform.localScale;

			// Every character track in the cutscene is retargeted to the animator's parent before
			// Play.
			CharacterTrackGroup[] charTrackgroups = m_SpawnObj.GetComponentsInChildren<CharacterTrackGroup>();
			foreach( CharacterTrackGroup charTrackgroup in charTrackgroups )
			{
				charTrackgroup.Actor = animator_parent.transform;
			}

			cutscene.Play();
		}
		else
		{            
			// Non-cutscene spawns use world position and rotation, so only the scale depends on
			// the spawn root's transform.
			m_SpawnObj.transform.parent = spawnRoot.transform;
			m_SpawnObj.transform.position = animator_parent.transform.position;
			m_SpawnObj.transform.rotation = animator_parent.transform.rotation;
            m_SpawnObj.transform.localScale = animator_parent.transform.localScale;
		}
	}

	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// Clearing the reference after Destroy keeps the next enter from destroying it again.
		if( m_SpawnObj != null )
		{
            GameObject.Destroy(m_SpawnObj);
			m_SpawnObj = null;
		}
	}
}
