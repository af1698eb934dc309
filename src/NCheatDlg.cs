/*
 * Debug panel that fills a scrollable grid with rows from the game's item table, either every
 * entry or the one matching a typed key. Both item buttons lead to UpdateItemView. That method
 * clears the grid, creates one row per item from the child prefab, gives each row its NItemData
 * and then lays the grid out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class NCheatDlg : MonoBehaviour {

    public UIInput mInputGold;
    public UIInput mInputCash;
    public UIInput mInputItemKey;

    public UIScrollView mItemScrollView;
	public UIGrid mItemGrid;
    public GameObject mItemChildPrefab;

	#region # 게임 재화 #

	public void OnClick_ChargeGold() {
	}

    public void OnClick_ChargeCash() {
	}

	#endregion

	#region # 컨텐츠 #

	public void OnClick_ClearStage() {
		
	}

	public void OnClick_InitStage() {
		
	}

	#endregion

	#region # Item #

	/// <summary>
	/// An empty input field means "show all" (-1). When the input field isn't assigned, key 0 is
	/// searched.
	/// </summary>
	public void OnClick_FindItem() {
		int item_key = 0;
        if(mInputItemKey) {
            if(string.IsNullOrEmpty(mInputItemKey.value))
                item_key = -1;
            else
		        item_key = NEncoder.StrToInt32(mInputItemKey.value);
        }

		UpdateItemView(item_key);
	}

	public void OnClick_ViewAllItem() {
		UpdateItemView(-1);
	}

    /// <summary>
    /// -1 is the sentinel for listing every item, so an item whose key is -1 can't be searched
    /// alone. The method does nothing when any view reference or the data manager is missing.
    /// </summary>
    private void UpdateItemView(int nFindItemKey = -1) {
        if (mItemScrollView == null || mItemGrid == null || mItemChildPrefab == null || NDataManager.sm_Instance == null)
            return;

        // Destroy takes effect only at the end of the frame, so the old rows stay children until
        // then. Detaching them keeps Reposition from laying out the rows being removed.
        for (int i = 0; i < mItemGrid.transform.childCount; ++i)
        {
            Destroy(mItemGrid.transform.GetChild(i).gameObject);
        }
        mItemGrid.transform.DetachChildren();

        // Assigned on the prefab before any rows are created from it.
        UIDragScrollView drag_scrollview = mItemChildPrefab.GetComponent<UIDragScrollView>();
        if (drag_scrollview)
        {
            drag_scrollview.scrollView = mItemScrollView;
        }

        Dictionary<int, NItemData> l_Dictionary = NDataManager.sm_Instance.DATA_ITEM_MAP;

        // A key that isn't in the table leaves the grid empty.
        if (nFindItemKey != -1)
        {
            NItemData l_NItemData = null;
            if (l_Dictionary.ContainsKey(nFindItemKey))
            {
                l_NItemData = l_Dictionary[nFindItemKey];
            }

            if (l_NItemData != null)
            {
                GameObject l_NewGo = NManagerBase.sm_BaseInstance.PushDialog(mItemGrid.gameObject, mItemChildPrefab);
                NCheatItemObjectGui l_NCheatItemObject = l_NewGo.GetComponent<NCheatItemObjectGui>();
                if (l_NCheatItemObject != null)
                {
                    l_NCheatItemObject.ITEM_DATA = l_NItemData;
                }
            }
        }
        else
        {
            // Row order follows the dictionary's enumeration order.
            foreach (KeyValuePair<int, NItemData> pair in l_Dictionary)
            {
                GameObject l_NewGo = NManagerBase.sm_BaseInstance.PushDialog(mItemGrid.gameObject, mItemChildPrefab);
                NCheatItemObjectGui l_NCheatItemObject = l_NewGo.GetComponent<NCheatItemObjectGui>();
                if (l_NCheatItemObject != null)
                {
                    l_NCheatItemObject.ITEM_DATA = pair.Value;
                }
            }
        }

        // Runs after all rows exist, so the layout includes them and the scroll position is reset
        // for the new content.
        mItemGrid.Reposition();
        mItemScrollView.ResetPosition();
    }
    #endregion
}
