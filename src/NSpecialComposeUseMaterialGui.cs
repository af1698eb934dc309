/*
 * Popup that lists the owned cards or items able to fill one material slot of the special compose
 * screen. Init defers to a coroutine that waits for the end of the frame, then clones the card or
 * item template into the grid for each matching instance, depending on the slot type, and marks
 * those already in the slot's m_SelectMaterial. The register, change and remove methods edit that
 * same list on the slot object, so selections made here are what the compose screen later sends.
 * Registering respects the slot's m_matCount, and locked items prompt for an unlock request first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSpecialComposeUseMaterialGui : NGuiBase
{
	public static NSpecialComposeUseMaterialGui sm_Instance = null;

	public GameObject m_objFrame = null;

	public NUpdateItemInfo m_objItem = null;
	public NUpdateCardInstInfo m_objCard = null;
	
	public UIScrollView m_Scroll = null;
	public UIGrid m_Grid = null;
	public UILabel m_lbNoneMaterial = null;


	[HideInInspector]
	public NItemCombineObject m_selectCombineObject = null;
	[HideInInspector]
	public NUpdateItemInfo m_selectUpdteItemInfo = null;

	[HideInInspector]
	public List<NUpdateItemInfo> m_itemInfoList = new List<NUpdateItemInfo>();
	
	[HideInInspector]
	public List<NUpdateCardInstInfo> m_cardInfoList = new List<NUpdateCardInstInfo>();


	[HideInInspector]
	private NUpdateSpecialComposeInfo m_MatInfo = null;


	public void Awake()
	{
		sm_Instance = this;
	}
	protected override void Start()
	{
		base.Start();

		if(m_objFrame)
		{
			// The frame stays hidden until InitGuiCo receives a slot.
			m_objFrame.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_itemInfoList != null)
		{
			m_itemInfoList.Clear();
		}

		if(m_cardInfoList != null)
		{
			m_cardInfoList.Clear();
		}
		
		m_itemInfoList = null;
		m_cardInfoList = null;

		sm_Instance = null;
		m_selectCombineObject = null;
	}

	public void Init(NUpdateSpecialComposeInfo info)
	{
		StartCoroutine(InitGuiCo(info));
	}

	public IEnumerator InitGuiCo(NUpdateSpecialComposeInfo info)
	{
		// Waiting for the end of the frame delays building the rows until the current frame has
		// finished.
		yield return new WaitForEndOfFrame();

		if(info == null)
		{
			// A null slot destroys this singleton component instead of showing the popup.
			Destroy(sm_Instance);
		}
		else
		{
			if(m_objFrame)
			{
				m_objFrame.SetActive(true);
			}

			m_MatInfo = info;

			switch( info.m_ComposeType )
			{
			case NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_CARD:
				// 특수 카드가 있는지 확인
				List< NCardInstance > cardList = null;
				if( NCardTroopInven.sm_Instance ) {
					cardList = NCardTroopInven.sm_Instance.TroopDic.FindCardInstList( info.m_matIndex );
				}

				if( cardList != null ) 
				{
					foreach( NCardInstance cardInst in cardList ) 
					{
						// Each row is a clone of the hidden template, parented under the grid and
						// then activated.
						GameObject goInst = NGuiBase.AddChild(m_Grid.gameObject, m_objCard.gameObject, false);
						if(goInst != null)
						{
							goInst.SetActive(true);
							NUpdateCardInstInfo cardInstInfo = goInst.GetComponent<NUpdateCardInstInfo>();
							if (cardInstInfo != null)
							{
								cardInstInfo.Card_Inst = cardInst;

								// Rows whose sequence is already recorded in the slot start out
								// selected, so reopening the popup shows the earlier picks.
								if( info.m_SelectMaterial != null ) {
									foreach( ulong cardSeq in info.m_SelectMaterial ) {
										if( cardSeq == cardInst.Card_Seq ) {
											cardInstInfo.SetSelected(true);
											break;
										}
									}
								}
								m_cardInfoList.Add(cardInstInfo);
							}
						}
					}
				}

				// The none label is hidden when rows exist; otherwise it shows the card notice
				// text.
				if (m_cardInfoList.Count > 0)
				{
					if(m_lbNoneMaterial != null)
					{
						m_lbNoneMaterial.gameObject.SetActive(false);
					}
				}
				else
				{
					if(m_lbNoneMaterial != null)
					{
						m_lbNoneMaterial.text = NUtil.Localize("Message_SpecialReborn_Hero_Notice");
					}
				}
				break;

			case NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_ITEM:
				// 특수 인벤에 있는지 확인
				List< NItemInstance > itemList = null;
				if( NItemInven.sm_Instance ) {
					itemList = NItemInven.sm_Instance.FindItemInstListByIndex( info.m_matIndex );
				}

				if( itemList != null ) 
				{
					foreach( NItemInstance item in itemList ) 
					{
						GameObject goInst = NGuiBase.AddChild(m_Grid.gameObject, m_objItem.gameObject, false);
						if(goInst != null)
						{
							goInst.SetActive(true);
							NUpdateItemInfo itemInfo = goInst.GetComponent<NUpdateItemInfo>();
							if (itemInfo != null)
							{
								itemInfo.Item_Inst = item;

								if( info.m_SelectMaterial != null ) {
									foreach( ulong itemSeq in info.m_SelectMaterial ) {
										if( itemSeq == item.ItemSeq ) {
											itemInfo.SetSelected(true);
											break;
										}
									}
								}
								m_itemInfoList.Add(itemInfo);
							}
						}
					}
				}

				if (m_itemInfoList.Count > 0)
				{
					if(m_lbNoneMaterial != null)
					{
						m_lbNoneMaterial.gameObject.SetActive(false);
					}
				}
				else
				{
					if(m_lbNoneMaterial != null)
					{
						m_lbNoneMaterial.text = NUtil.Localize("Message_SpecialReborn_Item_Notice");
					}
				}

				break;
			}



			// Reposition lays out the rows added above.
			if(m_Grid != null)
			{
				m_Grid.Reposition();
			}
		}

		yield return null;
	}

	public bool SetRegistInfo(NUpdateCardInstInfo info)
	{
		// 이미 처리되었는지 체크
		if( info != null && info.Card_Inst != null && m_MatInfo != null ) {
			// List<ulong>.Find returns 0 when nothing matches, so 0 means the card is not selected
			// yet. The count check caps selections: with m_matCount 2 and 2 sequences already
			// chosen, registration returns false.
			if( m_MatInfo.m_SelectMaterial.Find( ( ulong s ) => { return s == info.Card_Inst.Card_Seq; } ) == 0 ) {
				// 수량 범위
				if( m_MatInfo.m_matCount > m_MatInfo.m_SelectMaterial.Count ) {
					m_MatInfo.m_SelectMaterial.Add( info.Card_Inst.Card_Seq );
					m_MatInfo.UpdateGui();
					return true;
				} else {
					return false;
				}
			} 
			else
				return false;
		}
		return false;
	}

	public void ChangeSelectMaterial(NUpdateCardInstInfo info)
	{
		if( info != null && info.Card_Inst != null && m_MatInfo != null )
		{
			ulong selectMatInst = 0;
			// Swaps out the first recorded selection. For example, with [A] selected, clicking B
			// deselects A's row, removes A and adds B. Nothing changes if A has no row in this
			// list.
			if( m_MatInfo.m_SelectMaterial != null && m_MatInfo.m_SelectMaterial.Count > 0 )
				selectMatInst = m_MatInfo.m_SelectMaterial[0];
			// 이미 처리되었는지 체크
			if( selectMatInst > 0 && m_cardInfoList != null ) {
				bool bChanged = false;
				foreach( NUpdateCardInstInfo item in m_cardInfoList )
				{
					if( item.Card_Inst.Card_Seq == selectMatInst ) {
						bChanged = true;
						item.SetSelected(false);
						m_MatInfo.m_SelectMaterial.Remove(selectMatInst);
						break;
					}
				}

				if( bChanged ) {
					info.SetSelected( true );
					m_MatInfo.m_SelectMaterial.Add( info.Card_Inst.Card_Seq );
				}
			}
		}
	}

	public void RemoveInfo(NUpdateCardInstInfo info)
	{
		if( info != null && info.Card_Inst != null && m_MatInfo != null ) {
			// A non-zero Find result means the sequence is present, so it is removed and the slot
			// redrawn.
			if( m_MatInfo.m_SelectMaterial.Find( ( ulong s ) => { return s == info.Card_Inst.Card_Seq; } ) > 0 ) {
				m_MatInfo.m_SelectMaterial.Remove( info.Card_Inst.Card_Seq );
				m_MatInfo.UpdateGui();
			}
		}
	}

	public bool SetRegistInfo(NUpdateItemInfo info)
	{
		// 이미 처리되었는지 체크
		if( info != null && info.Item_Inst != null && m_MatInfo != null ) {
			// Same rule as the card overload, using item sequences.
			if( m_MatInfo.m_SelectMaterial.Find( ( ulong s ) => { return s == info.Item_Inst.ItemSeq ; } ) == 0 ) {
				// 수량 범위
				if( m_MatInfo.m_matCount > m_MatInfo.m_SelectMaterial.Count ) {
					m_MatInfo.m_SelectMaterial.Add( info.Item_Inst.ItemSeq );
					m_MatInfo.UpdateGui();
					return true;
				} else {
					return false;
				}
			} 
			else
				return false;
		}
		return false;
	}

	public void ChangeSelectMaterial(NUpdateItemInfo info)
	{
		if( info != null && info.Item_Inst != null && m_MatInfo != null )
		{
			ulong selectMatItem = 0;
			// Same swap as the card overload, over the item rows.
			if( m_MatInfo.m_SelectMaterial != null && m_MatInfo.m_SelectMaterial.Count > 0 )
				selectMatItem = m_MatInfo.m_SelectMaterial[0];
			// 이미 처리되었는지 체크
			if( selectMatItem > 0 && m_itemInfoList != null ) {
				bool bChanged = false;
				foreach( NUpdateItemInfo item in m_itemInfoList )
				{
					if( item.Item_Inst.ItemSeq == selectMatItem )
					{
						bChanged = true;
						item.SetSelected(false);
						m_MatInfo.m_SelectMaterial.Remove(selectMatItem);
						break;
					}
				}

				if( bChanged ) {
					info.SetSelected( true );
					m_MatInfo.m_SelectMaterial.Add( info.Item_Inst.ItemSeq );
				}
			}
		}
	}

	public void RemoveInfo(NUpdateItemInfo info)
	{
		if( info != null && info.Item_Inst != null && m_MatInfo != null )
		{
			// The slot is redrawn even when the item was not in the selection.
			if( m_MatInfo.m_SelectMaterial.Find( ( ulong s ) => { return s == info.Item_Inst.ItemSeq ; } ) > 0 ) {
				m_MatInfo.m_SelectMaterial.Remove( info.Item_Inst.ItemSeq );
			}
			m_MatInfo.UpdateGui();
		}
	}

	public bool MaterialCheck(NUpdateItemInfo info)
	{
		if(info != null && info.Item_Inst != null)
		{
			// The item is remembered so that the unlock callback knows which one to request.
			m_selectUpdteItemInfo = info;

			if(info.Item_Inst.IsLock)
			{
				// A locked item cannot be used directly: the answer is false, and a yes/no box
				// offers to unlock it through Event_ItmeUnLock.
				NMessageBoxYesNo.OpenMessageBoxYesNo(
					NUtil.Localize("Message_Item_Combine_ItemUnlock"),
					new NEventDelegate(this, "Event_ItmeUnLock"), null);
				return false;
			}
		}
		return true;
	}

	public void Event_ItmeUnLock()		
	{
		if(m_selectUpdteItemInfo != null && m_selectUpdteItemInfo.Item_Inst != null)
		{
			// Starts the session's lock-state request for the remembered item's GUID with 0 as its
			// argument.
			StartCoroutine(NSession.sm_Session.Process_ItemLockOrUnLock(m_selectUpdteItemInfo.Item_Inst.m_ItemGuid, 0));
		}
	}

	/// <summary>
	/// Redraws every row, for example after the slot's selections change.
	/// </summary>
	public void UpdateGui()
	{
		if(m_itemInfoList != null)
		{
			foreach(NUpdateItemInfo item in m_itemInfoList)
			{
				item.ReflashItem();
			}
		}

		if(m_cardInfoList != null)
		{
			foreach(NUpdateCardInstInfo info in m_cardInfoList)
			{
				info.StartUpdateByCardInstCo();
			}
		}
	}

	/// <summary>
	/// Swaps in the fresh instance for the row with the same sequence number; only the first match
	/// is updated.
	/// </summary>
	public void UpdateMatInfo(NItemInstance inst)
	{
		if(m_itemInfoList != null)
		{
			foreach(NUpdateItemInfo info in m_itemInfoList)
			{
				if(info.Item_Inst != null && info.Item_Inst.ItemSeq == inst.ItemSeq)
				{
					info.Item_Inst = inst;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Card counterpart of the item update, matched by card sequence.
	/// </summary>
	public void UpdateMatInfo(NCardInstance inst)
	{
		if(m_cardInfoList != null)
		{
			foreach(NUpdateCardInstInfo info in m_cardInfoList)
			{
				if(info.Card_Inst != null && info.Card_Inst.Card_Seq == inst.Card_Seq)
				{
					info.Card_Inst = inst;
					break;
				}
			}
		}
	}
}
