/*
 * Describes one shop product: its page slot, type, purchase requirements and limits, prices in
 * several currencies, and localization keys for its texts. Jewel and gold prices can take a
 * serial-sale discount, given as a fraction of the price; the other currency getters return their
 * stored price as is. Static helpers turn strings into shop page, product type and wealth type
 * enums, logging an error and falling back to a default when parsing fails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NProductData
{
	/// <summary>
	/// Values start at 1, so a zero-initialized int maps to no named kind.
	/// </summary>
	public enum eReqLimitKind { ProductSellRestrict_MONTH = 1, ProductSellRestrict_WEEK = 2, ProductSellRestrict_DAY = 3, ProductSellRestrict_ACCOUNT = 4 }

	public int m_ProductIndex;
	public int m_productgroup;
	public string m_ProductName;
	public string m_ProductDesc;
	public string m_ProductDetailDesc;
	public NRewardData m_RewardData;
	public NShopPage m_ShopPage;
	public int m_PageSlot;
	public NProductType m_ProductType;
	public int m_needGroup;
	public int m_needProduct;
	public int m_waitMin;
	public int m_maxBuy;
	public bool m_GiftAble;
	public int m_GoldPrice;
	public int m_JewelPrice;
	public int m_MedalPrice;
	public int m_HonorPrice;
	public int m_CashPrice_Kr;
	public float m_CashPrice;
	public int m_DiamondPrice;
	public int m_FlagPrice;
	public int m_DragonScalePrice;
	public bool m_IsSaveMileage;
	public WealthType m_wealthType;
	public NSellingState m_SellingState;

	/// <summary>
	/// Fraction of the jewel or gold price taken off in a serial sale; for example, 0.2 on a price
	/// of 100 gives 80.
	/// </summary>
	public float m_SerialSale;

	public string m_ProductPrefabPath;
	public int m_Attendence;
	public List<int> m_AchieveList = new List<int>();
	
	/// <summary>
	/// The discount is truncated toward zero before it is subtracted, and the clamp keeps the
	/// result between 0 and the base price. With a price of 150 and m_SerialSale at 0.25, the gap
	/// is (int)37.5 = 37, giving 113. A factor above 1 gives 0, and a negative factor gives the
	/// full price.
	/// </summary>
	public int GetJewelPrice( bool serialSale)
	{
		int serialSaleGap = 0;
		if( serialSale == true)
			serialSaleGap = (int)(this.m_JewelPrice * m_SerialSale);
		
		return Mathf.Clamp( m_JewelPrice - serialSaleGap, 0, m_JewelPrice);
	}

	/// <summary>
	/// Same truncation and clamping as GetJewelPrice, applied to m_GoldPrice.
	/// </summary>
	public int GetGoldPrice( bool serialSale)
	{
		int serialSaleGap = 0;
		if( serialSale == true)
			serialSaleGap = (int)(this.m_GoldPrice * m_SerialSale);

		return Mathf.Clamp( m_GoldPrice - serialSaleGap, 0, m_GoldPrice);
	}
	public int GetMedalPrice (bool serialSale )
	{
		return m_MedalPrice;

	}
	public int GetHonorPrice (bool serialSale )
	{
		return m_HonorPrice;
		
	}
	public int GetDiamondPrice( bool serialSale)
	{
		return m_DiamondPrice;
	}

	public int GetFlagPrice( bool serialSale)
	{
		return m_FlagPrice;
	}

	public int GetDragonScalesPrice( bool serialSale)
	{
		return m_DragonScalePrice;
	}
	
	public float GetCashPrice( )
	{
		return m_CashPrice;
	}
	
	public bool IsSaveMileage()
	{
		return m_IsSaveMileage;
	}
	
	/// <summary>
	/// The stored value is passed through NUtil.Localize, so it is treated as a localization key;
	/// the two description getters work the same way.
	/// </summary>
	public string GetProductNameNS()
	{
		return NUtil.Localize( m_ProductName );
	}
	
	public string GetProductDescNS()
	{
		return NUtil.Localize( m_ProductDesc );
	}
	
	public string GetProductDetailDescNS()
	{
		return NUtil.Localize( m_ProductDetailDesc );
	}
	
	/// <summary>
	/// Enum.Parse is case-sensitive and also accepts numeric strings and comma-separated names. A
	/// null, empty or unknown string throws, and the exception is caught, logged and turned into
	/// ShopPage_None.
	/// </summary>
	public static NShopPage StrToShopPage(string str)
	{
		NUtil.StrTrim( str, ' ');
		
		NShopPage nData = NShopPage.ShopPage_None;
		try {
			nData = (NShopPage)Enum.Parse ( typeof( NShopPage), str);
		} catch( Exception ) {
			Debug.LogErrorFormat("StrToShopPage Error, Can not find {0}", str);
			return NShopPage.ShopPage_None;
		}
		return nData;
	}
	
	/// <summary>
	/// Same parsing as StrToShopPage, falling back to NProductType.Normal.
	/// </summary>
	public static NProductType StrToProductType(string str)
	{
		NUtil.StrTrim( str, ' ');
		
		NProductType nData = NProductType.Normal;
		try {
			nData = (NProductType)Enum.Parse ( typeof( NProductType), str);
		} catch( Exception ) {
			Debug.LogErrorFormat("StrToAchieveDetailType Error, Can not find {0}", str);
			return NProductType.Normal;
		}
		return nData;
	}

	/// <summary>
	/// Same parsing, falling back to WealthType.None.
	/// </summary>
	public static WealthType StrToWealthType( string str )
	{
		NUtil.StrTrim( str, ' ');
		
		WealthType nData = WealthType.None;
		try {
			nData = (WealthType)Enum.Parse ( typeof( WealthType), str);
		} catch( Exception ) {
			Debug.LogErrorFormat("StrToAchieveDetailType Error, Can not find {0}", str);
			return WealthType.None;
		}
		return nData;
	}
}
