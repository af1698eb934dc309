/*
 * Lists hero cards from the chance table of the item attached to NPostInven's open post, one entry
 * per card index, and lets the player mark one. Each mark writes the entry's list position into
 * NPostInven.m_SelectIdx. Start reads that position back when m_bRecovery is set, and
 * GetChoiceHero sends it with the claim. Closing the window clears both the open post and the
 * stored position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picker of a hero choice lottery mail: lists every hero of the mail's chance table; the player
/// picks one and claims it with PostTakelottery. Reopened from a hero's detail page
/// (m_bRecovery) it selects the pick made before.
/// </summary>
public class NPostHeroChoiceGui : NAddScrollViewItem
{
	public static NPostHeroChoiceGui sm_Instance = null;

	public UILabel m_TxSelectName;
	public GameObject m_spNoneSelect;
	[HideInInspector] public NUpdateCardInstInfo m_SelectCard;
	[HideInInspector] public bool m_bRecovery = false;

	private List<NUpdateCardInstInfo> m_ChoiseList = new List<NUpdateCardInstInfo>();

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		UpdateGui();

		// Recovery trusts the stored position to match the rebuilt list. For example, m_SelectIdx
		// 2 with three entries reselects the third, while any position out of range leaves nothing
		// marked.
		int recoverIdx = NPostInven.sm_Instance != null ? NPostInven.sm_Instance.m_SelectIdx : -1;
		if (m_bRecovery && recoverIdx >= 0 && recoverIdx < m_ChoiseList.Count)
			SetSelectCard(m_ChoiseList[recoverIdx]);
		else
			SetSelectCard(null);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public override void OnNotify_Close()
	{
		base.OnNotify_Close();
		if (NPostInven.sm_Instance)
		{
			// With the post cleared, a picker opened later finds no post and UpdateGui lists
			// nothing until a post is set again.
			NPostInven.sm_Instance.m_PostInstanace = null;
			NPostInven.sm_Instance.m_SelectIdx = -1;
		}
	}

	// One entry per hero of the mail's chance table.
	void UpdateGui()
	{
		ClearScrollView();
		m_ChoiseList.Clear();
		if (NPostInven.sm_Instance == null || NPostInven.sm_Instance.m_PostInstanace == null || NDataManager.sm_Instance == null)
			return;

		NChanceTable chanceTable = NDataManager.sm_Instance.FindChanceTable(NPostInven.sm_Instance.m_PostInstanace.m_PostAttachItem.ItemData.m_ChanceId);
		if (chanceTable == null)
			return;

		foreach (NChanceTable.NChanceInfo chanceInfo in chanceTable.m_ChanceInfoList)
		{
			if (chanceInfo == null || chanceInfo.m_ChanceInfoData == null)
				continue;
			foreach (NChanceTable.NChanceInfoData infoData in chanceInfo.m_ChanceInfoData)
			{
				NChanceTableData tableData = infoData != null ? NDataManager.sm_Instance.FindChanceTableData(infoData.m_DataId) : null;
				if (tableData == null || tableData.m_DataList == null)
					continue;
				// The same card can appear in several data rows; AddCardInfo keeps only its first
				// entry, so list positions follow first appearance.
				foreach (int cardIdx in tableData.m_DataList)
					AddCardInfo(cardIdx);
			}
		}
		ResetPosition();
	}

	void AddCardInfo(int cardIdx)
	{
		// Indices of zero or below and indices with no card data add no entry.
		NCardData cardData = cardIdx > 0 ? NDataManager.sm_Instance.FindCardData(cardIdx) : null;
		if (cardData == null || m_ChoiseList.Exists(delegate(NUpdateCardInstInfo c) { return c.Card_Data.m_CardIndex == cardIdx; }))
			return;

		GameObject go = AddItemSelf();
		NUpdateCardInstInfo info = go != null ? go.GetComponent<NUpdateCardInstInfo>() : null;
		if (info == null)
			return;
		info.IsPostCheck = true;
		info.Card_Data = cardData;
		m_ChoiseList.Add(info);
	}

	public void SetSelectCard(NUpdateCardInstInfo card)
	{
		m_SelectCard = card;
		for (int i = 0; i < m_ChoiseList.Count; ++i)
		{
			// Reference equality, so a null card unmarks every entry but leaves m_SelectIdx as it
			// was.
			bool sel = m_ChoiseList[i] == card;
			m_ChoiseList[i].SetSelected(sel);
			if (sel && NPostInven.sm_Instance)
				NPostInven.sm_Instance.m_SelectIdx = i;
		}
		if (m_spNoneSelect != null)
			m_spNoneSelect.SetActive(card == null);
		if (m_TxSelectName != null)
			m_TxSelectName.text = card != null && card.Card_Data != null ? card.Card_Data.GetCardNameNS() : string.Empty;
	}

	public void SetChoiseCardInfo(int cardIndex)
	{
		SetSelectCard(m_ChoiseList.Find(delegate(NUpdateCardInstInfo c) { return c.Card_Data != null && c.Card_Data.m_CardIndex == cardIndex; }));
	}

	public void OnClick_Select()
	{
		// The yes button reaches GetChoiceHero through its method name as a string, so renaming
		// that method breaks the link.
		if (m_SelectCard != null)
			NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("PERIOD_ITEM_CHOICE"), new NEventDelegate(this, "GetChoiceHero"), null);
	}

	public void GetChoiceHero()
	{
		// The list position, not the card index, is what the claim carries.
		if (NPostInven.sm_Instance != null && NPostInven.sm_Instance.m_PostInstanace != null)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_PostTakelottery(NPostInven.sm_Instance.m_PostInstanace, (byte)NPostInven.sm_Instance.m_SelectIdx, true));
	}
}
