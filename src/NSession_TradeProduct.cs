/*
 * Coroutine handlers for item trading and item upgrades, each of which fills a WebPacket request
 * from its arguments, calls Send with a callback, and yields null once. The callback reads
 * sender.RecvPacket and copies the server's answer into client singletons: NUserInstance for gold,
 * ruby and limits, NItemInven for owned items, and NItemTradeInven for the player's own listings
 * (m_MyItemTradeMap) and market results (m_ItemTradeProductMap). It then refreshes whichever GUI
 * singletons are present. Trade listings move between the item inventory and m_MyItemTradeMap,
 * keyed by the server's product sequence as a decimal string, which later handlers turn back into
 * a number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NSession : MonoBehaviour
{
    /// <summary>
    /// 아이템거래 아이템 등록
    /// </summary>
    public IEnumerator Process_TradeProductRegister(string itemGuid, int itemPrice, NTradeDayType tradeDay)
    {
        // Registers an item for sale. itemGuid must be a decimal string that fits a ulong, since
        // Convert.ToUInt64 throws FormatException or OverflowException otherwise. The price is
        // cast to uint, so it is expected to be zero or more.
        WebPacket.TradeProductRegister sender = new WebPacket.TradeProductRegister();
        sender.SendPacket.item_seq = Convert.ToUInt64(itemGuid);
        sender.SendPacket.product_price = (uint)(itemPrice);
        sender.SendPacket.sales_day = tradeDay;             // 기간
        sender.Send(delegate
        {
            // Gold is replaced by the server's after_gold instead of being computed locally, so
            // any fee the server charged shows up without client arithmetic.
            WebPacket.TradeProductRegister.Response recvPacket = sender.RecvPacket;
            NUserInstance.sm_Instance.Gold = recvPacket.after_gold;

            // The item is looked up before it is removed from the inventory further down, because
            // its data is copied into the new listing first.
            NItemInstance ItemFind = null;
            if (NItemInven.sm_Instance != null)
            {
                ItemFind = NItemInven.sm_Instance.FindItemInst(itemGuid);
            }

            // 거래 물품에 등록한 정보 생성
            NetTradeProductInfo tradeItemInfo = new NetTradeProductInfo();
            // The server's numeric product_seq is kept as a string. That string is the key that
            // cancel, reclaim and profit later pass back through Convert.ToUInt64.
            tradeItemInfo.ProductSeq = recvPacket.product_seq.ToString();
            tradeItemInfo.ProductPrice = (uint)itemPrice;
            tradeItemInfo.SalesCompleted = 0;

            // Expiry is worked out on the client from server time plus the chosen period. For
            // example, Day_3 at 10:00 server time gives 10:00 three days later. Any other
            // NTradeDayType value leaves ExpireDate at its default.
            DateTime expireTime = NSession.sm_Session.GetServerTimeNow();
            switch (tradeDay)
            {
                case (NTradeDayType.Day_1):
                    tradeItemInfo.ExpireDate = expireTime.AddDays(1.0f);
                    break;
                case (NTradeDayType.Day_3):
                    tradeItemInfo.ExpireDate = expireTime.AddDays(3.0f);
                    break;
                case (NTradeDayType.Day_7):
                    tradeItemInfo.ExpireDate = expireTime.AddDays(7.0f);
                    break;
                default:
                    break;
            }

            if (ItemFind != null)
            {
                // The listing carries a converted copy of the item's base info with one trade
                // subtracted from tradableCount, so 3 becomes 2. If the item was not found,
                // ItemInfo is left unset.
                tradeItemInfo.ItemInfo = ItemFind.BaseInfo.ToNetItemInfo();
                tradeItemInfo.ItemInfo.tradableCount = (byte)(tradeItemInfo.ItemInfo.tradableCount - 1);
            }

            if (NItemTradeInven.sm_Instance != null)
            {
                // The listing is added before the item leaves the inventory, so the trade GUI
                // refresh below sees it.
                NItemTradeInven.sm_Instance.AddMyItemTradeInfo(tradeItemInfo);
            }

            // 아이템 인벤에서 삭제
            if (NItemInven.sm_Instance != null)
            {
                NItemInven.sm_Instance.RemoveItem(ItemFind);
            }
            // 상단 UI 갱신
            if (NPanelTopMenu.sm_Instance)
                NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

            // The current selection is cleared before the own-listing view is rebuilt.
            if (NSceneItemTradeRootGui.sm_Instance != null)
            {
                NSceneItemTradeRootGui.sm_Instance.ResetSelectMyItemTradeInfo();
                NSceneItemTradeRootGui.sm_Instance.UpdateMyItemTradeInvenGuiBySession();
            }

            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemTrade_0003"));
            return;
        });

        // The coroutine resumes once on the next frame and then ends. Nothing here waits for the
        // Send callback.
        yield return null;
    }

    /// <summary>
    /// 아이템거래 개인 판매 물품 목록
    /// </summary>
    public IEnumerator Process_TradeProductMyList()
    {
        // Fetches the player's own listings. MyTradeDirtyFlag is false from the moment the request
        // goes out until its response is handled, and true afterwards.
        WebPacket.TradeProductMyList sender = new WebPacket.TradeProductMyList();
        NItemTradeInven.sm_Instance.MyTradeDirtyFlag = false;
        sender.Send(delegate
        {
            WebPacket.TradeProductMyList.Response recvPacket = sender.RecvPacket;
            NItemTradeInven.sm_Instance.MyTradeDirtyFlag = true;
            {
                if (NItemTradeInven.sm_Instance != null)
                {
                    // The map is cleared and rebuilt from the response, so listings the server no
                    // longer returns disappear. Null entries in productList are skipped.
                    NItemTradeInven.sm_Instance.m_MyItemTradeMap.Clear();
                    List<NetTradeProductInfo> TempList = recvPacket.productList;
                    foreach (NetTradeProductInfo itemInfo in TempList)
                    {
                        if (itemInfo != null)
                        {
                            NItemTradeInven.sm_Instance.AddMyItemTradeInfo(itemInfo);
                        }
                    }
                }
                if (NSceneItemTradeRootGui.sm_Instance != null)
                {
                    NSceneItemTradeRootGui.sm_Instance.UpdateMyItemTradeInvenGuiBySession();
                }
            }
            return;
        });

        yield return null;
    }

    /// <summary>
    /// Cancels one of the player's listings. ProductSeq must be the decimal string stored when the
    /// listing was added.
    /// </summary>
    public IEnumerator Process_TradeProductCancle(string ProductSeq)
    {
        WebPacket.TradeProductCancle sender = new WebPacket.TradeProductCancle();
        sender.SendPacket.product_seq = Convert.ToUInt64(ProductSeq);
        sender.Send(delegate
        {
            WebPacket.TradeProductCancle.Response recvPacket = sender.RecvPacket;
            {
                if (NItemTradeInven.sm_Instance != null)
                {
                    NetTradeProductInfo netInfo = null;
                    // The listing is read before RemoveMyItemTradeInfo, because removal drops the
                    // ItemInfo that is needed to rebuild the item.
                    NItemTradeInven.sm_Instance.FindMyItemTradeInfo(ProductSeq, out netInfo);

                    if (netInfo != null)
                    {
                        // The item is rebuilt from the ItemInfo held in the listing. For a listing
                        // created by the register handler, that includes the already decremented
                        // tradableCount.
                        NItemInstance item = new NItemInstance(NItemInfo.ConverToNItemInfo(netInfo.ItemInfo));

                        if (NItemInven.sm_Instance != null)
                        {
                            NItemInven.sm_Instance.AddItemInst(item);
                        }
                    }
                    // The listing is removed and the notice is shown even when no local listing
                    // matched ProductSeq.
                    NItemTradeInven.sm_Instance.RemoveMyItemTradeInfo(ProductSeq);
                }

                if (NSceneItemTradeRootGui.sm_Instance != null)
                {
                    NSceneItemTradeRootGui.sm_Instance.UpdateMyItemTradeInvenGuiBySession();
                }

                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemTrade_0008"));

                return;
            }
        });

        yield return null;
    }

    /// <summary>
    /// Loads a page of market listings. When min is 0, the request counts as a fresh query and
    /// clears earlier results. Any other min appends to them: min 0, max 20 replaces the map, then
    /// min 20, max 40 adds to it.
    /// </summary>
    public IEnumerator Process_TradeProductList(NItemTradeCategory itemTradeCategory, NItemGrade itemGrade, NTradeFilterType filterType,
                                                    NTradeFilterOrderType filterOrderType, int min, int max)
    {
        WebPacket.TradeProductList sender = new WebPacket.TradeProductList();
        sender.SendPacket.itemTradeCategory = itemTradeCategory;
        sender.SendPacket.itemGrade = itemGrade;
        sender.SendPacket.tradeFilterType = filterType;
        sender.SendPacket.tradeFilterOrderType = filterOrderType;
        sender.SendPacket.min = min;
        sender.SendPacket.max = max;
        // TradeProductDirtyFlag follows the same pattern as MyTradeDirtyFlag: false while this
        // request is outstanding, true once the response arrives.
        NItemTradeInven.sm_Instance.TradeProductDirtyFlag = false;
        sender.Send(delegate
        {
            WebPacket.TradeProductList.Response recvPacket = sender.RecvPacket;
            NItemTradeInven.sm_Instance.TradeProductDirtyFlag = true;
            {
                if (NItemTradeInven.sm_Instance != null)
                {
                    if (min == 0)
                    {
                        NItemTradeInven.sm_Instance.m_ItemTradeProductMap.Clear();
                    }
                    // m_ProductCount takes the server's count from the response, not the number of
                    // entries held locally.
                    NItemTradeInven.sm_Instance.m_ProductCount = (int)recvPacket.count;

                    List<NetTradeProductInfo> TempList = recvPacket.productList;
                    foreach (NetTradeProductInfo itemInfo in TempList)
                    {
                        if (itemInfo != null)
                        {
                            NItemTradeInven.sm_Instance.AddItemTradeProductInfo(itemInfo);
                        }
                    }
                    if (NSceneItemTradeRootGui.sm_Instance != null)
                    {
                        NSceneItemTradeRootGui.sm_Instance.UpdateItemProductListGuiBySession();
                    }
                }
            }
            return;
        });

        yield return null;
    }


    /// <summary>
    /// Searches the market by item index with the same paging rule as the list handler. Both write
    /// to m_ItemTradeProductMap and m_ProductCount, so a search with min 0 replaces list results
    /// and the other way round. This handler does not touch TradeProductDirtyFlag.
    /// </summary>
    public IEnumerator Process_TradeProductSearch(uint itemIndex, NTradeFilterType TradeFilterType, NTradeFilterOrderType TradeFilterOrderType, int min, int max)
    {
        WebPacket.TradeProductSearch sender = new WebPacket.TradeProductSearch();
        sender.SendPacket.ItemIndex = itemIndex;
        sender.SendPacket.TradeFilterType = TradeFilterType;
        sender.SendPacket.tradeFilterOrderType = TradeFilterOrderType;
        sender.SendPacket.min = min;
        sender.SendPacket.max = max;
        sender.Send(delegate
        {
            WebPacket.TradeProductSearch.Response recvPacket = sender.RecvPacket;
            if (NItemTradeInven.sm_Instance != null)
            {
                if (min == 0)
                {
                    NItemTradeInven.sm_Instance.m_ItemTradeProductMap.Clear();
                }
                NItemTradeInven.sm_Instance.m_ProductCount = (int)recvPacket.count;

                List<NetTradeProductInfo> TempList = recvPacket.productList;
                foreach (NetTradeProductInfo itemInfo in TempList)
                {
                    if (itemInfo != null)
                    {
                        NItemTradeInven.sm_Instance.AddItemTradeProductInfo(itemInfo);
                    }
                }

                if (NSceneItemTradeRootGui.sm_Instance != null)
                {
                    NSceneItemTradeRootGui.sm_Instance.UpdateItemProductListGuiBySession();
                }
            }
            return;
        });

        yield return null;
    }

    /// <summary>
    /// Takes back an expired listing. The client side matches cancelling: the item is rebuilt from
    /// the stored ItemInfo and put back in the inventory, the listing is removed, and the same
    /// message key is shown.
    /// </summary>
    public IEnumerator Process_TradeProductGetExpireProduct(string ProductSeq)
    {
        WebPacket.TradeProductGetExpireProduct sender = new WebPacket.TradeProductGetExpireProduct();
        sender.SendPacket.product_seq = Convert.ToUInt64(ProductSeq);
        sender.Send(delegate
        {
            WebPacket.TradeProductGetExpireProduct.Response recvPacket = sender.RecvPacket;
            {
                if (NItemTradeInven.sm_Instance != null)
                {
                    NetTradeProductInfo netInfo = null;
                    // As in cancel, the listing is read before it is removed so that its ItemInfo
                    // is still available.
                    NItemTradeInven.sm_Instance.FindMyItemTradeInfo(ProductSeq, out netInfo);

                    if (netInfo != null)
                    {
                        NItemInstance item = new NItemInstance(NItemInfo.ConverToNItemInfo(netInfo.ItemInfo));

                        if (NItemInven.sm_Instance != null)
                        {
                            NItemInven.sm_Instance.AddItemInst(item);
                        }
                    }
                    NItemTradeInven.sm_Instance.RemoveMyItemTradeInfo(ProductSeq);
                }

                if (NSceneItemTradeRootGui.sm_Instance != null)
                {
                    NSceneItemTradeRootGui.sm_Instance.UpdateMyItemTradeInvenGuiBySession();
                }
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemTrade_0008"));

                return;
            }
        });

        yield return null;
    }

    /// <summary>
    /// Buys a market listing. Gold comes from the server's after_gold, and the listing is dropped
    /// from the market map by its ProductSeq string.
    /// </summary>
    public IEnumerator Process_TradeProductBuy(string ProductSeq)
    {
        WebPacket.TradeProductBuy sender = new WebPacket.TradeProductBuy();
        sender.SendPacket.product_seq = Convert.ToUInt64(ProductSeq);
        sender.Send(delegate
        {
            WebPacket.TradeProductBuy.Response recvPacket = sender.RecvPacket;
            {
                int beforeMoney = (int)NUserInstance.sm_Instance.Gold;
                NUserInstance.sm_Instance.Gold = recvPacket.after_gold;

                if (NItemTradeInven.sm_Instance != null)
                {
                    NItemTradeInven.sm_Instance.RemoveItemTradeProductInfo(ProductSeq);
                }

                if (NPanelTopMenu.sm_Instance)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                if (NSceneItemTradeRootGui.sm_Instance != null)
                {
                    NSceneItemTradeRootGui.sm_Instance.UpdateItemProductListGuiBySession();
                }

                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_ItemTrade_0001"));
                return;
            }
        });

        yield return null;
    }

    //수익정산
    public IEnumerator Process_TradeProductProfit(string ProductSeq)
    {
        // Collects the proceeds of a sold listing. Unlike the other handlers, new gold is computed
        // locally as current gold plus the server's getGold.
        WebPacket.TradeProductProfit sender = new WebPacket.TradeProductProfit();
        sender.SendPacket.product_seq = Convert.ToUInt64(ProductSeq);
        sender.Send(delegate
        {
            WebPacket.TradeProductProfit.Response recvPacket = sender.RecvPacket;
            {
                uint beforeMoney = (uint)NUserInstance.sm_Instance.Gold;

                uint getGold = recvPacket.getGold;
                uint tax = recvPacket.tax;
                // getGold is the amount after tax, so the gross is rebuilt by adding the tax back.
                // For example, getGold 900 and tax 100 give a beforeTax of 1000.
                uint beforeTax = getGold + tax;
                // Gold is captured before the addition so the dialog can show the change. With
                // 5000 gold and getGold 900, it shows 5000 becoming 5900.
                uint beforeGold = (uint)NUserInstance.sm_Instance.Gold;
                NUserInstance.sm_Instance.Gold = NUserInstance.sm_Instance.Gold + getGold;

                uint afterGold = (uint)NUserInstance.sm_Instance.Gold;

                NetTradeProductInfo netInfo = null;
                // The settled listing is removed only if it exists locally. The gold update above
                // happens either way.
                NItemTradeInven.sm_Instance.FindMyItemTradeInfo(ProductSeq, out netInfo);

                if (netInfo != null)
                {
                    NItemTradeInven.sm_Instance.RemoveMyItemTradeInfo(ProductSeq);
                }

                if (NPanelTopMenu.sm_Instance)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                if (NSceneItemTradeRootGui.sm_Instance != null)
                {
                    NSceneItemTradeRootGui.sm_Instance.UpdateMyItemTradeInvenGuiBySession();
                }
                if (NItemTradeManager.sm_Instance != null)
                {
                    // The profit dialog gets before gold, after gold, gross, tax and net, in that
                    // order.
                    NItemTradeManager.sm_Instance.OpenItemTradeProfitDlg(beforeGold, afterGold, beforeTax, tax, getGold);
                }
                return;
            }
        });

        yield return null;
    }

    //2016.1.25 유저 아이템 각성 
    public IEnumerator Process_ItemAwaken(NItemInstance mItemData, List<NetUseMaterial> useMaterials)
    {
        // Awakens an item using materials. mItemData.m_ItemGuid must be a decimal string that fits
        // a ulong.
        WebPacket.ItemAwaken sender = new WebPacket.ItemAwaken();
        sender.SendPacket.ItemSeq = Convert.ToUInt64(mItemData.m_ItemGuid);
        sender.SendPacket.use_material = useMaterials;

        sender.Send(delegate
        {
            WebPacket.ItemAwaken.Response recvPacket = sender.RecvPacket;
            {
                // Gold is overwritten with the server's value after the materials' cost.
                NUserInstance.sm_Instance.Gold = recvPacket.Gold;

                if (NItemInven.sm_Instance != null)
                {
                    // useMaterials is looped over without a null check, so callers must pass a
                    // list, which may be empty. Each material's stack shrinks by its UseCount,
                    // looked up by the decimal string of its ItemSeq.
                    for (int i = 0; i < useMaterials.Count; ++i)
                        NItemInven.sm_Instance.UpdateItemSubCount(useMaterials[i].ItemSeq.ToString(), (int)useMaterials[i].UseCount);
                }
                if (NPanelTopMenu.sm_Instance)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                NItemInstance newItem = mItemData;
                // newItem is the caller's own instance, so the new amp point and buffs are written
                // in place. SetOldItemInfo runs first so the panel can show the state before the
                // change next to the state after it.
                if (recvPacket.ResultItem != null && newItem != null)
                {
                    NpanelAwakenItemGui.sm_Instance.SetOldItemInfo(newItem);
                    newItem.BaseInfo.item_amp_point = recvPacket.ResultItem.item_amp_point;  //감성수치
                    newItem.BaseInfo.buffs = recvPacket.ResultItem.buffs;
                    if (NpanelAwakenItemGui.sm_Instance != null)
                        NpanelAwakenItemGui.sm_Instance.ItemAwakePresent(newItem);
                }
                return;
            }
        });
        yield return null;
    }

    //2016.1.25 유저 아이템 증폭 
    public IEnumerator Process_ItemAmplify(NItemInstance mItemData, List<NetUseMaterial> useMaterials, List<NetUseMaterial> useProtect)
    {
        // Amplifies an item. Unlike awaken, it also sends protection items, and both lists are
        // checked for null before they are consumed.
        WebPacket.ItemAmplify sender = new WebPacket.ItemAmplify();
        sender.SendPacket.ItemSeq = Convert.ToUInt64(mItemData.m_ItemGuid);
        sender.SendPacket.use_material = useMaterials;
        sender.SendPacket.use_protect = useProtect;

        sender.Send(delegate
        {
            WebPacket.ItemAmplify.Response recvPacket = sender.RecvPacket;
            {
                NUserInstance.sm_Instance.Gold = recvPacket.Gold;

                if (NItemInven.sm_Instance != null)
                {
                    if (useMaterials != null)
                    {
                        for (int i = 0; i < useMaterials.Count; ++i)
                            NItemInven.sm_Instance.UpdateItemSubCount(useMaterials[i].ItemSeq.ToString(), (int)useMaterials[i].UseCount);
                    }

                    // Protection items are used up only when the server reports a failure, meaning
                    // failType greater than 0, and at least one was sent. With failType 0 they
                    // stay in the inventory. m_isProtection tells the panel that protection was
                    // used.
                    if (recvPacket.failType > 0 && useProtect != null && useProtect.Count > 0)
                    {
                        NpanelAwakenItemGui.sm_Instance.m_isProtection = true;
                        for (int i = 0; i < useProtect.Count; ++i)
                            NItemInven.sm_Instance.UpdateItemSubCount(useProtect[i].ItemSeq.ToString(), (int)useProtect[i].UseCount);
                    }
                }

                if (NPanelTopMenu.sm_Instance)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                NItemInstance newItem = mItemData;
                if (newItem != null)
                {
                    NpanelAwakenItemGui.sm_Instance.SetOldItemInfo(newItem);

                    // The server's resulting amp level is applied whether or not IsSucc is true,
                    // so a failed attempt still brings the local level into line with the server.
                    newItem.SetAmplifyPoint(recvPacket.result_item_amp_level);   //증폭수치

                    if (NpanelAwakenItemGui.sm_Instance != null)
                        NpanelAwakenItemGui.sm_Instance.ItemAmplifyPresent(recvPacket.IsSucc, recvPacket.failType, newItem);
                }
                return;
            }
        });
        yield return null;
    }


    //2016.1.25 유저 아이템 버프변경
    public IEnumerator Process_ItemBuffChange(NItemInstance mItemData, List<NetUseMaterial> useMaterials)
    {
        // Changes an item's buffs. The flow matches awaken: gold, material counts and in-place amp
        // point and buffs are updated, and only the final panel call differs.
        WebPacket.ItemBuffChange sender = new WebPacket.ItemBuffChange();
        sender.SendPacket.ItemSeq = Convert.ToUInt64(mItemData.m_ItemGuid);
        sender.SendPacket.use_material = useMaterials;

        sender.Send(delegate
        {
            WebPacket.ItemBuffChange.Response recvPacket = sender.RecvPacket;
            {
                NUserInstance.sm_Instance.Gold = recvPacket.Gold;

                if (NItemInven.sm_Instance != null)
                {
                    // As in awaken, useMaterials must not be null.
                    for (int i = 0; i < useMaterials.Count; ++i)
                        NItemInven.sm_Instance.UpdateItemSubCount(useMaterials[i].ItemSeq.ToString(), (int)useMaterials[i].UseCount);
                }
                if (NPanelTopMenu.sm_Instance)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                NItemInstance newItem = mItemData;
                if (recvPacket.ResultItem != null && newItem != null)
                {
                    NpanelAwakenItemGui.sm_Instance.SetOldItemInfo(newItem);
                    newItem.BaseInfo.item_amp_point = recvPacket.ResultItem.item_amp_point;  //감성수치
                    newItem.BaseInfo.buffs = recvPacket.ResultItem.buffs;
                    if (NpanelAwakenItemGui.sm_Instance != null)
                        NpanelAwakenItemGui.sm_Instance.ChangeAwalePresent(newItem);
                }
                return;
            }
        });
        yield return null;
    }

    //2016.2.1 유저 아이템 잠금해제
    public IEnumerator Process_ItemLockOrUnLock(string itemGuid, byte itemLock)
    {
        // Locks or unlocks an item. An itemLock of 0 means unlock and any other byte means lock,
        // so 2 also locks.
        WebPacket.ItemLockOrUnLock sender = new WebPacket.ItemLockOrUnLock();
        sender.SendPacket.ItemSeq = Convert.ToUInt64(itemGuid);
        sender.SendPacket.IsLock = (itemLock == 0 ? false : true);

        sender.Send(delegate
        {
            WebPacket.ItemLockOrUnLock.Response recvPacket = sender.RecvPacket;
            {
                // Unlike the other handlers in this file, this one changes local state only when
                // ret_code is SUCCESS. On any other code it does nothing.
                if (recvPacket.ret_code == WebResultCode.SUCCESS)    // 처리 성공
                {
                    // 아이템 컨테이너 데이터 갱신 처리
                    if (NItemInven.sm_Instance != null)
                    {
                        NItemInstance itemData = NItemInven.sm_Instance.FindItemInst(itemGuid);

                        if (itemData != null)
                        {
                            itemData.IsLock = (itemLock == 0 ? false : true);
                        }
                    }

                    // 장비 상세 메뉴 갱신>>정보및 버튼
                    if (NPanelItemInfoBaseGui.sm_Instance != null)
                    {                        
                        NPanelItemInfoBaseGui.sm_Instance.UpdateItemLock();
                    }

                    if (NPanelItemInvenGui.sm_Instance != null)   // 장비창
                    {
                        // The inventory grid cell has its own Item_Inst, which gets the same lock
                        // value and is then redrawn.
                        NUpdateItemInfo TempItemGui = NPanelItemInvenGui.sm_Instance.FindItemInfo(itemGuid);
                        if (TempItemGui != null)
                        {                            
                            TempItemGui.Item_Inst.IsLock = (itemLock == 0 ? false : true);
                            TempItemGui.ReflashItem();
                        }
                    }

                    // 재료 아이템 설정 Gui.
                    if (NItemCombineUseMaterialGui.sm_Instance != null)
                    {
                        // The material selection views are refreshed so they reflect the item's
                        // new lock state.
                        NItemCombineUseMaterialGui.sm_Instance.UpdateCombineObjectGui();
                    }

                    // 조합 보조재료 설정 Gui.
                    if (NSpecialComposeUseMaterialGui.sm_Instance != null)
                    {
                        NSpecialComposeUseMaterialGui.sm_Instance.UpdateGui();
                    }
                }
                return;
            }
        });
        yield return null;
    }

    /// <summary>
    /// Decomposes a batch of items, paying in ruby or not according to isRuby. IsScreenCover is
    /// turned off for this request.
    /// </summary>
    public IEnumerator Process_ItemDeCombine(List<ulong> ItemSeqList, bool isRuby)
    {
        WebPacket.ItemDeCombine sender = new WebPacket.ItemDeCombine();
        sender.IsScreenCover = false;
        // The sequences are copied into a new list, so later changes to the caller's list do not
        // alter the batch the callback walks below.
        sender.SendPacket.ItemSeqList = new List<ulong>();
        sender.SendPacket.ItemSeqList.AddRange(ItemSeqList);
        sender.SendPacket.isRuby = isRuby;
        sender.Send(delegate
        {
            WebPacket.ItemDeCombine.Response recvPacket = sender.RecvPacket;
            {
                ////삭제된 아이템 삭제
                for (int i = 0; i < sender.SendPacket.ItemSeqList.Count; ++i)
                {
                    // Each decomposed item is removed from the inventory and grid if it is still
                    // held. It is removed from the decomposition selection whether it was found or
                    // not, which shrinks that selection by one batch per response.
                    NItemInstance itemData = NItemInven.sm_Instance.FindItemInst(sender.SendPacket.ItemSeqList[i]);
                    if (itemData != null)
                    {
                        NItemInven.sm_Instance.RemoveItem(itemData);
                        if (NPanelItemInvenGui.sm_Instance)
                            NPanelItemInvenGui.sm_Instance.RemoveItemInstToGrid(itemData);
                    }

                    if (NItemDecompositionGui.sm_Instance)
                    {
                        NItemDecompositionGui.sm_Instance.RemoveDecompositionItemInfo(sender.SendPacket.ItemSeqList[i]);
                    }
                }
               
                // Gold and ruby are both overwritten with the server's values after the
                // decomposition.
                NUserInstance.sm_Instance.Gold = recvPacket.po_gold;
                NUserInstance.sm_Instance.Ruby = recvPacket.po_ruby;

                // Rewards are applied only when the response has packages. If a result view is
                // already open, they are added to it. Otherwise the result dialog prefab is pushed
                // and filled.
                if (NItemDecompositionReusltGui.sm_Instance != null)
                {
                    if (sender.RecvPacket.packages != null && sender.RecvPacket.packages.Count > 0)
                    {
                        NUserInstance.ApplyRewardDatas(sender.RecvPacket.packages.ToArray());

                        NItemDecompositionReusltGui.sm_Instance.addReward(sender.RecvPacket.packages);
                    }
                }
                else
                {
                    if (sender.RecvPacket.packages != null && sender.RecvPacket.packages.Count > 0)
                    {
                        NUserInstance.ApplyRewardDatas(sender.RecvPacket.packages.ToArray());
                        GameObject item = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/item/NItemDecompositionResultDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
                        if (item != null)
                        {
                            NItemDecompositionReusltGui comp = item.GetComponent<NItemDecompositionReusltGui>();
                            comp.addReward(sender.RecvPacket.packages);
                        }
                    }
                }

                if (NPanelItemInvenGui.sm_Instance)
                    NPanelItemInvenGui.sm_Instance.UpdateItemInven();

                if (NPanelTopMenu.sm_Instance)
                    NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();

                // Combine possibilities and new marks are recalculated because the inventory
                // contents changed.
                NItemInven.sm_Instance.UpdateItemCombinePossibleList();
                if (NSceneLobbyRootGui.sm_Instance != null)
                {
                    NSceneLobbyRootGui.sm_Instance.UpdateNewMarks();
                }
                NPopupMessageBox.ClosePopupMessageBox();

                // While selected items remain, the next batch starts with the same isRuby. Each
                // response removes its own batch from the selection, so the chain ends with the
                // success notice once the selection is empty.
                if (NItemDecompositionGui.sm_Instance != null)
                {
                    if (NItemDecompositionGui.sm_Instance.IsEmptySelect())
                    {
                        NNotice.OpenNotice(NUtil.Localize("Label_Decomposition_Succecss"));
                    }
                    else
                    {
                        NItemDecompositionGui.sm_Instance.StartDecomposition(isRuby);
                    }
                }


                if (NSceneItemRootGui.sm_Instance != null)
                    NSceneItemRootGui.sm_Instance.UpdateNewMark();

                return;
            }
        });
        yield return null;
    }

    /// <summary>
    /// Uses an inventory box item. The server returns new maximum sizes for both the item and card
    /// inventories, and both are stored.
    /// </summary>
    public IEnumerator Process_InvenBoxExtend(NItemInstance item)
    {
        WebPacket.InvenBoxExtend sender = new WebPacket.InvenBoxExtend();
        sender.SendPacket.ItemSeq = item.ItemSeq;
        sender.SendPacket.itemType = item.GetItemType();

        sender.Send(delegate
        {
            WebPacket.InvenBoxExtend.Response recvPacket = sender.RecvPacket;
            {
                NUserInstance.sm_Instance.BaseInfo.item_inven_max_count = recvPacket.item_inven_max_count;
                NUserInstance.sm_Instance.BaseInfo.card_inven_max_count = recvPacket.card_inven_max_count;

                // The used item is looked up by the sequence sent in the request and removed from
                // the inventory and grid if it is still present.
                NItemInstance itemData = NItemInven.sm_Instance.FindItemInst(sender.SendPacket.ItemSeq);

                if (itemData != null)
                {
                    // 아이템 컨테이너 데이터 갱신 처리
                    NItemInven.sm_Instance.RemoveItem(itemData);
                    if (NPanelItemInvenGui.sm_Instance)
                        NPanelItemInvenGui.sm_Instance.RemoveItemInstToGrid(itemData);
                }

                // The inventory view is fully refreshed only for an InvenBox, judged by the type
                // of the item passed in.
                if (item.GetItemType() == NItemType.InvenBox)
                {
                    if (NPanelItemInvenGui.sm_Instance)
                        NPanelItemInvenGui.sm_Instance.UpdateItemInven();
                }

                // 처리 완료 메시지 팝업창 처리
                NNotice.OpenNotice(NUtil.Localize("Message_Result_InvenExtend"));
                return;
            }
        });
        yield return null;
    }

    // 진형상자 처리...
    public IEnumerator Process_ItemFormationBox(NItemInstance item)
    {
        // Uses a formation box. The response gives levels for four formation types, and each is
        // stored through SetCampTypeLevel.
        WebPacket.ItemFormationBox sender = new WebPacket.ItemFormationBox();
        sender.SendPacket.ItemSeq = item.ItemSeq;

        sender.Send(delegate
        {
            WebPacket.ItemFormationBox.Response recvPacket = sender.RecvPacket;
            {
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_32, recvPacket.formationLevel.Formation_32);
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_23, recvPacket.formationLevel.Formation_23);
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_41, recvPacket.formationLevel.Formation_41);
                NUserInstance.sm_Instance.SetCampTypeLevel(NFormationType.FormationType_14, recvPacket.formationLevel.Formation_14);

                // As with the inventory box, the used item is removed by the sequence sent in the
                // request, if it is still held.
                NItemInstance itemData = NItemInven.sm_Instance.FindItemInst(sender.SendPacket.ItemSeq);

                if (itemData != null)
                {
                    // 아이템 컨테이너 데이터 갱신 처리
                    NItemInven.sm_Instance.RemoveItem(itemData);
                    if (NPanelItemInvenGui.sm_Instance)
                        NPanelItemInvenGui.sm_Instance.RemoveItemInstToGrid(itemData);
                }

                if (NPanelHeroCamp.sm_Instance != null)
                    NPanelHeroCamp.sm_Instance.UpdateForcus();

                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    NSceneHeroRootGui.sm_Instance.UpdateCampType();
                }

                // The as-cast gives null when there is no hero root GUI or it is not the V3 type,
                // and then the extra refresh is skipped.
                NSceneHeroV3RootGui heroGui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                if (heroGui != null)
                {
                    heroGui.UpdateGui();
                }

                // 처리 완료 메시지 팝업창 처리
                NNotice.OpenNotice(NUtil.Localize("Message_Result_FormationEnhance"));
                return;
            }
        });
        yield return null;
    }
}
