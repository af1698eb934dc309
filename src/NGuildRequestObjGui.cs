/*
 * Draws one sent guild join request and handles its buttons. UpdateGui reads the request set
 * through ReqInfo and fills in the master name, guild level and name, intro, current rank and
 * weekly movement, guild mark and war tier emblem. A rejected request replaces the master name
 * with a rejection label and turns the cancel button label into confirm. OnClick_Cancel opens a
 * yes/no box that names Notify_Cancel, which starts the cancel coroutine on the session.
 * OnClick_Infomation opens the guild detail dialog from cached guild data, or otherwise asks the
 * session for that guild's info.
 */
using UnityEngine;
using System.Collections;
using System;

public class NGuildRequestObjGui : MonoBehaviour {
    [HideInInspector]
    private NetGuildJoinReqInfo m_ReqInfo;
    public UILabel m_MasetName;
    public UILabel m_GuildName;
	public UILabel m_GuildIntro;
	public UILabel mGuildRank;
	public UILabel mGuildLastRank;
    public NGuildMark m_GuildMark;
    public UISprite m_GuildTierEmblem;
    public UILabel m_GuildTireNum;
    public UILabel m_labelCancleBtn;

    public GameObject m_objReject = null;
    /// <summary>
    /// Set by the owning frame, which then calls UpdateGui; Start calls UpdateGui again, so such a
    /// row is drawn a second time when it starts.
    /// </summary>
    public NetGuildJoinReqInfo ReqInfo
    {
        get { return m_ReqInfo; }
        set { m_ReqInfo = value; }
    }

    // Use this for initialization
    protected void Start () {
        UpdateGui();
	}

    public IEnumerator UpdateGuiCo()
    {
        // execute after one frame. (need to wait for scroll view's start.)
        yield return new WaitForEndOfFrame();

        UpdateGui();

        yield return null;
    }

    public void UpdateGui()
    {
        if (m_ReqInfo == null)
            return;

        // Any positive is_reject value marks the request as rejected.
        bool bReject = (m_ReqInfo.is_reject > 0);

        if (m_MasetName != null)
        {
            if (bReject == false)
            {
                m_MasetName.text = m_ReqInfo.guild_master_nickname;
            }
            else
            {
                m_MasetName.text = NUtil.Localize("Label_Guild_Reject");
            }
        }

        // The guild level is derived from guild_point through NDataManager and put before the
        // name, giving for example Lv.5 followed by the guild name.
        string guild_level_text = String.Format("Lv.{0}", NDataManager.GetGuildLevel(m_ReqInfo.guild_point));
        if (m_GuildName != null)
        {
            m_GuildName.text = string.Format("{0} {1}", guild_level_text, m_ReqInfo.guild_name);
        }

        if (m_GuildIntro != null)
        {
            m_GuildIntro.text = m_ReqInfo.guild_intro;
        }

		if(mGuildRank != null)
		{
			// A rank of 0 or below means unranked and shows a dash; the movement label below is
			// then cleared.
			if(m_ReqInfo.rank > 0)
			{
				mGuildRank.text = m_ReqInfo.rank.ToString();
			}
			else
			{
				mGuildRank.text = "-";
			}
		}

        if (m_labelCancleBtn != null)
        {
            if (bReject == false)
            {
                m_labelCancleBtn.text = NUtil.Localize("Label_Common_Cancel");
            }
            else
            {
                m_labelCancleBtn.text = NUtil.Localize("Label_Common_Confirm");
            }
        }

        if (m_objReject != null)
        {
            m_objReject.SetActive(bReject);
        }

		if(m_ReqInfo.rank > 0)
		{
			if(mGuildLastRank != null)
			{
				// A lastWeekRank of 0 means the guild had no rank last week, so it is shown as
				// NEW.
				if(m_ReqInfo.lastWeekRank == 0)
				{
                    mGuildLastRank.text = string.Format("[{0}]NEW", "ffff40");
				}
				else
				{
					// A positive value means the guild moved up. Last week 10 and now 7 gives 3,
					// shown as +3; last week 5 and now 8 gives -3, shown as -3 through the minus
					// prefix and Mathf.Abs; equal ranks show a dash.
					int riseDown = m_ReqInfo.lastWeekRank - (int)m_ReqInfo.rank;
					if(riseDown > 0)
					{
                        mGuildLastRank.text = string.Format("[{0}]+", "ff4040") + Mathf.Abs(riseDown);
					}
					else if(riseDown < 0)
					{
                        mGuildLastRank.text = string.Format("[{0}]-", "4040ff") + Mathf.Abs(riseDown);
					}
					else
					{
						mGuildLastRank.text = "-";
					}
				}
			}
		}
		else if(mGuildLastRank != null)
		{
			mGuildLastRank.text = string.Empty;
		}

        if (m_GuildMark != null)
        {
            // The mark is built from the two layer values in this order.
            int[] intypeinMark = { m_ReqInfo.guild_mark_layer1, m_ReqInfo.guild_mark_layer2 };
            m_GuildMark.InitGuildMark(intypeinMark);
        }
        // Both tier and tier group come from guild_war_lp; GetTierNames then yields the emblem
        // sprite name used below.
        Tier tierLP = NDataManager.FindPvpTierByLP(m_ReqInfo != null ? m_ReqInfo.guild_war_lp : 0);
        TierGroup tierLPGroup = NDataManager.FindPvpTierGroupByLP(m_ReqInfo != null ? m_ReqInfo.guild_war_lp : 0);

        if (m_GuildTireNum != null)
        {
            int iTireNumber = NPvpInfo.ConvertTierNum(tierLP);
            // A tier number of 0 hides the number label.
            m_GuildTireNum.gameObject.SetActive((iTireNumber == 0) ? false : true);
            m_GuildTireNum.text = iTireNumber.ToString();
        }

        string text_emblem;
        string text;
        NPvpInfo.GetTierNames(tierLPGroup, tierLP, out text_emblem, out text);

        if (m_GuildTierEmblem != null)
        {
            m_GuildTierEmblem.spriteName = text_emblem;
        }
    }



    public void OnClick_Cancel()
    {
        // The message box is given this component and the method name Notify_Cancel, which issues
        // the actual cancel.
        NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("CancelGuildJoin"), this, "Notify_Cancel");//길드 가입신청을 취소하시겠습니까?
    }

    public void Notify_Cancel()
    {
        if (NSession.sm_Session != null)
        {
            // guild_seq is converted to an unsigned 64-bit value for the cancel request.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildJoinReqCancle(Convert.ToUInt64(m_ReqInfo.guild_seq)));
        }
    }

    public void OnClick_Infomation()
    {
        if (m_ReqInfo == null)
            return;

        NGuildInstance curGuild = null;
        if (NGuildInven.sm_Instance != null)
            curGuild = NGuildInven.sm_Instance.Find_GuildInst(m_ReqInfo.guild_seq);

        // With cached guild data, the detail dialog is opened directly, but only when no detail
        // dialog is already open; without cached data the session fetches the guild info instead.
        if (curGuild != null)
        {
            GameObject go = null;
            if ( NGuildManager.sm_Instance != null && NPanelGuildDetailDlg.sm_Instance == null)
                go = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildDetailDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

            if (go != null)
            {
                NPanelGuildDetailDlg dlg = go.GetComponent<NPanelGuildDetailDlg>();
                if (dlg != null)
                {
                    dlg.BaseInfo = curGuild.BaseInfo;
                    dlg.UpdateGui();
                }
            }
        }
        else
        {
            if (NSession.sm_Session != null)
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildInfo(m_ReqInfo.guild_seq, true));
        }
    }
}
