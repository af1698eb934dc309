/*
 * Fills a debug scroll view with item entries taken from NDataManager's item map: either every
 * item, or only those whose name lookup or sprite lookup comes up empty. Each public refresh
 * method builds an array and hands it to the Refresh coroutine. Refresh clears the view, adds one
 * row per non-null entry and passes the data to that row's NDebugItemInfo. All three entry points
 * share the m_Refresh flag, so requests made while a refresh runs, or within five seconds after
 * it, are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NDebugItemView : NGuiBase
{
    public NAddScrollViewItem m_NAddScrollViewItem;

    /// <summary>
    /// True from the start of Refresh until five seconds after its rows are built; every public
    /// refresh call returns early while it is set.
    /// </summary>
    private bool m_Refresh = false;

    public NDebugItemView()
    {
    }

    protected override void Start()
    {
        base.Start();
    }

    public void RefreshItemInfosAll()
    {
        if (m_NAddScrollViewItem == null ||
           NDataManager.sm_Instance == null)
        {
            return;
        }

        if (m_Refresh == true)
        {
            return;
        }

        List<NItemData> datas = new List<NItemData>();
        foreach (KeyValuePair<int, NItemData> iter in NDataManager.sm_Instance.DATA_ITEM_MAP)
        {
            datas.Add(iter.Value);
        }

        StartCoroutine(Refresh(datas.ToArray()));
    }

    public void RefreshItemInfosByErrorName()
    {
        if (m_NAddScrollViewItem == null ||
           NDataManager.sm_Instance == null)
        {
            return;
        }

        if (m_Refresh == true)
        {
            return;
        }

        List<NItemData> datas = new List<NItemData>();
        foreach (KeyValuePair<int, NItemData> iter in NDataManager.sm_Instance.DATA_ITEM_MAP)
        {
            string name = iter.Value.GetItemNameNS();
            // Items with a non-empty name are skipped, so only items whose name lookup yields null
            // or empty are listed.
            if (!string.IsNullOrEmpty(name))
            {
                continue;
            }

            datas.Add(iter.Value);
        }

        StartCoroutine(Refresh(datas.ToArray()));
    }

    public void RefreshItemInfosByErrorSprite()
    {
        if (m_NAddScrollViewItem == null ||
           NDataManager.sm_Instance == null)
        {
            return;
        }

        if (m_Refresh == true)
        {
            return;
        }

        List<NItemData> datas = new List<NItemData>();
        foreach (KeyValuePair<int, NItemData> iter in NDataManager.sm_Instance.DATA_ITEM_MAP)
        {
            UIAtlas atlas = iter.Value.GetItemAtlas();
            string spriteName = iter.Value.GetItemSpriteName();
            // An item is skipped only when it has an atlas and a sprite name, and that atlas's
            // sprite list holds a sprite with exactly that name. A null atlas, an empty name or an
            // unmatched name puts the item in the list.
            if (atlas != null &&
               !string.IsNullOrEmpty(spriteName) &&
               atlas.spriteList.FindIndex(delegate(UISpriteData item) { return string.Equals(item.name, spriteName); }) >= 0)
            {
                continue;
            }

            datas.Add(iter.Value);
        }

        StartCoroutine(Refresh(datas.ToArray()));
    }

    private IEnumerator Refresh(NItemData[] datas)
    {
        if (datas == null)
        {
            yield break;
        }

        m_Refresh = true;
        // Clearing first means the view shows only this call's results, not rows left from an
        // earlier refresh.
        m_NAddScrollViewItem.ClearScrollView();
        foreach (NItemData data in datas)
        {
            if (data == null)
            {
                continue;
            }

            GameObject go = m_NAddScrollViewItem.AddItemSelf();
            if (go != null)
            {
                NDebugItemInfo info = go.GetComponent<NDebugItemInfo>();
                if (info != null)
                {
                    info.Data = data;
                }
            }
        }

        m_NAddScrollViewItem.ResetPosition();
        // The flag stays set through this wait, so any refresh request in the next five seconds
        // returns without rebuilding the list.
        yield return new WaitForSeconds(5.0f);
        m_Refresh = false;
    }
}
