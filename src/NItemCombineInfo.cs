/*
 * Grid entry for one recipe: it shows an item through NUpdateItemInfo and, when clicked, points
 * the frame's selected item display at the recipe's result and redraws the frame's tree for that
 * recipe.
 */
using UnityEngine;

public class NItemCombineInfo : NUpdateItemInfo
{
    protected NItemCombineData m_ItemCombineData;
    public NItemCombineData ItemCombineData
    {
        set { m_ItemCombineData = value;}
        get { return m_ItemCombineData; }
    }

    protected override void Start()
    {
    }

    public void OnClick_OpenItemCombineTable()
    {
        if (NItemCombineFrame.sm_Instance)
        {
            if (NItemCombineFrame.sm_Instance.m_SelectedItemInfo != null)
            {
                NItemCombineFrame.sm_Instance.m_SelectedItemInfo.Item_Data = m_ItemCombineData.m_ItemData;
            }

            NItemCombineFrame.sm_Instance.UpdateItemCombineTableReset(m_ItemCombineData);
        }
    }
}
