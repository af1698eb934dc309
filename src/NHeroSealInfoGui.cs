/*
 * Holds the hero cards picked for sealing as items in this scroll view, capped at
 * NConstantsCS.Restriction.HeroSellCount. Adding creates a selected copy of the card, and removing
 * hides the matching item, deselects the card in the deck inventory GUI and drops it from the
 * list, with cards matched by guid throughout. Closing deselects every picked card in the
 * inventory. Starting asks for confirmation, using a stronger warning when any picked hero's
 * initial grade is 5 or more, and the confirm box calls SendPacketHeroSeal by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NHeroSealInfoGui : NAddScrollViewItem
{
	/// <summary>
	/// Holds this view's own item copies, not the inventory's cards; entries are matched to cards
	/// by guid.
	/// </summary>
	private List<NUpdateCardInstInfo> m_SelectedCardInstList;
	public static NHeroSealInfoGui sm_Instance = null;
	public UIGrid mGradeGrid;
	public UILabel m_seal_count;
	public UILabel m_rune_count;

	public Vector3 m_CardLocalScale = Vector3.one;

	private void Awake()
	{
		sm_Instance = this;
		m_SelectedCardInstList = new List<NUpdateCardInstInfo>();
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

	private void UpdateCount()
	{
		if(m_seal_count != null)
		{
			m_seal_count.text = string.Format("{0} / {1}", m_SelectedCardInstList.Count, NConstantsCS.Restriction.HeroSellCount);
		}

		if(m_rune_count != null)
		{
			m_rune_count.text = m_SelectedCardInstList.Count.ToString();
		}
	}

	public bool AddSealCardInfo(NUpdateCardInstInfo cardInfo)
	{
		// Once the list is full nothing is added and false is returned.
		if(m_SelectedCardInstList.Count >= NConstantsCS.Restriction.HeroSellCount)
		{
			return false;
		}

		GameObject itemObj = AddItemSelf();
		if(itemObj)
		{
			// 정보 넣기
			itemObj.transform.localScale = m_CardLocalScale; // 스케일을 변경한다. UpDateGrid에서 오리지널 스케일대로 변경되므로, 추가시에 바꾸어야된다.
			// The new item is shown as selected and takes the same card instance as the card
			// passed in.
			NUpdateCardInstInfo itemInfo = itemObj.GetComponent<NUpdateCardInstInfo>();
			itemInfo.SetSelected(true);
			itemInfo.Card_Inst = cardInfo.Card_Inst;
			m_SelectedCardInstList.Add(itemInfo);
		}

		ResetPosition();
		UpdateCount();
		return true;
	}

	// 카드 정보에 해당하는 것을 찾는다.
	public void RemoveSealCardInfo(NUpdateCardInstInfo cardInfo)
	{
		// 정보 찾기..
		NUpdateCardInstInfo[] childs = mGrid.GetComponentsInChildren<NUpdateCardInstInfo>();
		// Only the first grid item with the same guid is hidden; it is deactivated, not destroyed.
		for (int i=0; i<childs.Length; ++i)
		{
			if(childs[i].Card_Inst.m_CardGuid == cardInfo.Card_Inst.m_CardGuid)
			{
				childs[i].gameObject.SetActive(false);
				break;
			}
		}

		if(NHeroDeckInvenGui.sm_Instance != null)
		{
			NUpdateCardInstInfo charCard = NHeroDeckInvenGui.sm_Instance.FindCharCardGui(cardInfo.Card_Inst.m_CardGuid);
			// The inventory card is deselected only when it is a different object from the one
			// passed in.
			if(charCard != null && charCard != cardInfo)
			{
				charCard.SetSelected(false);
			}
		}

		for(int i = 0; i < m_SelectedCardInstList.Count; ++i)
		{
			if(m_SelectedCardInstList[i].Card_Inst.m_CardGuid == cardInfo.Card_Inst.m_CardGuid)
			{
				m_SelectedCardInstList.RemoveAt(i);
				break;
			}
		}

		ResetPosition();
		UpdateCount();
	}

	public bool IsContainCard(NUpdateCardInstInfo cardInfo)
	{
		for(int i = 0; i < m_SelectedCardInstList.Count; ++i)
		{
			if(m_SelectedCardInstList[i].Card_Inst.m_CardGuid == cardInfo.Card_Inst.m_CardGuid)
			{
				return true;
			}
		}
		return false;
	}

	public int GetCardCount()
	{
		return m_SelectedCardInstList.Count;
	}

	public override void OnClick_Close()
	{
		// Deselects each picked card in the inventory GUI before the base close runs.
		foreach(NUpdateCardInstInfo info in m_SelectedCardInstList)
		{
			if(NHeroDeckInvenGui.sm_Instance != null)
			{
				NUpdateCardInstInfo charCard = NHeroDeckInvenGui.sm_Instance.FindCharCardGui(info.Card_Inst.m_CardGuid);
				if(charCard != null && charCard.Selected)
				{
					charCard.SetSelected(false);
				}
			}
		}

		base.OnClick_Close();
	}

	public void OnClick_StartHeroSeal()
	{
		if(m_SelectedCardInstList.Count == 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_SellNoneHeroErr_Name"), NUtil.Localize("Message_Hero_SellNoneHeroErr"), null);
			return;
		}

		// 지워질 영웅에 5등급 이상이 넣으면 경고 알림창 띄워준다.
		bool hasHero5OverSealed = false;
		if(NCardTroopInven.sm_Instance)
		{
			for(int i = 0; i < m_SelectedCardInstList.Count; ++i)
			{
				NUpdateCardInstInfo cardInfo = m_SelectedCardInstList[i];
				if(cardInfo)
				{
					// The grade is read from the troop inventory's copy of the card, found by
					// guid; one card with initial grade 5 or more is enough to show the stronger
					// warning.
					NCardInstance cardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardInfo.Card_Inst.CardGuid);
					if(cardInstance != null && cardInstance.m_CardData != null)
					{
						if(cardInstance.m_CardData.m_InitGrade >= 5)
						{
							hasHero5OverSealed = true;
						}
					}
				}
			}
		}

		if(hasHero5OverSealed == true)
		{
			// The callback is named as a string, so renaming SendPacketHeroSeal would break the
			// confirm button.
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("봉인대상영웅5성"), this, "SendPacketHeroSeal", null);
		}
		else
		{
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("영웅봉인여부"), this, "SendPacketHeroSeal", null);
		}
	}

	public void SendPacketHeroSeal()
	{
		if(m_SelectedCardInstList.Count == 0)
		{
			return;
		}

		// Builds the guids in the order the cards were picked.
		string[] cardGuid = new string[m_SelectedCardInstList.Count];
		for(int i = 0; i < m_SelectedCardInstList.Count; ++i)
		{
			cardGuid[i] = m_SelectedCardInstList[i].Card_Inst.m_CardGuid;
		}
	}
}
