/*
 * Repeats m_Event while a button is held: SetPressEvent arms it, Update waits m_PressStartDelay
 * seconds, then executes it every m_PressEventTime seconds until ResetPressEvent or Execute
 * returns false.
 */
using UnityEngine;

public class NPressButtonEvent : MonoBehaviour 
{
	public float	m_PressStartDelay = 0.5f;
	public float	m_PressEventTime = 0.1f;
	private float 	m_DelayAcc;
	private float 	m_EventAcc;
	
	public EventDelegate	m_Event = null;
	private bool 			m_Press = false;
    
	void Start()
	{
	
	}

    // Update is called once per frame
    void Update () 
	{
		if( false == m_Press)
		{
			return; 
		}
		if( m_PressStartDelay > m_DelayAcc )
		{
			m_DelayAcc += Time.deltaTime;
			return;
		}
		
		m_EventAcc += Time.deltaTime;
		if(m_PressEventTime > m_EventAcc)
		{
			return;
		}
		m_EventAcc = 0;
		
		if(null != m_Event )
			m_Press = m_Event.Execute();
	}
	
    public void SetPressEvent()
	{
		// Without an event nothing is armed.
		if( null == m_Event)
			return;
		m_Press = true;
		m_DelayAcc = 0;
	}
	
    public void ResetPressEvent()
	{
		m_Press = false;
		m_DelayAcc = 0;
	}
}
