/*
 * Shows one survival ranking list in an NGUI grid inside a scroll view: tier, friend, high or
 * hall-of-fame, chosen by m_RankingsType. Each time the object is enabled it asks NSurvivalInven
 * for fresh data, and if no request goes out it draws straight from the rankers the inventory
 * already holds. SurvivalInfoSet redraws the list, but only while this object is active. For tier
 * rankings, m_LastGroup remembers the shown tier, the up and down buttons step it between Brons
 * and Champion and request that tier, and every redraw labels the tier.
 */
using UnityEngine;

public class NSurvivalRankerListGui : MonoBehaviour
{
    public RankingsType m_RankingsType = RankingsType.None;
    public UIScrollView m_Scroll;
    public UIGrid m_Grid;
    public GameObject m_Child;
    public UILabel m_TierGroup;

    TierGroup m_LastGroup;

    void OnEnable()
    {
        // A missing type is logged as an error and falls back to Tier, so a request is still made.
        if (m_RankingsType == RankingsType.None)
        {
            Debug.LogError("NServivalRankerListGui m_RankingsType is None");
            m_RankingsType = RankingsType.Tier;
        }

        bool bNetwork = false;

        if (NSurvivalInven.sm_Instance != null)
        {
            switch (m_RankingsType)
            {
                case RankingsType.Tier: bNetwork = Send_SurvivalTierRank(); break;
                case RankingsType.Friend: bNetwork = NSurvivalInven.sm_Instance.RequestSurvivalFriendRanking(); break;
                case RankingsType.High: bNetwork = NSurvivalInven.sm_Instance.RequestSurvivalHighRanking(); break;
                case RankingsType.HOF: bNetwork = NSurvivalInven.sm_Instance.RequestSurvivalHOFRanking(); break;
            }
        }

        Debug.Log("request ranking type = " + m_RankingsType);

        // False means no request was sent, which includes the case of no inventory, so the cached
        // rankers are drawn immediately.
        if (!bNetwork)
        {
            UpdateGuiBySurvivalRankingLists();
        }
    }

    public void OnClick_UpTierRankings()
    {
        // Champion is the upper bound: the notice is shown and neither the tier nor a request
        // changes.
        if (m_LastGroup == TierGroup.Champion)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                         NUtil.Localize("Message_Challenge_0005"),
                                         null, string.Empty);
            return;
        }

        // Adds one to the enum's underlying value; together with the bounds checks this assumes
        // the tiers are declared in ascending order from Brons to Champion.
        m_LastGroup++;

        Send_SurvivalTierRank();
    }

    public void OnClick_DownTierRankings()
    {
        // Brons is the lower bound, mirroring the check in the up button.
        if (m_LastGroup == TierGroup.Brons)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                                         NUtil.Localize("Message_Challenge_0005"),
                                         null, string.Empty);
            return;
        }

        m_LastGroup--;

        Send_SurvivalTierRank();
    }

    public void SurvivalInfoSet()
    {
        if (!this.gameObject.activeSelf) return;
        UpdateGuiBySurvivalRankingLists();
    }

    public bool Send_SurvivalTierRank()
    {
        bool bResult = false;
        if (NSurvivalInven.sm_Instance != null)
        {
            // An unset group is taken from the player's own survival tier in m_DeathTempleInfo,
            // and if that is also None the list starts at Brons; later calls reuse the stored
            // group.
            if (m_LastGroup == TierGroup.None)
            {
                m_LastGroup = NSurvivalInven.sm_Instance.m_DeathTempleInfo.SurvivalTierGroup;
            }

            if (m_LastGroup == TierGroup.None)
            {
                m_LastGroup = TierGroup.Brons;
            }

            Debug.Log("Send Survival Tier Group = " + m_LastGroup);

            // Returns the request result; without an inventory it returns false and m_LastGroup
            // stays as it was.
            bResult = NSurvivalInven.sm_Instance.RequestSurvivalTierRanking(m_LastGroup);
        }

        return bResult;
    }

    public void UpdateGuiBySurvivalRankingLists()
    {
        if (m_Child == null || m_Grid == null) return;
        // Every existing row is deactivated first, so rows left over from a longer previous list
        // disappear and can be reused below.
        NGuiBase.UnActiveChild(m_Grid);

        NSurvivalUserRankInfo[] rankers = null;
        if (NSurvivalInven.sm_Instance != null)
        {
            rankers = NSurvivalInven.sm_Instance.GetRankers(m_RankingsType);	
        }

        // With no rankers the grid stays empty, and the tier label, grid layout and scroll
        // position are not updated.
        if (rankers == null) return;

        for (int i = 0; i < rankers.Length; ++i)
        {
            if (rankers[i] == null) continue;

            GameObject goRank = null;
            // An inactive row is reused before a new one is instantiated from m_Child. Rows are
            // named by their index in rankers, so null entries leave gaps, for example Ranker0
            // then Ranker2.
            goRank = NGuiBase.GetUnActiveChild<NSurvivalRankObjGui>(m_Grid.transform);
            if (goRank == null) goRank = NGuiBase.AddChild(m_Grid.gameObject, m_Child);
            if (goRank == null) continue;

            goRank.SetActive(true);
            goRank.name = string.Format("Ranker{0}", i);

            NSurvivalRankObjGui guiRank = null;
            guiRank = goRank.GetComponent<NSurvivalRankObjGui>();

            if (guiRank != null)
            guiRank.SurvivalUserRankInfo = rankers[i];

            // Anchors the row's left and right edges to the scroll view and resolves them once,
            // then clears the anchors so the row keeps the resolved width without following later
            // changes.
            UIRect uiRect = guiRank.GetComponent<UIRect>();
            uiRect.leftAnchor.target = m_Scroll.transform;
            uiRect.rightAnchor.target = m_Scroll.transform;
            uiRect.ResetAnchors();
            uiRect.UpdateAnchors();
            uiRect.SetAnchor((Transform)null);
        }

        if (m_TierGroup != null)
        {
            // The label names m_LastGroup whatever m_RankingsType is; any value outside the six
            // tiers shows the TierGroup_None text.
            switch (m_LastGroup)
            {
                case TierGroup.Brons:
                    m_TierGroup.text = NUtil.Localize("TierGroup_Brons");
                    break;

                case TierGroup.Silver:
                    m_TierGroup.text = NUtil.Localize("TierGroup_Silver");
                    break;

                case TierGroup.Gold:
                    m_TierGroup.text = NUtil.Localize("TierGroup_Gold");
                    break;

                case TierGroup.Platinum:
                    m_TierGroup.text = NUtil.Localize("TierGroup_Platinum");
                    break;

                case TierGroup.Diamond:
                    m_TierGroup.text = NUtil.Localize("TierGroup_Diamond");
                    break;

                case TierGroup.Champion:
                    m_TierGroup.text = NUtil.Localize("TierGroup_Champion");
                    break;

                default:
                    m_TierGroup.text = NUtil.Localize("TierGroup_None");
                    break;
            }
        }

        // Reposition lays out the newly activated rows, and then the scroll view is reset to its
        // start.
        m_Grid.Reposition();
        if (m_Scroll != null)
        {
            m_Scroll.ResetPosition();
        }
    }
}
