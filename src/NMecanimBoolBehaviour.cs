using UnityEngine;

/// <summary>
/// Sets a bool animator parameter when the state is entered or exited, depending on m_MecanimState.
/// OnTime takes no action here.
/// </summary>
public class NMecanimBoolBehaviour : StateMachineBehaviour
{
	public enum NMecanimState
	{
		OnEnter,
		OnExit,
		OnTime,
	}
	public NMecanimState m_MecanimState;

	public string m_ParamName;
	public bool m_Value;

	public float m_Time;
	
	
	// OnStateEnter is called before OnStateEnter is called on any state inside this state machine
	override public void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( m_MecanimState == NMecanimState.OnEnter )
		{
			animator.SetBool( m_ParamName, m_Value );
		}
	}

	// OnStateExit is called before OnStateExit is called on any state inside this state machine
	override public void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
	{
		if( m_MecanimState == NMecanimState.OnExit )
		{
			animator.SetBool( m_ParamName, m_Value );
		}
	}
}
