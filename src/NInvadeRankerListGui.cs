/*
 * Rebuilds the ranking list from NInvadeInven's InvadeRankInfoList and reuses row objects. All
 * grid children are deactivated first, then for each record an inactive row is reactivated or a
 * new one is made from m_Child. Each row is fitted to the scroll view's width, then the grid is
 * laid out and the scroll position is reset.
 */
using System.Collections.Generic;
using UnityEngine;
public class NInvadeRankerListGui : MonoBehaviour
{
    public UIScrollView m_Scroll = null; //    스크롤
    public UIGrid m_Grid = null; //    랭킹 테이블
    public GameObject m_Child = null; //    랭킹 프리팹
    public void UpdateRankerList()
    {
        // If the inventory is missing the list stays empty, so every row ends up hidden.
        List<NetInvadeRankInfo> ranker_list = new List<NetInvadeRankInfo>();
        if (NInvadeInven.sm_Instance != null)
        {
            ranker_list = NInvadeInven.sm_Instance.InvadeRankInfoList;
        }
        NGuiBase.UnActiveChild(m_Grid);
        for (int i = 0; i < ranker_list.Count; ++i)
        {
            GameObject rank_gui = NGuiBase.GetUnActiveChild<NInvadeRankObjGui>(m_Grid.transform);
            if (rank_gui == null)
            {
                rank_gui = NGuiBase.AddChild(m_Grid.gameObject, m_Child, false);
            }
            rank_gui.SetActive(true);
            NInvadeRankObjGui rank_obj_gui = rank_gui.GetComponent<NInvadeRankObjGui>();
            if (rank_obj_gui == null) continue;
            // Assigning the record triggers the row's own refresh.
            rank_obj_gui.NetRankInfo = ranker_list[i];
            UIRect uiRect = rank_obj_gui.GetComponent<UIRect>();
            uiRect.leftAnchor.target = m_Scroll.transform;
            uiRect.rightAnchor.target = m_Scroll.transform;
            uiRect.ResetAnchors();
            uiRect.UpdateAnchors();
            // The anchors stretch the row to the scroll view's width once; clearing them
            // afterwards keeps that size without later anchor updates.
            uiRect.SetAnchor((Transform)null);
        }
        m_Grid.Reposition();
        m_Scroll.ResetPosition();
    }
}
