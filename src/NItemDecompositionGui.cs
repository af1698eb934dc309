/*
 * Keeps the set of inventory items chosen for decomposition, shows how many are chosen and starts
 * the decomposition request. Items enter through AddDecompositionItemInfo, which rejects null,
 * timed and non-equipment items. They leave through the two RemoveDecompositionItemInfo overloads,
 * which also clear the matching selection in the inventory panel. The start button hands this same
 * list to NItemDecompositionChoiseGui. Its pay buttons call StartDecomposition, which waits one
 * second and asks the session to process at most the restriction count of items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NItemDecompositionGui: NGuiBase
{
	public static NItemDecompositionGui sm_Instance = null;

	/// <summary>
	/// Item sequence numbers stored as ulong; AddDecompositionItemInfo keeps them free of
	/// duplicates.
	/// </summary>
	List<ulong> m_DecompositionItemList;

	public UILabel m_item_count;
	/// <summary>
	/// Reused batch buffer for StartDecompositionCo, cleared at the start of each run.
	/// </summary>
	private List<ulong> m_splititemList;

	// Use this for initialization
    void Awake()
    {
        // Set in Awake and cleared in OnDestroy, so other windows can test whether this one is
        // open by checking for null.
        sm_Instance = this;
		m_DecompositionItemList = new List<ulong>();
		m_splititemList = new List<ulong>();
    }

    protected override void Start()
	{
		base.Start();
		UpdateCount();
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

	void UpdateCount()
	{
		if(m_item_count != null)
		{
			int count = 0;
			if(m_DecompositionItemList != null)
			{
				count = m_DecompositionItemList.Count;
			}
			m_item_count.text = string.Format("{0}", count);
		}
	}

	/// <summary>
	/// bItemGradeSelect is true for bulk grade selection: it silences the timed-item and material
	/// popups but not the null popup. Returns false for an item whose Selected flag is already set,
	/// and true when the sequence was already listed.
	/// </summary>
	public bool AddDecompositionItemInfo(NUpdateItemInfo itemInfo, bool bItemGradeSelect = false)
	{
		if(itemInfo == null ||itemInfo.Item_Inst== null)
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemSell_0003"), null, string.Empty);
			return false;
		}

		if(itemInfo.Item_Inst.GetPeriodCheck() == true)
		{
			if(bItemGradeSelect == false)
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Decomposition_TimeItemErr"),null,string.Empty);
			return false;
		}

		bool bMaterial = true;
		// Only the seven equipment and crystal types listed below are accepted; every other type
		// counts as material and is rejected.
		switch(itemInfo.Item_Inst.GetItemType())
		{
		case NItemType.Weapon:			///< 무기
		case NItemType.Armor:			///< 갑옷
		case NItemType.Gloves:			///< 장갑
		case NItemType.Shose:			///< 신발
		case NItemType.Ring:			///< 반지
		case NItemType.Necklace:		///< 목걸이
		case NItemType.DevilCrystal:	///< 마정석
			bMaterial = false;
			break;
		}


		if(bMaterial == true)
		{
			if(bItemGradeSelect == false)
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_Decomposition_MaterialErr"),null,string.Empty);
			return false;
		}

		if(itemInfo.Selected)
		{
			return false;
		}

		if(m_DecompositionItemList != null)
		{
			// The guid is converted to the ulong key form; FindItemInfo takes the string form,
			// which is why ToString() is used when looking tiles up.
			ulong itemSeq = System.Convert.ToUInt64(itemInfo.Item_Inst.m_ItemGuid);
			if(!m_DecompositionItemList.Contains(itemSeq))
			{
				m_DecompositionItemList.Add(itemSeq);
			}
		}
		UpdateCount();
		return true;
	}

	public void RemoveDecompositionItemInfo(ulong itemSeq)
	{
        if (NPanelItemInvenGui.sm_Instance != null)
        {
            // The inventory panel is searched with the string form of the sequence so that its
            // tile can be unselected.
            NUpdateItemInfo findItemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(itemSeq.ToString());
            if (findItemInfo != null)
            {
                findItemInfo.SetSelected(false);
            }
        }

		if(m_DecompositionItemList != null)
		{
			m_DecompositionItemList.Remove(itemSeq);
		}
		UpdateCount();
	}

	public void RemoveDecompositionItemInfo(NUpdateItemInfo itemInfo)
	{
        if (NPanelItemInvenGui.sm_Instance != null)
        {
            NUpdateItemInfo findItemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(itemInfo.Item_Inst.m_ItemGuid);
            // The tile passed in is skipped; only a different tile with the same guid is
            // unselected here.
            if (findItemInfo != null && findItemInfo != itemInfo)
            {
                findItemInfo.SetSelected(false);
            }
        }

		if(m_DecompositionItemList != null)
		{
			// Removes only the first match, which is enough because adds never insert duplicates.
			for(int i = 0; i<m_DecompositionItemList.Count; i++)
			{
				if(m_DecompositionItemList[i] == System.Convert.ToUInt64(itemInfo.Item_Inst.m_ItemGuid))
				{
					m_DecompositionItemList.RemoveAt(i);
					break;
				}
			}
		}
		UpdateCount();
	}

	public void OnClick_StartItemDecomposition()
	{
		// An empty selection shows a notice, and the choice dialog is not opened.
		if(m_DecompositionItemList.Count == 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Item_NoneItemErr_Name"), NUtil.Localize("Message_Item_NoneItemErr"),null,string.Empty);
			return;
        }

        NItemDecompositionChoiseGui.OpenGui(m_DecompositionItemList);
    }

    public void StartDecomposition(bool bRuby)
    {
        StartCoroutine(StartDecompositionCo(bRuby));
    }

	public IEnumerator StartDecompositionCo(bool bRuby)
	{
		// The request is sent one second after the pay button is pressed.
		yield return new WaitForSeconds(1.0f);

		m_splititemList.Clear();
        // Example: if the limit were 20 and 25 items were selected, only the first 20 go into
        // m_splititemList and are sent, while all 25 stay in m_DecompositionItemList. With 20 or
        // fewer, the whole list is sent.
        if (m_DecompositionItemList.Count > NConstantsCS.Restriction.ItemDecompositionCount)
        {
            for (int i = 0; i < m_DecompositionItemList.Count; i++)
            {
                m_splititemList.Add(m_DecompositionItemList[i]);

                if (m_splititemList.Count >= NConstantsCS.Restriction.ItemDecompositionCount)
                {
                    break;
                }
            }

            // Started on the session object, so the request coroutine is hosted there rather than
            // on this window.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemDeCombine(m_splititemList, bRuby));
        }
        else
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemDeCombine(m_DecompositionItemList, bRuby));
        }
	}

    /// <summary>
    /// 닫기
    /// </summary>
    public override void OnClick_Close()
    {
        if (m_DecompositionItemList != null)
        {
            // Unselects the inventory tile of every listed item before closing; the list itself is
            // not cleared here.
            foreach (ulong DecompItemSeq in m_DecompositionItemList)
            {
                if (NPanelItemInvenGui.sm_Instance != null)
                {
                    NUpdateItemInfo findItemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(DecompItemSeq.ToString());
                    if (findItemInfo != null && findItemInfo.Selected)
                    {
                        findItemInfo.SetSelected(false);
                    }
                }
            }
        }

        base.OnClick_Close();
    }

    /// <summary>
    /// 등급 선택 팝업
    /// </summary>
    public void OnClick_SelectGrade()
    {
        // The grade dialog opens only when the item manager exists.
        if (NItemManager.sm_Instance != null)
            NItemManager.sm_Instance.PushDialog("bundle/gui/item/ItemGradeDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }

    public bool IsEmptySelect()
    {
        // Read by the result window to decide whether its close button may close it.
        return m_DecompositionItemList.Count == 0;
    }
}
