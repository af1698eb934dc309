/*
 * Shows the recommended item sets for m_CardInst. Each child object's RecommandIndex selects an
 * entry in the card data's m_ItemRecommandIndex array. That entry's value is looked up as item
 * recommend data and given to the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NRecommandItemDlg : NGuiBase
{
    public static NRecommandItemDlg sm_Instance = null;
    public const string prefab_path = "bundle/gui/item/NRecommendItemDlg.prefab";

    public UIToggle[] m_Toggles;
    public NRecommandItemObject[] m_RecommandItemObj;
    [HideInInspector]
    public NCardInstance m_CardInst;
     
    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        // UpdateGui waits for the end of the first frame, so the opener can still assign
        // m_CardInst after Start.
        StartCoroutine(UpdateGuiCo());
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    private IEnumerator UpdateGuiCo()
    {
        yield return new WaitForEndOfFrame();
        UpdateGui();
    }
    public void UpdateGui()
    {
        if (!gameObject.activeSelf)
            return;

        if (m_CardInst == null || m_RecommandItemObj == null)
        {
            return;
        }
        for (int i = 0; i < m_RecommandItemObj.Length; ++i)
        {
          
            if (NDataManager.sm_Instance != null && m_CardInst.m_CardData != null)
            {
                // Objects whose index is past the array are hidden. Example: with two entries,
                // objects with index 0 and 1 are shown and index 2 is hidden.
                if (m_RecommandItemObj[i].RecommandIndex < m_CardInst.m_CardData.m_ItemRecommandIndex.Length)
                {
                    NItemRecommandData data = NDataManager.sm_Instance.FindItemRecommandData(m_CardInst.m_CardData.m_ItemRecommandIndex[m_RecommandItemObj[i].RecommandIndex]);
                    // Missing data ends the whole pass, leaving later objects as they were.
                    if (data == null)
                        return;
                    m_RecommandItemObj[i].SetRecommandData(data);
                    m_RecommandItemObj[i].gameObject.SetActive(true);
                }
                else
                {
                    m_RecommandItemObj[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
