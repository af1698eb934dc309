/*
 * Lists the player's guild members in a scroll view, one NGuildMemberObjectGui row each, and shows
 * how many are attending out of the total. The sort key comes from the popup's selected index and
 * the direction from the high/low toggle. Both are written to GameSort.SortTool before the member
 * list is sorted. InitSort fills the popup once from the localized sort names, and a click on the
 * toggle flips it and rebuilds the whole list. A grade change updates matching rows in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGuildMemberFrameGui : NAddScrollViewItem
{
    public static NGuildMemberFrameGui sm_Instance = null;

    public UILabel m_txAttendance;
    public UISprite m_NewMember = null;         // [New] multisprite
    
    public UIPopupList m_PopupSort = null;      // PopupList

    public UIToggle m_HighLow = null;

    /// <summary>
    /// Sort key used when the popup has no value. Otherwise it is overwritten from the popup on
    /// each rebuild.
    /// </summary>
    private GameSort.NGuildMemberSort m_Sort = GameSort.NGuildMemberSort.Authority;

    /// <summary>
    /// Localized sort labels already added. A non-empty list tells InitSort the popup is already
    /// filled.
    /// </summary>
    private List<string> m_SortName = new List<string>();

    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        InitSort();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    private void InitSort()
    {
        if (m_PopupSort == null)
            return;

        if (m_SortName.Count > 0)
            return;

        string strKey = string.Empty;

        // Walks the first four sort enum values by number. Each label key is "GuildMemberSort_"
        // plus the enum name, and a value whose localized text is empty is left out of the popup.
        for (GameSort.NGuildMemberSort idx = GameSort.NGuildMemberSort.Authority; (int)idx < 4; ++idx)
        {
            string text = NUtil.Localize(string.Format("GuildMemberSort_{0}", idx.ToString()));

            if (string.IsNullOrEmpty(text))
                continue;

            if (!m_SortName.Contains(text))
            {
                m_SortName.Add(text);
            }

            m_PopupSort.AddItem(text);

            if (string.IsNullOrEmpty(strKey))
            {
                strKey = text;
            }
        }

        // The first non-empty label becomes the initial choice, and true is passed to Set as its
        // notify flag.
        m_PopupSort.Set(strKey, true);
    }

    public void UpdateGuildMemberFrameGui()
    {
        if (m_PopupSort != null && !string.IsNullOrEmpty(m_PopupSort.value))
        {
            // The chosen item's position is cast straight to the sort enum, so popup order must
            // match enum order. A label skipped in InitSort shifts every later index. A value that
            // isn't among the items gives -1.
            int _idx = m_PopupSort.items.IndexOf(m_PopupSort.value);
            m_Sort = (GameSort.NGuildMemberSort)_idx;
        }

        bool toggle = true;
        
        // Without a toggle, sorting defaults to high-first.
        if (m_HighLow != null)
        	toggle = m_HighLow.value;

        UnActiveChild();

        List<NetGuildMemberInfo> netGuildMemberInfos = null;

        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.MyGuildInst != null)
        {
            netGuildMemberInfos = NGuildInven.sm_Instance.MyGuildInst.Memebers;
        }

        if (netGuildMemberInfos != null)
        {
            // The sort settings are stored on the shared SortTool right before the Sort call that
            // uses SortNetMember.
            GameSort.SortTool.sm_MemberSortHigh = toggle;
			GameSort.SortTool.sm_MemberSort = m_Sort;			
			netGuildMemberInfos.Sort(GameSort.SortTool.SortNetMember);

            int iAttendance = 0;

            for (int i = 0; i < netGuildMemberInfos.Count; ++i)
            {
                NetGuildMemberInfo guildMemberInfo = netGuildMemberInfos[i];

                if (guildMemberInfo == null) continue;

                GameObject newObject = AddItemSelf();

                if (newObject == null) continue;

                NGuildMemberObjectGui memberObject = newObject.GetComponent<NGuildMemberObjectGui>();

                if (memberObject != null)
                {
                    UIRect uiRect = memberObject.GetComponent<UIRect>();
                    uiRect.leftAnchor.target = mScrollView.transform;
                    uiRect.rightAnchor.target = mScrollView.transform;
                    uiRect.ResetAnchors();
                    uiRect.UpdateAnchors();
                    uiRect.SetAnchor((Transform)null);

                    memberObject.m_MemberInfo = guildMemberInfo;
                    memberObject.m_ShowTax = true;
                    memberObject.UpdateGuildMemberObjectGui();

                    // Only members that got a row are counted as attending, but the total below is
                    // the full list count. With 12 entries of which 5 attend, the label reads
                    // 5/12, and null entries still add to the 12.
                    if (memberObject.IsAttendence() == true)
                        iAttendance++;
                }
            }

            ResetPosition();

            if (m_txAttendance != null)
            {
                m_txAttendance.text = string.Format("{0}/{1}", iAttendance, netGuildMemberInfos.Count);
            }

        }
    }

    /// <summary>
    /// Changes the grade on each row whose user_seq matches and redraws just that row. The list is
    /// not sorted again.
    /// </summary>
    public void UpdaeGuildMemberGrade(ulong userSeq, NGuildGrade guild_member_grade)
    {
        for (int i = 0; i < mGrid.transform.childCount; ++i)
        {
            GameObject child = mGrid.transform.GetChild(i).gameObject;

            if (child == null) continue;

            NGuildMemberObjectGui memberObject = child.GetComponent<NGuildMemberObjectGui>();

            if (memberObject != null && memberObject.m_MemberInfo != null)
            {
                if (memberObject.m_MemberInfo.user_seq == userSeq)
                {
                    memberObject.m_MemberInfo.guild_member_grade = guild_member_grade;
                    memberObject.UpdateGuildMemberObjectGui();
                }
            }
        }
    }

    public void OnPopupList_MemberSort(UIPopupList popupList)
    {
    }

    /// <summary>
    /// The toggle is flipped before the rebuild, because UpdateGuildMemberFrameGui reads its value
    /// to choose the sort direction.
    /// </summary>
    public void OnClick_HighLow()
    {
        if(m_HighLow != null)
            m_HighLow.value = !m_HighLow.value;

        UpdateGuildMemberFrameGui();
    }
}
