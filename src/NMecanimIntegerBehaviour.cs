using UnityEngine;

/// <summary>
/// Sets an integer animator parameter on state enter or exit.
/// </summary>
public class NMecanimIntegerBehaviour : StateMachineBehaviour
{
	public enum NMecanimState
	{
		OnEnter,
		OnExit,
		OnTime,
	}

	public string m_ParamName;
	public int m_Value;

	public NMecanimState m_MecanimState = NMecanimState.OnExit;

	public float m_Time;

	public int m_InitValue;
	
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		// The value at entry is recorded so that exit does not overwrite a change made by
		// something else while the state ran.
		m_InitValue = animator.GetInteger( m_ParamName );
		if( m_MecanimState == NMecanimState.OnEnter )
		{
			animator.SetInteger( m_ParamName, m_Value );
		}
	}

	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( m_MecanimState == NMecanimState.OnExit
		    && animator.GetInteger( m_ParamName ) == m_InitValue)
		{
			animator.SetInteger( m_ParamName, m_Value );
		}
	}
}
