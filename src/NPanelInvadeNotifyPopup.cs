/*
 * Shows a short popup with the nickname from an invasion history entry and closes itself after a
 * countdown. Its revenge button switches the lobby into invade mode.
 */
using UnityEngine;

public class NPanelInvadeNotifyPopup : NGuiBase
{
	public UILabel m_TxInvadeName;
	public UILabel m_TxInvadeTime;
	
	protected NetInvadeHistory m_Invade_history = null;
	public NetInvadeHistory Invade_history
	{
		get {return m_Invade_history;}
		set {m_Invade_history = value;}
	}
	
	/// <summary>
	/// Seconds left before the popup closes itself; set to five in Start.
	/// </summary>
	protected float m_DestroyTime; 
	
	protected void Start()
	{
		base.Start();
		m_DestroyTime = 5f; 
		UpdateInvadeNotifyPopupGui();
	}
	
	private void Update()
	{
		if(m_DestroyTime > 0f)
		{
			m_DestroyTime -= Time.deltaTime;
			
			// Shows the seconds left, rounded to the nearest whole number.
			if(m_TxInvadeTime != null) m_TxInvadeTime.text = Mathf.RoundToInt(m_DestroyTime).ToString();
			if(m_DestroyTime <= 0f)
			{
				// Zeroed so Update stops counting once the close has been called.
				m_DestroyTime = 0f; 
				OnClick_Close();
			}
		}
	}

	private void OnDestroy()
	{
	}

	private void UpdateInvadeNotifyPopupGui()
	{
		// Invade_history has to be assigned before Start runs, or the name label is left
		// unchanged.
		if(m_Invade_history != null && m_TxInvadeName != null)
		{
			m_TxInvadeName.text = m_Invade_history.target_nick_name;
		}
	}
	
	public void OnClick_Revenge()
	{
		if (NLobbyManager.sm_Instance != null)
		{
			NLobbyManager.sm_Instance.ChangeToInvade();
		}
	}
}
