/*
 * Fills one reward slot with either an item widget or a card widget, plus a count label. Both Init
 * overloads take the first item or first card of a reward entry, or turn a currency repository
 * into its wealth item. An item wins over a card. Showing one widget resets and disables the
 * other, and finding neither resets both. The NRewardData overload first uses the representative
 * item index when it is positive, and otherwise falls back to the first entry of m_Rewards.
 */
using System.Linq;
using UnityEngine;

public class NPackageRewardGui : MonoBehaviour
{
	public UISprite		m_SpRewardIcon	= null;
	public UILabel		m_TxRewardCount	= null;
	public UnityEngine.Color m_ClearColor;
	public NUpdateCardInstInfo m_RewardCard = null;
	public NUpdateItemInfo m_RewardItem = null;

	/// <summary>
	/// A null entry leaves amount at 1 with no item or card, so the label shows 1 and both widgets
	/// are reset.
	/// </summary>
	public void Init(NRewardData.NRewardBase find)
	{
		NCardData card = null;
		NItemData item = null;
		int amount = 1;

		if (find != null)
		{
			// Only the first element of the item or card array is shown; repositories not listed
			// leave both null.
			switch (find.Reposit)
			{
				case NRewardReposit.ItemInven:
					NItemData[] item_array = find.GetItems();
					if (item_array != null && item_array.Length > 0)
					{
						item = item_array[0];
					}
					break;

				case NRewardReposit.CardInven:
					NCardData[] card_array = find.GetCards();
					if (card_array != null && card_array.Length > 0)
					{
						card = card_array[0];
					}
					break;

				case NRewardReposit.GoldInven:
				case NRewardReposit.RubyInven:
				case NRewardReposit.FlagInven:
				case NRewardReposit.CrystalInven:
				case NRewardReposit.DiamondInven:
				case NRewardReposit.HonorInven:
				case NRewardReposit.ScalesInven:
					item = NConstants.GetWealthData(find.Reposit);
					break;
			}

			// Uses the minimum count, so a reward with a range shows its lower bound.
			amount = find.GetCount(NRewardData.NRewardBase.CountType.Min);
		}

		// Written before a widget is chosen, so the count shows even when neither widget is
		// filled.
		m_TxRewardCount.text = string.Format("{0}", amount );

		if (item != null)
		{
			if (m_RewardCard)
			{
				m_RewardCard.InitCardInfo();
				m_RewardCard.enabled = false;
			}

			if (m_RewardItem)
			{
				NItemInstance itemInst = new NItemInstance(item);
				itemInst.m_ItemCount = amount;
				// Currencies print with their count, and lottery types and None print the name
				// only. Every other type prints the count only when IsCountItem is true.
				switch (itemInst.GetItemType())
				{
					case NItemType.Crystal:
					case NItemType.Flag:
					case NItemType.Gold:
					case NItemType.Ruby:
					case NItemType.Diamond:
					case NItemType.Honor:
					case NItemType.Scales:
						m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.Count;
						break;

					case NItemType.HighCardLottery:
					case NItemType.HighItemLottery:
					case NItemType.NorCardLottery:
					case NItemType.NorItemLottery:
					case NItemType.ChoiceItemLottery:
					case NItemType.ChoiceCardLottery:
					case NItemType.PeriodChoiceCardLottery:
					case NItemType.AttendChoiceCardLottery:
					case NItemType.PeriodChoiceItemLottery:
					case NItemType.PeriodCardLottery:
					case NItemType.PeriodItemLottery:
					case NItemType.None:
						m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
						break;

					default:
						m_RewardItem.m_NameType = itemInst.IsCountItem() ? NUpdateItemInfo.NamePrintType.Count : NUpdateItemInfo.NamePrintType.NameOnly;
						break;
				}
				m_RewardItem.enabled = true;
				m_RewardItem.Item_Inst = itemInst;
			}
		}
		else if (card != null)
		{
			// Resets the item widget before the card is shown.
			if (m_RewardItem != null)
			{
				m_RewardItem.InitItemInfo();
				m_RewardItem.enabled = false;
			}

			if (m_RewardCard != null)
			{
				m_RewardCard.enabled = true;
				m_RewardCard.Card_Data = card;
			}
		}
		else
		{
			if (m_RewardItem != null)
			{
				m_RewardItem.InitItemInfo();
				m_RewardItem.enabled = false;
			}
			if (m_RewardCard != null)
			{
				m_RewardCard.InitCardInfo();
				m_RewardCard.enabled = false;
			}
		}
	}

	/// <summary>
	/// Does nothing when rewardData is null, and unlike the other overload never writes
	/// m_TxRewardCount.
	/// </summary>
	public void Init(NRewardData rewardData)
	{
		if (rewardData != null)
		{
			NCardData card = null;
			NItemData item = null;
			int amount = 1;

			// A representative item keeps amount at 1, whatever the rewards list holds.
			if (rewardData.m_RepresentativeItemIndex > 0 && NDataManager.sm_Instance != null)
			{
				item = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
			}
			else
			{
				NRewardData.NRewardBase find = null;
				// An empty rewards list leaves find null, so both widgets are reset below.
				if (rewardData.m_Rewards.Count > 0)
				{
					find = rewardData.m_Rewards[0];
				}

				if (find != null)
				{
					switch (find.Reposit)
					{
						case NRewardReposit.ItemInven:
							NItemData[] item_array = find.GetItems();
							if ( item_array != null && item_array.Length > 0)
							{
								item = item_array[0];
							}
							break;

						case NRewardReposit.CardInven:
							NCardData[] card_array = find.GetCards();
							if (card_array != null && card_array.Length > 0)
							{
								card = card_array[0];
							}
							break;

						case NRewardReposit.GoldInven:
						case NRewardReposit.RubyInven:
						case NRewardReposit.FlagInven:
						case NRewardReposit.CrystalInven:
						case NRewardReposit.DiamondInven:
						case NRewardReposit.HonorInven:
						case NRewardReposit.ScalesInven:
							item = NConstants.GetWealthData(find.Reposit);
							break;
					}
					amount = find.GetCount(NRewardData.NRewardBase.CountType.Min);
				}
			}

			// Same widget choice and name rule as the single-entry overload.
			if (item != null)
			{
				if (m_RewardCard)
				{
					m_RewardCard.InitCardInfo();
					m_RewardCard.enabled = false;
				}

				if (m_RewardItem)
				{
					NItemInstance itemInst = new NItemInstance(item);
					itemInst.m_ItemCount = amount;
					switch (itemInst.GetItemType())
					{
						case NItemType.Crystal:
						case NItemType.Flag:
						case NItemType.Gold:
						case NItemType.Ruby:
						case NItemType.Diamond:
						case NItemType.Honor:
						case NItemType.Scales:
							m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.Count;
							break;

						case NItemType.HighCardLottery:
						case NItemType.HighItemLottery:
						case NItemType.NorCardLottery:
						case NItemType.NorItemLottery:
						case NItemType.ChoiceItemLottery:
						case NItemType.ChoiceCardLottery:
						case NItemType.PeriodChoiceCardLottery:
						case NItemType.AttendChoiceCardLottery:
						case NItemType.PeriodChoiceItemLottery:
						case NItemType.PeriodCardLottery:
						case NItemType.PeriodItemLottery:
						case NItemType.None:
							m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
							break;

						default:
							m_RewardItem.m_NameType = itemInst.IsCountItem() ? NUpdateItemInfo.NamePrintType.Count : NUpdateItemInfo.NamePrintType.NameOnly;
							break;
					}
					m_RewardItem.enabled = true;
					m_RewardItem.Item_Inst = itemInst;
				}
			}
			else if (card != null)
			{
				if (m_RewardItem != null)
				{
					m_RewardItem.InitItemInfo();
					m_RewardItem.enabled = false;
				}

				if (m_RewardCard != null)
				{
					m_RewardCard.enabled = true;
					m_RewardCard.Card_Data = card;
				}
			}
			else
			{
				if (m_RewardItem != null)
				{
					m_RewardItem.InitItemInfo();
					m_RewardItem.enabled = false;
				}
				if (m_RewardCard != null)
				{
					m_RewardCard.InitCardInfo();
					m_RewardCard.enabled = false;
				}
			}
		}
	}
}
