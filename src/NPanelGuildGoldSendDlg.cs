/*
 * Lets a guild member holding gold authority send guild gold to one user, named by ToUserSeq and
 * NickName. The amount typed or added by buttons is always passed through SetSendGold. That caps
 * it at the guild's gold and enables the send button only for amounts from 1,000 to 50,000.
 * Sending needs the authority, an amount in range and fewer than five sends so far. A confirmation
 * box then starts the session coroutine.
 */
using System;
using UnityEngine;

public class NPanelGuildGoldSendDlg : NGuiBase
{
	public static NPanelGuildGoldSendDlg sm_Instance = null;

	public UILabel m_TxGuildGold = null;
	public UILabel m_TxSendGold = null;
	public UILabel m_TxSendCount = null;

	public UIButton m_btnSendGold;
	ulong m_GuildGold = 0;
	ulong m_SendGold = 0;
	/// <summary>
	/// The recipient. It must be set by the caller before sending.
	/// </summary>
	protected ulong m_ToUserSeq = 0;
	public ulong ToUserSeq { get { return m_ToUserSeq; } set { m_ToUserSeq = value; } }
	protected string m_NickName = String.Empty;
	public string NickName { get { return m_NickName; } set { m_NickName = value; } }


	protected virtual void Awake( )
	{
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start( )
	{
		base.Start();
		UpdateGuildGoldSendDlg();
	}
	
	protected override void OnDestroy( )
	{
		base.OnDestroy( );
		sm_Instance = null;
	}

	public void UpdateGuildGoldSendDlg()
	{
		NGuildInstance	guildInst = null;
		if(NGuildInven.sm_Instance != null)
			guildInst = NGuildInven.sm_Instance.MyGuildInst;

		if(guildInst != null)
			m_GuildGold = guildInst.Gold;

		if(m_TxGuildGold != null)
			m_TxGuildGold.text = NUtil.GetMoneyString(m_GuildGold.ToString() );

		// Every refresh resets the amount to zero, which also disables the send button.
		SetSendGold(0);

		if (m_TxSendGold != null)
		{
			m_TxSendGold.text = NUtil.GetMoneyString(m_SendGold.ToString());
		}
		
		int iSendCount = NGuildInven.sm_Instance.GetSendGoldCount();
		// Shows how many sends are left out of five. Example: 2 sends already made shows 3.
		int iRemainder = 5 - iSendCount;
		if (m_TxSendCount != null)
		{
			m_TxSendCount.text = iRemainder.ToString();
		}	
	}

	public void OnClick_AddSendGold(int addGold)
	{
		m_SendGold += ((ulong)addGold);
		
		if (m_SendGold > m_GuildGold)
		{
			m_SendGold = m_GuildGold;
		}
		
		if (addGold == 0)
		{
			m_SendGold = 0;
		}
		
		SetSendGold(m_SendGold);
		
		if (m_TxSendGold != null)
		{
			m_TxSendGold.text = NUtil.GetMoneyString(m_SendGold.ToString());
		}
	}

	public void OnClick_SendGuildGold()
	{
		if( NGuildInven.sm_Instance.HaveAuthority( NGuildAuthority.Gold ) )
		{
			if (m_SendGold < 1000 || m_SendGold > 50000)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Guild_SendGold_Err1"), "1,000", "50,000"));
				return;
			}
			
			int iSendCount = NGuildInven.sm_Instance.GetSendGoldCount();
			// Sending is only offered after fewer than five sends. The fifth and later attempts
			// show a limit message instead.
			if (iSendCount < 5)
			{
				NMessageBoxYesNo.OpenMessageBoxYesNo(string.Format(NUtil.Localize("Guild_Gold_Send_Confirm"), m_NickName,NUtil.GetMoneyString(m_SendGold.ToString()) ), new NEventDelegate(this, "_SendGuildGold"));
			}
			else
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendGold_Err2"));
			}
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"));
		}
	}
	
	public void _SendGuildGold()
	{
		if(NSession.sm_Session != null)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildGoldSend(m_ToUserSeq, (uint)m_SendGold, m_NickName));
	}
	
	public void OnInput_SendGold(UILabel uiSendGold)
	{
		if (string.IsNullOrEmpty(uiSendGold.text))
		{
			uiSendGold.text = "0";
		}
		else
		{
			SetSendGold(NUtil.GetMoneyNumber(uiSendGold.text));
			uiSendGold.text = NUtil.GetMoneyString(m_SendGold.ToString());
		}
	}
	
	void SetSendGold(ulong sendGold)
	{
		m_SendGold = sendGold;
		
		if (m_SendGold > m_GuildGold)
		{
			m_SendGold = m_GuildGold;
		}
		
		// The button is disabled outside 1,000 to 50,000. This can happen after capping, for
		// example when the guild has under 1,000 gold.
		if (m_SendGold < 1000 || m_SendGold > 50000)
		{
			if (m_btnSendGold != null)
			{
				m_btnSendGold.enabled = false;
				m_btnSendGold.SetState(UIButtonColor.State.Disabled, true);
			}
		}
		else
		{
			if (m_btnSendGold != null)
			{
				m_btnSendGold.enabled = true;
				m_btnSendGold.SetState(UIButtonColor.State.Normal, true);
			}
		}
	}
}
