/*
 * Sends shop, currency-exchange, skill-enhance and adventure-story requests as web packets and
 * applies each server response to the game's singleton inventories and open screens. Each
 * coroutine fills a WebPacket's SendPacket, calls Send with a success lambda (and for shop
 * purchases also a failure lambda), then yields once. All response handling happens inside those
 * lambdas, which read RecvPacket and write into NUserInstance, NShopInven, NItemInven,
 * NStageInstance and the current GUI singletons. Process_ShopRequestPurchaseID obtains a market
 * product id and passes it to NInAppBillingManager.PurchaseProduct, while Process_ShopPurchase
 * takes an optional NetPurchaseInfo and consumes it through NInAppBillingManager once the server
 * answers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// Buys one product and applies the server's result in a fixed order: consume the store
    /// purchase, overwrite balances, apply rewards, sync the limited-purchase counter and shop
    /// state, build the reward preview lists, broadcast to chat, show a scene-specific message,
    /// then refresh every open wealth and shop panel. bSerialSale is sent as Discount and also kept
    /// in NShopInven.m_TrySerialSale. The productInst null check at the start only guards the
    /// product id; later branches dereference productInst.ProductData without checking it.
    /// </summary>
    public virtual IEnumerator Process_ShopPurchase(NProductInstance productInst, bool bSerialSale, NetPurchaseInfo purchaseInfo = null, bool isScreenCover = true)
    {
        WebPacket.ShopPurchase sender = new WebPacket.ShopPurchase();
        // The screen cover defaults to on; callers pass false to send the request without it.
        sender.IsScreenCover = isScreenCover;

        // A null productInst sends product id 0, so the success handler looks the product up again
        // from the response's product_id where productInst is absent.
        if (productInst != null)
            sender.SendPacket.product_id = (uint)productInst.ProductData.m_ProductIndex;
        else
            sender.SendPacket.product_id = 0;

        // When purchase info is attached, both handlers call PurchaseConsume with it, and its
        // restore flag turns the result notice into a restore-result message box.
        sender.SendPacket.purchase = purchaseInfo;
        sender.SendPacket.Discount = bSerialSale;

        sender.Send(() =>
        {
            WebPacket.ShopPurchase.Response recvPacket = sender.RecvPacket;

            // On success the store purchase is consumed only when the shop inventory singleton
            // exists; the failure path below has no such requirement.
            if(NShopInven.sm_Instance != null && sender.SendPacket.purchase != null)
            {
                NInAppBillingManager.PurchaseConsume(
                    sender.SendPacket.purchase,
                    recvPacket.currency,
                    recvPacket.cash_price,
                    recvPacket.cash_price_kr);

                Debug.Log("PurchaseConsume");
            }

            // Balances are replaced with the server's after_* totals rather than adjusted locally,
            // so a stale client value is corrected: with local Gold 900 and after_gold 1200, Gold
            // becomes 1200.
            NUserInstance.sm_Instance.Gold = recvPacket.after_gold;
            NUserInstance.sm_Instance.Ruby = recvPacket.after_jewel;
            NUserInstance.sm_Instance.Honor = recvPacket.after_honor;
            NUserInstance.sm_Instance.Diamond = recvPacket.after_diamond;
            NUserInstance.sm_Instance.Scales = recvPacket.after_scales;
            NUserInstance.sm_Instance.Flag = recvPacket.after_flag;
            NUserInstance.sm_Instance.Mileage = recvPacket.after_mileage;
            NUserInstance.sm_Instance.SetAttendenceInfo(recvPacket.attendanceInfo);

            //보상 처리
            if (recvPacket.packages.Count > 0)
                NUserInstance.ApplyRewardDatas(recvPacket.packages.ToArray());

            //한정 품목 구매수 처리
            if (recvPacket.productInfo != null && NShopInven.sm_Instance != null)
            {
                // The limited-purchase count lives in the product's BaseInfo. An existing instance
                // gets the new info in place; otherwise a new instance is created and stored under
                // its product index.
                NProductInstance inst = NShopInven.sm_Instance.FindProductInst((int)recvPacket.productInfo.ProductId);
                if (inst != null)
                {
                    inst.BaseInfo = recvPacket.productInfo;
                }
                else
                {
                    NProductInstance newInst = new NProductInstance(recvPacket.productInfo);
                    // A product the local data tables cannot resolve has no ProductData and is not
                    // added, because the map is keyed by m_ProductIndex.
                    if(newInst.ProductData != null)
                        NShopInven.sm_Instance.ProductInstMap[newInst.ProductData.m_ProductIndex] = newInst;
                }
            }

            if(NEventInven.sm_Instance != null)
            {
                NEventInven.sm_Instance.SetEventInfo(recvPacket.eventInfo);
            }

            // The shop root refresh runs only when both the scene GUI and the shop inventory
            // exist, after the shop data is flagged dirty.
            if (NSceneShopRootGui.m_Instance != null && NShopInven.sm_Instance != null)
            {
                NShopInven.sm_Instance.DirtyInfoFlag = true;
                NSceneShopRootGui.m_Instance.UpdateSceneShopRootGui();
            }

            if (NShopInven.sm_Instance != null)
            {
                // ClearDummy runs before the attempted product and reward lists are recorded, and
                // the loop below then adds preview instances to m_TryShopCards and m_TryShopItems.
                NShopInven.sm_Instance.ClearDummy();
                NShopInven.sm_Instance.m_TryShopProductInst = productInst;
                NShopInven.sm_Instance.m_TrySerialSale = bSerialSale;
            }

            // Reward previews: CardInven rewards become card instances and ItemInven rewards
            // become item instances carrying the rewarded count. Other repositories, null entries
            // and indices missing from NDataManager are skipped.
            foreach( NetRewardData rewardData in recvPacket.packages)
            {
                if(rewardData == null) 
                    continue;

                Debug.LogFormat("NetRewardData :", rewardData.RewardReposit.ToString());

                switch(rewardData.RewardReposit)
                {
                    case NRewardReposit.CardInven:
                        NCardData shopcardData = null;
                        
                        if (NDataManager.sm_Instance != null)
                            shopcardData = NDataManager.sm_Instance.FindCardData(rewardData.RewardIndex); 
                        
                        if(shopcardData != null && NShopInven.sm_Instance != null)
                        {
                            NCardInstance cardInst = new NCardInstance(shopcardData);
                            NShopInven.sm_Instance.m_TryShopCards.Add(cardInst);
                        }
                        break;

                    case NRewardReposit.ItemInven:
                        NItemData itemData = null;

                        if (NDataManager.sm_Instance != null)
                            itemData = NDataManager.sm_Instance.FindItemData(rewardData.RewardIndex); 

                        if(itemData != null && NShopInven.sm_Instance != null)
                        {
                            NItemInstance itemInst = new NItemInstance(itemData);
                            // RewardCount is cast to int, so the preview shows the same quantity
                            // the server granted.
                            itemInst.m_ItemCount = (int)rewardData.RewardCount;
                            NShopInven.sm_Instance.m_TryShopItems.Add(itemInst);
                        }

                        break;
                }
            }

            //보상 있는 경우만 채팅 전송
            if (NShopInven.sm_Instance != null && recvPacket.packages.Count > 0)
            {
                // Cards take priority over items when choosing the broadcast form. One card and
                // three items gives Single, none and two items gives Multi, and rewards with
                // neither cards nor items keep None.
                NBroadcastChatWay way = NBroadcastChatWay.None;

                if (NShopInven.sm_Instance.m_TryShopCards.Count > 0)
                {
                    way = (NShopInven.sm_Instance.m_TryShopCards.Count == 1) ? NBroadcastChatWay.Single : NBroadcastChatWay.Multi;
                }
                else if (NShopInven.sm_Instance.m_TryShopItems.Count > 0)
                {
                    way = (NShopInven.sm_Instance.m_TryShopItems.Count == 1) ? NBroadcastChatWay.Single : NBroadcastChatWay.Multi;
                }
                NChatManager.Broadcast_Chat(way, recvPacket.packages.ToArray());
            }

            if (NManagerBase.sm_BaseInstance != null)
                NManagerBase.sm_BaseInstance.IsChatNoticeView = false;

            Debug.LogFormat("CurrentStage : ", sm_Session.CurrentStage.ToString());
            // The result message depends on the scene the purchase was made from; stages other
            // than the listed ones show no message.
            switch (sm_Session.CurrentStage)
            {
                case NSceneStage.SceneStage_Lobby:
                    // In the lobby the product is found from the response's product_id rather than
                    // from productInst.
                    NProductData productData = NDataManager.sm_Instance.FindProductData((int)recvPacket.product_id);
                    if (productData != null)
                    {
                        string strMsg = string.Format(NUtil.Localize("Message_Shop_Send_Post"), productData.GetProductNameNS());

                        Debug.Log(strMsg);
                        // A restore shows the restore-success text and the product message
                        // together in an OK box instead of a transient notice.
                        if (sender.SendPacket.purchase != null && sender.SendPacket.purchase.restore)
                        {
                            string strResult = string.Format("{0}\n\n{1}", NUtil.Localize("SystemMSG_ResotrePurchase_Success"), strMsg);

                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), strResult, null, string.Empty);
                        }
                        else
                        {
                            // Product index 80102 uses the purchase-complete text with
                            // productInst's name instead of the mail message.
                            if (productInst != null && productInst.ProductData.m_ProductIndex == 80102)
                            {
                                NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Shop_Purchase_Complete"), productInst.ProductData.GetProductNameNS()));
                            }
                            else
                            {
                                NNotice.OpenNotice(strMsg);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Not Found ProductData");
                    }

                    // The lobby updates the restricted purchase count even when the product data
                    // was not found.
                    NShopInven.sm_Instance.UpdateRestrictCount((int)recvPacket.product_id);
                    break;

                case NSceneStage.SceneStage_Shop:
                case NSceneStage.SceneStage_Guild:
                case NSceneStage.SceneStage_ShopPackage:
                    // With a known product, achievement products show the purchase-complete text,
                    // daily products a daily-specific message, and all other pages the mail
                    // message. The restricted count is then updated by productInst's own index.
                    if (productInst != null)
                    {
                        // 업적 상품
                        if (productInst.ProductData.m_ShopPage == NShopPage.ShopPage_Achievement)
                        {
                            NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Shop_Purchase_Complete"), productInst.ProductData.GetProductNameNS()));
                            Debug.Log(string.Format(NUtil.Localize("Message_Shop_Purchase_Complete"), productInst.ProductData.GetProductNameNS()));
                        }
                        else if (productInst.ProductData.m_ShopPage == NShopPage.ShopPage_Daily)
                        {
                            // resp stays 0 when the product has no rewards or its first reward is
                            // null; otherwise it is that reward's minimum count.
                            int resp = 0;
                            NRewardData.NRewardBase rewardBase = null;
                            if (productInst.ProductData.m_RewardData != null && productInst.ProductData.m_RewardData.m_Rewards != null && productInst.ProductData.m_RewardData.m_Rewards.Count > 0)
                            {
                                rewardBase = productInst.ProductData.m_RewardData.m_Rewards[0];
                                if (rewardBase != null)
                                    resp = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
                            }

                            // Only product indices 80111 and 80121 format the daily text with
                            // resp; other daily products fall back to the product name.
                            if (productInst.ProductData.m_ProductIndex == 80111 || productInst.ProductData.m_ProductIndex == 80121)
                            {
                                NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Shop_Purchase_Complete_Daily"), resp));
                            }
                            else
                            {
                                NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Shop_Purchase_Complete"), productInst.ProductData.GetProductNameNS()));
                            }
                        }
                        else
                        {
                            NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Shop_Send_Post"), productInst.ProductData.GetProductNameNS()));
                            Debug.Log(string.Format(NUtil.Localize("Message_Shop_Send_Post"), productInst.ProductData.GetProductNameNS()));
                        }
                        NShopInven.sm_Instance.UpdateRestrictCount(productInst.ProductData.m_ProductIndex);
                    }
                    else
                    {
                        // Without productInst, the same page rules pick the message from the
                        // response's product data. Here restores are also wrapped in an OK box,
                        // and the restricted count is updated only when the product is found.
                        NProductData productData2 = NDataManager.sm_Instance.FindProductData((int)recvPacket.product_id);
                        if (productData2 != null)
                        {
                            string strMsg = string.Empty;

                            if (productData2.m_ShopPage == NShopPage.ShopPage_Achievement)
                            {
                                strMsg = string.Format(NUtil.Localize("Message_Shop_Purchase_Complete"), productData2.GetProductNameNS());
                            }
                            else if (productData2.m_ShopPage == NShopPage.ShopPage_Daily)
                            {
                                int resp = 0;
                                NRewardData.NRewardBase rewardBase = null;
                                if (productData2.m_RewardData != null && productData2.m_RewardData.m_Rewards != null && productData2.m_RewardData.m_Rewards.Count > 0)
                                {
                                    rewardBase = productData2.m_RewardData.m_Rewards[0];
                                    if (rewardBase != null)
                                        resp = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
                                }

                                if (productData2.m_ProductIndex == 80111 || productData2.m_ProductIndex == 80121)
                                {
                                    strMsg = string.Format(NUtil.Localize("Message_Shop_Purchase_Complete_Daily"), resp);
                                }
                                else
                                {
                                    strMsg = string.Format(NUtil.Localize("Message_Shop_Purchase_Complete"), productData2.GetProductNameNS());
                                }
                            }
                            else
                            {
                                strMsg = string.Format(NUtil.Localize("Message_Shop_Send_Post"), productData2.GetProductNameNS());
                                Debug.Log(strMsg);
                            }

                            if (sender.SendPacket.purchase != null && sender.SendPacket.purchase.restore)
                            {
                                string strResult = string.Format("{0}\n\n{1}", NUtil.Localize("SystemMSG_ResotrePurchase_Success"), strMsg);

                                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), strResult, null, string.Empty);
                            }
                            else
                            {
                                NNotice.OpenNotice(strMsg);
                            }
                            NShopInven.sm_Instance.UpdateRestrictCount((int)recvPacket.product_id);
                        }
                        else
                        {
                            Debug.Log("Not Found ProductData");
                        }
                    }
                    // The mail list is re-requested in all three shop-type scenes, whichever
                    // message branch ran.
                    if (NPostInven.sm_Instance != null)
                        NPostInven.sm_Instance.Request_GetPostList(true);
                    break;

                case NSceneStage.SceneStage_SummonShop:
                case NSceneStage.SceneStage_Lottery:
                case NSceneStage.SceneStage_LotteryCard_10:
                    // Mileage products only show the mail message; any other purchase in these
                    // scenes hands off to NShopInven's lottery presentation in its Shop form.
                    if (productInst != null && productInst.IsMileageProduct())
                    {
                        NNotice.OpenNotice(string.Format(NUtil.Localize("Message_Shop_Send_Post"), productInst.ProductData.GetProductNameNS()));
                    }
                    else
                    {
                        if(NShopInven.sm_Instance != null)
                            NShopInven.sm_Instance.TryLotteryPresent(NShopInven.InLotteryForm.Shop);                        
                    }
                    break;
            }

            // These shared panels refresh after the scene switch for every stage, so balances
            // shown anywhere reflect the after_* values set above.
            if (NPanelTopMenu.sm_Instance != null)
            {
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
                NPanelTopMenu.sm_Instance.UpdateWealtInfo();
            }

            if (NWealthChargeMsgBoxGui.sm_Instance != null)
                NWealthChargeMsgBoxGui.sm_Instance.CallBack();

            // A purchase closes the mileage exchange dialog if it is open.
            if (NPanelShopMileageChangeDlg.sm_Instance != null)
                NPanelShopMileageChangeDlg.sm_Instance.OnClick_Close();

            if (NSceneSummonShopRootGui.m_Instance != null)
                NSceneSummonShopRootGui.m_Instance.UpdateMileage();

            if (NSceneShopPackageRootGui.sm_Instance != null)
                NSceneShopPackageRootGui.sm_Instance.UpdatePage();

            // 루비 7일 패키지 주간 패키지 유저 정보 갱신
            if (NPackage7DayDlg.sm_Instance != null)
                NPackage7DayDlg.sm_Instance.UpdateGui();

            // 루비상점 페이지에 월정액 패키지 갱신
            if (NPackageDlg.sm_Instance)
                NPackageDlg.sm_Instance.UpdateGui();

            // 이벤트 페이지 주간 주말 패키지
            if (NEventDlg.sm_Instance)
                NEventDlg.sm_Instance.UpdateGui();
        },
        RecvFailHandler: () =>
        {
            // On failure only the consume-product and overlap-receipt codes are handled: the
            // attached purchase is still consumed, and for a restore the user is told the reward
            // was already sent. Every other code reaches return without action.
            WebPacket.ShopPurchase.Response recvPacket = sender.RecvPacket;

            if (recvPacket.ret_code != WebResultCode.NONE)
            {
                switch (recvPacket.ret_code)
                {
                    case WebResultCode.ERROR_SHOP_CONSUME_PRODUCT:
                    case WebResultCode.ERROR_SHOP_OVERLAP_RECEIPT:
                        if (sender.SendPacket.purchase != null)
                        {
                            NInAppBillingManager.PurchaseConsume(
                              sender.SendPacket.purchase,
                              recvPacket.currency,
                              recvPacket.cash_price,
                              recvPacket.cash_price_kr);

                            if (sender.SendPacket.purchase.restore)
                            {
                                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("SystemMSG_ResotrePurchase_Already_Post"), null, string.Empty);
                            }
                        }
                        break;
                }
            }

            return;
        });

        // The coroutine yields once after Send returns; the purchase result is applied in the
        // callbacks, not here.
        yield return null;
    }

    /// <summary>
    /// Asks the server for the market-side product id for productIndex and starts the platform
    /// store purchase with it. The request carries market, platform, user type, country and
    /// language, and is sent without the screen cover.
    /// </summary>
    public virtual IEnumerator Process_ShopRequestPurchaseID(int productIndex)
    {
        WebPacket.ShopRequestPurchaseID sender = new WebPacket.ShopRequestPurchaseID();
        sender.IsScreenCover = false;
        sender.SendPacket.product_id = (uint)productIndex;
        sender.SendPacket.purchase = new NetPurchaseInfo();
        sender.SendPacket.purchase.market = NApplication.GetMarketType();
        sender.SendPacket.purchase.platform = NPlatformLoginManager.PlatformType;
        // m_UserType is cast straight to UserTypeCode, so the two must share numeric values.
        sender.SendPacket.purchase.usertype = (UserTypeCode)NUserInstance.sm_Instance.m_UserType;
        sender.SendPacket.purchase.country = NApplication.GetCountryCode();
        sender.SendPacket.purchase.language = NApplication.GetLanguageCode();

        sender.Send(() =>
        {
            WebPacket.ShopRequestPurchaseID.Response recvPacket = sender.RecvPacket;

            Debug.LogFormat("MaketProductID={0}", recvPacket.market_productid);

            // The server's purchase sequence number is passed as a string alongside the market
            // product id.
            NInAppBillingManager.PurchaseProduct(recvPacket.market_productid, recvPacket.purchase_seq.ToString());
        });

        yield return null;
    }

    /// <summary>
    /// Fetches the cash product list for the current platform's market code and stores it on the
    /// shop inventory, replacing the previous list. The response is dropped if NShopInven is
    /// absent.
    /// </summary>
    public IEnumerator Process_CashProductList()
    {
        byte marketCode = 0;
        // iPhone gives code 11; Android and the Windows editor or player both give 12; any other
        // platform gives 3.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            marketCode = 11;
        else if (Application.platform == RuntimePlatform.Android)
            marketCode = 12;
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            marketCode = 12;
        else
            marketCode = 3;

        WebPacket.CashProductList sender = new WebPacket.CashProductList();
        sender.SendPacket.market_code = marketCode;

        sender.Send(() =>
        {
            WebPacket.CashProductList.Response recvPacket = sender.RecvPacket;

            if (NShopInven.sm_Instance != null)
                NShopInven.sm_Instance.NetCashProductInfoList = recvPacket.cash_product_list;
        });

        yield return null;
    }



    /// <summary>
    /// Spends use_ruby rubies for gold. On success Gold and Ruby take the server's totals and the
    /// top menu refreshes before method runs, so the callback already sees the new balances.
    /// </summary>
    public IEnumerator Process_ExchangeGold(uint use_ruby, NEventDelegate method)
    {


        WebPacket.ExchangeGold sender = new WebPacket.ExchangeGold();
        sender.SendPacket.spendRubyNum = use_ruby;

        sender.Send(() =>
        {
            WebPacket.ExchangeGold.Response recvPacket = sender.RecvPacket;

            if (NUserInstance.sm_Instance != null)
            {
                NUserInstance.sm_Instance.Gold = recvPacket.userGold;
                NUserInstance.sm_Instance.Ruby = recvPacket.userRuby;
            }

            if (NPanelTopMenu.sm_Instance != null)
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

            if (method != null)
                method.Execute();

        });

        yield return null;
    }

    /// <summary>
    /// Enhances skill skillidx on the card whose guid is in m_SelectCardGuid, consuming
    /// useMaterials and optionally the devil crystal equipped on that card. On success it syncs
    /// gold, deducts materials, and updates the skill level on both the enhance screen and the
    /// troop copy of the card.
    /// </summary>
    public IEnumerator Process_SkillEnhance(int skillidx, bool bDevilCrystal, List<NetUseMaterial> useMaterials)
    {
        NItemInstance devilCrystalItemInst = null; 

        if(bDevilCrystal)
        {
            // The crystal is the DevilCrystal equipped on the selected card; if none is found,
            // devil_item_seq stays 0 even though bDevilCrystal was true.
            devilCrystalItemInst = NItemInven.sm_Instance.FindItemByEquipType(m_SelectCardGuid, NItemType.DevilCrystal);
        }       

        WebPacket.SkillEnhance sender = new WebPacket.SkillEnhance();
        sender.SendPacket.base_card_seq = NEncoder.StrToULong(m_SelectCardGuid);
        sender.SendPacket.base_skill_index = (uint)skillidx;

        sender.SendPacket.devil_item_seq = 0;

        if(devilCrystalItemInst != null)
            sender.SendPacket.devil_item_seq = devilCrystalItemInst.ItemSeq;

        // The same list reference is captured by the success handler for deducting counts, so the
        // caller should not modify it before the response arrives.
        sender.SendPacket.use_material = useMaterials;

        sender.Send(() =>
        {
            WebPacket.SkillEnhance.Response recvPacket = sender.RecvPacket;


            NUserInstance.sm_Instance.Gold = recvPacket.after_gold;

            // Materials are deducted locally by UseCount. A stack of 5 using 3 keeps 2, while
            // using 5 reaches 0 and the item is removed; unknown sequence numbers are ignored.
            foreach(NetUseMaterial item in useMaterials)
            {
                if (item == null)
                    continue;

                NItemInstance itemInst = NItemInven.sm_Instance.FindItemInst(item.ItemSeq);
                if(itemInst != null)
                {
                    itemInst.m_ItemCount -= (int)item.UseCount;

                    if(itemInst.m_ItemCount <= 0)
                    {
                        NItemInven.sm_Instance.RemoveItem(itemInst);
                    }
                }
            }

            if (NPanelTopMenu.sm_Instance)
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

            // Skill and card updates happen only while the enhance screen is open with a selected
            // skill; otherwise only gold and materials are synced.
            if (NSceneSkillEnhanceRootGui.sm_Instance)
            {
                NSkillInstance skillInst = null;
                if (NSceneSkillEnhanceRootGui.sm_Instance.m_SelectSkill != null && NSceneSkillEnhanceRootGui.sm_Instance.m_SelectSkill.SkillInst != null)
                    skillInst = NSceneSkillEnhanceRootGui.sm_Instance.m_SelectSkill.SkillInst;

                if (skillInst != null)
                {
                    // Convert.ToByte throws OverflowException if the server's level exceeds 255.
                    skillInst.m_SkillLevel = Convert.ToByte(recvPacket.after_skill_level );
                    NSceneSkillEnhanceRootGui.sm_Instance.m_SelectSkill.SkillInst = skillInst;
                    NSceneSkillEnhanceRootGui.sm_Instance.UpdateSkillDesc(skillInst);

                    // The troop copy of the card is updated in both BaseInfo and its skill
                    // instance, so it matches the enhance screen without a reload.
                    if(NCardTroopInven.sm_Instance != null && NSceneSkillEnhanceRootGui.sm_Instance.m_Player != null && NSceneSkillEnhanceRootGui.sm_Instance.m_Player.CardInst != null)
                    {
                        NCardInstance playerCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSceneSkillEnhanceRootGui.sm_Instance.m_Player.CardInst.Card_Seq);
                        if (playerCardInst != null)
                        {
                            playerCardInst.BaseInfo.SetSkillLevel(skillInst.m_SkillData.m_SkillIndex, (int)skillInst.m_SkillLevel);
                            NSkillInstance playerSkillInst = playerCardInst.GetSkillInst(skillInst.m_SkillData);
                            if(playerSkillInst != null)
                                playerSkillInst.m_SkillLevel = skillInst.m_SkillLevel;
                        }
                    }

                    // For devil skills the equipped devil item's enhance point is set to the
                    // server value at its current grade; the item is located by the sequence
                    // returned in the response.
                    if (skillInst.m_SkillType == NSKillInstType.Skill_Devil && NItemInven.sm_Instance)
                    {
                        NItemInstance devilItem = NItemInven.sm_Instance.FindItemByEquipSeq(m_SelectCardGuid, recvPacket.devil_item_seq);
                        if(devilItem != null)
                        {
                            devilItem.SetEnchancePoint(devilItem.GetItemGrade(), (int)recvPacket.after_enhance_point);
                        }
                    }

                    NNotice.OpenNotice(string.Format("{0} {1}", skillInst.m_SkillData.GetSkillName(), NUtil.Localize("Skill_Enhance_Success")));
                }
            }
        });

        yield return null;
    }

    /// <summary>
    /// Requests story info for one chapter and difficulty and merges it into the story inventory
    /// with AddStoryInfoDirty. If the chapter-change present overlay is covering the screen, it is
    /// notified afterwards.
    /// </summary>
    public IEnumerator Process_AdventureStoryInfo(int nChapter, NLevelOfDifficulty difficulty)
    {
        WebPacket.AdventureStoryInfo sender = new WebPacket.AdventureStoryInfo();
        sender.SendPacket.chapterIdx = (uint)nChapter;
        sender.SendPacket.difficulty = difficulty;

        sender.Send(() =>
        {
            WebPacket.AdventureStoryInfo.Response recvPacket = sender.RecvPacket;
            if (recvPacket.info != null && NStoryInven.sm_Instance != null)
                NStoryInven.sm_Instance.AddStoryInfoDirty(recvPacket.info);
            if (NSceneStoryRootGui.sm_Instance != null && NSceneStoryRootGui.sm_Instance.m_WorldChapterChangePresentGu.Covering)
                NSceneStoryRootGui.sm_Instance.OnNotify_ChapterChangePresent(true, false);
        });

        yield return null;
    }

    /// <summary>
    /// Makes no request: it selects the user's last story chapter on the story screen when both
    /// singletons exist, then yields once.
    /// </summary>
    public IEnumerator Process_GetStorySaveData()
    {
        if (NSceneStoryRootGui.sm_Instance != null && NUserInstance.sm_Instance != null)
            NSceneStoryRootGui.sm_Instance.SelectChapterToggle(NUserInstance.sm_Instance.LastStoryChapter);

        yield return null;
    }

    /// <summary>
    /// Starts the story stage held in NStageInstance.TryGameData with the selected troop, sending
    /// consecutivelyPlay as 0. The response's game key and check value are stored back on the same
    /// TryGameData for use later in the stage.
    /// </summary>
    public IEnumerator Process_StoryStart()
    {
        WebPacket.AdventureStoryStart sender = new WebPacket.AdventureStoryStart();
        sender.SendPacket.stage_index = NUtil.IntToUint(NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex);
        sender.SendPacket.select_troops_no = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;
        sender.SendPacket.consecutivelyPlay = 0;

        sender.Send(() =>
        {
            WebPacket.AdventureStoryStart.Response recvPacket = sender.RecvPacket;

            NStageInstance.sm_Instance.TryGameData.m_GameKey = recvPacket.game_key;
            NStageInstance.sm_Instance.TryGameData.m_HackCheck = recvPacket.check;
            // Crystal is overwritten with the server's remaining count after the start cost.
            NUserInstance.sm_Instance.Crystal = (uint)recvPacket.CrystalCount;
            // When CheckWealthBalance for Crystal with 9 returns true, the stamina update time is
            // restamped as local now shifted by m_ServerOffsetTime.
            if (NUserInstance.CheckWealthBalance(WealthType.Crystal, 9))
                NUserInstance.sm_Instance.BaseInfo.stamina_update_time = DateTime.Now + sm_Session.m_ServerOffsetTime;

            if (NPanelTopMenu.sm_Instance)
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

            // Drop flags are cleared and the new drop rewards recorded before
            // OnProcess_StoryStart, so the start step sees this run's drop info.
            NStageInstance.sm_Instance.TryGameData.ClearDropFlag();
            NStageInstance.sm_Instance.UpdateDropRewardInfo(NStageInstance.NDropRewardType.Drop, recvPacket.drop_reward_info);
            NStageInstance.sm_Instance.OnProcess_StoryStart();
        });

        yield return null;
    }
}
