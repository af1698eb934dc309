using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One material slot of special compose: a hero, an item or a currency, how many are needed, and
/// the heroes or items the player picked for it (m_SelectMaterial, by sequence). Clicking a hero or
/// item slot opens the material picker.
/// </summary>
public class NUpdateSpecialComposeInfo : MonoBehaviour
{
	public NUpdateCardInstInfo m_CardInfo;
	public NUpdateItemInfo m_ItemInfo;
	public UILabel m_lbCount;
	public GameObject m_UseMaterialGuiPrefab;

	[HideInInspector] public NHeroSpecialComposeManager.COMPOSE_MAT_TYPE m_ComposeType = NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE;
	[HideInInspector] public int m_matIndex;
	[HideInInspector] public int m_matCount;
	[HideInInspector] public List<ulong> m_SelectMaterial = new List<ulong>();

	// An empty slot counts as complete; a currency slot is complete while the player has enough.
	public bool MatComplete
	{
		get
		{
			switch (m_ComposeType)
			{
			case NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_CARD:
			case NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_ITEM:
				return m_SelectMaterial.Count >= m_matCount;
			case NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_WEALTH:
				return NUserInstance.CheckWealthBalance((WealthType)m_matIndex, m_matCount);
			}
			return true;
		}
	}

	public void Init(int matIndex, int matCount, NHeroSpecialComposeManager.COMPOSE_MAT_TYPE composeType)
	{
		m_matIndex = matIndex;
		m_matCount = matCount;
		m_ComposeType = composeType;
		m_SelectMaterial.Clear();

		gameObject.SetActive(composeType != NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_NONE);
		if (m_CardInfo != null)
		{
			m_CardInfo.gameObject.SetActive(composeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_CARD);
			if (composeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_CARD)
				m_CardInfo.Card_Data = NDataManager.sm_Instance.FindCardData(matIndex);
		}
		if (m_ItemInfo != null)
		{
			m_ItemInfo.gameObject.SetActive(composeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_ITEM);
			if (composeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_ITEM)
				m_ItemInfo.Item_Data = NDataManager.sm_Instance.FindItemData(matIndex);
		}
		UpdateGui();
	}

	// Shows picked/needed (or the price of a currency) and lets the screen re-check its compose button.
	public void UpdateGui()
	{
		if (m_lbCount != null)
		{
			if (m_ComposeType == NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_WEALTH)
				m_lbCount.text = NUtil.GetMoneyString(m_matCount.ToString());
			else
				m_lbCount.text = string.Format("{0}/{1}", m_SelectMaterial.Count, m_matCount);
		}
		if (NSceneHeroSpecialComposeGui.sm_Instance != null)
			NSceneHeroSpecialComposeGui.sm_Instance.UpdateComposeBtn();
	}

	public void OnClick_Slot()
	{
		if (m_UseMaterialGuiPrefab == null || NManagerBase.sm_BaseInstance == null || NSpecialComposeUseMaterialGui.sm_Instance != null)
			return;
		if (m_ComposeType != NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_CARD && m_ComposeType != NHeroSpecialComposeManager.COMPOSE_MAT_TYPE.CMT_ITEM)
			return;

		GameObject go = NManagerBase.sm_BaseInstance.PushDialog(m_UseMaterialGuiPrefab);
		NSpecialComposeUseMaterialGui gui = go != null ? go.GetComponent<NSpecialComposeUseMaterialGui>() : null;
		if (gui != null)
			gui.Init(this);
	}
}
