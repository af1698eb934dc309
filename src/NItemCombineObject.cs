/*
 * Drives one row of the combine tree, which shows either a recipe or one of its materials. A
 * recipe row gets UpdateGui with NItemCombineData: it shows the result item, uses CombineCheck_I_G
 * on the inventory to check whether the recipe can be made now, and fills its nested
 * NItemCombineListGui with the recipe's materials. Each material row gets UpdateGui with material
 * data; it shows the owned/needed count and, when the material is itself a recipe, goes back into
 * the recipe path. Update highlights the row every frame while its item is the one in NItemInven's
 * SelectCombineData, and the click handlers pass combine_data or item_data to other dialogs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NItemCombineObject : MonoBehaviour
{
	public NUpdateItemInfo	m_ItemInfo = null;
	public GameObject		m_PossibleIcon = null;

	public UILabel			m_ItemNameNeedCount = null;
	public UIButton			m_CombineRefreshButton = null;
	public UIButton			m_CollectButton = null;
	public UIButton			m_DecomPositionButton = null;
	
	public NItemCombineListGui	m_ChildListGui = null;
	public UILabel				m_ItemDesc = null;
    
    /// <summary>
    /// Set only through SetMatList, which keeps the first non-empty dictionary it gets and ignores
    /// later ones until this one is empty; the dictionary is held by reference, not copied.
    /// </summary>
    protected Dictionary<ulong, int> m_MatItmeList = null;
	public Dictionary<ulong, int> MatItmeList { get { return m_MatItmeList; } }

	public GameObject m_objSelect	= null;

	[HideInInspector]
	protected NItemCombineData.NItemCombineMaterialData m_matData = null;

	/// <summary>
	/// The recipe this row stands for; a plain material row gets its owning recipe here when
	/// nothing was set before.
	/// </summary>
	public NItemCombineData combine_data				{ get; set; }
	public NItemData		item_data					{ get; set; }
	public NItemCombineData.NItemCombineMaterialData MatData	{ get { return m_matData; } }

	private bool							m_bPossible  = false;
	public  bool							isPossible	{ get { return m_bPossible; } }

	private void Awake()
	{
		m_matData	= null;
	}

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
		bool isCur = false;

		// Compares item data, not recipe data, so every row whose item equals the selected
		// recipe's result item is highlighted, in any nested list.
		if (NItemInven.sm_Instance && NItemInven.sm_Instance.SelectCombineData != null
			&& item_data != null && item_data == NItemInven.sm_Instance.SelectCombineData.m_ItemData )
		{
			isCur = true;
		}
		if (m_objSelect)
		{
			m_objSelect.SetActive( isCur );
		}
    }

	public void UpdateGui(NItemCombineData.NItemCombineMaterialData matData, bool refresh=false)
	{
		if (matData == null)
		{
			return;
		}

		m_matData = matData;

		// A positive m_MaterialCombineIndex means the material is itself a recipe, so it is looked
		// up and shown as one with refresh enabled. Otherwise the plain item is shown with refresh
		// disabled; with neither, only the count below can change.
		if (matData.m_MaterialCombineIndex > 0 ) 
		{
			NItemCombineData combineData = null;
			if ( NDataManager.sm_Instance != null )
			{
				combineData = NDataManager.sm_Instance.FindItemCombineDataMap( matData.m_MaterialCombineIndex );
			}

			if ( m_CombineRefreshButton )
			{
				m_CombineRefreshButton.isEnabled = true;
			}
			UpdateGui( combineData, refresh );
		}
		else if (matData.m_MaterialItemData != null )
		{
			if ( m_CombineRefreshButton )
			{
				m_CombineRefreshButton.isEnabled = false;
			}
			UpdateGui( matData.m_MaterialItemData );
		}

		if (m_ItemNameNeedCount != null && matData.m_MaterialItemData != null)
		{
			int keepItemCount = 0;
			int itemCount = 0;

			if (NItemInven.sm_Instance != null)
			{
				int itemId = matData.m_MaterialItemData != null ? matData.m_MaterialItemData.m_ItemIndex : matData.m_MaterialItemData.m_ItemCombineIndex;
				NItemInven.sm_Instance.CombineMaterialCount(itemId, ref itemCount, ref keepItemCount );
			}

			// The owned count is capped at the need, so owning 7 of 5 shows 5/5. The keep text,
			// formatted with keepItemCount, is added only when that count is above zero, for
			// example 3/5 followed by the keep text for 2.
			if ( itemCount > matData.m_MaterialItemCount ) itemCount = matData.m_MaterialItemCount;

			string buffText = string.Format( NUtil.Localize( "Label_Enhance_KeepItem" ), keepItemCount );
			if ( keepItemCount > 0 )
				m_ItemNameNeedCount.text = string.Format("{0}/{1}{2}", itemCount, matData.m_MaterialItemCount, buffText );
			else
				m_ItemNameNeedCount.text = string.Format("{0}/{1}", itemCount, matData.m_MaterialItemCount );
		}

		// Fills combine_data only if nothing set it yet. A material that is a recipe keeps its own
		// recipe, and a plain material points at the recipe that owns it.
		if ( combine_data == null )
		{
			combine_data = matData.m_OwnerData;
		}
	}
	
	/// <summary>
	/// Recomputes only the count label from the stored m_matData, and does nothing until the
	/// material overload has run.
	/// </summary>
	public void UpdateGui()
	{
		if (m_matData != null && m_ItemNameNeedCount != null && m_matData.m_MaterialItemData != null)
		{
			int keepItemCount = 0;
			int itemCount = 0;

			if (NItemInven.sm_Instance != null)
			{
				int itemId = m_matData.m_MaterialItemData != null ? m_matData.m_MaterialItemData.m_ItemIndex : m_matData.m_MaterialItemData.m_ItemCombineIndex;
				NItemInven.sm_Instance.CombineMaterialCount(itemId, ref itemCount, ref keepItemCount );
			}

			if ( itemCount > m_matData.m_MaterialItemCount ) itemCount = m_matData.m_MaterialItemCount;

			string buffText = string.Format( NUtil.Localize( "Label_Enhance_KeepItem" ), keepItemCount );
			if ( keepItemCount > 0 )
				m_ItemNameNeedCount.text = string.Format("{0}/{1}{2}", itemCount, m_matData.m_MaterialItemCount, buffText );
			else
				m_ItemNameNeedCount.text = string.Format("{0}/{1}", itemCount, m_matData.m_MaterialItemCount );
		}
	}

	public void UpdateGui(NItemCombineData combine, bool refresh=false)
	{
		// Without refresh, showing the same recipe again returns at once and skips the item,
		// possibility and child-list updates.
		if (refresh == false && combine_data != null)
		{
			if ( combine_data == combine )
			{
				return;
			}
		}

		combine_data = combine;
		if( combine_data != null )
		{
			UpdateGui( combine_data.m_ItemData );
		}
		else
		{
			UpdateGui( null );
		}
				
		m_bPossible	= false;
		if (NItemInven.sm_Instance != null && combine_data != null)
		{
			// buildMap and goldCast are filled by the check and then dropped; only its true or
			// false result sets m_bPossible.
			Dictionary<ulong, int> buildMap = new Dictionary<ulong, int>();
			int							goldCast = 0;

            if (combine_data.CombineCheck_I_G(NItemInven.sm_Instance.m_ItemMap, ref buildMap, ref goldCast, false))
            {
                m_bPossible = true;
            }
		}

		if (m_PossibleIcon != null)
		{
			m_PossibleIcon.SetActive(m_bPossible);
		}

        // Type defaults to None when no item is known. It is passed on to pick the collect or
        // decomposition button on each child row.
        NItemType type          = NItemType.None;
        NItemGradeName Grade    = NItemGradeName.None;
        if (combine_data != null)
        {
            if (combine_data.m_ItemData != null)
            {
                type    = combine_data.m_ItemData.m_ItemType;
                Grade   = combine_data.m_ItemData.GetItemGrade();
            }
        }

		if (m_ChildListGui != null)
		{
			// A null recipe passes a null array, which leaves the child list with no active rows.
			m_ChildListGui.UpdateGui(combine_data != null ? combine.m_ItemCombineMaterialList.ToArray() : null, type, refresh); 
		}
	}
	
	public void UpdateGui(NItemData item)
	{
		item_data = item;

		if (m_ItemInfo != null)
		{
			m_ItemInfo.Item_Data = item;
		}

		if(m_ItemDesc != null && item_data != null)
		{
			// The description label is filled only when an item is set; a null item leaves it as is.
			switch(item_data.m_ItemType)
			{
			// Only the two lottery types get a description; other types leave the label's earlier
			// text in place.
			case NItemType.HBoxLottery:
			case NItemType.DBoxLottery:
				m_ItemDesc.text = NUtil.Localize( item_data.m_ItemDesc );
				break;
			}
			
		}
	}
		
	public void OnClick_Show()
	{
		if (NSceneItemMakeRootGuiV3.sm_Instance != null)
		{
			// Both show handlers pass combine_data to the scene root and differ only in the second
			// argument.
			NSceneItemMakeRootGuiV3.sm_Instance.SetCombineData( combine_data, true );
		}
	}
	
	public void OnClick_ShowMat()
	{
		if (NSceneItemMakeRootGuiV3.sm_Instance != null)
		{
			NSceneItemMakeRootGuiV3.sm_Instance.SetCombineData( combine_data, false );			
		}
	}
	
	public void OnClick_ShowItemInfo()
	{
		if (m_ItemInfo != null)
		{
			if( NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui != null )
			{
                // Any open item info dialog is closed before a new one is pushed.
                NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui.Close();
			}

			GameObject objBase = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NPanelItemInfoDlgGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (objBase != null)
            {
				NPanelItemInfoDlgGui dlg = objBase.GetComponent<NPanelItemInfoDlgGui>();
				if(dlg != null)
				{
					// The coroutine runs on this row, so it stops if the row is deactivated or
					// destroyed before it finishes.
					StartCoroutine(dlg.UpdateItemDataCo( m_ItemInfo.Item_Data ));					
				}
				
			}

		}

		// The combine info dialog is closed whether or not a new item dialog was opened.
		if ( NItemCombineInfoDlg.sm_Instance != null )
		{
			NItemCombineInfoDlg.sm_Instance.OnClick_Close();
		}
	}
	
	public void OnClick_TryCollect()
	{
		string szError = string.Empty;
		// On failure the message box shows the error text returned through szError; on success the
		// combine info dialog closes.
		if (NCollectDlg.OpenColletDlg( item_data, out szError ) == false)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize( "Message_Collection_Item" ), szError, null);			
		}
		else
		{
			if ( NItemCombineInfoDlg.sm_Instance != null )
			{
				NItemCombineInfoDlg.sm_Instance.OnClick_Close();
			}
		}
	}


    protected void SetMatList(Dictionary<ulong, int> items)
    {
        if (items == null || items.Count <= 0)
        {
            return;
        }

        if (m_MatItmeList == null || m_MatItmeList.Count == 0)
        {
            m_MatItmeList = items;
        }
    }

	public void Onclick_UseMaterialCheck()
	{
		bool bShow = false;
		
		if (NItemInven.sm_Instance != null && NItemInven.sm_Instance.m_ItemMap != null)
		{
			if ( m_ItemInfo != null )
			{
				// Material-type items only get a message. Other items open the use-material
				// screen, with this row passed along, when the inventory holds one; every other
				// case gets the no-item message.
				if ( m_ItemInfo.Item_Data.m_ItemType == NItemType.Material )
                {
                    bShow = true;
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Item_Combine_Name"), NUtil.Localize("Message_Item_Combine_Stone"), null);
				}
				else if( NItemInven.sm_Instance.FindItemInstByIndex( m_ItemInfo.Item_Data.m_ItemIndex ) != null )
				{
					bShow = true;
					GameObject objBase = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/itemmake/NItemCombineUseMaterialGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
					if (objBase != null)
					{
						NItemCombineUseMaterialGui gui = objBase.GetComponent<NItemCombineUseMaterialGui>();
						if (gui != null)
						{
							gui.UpdateGui( this, m_ItemInfo.Item_Data );
						}
					}
				}
				
			}

			if ( !bShow )
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Item_Combine_Name"), NUtil.Localize("Message_Item_Combine_NogetItem"), null);
			}
			
		}

	}

    public void OnClick_Decomposition()
    {
        // The yes callback is bound by method name, so renaming GoDecompostion breaks it.
        NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Item_Decomposition_MoveHelp"), new NEventDelegate(this, "GoDecompostion"), null);
    }

    public void GoDecompostion()
    {
        if (NItemMakeManager.sm_Instance != null)
        {
            NItemMakeManager.sm_Instance.ChangeToItem();
        }
    }

    public void UpdateDecompositionButton(NItemType type)
    {
        bool swap = false;
        // Lottery types show the decomposition button and hide collect; all other types do the
        // opposite.
        if (type == NItemType.DBoxLottery || type == NItemType.HBoxLottery)
        {
            swap = true;
        }

        if (m_CollectButton)
        {
            m_CollectButton.gameObject.SetActive(!swap);
        }
        if (m_DecomPositionButton)
        {
            m_DecomPositionButton.gameObject.SetActive(swap);
        }
    }
}
