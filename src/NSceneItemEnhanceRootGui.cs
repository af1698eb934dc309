/*
 * Drives the item enhancement screen. The base item is found by the session's selected guid, first
 * in the item inventory and then in the card inventory. Material items picked from the inventory
 * are added to a list capped at m_EnhanceItemCountMax. InitGui sets both the current and the
 * target level from the item's own enhance points. UpdateGui moves only the target, using base
 * points plus the summed material points, and Update slides the bar toward it each frame.
 * Enhancing goes through NItemEnhanceManager: OnStart_Direct plays a cutscene, and OnEnd_Direct
 * shows a notice and the result dialog and stores the new base level.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSceneItemEnhanceRootGui : NSceneRootGuiBase
{
	// For static variable
	public static NSceneItemEnhanceRootGui sm_Instance = null;

	// Prefab variable
	public NUpdateItemInfo m_BaseItemInfo;
	/// <summary>
	/// One widget per material slot, created in Awake under each m_wgMaterialItem entry. Slot i
	/// displays m_matItemList[i].
	/// </summary>
	public NUpdateItemInfo[] m_MaterialItemInfos;
	public GameObject[] m_wgMaterialItem;
	public NPanelItemInvenGui m_ItemInvenGui = null;
	
	public UIButton m_btnItemEnhance;

	public UILabel m_EnhancePersent;
	public UILabel m_EnhanceAddPersent;
	public UILabel m_ItemEnchantPoint;
	public UILabel m_Enhance;			// current 
	public UILabel m_EnhanceTo;			// after
	public UISlider m_EnhanceSlider;
	public UILabel m_GoldPrice;
	public NUpdateItemInfo m_ResultItem; 

	/// <summary>
	/// The From and Cur values are the level and fraction (0 to 1) currently shown. The To values
	/// are the target that Update moves toward.
	/// </summary>
	protected int m_FromEnhance = 0;
	protected int m_ToEnhance = 0;
	protected float m_CurPos = 0;
	protected float m_ToPos = 0;
	/// <summary>
	/// Level before enhancing, set in Start and after each result. OnEnd_Direct compares it with
	/// m_ToEnhance.
	/// </summary>
	protected int m_BaseEnhance = 0;

	/// <summary>
	/// Set by IsEnhancePossible. While it is false, AddItemInfo refuses materials.
	/// </summary>
	protected bool m_EnhancePosiible = true;
	bool IsSlideComplete
	{
		get
		{
			// Exact float equality is reached because Update snaps m_CurPos to m_ToPos on arrival.
			return m_FromEnhance == m_ToEnhance && m_CurPos == m_ToPos;
		}
	}

	/// <summary>
	/// While this is true, AddItemInfo refuses materials. OnEnd_Direct clears it.
	/// </summary>
	public bool m_EnhanceProcess = false;
	/// <summary>
	/// Bar units per second. At 1.2, a full level takes about 0.83 seconds.
	/// </summary>
	public float m_SliderSpeed = 1.2f;
	/// <summary>
	/// AddItemInfo also needs at least this many material slots.
	/// </summary>
	public int m_EnhanceItemCountMax = 6;
	protected List<NItemInstance> m_matItemList = new List<NItemInstance>();
	public GameObject m_wgInfoBase;
	public GameObject m_objInfoPrefab;
	
	public int GetMatCount { get { return m_matItemList.Count; } }

	// NGUI Direct
	public CinemaDirector.Cutscene m_DirectCutscene;
	public GameObject m_DirectObj;
	float DirectDuration { get; set; }


	[HideInInspector]
	public GameSort.FilterType[] EnhanceFilter = new GameSort.FilterType[]
	{
		GameSort.FilterType.All,
		GameSort.FilterType.Weapon,
		GameSort.FilterType.Armor,
		GameSort.FilterType.Gloves,
		GameSort.FilterType.Shose,
		GameSort.FilterType.Ring,
		GameSort.FilterType.Necklace,
	};
		
	protected override void Awake()
	{
		base.Awake();
		
		// Static
		sm_Instance = this;
		// Without both objects, the info widgets keep their inspector values.
		if (m_wgInfoBase != null && m_objInfoPrefab != null)
		{
			GameObject instItemInfo = NGUITools.AddChild(m_wgInfoBase, m_objInfoPrefab);
			if (instItemInfo != null)
			{
				m_BaseItemInfo = instItemInfo.GetComponent<NUpdateItemInfo>();
			}
			
			if (m_wgMaterialItem != null)
			{
				m_MaterialItemInfos = new NUpdateItemInfo[m_wgMaterialItem.Length];
				for (int i = 0; i < m_wgMaterialItem.Length; ++i)
				{
					GameObject instMatItemInfo = NGUITools.AddChild(m_wgMaterialItem[i], m_objInfoPrefab);
					if (instMatItemInfo != null)
					{
						m_MaterialItemInfos[i] = instMatItemInfo.GetComponent<NUpdateItemInfo>();
						// Hidden until UpdateGui assigns a material to this slot.
						m_MaterialItemInfos[i].gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
		if ( m_DirectObj != null )
			m_DirectObj.SetActive(false);

		m_matItemList.Clear();

		NItemInstance match = null;
        if (NSession.sm_Session)
        {
			match = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
        }

		// 카드의 경우
		if (match == null)
		{
			match = NCardTroopInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);    
		}
		        
        if (match != null)
        {
            // Records the level at scene start for the success check in OnEnd_Direct.
            m_BaseEnhance = match.GetItemEnhance();
        }
        
		InitGui();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	void OnEnable()
	{
		UpdateGui();
	}
	
	void Update()
	{
		if(!IsSlideComplete && NConstants.sm_Instance != null)
		{
			bool IsMaxEnhanceComplete = false;

			bool IsPlusEnhance = false;
			// The bar moves up when the target level is higher, or when the level is the same and
			// the position is behind.
			if (m_FromEnhance < m_ToEnhance || (m_FromEnhance == m_ToEnhance && m_CurPos < m_ToPos))
				IsPlusEnhance = true;

			// For example, speed 1.2 at 60 fps gives 0.02 per frame.
			float fSlice = m_SliderSpeed * Time.deltaTime;
			if(IsPlusEnhance)
			{
				m_CurPos = m_CurPos + fSlice;
				// On the target level, the position snaps to m_ToPos once one more step would
				// reach it.
				if(m_FromEnhance == m_ToEnhance && m_CurPos + fSlice >= m_ToPos)
				{
					m_CurPos = m_ToPos;
					if (m_FromEnhance == NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
						IsMaxEnhanceComplete = true;
				}
				else if(m_CurPos >= 1.0f)
				{
					// Crossing 1.0 rolls over to the next level at position 0, clamped to the
					// maximum level.
					m_FromEnhance = Mathf.Clamp((m_FromEnhance + 1), 0, NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL);
					m_CurPos = 0.0f;
					if (m_FromEnhance == NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
						IsMaxEnhanceComplete = true;
				}
			}
			else
			{
				m_CurPos = m_CurPos - fSlice;
				if(m_FromEnhance == m_ToEnhance && m_CurPos - fSlice <= m_ToPos)
				{
					m_CurPos = m_ToPos;
				}
				else if(m_CurPos <= 0.0f)
				{
					// Moving down rolls back to the previous level at position 1, never below the
					// target level.
					m_FromEnhance = Mathf.Clamp((m_FromEnhance - 1), m_ToEnhance, NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL);
					m_CurPos = 1.0f;
				}
			}

			if(m_EnhanceSlider != null)
			{
				float fValue = 0.0f;
				// At the maximum level the bar shows full rather than the reset position 0.
				if (IsMaxEnhanceComplete)
					fValue = 1f;
				else
					fValue = m_CurPos;
				m_EnhanceSlider.value = fValue;
			}
		}
	
	}
	#region Function
	
	public void RefreshGui()
	{
		InitGui();
		UpdateGui();
	}
	/// <summary>
	/// Reloads the base item and empties the materials. From and To both come from the current
	/// points, so Update has nothing to animate.
	/// </summary>
	protected void InitGui()
	{
		NItemInstance match = null;
        if (NSession.sm_Session)
        {
			match = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
        }

		// 카드의 경우
		if (match == null)
		{
			match = NCardTroopInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
		}

		if(match == null)
			return;

		if(m_BaseItemInfo != null)
			m_BaseItemInfo.Item_Inst = match;
		
		if(m_ItemInvenGui != null)
		{
			m_ItemInvenGui.SetExceptItemGuid(match);
			m_ItemInvenGui.SetExceptLock(true);
			m_ItemInvenGui.SetFilter(EnhanceFilter);
		}

		m_EnhancePosiible = NItemData.IsEnhancePossible((ushort)m_BaseItemInfo.Item_Inst.GetItemGrade(), m_BaseItemInfo.Item_Inst.BaseInfo.item_enhance_point);
		NItemData.EnhanceCalculator((ushort)m_BaseItemInfo.Item_Inst.GetItemGrade(), m_BaseItemInfo.Item_Inst.BaseInfo.item_enhance_point, ref m_FromEnhance, ref m_CurPos);
		// From equals To here, so IsSlideComplete becomes true.
		m_ToEnhance = m_FromEnhance;
		m_ToPos = m_CurPos;

		UpdateEnhanceText(Convert.ToInt32(m_BaseItemInfo.Item_Inst.BaseInfo.item_enhance_point));

		if(m_EnhanceSlider != null)
			m_EnhanceSlider.value = m_CurPos;

		if(m_MaterialItemInfos != null)
		{
			for(int i=0; i<m_MaterialItemInfos.Length; ++i)
			{
				if(m_MaterialItemInfos[i] != null)
					m_MaterialItemInfos[i].Item_Inst = null;
			}
		}
		m_matItemList.Clear();

		UpdateItemEnhanceButton();
	}
	private void UpdateGui()
	{
		if(m_BaseItemInfo == null || m_BaseItemInfo.Item_Inst == null)
			return;

		// Target point total is the item's enhance points plus all material points.
		int iAddPoint = Convert.ToInt32(m_BaseItemInfo.Item_Inst.BaseInfo.item_enhance_point) + GetTotalAddPoint();

		m_EnhancePosiible = NItemData.IsEnhancePossible((ushort)m_BaseItemInfo.Item_Inst.GetItemGrade(), (uint)iAddPoint);
		// Only the To values change, so Update animates from the shown position toward the new
		// target.
		NItemData.EnhanceCalculator((ushort)m_BaseItemInfo.Item_Inst.GetItemGrade(), (uint)iAddPoint, ref m_ToEnhance, ref m_ToPos);

        UpdateEnhanceText(Convert.ToInt32(m_BaseItemInfo.Item_Inst.BaseInfo.item_enhance_point));
		
		if(m_MaterialItemInfos != null)
		{
			for(int i=0; i<m_MaterialItemInfos.Length; ++i)
			{
				if(m_MaterialItemInfos[i] == null)
					continue;

				// Slots past the material count, or holding a null entry, are hidden.
				if(i < m_matItemList.Count && m_matItemList[i] != null)
				{
					m_MaterialItemInfos[i].gameObject.SetActive(true);
					m_MaterialItemInfos[i].Item_Inst = m_matItemList[i];
				}
				else
				{
					m_MaterialItemInfos[i].gameObject.SetActive(false);
				}
			}
		}

		UpdateItemEnhanceButton();
	}

	public void OnClick_PreStage()
	{
		if(NItemEnhanceManager.sm_Instance)
			NItemEnhanceManager.sm_Instance.ChangePreStage();
	}
	
	public NItemInstance GetOwnerItemInst()
	{
		if(m_BaseItemInfo != null)
			return m_BaseItemInfo.Item_Inst;
		return null;
	}
	
	public NItemInstance GetMatItemInst(int nIndex)
	{
		// Returns null past the last slot or for an empty slot.
		if(m_MaterialItemInfos != null && nIndex < m_MaterialItemInfos.Length && m_MaterialItemInfos[nIndex] != null)
		{
			return m_MaterialItemInfos[nIndex].Item_Inst;	
		}
		return null;
	}

	/// <summary>
	/// Returns a copy of the material list with null entries removed.
	/// </summary>
	public NItemInstance[] GetMatItemInsts()
	{
		List<NItemInstance> listInsts = new List<NItemInstance>();

		if( m_matItemList != null ) {
			for( int i = 0; i < m_matItemList.Count; ++i ) {
				if( m_matItemList[i] != null ) {
					listInsts.Add( m_matItemList[i] );
				}
			}
		}

		return listInsts.ToArray();
	}
	
	
	public void OnClick_ItemEnhance()
	{
		if(NItemEnhanceManager.sm_Instance)
			NItemEnhanceManager.sm_Instance.ItemEnhance();
	}

	// Inven에서 item을 선택
	public bool AddItemInfo(NUpdateItemInfo info)
	{
		// Adding is refused when the list is full, enhancement is not possible, an enhancement is
		// running, or there are too few slots.
		if(m_matItemList.Count >= m_EnhanceItemCountMax)
			return false;
		if(!m_EnhancePosiible)
			return false;
		if(m_EnhanceProcess)
			return false;

		if(m_MaterialItemInfos == null || m_MaterialItemInfos.Length < m_EnhanceItemCountMax)
		{
			return false;
		}
		
		m_matItemList.Add(info.Item_Inst);

		UpdateGui();
        return true;
    }

	// 재료 item을 제거
	public void RemoveItemInfo(NUpdateItemInfo info)
	{
		if(m_matItemList.Contains(info.Item_Inst))
			m_matItemList.Remove(info.Item_Inst);

		if(NPanelItemInvenGui.sm_Instance != null)
		{
			// The inventory's own widget for the same guid is deselected, unless it is the widget
			// passed in.
			NUpdateItemInfo itemInfo = NPanelItemInvenGui.sm_Instance.FindItemInfo(info.Item_Inst.m_ItemGuid);
			if(itemInfo != null && itemInfo != info)
			{
				itemInfo.SetSelected(false);
			}
		}
		UpdateGui();
	}
	
	public bool IsContainItem(NUpdateItemInfo itemInfo)
	{
		for(int i=0; i<m_matItemList.Count; ++i)
		{
			// Matching is by item guid, not by reference.
			if(m_matItemList[i].m_ItemGuid == itemInfo.Item_Inst.m_ItemGuid)
				return true;
		}
		return false;
	}

	public void ClearItemInfo()
	{		
		m_matItemList.Clear();
		
		UpdateGui();
	}

	// m_btnItemEnhance button enable/disable
	public void UpdateItemEnhanceButton()
	{
		bool bOwner = false;
		// Enabled only when there is a base widget and at least one material.
		if(m_BaseItemInfo != null && m_matItemList.Count > 0)
			bOwner = true;

		if(m_btnItemEnhance)
			m_btnItemEnhance.isEnabled = bOwner;
	}

	public int GetNeedGold()
	{
		int iTotalPoint = 0;
		if(m_matItemList != null)
		{
			for(int i=0; i<m_matItemList.Count; ++i)
			{
				if(m_matItemList[i] == null)
					continue;
				// Uses the same per-material point formula as GetTotalAddPoint.
				iTotalPoint += (int)NItemData.EnhancePointFactorXamp((UInt16)m_matItemList[i].GetItemGrade(), m_matItemList[i].GetEnhanceAmp());
			}
		}
		return NDataManager.GetPriceItemEnhanceGold(iTotalPoint);
	}

	public void ResultOk()
	{
        InitGui();
        UpdateGui();
	}
	#endregion
	#region NGUI_Direct
	/// <summary>
	/// With no cutscene, this goes straight to OnEnd_Direct.
	/// </summary>
	public void OnStart_Direct()
	{
		if(m_DirectCutscene == null)
		{
			OnEnd_Direct();
			return;
		}
		if(m_DirectObj != null)
			m_DirectObj.SetActive(true);

		if(m_DirectCutscene != null)
		{
			m_DirectCutscene.Stop();
			m_DirectCutscene.Play();

			if(NManagerBase.sm_BaseInstance != null)
				NManagerBase.sm_BaseInstance.IsScenePresentation = true;
		}

		// Ends the presentation after the cutscene's duration.
		StartCoroutine(WaitDirect(m_DirectCutscene.Duration));
	}

	private IEnumerator WaitDirect(float fWait)
	{
		if(fWait > 0)
			yield return new WaitForSeconds(fWait);
		
		OnEnd_Direct();
	}

	void OnEnd_Direct()
	{
		if(m_DirectCutscene != null)
			m_DirectCutscene.Stop();

		if(m_DirectObj != null)
			m_DirectObj.SetActive(false);

		// Shows the success notice if the level rose; otherwise the points were applied without a
		// level-up.
		if(m_BaseEnhance < m_ToEnhance)
		{
			NNotice.OpenNotice(NUtil.Localize("Label_Item_Enhance_Success"));
		}
		else
		{
			NNotice.OpenNotice(NUtil.Localize("Label_Item_Enhance_Apply"));
		}

		if(NItemEnhanceManager.sm_Instance != null)
		{
			GameObject objResultItemDlg = NItemEnhanceManager.sm_Instance.PushDialog("bundle/gui/itemenhance/NItemEnhanceResultDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
			
			if(objResultItemDlg != null)
			{
				NItemEnhanceResultDlg resultDlg = objResultItemDlg.GetComponent<NItemEnhanceResultDlg>();
				// Passes the pre-enhancement level and the target level so the dialog shows the
				// gain.
				resultDlg.InitItemEnhanceResult(m_BaseItemInfo.Item_Inst, m_BaseEnhance, m_ToEnhance);
			}
		}

		// The new level becomes the base for the next enhancement.
		m_BaseEnhance = m_ToEnhance;
		m_EnhanceProcess = false;
	}
	#endregion

	public int GetTotalAddPoint()
	{
		int iPoint = 0;
		for(int i=0; i<m_matItemList.Count; ++i)
		{
			if(m_matItemList[i] == null)
				continue;
			iPoint += (int)NItemData.EnhancePointFactorXamp((UInt16)m_matItemList[i].GetItemGrade(), m_matItemList[i].GetEnhanceAmp());
		}
		return iPoint;
	}


	private void UpdateEnhanceText(int current_point)
	{
		// 읽어드릴 정보가 없으면...ㅠㅠ
		if (	m_BaseItemInfo == null
			||	m_BaseItemInfo.Item_Inst == null)
		{
			return;
		}

		// 현재 아이템의 업그레이드 포인트
		int basePoint = (int)m_BaseItemInfo.Item_Inst.EnhancePoint;
		
		// 1 + 강화레벨업 포인트
		Int32 iPointFactor = (Int32)NItemData.EnhancePointFactor((UInt16)m_BaseItemInfo.Item_Inst.GetItemGrade());

		// Enhance 의 총 포인트
		int iPointTotal = iPointFactor * NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL;

		if (basePoint > iPointTotal)
			basePoint = iPointTotal;

		// 추가되는 강화 포인트
		int iAddPoint = Mathf.Clamp(GetTotalAddPoint(), 0, (iPointTotal - basePoint));

		float fEnhanceRatio = basePoint % iPointFactor / (float)iPointFactor;
		float fAddEnhanceRatio = (iAddPoint % iPointFactor / (float)iPointFactor);
		// Whole levels gained from the materials alone.
		int iAddEnhanceLevel = iAddPoint / iPointFactor;

		// 아이템 현재 강화 레벨
		int iItemEnhance = m_BaseItemInfo.Item_Inst.GetItemEnhance();

		// Derived from points, so it can differ from iItemEnhance when the stored level and points
		// disagree.
		int iResultLevel = (basePoint + iAddPoint) / iPointFactor;

		if(m_Enhance != null)
			m_Enhance.text = string.Format("+{0}", iItemEnhance);
		if(m_EnhanceTo != null)
			m_EnhanceTo.text = string.Format("+{0}", iResultLevel);

		if(m_EnhancePersent != null)
			m_EnhancePersent.text = string.Format("{0}%", Mathf.Round(Mathf.Clamp(fEnhanceRatio * 100.0f, 0.0f, 100.0f)));


		if(m_EnhanceAddPersent != null)
			m_EnhanceAddPersent.text = string.Format("{0}%", Mathf.Round(Mathf.Clamp((fEnhanceRatio + fAddEnhanceRatio + iAddEnhanceLevel) * 100.0f, 0.0f, 100.0f * NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)));
		if (m_ItemEnchantPoint != null && m_BaseItemInfo.Item_Inst != null)
			m_ItemEnchantPoint.text = string.Format("{0}+[00FE00]{1}", basePoint, iAddPoint);

		if(m_GoldPrice != null)
		{
			// Gold cost is recomputed from the materials on every refresh.
			int iGold = GetNeedGold();
			m_GoldPrice.text = NUtil.GetMoneyString(iGold.ToString());
		}
	}
	
	public bool IsPresentCut()
	{
		// True while the cutscene object is active, meaning the presentation is still running.
		if(m_DirectCutscene != null && m_DirectCutscene.gameObject.activeSelf == true)
			return true;

		return false;
	}       
}
