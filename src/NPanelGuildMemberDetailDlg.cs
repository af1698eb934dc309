/*
 * Shows one guild member's nickname, level and master card portrait from NetGuildMemberInfo. Start
 * draws the dialog once, so the property must be set before Start runs.
 */
using UnityEngine;

public class NPanelGuildMemberDetailDlg : NGuiBase
{
	//
	// *** Variable
	//
	protected NetGuildMemberInfo m_NetGuildMemberInfo = null;
	public NetGuildMemberInfo NetGuildMemberInfo
	{
		get
		{
			return m_NetGuildMemberInfo;
		}
		set
		{
			m_NetGuildMemberInfo = value;
		}
	}
	public UILabel m_TxUserName;
	public UILabel m_TxUserLevel;
	public UISprite m_SpPortraitFrame;
	public UISprite m_SpPortrait;

	
	
	//
	// *** MonoBehaviour Methods
	//
	protected override void Start()
	{
		base.Start();
		// Nothing is drawn if NetGuildMemberInfo is still null.
		UpdateGuildMemberDetailDlg();
	}
	
	//
	// *** Methods
	//
	public void OnClick_GiftGold()
	{
	}

	public void OnClick_GiftLottery()
	{
	}

	public void OnNotify_GiftLottery()
	{
	}

	public void OnClick_Visit()
	{
		NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"), null, string.Empty ); 
	}

	public void OnClick_KickOut()
	{
	}

	public void OnClick_GameFriend()
	{
		NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ServiceReady"), null, string.Empty ); 
	}

	public void UpdateGuildMemberDetailDlg()
	{
		if ( null == m_NetGuildMemberInfo )
		{
			return;
		}

		if ( m_TxUserName )
		{
			m_TxUserName.text = m_NetGuildMemberInfo.user_nickname;
		}

		if ( m_TxUserLevel )
		{
			// The level is derived from the member's experience through NDataManager.GetUserLevel.
			m_TxUserLevel.text = NDataManager.GetUserLevel((int)m_NetGuildMemberInfo.user_exp).ToString();
		}


		NCardData pkCardData = NDataManager.sm_Instance.FindCardData( m_NetGuildMemberInfo.master_card_index );
		if ( null != pkCardData && null != m_SpPortraitFrame )
		{
			// The frame takes the card's attribute color but keeps its own alpha.
			m_SpPortraitFrame.color = pkCardData.GetCardAttributeColor( m_SpPortraitFrame.color.a );
		}
		if ( null != pkCardData && null != m_SpPortrait )
		{
			m_SpPortrait.atlas = pkCardData.GetCardAtlas();
			m_SpPortrait.spriteName = pkCardData.GetCardSpriteName();
		}
	}
}
