/*
 * Fills a scroll view with raid ranking rows, highest damage first. InitRaidRankList sorts the
 * given list in place and shows the notice label only when the list is empty. It hides the
 * existing children, adds one row per non-null entry and finally resets the scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRaidRankGui : NAddScrollViewItem 
{
    public static NRaidRankGui sm_Instance = null;

    public UILabel m_lbNotice;

    //------------------------------------------------------------------------------
    public void Awake()
    {
        sm_Instance = this;
    }
    
    //------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();
    }

    //------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    //------------------------------------------------------------------------------
    public void InitRaidRankList(List<RaidRankingInfo> rankList)
    {

        if (rankList == null)
            return;

        // Sorts the caller's own list, so the caller also sees the new order.
        rankList.Sort(ComparerHightScore);

        if (m_lbNotice)
        {
            if (rankList != null && rankList.Count > 0)
            {
                m_lbNotice.gameObject.SetActive(false);
            }
            else
            {
                m_lbNotice.gameObject.SetActive(true);
            }
        }

        UnActiveChild();
        foreach (var instance in rankList)
        {
            if(instance !=null)
            {
                GameObject itemRank = AddItemSelf();

                if (itemRank != null)
                {
                    NUpdateRaidRankInfo updateInfo = itemRank.GetComponent<NUpdateRaidRankInfo>();
                    if (updateInfo != null)
                    {
                        updateInfo.UpdateGui(instance);


                        // Each row is anchored left and right to the scroll view so it stretches
                        // to the view's width. The anchors are applied once and then cleared, so
                        // the row keeps that width but stops tracking the view afterwards.
                        UIRect uirect = updateInfo.GetComponent<UIRect>();
                        uirect.leftAnchor.target = mScrollView.transform;
                        uirect.rightAnchor.target = mScrollView.transform;

                        uirect.ResetAnchors();
                        uirect.UpdateAnchors();

                        uirect.SetAnchor((Transform)null);
                    }
                }
            }
        }

        ResetPosition();
    }

    /// <summary>
    /// Sorts by damage in descending order. Comparing 500 with 800 returns 1, so the 800 entry goes
    /// first. Equal damage returns 0, and because List.Sort is unstable, ties can come out in any
    /// order.
    /// </summary>
    public int ComparerHightScore(RaidRankingInfo a, RaidRankingInfo b)
    {
        if (a.damage < b.damage)
            return 1;

        if (a.damage == b.damage)
            return 0;

        return -1;
    }
}
