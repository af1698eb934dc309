/*
 * Pairs a server shop entry (NetShopInfo) with its static product data and exposes that data's
 * prices and mileage checks. One constructor finds the data by the entry's ProductId. The other
 * wraps given data with a new, default NetShopInfo. Each price getter passes the serialSale flag
 * on to the product data and returns -1 (-1f for cash) when no data is held, so a negative price
 * means missing data rather than a real cost.
 */
using UnityEngine;

public class NProductInstance
{
    protected NetShopInfo   _baseInfo;
    protected NProductData  _productData;

    public NProductInstance(NetShopInfo productInfo)
    {
        _baseInfo = productInfo;

        // The lookup result is stored as it is; the getters below handle null data.
        _productData = NDataManager.sm_Instance.FindProductData(_baseInfo.ProductId);
    }

    public NProductInstance(NProductData productData)
    {
        // No server entry exists on this path, so a default one is made; BaseInfo can replace it
        // later.
        _baseInfo = new NetShopInfo();
        _productData = productData;
    }

    #region MemberVariable_Get&Set
    /// <summary>
    /// 아이템 기본 데이터
    /// </summary>
    public NetShopInfo BaseInfo
    {
        get { return _baseInfo; }
        set { _baseInfo = value; }
    }

    /// <summary>
    /// 아이템 정보 데이터
    /// </summary>
    public NProductData ProductData
    {
        get { return _productData; }
    }
    #endregion

    #region Product_Article_Func...
    /// <summary>
    /// Ruby 가격을 얻어온다.
    /// </summary>
    /// <returns></returns>
    public int GetJewelPrice(bool serialSale)
    {
        // -1 marks missing product data; the same rule holds for every price getter below.
        if (_productData == null)
            return -1;

        return _productData.GetJewelPrice(serialSale);
    }

    /// <summary>
    /// 가격(골드).
    /// </summary>
    public int GetGoldPrice(bool serialSale)
    {
        if (_productData == null)
            return -1;

        return _productData.GetGoldPrice(serialSale);
    }

    /// <summary>
    /// 가격(메달).
    /// </summary>
    public int GetMedalPrice(bool serialSale)
    {
        if (_productData == null)
            return -1;

        return _productData.GetMedalPrice(serialSale);
    }

    /// <summary>
    /// 가격.(명예)
    /// </summary>
    public int GetHonorPrice(bool serialSale)
    {
        if (_productData == null)
            return -1;

        return _productData.GetHonorPrice(serialSale);
    }

    /// <summary>
    /// 가격(다이아).
    /// </summary>
    public int GetDiamondPrice(bool serialSale)
    {
        if (_productData == null)
            return -1;

        return _productData.GetDiamondPrice(serialSale);
    }

    /// <summary>
    /// 가격 (전장의 깃발).
    /// </summary>
    public int GetFlagPrice(bool serialSale)
    {
        if (_productData == null)
            return -1;

        return _productData.GetFlagPrice(serialSale);
    }

    /// <summary>
    /// 가격(드래곤 비늘).
    /// </summary>
    public int GetDragonScalesPrice(bool serialSale)
    {
        if (_productData == null)
            return -1;

        return _productData.GetDragonScalesPrice(serialSale);
    }

    /// <summary>
    /// 캐쉬 가격.
    /// </summary>
    public float GetCashPrice()
    {
        // The cash price is a float, so its missing-data value is -1f.
        if (_productData == null)
            return -1f;

        return _productData.GetCashPrice();
    }

    /// <summary>
    /// 마일리지에 적립 되는 상품인가?
    /// </summary>
    public bool IsSaveMileage()
    {
        // Without product data, the product does not count toward mileage.
        if (_productData == null)
            return false;

        return _productData.IsSaveMileage();
    }

    /// <summary>
    /// 마일리지 S,A,B 등급 Product 인가?
    /// </summary>
    public bool IsMileageProduct()
    {
        if (_productData != null)
        {
            // Only the three grade product indices count; any other index, or missing data,
            // returns false.
            if (_productData.m_ProductIndex == NConstantsCS.Shop_Mileage.S_Grade_Product ||
                _productData.m_ProductIndex == NConstantsCS.Shop_Mileage.A_Grade_Product ||
                _productData.m_ProductIndex == NConstantsCS.Shop_Mileage.B_Grade_Product)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
};
