/*
 * Displays one incoming guild join request as a list row. UpdateGuiCo fills in the name, level,
 * battle point and card icon, and Update rebuilds the last-access label every frame. Accept and
 * Reject first check the viewer's join authority, then open a yes/no box that is given this
 * component and a callback name; those callbacks start session coroutines. Visit refuses the
 * viewer's own nickname and otherwise starts a visit coroutine. _ReqRecvInfo has to be assigned
 * before Update or UpdateGuiCo read it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NGuildRequestRecieveObjGui : MonoBehaviour
{
    [HideInInspector]
    public NetGuildJoinReqRecvInfo _ReqRecvInfo = null;
    public UILabel mMemberName = null;
    public UILabel mMemberLevel = null;
    public UILabel mMemberTroopBattle = null;
    public UILabel mMemberConnectTime = null;

    public UISprite mMemberIcon = null;
    public UISprite mMemberIconFrame = null;

	// Use this for initialization
	protected void Start () { }

    private void Update()
    {
        if (mMemberConnectTime != null)
        {
            // Server time is used when a session exists so the elapsed time is measured on the
            // same clock as last_login_time; local time is only the fallback.
            DateTime tTimeNow = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
            TimeSpan tTimeSpan = tTimeNow - _ReqRecvInfo.last_login_time;

            string tLabel = string.Empty;

            // Buckets: under an hour shows a moment-ago text, under 24 hours shows hours and
            // minutes, under 48 shows days and hours, and anything older shows days only. Example:
            // 30 elapsed hours fails the first two tests and lands in the third, giving Days 1 and
            // Hours 6.
            if (tTimeSpan.TotalMinutes < 60)
                tLabel = string.Format("{0} {1}", NUtil.Localize("Label_Common_LastAccessTime"), NUtil.Localize("Label_Common_MomentAgo"));
            else if (tTimeSpan.TotalHours < 24)
                tLabel = string.Format("{0} {1}", NUtil.Localize("Label_Common_LastAccessTime"), string.Format(NUtil.Localize("Fomat_Time_H_M"), tTimeSpan.Hours, tTimeSpan.Minutes));
            else if (tTimeSpan.TotalHours < 48)
                tLabel = string.Format("{0} {1}", NUtil.Localize("Label_Common_LastAccessTime"), string.Format(NUtil.Localize("Fomat_Time_D_H"), tTimeSpan.Days, tTimeSpan.Hours));
            else
                tLabel = string.Format("{0} {1}", NUtil.Localize("Label_Common_LastAccessTime"), string.Format(NUtil.Localize("Fomat_Time_D_Ago"), tTimeSpan.Days));

            mMemberConnectTime.text = tLabel;
        }
    }

    public IEnumerator UpdateGuiCo()
    {
        // Fields are read only after the current frame ends, so values assigned to _ReqRecvInfo
        // later in the same frame are still picked up.
        yield return new WaitForEndOfFrame();

        if (_ReqRecvInfo == null)
            yield break;

        if (mMemberLevel != null)
            mMemberLevel.text = string.Format("Lv.{0}", _ReqRecvInfo.user_level);

        if (mMemberName != null)
            mMemberName.text = _ReqRecvInfo.nick_name;

        if (mMemberTroopBattle != null)
            mMemberTroopBattle.text = NUtil.GetMoneyString(_ReqRecvInfo.battle_point.ToString());

        // If there is no data manager or the card index is unknown, tCardData stays null and the
        // icon and frame keep their previous look.
        NCardData tCardData = null;
        if (NDataManager.sm_Instance != null)
            tCardData = NDataManager.sm_Instance.FindCardData(_ReqRecvInfo.master_card_index);

        if (mMemberIcon != null && tCardData != null)
        {
            mMemberIcon.atlas = tCardData.GetCardAtlas();
            mMemberIcon.spriteName = tCardData.GetCardSpriteName();
        }
        if (mMemberIconFrame != null && tCardData != null)
            mMemberIconFrame.color = tCardData.GetCardAttributeColor(1f);
    }

    public void OnClick_Accept()
    {
        if (_ReqRecvInfo == null)
            return;

        // Accept and Reject share this authority check; without it only a permission message is
        // shown and nothing is sent.
        if (NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Join))
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format("{0} {1}", _ReqRecvInfo.nick_name, NUtil.Localize("WillAcceptGuildJoin")), this, "OnNotify_Accept");
        else
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null);
    }

    public void OnNotify_Accept()
    {
        if (NSession.sm_Session != null && _ReqRecvInfo != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildJoinReqAccept(_ReqRecvInfo));
    }

    public void OnClick_Reject()
    {
        if (_ReqRecvInfo == null)
            return;

        if (NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Join))
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format("{0} {1}", _ReqRecvInfo.nick_name, NUtil.Localize("WillRejectGuildJoin")), this, "OnNotify_Reject");
        else
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"), null);
    }

    public void OnNotify_Reject()
    {
        if (NSession.sm_Session != null && _ReqRecvInfo != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildJoinReqReject(_ReqRecvInfo.user_seq));
    }

    public void OnClick_Visit()
    {
        if (_ReqRecvInfo == null)
            return;
        // The self check compares nicknames, not user_seq.
        if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_NickName == _ReqRecvInfo.nick_name)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_VISIT_MYSELF"), null);
            return;
        }

        // Unity's object truth test, which is false for a null or destroyed session.
        if (NSession.sm_Session)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Visit(_ReqRecvInfo.user_seq, _ReqRecvInfo.nick_name, TroopType.Troop_Base));
    }
}
