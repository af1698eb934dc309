using UnityEngine;

/// <summary>
/// Makes sure the animator object has an NMeleeBehaviour, adding one with a collider if needed, and
/// starts with collision off.
/// </summary>
public class NMecanimMeleeBehaviour : StateMachineBehaviour
{
	public Vector3 m_Offset;

	NMeleeBehaviour m_MeleeBehaviour = null;

	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// find MeleeBehaviour
		m_MeleeBehaviour = animator.transform.GetComponent<NMeleeBehaviour>();
		if( m_MeleeBehaviour == null )
		{
			m_MeleeBehaviour = animator.transform.gameObject.AddComponent<NMeleeBehaviour>();
			m_MeleeBehaviour.CreateCollider();
		}
		
		if( m_MeleeBehaviour != null )
		{
			m_MeleeBehaviour.SetCollisionActive( false );
		}
	}
}
