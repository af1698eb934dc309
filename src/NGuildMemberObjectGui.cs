/*
 * Fills one guild member row from m_MemberInfo and turns its buttons into actions on that member.
 * UpdateGuildMemberObjectGui must be called after m_MemberInfo is set. It writes the labels, icon
 * and visibility flags once, while Update rewrites the last-access label every frame from the
 * server clock. The click handlers read the same m_MemberInfo to visit the member, open the member
 * option dialog or start a post to them. Several checks compare the member's nickname with the
 * local player's so the player's own row is treated differently.
 */
using UnityEngine;
using System;

public class NGuildMemberObjectGui : MonoBehaviour {
	/// <summary>
	/// Data for this row; the update and click methods all read it, so it must be assigned before
	/// UpdateGuildMemberObjectGui is called.
	/// </summary>
	public NetGuildMemberInfo m_MemberInfo = null;

	public UILabel mMemberName;
	public UILabel mMemberGrade;
	public UILabel mMemberLevel;
	public UILabel mMemberContribute;
	public UILabel mMemberTroopBattle;
	public UILabel mMemberConnectTime;
    public UILabel mMemberTax;

	public UISprite mMemberIcon;
	public UISprite mMemberIconFrame;

    public UISprite mInvite;
    public UISprite mOpition;

    public GameObject mAttendObj;
    public GameObject mPostSend;
    public GameObject mContributeObj;
    public GameObject mTaxObj;

    public UISprite m_Grade;

    /// <summary>
    /// Decides only whether mTaxObj is shown, and takes effect the next time
    /// UpdateGuildMemberObjectGui runs.
    /// </summary>
    [HideInInspector] public bool m_ShowTax;

	// Use this for initialization
	protected virtual void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(mMemberConnectTime != null && m_MemberInfo != null) {
			// Server time keeps the elapsed time independent of the device clock; DateTime.Now is
			// used only when there is no session.
			DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
			TimeSpan lastLoginTime = serverTime - m_MemberInfo.last_login_time;
			String message = string.Empty;
			// Buckets the elapsed time: under 60 minutes reads as a moment ago, under 24 hours as
			// hours and minutes, under 48 hours as days and hours, and anything longer as days.
			// For 30 hours the third case gives Days 1 and Hours 6; for 72 hours the last case
			// gives 3 days.
			if( lastLoginTime.TotalMinutes < 60.0) {
				message = String.Format("{0} {1}", NUtil.Localize("Label_Common_LastAccessTime"), NUtil.Localize("Label_Common_MomentAgo"));
			} else if( lastLoginTime.TotalHours < 24.0) {
				message = String.Format("{0} {1}",NUtil.Localize("Label_Common_LastAccessTime"), String.Format(NUtil.Localize("Fomat_Time_H_M"), lastLoginTime. Hours, lastLoginTime.Minutes));
			} else if( lastLoginTime.TotalHours < 48.0) {
				message = String.Format("{0} {1}",NUtil.Localize("Label_Common_LastAccessTime"), String.Format( NUtil.Localize( "Fomat_Time_D_H"), lastLoginTime.Days, lastLoginTime.Hours));
			} else {
				message = String.Format("{0} {1}", NUtil.Localize("Label_Common_LastAccessTime"), String.Format( NUtil.Localize("Fomat_Time_D_Ago"), lastLoginTime.Days));
			}

			mMemberConnectTime.text = message; 
		}
	}

	public virtual void UpdateGuildMemberObjectGui() {
		if(m_MemberInfo == null)
			return;

		if(mMemberName != null) {
			mMemberName.text = m_MemberInfo.user_nickname;
		}
		String gradeMessage = String.Empty;
		if(mMemberGrade != null) {
			// The localization key is built from the grade value's name, so each grade needs a
			// matching Label_Guild_ entry.
			gradeMessage = NUtil.Localize("Label_Guild_"+m_MemberInfo.guild_member_grade);
			mMemberGrade.text = gradeMessage;
		}

		if(m_Grade != null)
		{
			// The grade badge is shown only for Master (yellow) and SubMaster (gray) and is hidden
			// for every other grade.
			bool bshow = true;
			switch(m_MemberInfo.guild_member_grade)
			{
			case NGuildGrade.Master:
				m_Grade.color = Color.yellow;
				break;
			case NGuildGrade.SubMaster:
				m_Grade.color = Color.gray;
				break;
			default:
				bshow = false;
				break;
			}
			
			m_Grade.gameObject.SetActive(bshow);
		}

		if(mMemberLevel != null) {
			mMemberLevel.text = String.Format("Lv.{0}", m_MemberInfo.user_level);
		}

		NCardData masterCardData = null;
		if(NDataManager.sm_Instance != null) {
			// The member's master card supplies the portrait atlas, sprite and frame color; when
			// the card is not found or there is no data manager, the icon and frame keep their
			// previous look.
			masterCardData = NDataManager.sm_Instance.FindCardData(m_MemberInfo.master_card_index);
		}

		if(mMemberIcon != null && masterCardData != null) {
			mMemberIcon.atlas = masterCardData.GetCardAtlas();
			mMemberIcon.spriteName = masterCardData.GetCardSpriteName();
		}

		if(mMemberIconFrame != null && masterCardData != null) {
			mMemberIconFrame.color = masterCardData.GetCardAttributeColor(1f);
		}

		if(mMemberTax != null)
			mMemberTax.text = NUtil.GetMoneyString(m_MemberInfo.tax.ToString());

		if(mAttendObj != null) {
			if(IsAttendence()) { // 참여중
				mAttendObj.SetActive(true);
			} else {
				mAttendObj.SetActive(false);
			}
		}

		// The post button starts out visible and is hidden only on the row whose nickname matches
		// the local player's.
		if(mPostSend != null) {
			mPostSend.SetActive(true);
			if(NUserInstance.sm_Instance != null) {
				if(m_MemberInfo.user_nickname.Equals( NUserInstance.sm_Instance.m_NickName))
					mPostSend.SetActive(false);
			}
		}

		if(mMemberContribute != null) {
			mMemberContribute.text = NUtil.GetMoneyString(m_MemberInfo.contributiveness.ToString());
		}

		if(mMemberTroopBattle != null) {
			mMemberTroopBattle.text = NUtil.GetMoneyString(m_MemberInfo.battle_point.ToString());
		}

		if(mInvite != null)
		{
			if(NUserInstance.sm_Instance != null)
			{
				// Grays the invite sprite on the player's own row; when there is no user instance
				// the color is left unchanged.
				if (String.Equals(NUserInstance.sm_Instance.m_NickName, m_MemberInfo.user_nickname))
				{
					mInvite.color = Color.gray;
				}
				else mInvite.color = Color.white;
			}
		}

		if(mOpition != null)
		{
			// The option sprite color reflects the local player's grade, not the member's: white
			// for Master or SubMaster, who pass the check in OnClick_Option, and gray otherwise.
			if(NGuildInven.sm_Instance.GuildGrade == NGuildGrade.Master || NGuildInven.sm_Instance.GuildGrade == NGuildGrade.SubMaster)
			{
				mOpition.color = Color.white;
			}
			else
			{
				mOpition.color = Color.gray;
			}
		}

        if (mContributeObj != null)
        {
            mContributeObj.SetActive(true);
        }

        if (mTaxObj != null)
        {
            mTaxObj.SetActive(m_ShowTax);
        }
	}

	public void OnClick_VisitMemberTab()
	{
		// Requests the visit first, then records the member tab as both the reserved menu and the
		// last guild screen.
		OnClick_Visit();

		NSceneGuildRootGui.ToggleReservation = NSceneGuildRootGui.GuildMenu.GM_MEMBER;
		if (NGuildInven.sm_Instance)
		{
			NGuildInven.sm_Instance.GuildLastScreen = NGuildLastScreen.Guild_Member;
		}
	}

	public void OnClick_Visit()
	{
		if (NUserInstance.sm_Instance != null)
		{
			if (String.Equals(NUserInstance.sm_Instance.m_NickName, m_MemberInfo.user_nickname))
			{
				mInvite.color = Color.gray;
			}
		}

		if(NGuildManager.sm_Instance != null) {
			// Hands the member's seq and nickname to the guild manager to switch into visiting
			// that member.
			NGuildManager.sm_Instance.ChangeToVisit(m_MemberInfo.user_seq, m_MemberInfo.user_nickname);
		}
	}

    public void OnClick_Option()
    {
		// Defaults to Normal, so with no guild inventory the player is treated as lacking
		// authority and gets the error box.
		NGuildGrade nGuildGrade = NGuildGrade.Normal;
		
		if(NGuildInven.sm_Instance != null)
		{
            nGuildGrade = NGuildInven.sm_Instance.GuildGrade;
        }

		//if not master or submaster
        if (nGuildGrade != NGuildGrade.Master && nGuildGrade != NGuildGrade.SubMaster)
		{
			//Message_Guild_NeedPowerErr
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_NeedPowerErr"), null);
			return;
		}
		else
		{
	        // Opens the option dialog only when none is already open, and passes it this row's
	        // member data.
	        if (NPanelGuildMemberOptDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
			{
	            GameObject go = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildMemberOptDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	            if (go != null)
				{
	                NPanelGuildMemberOptDlg dlg = go.GetComponent<NPanelGuildMemberOptDlg>();
	                if (dlg != null)
				    {
                        dlg.MemberInfo = m_MemberInfo;
					}
				}
			}
		}
    }
	
	public void OnClick_SendMessge() {
		if(m_MemberInfo == null)
			return;
		
		GameObject go =  NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostSendBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if(go != null) {
			NPostSendMessage dlg = go.GetComponent<NPostSendMessage>();
			if(dlg != null) {
				// The post dialog is filled from a friend record, so the member's seq (as a
				// string), nickname and master card index are copied into one.
				NetFriendInfo friend = new NetFriendInfo();
				friend.user_seq = m_MemberInfo.user_seq.ToString();
				friend.nick_name = m_MemberInfo.user_nickname;
				friend.master_card_index = m_MemberInfo.master_card_index;
				dlg.UpdateSetPost(friend);
			}
		}
	}

	/// <summary>
	/// True when the attendance date matches today's date.
	/// </summary>
	public bool IsAttendence()
	{
		DateTime attendence_day;
		// Compares only the date parts, using server time when available. Any attendance time on
		// the same calendar day gives true, and an unparsable or missing attendence_day counts as
		// not attending.
		if(m_MemberInfo != null && DateTime.TryParse( m_MemberInfo.attendence_day, out attendence_day)) {
			if((NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now).Date == attendence_day.Date)
				return true;
		}

		return false;
	}

}
