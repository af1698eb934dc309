/*
 * Shows one entry in a guild search or ranking list from a NetGuildInfo: name, master, points,
 * rank and weekly rank change, member count against the castle-level cap, guild mark, join-mode
 * badge, own-guild highlight and PvP tier emblem. UpdateGuildSRObjGui redraws all of these and
 * runs from Start, so m_GuildInfo must be set before Start or the method called again afterwards.
 * The join button opens a confirmation; its callback checks battle point and level conditions,
 * then starts either a direct join or a join request through the session. The information button
 * opens the detail dialog from a cached guild instance, or otherwise asks the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NGuildSRObjectGui : MonoBehaviour
{
    [HideInInspector]
    public NetGuildInfo m_GuildInfo = null;

    public UILabel mGuildName = null;
    public UILabel mGuildMaster = null;
    public UILabel mGuildPoint = null;
    public UILabel mGuildRank = null;
    public UILabel mGuildLastRank = null;
    public UILabel mGuildMember = null;
    public UILabel mGuildIntro = null;

    public NGuildMark mGuildMark = null;

    public GameObject m_GuildPublic = null;
    public GameObject m_GuildProtected = null;

    public UISprite m_GuildTierEmblem = null;
    public UILabel m_GuildTireNum = null;
    public GameObject m_Emphasize = null;
    double m_RemainBattleTime = 0;

    // Use this for initialization
    protected virtual void Start()
    {
        // Clearing the rank-change label here keeps it blank when m_GuildInfo is still null and
        // the update below returns early.
        if (mGuildLastRank != null)
            mGuildLastRank.text = string.Empty;
        UpdateGuildSRObjGui();
    }

    private IEnumerator UpdateGuildSRObjGuiCo()
    {
        UpdateGuildSRObjGui();
        yield break;
    }


    public virtual void UpdateGuildSRObjGui()
    {
        if (m_GuildInfo == null)
            return;

        if (mGuildName != null)
            mGuildName.text = m_GuildInfo.guild_name;
        if (mGuildMaster != null)
            mGuildMaster.text = m_GuildInfo.guild_master_nickname;
        if (mGuildPoint != null)
            mGuildPoint.text = m_GuildInfo.rank_point.ToString();
        if (mGuildRank != null)
        {
            // A rank of zero or less is treated as unranked and shown as a dash.
            if (m_GuildInfo.rank > 0)
                mGuildRank.text = m_GuildInfo.rank.ToString();
            else
                mGuildRank.text = "-";
        }
        if (mGuildIntro != null)
            mGuildIntro.text = m_GuildInfo.guild_intro;

        // The weekly change is only shown for ranked guilds; unranked guilds get an empty label.
        if (m_GuildInfo.rank > 0)
        {
            if (mGuildLastRank != null)
            {
                // A zero last-week rank means the guild had no previous placing, so it is shown as
                // NEW; the bracketed hex prefixes are NGUI colour tags.
                if (m_GuildInfo.lastWeekRank == 0)
                    mGuildLastRank.text = "[ffff40]NEW";
                else
                {
                    // Both ranks are converted to int before subtracting so a drop gives a
                    // negative number. Example: last week 5 and now 3 gives 2, shown red as +2;
                    // last week 3 and now 5 gives -2, shown blue as -2.
                    int nRank = Convert.ToInt32(m_GuildInfo.lastWeekRank) - Convert.ToInt32(m_GuildInfo.rank);
                    if (nRank > 0)
                        mGuildLastRank.text = "[ff4040]+" + Mathf.Abs(nRank);
                    else if (nRank < 0)
                        mGuildLastRank.text = "[4040ff]-" + Mathf.Abs(nRank);
                    else
                        mGuildLastRank.text = "-";
                }
            }
        }
        else if (mGuildLastRank != null)
        {
            mGuildLastRank.text = string.Empty;
        }
       
        if (mGuildMember != null)
        {
            // The member cap is derived from the guild's castle level, not stored on the guild
            // info.
            mGuildMember.text = string.Format("{0}/{1}", m_GuildInfo.guild_membercnt, NGuildInven.GetLabAbility_Castle_MaxGuildMember(m_GuildInfo.guild_castle_level));
        }
        if (mGuildMark != null)
        {
            // The mark is made of two layers, passed in order as a two-element array.
            int[] tMark = new int[2];
            tMark[0] = m_GuildInfo.guild_mark_layer1;
            tMark[1] = m_GuildInfo.guild_mark_layer2;
            mGuildMark.InitGuildMark(tMark);
        }

        // The join-mode badges only appear when the viewer has no guild (GuildSeq 0). An autoreg
        // of 0 shows the protected badge, meaning joining takes a request; any other value shows
        // the public badge.
        if (NGuildInven.sm_Instance.GuildSeq == 0)
        {
            if (m_GuildInfo.guild_autoreg == 0)
            {
                if (m_GuildPublic != null)
                    m_GuildPublic.SetActive(false);
                if (m_GuildProtected != null)
                    m_GuildProtected.SetActive(true);
            }
            else
            {
                if (m_GuildPublic != null)
                    m_GuildPublic.SetActive(true);
                if (m_GuildProtected != null)
                    m_GuildProtected.SetActive(false);
            }
            // When Exit_RequestGuild returns true for this guild, both badges are hidden,
            // overriding the choice just made.
            if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.Exit_RequestGuild(m_GuildInfo.guild_seq))
            {
                if (m_GuildPublic != null)
                    m_GuildPublic.SetActive(false);
                if (m_GuildProtected != null)
                    m_GuildProtected.SetActive(false);
            }
        }
        else
        {
            if (m_GuildPublic != null)
                m_GuildPublic.SetActive(false);
            if (m_GuildProtected != null)
                m_GuildProtected.SetActive(false);
        }

        // The highlight is shown only when the viewer has a guild and it is this entry's guild.
        bool tIsExist = false, tIsMyGuild = false, tIsReqGuild = false;
        if (NGuildInven.sm_Instance != null)
        {
            tIsExist = NGuildInven.sm_Instance.ExistGuild;
            tIsReqGuild = NGuildInven.sm_Instance.IsExist_JoinReq(Convert.ToUInt64(m_GuildInfo.guild_seq));
            tIsMyGuild = m_GuildInfo.guild_seq == NGuildInven.sm_Instance.GuildSeq ? true : false;
        }
        if (m_Emphasize != null)
            m_Emphasize.SetActive((tIsExist && (tIsMyGuild)));

        // Tier and tier group are both derived from guild_war_lp.
        Tier BasedTier = NDataManager.FindPvpTierByLP(m_GuildInfo != null ? m_GuildInfo.guild_war_lp : 0);
        TierGroup BasedTierGroup = NDataManager.FindPvpTierGroupByLP(m_GuildInfo != null ? m_GuildInfo.guild_war_lp : 0);

        if (m_GuildTireNum != null)
        {
            int tTierNum = NPvpInfo.ConvertTierNum(BasedTier);
            // A tier number of zero hides the number label.
            m_GuildTireNum.gameObject.SetActive(tTierNum != 0);
            m_GuildTireNum.text = tTierNum.ToString();
        }

        string LargeTierName = string.Empty;
        string SmallTierName = string.Empty;
        NPvpInfo.GetTierNames(BasedTierGroup, BasedTier, out LargeTierName, out SmallTierName);

        // Only the large tier name is used, as the emblem sprite name.
        if (m_GuildTierEmblem != null)
            m_GuildTierEmblem.spriteName = LargeTierName;
    }

    public void OnClick_JoinBtn()
    {
        if (m_GuildInfo == null)
            return;

        // The autoreg value selects the same two flows as the badges: 0 leads to OnNotify_Request,
        // anything else to OnNotify_Join.
        if (m_GuildInfo.guild_autoreg == 0)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Are_You_Join_Req"), this, "OnNotify_Request");
        }
        else
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Are_You_Join"), this, "OnNotify_Join");
        }
    }

    public void OnNotify_Join()
    {
        if (m_GuildInfo == null)
            return;

        if (!CheckGuildJoinCondition())
            return;

        // The viewer's best battle point is sent with the join; it stays 0 when there is no
        // session or troop data.
        uint tTroopBattle = 0;
        if (NSession.sm_Session != null && NCardTroopInven.sm_Instance.TroopDic != null)
            tTroopBattle = NCardTroopInven.sm_Instance.TroopDic.GetBsetBattlePoint();
        if (NSession.sm_Session != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildJoinPublic(m_GuildInfo.guild_seq, tTroopBattle));
    }

    public void OnNotify_Request()
    {
        if (m_GuildInfo == null)
            return;

        if (!CheckGuildJoinCondition())
            return;

        uint tTroopBattle = 0;
        if (NSession.sm_Session != null && NCardTroopInven.sm_Instance.TroopDic != null)
            tTroopBattle = NCardTroopInven.sm_Instance.TroopDic.GetBsetBattlePoint();

        if (NSession.sm_Session != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildJoinReq(m_GuildInfo, tTroopBattle));
    }

    /// <summary>
    /// Checks the guild's requirements in order, battle point and then level; the first failure
    /// shows a message and returns false. A requirement of 0 means none. The level check is skipped
    /// when there is no user instance. Example: a requirement of 5000 with a best troop of 4200
    /// shows the message with 5000 and blocks the join.
    /// </summary>
    bool CheckGuildJoinCondition()
    {
        // 배틀포인트 체크
        if (m_GuildInfo.condition_user_battle_point > 0)
        {
            int tBestBattlePoint = 0;
            if(NCardTroopInven.sm_Instance != null)
                tBestBattlePoint = NCardTroopInven.sm_Instance.GetBestTroopBattlePower();

            if (m_GuildInfo.condition_user_battle_point > tBestBattlePoint)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Fomat_Guild_Join_Condition_001"), m_GuildInfo.condition_user_battle_point), null);
                return false;
            }
        }

        // 유저레벨 체크
        if (m_GuildInfo.condition_user_level > 0 && NUserInstance.sm_Instance != null)
        {
            if (m_GuildInfo.condition_user_level > NUserInstance.sm_Instance.UserLevel)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Fomat_Guild_Join_Condition_002"), m_GuildInfo.condition_user_level), null);
                return false;
            }
        }
        return true;
    }

    public void OnClick_Infomation()
    {
        if (m_GuildInfo == null)
            return;
        
        // A locally cached guild instance is used when one exists, avoiding a server round trip.
        NGuildInstance tGuildInst = null;
        if (NGuildInven.sm_Instance != null)
            tGuildInst = NGuildInven.sm_Instance.Find_GuildInst(m_GuildInfo.guild_seq);

        if (tGuildInst != null)
        {
            GameObject tGui = null;
            // The detail dialog is pushed only if none is open; when one already exists, nothing
            // further happens.
            if (NGuildManager.sm_Instance != null && NPanelGuildDetailDlg.sm_Instance == null)
                tGui = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildDetailDlgPreFab.prefab");

            if (tGui != null)
            {
                NPanelGuildDetailDlg tDetailDlg = tGui.GetComponent<NPanelGuildDetailDlg>();
                if (tDetailDlg != null)
                {
                    tDetailDlg.BaseInfo = tGuildInst.BaseInfo;
                    tDetailDlg.UpdateGui();
                }
            }
        }
        else if (NSession.sm_Session != null)
        {
            // With no cached instance, the guild info is requested from the server instead.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildInfo(m_GuildInfo.guild_seq, true));
        }
    }

    /// <summary>
    /// Only the guild master gets past these checks, and not for their own guild. Each failed check
    /// shows a message and returns.
    /// </summary>
    public void OnClick_Invade()
    {
        if (m_GuildInfo == null)
            return;
        if (NGuildInven.sm_Instance == null)
            return;

        //길드 마스터가 아니면 침략신청 못함.
        if (NGuildInven.sm_Instance.IsMaster == false)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("마스터직급만침략가능메시지"), null);
            return;
        }
       
        //자신의 길드는 침략신청 못한다.
        if (NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.Seq == Convert.ToUInt64(m_GuildInfo.guild_seq))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("자신길드침략불가메세지"), null);
            return;
        }
    }

    public void OnNotify_Invade()
    {
        if (m_GuildInfo == null)
            return;
    }
}
