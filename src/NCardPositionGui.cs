/*
 * Makes this object follow, in world position, the deck inventory grid entry whose card data index
 * equals m_FindCardIndex. Start initialises the linked card-info widget. Every Update then scans
 * the grid singleton's NUpdateCardInstInfo children for the first match and copies its position.
 * Only on the first match does it hand that entry's card instance to m_FindCardInstInfo.
 */
using UnityEngine;

public class NCardPositionGui : MonoBehaviour 
{
    public int m_FindCardIndex = 0;
    /// <summary>
    /// Set after the first match, so the card instance is handed over once while the position keeps
    /// tracking every frame.
    /// </summary>
    bool m_UpdateFlag = false;

    public NUpdateCardInstInfo m_FindCardInstInfo = null;


    // Use this for initialization
    void Start() 
    {
        if (m_FindCardInstInfo)
        {
            m_FindCardInstInfo.InitCardInfo();
        }
    }

    // Update is called once per frame
    void Update() 
    {
        if (NHeroDeckInvenGui.sm_Instance != null && NHeroDeckInvenGui.sm_Instance.mGrid)
        {
            NUpdateCardInstInfo findCardiInfo = null;
            // Collected again each frame, so entries added to or removed from the grid are picked
            // up as they change.
            NUpdateCardInstInfo[] cardInfoGuiLst = NHeroDeckInvenGui.sm_Instance.mGrid.GetComponentsInChildren<NUpdateCardInstInfo>();
            foreach (NUpdateCardInstInfo card_info in cardInfoGuiLst)
            {
                // Entries without an instance or card data are skipped rather than compared.
                if (card_info.Card_Inst == null || card_info.Card_Inst.m_CardData == null)
                {
                    continue;
                }

                if (card_info.Card_Inst.m_CardData.m_CardIndex == m_FindCardIndex)
                {
                    findCardiInfo = card_info;
                    break;
                }
            }

            if (findCardiInfo)
            {
                transform.position = findCardiInfo.transform.position;
                if (m_UpdateFlag == false)
                {
                    m_UpdateFlag = true;
                    if (m_FindCardInstInfo)
                    {
                        m_FindCardInstInfo.Card_Inst = findCardiInfo.Card_Inst;
                    }
                }
            }
        }
    }
}
