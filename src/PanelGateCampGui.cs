/*
 * Holds three small guild dialogs built on NGuiBase, and each one publishes itself through a
 * static sm_Instance from Awake until OnDestroy. NPanelGateCampGui highlights the formation set
 * for the gate in NConfigManager.LastGuildGate and shows a rights notice to members who are not
 * guild master. NPanelGuildAttendDlg draws the player's guild mark on start, and
 * NPanelGuildAttendHelpDlg only manages its instance.
 */
using UnityEngine; 

public class NPanelGateCampGui : NGuiBase 
{
	public static NPanelGateCampGui sm_Instance = null;

	// Member Variable..............
	public GameObject[] m_Forcus;

	// Awake() .. Initialize..
	void Awake() 
	{
		sm_Instance = this;
	}

	// Use this for initialization 
	protected override void Start() 
	{
		base.Start();
		UpdateGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}


	public void UpdateGui()
	{
		NFormationType type = NFormationType.FormationType_None;
		if(NGuildInven.sm_Instance != null)
		{
			if(NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst != null)
			{
				type = NGuildInven.sm_Instance.MyGuildInst.GuildCastleInst.GetDeckCampType((NGuildGate)NConfigManager.LastGuildGate);
			}
		}

		if(m_Forcus != null)
		{
			for(int i=0; i < m_Forcus.Length; i++)
			{
				GameObject fc = m_Forcus[i];
				if(fc == null)
					continue;

				// Slot i is shown only when the formation value is i+1. With no guild data the
				// type stays None and every slot is hidden.
				bool bActive = (type != NFormationType.FormationType_None && (int)type == i+1) ? true : false;
				fc.SetActive(bActive);
			}
		}
	}

	public void OnClick_SelectCamp(int idx)
	{
        if (NGuildInven.sm_Instance != null)
        {
            // Members who are not guild master get a notice with the localized rights message.
            if (!NGuildInven.sm_Instance.IsMaster)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null, string.Empty);
            }
        }
	}

}

//--------------------------- NPanelGuildAttendDlg -----------------------------
public class NPanelGuildAttendDlg : NGuiBase   
{
	static public NPanelGuildAttendDlg sm_Instance = null;
	
	public NGuildMark m_GuildMark;
	public UILabel m_TxGuildName;
	
	public NUpdateItemInfo[] m_ItemInfoList;
	public GameObject[] m_RewardPresentList;
	
	//-----------------------------------------------------
	protected virtual void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
		
		UpdateGuildAttendDlg();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	private void UpdateGuildAttendDlg()
	{
        NGuildInstance MyGuildInst = null;
        if (NGuildInven.sm_Instance != null)
        {
            MyGuildInst = NGuildInven.sm_Instance.MyGuildInst;
        }

		if(MyGuildInst != null)
		{
			if(m_GuildMark != null)
			{
				// The mark is drawn from two layers, layer1 first and then layer2, taken from the
				// guild's base info. Without a guild nothing is drawn.
				int[] markIdx = new int[2];
				markIdx[0] = MyGuildInst.BaseInfo.guild_mark_layer1;
				markIdx[1] = MyGuildInst.BaseInfo.guild_mark_layer2;

				m_GuildMark.InitGuildMark(markIdx);
			}
		}
	}
}

//--------------------------- NPanelGuildAttendHelpDlg -----------------------------
public class NPanelGuildAttendHelpDlg : NGuiBase   
{
	static public NPanelGuildAttendHelpDlg sm_Instance = null;
	
	public NPanelGuildAttendHelpDlg()
	{
		
	}
	
	//-----------------------------------------------------
	protected virtual void Awake()
	{
		// The static instance is the only state this dialog keeps up to date.
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected virtual void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
}
