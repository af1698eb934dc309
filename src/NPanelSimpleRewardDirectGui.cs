/*
 * Shows the rewards of a finished stage as a coroutine-driven panel. It sorts the result's reward
 * entries into three lists. Card entries form the cards list and ruby entries are only summed into
 * a counter. Item, honor, crystal and diamond entries are pooled into one item list. Drop gold is
 * read from the stage instance's stored result rather than from the passed result. The gold and
 * ruby displays are toggled and their counters set, then items and after them cards are spawned
 * one at a time with a pop-in scale tween and a pause. Only after that are the buttons enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPanelSimpleRewardDirectGui : NGameRewardDirectGui
{
	/// <summary>
	/// Card rewards are instantiated from m_CardPrefab under m_GridCard, and each entry's drag is
	/// bound to m_ScrollViewCard; if any of the three is unset, no cards are shown.
	/// </summary>
	public UIScrollView			m_ScrollViewCard = null;
	public UIGrid				m_GridCard = null;
	public GameObject			m_CardPrefab;

	/// <summary>
	/// Same setup for the pooled item list (item, honor, crystal and diamond entries); if any of
	/// these three is unset, that whole list is skipped.
	/// </summary>
	public UIScrollView			m_ScrollViewItem = null;
	public UIGrid				m_GridItem = null;
	public GameObject			m_ItemPrefab;

	/// <summary>
	/// Repositioned after the gold and ruby displays are toggled, so the active ones close up in
	/// the layout.
	/// </summary>
	public UIGrid				m_GridReward;

	public NUINumberCounter		m_DropGoldCount;


	#region MonoBehaviour Functions
	protected override void Awake()
	{
		base.Awake();
	}
	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}
	#endregion	

	#region NGameRewardDirectGui
	protected override IEnumerator ShowRewardCard(NResultGameData result)
	{
		// A null result closes the panel at once and ends the coroutine without showing anything.
		if (result == null) 
		{
			this.OnNotify_Close();
			yield break;
		}

		// Pause after each spawned entry; it equals the 0.3 s tween duration, so each pop finishes
		// before the next entry appears.
		float wait_time = 0.3f;
		List<NetRewardData>	cards = new List<NetRewardData>();
		List<NetRewardData>	items = new List<NetRewardData>();
		List<NetRewardData>	rubys = new List<NetRewardData>();

		// 결과 UI 표출
		if (result.result_reward_datas != null)
		{
			// Each FindAll pass keeps one repository; entries in any other repository are never
			// shown. The order of passes sets display order: item entries first, then honor,
			// crystal and diamond.
			NetRewardData[] find_cards = System.Array.FindAll<NetRewardData>(result.result_reward_datas, 
				delegate(NetRewardData s)
				{
					return s.RewardReposit == NRewardReposit.CardInven;
				}
			);

			if (find_cards != null && find_cards.Length > 0)
			{
				cards.AddRange(find_cards);
			}

			NetRewardData[] find_rubys = System.Array.FindAll<NetRewardData>(result.result_reward_datas,
				delegate(NetRewardData s)
				{
					return s.RewardReposit == NRewardReposit.RubyInven;
				}
			);

			if (find_rubys != null && find_rubys.Length > 0)
			{
				rubys.AddRange(find_rubys);
			}

			NetRewardData[] find_items = System.Array.FindAll<NetRewardData>(result.result_reward_datas, 
				delegate(NetRewardData s)
				{
					return s.RewardReposit == NRewardReposit.ItemInven;
				}
			);

			if (find_items != null && find_items.Length > 0)
			{
				items.AddRange(find_items);
			}

			NetRewardData[] find_honors = System.Array.FindAll<NetRewardData>(result.result_reward_datas, 
				delegate(NetRewardData s)
				{
					return s.RewardReposit == NRewardReposit.HonorInven;
				}
			);

			if (find_honors != null && find_honors.Length > 0)
			{
				items.AddRange(find_honors);
			}

			NetRewardData[] find_Crystals = System.Array.FindAll<NetRewardData>(result.result_reward_datas, 
				delegate(NetRewardData s)
				{
					return s.RewardReposit == NRewardReposit.CrystalInven;
				}
			);

			if (find_Crystals != null && find_Crystals.Length > 0)
			{
				items.AddRange(find_Crystals);
			}

			NetRewardData[] find_Diamonds = System.Array.FindAll<NetRewardData>(result.result_reward_datas, 
				delegate(NetRewardData s)
				{
					return s.RewardReposit == NRewardReposit.DiamondInven;
				}
			);

			if (find_Diamonds != null && find_Diamonds.Length > 0)
			{
				items.AddRange(find_Diamonds);
			}
		}

		// 골드
		int nClearGold = 0;
		// Both values stay 0 when the stage instance or its result data is absent; only the drop
		// gold drives the display.
		int nDropGold = 0;
		if (NStageInstance.sm_Instance != null &&  NStageInstance.sm_Instance.ResultGameData != null)
		{
			NStageInstance.sm_Instance.ResultGameData.GetResultGold(out nClearGold, out nDropGold);
		}

		if (nDropGold == 0 &&
			items != null && items.Count == 0 &&
			rubys != null && rubys.Count == 0 &&
			cards != null && cards.Count == 0)
		{
			// Only logged; the panel still runs on and enables its buttons with nothing shown.
			Debug.LogError("NGameRewardDirectGui::ShowRewardCard:: reward none.");
		}

		// 루비
		uint reward_ruby_count = 0;
		// Null entries are skipped; for example, entries of 10 and 5 give 15, which is later cast
		// to int for the counter.
		for (int i = 0; rubys != null && i < rubys.Count; i++)
		{
			if (rubys[i] == null)
				continue;

			reward_ruby_count += rubys[i].RewardCount;
		}

		if (m_GoldRenderObj != null)
		{
			if (nDropGold > 0)
			{
				m_GoldRenderObj.SetActive(true); 
			}
			else
			{
				m_GoldRenderObj.SetActive(false); 
			}
		}

		if (m_RubyRenderObj != null)
		{
			// Chosen by entry count rather than by the summed amount, so the ruby display shows
			// even when the counts add up to 0.
			if (rubys.Count > 0)
			{
				m_RubyRenderObj.SetActive(true);
			}
			else
			{
				m_RubyRenderObj.SetActive(false); 
			}
		}

		if (m_GridReward != null)
		{
			m_GridReward.Reposition();
		}
		
		if (m_DropGoldCount != null)
		{
			m_DropGoldCount.Number = nDropGold;
		}
		if (m_TxRubyCount != null)
		{
			m_TxRubyCount.Number = (int)reward_ruby_count;
		}

		if (items != null && items.Count > 0 && m_ScrollViewItem != null && m_GridItem != null && m_ItemPrefab != null)
		{
			for (int i = 0; i < items.Count; ++i)
			{
				NetRewardData reward_data = items[i];
				if (reward_data == null)
					continue;

				// Entries with no item data are skipped without a pause, so they cost no display
				// time.
				NItemData item_data = NDataManager.sm_Instance.FindItemData(reward_data.RewardIndex);
				if (item_data == null)
					continue;

				// A display-only instance built from the static data, carrying the rewarded count
				// for the prefab to show.
				NItemInstance dummy = new NItemInstance(item_data);
				dummy.m_ItemCount = reward_data.RewardCount;

				GameObject itemObj = NGuiBase.AddChild(m_GridItem.gameObject, m_ItemPrefab, false);
				NUpdateItemInfo updateItemInfo = itemObj.GetComponent<NUpdateItemInfo>();
				if (updateItemInfo != null)
				{
					updateItemInfo.Item_Inst = dummy;
				}
				UIDragScrollView dragScrollView = itemObj.GetComponent<UIDragScrollView>();
				if (dragScrollView != null)
				{
					dragScrollView.scrollView = m_ScrollViewItem;
				}

				// Starting at tweenFactor 0 makes the entry pop from 1.4x down to normal size over
				// 0.3 s.
				TweenScale tweenScale = itemObj.AddComponent<TweenScale>();
				if (tweenScale != null)
				{
					tweenScale.from = Vector3.one * 1.4f;
					tweenScale.to = Vector3.one;
					tweenScale.duration = 0.3f;
					tweenScale.tweenFactor = 0.0f;
					tweenScale.enabled = true;
				}

				// Repositioned every time so the new entry is laid out before the wait.
				m_GridItem.Reposition();

				// One wait per shown entry; for example, 3 items and 2 cards hold the buttons back
				// for about 1.5 s.
				yield return new WaitForSeconds(wait_time);
			}
		}

		if (cards != null && cards.Count > 0 && m_ScrollViewCard != null && m_GridCard != null && m_CardPrefab != null)
		{
			for (int i = 0; i < cards.Count; ++i)
			{
				NetRewardData reward_data = cards[i];
				if (reward_data == null)
					continue;

				NCardData card_data = NDataManager.sm_Instance.FindCardData(reward_data.RewardIndex);
				if (card_data == null)
					continue;

				GameObject cardObj = NGuiBase.AddChild(m_GridCard.gameObject, m_CardPrefab, false);
				NUpdateCardInstInfo updateCardInstInfo = cardObj.GetComponent<NUpdateCardInstInfo>();
				if (updateCardInstInfo != null)
				{
					// Cards are fed their static data directly, with no instance or count as items
					// have.
					updateCardInstInfo.Card_Data = card_data;
				}

				UIDragScrollView dragScrollView = cardObj.GetComponent<UIDragScrollView>();
				if (dragScrollView != null)
				{
					dragScrollView.scrollView = m_ScrollViewCard;
				}

				TweenScale tweenScale = cardObj.AddComponent<TweenScale>();
				if (tweenScale != null)
				{
					// Cards pop from a smaller 1.2x scale than items.
					tweenScale.from = Vector3.one * 1.2f;
					tweenScale.to = Vector3.one;
					tweenScale.duration = 0.3f;
					tweenScale.tweenFactor = 0.0f;
					tweenScale.enabled = true;
				}

				m_GridCard.Reposition();

				yield return new WaitForSeconds(wait_time);
			}
		}

		// Runs only after every entry has been shown, so the player can continue only once the
		// reveal is done.
		if (m_NextSignalButtonObj != null)
		{
			m_NextSignalButtonObj.SetActive(false);
		}

		if (m_ButtonContainer != null)
		{
			m_ButtonContainer.gameObject.SetActive(true);
			m_ButtonContainer.SetButtonActive(true);
		}
	}
	#endregion
}
