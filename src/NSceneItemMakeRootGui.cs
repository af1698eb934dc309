/*
 * Root GUI of the item-make scene. It fills an item data view with the type chosen by
 * m_SelectIndex, and keeps one item-make info panel for the item the user selects. On the first
 * selection the placeholder shown while nothing is selected fades out. Each selection closes any
 * previous panel, then spawns a new one from the prefab under the frame and hands it the item
 * data. Passing no item only closes the panel. The combine button stores the selected item's index
 * on the session before loading the item-combine stage.
 */
using UnityEngine;

public class NSceneItemMakeRootGui : NSceneRootGuiBase {
	//-----------------------------------------------------------------
	// Public variables.
	//-----------------------------------------------------------------
	public static NSceneItemMakeRootGui sm_Instance = null;
	public NItemDataViewGui m_ItemDataView = null;
	public UILabel m_ItemCount = null;
	/// <summary>
	/// Starts at 0, the weapon view, and nothing in this class changes it.
	/// </summary>
	private int	   m_SelectIndex = 0;

    public GameObject   m_ItemInfoActive = null;
    public GameObject   m_ItemInfoUnActive = null;

	public TweenAlpha m_TwAlpha_UnSelectedItemMakeInfo = null;
	public GameObject m_ItemMakeInfoGuiPrefab = null;
	public UIWidget m_ItemMakeInfoGuiFrame = null;

	//-----------------------------------------------------------------
	// Protected variables.
	//-----------------------------------------------------------------
	protected NItemData m_SelectedItemData = null;
	protected NItemMakeInfoGui m_CurItemMakeInfoGui = null;
	/// <summary>
	/// Stays true until the first item is selected, so the placeholder fade plays once and is never
	/// reset here.
	/// </summary>
	protected bool m_ShowUnSelectedItemMakeInfo = true;

	//-----------------------------------------------------------------
	// Engine interface.
	//-----------------------------------------------------------------
	protected override void Awake()	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start() {
		base.Start();

	}

	protected override void OnDestroy() {
		base.OnDestroy();
		sm_Instance = null;
	}

	void OnEnable()	{
		// Runs on every enable, which also rebuilds the info panel for any stored selection.
		UpdateGui();
	}

	//-----------------------------------------------------------------
	// Protected methods.
	//-----------------------------------------------------------------
	public void UpdateGui()	{
		if (m_ItemDataView == null)	{
			return;
		}

		// Here index 4 maps to Necklace, 5 to Ring and 6 to Material.
		switch (m_SelectIndex)
		{
			case 0:	m_ItemDataView.m_ViewType = NItemType.Weapon; break;
			case 1: m_ItemDataView.m_ViewType = NItemType.Armor; break;
			case 2: m_ItemDataView.m_ViewType = NItemType.Gloves; break;
			case 3: m_ItemDataView.m_ViewType = NItemType.Shose; break;
			case 4: m_ItemDataView.m_ViewType = NItemType.Necklace; break;
			case 5: m_ItemDataView.m_ViewType = NItemType.Ring; break;
			case 6: m_ItemDataView.m_ViewType = NItemType.Material; break;
		}

		m_ItemDataView.UpdateGui();

		UpdateCombineItem(m_SelectedItemData); 
	}

	private void UpdateCombineItem(NItemData itemData)
	{
		if (itemData != null)
		{
			if (m_TwAlpha_UnSelectedItemMakeInfo != null && m_ShowUnSelectedItemMakeInfo)
			{
				m_ShowUnSelectedItemMakeInfo = false;
				// Resets the tween to its start and enables it, so alpha plays from 1 down to 0.
				m_TwAlpha_UnSelectedItemMakeInfo.from = 1f;
				m_TwAlpha_UnSelectedItemMakeInfo.to = 0f;
				m_TwAlpha_UnSelectedItemMakeInfo.tweenFactor = 0f;
				m_TwAlpha_UnSelectedItemMakeInfo.enabled = true;
			}

			// Closing the old panel before spawning a new one leaves only one tracked panel under
			// the frame.
			if (m_CurItemMakeInfoGui != null)
			{
				m_CurItemMakeInfoGui.OnClick_Close();
				m_CurItemMakeInfoGui = null;
			}
			
			if (m_ItemMakeInfoGuiFrame != null && m_ItemMakeInfoGuiPrefab != null)
			{
				GameObject instance = NGuiBase.AddChild( m_ItemMakeInfoGuiFrame.gameObject, m_ItemMakeInfoGuiPrefab, false);
				if (instance != null)
				{
					m_CurItemMakeInfoGui = instance.GetComponent<NItemMakeInfoGui>();
					if (m_CurItemMakeInfoGui != null && m_CurItemMakeInfoGui.m_UpdateItemInfo != null)
					{
						m_CurItemMakeInfoGui.m_UpdateItemInfo.Item_Data = itemData;
					}
				}
			}
		}
		else
		{
			if (m_CurItemMakeInfoGui != null)
			{
				m_CurItemMakeInfoGui.OnClick_Close();
				m_CurItemMakeInfoGui = null;
			}
		}
	}

	//-----------------------------------------------------------------
	// UI Event handling.
	//-----------------------------------------------------------------
	public void SetCombineItemInfo(NUpdateItemInfo updateItemInfo)
	{
		// updateItemInfo must not be null. A null Item_Data is allowed and just closes the panel.
		m_SelectedItemData = updateItemInfo.Item_Data;
		UpdateCombineItem(m_SelectedItemData);
	}

	// 조합페이지로 가기
    public void OnClick_ChangeItemCombineStage() 
	{
		if (NSession.sm_Session && m_SelectedItemData!=null) 
			NSession.sm_Session.SetTryItemDetailGuid(string.Empty, m_SelectedItemData.m_ItemIndex);
		
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombine;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
	}

	public void OnClick_PrepStage()	{
		if(NItemMakeManager.sm_Instance != null )
			NItemMakeManager.sm_Instance.ChangeToPreSceneStage();
	}
}
