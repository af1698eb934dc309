/*
 * Confirms a guild support gold donation. Start shows the per-time amount from
 * NConstantsCS.GuildSetting, or 0 when no guild inventory exists. OnClick_Ok starts the session's
 * support-gold coroutine and destroys this dialog right away.
 */
using UnityEngine;

public class NPanelSupportGoldDlg : NGuiBase
{
	public static NPanelSupportGoldDlg sm_Instance = null;

	public UILabel		m_txSupportGold;
	public UILabel		m_txTotalGold;

	//-----------------------------------------------------------
	//-----------------------------------------------------------
	// Use this for initialization
	protected virtual void Awake()
	{
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start() 
	{
		base.Start();

		UpdateSupportGoldDlg();
	}

	// Called when the object is destroyed
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	public void OnClick_Ok()
	{
		if( NSession.sm_Session != null )
		{
			NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_GuildSupportGold() );
		}
		
		// The dialog is destroyed even when there is no session, whether or not a request was
		// sent.
		Object.Destroy(this.gameObject);
	}

	public void UpdateSupportGoldDlg()
	{
		int supportGold = 0;
		if (NGuildInven.sm_Instance != null)
			supportGold = NConstantsCS.GuildSetting.SupportGoldPerTime;

		if(m_txSupportGold != null)
		{
			m_txSupportGold.text = supportGold.ToString();
		}
		
	}
	
}
