/*
 * Shows a stage's rewards: experience and clear-gold labels, one first-clear reward preview with a
 * completed marker, and reward cells in either one combined grid or separate item and card grids.
 * Awake builds the two hidden preview objects under m_objClearFrame. A caller sets m_StageData and
 * calls StartUpdateGui; its coroutine waits for the end of the frame, deactivates existing cells
 * for reuse and refills everything from m_StageData.m_RewardData. When the combined grid is wired,
 * the separate grids are never filled. The drop-item button opens a dialog for the same stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NStageRewadFrame : NGuiBase
{
    /// <summary>
    /// Filters passed to GetRewards to choose which rewards fill the grids.
    /// </summary>
    public NRewardWay[] m_RewardWayTags;
    public NRewardReposit[] m_NRewardRepositTags;

    [HideInInspector]
    public NStageData m_StageData;

    public GameObject m_PrefabItem;
    public GameObject m_PrefabCard;

	public UIScrollView m_ScrollViewAll;
    public UIGrid m_GridAll;

    public UIScrollView m_ScrollViewItem;
    public UIGrid m_GridItem;

    public UIScrollView m_ScrollViewCard;
    public UIGrid m_GridCard;

    public UILabel m_RewardClearGold;
    public UILabel m_RewardAccountExp;
    public UILabel m_RewardCardExp;

    /// <summary>
    /// Preview slots for the first-clear reward, created hidden in Awake; UpdateGui activates at
    /// most one of them.
    /// </summary>
    protected NUpdateItemInfo m_FirstItem;
    protected NUpdateCardInstInfo m_FirstCard;

    public GameObject m_FirstClearComplete;
    public GameObject m_objClearFrame;
    
    /// <summary>
    /// Grid layout runs first so the scroll view resets against the new child positions.
    /// </summary>
    protected void ResetPosition(UIScrollView scroll, UIGrid grid)
    {
		if (grid != null)
		{
			grid.Reposition();
		}

		if (scroll != null)
		{
            scroll.ResetPosition();
		}
    }

	new public void Awake()
	{
		// Both previews are built only when m_objClearFrame is set; if either ends up null,
		// UpdateGui skips the first-reward preview entirely.
		if ( m_objClearFrame )
		{
			if ( m_PrefabItem )
			{
				GameObject instance = NGuiBase.AddChild( m_objClearFrame, m_PrefabItem, false );
				if (instance != null)
				{
					m_FirstItem = instance.GetComponent<NUpdateItemInfo>();
					instance.SetActive(false);
				}
			}

			if ( m_PrefabCard )
			{
				GameObject instance = NGuiBase.AddChild( m_objClearFrame, m_PrefabCard, false );
				if (instance != null)
				{
					m_FirstCard = instance.GetComponent<NUpdateCardInstInfo>();
					instance.SetActive(false);
				}
			}
		}
	}


    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    public void StartUpdateGui()
    {
        StopCoroutine("UpdateGui");
        StartCoroutine(UpdateGui());
    }

    IEnumerator UpdateGui()
    {
        yield return new WaitForEndOfFrame();

        // Existing cells are deactivated rather than destroyed; GetUnActiveChild below hands them
        // back out before any new prefab is added.
        UnActiveChild(m_GridAll);
        UnActiveChild(m_GridItem);
        UnActiveChild(m_GridCard);

        if (NDataManager.sm_Instance == null)
            yield break;

        if (m_StageData == null)
            yield break;

        NRewardData rewardData = m_StageData.m_RewardData;
        if (rewardData == null)
            yield break;

        if (m_RewardAccountExp != null)
        {
            m_RewardAccountExp.text = rewardData.m_RewardAccountExp.ToString();
        }

        if (m_RewardCardExp != null)
        {
            m_RewardCardExp.text = rewardData.m_RewardCardExp.ToString();
        }

        if (m_RewardClearGold != null)
        {
            int clearGold = 0;
            // Sums the minimum count of every Clear reward that goes to gold: entries with
            // minimums 100 and 50 show 150.
            List<NRewardData.NRewardBase> clearRewardList = rewardData.m_Rewards.FindAll(s => s.m_RewardObtain == NRewardWay.Clear && s.Reposit == NRewardReposit.GoldInven);
            if (clearRewardList != null)
            {
                foreach (NRewardData.NRewardBase clearRewardValue in clearRewardList)
                {
                    if (clearRewardValue == null)
                        continue;

                    clearGold += clearRewardValue.GetCount(NRewardData.NRewardBase.CountType.Min);
                }
            }
            m_RewardClearGold.text = clearGold.ToString();
        }

        if (m_FirstItem != null && m_FirstCard != null)
        {
            NRewardData.RewardInfo firstReward = rewardData.GetReward(new NRewardWay[] { NRewardWay.First }, null);
            NItemData item = null;
            NCardData card = null;
            // Defaults to 1 and is replaced by the reward minimum only for inventory rewards;
            // cards show no count.
            int rewardCount = 1;
            if (firstReward != null)
            {
                // Card rewards look up card data, while the listed currency and item inventories
                // all resolve through the item table. Any other storage leaves both null, and then
                // neither preview changes its active state.
                switch (firstReward.reposit)
                {
                    case NRewardReposit.CardInven:
                        card = NDataManager.sm_Instance.FindCardData(firstReward.index);
                        break;
                    case NRewardReposit.ItemInven:
                    case NRewardReposit.GoldInven:
                    case NRewardReposit.RubyInven:
                    case NRewardReposit.FlagInven:
                    case NRewardReposit.CrystalInven:
                    case NRewardReposit.DiamondInven:
                    case NRewardReposit.HonorInven:
                    case NRewardReposit.ScalesInven:
                        item = NDataManager.sm_Instance.FindItemData(firstReward.index);
                        rewardCount = firstReward.min;
                        break;
                    default:
                        break;
                }
            }
    
            if (item != null)
            {
                m_FirstItem.gameObject.SetActive(true);
                m_FirstCard.gameObject.SetActive(false);

                NItemInstance rewardItem = new NItemInstance(item);
                rewardItem.m_ItemCount = rewardCount;
                m_FirstItem.Item_Inst = rewardItem;
            }
            else if (card != null)
            {
                m_FirstItem.gameObject.SetActive(false);
                m_FirstCard.gameObject.SetActive(true);

                m_FirstCard.Card_Data = card;
            }
        }


        if (m_FirstClearComplete != null)
        {
            bool isClear = false;
            int dungeonDepth = 0;
            if (NUserInstance.sm_Instance != null)
                dungeonDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);

            // The stage counts as first-cleared when its index is at or below the adventure depth:
            // a depth of 12 marks stages up to index 12 as complete.
            if (m_StageData.m_StageIndex <= dungeonDepth)
                isClear = true;

            m_FirstClearComplete.SetActive(isClear);
		}

		NRewardData.RewardInfo[] rewards = rewardData.GetRewards(m_RewardWayTags, m_NRewardRepositTags);
		if (rewards == null)
            yield break;

        // Puts card rewards ahead of every other kind; Array.Sort is unstable, so the order within
        // each group is not preserved.
        System.Array.Sort(rewards, delegate(NRewardData.RewardInfo r1, NRewardData.RewardInfo r2)
        {
            if (r2.reposit == NRewardReposit.CardInven && r1.reposit != NRewardReposit.CardInven)
            {
                return 1;
            }
            else if (r1.reposit == NRewardReposit.CardInven && r2.reposit != NRewardReposit.CardInven)
            {
                return -1;
            }
            return 0;
        });

        if (m_ScrollViewAll != null && m_GridAll != null)
        {
            // The first pass keeps one entry per card group (highest m_InitGrade) and one per item
            // type (highest m_ItemGrade); on equal grades the earlier entry stays. Cards of one
            // group with grades 3 and 5 leave only the grade 5 card.
            List<NCardData> cardList = new List<NCardData>();
            List<NItemData> itemList = new List<NItemData>();
            foreach (NRewardData.RewardInfo info in rewards)
            {
                if (info.reposit == NRewardReposit.CardInven)
                {
					NCardData cardData = NDataManager.sm_Instance.FindCardData(info.index);
					if (cardData == null)
						continue;

					NCardData findCard = cardList.Find(s => s.m_CardGroup == cardData.m_CardGroup);
					if (findCard != null)
					{
						if (findCard.m_InitGrade < cardData.m_InitGrade)
						{
							cardList.Remove(findCard);
							cardList.Add(cardData);
						}
					}
					else
					{
						cardList.Add(cardData);
					}
                }
                else if (info.reposit == NRewardReposit.ItemInven)
                {
					NItemData itemData = NDataManager.sm_Instance.FindItemData(info.index);
					if (itemData == null)
						continue;
										
					NItemData findItem = itemList.Find(s => s.m_ItemType == itemData.m_ItemType);
					if (findItem != null)
					{
						if (findItem.m_ItemGrade < itemData.m_ItemGrade)
						{
							itemList.Remove(findItem);
							itemList.Add(itemData);
						}
					}
					else
					{
						itemList.Add(itemData);
					}
                }
            }

            // The second pass walks the sorted rewards and shows only those whose index matches a
            // kept entry, so lower-grade duplicates produce no cell.
            foreach (NRewardData.RewardInfo reward in rewards)
            {
                GameObject instance = null;
                if (reward.reposit == NRewardReposit.CardInven)
                {
                    if (m_PrefabCard == null)
                        continue;

                    NCardData cardData = cardList.Find(s => s.m_CardIndex == reward.index);
                    if (cardData == null)
                        continue;

                    // An inactive cell of the matching component type is reused before a new
                    // prefab is instantiated.
                    instance = NGuiBase.GetUnActiveChild<NUpdateCardInstInfo>(m_GridAll.transform);
                    if (instance == null )
                    {
                        instance = NGuiBase.AddChild(m_GridAll.gameObject, m_PrefabCard, false);
                    }

                    NUpdateCardInstInfo updateCardData = instance.GetComponent<NUpdateCardInstInfo>();
                    if (updateCardData != null)
                    {
                        updateCardData.Card_Data = cardData;
					}
                }
                else if( reward.reposit == NRewardReposit.ItemInven )
                {
                    if (m_PrefabItem == null)
                        continue;

                    NItemData itemData = itemList.Find(s => s.m_ItemIndex == reward.index);
                    if (itemData == null)
                        continue;

                    NItemInstance item = new NItemInstance(itemData);
                    // Item cells display the reward's minimum count.
                    item.m_ItemCount = reward.min;

                    instance = NGuiBase.GetUnActiveChild<NUpdateItemInfo>(m_GridAll.transform);
                    if ( instance == null )
                    {
                        instance = NGuiBase.AddChild(m_GridAll.gameObject, m_PrefabItem, false);
                    }

                    NUpdateItemInfo updateItem = instance.GetComponent<NUpdateItemInfo>();
                    if (updateItem != null)
                    {
                        updateItem.Item_Inst = item;
                    }
                }
            }
            ResetPosition(m_ScrollViewAll, m_GridAll);
            // Ends the coroutine, so the separate item and card grids stay empty while the
            // combined grid is in use.
            yield break;
        }
        else if (m_ScrollViewItem != null && m_GridItem != null && m_PrefabItem != null)
        {
            foreach (NRewardData.RewardInfo reward in rewards)
            {
                if (reward.reposit != NRewardReposit.ItemInven)
                    continue;

                NItemData itemData = NDataManager.sm_Instance.FindItemData(reward.index);
                if (itemData == null)
                    continue;

                NItemInstance item = new NItemInstance(itemData);
                item.m_ItemCount = reward.min;

                GameObject instance = NGuiBase.GetUnActiveChild<NUpdateItemInfo>(m_GridItem.transform);
                if ( instance == null )
                {
                    instance = NGuiBase.AddChild(m_GridItem.gameObject, m_PrefabItem, false);
                }

                NUpdateItemInfo updateItem = instance.GetComponent<NUpdateItemInfo>();
                if (updateItem != null)
                {
                    updateItem.Item_Inst = item;
                }
            }

            ResetPosition(m_ScrollViewItem, m_GridItem);
        }

        // Not an else branch: when the combined grid is absent, the item and card grids are filled
        // independently, each from the same sorted reward list and without the grade filtering.
        if (m_ScrollViewCard != null && m_GridCard != null && m_PrefabCard != null)
        {
            foreach (NRewardData.RewardInfo reward in rewards)
            {
                if (reward.reposit != NRewardReposit.CardInven)
                    continue;

                NCardData cardData = NDataManager.sm_Instance.FindCardData(reward.index);
                if (cardData == null)
                    continue;

                GameObject instance = NGuiBase.GetUnActiveChild<NUpdateCardInstInfo>(m_GridCard.transform);
                if ( instance == null )
                {
                    instance = NGuiBase.AddChild(m_GridCard.gameObject, m_PrefabCard, false);
                }

                NUpdateCardInstInfo updateCard = instance.GetComponent<NUpdateCardInstInfo>();
                if (updateCard != null)
                {
                    updateCard.Card_Data = cardData;
                }
            }

            ResetPosition(m_ScrollViewCard, m_GridCard);
        }
    }

    public void OnClick_DropItemDlg()
    {
        if (NManagerBase.sm_BaseInstance != null)
        {
            // The dialog is pushed through the base manager and then given this stage's data; it
            // still opens when m_StageData is null but receives no stage.
            string DIALOG_ADVENTURE_PATH = "bundle/gui/adventure/NAdventureDropItemDlgGuiPrefab.prefab";
            GameObject dialog = NManagerBase.sm_BaseInstance.PushDialog(DIALOG_ADVENTURE_PATH, GameLoad.CachingType.Mortality_LoadStep);
            NAdventureDropItemDlgGui dialogScript = dialog.GetComponent<NAdventureDropItemDlgGui>();
            if (dialogScript != null && m_StageData != null)
            {
                dialogScript.SetDropItem(m_StageData, true);
            }
        }
    }
}
