/*
 * Shows one shop product in a list cell and starts its purchase. UpdateProduct, through either
 * overload, records the product and hides every price, band and bonus widget through
 * ClearPriceBase. It then turns back on the one price for the first positive currency, the event
 * and mark bands, the limit text from one of the three UpdateLimitCount overloads, the sold-out
 * cover and the product prefab. OnClick_Purchase later reads the same m_ProductData and
 * m_ProductInst to check selling state, balance and buy caps before opening the purchase dialog
 * for the current scene. UpdateProduct must run before a click, or the click only logs an error.
 */
using UnityEngine;

public class NShopProductGui : MonoBehaviour
{
	/// <summary>
	/// Purchase record for the shown product, or null when the cell was filled from data alone;
	/// UpdateProduct(NProductData) drops it when it belongs to different data.
	/// </summary>
	private NProductInstance	m_ProductInst					= null;
	private NProductData		m_ProductData					= null;

	public UnityEngine.Transform	m_GoldPriceBase				= null;
	public UnityEngine.Transform	m_JewelPriceBase			= null;
	public UnityEngine.Transform	m_HonorPriceBase			= null;
	public UnityEngine.Transform	m_DiaPriceBase				= null;
	public UnityEngine.Transform	m_FlagPriceBase				= null;
	public UnityEngine.Transform	m_DragonScalesPriceBase		= null;
	public UnityEngine.Transform	m_CashPriceBase				= null;

	public UILabel				m_txGoldPrice				= null;
	public UILabel				m_txJewelPrice				= null;
	public UILabel				m_txHonorPrice				= null;
	public UILabel				m_txDiaPrice				= null;
	public UILabel				m_txFlagPrice				= null;
	public UILabel				m_txDragonScalesPrice		= null;
	public UILabel				m_txCashPrice				= null;

	public UnityEngine.Transform	m_DiaBonusBase				= null;
	public UILabel				m_txBonusDia				= null;

	public UnityEngine.Transform	m_SoldoutBase				= null;
	public UILabel				m_txSoldout					= null;

	public UILabel				m_txProductDesc				= null;
	public UILabel				m_txProductName				= null;
	public UILabel				m_txProductCount			= null;
	public UILabel				m_txBuyCondition			= null; // 제한 타입 출력

	public UILabel				m_txSellingState_RemainCount	= null;
	public UILabel				m_txSellingState_SellingState	= null;

	public GameObject			m_objEvent					= null;
	public UILabel				m_txEventCount				= null;

	public GameObject			m_ObjBandHot				= null;
	public GameObject			m_ObjBandNew				= null;
	public GameObject			m_ObjBandSale				= null;
	public GameObject			m_ObjBandBonus				= null;
	public GameObject 			m_ObjBandEvent				= null;

	/// <summary>
	/// Product prefab pushed by the last UpdateProduct; it is destroyed and replaced on each
	/// refresh, so a cell never holds two.
	/// </summary>
	private GameObject			m_ProductPrefabObj			= null;

	// Use this for initialization
	void Start ()
	{
		
	}

	/// <summary>
	/// Forgets the product without touching any widget, so the cell keeps showing the old product
	/// until the next UpdateProduct, and a click in between only logs an error.
	/// </summary>
	public void Clear()
	{
		m_ProductInst	= null;
		m_ProductData	= null;
	}

	public void OnClick_Purchase ()
	{
		if (m_ProductData == null)
		{
			Debug.LogError("OnClick_Purchase::m_ProductData is null.");
			return;
		}

		// Only Selling and ApproachingSoldOut go on; SoldOut and Ready explain why in a notice
		// box, and any other state returns with no message.
		if (m_ProductData.m_SellingState != NSellingState.Selling && m_ProductData.m_SellingState != NSellingState.ApproachingSoldOut )
		{
			if (m_ProductData.m_SellingState == NSellingState.SoldOut)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_SoldOut"));
			}
			else if (m_ProductData.m_SellingState == NSellingState.Ready)
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Ready"));
			}

			return;
		}

		// Without a stored record, the dialog gets a fresh instance built from the data, so a
		// product that was never bought can still be purchased.
		NProductInstance    productInst = m_ProductInst;
		if (productInst == null)
		{
            productInst = new NProductInstance(m_ProductData);
        }

		string caption = string.Empty;
		string message = string.Empty;

		// The first positive price in the order gold, jewel, honor, diamond, dragon scales decides
		// which balance is checked; flag and cash prices are not part of this chain.
		if (m_ProductData.m_GoldPrice > 0)
		{
			long	lastTime = 0;
			if (NUserInstance.CheckWealthBalance(WealthType.Gold, m_ProductData.m_GoldPrice, out caption, out message, out lastTime) == false)
			{
				NOkMessageBox.OpenMessageBox(caption, message);
                return;
			}
		}
		else if (m_ProductData.m_JewelPrice > 0)
		{
			// This overload takes an extra argument and no caption or message, and nothing is
			// shown from here when it fails; the click just ends.
			if (NUserInstance.CheckWealthBalance(WealthType.Ruby, m_ProductData.m_JewelPrice, 2) == false)
			{
				return;
			}
		}
		else if (m_ProductData.m_HonorPrice > 0)
		{
			if (NUserInstance.CheckWealthBalance(WealthType.Honor, m_ProductData.m_HonorPrice, out caption, out message) == false)
			{
				NOkMessageBox.OpenMessageBox(caption, message);
				return;
			}
		}
		else if (m_ProductData.m_DiamondPrice > 0)
		{
			if (NUserInstance.CheckWealthBalance(WealthType.Diamond, m_ProductData.m_DiamondPrice, out caption, out message) == false)
			{
				NOkMessageBox.OpenMessageBox(caption, message);
				return;
			}
		}
		else if (m_ProductData.m_DragonScalePrice > 0)
		{
			if (NUserInstance.CheckWealthBalance(WealthType.DragonScales, m_ProductData.m_DragonScalePrice, out caption, out message) == false)
			{
				NOkMessageBox.OpenMessageBox(caption, message);
				return;
			}
		}

		// Products with server cash info compare the purchase count of the record found by
		// shop_index against sell_restrict_cnt; others compare against m_maxBuy from the data
		// table. For example, m_maxBuy 1 with BuyCount 1 stops the purchase with the max-buy
		// notice, while a product with no record has no count yet and passes.
		NetCashProductInfo netCashProductInfo = NShopInven.sm_Instance.FindCashProductInfo( m_ProductData.m_ProductIndex );
		if( netCashProductInfo != null )
		{
			NProductInstance productInstTemp = NShopInven.sm_Instance.FindProductInst( (int)netCashProductInfo.shop_index );
			
			if( productInstTemp != null )
			{
				if( productInstTemp.BaseInfo.BuyCount >= netCashProductInfo.sell_restrict_cnt )
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_SHOP_MAX_BUY_COUNT") );
					return;
				}
			}
		}
		else
		{
			NProductInstance productInstTemp = NShopInven.sm_Instance.FindProductInst(m_ProductData.m_ProductIndex);
			
			if( productInstTemp != null )
			{
				NProductData productDataTemp = NDataManager.sm_Instance.FindProductData(m_ProductData.m_ProductIndex);
				
				if( productDataTemp != null )
				{
					if( productInstTemp.BaseInfo.BuyCount >= productDataTemp.m_maxBuy )
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_SHOP_MAX_BUY_COUNT") );
						return;
					}
				}
			}
		}

		GameObject go = null;

		// The purchase dialog comes from the manager of the current scene; in any other stage go
		// stays null and no dialog opens.
		switch (NSession.sm_Session.CurrentStage)
		{
		case NSceneStage.SceneStage_Guild:
			go = NGuildManager.sm_Instance.PushDialog("bundle/gui/shop/NPurchaseGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
			break;
		case NSceneStage.SceneStage_Shop:
			go = NShopManager.sm_Instance.PushDialog(NShopManager.sm_Instance.m_PurchaseGuiPreFab);
			break;
		case NSceneStage.SceneStage_SummonShop:
			go = NSummonShopManager.sm_Instance.PushDialog(NSummonShopManager.sm_Instance.m_PurchaseGuiPreFab);
			break;
		}
		
		if (go != null)
		{
			NPanelProductPurchaseGui purchaseGui = go.GetComponent<NPanelProductPurchaseGui>();
			if (purchaseGui != null)
			{
				// Hands over the record chosen above, whether stored or freshly built.
				purchaseGui.InitProductPurchaseGui( productInst, false );
			}
		}
	}

	// 이벤트 상품 처리
	void UpdateEvent(NProductData prodData)
	{
		// UserData1 is subtracted from Data1 and a negative result shows as 0, so Data1 3 and
		// UserData1 1 show "2/3". With no enabled event, or a Data1 of 0, both the counter object
		// and the event band are hidden.
		NetEventInfo evInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopFirstRubyPurchase, prodData.m_ProductIndex);

		if (evInfo != null && evInfo.Data1 > 0)
		{
			if( null != m_objEvent )
				m_objEvent.SetActive(true);

			int remainder = evInfo.Data1 - evInfo.UserData1;
			if (remainder < 0)
				remainder = 0;

			if( null != m_txEventCount )
				m_txEventCount.text = string.Format("{0}/{1}", remainder, evInfo.Data1);
		}
		else
		{
			if (m_objEvent != null)
				m_objEvent.SetActive(false);

			if( null != m_ObjBandEvent )
				m_ObjBandEvent.SetActive( false );
		}
	}

	/// <summary>
	/// Resets the cell to a blank state by hiding every price base, the diamond bonus, the sold-out
	/// cover and all five bands. The start of UpdateProduct and the sold-out path both rely on it,
	/// so only the widgets they turn back on stay visible.
	/// </summary>
	private void ClearPriceBase()
	{
		if (m_GoldPriceBase != null)
			m_GoldPriceBase.gameObject.SetActive(false);
		if (m_JewelPriceBase != null)
			m_JewelPriceBase.gameObject.SetActive(false);
		if (m_HonorPriceBase != null)
			m_HonorPriceBase.gameObject.SetActive(false);
		if (m_DiaPriceBase != null)
			m_DiaPriceBase.gameObject.SetActive(false);
		if (m_FlagPriceBase != null)
			m_FlagPriceBase.gameObject.SetActive(false);
		if (m_DragonScalesPriceBase != null)
			m_DragonScalesPriceBase.gameObject.SetActive(false);
		if (m_CashPriceBase != null)
			m_CashPriceBase.gameObject.SetActive(false);

		if (m_DiaBonusBase != null)
			m_DiaBonusBase.gameObject.SetActive(false);

		if (m_SoldoutBase != null)
			m_SoldoutBase.gameObject.SetActive(false);

		if (m_ObjBandHot != null)
			m_ObjBandHot.SetActive(false);
		if (m_ObjBandNew != null)
			m_ObjBandNew.SetActive(false);
		if (m_ObjBandSale != null)
			m_ObjBandSale.SetActive(false);
		if (m_ObjBandBonus != null)
			m_ObjBandBonus.SetActive(false);
		if (m_ObjBandEvent != null)
			m_ObjBandEvent.SetActive(false);
	}

	public void	UpdateProduct(NProductData prodData)
	{
		m_ProductData	= prodData;
		// The stored record is kept only if it belongs to the new data, so a reused cell never
		// buys with a stale record; a null product returns here and leaves the widgets as they
		// were.
		if (m_ProductInst != null && m_ProductInst.ProductData != prodData)
			m_ProductInst	= null;
		if (prodData == null)
			return;

		ClearPriceBase();
		UpdateEvent(prodData);

		// Exactly one price is shown, picked by the first positive field in the order gold, jewel,
		// honor, diamond, flag, dragon scales, cash; a product with no positive price shows none.
		if (prodData.m_GoldPrice > 0)
		{
			if (m_GoldPriceBase != null)
				m_GoldPriceBase.gameObject.SetActive(true);

			if (m_txGoldPrice != null)
				m_txGoldPrice.text = NEncoder.Int32ToStr(prodData.m_GoldPrice);
		}
		else if (prodData.m_JewelPrice > 0)
		{
			if (m_JewelPriceBase != null)
				m_JewelPriceBase.gameObject.SetActive(true);

			if (m_txJewelPrice != null)
				m_txJewelPrice.text = NEncoder.Int32ToStr(prodData.m_JewelPrice);
		}
		else if (prodData.m_HonorPrice > 0)
		{
			if (m_HonorPriceBase != null)
				m_HonorPriceBase.gameObject.SetActive(true);

			if (m_txHonorPrice != null)
				m_txHonorPrice.text = NEncoder.Int32ToStr(prodData.m_HonorPrice);
		}
		else if (prodData.m_DiamondPrice > 0)
		{
			if (m_DiaPriceBase != null)
				m_DiaPriceBase.gameObject.SetActive(true);

			if (m_txDiaPrice != null)
				m_txDiaPrice.text = NEncoder.Int32ToStr(prodData.m_DiamondPrice);
		}
		else if (prodData.m_FlagPrice > 0)
		{
			if (m_FlagPriceBase != null)
				m_FlagPriceBase.gameObject.SetActive(true);

			if (m_txFlagPrice != null)
				m_txFlagPrice.text = NEncoder.Int32ToStr(prodData.m_FlagPrice);
		}
		else if (prodData.m_DragonScalePrice > 0)
		{
			if (m_DragonScalesPriceBase != null)
				m_DragonScalesPriceBase.gameObject.SetActive(true);

			if (m_txDragonScalesPrice != null)
				m_txDragonScalesPrice.text = NEncoder.Int32ToStr(prodData.m_DragonScalePrice);
		}
		else if (prodData.m_CashPrice > 0)
		{
			if (m_CashPriceBase != null)
				m_CashPriceBase.gameObject.SetActive(true);

			// Korean clients show the won sign with m_CashPrice_Kr formatted by GetMoneyString;
			// all others show the dollar sign with m_CashPrice.
			if ( NApplication.GetLanguageCode() == LanguageCode.ko)
			{
				if (m_txCashPrice != null)
					m_txCashPrice.text = string.Format("{0} {1}", "￦", NUtil.GetMoneyString(prodData.m_CashPrice_Kr.ToString()));
			}
			else
			{
				if (m_txCashPrice != null)
					m_txCashPrice.text = string.Format("{0} {1}", "＄", NEncoder.FloatToStr(prodData.m_CashPrice));
			}
		}

		if (m_txProductDesc != null)
			m_txProductDesc.text = prodData.GetProductDescNS();
		if (m_txProductName != null)
			m_txProductName.text = prodData.GetProductNameNS();

		//갱신해줌..
		if (m_txSellingState_RemainCount != null)
			m_txSellingState_RemainCount.gameObject.SetActive(false);

		if (m_txSellingState_SellingState != null)
			m_txSellingState_SellingState.gameObject.SetActive(false);

		if (m_txBuyCondition != null)
			m_txBuyCondition.gameObject.SetActive(false);

		// Same event lookup as UpdateEvent; it turns the event band on only after ClearPriceBase
		// has hidden it.
		NetEventInfo evInfo	= NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopFirstRubyPurchase, prodData.m_ProductIndex);
		if (evInfo != null && evInfo.Data1 > 0)
		{
			if (m_ObjBandEvent != null)
				m_ObjBandEvent.SetActive(true);
		}

		if( NShopInven.sm_Instance != null )
		{
			// A server mark overrides every band set so far, including the event band. It then
			// shows New for mark 1 or Hot for mark 2, and any other mark leaves all bands hidden.
			NetCashProductMarkInfo netCashProductMarkInfo = NShopInven.sm_Instance.FindProductMarkInfo( prodData.m_ProductIndex );
			
			if( netCashProductMarkInfo != null )
			{
				if (m_ObjBandHot != null)
					m_ObjBandHot.SetActive(false);
				if (m_ObjBandNew != null)
					m_ObjBandNew.SetActive(false);
				if (m_ObjBandSale != null)
					m_ObjBandSale.SetActive(false);
				if (m_ObjBandBonus != null)
					m_ObjBandBonus.SetActive(false);
				if (m_ObjBandEvent != null)
					m_ObjBandEvent.SetActive(false);

				switch( netCashProductMarkInfo.mark )
				{
				case 1: //new
					if (m_ObjBandNew != null)
						m_ObjBandNew.SetActive(true);
					break;

				case 2://hit
					if (m_ObjBandHot != null)
						m_ObjBandHot.SetActive(true);
					break;
				}
			}
		}

		// Cash-type products with server info take the restrict window and cap from that info,
		// counting down from their purchase record when one exists. Non-cash products, and
		// products without server info, use the data table's m_maxBuy and product type.
		NetCashProductInfo netCashProductInfo = NShopInven.sm_Instance.FindCashProductInfo( prodData.m_ProductIndex );
		if( netCashProductInfo != null )
		{
			NProductData productData = NDataManager.sm_Instance.FindProductData( prodData.m_ProductIndex );
			
			if( productData != null )
			{
				if( productData.m_ProductType == NProductType.Cash )
				{
					NProductInstance productInstTemp = NShopInven.sm_Instance.FindProductInst(m_ProductData.m_ProductIndex);

					if( productInstTemp != null )
					{
						UpdateLimitCount( productInstTemp, netCashProductInfo );
					}
					else
					{
						UpdateLimitCount( productData, netCashProductInfo );
					}
				}
				else
				{
					if( m_txBuyCondition != null )
					{
						m_txBuyCondition.gameObject.SetActive(true);
						UpdateLimitCount( productData, 0 );
					}
				}
			}
		}
		else
		{
			if( m_ProductData != null )
			{
				NProductInstance productInstTemp = NShopInven.sm_Instance.FindProductInst(m_ProductData.m_ProductIndex);
				
				if( productInstTemp != null )
				{
					// A product with a purchase record shows its limit only while Selling or
					// ApproachingSoldOut; otherwise the label stays hidden from above.
					if( m_ProductData.m_SellingState == NSellingState.Selling
					   || m_ProductData.m_SellingState == NSellingState.ApproachingSoldOut )
					{
						UpdateLimitCount( productInstTemp.ProductData, productInstTemp.BaseInfo.BuyCount );
					}
				}
				else
				{
					NProductData productData = NDataManager.sm_Instance.FindProductData( prodData.m_ProductIndex );
					
					if( productData != null )
					{
						UpdateLimitCount( productData, 0 );
					}
				}
			}
		}
		
		// The cap minus the purchase count is clamped at 0, and at 0 the price and bands are
		// cleared and the localized SoldOut text is shown. For example, sell_restrict_cnt 3 with
		// BuyCount 5 gives -2, which clamps to 0 and shows sold out. Without a purchase record the
		// cover stays hidden.
		if( netCashProductInfo != null )
		{
			NProductInstance productInstTemp = NShopInven.sm_Instance.FindProductInst(m_ProductData.m_ProductIndex);
			
			if( productInstTemp != null )
			{
				int remainCount = (int)netCashProductInfo.sell_restrict_cnt - productInstTemp.BaseInfo.BuyCount;

				if( remainCount < 0 )
					remainCount = 0;

				if( remainCount <= 0 )
				{
					ClearPriceBase();
					if (m_SoldoutBase != null)
					{
						m_SoldoutBase.gameObject.SetActive(true);
						if( null != m_txSoldout )
							m_txSoldout.text = NUtil.Localize("SoldOut");
					}
				}
			}
		}
		else
		{
			NProductInstance productInstTemp = NShopInven.sm_Instance.FindProductInst(m_ProductData.m_ProductIndex);
			
			if( productInstTemp != null )
			{
				// Same rule as above, using m_maxBuy read through the record's own ProductData.
				int remainCount = productInstTemp.ProductData.m_maxBuy - productInstTemp.BaseInfo.BuyCount;

				if( remainCount < 0 )
					remainCount = 0;

				if( remainCount <= 0 )
				{
					ClearPriceBase();
					if (m_SoldoutBase != null)
					{
						m_SoldoutBase.gameObject.SetActive(true);
						if( null != m_txSoldout )
							m_txSoldout.text = NUtil.Localize("SoldOut");
					}
				}
			}
		}

		//-----------

		NCardData	card = null;
		NItemData	item = null;
		int	itemCount	= 1;

		NRewardData.NRewardBase	fixReward	= null;
		NRewardData.NRewardBase	bonusReward	= null;
		// The first reward becomes the fixed reward, and the first reward obtained as ShopBonus
		// becomes the bonus. A product without rewards leaves both null and itemCount at 1.
		if (prodData.m_RewardData != null && prodData.m_RewardData.m_Rewards != null && prodData.m_RewardData.m_Rewards.Count > 0)
		{
			fixReward	= prodData.m_RewardData.m_Rewards[0];
			bonusReward	= prodData.m_RewardData.m_Rewards.Find(s => {return (s.m_RewardObtain == NRewardWay.ShopBonus);});
		}

		if (fixReward != null)
		{
			switch( fixReward.Reposit )
			{
			case NRewardReposit.ItemInven:
				{
					NItemData[] items = fixReward.GetItems();
					if (items != null && items.Length > 0)
						item = items[0];
				}
				break;
			case NRewardReposit.CardInven:
				{
					NCardData[] cards = fixReward.GetCards();
					if (cards != null && cards.Length > 0)
						card = cards[0];
				}
				break;
			case NRewardReposit.GoldInven:
			case NRewardReposit.RubyInven:
			case NRewardReposit.FlagInven:
			case NRewardReposit.CrystalInven:
			case NRewardReposit.DiamondInven:
			case NRewardReposit.HonorInven:
			case NRewardReposit.ScalesInven:
				// Currency stores have no item of their own, so NConstants supplies the item data
				// for that store.
				item = NConstants.GetWealthData( fixReward.Reposit );
				break;
			}

			// The count uses the Min bound of the reward's count.
			itemCount	= fixReward.GetCount(NRewardData.NRewardBase.CountType.Min);
		}

		// Only a bonus paid into the diamond store shows the bonus badge, with its minimum count
		// filled into the localized template.
		if (bonusReward != null && 
			(bonusReward.Reposit == NRewardReposit.DiamondInven))
		{
			if (m_DiaBonusBase != null)
				m_DiaBonusBase.gameObject.SetActive(true);

			if (m_txBonusDia != null)
				m_txBonusDia.text = string.Format(NUtil.Localize("Product_NS_Bonus_Dia"), bonusReward.GetCount(NRewardData.NRewardBase.CountType.Min));
		}

		if( null != m_txProductCount )
		{
			m_txProductCount.text = string.Empty;
		}

		// The old prefab is destroyed before the new one is pushed with this cell's GameObject, so
		// each cell keeps one visual.
		if (m_ProductPrefabObj != null)
		{
			GameObject.Destroy(m_ProductPrefabObj);
			m_ProductPrefabObj = null;
		}

		m_ProductPrefabObj = NManagerBase.sm_BaseInstance.PushDialog(prodData.m_ProductPrefabPath, gameObject);
	}

	/// <summary>
	/// Used for a cash product that has server info but no purchase record. The restrict code picks
	/// the window (1 month, 2 week, 3 day, 4 one-time), and with nothing bought both the remaining
	/// and total slots show sell_restrict_cnt. Any other code empties the text. It also hides the
	/// selling-state label so the limit text stands alone.
	/// </summary>
	void UpdateLimitCount( NProductData productData, NetCashProductInfo netCashProductInfo )
	{
		if( null == m_txBuyCondition )
			return;
		
		m_txBuyCondition.gameObject.SetActive(true);
		
		switch( netCashProductInfo.sell_restrict )
		{
		case 1:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Month"), netCashProductInfo.sell_restrict_cnt, netCashProductInfo.sell_restrict_cnt);
			break;
		case 2:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Week"), netCashProductInfo.sell_restrict_cnt, netCashProductInfo.sell_restrict_cnt );
			break;
		case 3:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Day"), netCashProductInfo.sell_restrict_cnt, netCashProductInfo.sell_restrict_cnt );
			break;
		case 4:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_One"), netCashProductInfo.sell_restrict_cnt );
			break;
		default:
			m_txBuyCondition.text = string.Empty;
			break;
		}

		//제한 타입이 우측으로 갱신되도록 수정함
		if( null != m_txSellingState_SellingState )
		{
			m_txSellingState_SellingState.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Uses the same codes as the data overload, but remaining is sell_restrict_cnt minus the
	/// record's BuyCount, clamped at 0. For example, a cap of 5 with 2 bought passes 3 and 5 to the
	/// weekly template.
	/// </summary>
	void UpdateLimitCount( NProductInstance productInst, NetCashProductInfo netCashProductInfo )
	{
		if( null == m_txBuyCondition )
			return;

		m_txBuyCondition.gameObject.SetActive(true);
		
		int remainCount = (int)netCashProductInfo.sell_restrict_cnt - productInst.BaseInfo.BuyCount;
		
		if( remainCount < 0 )
			remainCount = 0;
		
		switch( netCashProductInfo.sell_restrict )
		{
		case 1:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Month"), remainCount, netCashProductInfo.sell_restrict_cnt );
			break;
		case 2:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Week"), remainCount, netCashProductInfo.sell_restrict_cnt );
			break;
		case 3:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Day"), remainCount, netCashProductInfo.sell_restrict_cnt );
			break;
		case 4:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_One"), remainCount );
			break;
		default:
			m_txBuyCondition.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// Remaining is m_maxBuy minus buyCount, clamped at 0, and the product type picks the window;
	/// for example, LimitCountAccount with m_maxBuy 1 and buyCount 0 passes 1. Cash-type products
	/// return at once, so the label stays hidden as UpdateProduct left it.
	/// </summary>
	void UpdateLimitCount( NProductData productData, int buyCount )
	{
		if( NProductType.Cash == productData.m_ProductType )
		{
			return;
		}

		if( null == m_txBuyCondition )
			return;
		
		m_txBuyCondition.gameObject.SetActive(true);
		
		int remainCount = productData.m_maxBuy - buyCount;
		
		if( remainCount < 0 )
			remainCount = 0;

		switch( productData.m_ProductType )
		{
		case NProductType.LimitCountMonth:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Month"), remainCount, productData.m_maxBuy );
			break;
		case NProductType.LimitCountWeek:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Week"), remainCount, productData.m_maxBuy );
			break;
		case NProductType.LimitCountDay:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_Day"), remainCount, productData.m_maxBuy );
			break;
		case NProductType.LimitCountAccount:
			m_txBuyCondition.text = string.Format(NUtil.Localize("Product_Restrict_One"), remainCount );
			break;
		default:
			m_txBuyCondition.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// The record must be stored before the data overload runs, since that overload keeps
	/// m_ProductInst only when its ProductData matches.
	/// </summary>
	public void UpdateProduct(NProductInstance productInst)
	{
		m_ProductInst	= productInst;
		UpdateProduct(m_ProductInst.ProductData);
	}
}
