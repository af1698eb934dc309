/*
 * Shows one guild's details and its member list in a scroll view. A caller sets BaseInfo and then
 * calls UpdateGui, which hands the info to the info panel and rebuilds the member rows. Members
 * come from the cached guild instance. If that cache is marked dirty, a fresh member list is
 * requested and the list stays empty for this call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPanelGuildDetailDlg : NAddScrollViewItem
{
    public static NPanelGuildDetailDlg sm_Instance = null;
    /// <summary>
    /// Must be set before UpdateGui. When it is null, no guild is looked up and only the info panel
    /// and the emptied list are updated.
    /// </summary>
    [HideInInspector]
    public NetGuildInfo BaseInfo
    {
        get; set;
    }

    public NUpdateGuildInfoGui m_GuildInfoGui;

    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    public void UpdateGui()
    {
        if (m_GuildInfoGui != null)
        {
            m_GuildInfoGui._BaseInfo = BaseInfo;
            m_GuildInfoGui.UpdateGui_GuildInfomation();
        }

        // The list is cleared before the lookup, so a missing guild or a pending member request
        // leaves the list empty.
        ClearScrollView();

        #region 길드원 리스트 작성
        if (NGuildInven.sm_Instance != null)
        {
            NGuildInstance guildInst = null;
            if (BaseInfo != null)
            {
                // The guild is looked up by its sequence, which is converted from the network info
                // to an unsigned 64-bit key.
                guildInst = NGuildInven.sm_Instance.Find_GuildInst(Convert.ToUInt64(BaseInfo.guild_seq));
            }

            if (guildInst != null)
            {
                // A dirty cache triggers a member-list request instead of drawing rows from the
                // stale data.
                if (guildInst.m_Dirty_Members)
                {
                    NGuildInven.sm_Instance.Request_GuildMemberList(guildInst.Seq, false);
                }
                else
                {
                    if (guildInst.Memebers != null)
                    {
                        // Sort options are static and shared; this sets descending-by-authority
                        // for every later use of SortNetMember.
                        GameSort.SortTool.sm_MemberSortHigh = true;
                        GameSort.SortTool.sm_MemberSort = GameSort.NGuildMemberSort.Authority;
                        List<NetGuildMemberInfo> memberList = guildInst.Memebers;
                        // Sorts the guild instance's own member list in place, not a copy.
                        memberList.Sort(GameSort.SortTool.SortNetMember);

                        foreach (NetGuildMemberInfo item in memberList)
                        {
                            if (item == null)
                            {
                                continue;
                            }

                            GameObject guilditem = AddItemSelf();
                            if (guilditem == null)
                            {
                                continue;
                            }

                            NGuildMemberObjectGui item_gui = guilditem.GetComponent<NGuildMemberObjectGui>();
                            if (item_gui != null)
                            {
                                UIRect rect = item_gui.GetComponent<UIRect>();
                                // Both side anchors point at the scroll view so each row matches
                                // the view's width.
                                rect.leftAnchor.target = mScrollView.transform;
                                rect.rightAnchor.target = mScrollView.transform;

                                // 강제로 재조정을 한다.
                                rect.ResetAnchors();
                                rect.UpdateAnchors();
                                // Removes the anchors after the forced update, so the row keeps
                                // the size just computed.
                                rect.SetAnchor((Transform)null);

                                item_gui.m_MemberInfo = item;
                                item_gui.UpdateGuildMemberObjectGui();
                            }
                        }

                        // Resets the scroll position once after all rows are added.
                        ResetPosition();
                    }
                }
            }
        }

        #endregion
    }

}
