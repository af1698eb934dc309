/*
 * Coroutines on the session object each send one card or event web request, then apply the
 * server's response to client state in the callback passed to Send. The callbacks overwrite
 * currency totals on NUserInstance with absolute values from the response. They add, update or
 * withdraw card instances in NCardTroopInven's TroopDic, remove consumed items from NItemInven,
 * and refresh whichever GUI singletons are alive, testing each for null first. Most card-producing
 * requests also set sm_Session.SelectCardGuid, post a chat broadcast for high-grade results, and
 * the promote and compose requests unlock Google Play achievements. Every coroutine yields a
 * single null after Send, and all state changes happen inside the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// Sells the listed cards in one request. On response the gold total is replaced, and each sold
    /// card is withdrawn from the troop dictionary and dropped from the deck and sell-info GUIs.
    /// The top menu is then refreshed, any popup is closed, and the sell-reward screen is opened or
    /// updated with the old and new gold.
    /// </summary>
    public IEnumerator Process_CardListSell(List<ulong> HeroSeqList)
    {
        WebPacket.CardListSell kSender = new WebPacket.CardListSell();
        kSender.IsScreenCover = false;
        // The ids are copied into the request, and the callback walks SendPacket.card_sell_list
        // rather than HeroSeqList, so later changes to the caller's list do not affect which cards
        // are removed locally.
        kSender.SendPacket.card_sell_list.AddRange(HeroSeqList);

        kSender.Send(() =>
        {
            WebPacket.CardListSell.Response response = kSender.RecvPacket;

            // Captured before the overwrite below so the reward screen can show the change. For
            // example, 1000 here and total_gold of 1500 open the reward GUI with 1000 and 1500.
            long BeforeGold = NUserInstance.sm_Instance.Gold;

            // total_gold is the server's absolute balance, not a delta, so it replaces the local
            // value outright.
            NUserInstance.sm_Instance.Gold = response.total_gold;

            for (int i = 0; i < kSender.SendPacket.card_sell_list.Count; i++)
            {
                NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(kSender.SendPacket.card_sell_list[i]);
                // An id with no local instance skips the withdrawal and deck-GUI removal, but the
                // sell-info removal below still runs for it.
                if (inst != null)
                {
                    NCardTroopInven.sm_Instance.TroopDic.Withdraw(inst);

                    if (NHeroDeckInvenGui.sm_Instance)
                    {
                        NHeroDeckInvenGui.sm_Instance.RemoveCard(inst.Card_Seq);
                    }
                }

                if (NHeroSellInfoGui.sm_Instance != null)
                {
                    NHeroSellInfoGui.sm_Instance.RemoveSellHeroInfo(kSender.SendPacket.card_sell_list[i]);
                }
            }

            if (NHeroDeckInvenGui.sm_Instance != null)
            {
                // Repositioning once after the loop lays out the deck inventory after all removals
                // instead of after each one.
                NHeroDeckInvenGui.sm_Instance.RePosition();
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            NPopupMessageBox.ClosePopupMessageBox();


            // The reward step runs only while the sell-info GUI exists. An open reward GUI is
            // updated with the new total; otherwise each root scene that is alive opens its own
            // reward GUI, since the two checks are independent rather than else-chained.
            if (NHeroSellInfoGui.sm_Instance != null)
            {
                if (NSellRewardGui.sm_Instance != null)
                {
                    NSellRewardGui.sm_Instance.UpdateSellItemResult(NUserInstance.sm_Instance.Gold);
                }
                else
                {
                    if (NSceneHeroRootGui.sm_Instance != null)
                    {
                        NSceneHeroRootGui.sm_Instance.OpenSellRewardGui(BeforeGold, NUserInstance.sm_Instance.Gold);
                    }

                    if (NSceneChallengeDeckRootGui.sm_Instance != null)
                    {
                        NSceneChallengeDeckRootGui.sm_Instance.OpenSellRewardGui(BeforeGold, NUserInstance.sm_Instance.Gold);
                    }
                }

                // When cards are still selected after this batch, another sell is started for them
                // through the sell-info GUI.
                if (!NHeroSellInfoGui.sm_Instance.IsEmptySelect())
                {
                    NHeroSellInfoGui.sm_Instance.StartCardSell();
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// Only new_card_seq is read back in the callback. The instance found for it becomes
    /// MasterCardInst, and the deck ability and any open hero screens are refreshed. A missing
    /// local instance shows an error box instead, and the response body is not read.
    /// </summary>
    public IEnumerator Process_CardMasterChange(ulong old_card_seq, ulong new_card_seq)
    {
        WebPacket.CardMasterChange kSender = new WebPacket.CardMasterChange();

        kSender.SendPacket.old_card_seq = old_card_seq;
        kSender.SendPacket.new_card_seq = new_card_seq;

        kSender.Send(() =>
        {
            NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(kSender.SendPacket.new_card_seq);

            if (inst != null)
            {
                NUserInstance.sm_Instance.MasterCardInst = inst;

                if (NRtHeroManager.sm_RtInstance != null)
                {
                    NRtHeroManager.sm_RtInstance.UpdateDeckAbility();
                }

                if (NSceneDetailRootGui.sm_Instance != null)
                {
                    NSceneDetailRootGui.sm_Instance.UpdateGui();
                }

                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    NSceneHeroRootGui.sm_Instance.UpdateGui();
                }

                if (NHeroDeckInvenGui.sm_Instance != null)
                {
                    NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession();
                }

                // The leader-changed notice appears only when the hero root scene exists, even
                // though the other refreshes above run independently of it.
                if (NSceneHeroRootGui.sm_Instance)
                {
                    NNotice.OpenNotice(NUtil.Localize("Message_Change_Leader"));
                }
            }
            else
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "leader chage error.");
            }
        }
        );

        yield return null;
    }
    /// <summary>
    /// The string ids go through Convert.ToUInt64, which throws on non-numeric or out-of-range text
    /// and yields 0 for null. The callback rewrites the promoted card from the response, withdraws
    /// the material card, consumes the keep items, starts the promote presentation and checks
    /// achievements.
    /// </summary>
    public IEnumerator Process_CardPromote(string card_seq, string mat_card_seq, List<NetUseMaterial> keepitem_list)
    {
        WebPacket.CardPromote kSender = new WebPacket.CardPromote();

        kSender.SendPacket.card_seq = Convert.ToUInt64(card_seq);
        kSender.SendPacket.mat_card_seq = Convert.ToUInt64(mat_card_seq);
        kSender.SendPacket.keepitem_list = keepitem_list;

        kSender.Send(() =>
        {
            WebPacket.CardPromote.Response response = kSender.RecvPacket;

            // after_gold is the absolute balance after the promotion cost.
            NUserInstance.sm_Instance.Gold = response.after_gold;

            // Used as a 0/1 flag; it gates the SSR-count achievement checks at the end of the
            // callback.
            int isSSRGrade = 0;
            if (response.promote_card != null)
            {
                NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(response.promote_card.card_seq);

                if (inst != null)
                {
                    // card_index must be written before FindCardData so that CardData is looked up
                    // for the promoted card's new index.
                    inst.BaseInfo.card_index = response.promote_card.card_index;
                    inst.CardData = NDataManager.sm_Instance.FindCardData(inst.BaseInfo.card_index);

                    inst.BaseInfo.card_exp = response.promote_card.card_exp;
                    inst.BaseInfo.card_promotion = response.promote_card.card_promotion;
                    inst.BaseInfo.card_transcendence = response.promote_card.card_transcendence;
                    inst.SetEnchancePoint((int)response.promote_card.card_enhance_point);
                    // Level is derived locally rather than taken from the response: GetCardLevel
                    // combines the card's grade, the new exp and the instance's transcendence
                    // value.
                    inst.Level = NDataManager.GetCardLevel(inst.GetCardGrade(), response.promote_card.card_exp, inst.m_CardTranscendence);

                    if (NUserInstance.sm_Instance != null)
                    {
                        NUserInstance.sm_Instance.UpdateExistedCard(inst);
                    }

                    // Matches the master card by Card_Seq rather than by reference, and re-assigns
                    // MasterCardInst to the updated instance when they match.
                    if (NUserInstance.sm_Instance.MasterCardInst != null && NUserInstance.sm_Instance.MasterCardInst.Card_Seq == inst.Card_Seq)
                    {
                        NUserInstance.sm_Instance.MasterCardInst = inst;
                    }

                    if (NAchieveInven.sm_Instance != null)
                    {
                        NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
                    }

					// The broadcast fires only when the promoted grade is at or above the
					// configured broadcast grade.
					if( NConstantsCS.Chat.BROADCAST_HERO_GRADE <= inst.GetCardGrade() )
					{
						NChatManager.Broadcast_Chat( NBroadcastChatWay.Evolution, NChatType.GainCard, response.promote_card.card_index );
					}
                    if (inst.GetCardGrade() == 6)   //업적은 SSR(6등급)으로 변경
                    {
                        isSSRGrade = 1;
                    }

                    // Recorded so later screens can locate the card that was just promoted.
                    sm_Session.SelectCardGuid = inst.m_CardGuid;
                }
            }

            // The material card is looked up by the original string argument, withdrawn from the
            // troop dictionary and removed from the deck GUI by its guid.
            NCardInstance matInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(mat_card_seq);

            if (matInst != null)
            {
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(matInst);

                if (NHeroDeckInvenGui.sm_Instance != null)
                {
                    NHeroDeckInvenGui.sm_Instance.RemoveCard(matInst.CardGuid);
                }
            }

            if (kSender.SendPacket.keepitem_list != null)
            {
                // Each keep item is removed by its UseCount, cast to int, mirroring what the
                // server consumed.
                for (int i = 0; i < kSender.SendPacket.keepitem_list.Count; i++)
                {
                    NItemInven.sm_Instance.RemoveItem(kSender.SendPacket.keepitem_list[i].ItemSeq, (int)kSender.SendPacket.keepitem_list[i].UseCount);
                }
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            // The presentation starts only after gold, card data, materials and items are updated,
            // so it sees the post-promotion state.
            if (NPromoteManager.sm_Instance)
            {
                NPromoteManager.sm_Instance.ChangeToPromotePresent();
            }

            // A null achievement skips the unlock, and an already unlocked one is not unlocked
            // again.
            GPAchievement achieve = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_PROMOTE_TOTAL");

            if (achieve != null)
            {
                if (achieve.State != GPAchievementState.STATE_UNLOCKED)
                {
                    SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_PROMOTE_TOTAL");
                }
            }

            // Each SSR threshold is checked against the current count of grade-6 cards. With 3
            // such cards, COUNT_1 unlocks and COUNT_5 stays locked.
            if (isSSRGrade > 0) //승급시 SSR(6등급)이 하나라도 나왔는지
            {
                achieve = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_SSR_COUNT_1");

                if (achieve != null)
                {
                    if (achieve.State != GPAchievementState.STATE_UNLOCKED)
                    {
                        if (NCardTroopInven.sm_Instance.TroopDic.Have6GradeCard() >= 1)
                        {
                            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_SSR_COUNT_1");
                        }
                    }
                }

                achieve = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_SSR_COUNT_5");

                if (achieve != null)
                {
                    if (achieve.State != GPAchievementState.STATE_UNLOCKED)
                    {
                        if (NCardTroopInven.sm_Instance.TroopDic.Have6GradeCard() >= 5)
                        {
                            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_SSR_COUNT_5");
                        }
                    }
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// Compose consumes both the base and the material card. The server's result card is applied as
    /// a reward card, both inputs are withdrawn, the optional free item is consumed, and the
    /// compose presentation starts with direction type 0.
    /// </summary>
    public IEnumerator Process_CardCompose(string card_seq, string mat_card_seq, NetUseMaterial freeitem)
    {
        WebPacket.CardCompose kSender = new WebPacket.CardCompose();

        kSender.SendPacket.base_card_seq = Convert.ToUInt64(card_seq);
        kSender.SendPacket.material_card_seq = Convert.ToUInt64(mat_card_seq);
        kSender.SendPacket.freeitem = freeitem;
     
        kSender.Send(() =>
        {
            WebPacket.CardCompose.Response response = kSender.RecvPacket;

            NUserInstance.sm_Instance.Gold = response.after_gold;

            int isSSRGrade = 0;
            if (response.result_card_info != null)
            {

                // The result card is applied before the lookup below so that FindCardInst can find
                // it in the troop dictionary.
                NUserInstance.ApplyRewardCard(response.result_card_info);

                NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(response.result_card_info.card_seq);

                if (inst != null)
                {
                    sm_Session.SelectCardGuid = inst.m_CardGuid;

                    if (NAchieveInven.sm_Instance != null)
                    {
                        NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
                    }

					if( NConstantsCS.Chat.BROADCAST_HERO_GRADE <= inst.GetCardGrade() )
					{
						NChatManager.Broadcast_Chat( NBroadcastChatWay.Compose, NChatType.GainCard, response.result_card_info.card_index );
					}
                    if (inst.GetCardGrade() == 6)   //업적은 SSR(6등급)으로 변경
                    {
                        isSSRGrade = 1;
                    }
                }
            }

            // Both input cards are withdrawn by their numeric sequences from the request. Each
            // withdrawal happens only if the card is still present locally.
            NCardInstance baseInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(kSender.SendPacket.base_card_seq);

            if (baseInst != null)
            {
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(baseInst);

                if (NHeroDeckInvenGui.sm_Instance != null)
                {
                    NHeroDeckInvenGui.sm_Instance.RemoveCard(baseInst.CardGuid);
                }
            }

            NCardInstance matInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(kSender.SendPacket.material_card_seq);
            if (matInst != null)
            {
                NCardTroopInven.sm_Instance.TroopDic.Withdraw(matInst);

                if (NHeroDeckInvenGui.sm_Instance != null)
                {
                    NHeroDeckInvenGui.sm_Instance.RemoveCard(matInst.CardGuid);
                }
            }

            // freeitem is optional. When null, no item is removed.
            if (kSender.SendPacket.freeitem != null)
            {
                NItemInven.sm_Instance.RemoveItem(kSender.SendPacket.freeitem.ItemSeq, (int)kSender.SendPacket.freeitem.UseCount);
            }

            if (NCardTroopInven.sm_Instance != null)
            {
                // Direction type 0 marks a normal compose, and the retry path sets 1 before
                // starting its own direction.
                NCardTroopInven.sm_Instance.m_CardComposeDiretionType = 0;
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            if (NHeroComposeManager.sm_Instance)
            {
                NHeroComposeManager.sm_Instance.ChangeToComposeDirection();
            }

            // Same unlock pattern as promotion: skip when the achievement is missing or already
            // unlocked.
            GPAchievement achieve = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_COMPOSE_TOTAL");

            if (achieve != null)
            {
                if (achieve.State != GPAchievementState.STATE_UNLOCKED)
                {
                    SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_COMPOSE_TOTAL");
                }
            }
            // Same SSR threshold checks as promotion, based on the grade-6 card count after this
            // compose.
            if (isSSRGrade > 0) //조합시 SSR(6등급)이 하나라도 나왔는지
            {
                achieve = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_SSR_COUNT_1");

                if (achieve != null)
                {
                    if (achieve.State != GPAchievementState.STATE_UNLOCKED)
                    {
                        if (NCardTroopInven.sm_Instance.TroopDic.Have6GradeCard() >= 1)
                        {
                            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_SSR_COUNT_1");
                        }
                    }
                }

                achieve = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetAchievement("ACHIEVEMENT_ID_SSR_COUNT_5");

                if (achieve != null)
                {
                    if (achieve.State != GPAchievementState.STATE_UNLOCKED)
                    {
                        if (NCardTroopInven.sm_Instance.TroopDic.Have6GradeCard() >= 5)
                        {
                            SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById("ACHIEVEMENT_ID_SSR_COUNT_5");
                        }
                    }
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// The retry costs diamonds. The server's new card is placed into the troop dictionary and
    /// flagged as new. The card passed in becomes the only entry of m_SelectCardInstList and is
    /// then withdrawn, and the retry presentation starts with direction type 1.
    /// </summary>
    public IEnumerator Process_CardComposeRetry(NCardInstance cardInst)
    {
        WebPacket.CardComposeRetry kSender = new WebPacket.CardComposeRetry();

        kSender.SendPacket.cardSeq = cardInst.Card_Seq;
        kSender.SendPacket.cardIndex = cardInst.m_CardIndex;

        kSender.Send(() =>
        {
            WebPacket.CardComposeRetry.Response response = kSender.RecvPacket;

            // after_diamond is the absolute diamond balance, not a delta.
            NUserInstance.sm_Instance.Diamond = response.after_diamond;

            if (response.result_card_info != null)
            {
                // PlacementCard adds the card before the lookup, so FindCardInst can return it.
                NCardTroopInven.sm_Instance.TroopDic.PlacementCard(response.result_card_info);
                NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(response.result_card_info.card_seq);

                if (inst != null)
                {
                    inst.newCard = true;

                    sm_Session.SelectCardGuid = inst.m_CardGuid;

                    if (NAchieveInven.sm_Instance != null)
                    {
                        NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
                    }
					if( NConstantsCS.Chat.BROADCAST_HERO_GRADE <= inst.GetCardGrade() )
					{
						NChatManager.Broadcast_Chat( NBroadcastChatWay.Compose, NChatType.GainCard, response.result_card_info.card_index );
					}
                }
            }

            // The previous card is stored in the selection list before it is withdrawn, so the
            // list still references that instance after it leaves TroopDic. The withdrawal only
            // runs when the session and the list both exist.
            if ( sm_Session != null && sm_Session.m_SelectCardInstList != null )
            {
                sm_Session.m_SelectCardInstList.Clear();
                sm_Session.m_SelectCardInstList.Add(cardInst);

                if (NHeroDeckInvenGui.sm_Instance)
                {
                    NHeroDeckInvenGui.sm_Instance.RemoveCard(cardInst.CardGuid);
                }

                NCardTroopInven.sm_Instance.TroopDic.Withdraw(cardInst.CardGuid);
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            if (NCardTroopInven.sm_Instance != null)
            {
                // Direction type 1 tells the direction manager this was a retry.
                NCardTroopInven.sm_Instance.m_CardComposeDiretionType = 1;
            }

            if (NHeroComposeDirectionManager.sm_Instance)
            {
                NHeroComposeDirectionManager.sm_Instance.ChangeToCardComposeReTry();
            }
        });

        yield return null;
    }

    /// <summary>
    /// Sends a CardSpecialRebirth request for a chosen target card index. The material cards,
    /// material items and rebirth items are consumed locally, and the resulting card is applied,
    /// selected and possibly broadcast. The lists are assigned to the packet by reference, and the
    /// callback reads these same parameter objects.
    /// </summary>
    public IEnumerator Process_CardSpecialCompose(uint targetIndex, List<ulong> matCardList, List<ulong> matItemList, List<NetUseMaterial> netUseMaterial)
    {
        WebPacket.CardSpecialRebirth kSender = new WebPacket.CardSpecialRebirth();

        kSender.SendPacket.targetCardIndex = targetIndex;
        kSender.SendPacket.matCardSeqList = matCardList;
        kSender.SendPacket.matItemSeqList = matItemList;
        kSender.SendPacket.rebirthItemList = netUseMaterial;

        kSender.Send(() =>
        {
            WebPacket.CardSpecialRebirth.Response response = kSender.RecvPacket;

            // po_gold replaces the local gold balance.
            NUserInstance.sm_Instance.Gold = response.po_gold;

            if (response.resultCardInfo != null)
            {
                NUserInstance.ApplyRewardCard(response.resultCardInfo);
                NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(response.resultCardInfo.card_seq);

                if (inst != null)
                {
                    sm_Session.SelectCardGuid = inst.m_CardGuid;

                    if (NAchieveInven.sm_Instance != null)
                    {
                        NAchieveInven.sm_Instance.UpdateAchieveCondition(NAchieveDetailType.Deck_Strength, 0, 1);
                    }
                }
                // The broadcast repeats the null check because it sits outside the block above.
                if( inst != null && NConstantsCS.Chat.BROADCAST_HERO_GRADE <= inst.GetCardGrade() )
                {
					NChatManager.Broadcast_Chat( NBroadcastChatWay.Compose, NChatType.GainCard, response.resultCardInfo.card_index );
                }
            }

            if (matCardList != null)
            {
                foreach (ulong matCardSeq in matCardList)
                {
                    // Material cards are withdrawn from the troop dictionary by sequence number.
                    NCardTroopInven.sm_Instance.TroopDic.Withdraw(matCardSeq);
                }
            }

            if (matItemList != null)
            {
                for (int i = 0; i < matItemList.Count; ++i)
                {
                    // Each entry removes exactly one unit, so a sequence listed twice removes two.
                    NItemInven.sm_Instance.RemoveItem(matItemList[i], 1);
                }
            }

            if (netUseMaterial != null)
            {
                for (int i = 0, iMax = netUseMaterial.Count; i < iMax; ++i)
                {
                    // Rebirth items are removed by their UseCount, cast to int.
                    NItemInven.sm_Instance.RemoveItem(netUseMaterial[i].ItemSeq, (int)netUseMaterial[i].UseCount);
                }
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

            if (NHeroSpecialComposeManager.sm_Instance)
            {
                NHeroSpecialComposeManager.sm_Instance.StartDirection();
            }
        });

        yield return null;
    }

    public IEnumerator Process_CardPromoteUpdate()
    {
        WebPacket.CardPromoteUpdate kSender = new WebPacket.CardPromoteUpdate();

        // No request fields are set, and the callback does nothing, so the response changes no
        // client state.
        kSender.Send(() =>
        {
        });

        yield return null;
    }

    /// <summary>
    /// Overridable. The server sets a random card level and charges jewels. The callback updates
    /// Ruby, runs the level presentation on the hero manager, and triggers a PartnerIn emotion from
    /// the affected hero toward every other hero on the field.
    /// </summary>
    public virtual IEnumerator Process_CardRandLevel(string cardGuid)
    {
        WebPacket.CardRandLevel kSender = new WebPacket.CardRandLevel();

        kSender.SendPacket.card_seq = Convert.ToUInt64(cardGuid);

        kSender.Send(() =>
        {
            WebPacket.CardRandLevel.Response response = kSender.RecvPacket;


            // after_jewel is stored as the absolute Ruby balance.
            NUserInstance.sm_Instance.Ruby = response.after_jewel;

            NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);

            if (inst != null)
            {
                if (NRtHeroManager.sm_RtInstance != null)
                {
                    // The coroutine is started on the hero manager, so it runs on that object
                    // rather than on the session, using after_exp from the response.
                    NRtHeroManager.sm_RtInstance.StartCoroutine(NRtHeroManager.sm_RtInstance.RandomLevelPresent(inst, (int)response.after_exp));
                }
            }

            if (NPanelTopMenu.sm_Instance)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
            }

// 감정컨텐츠 확장 추가. 카드 레벨업 감정
			if( NCardEmotionManager.sm_Instance != null && NHeroManager.sm_Instance != null )
			{
				// m_PlayerList is read directly and may hold null slots, which both loops below
				// skip.
				NPlayer[] ArrayAllPlayer = NHeroManager.sm_Instance.m_PlayerList;

				if( ArrayAllPlayer != null )
				{
					NPlayer TargetPlayer = null;

					for( int i = 0; i < ArrayAllPlayer.Length; ++i )
					{
						// The first player whose card matches the numeric form of cardGuid is the
						// target. If none matches, no emotion plays at all.
						if( ArrayAllPlayer[ i ] != null && ArrayAllPlayer[ i ].CardInst != null && ArrayAllPlayer[ i ].CardInst.Card_Seq == Convert.ToUInt64( cardGuid ) )
						{
							TargetPlayer = ArrayAllPlayer[ i ];
							break;
						}
					}

					// 강화한 타겟 영웅 감정 출력
					if( TargetPlayer != null )
					{
						// Collects every other non-null player that has a card; these are the
						// partners the emotion is aimed at.
						List< NPlayer >	ListTargetTemp = new List< NPlayer >();

						for( int i = 0; i < ArrayAllPlayer.Length; ++i )
						{
							NPlayer Player = ArrayAllPlayer[ i ];

							if( Player != null && Player.CardInst != null && Player != TargetPlayer )
							{
								ListTargetTemp.Add( Player );
							}
						}

						// The field player emotes only when at least one partner exists, and its
						// emotion is cleared first so the new one replaces it.
						if( ListTargetTemp.Count > 0 && TargetPlayer != null )
						{
							TargetPlayer.ClearEmotion();
							NCardEmotionManager.sm_Instance.FeelEmotion( TargetPlayer, NEmotion.PartnerIn, true, ListTargetTemp.ToArray(), true );
						}

						// 영웅 상세보기에서 견식진행시 newPlayer는 NPlayer 객체가 아니기 때문에 처리해준다.
						if( NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.PlayerDetail != null )
						{
							// The detail-view player is handled separately and runs even when the
							// partner list is empty, receiving an empty array then.
							NRtHeroManager.sm_RtInstance.PlayerDetail.ClearEmotion();
							NCardEmotionManager.sm_Instance.FeelEmotion( NRtHeroManager.sm_RtInstance.PlayerDetail, NEmotion.PartnerIn, true, ListTargetTemp.ToArray(), true );
						}
					}
				}
			}
        });

        yield return null;
    }

    /// <summary>
    /// Requests the card library with start index and count both 0. A non-null card list fully
    /// replaces ExistedCardData, keyed by card_index. The books and collection GUIs refresh whether
    /// or not a list came back.
    /// </summary>
    public IEnumerator Process_ExistedCardList()
    {
        WebPacket.CardLibrary kSender = new WebPacket.CardLibrary();

        kSender.SendPacket.start_index = Convert.ToUInt32(0);
        kSender.SendPacket.request_count = Convert.ToUInt32(0);

        kSender.Send(() =>
        {
            WebPacket.CardLibrary.Response response = kSender.RecvPacket;

            if (response.card_list != null)
            {
                if (NUserInstance.sm_Instance != null)
                {
                    if (NUserInstance.sm_Instance)
                    {
                        // Cleared first so the data is rebuilt entirely from the response rather
                        // than merged with earlier entries.
                        NUserInstance.sm_Instance.ExistedCardData.Clear();

                        foreach (NCardLIbraryInfo item in response.card_list)
                        {
                            NUserInstance.sm_Instance.ExistedCardData.Add(Convert.ToUInt32(item.card_index), item);
                        }
                    }
                }
            }

            if (NGameBooksRootGui.sm_Instance)
            {
                NGameBooksRootGui.sm_Instance.UpdateGuiBySession();
            }

            if (NCollectionDlg.sm_Instance != null)
            {
                NCollectionDlg.sm_Instance.UpdateGui(true);
            }
        });

        yield return null;
    }

    /// <summary>
    /// cardLock 0 means unlock and any other value means lock; for example, 2 locks the card. The
    /// local flag changes only when ret_code is SUCCESS.
    /// </summary>
    public IEnumerator Process_CardLockOrUnLock(string cardGuid, byte cardLock)
    {
        WebPacket.CardLockOrUnLock kSender = new WebPacket.CardLockOrUnLock();

        kSender.SendPacket.CardSeq = Convert.ToUInt64(cardGuid);
        kSender.SendPacket.IsLock = cardLock == 0 ? false : true;

        kSender.Send(() =>
        {
            WebPacket.CardLockOrUnLock.Response response = kSender.RecvPacket;

            if (response.ret_code == WebResultCode.SUCCESS)
            {
                NCardInstance inst = null;

                if (NCardTroopInven.sm_Instance != null)
                {
                    inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);

                    if (inst != null)
                    {
                        inst.IsLock = (cardLock == 0 ? false : true);
                    }
                }

                // The hero screen is notified only when the card was found locally.
                if (NSceneHeroRootGui.sm_Instance != null && inst != null)
                {
                    NSceneHeroRootGui.sm_Instance.HeroLock(true, inst);
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// On ret_code 0, the card is removed from every troop slot it could occupy, rejoined to the
    /// troop dictionary and unlocked, and open deck and detail GUIs are refreshed.
    /// unLockForContents true keeps the hero scene from being switched to Deck mode.
    /// </summary>
    public IEnumerator Process_UnLockForUse(string cardGuid, bool unLockForContents = false)
    {
        WebPacket.CardUnLockForUse kSender = new WebPacket.CardUnLockForUse();

        kSender.SendPacket.CardSeq = Convert.ToUInt64(cardGuid);

        kSender.Send(() =>
        {
            WebPacket.CardUnLockForUse.Response response = kSender.RecvPacket;

            if (response.ret_code == 0)
            {
                NCardInstance inst = null;

                if (NCardTroopInven.sm_Instance != null)
                {
                    inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(cardGuid);

                    if (inst != null)
                    {
                        // The loop covers every integer from TroopsNo_1 to TroopsNo_4 inclusive.
                        // For base troops the card is withdrawn from the dictionary and its troop
                        // info is cleared.
                        for (int i = (int)NTroopsNo.TroopsNo_1; i <= (int)NTroopsNo.TroopsNo_4; i++)
                        {
                            NCardTroopInven.sm_Instance.TroopDic.Withdraw(inst, (NTroopsNo)i);
                            inst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Base, (NTroopsNo)i);
                        }

                        // PvP, raid, death temple and road trial use only slot 1 and invade uses
                        // slots 1 to 4, so only those entries are cleared.
                        inst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Pvp, NTroopsNo.TroopsNo_1);

                        inst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Raid, NTroopsNo.TroopsNo_1);

                        for (int i = (int)NTroopsNo.TroopsNo_1; i <= (int)NTroopsNo.TroopsNo_4; i++)
                        {
                            inst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_Invade, (NTroopsNo)i);
                        }

                        inst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_DeathTemple, NTroopsNo.TroopsNo_1);
                        inst.BaseInfo.RemoveCardTroopInfo(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);

                        // TroopJoin runs after all troop info is cleared, so the card rejoins with
                        // no troop assignments.
                        NCardTroopInven.sm_Instance.TroopDic.TroopJoin(inst);

                        inst.IsLock = false;

                        if (NHeroDeckInvenGui.sm_Instance)
                        {
                            NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInven(inst);
                        }

                        if (NSpecialComposeUseMaterialGui.sm_Instance != null)
                        {
                            NSpecialComposeUseMaterialGui.sm_Instance.UpdateGui();
                        }

                        if (NHeroDeckInfoGui.sm_Instance)
                        {
                            NHeroDeckInfoGui.sm_Instance.UpdateTroop();
                        }

                        if (NHeroDetailInfoGui.sm_Instance)
                        {
                            NPlayer player = null;

                            if (NRtHeroManager.sm_RtInstance != null)
                            {
                                player = NRtHeroManager.sm_RtInstance.PlayerDetail;
                            }

                            // PlayerDetail is rebuilt for the card when available, and Init is
                            // still called with a null player otherwise.
                            if (player != null)
                                player.BuildPlayerNoModel(inst);

                            NHeroDetailInfoGui.sm_Instance.Init(inst, player);
                        }

                        // 잠금이 풀렸을 때 Mode가 Deck이 아닌 상태라면 Deck으로 보낸다.
                        // 컨텐츠에서는 DeckMode가 아니므로 셋팅을 진행하지 않는다.
                        if (unLockForContents == false && NSceneHeroRootGui.sm_Instance != null)
                        {
                            NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck, true, false);
                        }

                        NNotice.OpenNotice(NUtil.Localize("Message_Transcend_StateClear_Suceess"));
                    }
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// Reports an event step as cleared and stores the returned event info. Rewards arrive by post,
    /// so the callback decides by event type whether to show the post notice and reload the post
    /// list, then refreshes the event dialog.
    /// </summary>
    public IEnumerator Process_GameEventClear(NEventType eventType, int eventNum, int clearStep)
    {
        WebPacket.EventClear kSender = new WebPacket.EventClear();

        kSender.SendPacket.eventType = eventType;
        kSender.SendPacket.eventNum = eventNum;
        kSender.SendPacket.clearStep = clearStep;

        kSender.Send(() =>
        {
            WebPacket.EventClear.Response response = kSender.RecvPacket;

            if (NEventInven.sm_Instance != null)
            {
                NEventInven.sm_Instance.SetEventInfo(response.netEventInfo);
            }

            // 우편 내역은 서버에서 처리된다 갱신해준다.
            bool receivePack = false;

            // The switch uses the event type from the response, not the eventType argument.
            switch (response.netEventInfo.eventType)
            {
                case NEventType.ExchangeObject:
                    {
                        // For exchange events, the post notice and reload happen only when the
                        // item count changed. For example, a stored count of 3 and UserData1 of 5
                        // trigger them, while equal counts do not. The count is stored afterwards
                        // in either case.
                        if (NEventInven.sm_Instance.EventItemCount != response.netEventInfo.UserData1)
                        {
                            receivePack = true;
                            NNotice.OpenNotice(NUtil.Localize("Message_Achievement_Send_Post"));
                        }

                        NEventInven.sm_Instance.EventItemCount = response.netEventInfo.UserData1;
                    }
                    break;
                // Login-time rewards always go to the post and also reset today's join time.
                case NEventType.LoginTimeReward:
                    {
                        receivePack = true;
                        NNotice.OpenNotice(NUtil.Localize("Message_Achievement_Send_Post"));
                        if (NEventInven.sm_Instance != null)
                        {
                            NEventInven.sm_Instance.InitTodayJoinTime();
                        }
                    }
                    break;
                case NEventType.None:
                    break;
                // Every other type except None is treated as having sent a reward to the post.
                default:
                    {
                        receivePack = true;
                        NNotice.OpenNotice(NUtil.Localize("Message_Achievement_Send_Post"));
                    }
                    break;
            }

            if (receivePack == true)
            {
                if (NPostInven.sm_Instance != null)
                {
                    // Passing true reloads the post list so the server-delivered rewards show up.
                    NPostInven.sm_Instance.Request_GetPostList(true);
                }
            }


            if (NEventDlg.sm_Instance != null)
            {
                NEventDlg.sm_Instance.UpdateGui();
            }
        });

        yield return null;
    }

    /// <summary>
    /// The dice roll sends no fields. The callback only stores the returned event info and
    /// refreshes the event dialog.
    /// </summary>
    public IEnumerator Process_EventThrowDice(NEventDiceGui eventDiceGui)
    {
        WebPacket.EventThrowDice kSender = new WebPacket.EventThrowDice();

        kSender.Send(() =>
        {
            WebPacket.EventThrowDice.Response response = kSender.RecvPacket;

            if (NEventInven.sm_Instance != null)
            {
                NEventInven.sm_Instance.SetEventInfo(response.netEventInfo);
            }

            if (NEventDlg.sm_Instance != null)
            {
                NEventDlg.sm_Instance.UpdateGui();
            }
        });

        yield return null;
    }
}
