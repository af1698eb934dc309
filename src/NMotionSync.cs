/*
 * Adds each animator's root motion to the owning player's ability DeltaPosition in OnAnimatorMove,
 * raising small horizontal steps to a minimum size. The player is found once in Start from the
 * parent transform. Y motion is ignored, and no motion is added while the active skill is of Base
 * type.
 */
using UnityEngine;

public class NMotionSync : MonoBehaviour
{
	NPlayer m_Player = null;

    public NMotionSync()
    {
    }

    // Use this for initialization
    void Start()
    {
        if (transform.parent != null)
        {
            // Only looked up in Start, so a player attached to the parent later is not picked up.
            m_Player = transform.parent.GetComponent<NPlayer>();
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnAnimatorMove()
	{
		if(m_Player == null 
		   || m_Player.m_Ai == null
		   || m_Player.m_Ability == null)
			return;

		// Motion from all of the AI's animators is summed into one DeltaPosition.
		foreach(Animator child in m_Player.m_Ai.m_Animators)
		{
			if(child == null)
				continue;

			// This test does not depend on the child, so a Base-type active skill skips every
			// animator.
			if(m_Player.m_Ai.m_ActiveSkillData != null
				&& m_Player.m_Ai.m_ActiveSkillData.m_SkillType == NSkillType.Base)
			{
				continue;
			}

			if(child.deltaPosition != Vector3.zero)
			{
				// Nonzero X and Z steps are raised to at least 0.02 in size. With x=0.005 the
				// clamp gives 0.02, with x=0.05 it gives 0.05, with x=-0.01 it gives -0.02, and a
				// zero axis adds nothing.
				float clampDelta = 0.02f;
				Vector3 delta = m_Player.m_Ability.DeltaPosition;

				if(child.deltaPosition.x != 0)
				{
					if(child.deltaPosition.x > 0)	
						delta.x += Mathf.Clamp(child.deltaPosition.x, clampDelta, child.deltaPosition.x + clampDelta);
					else
						delta.x += Mathf.Clamp(child.deltaPosition.x, child.deltaPosition.x - clampDelta, -clampDelta);
				}
				if(child.deltaPosition.z != 0)
				{
					if(child.deltaPosition.z > 0)	
						delta.z += Mathf.Clamp(child.deltaPosition.z, clampDelta, child.deltaPosition.z + clampDelta);
					else
						delta.z += Mathf.Clamp(child.deltaPosition.z, child.deltaPosition.z - clampDelta, -clampDelta);
				}

				// Written back to the ability because Vector3 is a value type, so the changes to
				// delta are lost otherwise.
				m_Player.m_Ability.DeltaPosition = delta;
			}
		}
	}
}
