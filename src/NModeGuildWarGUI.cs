/*
 * Builds the guild-war reward list and the member rank rows. NGuildWarMemberRewardGui turns a
 * reward id into scroll-view entries. It looks the reward up in NDataManager, adds one card prefab
 * per card reward and one item prefab per item or currency reward, and shows a notice when the id
 * is not positive. NGuildWarRankInfoGui fills one rank row from a NetGuildWarMember and redraws
 * whenever a non-null member is assigned.
 */
using UnityEngine;

public class NGuildWarMemberRewardGui : NAddScrollViewItem
{
	public GameObject m_objNotice;
	public GameObject m_PrefabItem;
	public GameObject m_PrefabCard;

	void Awake()
	{
		// The notice starts hidden, and only UpdateRewardData turns it on, when it gets a
		// non-positive id.
		if(m_objNotice)
			m_objNotice.SetActive(false);
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// A reward id of 0 or less means there is no reward, so no lookup is made and only the notice
	/// is turned on.
	/// </summary>
	public void UpdateRewardData(int rewardId)
	{
		if(rewardId > 0)
		{
			NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(rewardId);
			if(rewardData != null && rewardData.m_Rewards != null)
			{
				for(int i = 0; i < rewardData.m_Rewards.Count; i++)
				{
					switch(rewardData.m_Rewards[i].Reposit)
					{
					case NRewardReposit.CardInven:
						// Each card in the reward gets its own card entry, and an entry is
						// activated only if its prefab carries NUpdateCardInstInfo.
						NCardData[] cards = rewardData.m_Rewards[i].GetCards();
						if(cards != null)
						{
							foreach(NCardData pc in cards)
							{
								if(m_PrefabCard != null)
								{
									GameObject objCardsItem = AddItem(m_PrefabCard, false);
									if(objCardsItem != null)
									{
										NUpdateCardInstInfo cardInfo = objCardsItem.GetComponent<NUpdateCardInstInfo>();
										if(cardInfo != null)
										{
											objCardsItem.SetActive(true);
											cardInfo.Card_Data = pc;
										}
									}
								}
							}
						}
						break;
					case NRewardReposit.ItemInven:
					case NRewardReposit.GoldInven:
					case NRewardReposit.RubyInven:
					case NRewardReposit.DiamondInven:
						NItemData[] items = null;
						int count = 0;
						count = count = rewardData.m_Rewards[i].GetCount(NRewardData.NRewardBase.CountType.None);
						// Inventory items take their list from GetItems and count is cleared, so
						// SetItemCount is skipped for them. Currency rewards keep the amount from
						// GetCount.
						if(rewardData.m_Rewards[i].Reposit == NRewardReposit.ItemInven)
						{
							count = 0;
							items = rewardData.m_Rewards[i].GetItems();
						}
						else
						{
							// Each currency kind is shown as a single item entry whose data is
							// looked up by item type; a kind left at None adds no entry.
							NItemType itemType = NItemType.None;
							switch(rewardData.m_Rewards[i].Reposit)
							{
							case NRewardReposit.GoldInven:
								itemType = NItemType.Gold;
								break;
							case NRewardReposit.RubyInven:
								itemType = NItemType.Ruby;
								break;
							case NRewardReposit.DiamondInven:
								itemType = NItemType.Diamond;
								break;
							case NRewardReposit.HonorInven:
								itemType = NItemType.Honor;
								break;
							case NRewardReposit.ScalesInven:
								itemType = NItemType.Scales;
								break;
							}
							if(itemType != NItemType.None)
							{
								items = new NItemData[1];
								items[0] = NDataManager.sm_Instance.FindItemDataByType(itemType);
							}
						}
						
						if(items != null)
						{
							foreach(NItemData it in items)
							{
								if(m_PrefabItem != null)
								{
									GameObject objItemsItem = AddItem(m_PrefabItem, false);
									if(objItemsItem != null)
									{
										NUpdateItemInfo itemInfo = objItemsItem.GetComponent<NUpdateItemInfo>();
										if(itemInfo != null)
										{
											objItemsItem.SetActive(true);
											itemInfo.Item_Data = it;
											if(count > 0)
											{
												itemInfo.SetItemCount(count);
											}
										}
									}
								}
							}
						}
						break;
				}
			}
		}
		}

		else
		{
			if(m_objNotice)
				m_objNotice.SetActive(true);
		}
	}

}

public class NGuildWarRankInfoGui : MonoBehaviour
{
	protected NetGuildWarMember m_MemberInfo;
	/// <summary>
	/// Assigning a non-null member redraws the row at once. Assigning null only stores the value
	/// and leaves the labels as they were.
	/// </summary>
	public NetGuildWarMember MemberInfo
	{
		get { return m_MemberInfo;}
		set 
		{
			m_MemberInfo = value;
			if(m_MemberInfo != null)
			{
				UpdateGui();
			}
		}
	}

	public NUpdateCardInstInfo m_userCardInfo;
	public UILabel m_lbRank;
	public UILabel m_lbName;
	public UILabel m_lbDamage;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Expects m_MemberInfo to be set, as the MemberInfo setter ensures before calling it. The card
	/// portrait is only replaced when the master card index resolves to card data.
	/// </summary>
	public void UpdateGui()
	{
		NCardData userCard = null;
		if(NDataManager.sm_Instance != null)
		{
			userCard = NDataManager.sm_Instance.FindCardData(m_MemberInfo.master_card_index);
		}

		if(userCard != null)
		{
			m_userCardInfo.Card_Data = userCard;
		}

		// A rank of 0 or less shows as "-". Otherwise, for example rank 3, the text "3" is passed
		// as the argument of the localized Format_Rankings string.
		string rank = "-";
		if(m_MemberInfo.rank > 0)
		{
			rank = m_MemberInfo.rank.ToString();
		}

		if(m_lbRank)
		{
			m_lbRank.text = string.Format(NUtil.Localize("Format_Rankings"), rank);
		}
		if(m_lbName)
		{
			m_lbName.text = m_MemberInfo.nick_name;
		}
		if(m_lbDamage)
		{
			m_lbDamage.text = NUtil.GetMoneyString(m_MemberInfo.damage.ToString());
		
		}
	}
}
