/*
 * Shows the first reward of a stage in one of two display widgets, an item view or a card view,
 * and toggles a completion marker. SetStageData stores the stage and its cleared flag, then starts
 * a coroutine that reads the reward list only after the frame ends. The reward's repository
 * decides the path. Item and currency rewards go to the item view, card rewards go to the card
 * view, and the unused view is reset and disabled. If no reward resolves, both views are reset.
 * The completion marker is set last, even when no stage data was given.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NInfiniteRewardBlock : MonoBehaviour {
    public UISprite m_RewardIcon;
    public UILabel m_RewardName;
    public GameObject m_CompleteFlag;

    public NUpdateItemInfo   m_ItemInfo;
    public NUpdateCardInstInfo   m_CardInfo;

    NStageData      m_StageData;
    bool            m_Clear;

    void Start() {
    }

    /// <summary>
    /// Each call starts a new coroutine. The coroutines read the fields when they resume, so two
    /// calls in one frame both display the data from the later call.
    /// </summary>
    public void SetStageData(NStageData data, bool clear) {
        m_StageData = data;
        m_Clear     = clear;
        StartCoroutine(UpdateGuiCo());
    }

    IEnumerator UpdateGuiCo() {
        // Everything below runs after the current frame ends. It therefore sees whatever
        // SetStageData stored last in that frame.
        yield return new WaitForEndOfFrame();

        if(m_StageData != null && m_StageData.m_RewardData != null) {
            NCardData   card_data = null;
            NItemData   item_data = null;
            int         count = 1;

            NRewardData.NRewardBase reward = null;
            // Only the first reward is shown. An empty list leaves reward null, which falls
            // through to the branch that resets both views.
            if(m_StageData.m_RewardData.m_Rewards.Count > 0) {
                reward  = m_StageData.m_RewardData.m_Rewards[0];
            }
            if(reward != null) {
                switch(reward.Reposit) {
                case NRewardReposit.ItemInven:
                    NItemData[] items = reward.GetItems();
                    if(items != null && items.Length > 0) {
                        item_data = items[0];
                    }
                    break;
                case NRewardReposit.CardInven:
                    NCardData[] cards = reward.GetCards();
                    if(cards != null && cards.Length > 0) {
                        card_data = cards[0];
                    }
                    break;
                // Currency repositories have no item list, so NConstants supplies item data keyed
                // by the repository and they render through the item view. Any repository not
                // listed in this switch leaves both data values null.
                case NRewardReposit.GoldInven:
                case NRewardReposit.RubyInven:
                case NRewardReposit.FlagInven:
                case NRewardReposit.CrystalInven:
                case NRewardReposit.DiamondInven:
                case NRewardReposit.HonorInven:
                case NRewardReposit.ScalesInven:
                    item_data = NConstants.GetWealthData(reward.Reposit);
                    break;
                }
                // The minimum count is read for every reward type, but only the item path uses it.
                // The card view is given no count.
                count = reward.GetCount(NRewardData.NRewardBase.CountType.Min);
            }

            if(item_data != null) {
                // The card view is cleared and disabled so that only the item view shows for this
                // reward.
                if(m_CardInfo) {
                    m_CardInfo.InitCardInfo();
                    m_CardInfo.enabled = false;
                }
                if(m_ItemInfo) {
                    NItemInstance item_inst = new NItemInstance(item_data);
                    item_inst.m_ItemCount = count;
                    // The item type picks the label format. Currencies and tokens print only the
                    // count, lottery items print only the name, and every other type prints name
                    // and count.
                    switch(item_inst.GetItemType()) {
                    case NItemType.Crystal:
                    case NItemType.Dagger:
                    case NItemType.Flag:
                    case NItemType.Gold:
                    case NItemType.Ruby:
                    case NItemType.Diamond:
                    case NItemType.Medal:
                    case NItemType.LightKey:
                    case NItemType.Portal:
                    case NItemType.Skull:
                    case NItemType.DailyDungeon:
                    case NItemType.Honor:
                    case NItemType.Scales:
                        m_ItemInfo.m_NameType = NUpdateItemInfo.NamePrintType.Count;
                        break;
                    case NItemType.PeriodCardLottery:           // 타입에 따라 출력 정의 업데이트
                    case NItemType.PeriodItemLottery:
                    case NItemType.HighCardLottery:
                    case NItemType.HighItemLottery:
                    case NItemType.NorCardLottery:
                    case NItemType.NorItemLottery:
                        m_ItemInfo.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
                        break;
                    default:
                        m_ItemInfo.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
                        break;
                    }
                    m_ItemInfo.enabled = true;
                    m_ItemInfo.Item_Inst = item_inst;
                }
            }
            else if(card_data != null) {
                // The card path mirrors the item path. The item view is cleared first, then the
                // card view is enabled and given the card data.
                if(m_ItemInfo != null) {
                    m_ItemInfo.InitItemInfo();
                    m_ItemInfo.enabled = false;
                }
                if(m_CardInfo != null) {
                    m_CardInfo.enabled = true;
                    m_CardInfo.Card_Data = card_data;
                }
            }
            else {
                // Reached when the reward list is empty, the repository matched no case, or
                // GetItems or GetCards returned nothing. Both views end up blank and disabled.
                if(m_ItemInfo != null) {
                    m_ItemInfo.InitItemInfo();
                    m_ItemInfo.enabled = false;
                }
                if(m_CardInfo != null) {
                    m_CardInfo.InitCardInfo();
                    m_CardInfo.enabled = false;
                }
            }
        }

        // Runs outside the stage-data check. A null stage still shows or hides the marker
        // according to the stored flag.
        if(m_CompleteFlag != null) {
            m_CompleteFlag.SetActive(m_Clear);
        }
    }
}
