/*
 * Holds shop state shared across scenes through the static sm_Instance: product instances keyed by
 * product index, server cash-product and mark lists, the cards and items from the last lottery,
 * and dirty flags that control refetches. Awake sets the singleton and creates the map, so lookups
 * need Awake to have run. TryLotteryPresent uses the pending cards or items to pick the result
 * scene. The free-summon checks compare each cooldown product's start time plus its wait minutes
 * with server time. The GetLimitCount overloads build localized purchase-limit text from server
 * restriction data or local product data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class NShopInven : MonoBehaviour
{
    /// <summary>
    /// Records where a lottery was started; TryLotteryPresent treats Shop differently from every
    /// other source when it picks the scene.
    /// </summary>
    public enum InLotteryForm
    {
        None = 0,
        Shop,
        Post,
        Achievement,
        AdvSchool,
        Adventrue,
    }

    /// <summary>
    /// Product indices that are compared with the keys of m_ProductInstMap and the product data
    /// tables.
    /// </summary>
    public const int m_HighHero_01_Index = 10102;
    public const int m_HighHero_10_Index = 10103;
    public const int m_NormalHero_01_Index = 10105;
    public const int m_NormalHero_10_Index = 10106;
    public const int m_HighItem_01_Index = 10202;
    public const int m_HighItem_10_Index = 10203;
    public const int m_NormalItem_01_Index = 10205;
    public const int m_NormalItem_10_Index = 10206;
    public const int m_HighDevil_01_Index = 10302;
    public const int m_NormalDevil_01_Index = 10301;

    /// <summary>
    /// Cooldown products probed by the free-summon checks: the hero check uses the first two, the
    /// item check the next two, and the devil check the last.
    /// </summary>
    public const int m_HighHero_1_Free_Index = 10101;
    public const int m_LowHero_1_Free_Index = 10104;
    public const int m_HighItem_1_Free_Index = 10201;
    public const int m_LowItem_1_Free_Index = 10204;
    public const int m_LowDevil_Free_Index = 10305;

    private InLotteryForm m_InLotteryFrom = InLotteryForm.None;

    /// <summary>
    /// When true, Request_ShopInfo and NShopManager.Start fetch shop info again; it starts true so
    /// the first shop visit requests the data.
    /// </summary>
    [HideInInspector]
    public bool DirtyFlag = true;
    /// <summary>
    /// Product waiting for a serial purchase; NShopManager.Start opens the purchase dialog for it
    /// when the session action is SerialPurchase, then clears it.
    /// </summary>
    [HideInInspector]
    public NProductInstance m_TryShopProductInst = null;
    [HideInInspector]
    public bool m_TrySerialSale = false;
    /// <summary>
    /// Created in Awake, not at declaration, so it is null until Awake runs.
    /// </summary>
    protected Dictionary<int, NProductInstance> m_ProductInstMap = null;

    protected NShopPage m_TryShopPage = NShopPage.ShopPage_Package;
    protected NShopPage m_TrySummonShopPage = NShopPage.ShopPage_CardLottery;

    /// <summary>
    /// Result of the last lottery; TryLotteryPresent checks cards first, so items count only when
    /// the card list is empty. ClearDummy empties both lists.
    /// </summary>
    public List<NCardInstance> m_TryShopCards = new List<NCardInstance>();
    public List<NItemInstance> m_TryShopItems = new List<NItemInstance>();

    private List<NetCashProductInfo> m_NetCashProductInfoList = new List<NetCashProductInfo>();
    private List<NetCashProductMarkInfo> m_NetProductMarkList = new List<NetCashProductMarkInfo>();

    /// <summary>
    /// Set together with DirtyFlag by UpdateRestrictCount.
    /// </summary>
    private bool m_dirtyInfoFlag = false;

    /// <summary>
    /// NShopManager.Start clears this when it refetches shop info.
    /// </summary>
    private bool m_DirtyDay = false;

    /// <summary>
    /// Ordered by mileage threshold; GetMileageGrade returns the highest grade reached.
    /// </summary>
    public enum MileageGrade
    {
        Grade_None = 0,
        Grade_B,
        Grade_A,
        Grade_S,
    }

    static public NShopInven sm_Instance = null;

    #region Getter & Setter
    public InLotteryForm LotteryFrom
    {
        get { return m_InLotteryFrom; }
        set { m_InLotteryFrom = value; }
    }

    public NShopPage TryShopPage
    {
        get { return m_TryShopPage; }
        set { m_TryShopPage = value; }
    }

    public NShopPage TrySummonShopPage
    {
        get { return m_TrySummonShopPage; }
        set { m_TrySummonShopPage = value; }
    }

    public Dictionary<int, NProductInstance> ProductInstMap
    {
        get { return m_ProductInstMap; }
    }

    public List<NetCashProductInfo> NetCashProductInfoList
    {
        get { return m_NetCashProductInfoList; }
        set { m_NetCashProductInfoList = value; }
    }

    public List<NetCashProductMarkInfo> NetProductMarkList
    {
        get { return m_NetProductMarkList; }
        set { m_NetProductMarkList = value; }
    }

    public bool DirtyInfoFlag
    {
        get { return m_dirtyInfoFlag; }
        set { m_dirtyInfoFlag = value; }
    }

    public bool DirtyDay
    {
        get { return m_DirtyDay; }
        set { m_DirtyDay = value; }
    }
    #endregion

    /// <summary>
    /// Registers the singleton and creates the product map that every lookup in this class depends
    /// on.
    /// </summary>
    void Awake()
    {
        sm_Instance = this;

        m_ProductInstMap = new Dictionary<int, NProductInstance>();

        return;
    }

    void Start()
    {

    }

    /// <summary>
    /// Callers in other classes check sm_Instance for null, so it is cleared here.
    /// </summary>
    void OnDestroy()
    {
        sm_Instance = null;
    }

    /// <summary>
    /// Resets only the pending lottery and purchase state; the product map and server lists are
    /// left as they are.
    /// </summary>
    public void ClearDummy()
    {
        m_TryShopCards.Clear();
        m_TryShopItems.Clear();

        m_TryShopProductInst = null;
        m_TrySerialSale = false;
    }

    /// <summary>
    /// Empties only the product map; the server product and mark lists are kept.
    /// </summary>
    public void Clear()
    {
        m_ProductInstMap.Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Maps a currency to the shop page that sells it; any other wealth type leaves TryShopPage
    /// unchanged.
    /// </summary>
    public void TryWealthShopPage( WealthType eType )
    {
        switch ( eType )
        {
            case WealthType.Ruby:
                TryShopPage     = NShopPage.ShopPage_Jewel;
                break;

            case WealthType.Crystal:
                TryShopPage     = NShopPage.ShopPage_Ticket;
                break;

            case WealthType.Honor:
                TryShopPage     = NShopPage.ShopPage_Honor;
                break;
        }
    }

    /// <summary>
    /// Returns null for an unknown index instead of throwing.
    /// </summary>
    public NProductInstance FindProductInst( int index )
    {
        NProductInstance deck;
        
        if( m_ProductInstMap.TryGetValue(index, out deck) )
        {
            return deck;
        }

        return null;
    }

    /// <summary>
    /// Linear scan that skips null entries; with duplicate shop_index values the first match wins,
    /// and null comes back when none match.
    /// </summary>
    public NetCashProductInfo FindCashProductInfo(int index)
    {
        for(int key = 0; key < m_NetCashProductInfoList.Count; key++)
        {
            NetCashProductInfo productInfo = m_NetCashProductInfoList[key];

            if (productInfo == null)
                continue;

            if (productInfo.shop_index == index)
            {
                return productInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first mark entry whose shop_index matches, or null when none does.
    /// </summary>
    public NetCashProductMarkInfo FindProductMarkInfo(int index)  
    {
        foreach (NetCashProductMarkInfo product in m_NetProductMarkList)
        {
            if (product.shop_index == index)
            {
                return product;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the scene that presents the pending lottery result. It returns true when there were
    /// cards or items, and false when the manager or session is missing or both lists are empty.
    /// Worked case: one card, source Shop, current stage Lottery leads to ChangeStage(SummonShop,
    /// Lottery). One card from Post while in another stage leads to a notify toward LotterySelect.
    /// </summary>
    public bool TryLotteryPresent( InLotteryForm from )
    {
        if( NManagerBase.sm_BaseInstance == null || NSession.sm_Session == null )
        {
            return false;
        }

        LotteryFrom                             = from;

        if( m_TryShopCards.Count > 0 )
        {
            bool bOneCard                       = m_TryShopCards.Count == 1;
            if( bOneCard == true )
            {
                // When a lottery scene is already active, only a Shop source switches stages in
                // place; other sources leave the scene as it is.
                if(  NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Lottery || 
                    NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_LotterySelect )
                {
                    if( LotteryFrom == InLotteryForm.Shop )
                    {
                        NManagerBase.sm_BaseInstance.ChangeStage( NSceneStage.SceneStage_SummonShop, NSceneStage.SceneStage_Lottery );
                    }
                }
                else
                {
                    if(LotteryFrom == InLotteryForm.Shop)
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Lottery);
                    else
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_LotterySelect);
                }
            }
            else
            {
                // Any card count above one uses the ten-draw scene, whatever the exact count.
                if(  NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_LotteryCard_10 )
                {
                    NManagerBase.sm_BaseInstance.ChangeStage( NSceneStage.SceneStage_SummonShop, NSceneStage.SceneStage_LotteryCard_10 );
                }
                else
                {
                    NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_LotteryCard_10 );
                }
            }

            return true;
        }
        else if( m_TryShopItems.Count > 0 )
        {
            bool bOneItem                       = m_TryShopItems.Count == 1;
            if( bOneItem == true )
            {
                // When the item lottery scene is already active nothing changes, yet the method
                // still returns true.
                if(  NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_ItemLottery )
                {
                }
                else
                {
                    NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_ItemLottery );
                }
            }
            else
            {
                if(  NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_LotteryItem_10 )
                {
                }
                else
                {
                    NManagerBase.sm_BaseInstance.ChangeSceneNotify( NSceneStage.SceneStage_LotteryItem_10 );
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the fetch coroutine on the session object, and only while the singleton's DirtyFlag is
    /// set.
    /// </summary>
    public void Request_ShopInfo()
    {
        if (NSession.sm_Session != null)
        {
            if (sm_Instance.DirtyFlag)
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopInfo());
        }
    }

    #region Special Product (Free Summon)
    /// <summary>
    /// Returns true as soon as any of four cooldown products is ready, checked in this order: high
    /// hero, low hero, high item, low item. A product counts only when it exists, its type is
    /// CoolTimeFirstBuy and its wait is above zero. It is ready once server time reaches its
    /// cooldown start in local time plus the wait minutes. Example: start 10:00 and m_waitMin 30
    /// make it ready from 10:30 on.
    /// </summary>
    public bool IsFreeSummonProduct()
    {
        NProductInstance product = null;

        product = sm_Instance.FindProductInst(m_HighHero_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                // Reaching the exact end of the wait already counts as ready.
                if (now >= waitTime)
                {
                    return true;
                }
            }
        }
        product = sm_Instance.FindProductInst(m_LowHero_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        product = sm_Instance.FindProductInst(m_HighItem_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        // 프리 아이템 하나
        product = sm_Instance.FindProductInst(m_LowItem_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same readiness test as IsFreeSummonProduct, limited to the two hero cooldown products.
    /// </summary>
    public bool IsFreeSummonHeroProduct()
    {
        NProductInstance product = null;

        product = sm_Instance.FindProductInst(m_HighHero_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }
        product = sm_Instance.FindProductInst(m_LowHero_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Same readiness test, limited to the two item cooldown products.
    /// </summary>
    public bool IsFreeSummonItemProduct()
    {
        NProductInstance product = null;

        product = sm_Instance.FindProductInst(m_HighItem_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        product = sm_Instance.FindProductInst(m_LowItem_1_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same readiness test for the single devil cooldown product.
    /// </summary>
    public bool IsFreeSummonDevilProduct()
    {
        NProductInstance product = null;

        product = sm_Instance.FindProductInst(m_LowDevil_Free_Index);

        if (product != null)
        {
            if (product.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy && 
                product.ProductData.m_waitMin > 0)
            {
                DateTime startTime  = product.BaseInfo.StartCooltime.ToLocalTime();
                // 실제 기다려야 하는 시간
                DateTime waitTime   = startTime.AddMinutes(product.ProductData.m_waitMin);
                // 현재 시간
                DateTime now        = NSession.sm_Session.GetServerTimeNow();

                if (now >= waitTime)
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion

    /// <summary>
    /// Tests the highest threshold first, so a point total that passes several returns the highest
    /// grade; a total below the B threshold gives Grade_None.
    /// </summary>
    public static MileageGrade GetMileageGrade(uint mileagepoint)
    {
        if (mileagepoint >= NConstantsCS.Shop_Mileage.S_Grade_Mileage)
        {
            return MileageGrade.Grade_S;
        }
        if (mileagepoint >= NConstantsCS.Shop_Mileage.A_Grade_Mileage)
        {
            return MileageGrade.Grade_A;
        }
        if (mileagepoint >= NConstantsCS.Shop_Mileage.B_Grade_Mileage)
        {
            return MileageGrade.Grade_B;
        }

        return MileageGrade.Grade_None;
    }

    /// <summary>
    /// Returns the reward product set for the reached grade. It returns null for Grade_None or when
    /// that grade's product data is missing; it never falls back to a lower grade.
    /// </summary>
    public static NProductData GetMileageProduct(uint mileagepoint)
    {
        switch (GetMileageGrade(mileagepoint))
        {
        case MileageGrade.Grade_S:
        {
            NProductData product = NDataManager.sm_Instance.FindProductData(NConstantsCS.Shop_Mileage.S_Grade_Product);
            if (product != null)
                return product;
        }
        break;
        case MileageGrade.Grade_A:
        {
            NProductData product = NDataManager.sm_Instance.FindProductData(NConstantsCS.Shop_Mileage.A_Grade_Product);
            if (product != null)
                return product;
        }
        break;
        case MileageGrade.Grade_B:
        {
            NProductData product = NDataManager.sm_Instance.FindProductData(NConstantsCS.Shop_Mileage.B_Grade_Product);
            if (product != null)
                return product;
        }
        break;
        }

        return null;
    }

    /// <summary>
    /// Update restrict count
    /// </summary>
    /// <param name="productIndex"></param>
    public void UpdateRestrictCount(int productIndex)
    {
        // Server restriction data takes precedence, and local product data is consulted only when
        // there is no server entry. A refetch is requested only when the matching source has a
        // positive limit.
        bool updateFlag = false;

        NetCashProductInfo netCashProductInfo = sm_Instance.FindCashProductInfo(productIndex);

        if (netCashProductInfo != null)
        {
            if (netCashProductInfo.sell_restrict_cnt > 0)
            {
                updateFlag = true;
            }
        }
        else
        {
            NProductData productData = NDataManager.sm_Instance.FindProductData(productIndex);
            if (productData != null && productData.m_maxBuy > 0)
            {
                updateFlag = true;
            }
        }

        if (updateFlag)
        {
            sm_Instance.DirtyFlag = true;
            sm_Instance.DirtyInfoFlag = true;
            sm_Instance.Request_ShopInfo();
        }
    }

    /// <summary>
    /// Collects package-page products that share the given product's need group, skipping those
    /// whose selling state is 0; the given product is included when it is listed and on sale.
    /// Returns null for a null input or a missing page list, and an empty list when nothing
    /// matches.
    /// </summary>
    public List<NProductData> FindProductListByNeedGroup(NProductData productData)
    {
        if (productData == null)
            return null;

        List<NProductData> productMap = NDataManager.sm_Instance.FindProductDataList(NShopPage.ShopPage_Package);
        if (productMap == null)
            return null;

        int needGroup = productData.m_needGroup;

        List<NProductData> productList = new List<NProductData>();
        productList.Clear();

        foreach (NProductData data in productMap)
        {
            if ((int)data.m_SellingState == 0)
                continue;

            if (data.m_needGroup == needGroup)
            {
                productList.Add(data);
            }
        }

        return productList;
    }

    /// <summary>
    /// Looks the product up by index and searches the given page. Returns null only for an unknown
    /// index; a missing page list yields an empty list.
    /// </summary>
    public List<NProductData> FindProductListByNeedGroup(int productIndex, NShopPage shopPage)
    {
        NProductData productData = NDataManager.sm_Instance.FindProductData(productIndex);
        if (productData == null)
            return null;

        int needGroup = productData.m_needGroup;

        List<NProductData> productList = new List<NProductData>();
        productList.Clear();

        List<NProductData> productMap = NDataManager.sm_Instance.FindProductDataList(shopPage);
        if (productMap != null)
        {
            foreach (NProductData data in productMap)
            {
                if ((int)data.m_SellingState == 0)
                    continue;

                if (data.m_needGroup == needGroup)
                {
                    productList.Add(data);
                }
            }
        }

        return productList;
    }

    /// <summary>
    /// The sell_restrict code picks the text: 1 month, 2 week, 3 day, 4 one-time, any other value
    /// empty. This overload fills both count placeholders with the cap. netCashProductInfo must not
    /// be null.
    /// </summary>
    public string GetLimitCount(NProductData productData, NetCashProductInfo netCashProductInfo)
    {
        string strText = string.Empty;

        switch (netCashProductInfo.sell_restrict)
        {
        case 1:
            strText = string.Format(NUtil.Localize("Product_Restrict_Month"), netCashProductInfo.sell_restrict_cnt, netCashProductInfo.sell_restrict_cnt);
            break;
        case 2:
            strText = string.Format(NUtil.Localize("Product_Restrict_Week"), netCashProductInfo.sell_restrict_cnt, netCashProductInfo.sell_restrict_cnt);
            break;
        case 3:
            strText = string.Format(NUtil.Localize("Product_Restrict_Day"), netCashProductInfo.sell_restrict_cnt, netCashProductInfo.sell_restrict_cnt);
            break;
        case 4:
            strText = string.Format(NUtil.Localize("Product_Restrict_One"), netCashProductInfo.sell_restrict_cnt);
            break;
        default:
            strText = string.Empty;
            break;
        }

        return strText;
    }

    /// <summary>
    /// Remaining count is the cap minus BuyCount, clamped at zero. Example: cap 5 with 2 bought
    /// shows 3 of 5; with 7 bought it shows 0 of 5.
    /// </summary>
    public string GetLimitCount(NProductInstance productInst, NetCashProductInfo netCashProductInfo)
    {
        string strText = string.Empty;

        int limit = (int)netCashProductInfo.sell_restrict_cnt - productInst.BaseInfo.BuyCount;
        if (limit < 0)
            limit = 0;

        switch (netCashProductInfo.sell_restrict)
        {
        case 1:
            strText = string.Format(NUtil.Localize("Product_Restrict_Month"), limit, netCashProductInfo.sell_restrict_cnt);
            break;
        case 2:
            strText = string.Format(NUtil.Localize("Product_Restrict_Week"), limit, netCashProductInfo.sell_restrict_cnt);
            break;
        case 3:
            strText = string.Format(NUtil.Localize("Product_Restrict_Day"), limit, netCashProductInfo.sell_restrict_cnt);
            break;
        case 4:
            strText = string.Format(NUtil.Localize("Product_Restrict_One"), limit);
            break;
        default:
            strText = string.Empty;
            break;
        }

        return strText;
    }

    /// <summary>
    /// Cash products get no limit text; other types choose the period from the product type.
    /// Remaining count is m_maxBuy minus buyCount, clamped at zero. Example: m_maxBuy 3, buyCount 1
    /// on LimitCountWeek gives 2 of 3.
    /// </summary>
    public string GetLimitCount(NProductData productData, int buyCount)
    {
        string strText = string.Empty;

        if (productData.m_ProductType == NProductType.Cash)
            return string.Empty;

        int limit = productData.m_maxBuy - buyCount;
        if (limit < 0)
            limit = 0;

        switch (productData.m_ProductType)
        {
        case NProductType.LimitCountMonth:
            strText = string.Format(NUtil.Localize("Product_Restrict_Month"), limit, productData.m_maxBuy);
            break;
        case NProductType.LimitCountWeek:
            strText = string.Format(NUtil.Localize("Product_Restrict_Week"), limit, productData.m_maxBuy);
            break;
        case NProductType.LimitCountDay:
            strText = string.Format(NUtil.Localize("Product_Restrict_Day"), limit, productData.m_maxBuy);
            break;
        case NProductType.LimitCountAccount:
            strText = string.Format(NUtil.Localize("Product_Restrict_One"), limit);
            break;
        default:
            strText = string.Empty;
            break;
        }

        return strText;
    }

    /// <summary>
    /// Pushes the web-page dialog and sets its URL; nothing happens when the manager is missing.
    /// </summary>
    void OpenWebPage(string url)
    {
        if (NManagerBase.sm_BaseInstance != null)
        {
            GameObject goObject = NManagerBase.sm_BaseInstance.PushDialog(
            "bundle/gui/etc/NWebPage.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (goObject != null)
            {
                NWebPage webPage = goObject.GetComponent<NWebPage>();
                if (webPage != null)
                {
                    webPage.SetURL(url, false);
                }
            }
        }
    }

    #region Privacy Policy
    public void OpenWebPagePolicy()
    {
        string languageString = "http://agreement.publisher.example/policy/common/ko/cancel.html";

        OpenWebPage(languageString);
    }

    /// <summary>
    /// Defaults to showing the policy when the data manager is absent; otherwise it is shown only
    /// when m_Visible is above zero.
    /// </summary>
    public bool IsPolicyGui()
    {
        bool enter = true;

        if (NDataManager.sm_Instance != null)
        {
            enter = (NDataManager.sm_Instance.PolicyData.m_Visible > 0) ? true : false;
        }

        return enter;
    }

    /// <summary>
    /// Applies the same visibility rule as IsPolicyGui to the given label.
    /// </summary>
    public void UpdatePolicyGui(UILabel txPolicy)
    {
        bool enter = true;

        if (NDataManager.sm_Instance != null)
        {
            enter = (NDataManager.sm_Instance.PolicyData.m_Visible > 0) ? true : false;
        }

        if (txPolicy != null)
        {
            txPolicy.gameObject.SetActive(enter);
        }
    }
    #endregion
}
