/*
 * Rebuilds the invasion history list inside a scroll view from NInvadeInven's InvadeHistoryList,
 * reusing row objects where it can and laying them out once all are filled.
 */
using System.Collections.Generic;
using UnityEngine;




public class NInvadeHistoryListGui : MonoBehaviour
{
    public GameObject m_NotExistRecord;

    public UIScrollView   m_Scroll;
    public UIGrid         m_Grid;
    public GameObject     m_Child;


    public void UpdateList()
    {
        List<NetInvadeHistory>   listHistory = new List<NetInvadeHistory>();
        if (NInvadeInven.sm_Instance != null)
        {
            listHistory = NInvadeInven.sm_Instance.InvadeHistoryList;
        }

        // Without an inventory instance the list stays empty, so only the no-record placeholder is
        // shown.
        bool exist = (listHistory.Count > 0);
        if (m_NotExistRecord != null)
        {
            m_NotExistRecord.SetActive( !exist );
        }

        NGuiBase.UnActiveChild(m_Grid);

        for (int i = 0; i < listHistory.Count; i++)
        {
            // An inactive row is reused when one is returned, and a copy of the m_Child prefab is
            // added only otherwise. Rows left over beyond the list length stay inactive.
            GameObject	child = NGuiBase.GetUnActiveChild<NInvadeHistoryGui>(m_Grid.transform);
            if (child == null)
                child = NGuiBase.AddChild(m_Grid.gameObject, m_Child, false);

            child.SetActive(true);

            NInvadeHistoryGui guiComp = child.GetComponent<NInvadeHistoryGui>();
            if (guiComp == null)
                continue;

            guiComp.NetHistory = listHistory[i];

            UIRect childRect = guiComp.GetComponent<UIRect>();
            // Anchoring left and right to the scroll view and updating once stretches the row to
            // the view's width. SetAnchor(null) then clears the anchors so the grid can position
            // the row itself.
            childRect.leftAnchor.target = m_Scroll.transform;
            childRect.rightAnchor.target = m_Scroll.transform;
            childRect.ResetAnchors();
            childRect.UpdateAnchors();
            childRect.SetAnchor((Transform)null);
        }

        // Layout runs only after every row is filled, and the scroll view is reset afterwards so
        // it measures the final content.
        m_Grid.Reposition();
        m_Scroll.ResetPosition();
    }
}
