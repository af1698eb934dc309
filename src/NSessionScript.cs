/*
 * Builds web packets for lifting time limits on cards and items, mail, push settings and lobby
 * display polling, sends them, and applies each reply to the client's singleton inventories and
 * open GUI panels. Each public coroutine fills a WebPacket sender's SendPacket, calls Send with a
 * delegate that reads RecvPacket, and then yields once, so a caller running the coroutine does not
 * wait on the reply through it. Most reply steps guard each inventory or panel with a null check
 * on its instance, so screens that are not open are skipped. SetOpnePost, CheckPost and GetPostTab
 * share m_IsPostOpen and m_PostTab to remember a request to open the mailbox on a given tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// Asks the server to lift the time limit on a card, paying with one CardPeriodRemove ticket
    /// when type is true. When type is false, no material list is sent and the reply's DiamondCount
    /// replaces the user's diamond balance. The reply's card_seq is looked up in the troop
    /// dictionary, and all follow-up work (ticket counts, GUI refresh, notice) runs only if that
    /// card is found locally.
    /// </summary>
    public IEnumerator Process_PeriodCard(NCardInstance card, bool type)
    {
        WebPacket.RemovePeriodOfCard sender = new WebPacket.RemovePeriodOfCard();
        sender.SendPacket.CardSeq = card.Card_Seq;
        sender.SendPacket.UseTicket = type;
        sender.SendPacket.session_key = SessoinKey;

        // Stays null when type is false, so use_material goes out null and the ticket loop in the
        // callback is skipped.
        List<NetUseMaterial> ticket = null;

        if (type == true)
        {
            // The same list that is sent is kept for the callback, so exactly the counts sent are
            // later subtracted locally.
            ticket = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.CardPeriodRemove, 1);
        }

        sender.SendPacket.use_material = ticket;
        sender.Send(delegate()
        {
            var packet = sender.RecvPacket;
            NCardInstance resultCard = null;

            // Diamonds are written only on the non-ticket path.
            if (NUserInstance.sm_Instance != null && type == false)
            {
                NUserInstance.sm_Instance.BaseInfo.diamond = packet.DiamondCount;
            }

            if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
            {
                resultCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(packet.ResultCardInfo.card_seq);
            }

            if (resultCard != null)
            {
                // The local card takes the server's expire type and date, so every view refreshed
                // below shows the server's period.
                resultCard.SetPeriodTime(packet.ResultCardInfo.expire_type, packet.ResultCardInfo.expire_date);

                if (NItemInven.sm_Instance != null && type == true & ticket != null)
                {
                    // Subtracts each sent UseCount from the inventory. An entry whose count falls
                    // to zero or below is removed from the item grid; otherwise its grid cell is
                    // refreshed. For example, a stack of 3 tickets with UseCount 1 leaves 2 and is
                    // updated, while a stack of 1 falls to 0 and is removed.
                    for (int i = 0; i < ticket.Count; i++)
                    {
                        var tickets = NItemInven.sm_Instance.UpdateItemSubCount(ticket[i].ItemSeq.ToString(), (int)ticket[i].UseCount);

                        if (tickets != null)
                        {
                            if (NPanelItemInvenGui.sm_Instance != null)
                            {
                                bool check = tickets.m_ItemCount <= 0;

                                if (check)
                                {
                                    NPanelItemInvenGui.sm_Instance.RemoveItemInstToGrid(tickets);
                                }
                                else
                                {
                                    NPanelItemInvenGui.sm_Instance.UpdateItemInfo(tickets);
                                }
                            }
                        }
                    }
                }

                // Refreshes each open view that can show the card's period or the currency and
                // ticket totals; a view whose singleton is null is skipped.
                if (NPanelTopMenu.sm_Instance != null)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                if (NSceneHeroRootGui.sm_Instance != null)
                    NSceneHeroRootGui.sm_Instance.UpdateUnLockGui();

                if (NSceneItemRootGui.sm_Instance != null)
                    NSceneItemRootGui.sm_Instance.RefreshHeroInven();

                if (NHeroManager.sm_Instance != null)
                {
                    if (NHeroManager.sm_Instance.m_selectCard != null)
                        NHeroManager.sm_Instance.m_selectCard.InitPeriod();
                }

                if (NItemCombineUseMaterialGui.sm_Instance != null)
                    NItemCombineUseMaterialGui.sm_Instance.UpdateCombineObjectGui();

                if (NSpecialComposeUseMaterialGui.sm_Instance != null)
                    NSpecialComposeUseMaterialGui.sm_Instance.UpdateMatInfo(resultCard);

                // The success notice appears only after the local card was found and updated.
                NNotice.OpenNotice(NUtil.Localize("Period_MSG_LimitUnlock"));
            }
        });
        // Yields once right after Send; the coroutine ends without waiting for the reply delegate.
        yield return null;
    }

    /// <summary>
    /// Item counterpart of Process_PeriodCard with the same packet flow and diamond rule. Here the
    /// ticket kind depends on the item's type, and the result item is searched for in two
    /// inventories.
    /// </summary>
    public IEnumerator Process_PeriodItem(NItemInstance item, bool type)
    {
        WebPacket.RemovePeriodOfItem sender = new WebPacket.RemovePeriodOfItem();
        sender.SendPacket.ItemSeq = item.ItemSeq;
        sender.SendPacket.UseTicket = type;
        sender.SendPacket.session_key = SessoinKey;

        List<NetUseMaterial> ticket = null;

        if (type == true)
        {
            // Weapon uses WePeriodRemove, Armor, Gloves and Shose use ArPeriodRemove, and Ring and
            // Necklace use AcPeriodRemove. Any other type matches no case, so ticket stays null
            // even when type is true.
            switch (item.GetItemType())
            {
                case NItemType.Weapon: ticket = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.WePeriodRemove, 1); break;
                case NItemType.Armor:
                case NItemType.Gloves:
                case NItemType.Shose: ticket = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.ArPeriodRemove, 1); break;
                case NItemType.Ring:
                case NItemType.Necklace: ticket = NItemInven.sm_Instance.GetNetUseMaterials(NItemType.AcPeriodRemove, 1); break;
            }
        }

        sender.SendPacket.use_material = ticket;
        sender.Send(delegate()
        {
            var packet = sender.RecvPacket;
            NItemInstance inItem = null;

            if (NUserInstance.sm_Instance != null && type == false)
            {
                NUserInstance.sm_Instance.BaseInfo.diamond = packet.DiamondCount;
            }

            // Looks in the item inventory first and falls back to NCardTroopInven only when the
            // item is not found there.
            if (NItemInven.sm_Instance != null)
            {
                inItem = NItemInven.sm_Instance.FindItemInst(packet.ResultItemInfo.item_seq);
            }

            if (inItem == null && NCardTroopInven.sm_Instance != null)
            {
                inItem = NCardTroopInven.sm_Instance.FindItemInst(packet.ResultItemInfo.item_seq);
            }

            if (inItem != null)
            {
                inItem.SetPeriodTime(packet.ResultItemInfo.expire_type, packet.ResultItemInfo.expire_date);

                // Same ticket subtraction as in the card path: a stack at zero or below leaves the
                // grid, any other stack is refreshed.
                if (NItemInven.sm_Instance != null && type == true & ticket != null)
                {
                    for (int i = 0; i < ticket.Count; i++)
                    {
                        var tickets = NItemInven.sm_Instance.UpdateItemSubCount(ticket[i].ItemSeq.ToString(), (int)ticket[i].UseCount);

                        if (tickets != null)
                        {
                            if (NPanelItemInvenGui.sm_Instance != null)
                            {
                                bool check = tickets.m_ItemCount <= 0;

                                if (check)
                                {
                                    NPanelItemInvenGui.sm_Instance.RemoveItemInstToGrid(tickets);
                                }
                                else
                                {
                                    NPanelItemInvenGui.sm_Instance.UpdateItemInfo(tickets);
                                }
                            }
                        }
                    }
                }

                if (NPanelTopMenu.sm_Instance != null)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                // When the item view panel is open, it reloads through its own coroutine. Only
                // when that panel is absent is the hero detail item frame refreshed, and only if
                // the hero root is an NSceneHeroV3RootGui; for any other type the as-cast yields
                // null.
                if (NPanelItemViewGui.sm_Instance != null)
                    NPanelItemViewGui.sm_Instance.StartCoroutine(NPanelItemViewGui.sm_Instance.ReflashPanelItemViewCo());
                else
                {
                    NSceneHeroV3RootGui heroRoot = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;

                    if (heroRoot != null)
                        heroRoot.CurHeroDetailItemFrameGui.UpdateGui();
                }

                if (NPanelItemInvenGui.sm_Instance)
                    NPanelItemInvenGui.sm_Instance.UpdateItemInfo(inItem);

                if (NItemCombineUseMaterialGui.sm_Instance)
                    NItemCombineUseMaterialGui.sm_Instance.UpdateItemInfo(inItem);

                if (NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui != null)
                    NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui.StartCoroutine(NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui.UpdatePanelItemInfoDlgCo(inItem));

                if (NSpecialComposeUseMaterialGui.sm_Instance != null)
                    NSpecialComposeUseMaterialGui.sm_Instance.UpdateMatInfo(inItem);

                if (NPanelItemInfoComparisonDlgGui.sm_NPanelItemInfoComparisonDlgGui != null)
                    NPanelItemInfoComparisonDlgGui.sm_NPanelItemInfoComparisonDlgGui.RefreshPriodTime();

                // Shown only when the result item was found in one of the two inventories.
                NNotice.OpenNotice(NUtil.Localize("Period_MSG_LimitUnlock"));
            }
        });
        yield return null;
    }

    /// <summary>
    /// Records whether the mailbox should open and on which tab. The default tab of -1 makes
    /// CheckPost report false even when state is true.
    /// </summary>
    public void SetOpnePost(bool state, int tab = -1)
    {
        m_IsPostOpen = state;
        m_PostTab = tab;
    }

    /// <summary>
    /// Returns m_IsPostOpen only when a tab of 0 or more is stored. For example, SetOpnePost(true,
    /// 2) makes this return true, while SetOpnePost(true) makes it return false.
    /// </summary>
    public bool CheckPost()
    {
        if (m_PostTab < 0)
            return false;

        return m_IsPostOpen;
    }

    public int GetPostTab()
    {
        return m_PostTab;
    }

    /// <summary>
    /// Fetches mail, sending NPostInven's LastPostSeq as lastPostSeq. The reply goes to the post
    /// inventory first, and then the mailbox, lobby marks and road trial reward dialog are
    /// refreshed from it.
    /// </summary>
    public IEnumerator Process_PostAllRequest()
    {
        WebPacket.GetPostList sender = new WebPacket.GetPostList();
        sender.SendPacket.session_key = SessoinKey;
        sender.SendPacket.lastPostSeq = NPostInven.sm_Instance.LastPostSeq;

        sender.Send(delegate()
        {
            var packet = sender.RecvPacket;

            NPostInven.sm_Instance.OnRecvPostAllRequest_PostInven(packet);

            if (NPostBoxGui.sm_NPostBoxGui != null)
            {
                NPostBoxGui.sm_NPostBoxGui.UpdateGui();
            }

            if (NSceneLobbyRootGui.sm_Instance != null)
            {
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
            }

            if (NPanelRoadTrialRewardDlg.sm_Instance != null)
            {
                NPanelRoadTrialRewardDlg.sm_Instance.UpdateRoadTrialRewardDlg();
            }

            // A pending achievement shortcut is fired once and then cleared, so a later mail reply
            // does not fire it again.
            if (NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.AchieveObjectGuiForShortCut != null)
            {
                NAchieveInven.sm_Instance.AchieveObjectGuiForShortCut.OnClick_ShortCut();
                NAchieveInven.sm_Instance.AchieveObjectGuiForShortCut = null;
            }

            // When the reply holds at least ReadPostCount posts and the mailbox is open,
            // UpdateNextPostList is started on the session object. A shorter reply starts nothing
            // further.
            if (NPostBoxGui.sm_NPostBoxGui != null && packet.postList.Count >= NConstantsCS.Restriction.ReadPostCount)
            {
                if (sm_Session != null)
                    sm_Session.StartCoroutine(NPostBoxGui.sm_NPostBoxGui.UpdateNextPostList());
            }
        });
        yield return null;
    }

    /// <summary>
    /// Claims the listed posts. Null or empty guids end the coroutine before any packet is built.
    /// </summary>
    public IEnumerator Process_PostTake(ulong[] guids, bool isExceeding = true)
    {
        if (guids == null || guids.Length <= 0)
        {
            yield break;
        }

        var sender = new WebPacket.PostTake();
        sender.SendPacket.postSeqList.AddRange(guids);

        sender.Send(delegate()
        {
            var recv = sender.RecvPacket;
            // Rewards from all returned packages are applied before the post inventory and the
            // GUIs are updated.
            NUserInstance.ApplyRewardDatas(recv.packages.ToArray());
            // Removal from the post inventory and mailbox views uses the server's takeSeqList
            // rather than the requested guids.
            List<ulong> TakeList = sender.RecvPacket.takeSeqList;

            if (NPostInven.sm_Instance != null)
            {
                NPostInven.sm_Instance.OnRecvTakePost_PostInven(TakeList);
            }
            if (NPostBoxGui.sm_NPostBoxGui != null && TakeList != null)
            {
                NPostBoxGui.sm_NPostBoxGui.UpdateGuiByRemove(TakeList.ToArray());
                NPostBoxGui.sm_NPostBoxGui.UpdateGuiByRemoveForLetter(TakeList.ToArray());
            }
            if (NSceneLobbyRootGui.sm_Instance != null)
            {
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
            }
            if (NPanelTopMenu.sm_Instance != null)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            // If any packages came back, the reward result dialog is pushed and filled, with
            // isExceeding passed to UpdateMessage. With no packages, a notify message box is shown
            // instead.
            if (recv.packages != null && recv.packages.Count > 0)
            {
                NAchieveRewardResultDlg resultDlg = null;

                if (NManagerBase.sm_BaseInstance != null)
                {
                    const string path = "bundle/gui/achievement/NAchieveRewardResultDlgPrefab.prefab";
                    GameObject obj = NManagerBase.sm_BaseInstance.PushDialog(path, GameLoad.CachingType.Mortality_LoadStep);

                    if (obj != null)
                        resultDlg = obj.GetComponent<NAchieveRewardResultDlg>();
                }

                if (resultDlg != null)
                {
                    resultDlg.UpdateMessage(isExceeding, false);
                    resultDlg.UpdateGui(recv.packages);
                }
            }
            else
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
                    NUtil.Localize("ERROR_NOT_ENOUGH_WEALTH_INVENTORY"), null, string.Empty);
            }
        });
        yield return null;
    }

    /// <summary>
    /// Claims a single post, sending selectIdx as selectIndex. The chiose flag decides how each
    /// received reward is presented. When true, a notice is shown per reward and the choice GUIs
    /// are closed. When false, rewards are added to the shop's try lists and played through
    /// TryLotteryPresent.
    /// </summary>
    public IEnumerator Process_PostTakelottery(NPostInstance inst, byte selectIdx = 0, bool chiose = false)
    {
        WebPacket.PostTakeLottery sender = new WebPacket.PostTakeLottery();
        sender.SendPacket.postSeq = inst.m_PostGuid;
        sender.SendPacket.selectIndex = selectIdx;

        sender.Send(delegate()
        {
            NUserInstance.ApplyRewardDatas(sender.RecvPacket.packages.ToArray());

            // ClearDummy runs before the loop that adds entries to m_TryShopCards and
            // m_TryShopItems.
            if (NShopInven.sm_Instance != null)
                NShopInven.sm_Instance.ClearDummy();

            foreach (var item in sender.RecvPacket.packages)
            {
                // Entries whose RewardGuid is 0 or whose RewardIndex is 0 or below are skipped,
                // since the lookups below use both values.
                if (item.RewardGuid <= 0ul || item.RewardIndex <= 0)
                    continue;

                switch (item.RewardReposit)
                {
                    case NRewardReposit.CardInven:
                    {
                        NCardInstance tempCard = null;
                        if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
                            tempCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(item.RewardGuid);

                        if (tempCard != null)
                        {
                            if (chiose == true)
                            {
                                NNotice.OpenNotice(string.Format("{0} {1}", tempCard.GetCardName(), NUtil.Localize("Tag_Hero_Get_N_1")));
                                
                                // Broadcasts only when the card data's initial grade reaches
                                // BROADCAST_HERO_GRADE. This branch broadcasts as SelectItem and
                                // the other as LotteryItem.
                                var foundCardData = NDataManager.sm_Instance.FindCardData(item.RewardIndex);

                                if (foundCardData != null && NConstantsCS.Chat.BROADCAST_HERO_GRADE <= foundCardData.m_InitGrade)
                                {
                                    NChatManager.Broadcast_Chat(NBroadcastChatWay.SelectItem, NChatType.GainCard, item.RewardIndex);
                                }
                            }
                            else
                            {
                                if (NShopInven.sm_Instance != null)
                                    NShopInven.sm_Instance.m_TryShopCards.Add(tempCard);

                                var foundCardData = NDataManager.sm_Instance.FindCardData(item.RewardIndex);

                                if (foundCardData != null && NConstantsCS.Chat.BROADCAST_HERO_GRADE <= foundCardData.m_InitGrade)
                                {
                                    NChatManager.Broadcast_Chat(NBroadcastChatWay.LotteryItem, NChatType.GainCard, item.RewardIndex);
                                }
                            }

                            // Expiry is applied only to timed rewards; NItemExpireType.None leaves
                            // the instance's period untouched.
                            if (item.expireType != NItemExpireType.None)
                                tempCard.SetPeriodTime(item.expireType, item.expireDate);
                        }

                        // The stored post instance and the selected index are reset for every card
                        // reward, whether or not the card was found locally.
                        if (NPostInven.sm_Instance)
                        {
                            NPostInven.sm_Instance.m_PostInstanace = null;
                            NPostInven.sm_Instance.m_SelectIdx = -1;
                        }
                        break;
                    }
                    case NRewardReposit.ItemInven:
                    {
                        NItemInstance tempItem = null;
                        if (NItemInven.sm_Instance != null)
                            tempItem = NItemInven.sm_Instance.FindItemInst(item.RewardGuid);

                        if (tempItem != null)
                        {
                            if (chiose == true)
                            {
                                NNotice.OpenNotice(string.Format("{0} {1}", tempItem.GetItemName(), NUtil.Localize("Tag_Item_Get_N_1")));
                                
                                var foundItemData = NDataManager.sm_Instance.FindItemData(item.RewardIndex);

                                // Same grade check as for cards, against BROADCAST_ITEM_GRADE and
                                // m_ItemGrade.
                                if (foundItemData != null && NConstantsCS.Chat.BROADCAST_ITEM_GRADE <= foundItemData.m_ItemGrade)
                                {
                                    NChatManager.Broadcast_Chat(NBroadcastChatWay.SelectItem, NChatType.GainItem, item.RewardIndex);
                                }
                            }
                            else
                            {
                                // A new instance built from the found item takes RewardCount as
                                // its count. The queued entry therefore shows the amount received,
                                // while the inventory instance keeps its own count.
                                NItemInstance itemInstance = new NItemInstance(tempItem);
                                itemInstance.m_ItemCount = item.RewardCount;

                                if (NShopInven.sm_Instance != null)
                                    NShopInven.sm_Instance.m_TryShopItems.Add(itemInstance);

                                itemInstance = null;

                                var foundItemData = NDataManager.sm_Instance.FindItemData(item.RewardIndex);

                                if (foundItemData != null && NConstantsCS.Chat.BROADCAST_ITEM_GRADE <= foundItemData.m_ItemGrade)
                                {
                                    NChatManager.Broadcast_Chat(NBroadcastChatWay.LotteryItem, NChatType.GainItem, item.RewardIndex);
                                }
                            }

                            if (item.expireType != NItemExpireType.None)
                                tempItem.SetPeriodTime(item.expireType, item.expireDate);
                        }
                        break;
                    }
                }
            }

            // After the loop, chiose picks the wrap-up: close both choice GUIs, or start the
            // shop's lottery presentation for the Post form.
            if (chiose == true)
            {
                if (NPostHeroChoiceGui.sm_Instance)
                    NPostHeroChoiceGui.sm_Instance.OnClick_Close();
                if (NPostItemChoiceGui.sm_Instance)
                    NPostItemChoiceGui.sm_Instance.OnClick_Close();
            }
            else
            {
                if (NShopInven.sm_Instance != null)
                    NShopInven.sm_Instance.TryLotteryPresent(NShopInven.InLotteryForm.Post);
            }

            // The post is removed by its own guid, whichever rewards matched.
            if (NPostInven.sm_Instance != null)
                NPostInven.sm_Instance.OnRecvTakePost_PostInven(inst.m_PostGuid);

            if (NPostBoxGui.sm_NPostBoxGui != null)
                NPostBoxGui.sm_NPostBoxGui.UpdateGuiBySession();

            if (NSceneLobbyRootGui.sm_Instance != null)
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();

            if (NPanelTopMenu.sm_Instance != null)
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

            // The flag is cleared before ProcessTutorialCo starts, so a later claim does not start
            // the tutorial again.
            if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_ContinueTuto == true)
            {
                NUserInstance.sm_Instance.m_ContinueTuto = false;
                NUserInstance.sm_Instance.StartCoroutine(NUserInstance.sm_Instance.ProcessTutorialCo());
            }
        });
        yield return null;
    }

    /// <summary>
    /// Sends a text post to a friend, identified by user_seq and nick_name; the reply is not used.
    /// </summary>
    public IEnumerator Process_PostSend(NetFriendInfo friendInfo, string sendMessage)
    {
        var sender = new WebPacket.PostSend();
        sender.SendPacket.friend_seq = friendInfo.user_seq;
        sender.SendPacket.friend_nick_name = friendInfo.nick_name;
        sender.SendPacket.post_text = sendMessage;
       
        sender.Send(delegate()
        {

        });

        yield return null;
    }

    /// <summary>
    /// Marks posts as read; the reply delegate updates the mailbox's read state for the same guids.
    /// </summary>
    public IEnumerator Process_PostRead(ulong[] guids)
    {
        var sender = new WebPacket.PostRead();
        sender.SendPacket.readPostList.AddRange(guids);
        sender.Send(delegate()
        {
            if (NPostBoxGui.sm_NPostBoxGui != null && guids != null)
            {
                NPostBoxGui.sm_NPostBoxGui.UpdateGuiByRead(guids);
            }
        });
        yield return null;
    }

    /// <summary>
    /// Sends a push event check with no request fields set and does nothing with the reply.
    /// </summary>
    public IEnumerator Process_PushEventCheck()
    {
        var sender = new WebPacket.PushEventCheck();

        sender.Send(delegate()
        {

        });

        yield return null;
    }

    /// <summary>
    /// Maps the two config flags to one PushRecvCode used for both push and sms. Day 0 with night 0
    /// gives Refuse, 0 with 1 gives OnlyNight, 1 with 1 gives Allow, and 1 with 0 gives OnlyDay.
    /// Values other than 0 and 1 match no branch and leave both fields as constructed. nPush only
    /// selects which confirmation message is shown.
    /// </summary>
    public IEnumerator Process_PushOption(int nPush)
    {
        var sender = new WebPacket.PushOption();

        if (NConfigManager.pushDay == 0 && NConfigManager.pushNight == 0)
        {
            sender.SendPacket.push = PushRecvCode.Refuse;
            sender.SendPacket.sms = PushRecvCode.Refuse;
        }
        if (NConfigManager.pushDay == 0 && NConfigManager.pushNight == 1)
        {
            sender.SendPacket.push = PushRecvCode.OnlyNight;
            sender.SendPacket.sms = PushRecvCode.OnlyNight;
        }
        if (NConfigManager.pushDay == 1 && NConfigManager.pushNight == 1)
        {
            sender.SendPacket.push = PushRecvCode.Allow;
            sender.SendPacket.sms = PushRecvCode.Allow;
        }
        if (NConfigManager.pushDay == 1 && NConfigManager.pushNight == 0)
        {
            sender.SendPacket.push = PushRecvCode.OnlyDay;
            sender.SendPacket.sms = PushRecvCode.OnlyDay;
        }

        sender.Send(delegate()
        {
            DateTime nowDateTime = sm_Session.GetServerTimeNow();
            // Server date formatted as year.month.day with no zero padding on month or day.
            string nowDateTimeString = string.Format("{0}.{1}.{2}", nowDateTime.Year, nowDateTime.Month, nowDateTime.Day);

            if (nPush == 0)
            {
                string okString = string.Format(NUtil.Localize("Message_Push_Rejection"), nowDateTimeString);
                NNotice n = NNotice.OpenNotice(okString);
                n.m_WaitTime = 2f;
            }
            else
            {
                string okString = string.Format(NUtil.Localize("Message_Push_Accept"), nowDateTimeString);
                NNotice n = NNotice.OpenNotice(okString);
                n.m_WaitTime = 2f;
            }
        });
        yield return null;
    }

    /// <summary>
    /// Polls lobby display state and fans the reply out into post, raid, friend, road trial, shop
    /// popup, event and attendance state, then refreshes the lobby marks.
    /// </summary>
    public IEnumerator Process_NotifyDisplay()
    {
        var sender = new WebPacket.NotifyDisplay();
        sender.IsScreenCover = false;

        sender.Send(delegate()
        {
            var recv = sender.RecvPacket;

            if (sm_Session != null)
                sm_Session.DirtyDisplay = true;

            if (NPostInven.sm_Instance != null)
            {
                // Example: with LastPostSeq 40 and post_seq 42, both NewPostFromServer and
                // PostDirty are set. With post_seq 40, only NewPostFromServer is cleared, and
                // PostDirty keeps its value.
                if (NPostInven.sm_Instance.LastPostSeq < recv.post_seq)
                {
                    NPostInven.sm_Instance.NewPostFromServer = true;
                    NPostInven.sm_Instance.PostDirty = true;
                }
                else
                {
                    NPostInven.sm_Instance.NewPostFromServer = false;
                }
            }

            if (NUserInstance.sm_Instance != null)
            {
                NUserInstance.sm_Instance.LastRaid = recv.raid_seq;
            }

            if (NFriendInven.sm_Instance != null)
            {
                NFriendInven.sm_Instance.m_RelationRecv = recv.relation_recv_reg_date;
                NFriendInven.sm_Instance.m_RelationReq = recv.relation_req_reg_date;
            }

            if (NRoadTrialInven.sm_Instance != null)
            {
                NRoadTrialInven.sm_Instance.NewRewardFlag = recv.is_road_trail_reward;
            }

            if (NSceneLobbyRootGui.sm_Instance != null)
            {
                NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
            }

            if (NShopPackageInven.sm_Instance)
            {
                // The popup flag follows IsCRMDisplay, but lobby popup processing runs only while
                // the shop inventory's DirtyFlag is false.
                NShopPackageInven.sm_Instance.EnablePopup = recv.display.IsCRMDisplay;

                if (NShopInven.sm_Instance.DirtyFlag == false)
                {
                    NShopPackageInven.sm_Instance.ProcessPopup_Lobby();
                }
            }

            if (NEventInven.sm_Instance != null)
            {
                NEventInven.sm_Instance.EventInfoList = recv.eventInfoList;

                List<NetEventInfo> eventList = NEventInven.sm_Instance.GetEnableEventListByType();

                // UpdateEvent runs only when at least one enabled event comes back from
                // GetEnableEventListByType.
                if (eventList.Count > 0 && NSceneLobbyRootGui.sm_Instance != null)
                {
                    NSceneLobbyRootGui.sm_Instance.UpdateEvent();
                }
            }

            if (NEventInven.sm_Instance != null && NEventInven.sm_Instance.StartTime <= 0f)
            {
                NEventInven.sm_Instance.InitTodayJoinTime();
            }

            if (sm_Session != null && NShopPackageInven.sm_Instance != null)
            {
                DateTime nowTime = sm_Session != null ? sm_Session.GetServerTimeNow() : DateTime.Now;

                if (NUserInstance.sm_Instance != null)
                {
                    // Compares only the date part, so a change of server day triggers
                    // OnChangeLoginTime before the attendance update runs.
                    if (NUserInstance.sm_Instance.LastLoginTime.Date != nowTime.Date)
                    {
                        NUserInstance.sm_Instance.OnChangeLoginTime();
                    }
                }

                NShopPackageInven.sm_Instance.ProcessAttendenceUpdate();

                // Each dirty day-event flag is cleared as its package type is added, so each event
                // is queued once per flag. Both can go out in one Process_AttendenceCheckList
                // call, and nothing is sent if the list stays empty.
                List<UInt32> dayEventIDList = new List<UInt32>();

                if (NShopPackageInven.sm_Instance.Dirty7DayEvent && NShopPackageInven.sm_Instance.IsEnable7Day())
                {
                    NShopPackageInven.sm_Instance.Dirty7DayEvent = false;

                    dayEventIDList.Add((uint)NPackageType.DayEvent_7);
                }

                if (NShopPackageInven.sm_Instance.Dirty7DayRuby)
                {
                    NShopPackageInven.sm_Instance.Dirty7DayRuby = false;

                    dayEventIDList.Add((uint)NPackageType.DayEvent_Ruby);
                }

                if (dayEventIDList.Count > 0)
                {
                    sm_Session.StartCoroutine(sm_Session.Process_AttendenceCheckList(dayEventIDList));
                }
            }
        });
        yield return null;
    }

    /// <summary>
    /// Copies IsEventDisplay into NoticeEventflag when the reply carries display data; otherwise
    /// the flag keeps its value.
    /// </summary>
    public IEnumerator Process_EventDisplay()
    {
        var sender = new WebPacket.EventDisplay();
        sender.IsScreenCover = false;

        sender.Send(delegate()
        {
            var recv = sender.RecvPacket;

            if (sm_Session != null && recv.display != null)
                sm_Session.NoticeEventflag = recv.display.IsEventDisplay;
        });
        yield return null;
    }

}
