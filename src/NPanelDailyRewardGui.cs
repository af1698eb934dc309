/*
 * Builds the reward list shown after a stage result. It reads the result's reward entries and,
 * when the tried stage has reward data, splits a first-clear currency or count-item reward into
 * the first-clear share and the rest. The list is then sorted and each entry is instantiated under
 * m_Grid from the card, hidden-card or item prefab. Entries whose RewardWay is exactly First get
 * m_FirstClearSign attached. After a frame end the grid is repositioned and the scroll reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPanelDailyRewardGui : NPanelRewardGui
{
	public NPanelDailyRewardGui()
	{
	}

	void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Runs as a coroutine and builds nothing when the stage instance, its result, m_Grid or the
	/// result's reward list is missing. Stage reward data may be null, in which case every reward
	/// is copied unsplit.
	/// </summary>
	protected override IEnumerator Set_RewardListGui()
	{
		NRewardData stage_reward_data = null;
		NResultGameData result = null;
		if(NStageInstance.sm_Instance != null)
		{
			result = NStageInstance.sm_Instance.ResultGameData;

			if(NStageInstance.sm_Instance.TryGameData != null &&
			   NStageInstance.sm_Instance.TryGameData.TryStageData != null)
			{
				stage_reward_data = NStageInstance.sm_Instance.TryGameData.TryStageData.m_RewardData;
			}
		}

		if(m_Grid == null ||
		   result == null)
			yield break;

		if(result.result_reward_datas == null)
			yield break;

		List<NetRewardData> rewards = new List<NetRewardData>();

		if(stage_reward_data != null)
		{
			foreach(NetRewardData data in result.result_reward_datas)
			{
				if(data == null)
					continue;

				// Only the First bit is tested, so a way that combines First with other bits
				// counts as first-clear here; any other entry passes straight through.
				NRewardWay way = data.RewardWay & NRewardWay.First;
				if(way != NRewardWay.First)
				{
					rewards.Add(data);

					continue;
				}

				switch(data.RewardReposit)
				{
				case NRewardReposit.ItemInven:
				case NRewardReposit.GoldInven:
				case NRewardReposit.RubyInven:
				case NRewardReposit.FlagInven:
				case NRewardReposit.CrystalInven:
				case NRewardReposit.HonorInven:
				case NRewardReposit.ScalesInven:
					{
						// Items that are not count items are kept whole; count items and
						// currencies go on to the split below.
						if(data.RewardReposit == NRewardReposit.ItemInven &&
						   NDataManager.sm_Instance != null)
						{
							NItemData item = NDataManager.sm_Instance.FindItemData(data.RewardIndex);
							if(item != null &&
							   !item.IsCountItem())
							{
								rewards.Add(data);
								
								continue;
							}
						}
						
						// Collects the stage's first-clear rewards in the same repository; with no
						// match the reward is kept unsplit.
						List<NRewardData.NRewardBase> temp_list = stage_reward_data.m_Rewards.FindAll(
							delegate (NRewardData.NRewardBase s) { return (s.Reposit ==  data.RewardReposit && s.m_RewardObtain == NRewardWay.First); });
						if(temp_list == null || temp_list.Count <= 0)
						{
							rewards.Add(data);

							continue;
						}

						// Sums the minimum counts of the matching stage entries as the first-clear
						// share.
						int agree_count = 0;
						if(temp_list != null)
						{
							foreach(NRewardData.NRewardBase b in temp_list)
							{
								if(b == null)
									continue;

								agree_count += b.GetCount(NRewardData.NRewardBase.CountType.Min);
							}
						}

						// No split when the share is zero or covers the whole amount. Example:
						// RewardCount 150 with share 100 gives a First entry of 100 plus an entry
						// of 50 that keeps the original way; a share of 150 or more keeps the
						// single entry.
						if(agree_count <= 0 || agree_count >= data.RewardCount)
						{
							rewards.Add(data);

							continue;
						}

						NetRewardData new_rward = new NetRewardData();
						new_rward.RewardCount					= (ushort)agree_count;
						new_rward.RewardGuid					= data.RewardGuid;
						new_rward.RewardIndex					= data.RewardIndex;
						new_rward.RewardReposit					= data.RewardReposit;
						new_rward.RewardWay						= NRewardWay.First;
						rewards.Add(new_rward);

						new_rward = new NetRewardData();
						new_rward.RewardCount					= (ushort)(data.RewardCount - agree_count);
						new_rward.RewardGuid					= data.RewardGuid;
						new_rward.RewardIndex					= data.RewardIndex;
						new_rward.RewardReposit					= data.RewardReposit;
						new_rward.RewardWay						= data.RewardWay;
						rewards.Add(new_rward);

						continue;
					}
				}

				// Repositories outside the listed cases, such as cards, reach here unchanged.
				rewards.Add(data);
			}
		}
		else
		{
			rewards.AddRange(result.result_reward_datas);
		}

		// 보상을 분류한다.
		if(rewards.Count > 1)
		{
			// Puts cards before everything else. Among cards, entries whose way is not exactly
			// First come before First ones; among other rewards, First entries lead. List.Sort is
			// not stable, so equally ranked entries keep no set order.
			rewards.Sort(
				delegate(NetRewardData a, NetRewardData b)
				{
					// A null on either side compares as equal; nulls are skipped later when
					// building.
					if(a == null || b == null)
						return 0;

					// 카드인 경우
					if(a.RewardReposit == NRewardReposit.CardInven)
					{
						//b는 카드가 아니여서 a가 먼저 와야 한다.
						if(b.RewardReposit != NRewardReposit.CardInven)
						{
							return -1;
						}
						else if(a.RewardWay == NRewardWay.First && b.RewardWay != NRewardWay.First)
						{
							return 1;
						}
						else if(a.RewardWay != NRewardWay.First && b.RewardWay == NRewardWay.First)
						{
							return -1;
						}
					}
					// 카드가 아닌 경우
					else
					{
						if(b.RewardReposit == NRewardReposit.CardInven)
						{
							return 1;
						}
						else if(a.RewardWay == NRewardWay.First && b.RewardWay != NRewardWay.First)
						{
							return -1;
						}
						else if(a.RewardWay != NRewardWay.First && b.RewardWay == NRewardWay.First)
						{
							return 1;
						}
					}

					return 0;
				});
		}

		// A continue inside the switches below skips the entry entirely, so it gets no object and
		// no first-clear sign.
		foreach(NetRewardData data in rewards)
		{
			if(data == null)
				continue;

			GameObject instance_obj = null;

			switch(data.RewardReposit)
			{
			case NRewardReposit.CardInven:
				{
					switch(data.RewardWay)
					{
					// Clear and First cards show the real card, and are skipped when the card
					// index has no data.
					case NRewardWay.Clear:
					case NRewardWay.First:
						{
							if(m_RewardCardPrefab == null)
								continue;

							NCardData card_data = null;
							if(NDataManager.sm_Instance != null)
							{
								card_data = NDataManager.sm_Instance.FindCardData(data.RewardIndex);
							}
							
							if(card_data == null)
								continue;

							if(m_RewardCardPrefab == null)
								continue;
							
							instance_obj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardCardPrefab, false);
							NUpdateCardInstInfo update_info = null;
							
							if(instance_obj != null)
							{								
								update_info = instance_obj.GetComponent<NUpdateCardInstInfo>();
							}
							
							if(update_info != null)
								update_info.Card_Data = card_data;

							break;
						}
					// Dropped cards use the hidden-card prefab and carry no card data.
					case NRewardWay.Drop:
						{
							if(m_RewardHideCardPrefab == null)
								continue;

							instance_obj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardHideCardPrefab, false);

							break;
						}

					default:
						continue;
					}
				}

				break;

			case NRewardReposit.ItemInven:
				{
					if(m_RewardItemPrefab == null)
						continue;

					instance_obj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardItemPrefab, false);

					NUpdateItemInfo update_info = null;
					if(instance_obj != null)
					{
						update_info = instance_obj.GetComponent<NUpdateItemInfo>();
					}

					if(update_info != null)
					{
						NItemInfo item_info = new NItemInfo();
						item_info.item_index	= data.RewardIndex;
						item_info.item_seq		= data.RewardGuid;
						item_info.item_count	= data.RewardCount;

						update_info.Item_Inst = new NItemInstance(item_info);
					}
					
					break;
				}
			case NRewardReposit.GoldInven:
			case NRewardReposit.RubyInven:
			case NRewardReposit.FlagInven:
			case NRewardReposit.CrystalInven:
			case NRewardReposit.HonorInven:
			case NRewardReposit.ScalesInven:
				{
					// Gold entries whose way has any bit of mask 0x0005 set are not shown.
					if(data.RewardReposit == NRewardReposit.GoldInven )
					{
						int gold_way_flag = ((int)data.RewardWay & 0x0005);

						if(gold_way_flag > 0)
						{
							continue;
						}
					}

					if(m_RewardItemPrefab == null)
						continue;

					WealthType wt_type = WealthType.None;
					switch(data.RewardReposit)
					{
					case NRewardReposit.GoldInven:
						wt_type = WealthType.Gold;
						break;
					case NRewardReposit.RubyInven:
						wt_type = WealthType.Ruby;
						break;
					case NRewardReposit.CrystalInven:
						wt_type = WealthType.Crystal;
						break;
					case NRewardReposit.HonorInven:
						wt_type = WealthType.Honor;
						break;
					case NRewardReposit.ScalesInven:
						wt_type = WealthType.DragonScales;
						break;

					// FlagInven has no wealth type here, so it is skipped before any object is
					// made.
					default:
						continue;
					}
					
					instance_obj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardItemPrefab, false);
					NUpdateItemInfo update_info = null;
					
					if(instance_obj != null)
					{
						update_info = instance_obj.GetComponent<NUpdateItemInfo>();
					}
					
					if(update_info != null)
					{
						NItemInfo item_info = new NItemInfo();
						// Currencies are shown as items, using the wealth's data index and the
						// reward amount.
						item_info.item_index	= (uint)NConstants.GetWealthDataIndex(wt_type);
						item_info.item_count	= data.RewardCount;
						
						update_info.Item_Inst = new NItemInstance(item_info);
					}
					
					break;
				}
			}

			// 처음 획득한 아이템인 경우
			if(data.RewardWay == NRewardWay.First &&
			   instance_obj != null &&
			   m_FirstClearSign != null)
			{
				NGuiBase.AddChild(instance_obj, m_FirstClearSign);
			}
		}

		// Waits for the end of the frame so the added children are in place before the grid lays
		// them out.
		yield return new WaitForEndOfFrame();
		
		m_Grid.Reposition();
		if(m_Scroll != null)
			m_Scroll.ResetPosition();
	}
}
