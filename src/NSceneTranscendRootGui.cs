/*
 * Drives the hero transcendence screen. It shows the selected card, the level cap before and after
 * one more transcendence, the gold price, an optional reward preview and an inventory list for
 * picking a material card. Start builds the owner and material card slots, finds the card whose
 * guid the session holds in SelectCardGuid, and fills the screen through UpdateTranscendInfoGui.
 * That method also starts the InitHeroDeckInven coroutine. NTranscendManager reads m_OwnerCard and
 * m_MaterialCard from this singleton when the Transcend and Back buttons hand off to it.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


public class NSceneTranscendRootGui : NSceneRootGuiBase
{

	public static NSceneTranscendRootGui	sm_Instance			= null;

	/// <summary>
	/// The card being transcended. It is set only in UpdateTranscendInfoGui, and UpdateGui and
	/// GetNeedGold read it without a null check.
	/// </summary>
	NCardInstance				m_CardInst;

	[HideInInspector]
	public NUpdateCardInstInfo	m_OwnerCard	= null;
	[HideInInspector]
	public NUpdateCardInstInfo	m_MaterialCard	= null;
	public GameObject			m_CardGuiPrefab		= null;
	public GameObject			m_OwnerCardParent	= null;
	public GameObject			m_MaterialCardParent	= null;
	public GameObject			m_NoneCardMaterial		= null;
	public UILabel				m_txGoldPrice		= null;
	public UIButton				m_BtnTranscendence =null;
	public UILabel				m_txbeforeOverLv	= null;
	public UILabel				m_txafterOverLv	= null;

	public GameObject			m_HeroDeckInvenGuiPrefab		= null;
	public GameObject			m_HeroDeckInvenParent	= null;

	public NUpdateItemInfo		m_TranscendReward;

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
    {
		base.Start();

		// Both slots use the same card prefab. Their UIButton is disabled, so the slots show cards
		// without acting as buttons.
		if (m_CardGuiPrefab != null)
		{
			if (m_OwnerCardParent != null)
			{
				GameObject guiObj = AddChild(m_OwnerCardParent, m_CardGuiPrefab);
				if (guiObj != null)
				{
					m_OwnerCard = guiObj.GetComponent<NUpdateCardInstInfo>();
					UIButton btn = guiObj.GetComponent<UIButton>();
					if(btn != null)
						btn.enabled = false;
				}
			}
			if (m_MaterialCardParent != null)
			{
				GameObject guiObj = AddChild(m_MaterialCardParent, m_CardGuiPrefab);
				if (guiObj != null)
				{
					m_MaterialCard = guiObj.GetComponent<NUpdateCardInstInfo>();
					UIButton btn = guiObj.GetComponent<UIButton>();
					if(btn != null)
						btn.enabled = false;
				}
			}
		}

		// Session을 통해서 기본 정보를 구성해준다.
		if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			UpdateTranscendInfoGui(cardInst);
		}

		// card 셋팅
		if (m_MaterialCard != null)
		{
			m_MaterialCard.gameObject.SetActive(false);
			m_MaterialCard.Card_Inst = null;
		}
		
		// 카드가 없는 기본이미지 표시
		if(m_NoneCardMaterial != null)
		{
			m_NoneCardMaterial.SetActive(true);
		}
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	private void UpdateTranscendInfoGui(NCardInstance cardInst)
	{
		m_CardInst = cardInst;
		// With no card found, the method returns before the coroutine and UpdateGui run, so the
		// labels keep their authored values.
		if (m_CardInst == null)
		{
			return;
		}

		if (m_OwnerCard != null)
		{
			m_OwnerCard.Card_Inst = m_CardInst;
		}

		StartCoroutine(InitHeroDeckInven());

		UpdateGui();
	}

	private IEnumerator InitHeroDeckInven()
	{
		// Waits until the end of the current frame, so the work below runs after Start has
		// finished.
		yield return new WaitForEndOfFrame();
		if(m_TranscendReward != null)
		{
			NCardData cardData = null;
			NItemData itemData = null;
			int count = 0;
			// The reward preview is looked up only for cards of grade 4 or higher. Below that,
			// itemData stays null and the reward slot is hidden.
			if(m_CardInst != null && m_CardInst.GetCardGrade() >= 4)
			{
				NAchieveData[] datas = null;
				if(NDataManager.sm_Instance != null)
				{
					datas = NDataManager.sm_Instance.FindAchieveDataMap(NAchieveType.System);
				}
				NRewardData rewardData = null;
				// Rewards are matched on the next transcendence step. A card at transcendence 2
				// looks for a condition list containing 3, and the first System achievement whose
				// first detail is Hero_Transcend and matches is used.
				uint tranc = (uint)(m_CardInst.m_CardTranscendence+1);
				if(datas != null)
				{
					for(int i = 0; i < datas.Length; ++i)
					{
						if(datas[i] == null)
							continue;
						NAchieveData.DetailStep detail = datas[i].GetDetail(0);
						if(detail == null)
							continue;
						if(detail.DetailType != NAchieveDetailType.Hero_Transcend)
							continue;
						if(detail.m_Condition == null)
							continue;
						if(Array.FindIndex(detail.m_Condition, (uint s) => s == tranc) < 0)
							continue;
						rewardData = detail.m_RewardData;
						break;
					}
				}
				// A representative item index takes priority. Otherwise only the first reward
				// entry is previewed, mapped by repository to an item, a card, or the item data
				// for a currency.
				if(rewardData != null && rewardData.m_RepresentativeItemIndex > 0 && NDataManager.sm_Instance != null)
				{
					itemData = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
				}
				else if(rewardData != null)
				{
					NRewardData.NRewardBase baseInfo = null;
					if(rewardData.m_Rewards.Count > 0)
						baseInfo = rewardData.m_Rewards[0];
					if(baseInfo != null)
					{
						switch(baseInfo.Reposit)
						{
						case NRewardReposit.ItemInven:
							NItemData[] itemDatas = baseInfo.GetItems();
							if(itemDatas != null && itemDatas.Length > 0)
								itemData = itemDatas[0];
							break;
						case NRewardReposit.CardInven:
							NCardData[] cardDatas = baseInfo.GetCards();
							if(cardDatas != null && cardDatas.Length > 0)
								cardData = cardDatas[0];
							break;
						case NRewardReposit.GoldInven:
						case NRewardReposit.RubyInven:
						case NRewardReposit.FlagInven:
						case NRewardReposit.CrystalInven:
						case NRewardReposit.DiamondInven:
						case NRewardReposit.HonorInven:
						case NRewardReposit.ScalesInven:
							itemData = NConstants.GetWealthData(baseInfo.Reposit);
							break;
						}
						// The shown count is the entry's Min count.
						count = baseInfo.GetCount(NRewardData.NRewardBase.CountType.Min);
					}
				}
			}
			
			NItemInstance item_Inst = null;
			if(itemData != null)
			{
				item_Inst = new NItemInstance(itemData);
				item_Inst.m_ItemCount = count;
			}

			// The reward slot is shown only when item data was resolved.
			m_TranscendReward.gameObject.SetActive(item_Inst != null);
			if(itemData != null)
				m_TranscendReward.Item_Inst = item_Inst;
		}
		// The material inventory is created only once; if an NHeroDeckInvenGui already exists, it
		// is left as it is.
		if (m_HeroDeckInvenGuiPrefab != null && m_HeroDeckInvenParent != null && NHeroDeckInvenGui.sm_Instance == null)
		{
			GameObject guiObj = AddChild(m_HeroDeckInvenParent, m_HeroDeckInvenGuiPrefab);
			if (guiObj != null)
			{
				NHeroDeckInvenGui hddInvenGui = guiObj.GetComponent<NHeroDeckInvenGui>();
				
				if (hddInvenGui != null)
				{
								
					UIRect rect = hddInvenGui.GetComponent<UIRect>();
								
					// The panel is anchored top and bottom to the parent and laid out once, then
					// its anchor target is cleared. It keeps that size but no longer follows the
					// parent.
					rect.topAnchor.target = m_HeroDeckInvenParent.transform;
					rect.bottomAnchor.target = m_HeroDeckInvenParent.transform;		
									
					rect.ResetAnchors();
					rect.UpdateAnchors();
					rect.SetAnchor((Transform)null);
									
					hddInvenGui.SetPoupList(GameSort.SortTool.CardInvenMaterial);
					hddInvenGui.SetExceptMasterCard(true);
					hddInvenGui.SetExceptSendGuild(true);
					hddInvenGui.SetExceptSendTraining(true);
					hddInvenGui.SetGroupCheck(false);
					hddInvenGui.SetExceptPeriod(true);
					hddInvenGui.SetExceptionTroop(false);
					hddInvenGui.SetExceptMasterCard(true);
					hddInvenGui.SetExceptLockCard(false);
					// The owner card is excluded by guid. Its card index, and then every Fairy-job
					// card index, are passed to SetSelectCardIndex.
					hddInvenGui.SetExceptCardGuid(m_CardInst.CardGuid);
					hddInvenGui.SetSelectCardIndex(m_CardInst.m_CardIndex);
					NCardData[] datas = null;
					if(NDataManager.sm_Instance != null)
						datas = NDataManager.sm_Instance.FindCardDatasByJob(NJobType.Fairy);
					if (datas != null)
					{
						for(int i = 0; i < datas.Length; ++i)
						{
							if(datas[i] == null)
								continue;
							hddInvenGui.SetSelectCardIndex((uint)datas[i].m_CardIndex);
						}
					}
					hddInvenGui.HideTopMenu(NUtil.Localize("Label_Transcend_Material_Hero"));
					hddInvenGui.UpdateHeroDeckInvenBySession(false);
				}
			}
		}
	}		

	private void UpdateGui()
	{
		// At or past the maximum transcendence, both labels show the localized MAX instead of
		// numbers.
		if(m_CardInst.m_CardTranscendence >= NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_MAX_LEVEL)
		{
			string sMax = NUtil.Localize("MAX");
			if (m_txbeforeOverLv != null)
			{
				m_txbeforeOverLv.text = sMax;
			}
			if (m_txafterOverLv != null)
			{
				m_txafterOverLv.text = sMax;
			}
		}
		else
		{
			// Caps grow linearly with transcendence. For example, with a base cap of 60 and a step
			// of 5, transcendence 2 shows 70 before and 75 after.
			int iBeforeLv = (int)(NConstantsCS.Restriction.MaxCardLevel + m_CardInst.m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL);
			int iAfterLv = (int)(NConstantsCS.Restriction.MaxCardLevel + ((m_CardInst.m_CardTranscendence + 1) * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL));
		
			if (m_txbeforeOverLv != null)
			{
				m_txbeforeOverLv.text = iBeforeLv.ToString();
			}
			if (m_txafterOverLv != null)
			{
				m_txafterOverLv.text = iAfterLv.ToString();
			}
		}
		if(m_BtnTranscendence != null)
		{
			// The button is re-enabled on every refresh; NTranscendManager.Transcend checks later
			// whether transcendence can go ahead.
			m_BtnTranscendence.isEnabled = true;
		}

		if (m_txGoldPrice != null)
		{
			m_txGoldPrice.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(GetNeedGold()));
		}
	}

	public int GetNeedGold()
	{
		// The price is looked up by the card's current transcendence value.
		return NDataManager.GetPricePriceHeroTranscendenceGold(m_CardInst.m_CardTranscendence);
	} 

	public void SetMaterialCard(NUpdateCardInstInfo info)
	{
		if (m_MaterialCard == null)
		{
			return;
		}

		// Before the material is replaced, the previously chosen card's entry in the inventory
		// list is found by guid and deselected.
		if (m_MaterialCard.Card_Inst != null && NHeroDeckInvenGui.sm_Instance != null)
		{
			NUpdateCardInstInfo rtInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGui(m_MaterialCard.Card_Inst.m_CardGuid);
			if (rtInfo != null)
			{
				rtInfo.SetSelected(false);
			}
		}

		// A non-null info shows its card in the material slot; null empties the slot and brings
		// back the placeholder. In both cases the labels and price are refreshed.
		if (info != null)
		{
			m_MaterialCard.gameObject.SetActive(true);
			m_MaterialCard.Card_Inst = info.Card_Inst;
			if(m_NoneCardMaterial != null)
			{
				m_NoneCardMaterial.SetActive(false);
			}
		}
		else
		{
			m_MaterialCard.Card_Inst = null;
			m_MaterialCard.gameObject.SetActive(false);
			if(m_NoneCardMaterial != null)
			{
				m_NoneCardMaterial.SetActive(true);
			}
		}

		UpdateGui();
	}

	public bool IsSameMaterialCard(NUpdateCardInstInfo info)
	{
		if (m_MaterialCard == null || info == null)
		{
			return false;
		}

		// Card instances are compared by reference, so an empty material slot and an info holding
		// no card also count as the same.
		if (m_MaterialCard.Card_Inst == info.Card_Inst)
		{
			return true;
		}

		return false;
	}

	public void OnClick_Back()
	{
		if (NTranscendManager.sm_Instance != null)
		{
			NTranscendManager.sm_Instance.ChangeToPreSceneStage();
		}
	}

	public void OnClick_Transcend()
	{
		if (NTranscendManager.sm_Instance != null)
		{
			NTranscendManager.sm_Instance.Transcend();
		}
	}

	public void OnClick_Help()
	{
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"));
	}
}
