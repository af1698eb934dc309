/*
 * Shows a shop product's purchase popup and carries out the purchase. InitProductPurchaseGui
 * stores the product and the serial-sale flag. Start then renders the popup through
 * UpdateProductPurchaseGui, and Update redraws the discounted price every frame. The Yes button
 * runs the purchase: in-game currencies are checked against the user's balances, and cash products
 * go to the platform store. The prev and next package buttons swap the shown product to a
 * neighbour in the same need-group and render the popup again.
 */
using UnityEngine;
using GameLoad;
using System.Collections.Generic;

public class NPanelProductPurchaseGui : NGuiBase
{
	/// <summary>
	/// Singleton handle, set in Awake and cleared in OnDestroy, so other code can reach the open
	/// popup.
	/// </summary>
	public static NPanelProductPurchaseGui sm_Instance;

	/// <summary>
	/// The product being shown; InitProductPurchaseGui sets it, and so do the package prev and next
	/// handlers.
	/// </summary>
	protected NProductInstance m_ProdectInst;
	/// <summary>
	/// When true, the price getters return the serial-sale price instead of the normal one.
	/// </summary>
	private bool m_SerialSale = false;

	public UILabel m_txYes;
	public UIButton m_BtnPurchase;
	public UISprite m_spGold;
	public UISprite m_spJewel;
	public UISprite m_spHonor;
	public UISprite m_spDia;
	public UISprite m_spFlag;
	public UISprite m_spDragonScales;
	public UISprite m_spCash;
	public UILabel m_txGold;
	public UILabel m_txJewel;
	public UILabel m_txHonor;
	public UILabel m_txDia;
	public UILabel m_txFlag;
	public UILabel m_txDragonScales;
	public UILabel m_txCash;
	public UILabel m_txCashDesc;
	public UILabel m_txProductName;
	public UILabel m_txGiveCount;
	public UILabel m_txBuyCondition;
	public GameObject m_PrefabContainer = null;
	/// <summary>
	/// Icon created under m_PrefabContainer; each render destroys it and builds a new one, so icons
	/// do not pile up.
	/// </summary>
	private GameObject m_ObjProductIcon = null;
	public Transform m_DiaBonusBase;
	public UILabel m_txBonusDia;
	public GameObject m_ObjBandHot;
	public GameObject m_ObjBandNew;
	public GameObject m_ObjBandSale;
	public GameObject m_ObjBandBonus;
	public GameObject m_ObjBandEvent = null;

	public UILabel m_txPackage;
	public GameObject m_BtnPackagePrev;
	public GameObject m_BtnPackageNext;
	public UILabel m_TxPolicy;

	/// <summary>
	/// Neighbours in the package group, filled by UpdatePackageProduct and read by the prev and
	/// next click handlers.
	/// </summary>
	private NProductData m_NeedProductPrev = null;
	private NProductData m_NeedProductNext = null;

	private void Awake() 
	{
		// Set in Awake rather than Start so the instance exists as soon as the object is created,
		// before Start runs.
		sm_Instance = this;
	}

	protected override void Start()
	{
		// Cleared before the first render; UpdatePackageProduct only fills them for products with
		// a need group above zero.
		m_NeedProductPrev = null;
		m_NeedProductNext = null;

		base.Start();

		// InitProductPurchaseGui must run before Start; otherwise m_ProdectInst is null and the
		// render only logs and returns.
		UpdateProductPurchaseGui(m_ProdectInst, m_SerialSale);

		if (NShopInven.sm_Instance != null && m_TxPolicy != null)
			NShopInven.sm_Instance.UpdatePolicyGui(m_TxPolicy);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();

		sm_Instance = null;
	}

	private void Update()
	{
		// Redraws the active price label every frame, so a discount countdown that runs out shows
		// the normal price again without reopening the popup.
		UpdateEventDiscount ();
	}

	public void OnClick_Policy()
	{
		if(NShopInven.sm_Instance != null)
			NShopInven.sm_Instance.OpenWebPagePolicy ();
	}

	public void OnClick_Yes()
	{
		if (m_ProdectInst == null)
			return;

		// If this purchase would add mileage while the user's mileage is already grade S, a yes/no
		// box warns first. The box calls back by the method name "ShopPurchanse", so renaming that
		// method breaks this path.
		if (true == m_ProdectInst.IsSaveMileage() && NShopInven.MileageGrade.Grade_S == NShopInven.GetMileageGrade(NUserInstance.sm_Instance.Mileage))
		{
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Full_MileagePoint"), this, "ShopPurchanse", null, string.Empty);
		}
		else
		{
			ShopPurchanse();
		}
	}

	public void ShopPurchanse()
	{
		if (m_ProdectInst == null)
			return;

		// Discount percentage; it stays 0 when no repurchase-discount event is running for this
		// product, so prices pass through unchanged.
		float httpEventRate = 0.0f;

		bool bEnableEvent = NEventInven.sm_Instance.IsRemainTimeEvent (NEventType.ShopRepurchaseDiscount, m_ProdectInst.ProductData.m_ProductIndex);
		if (bEnableEvent) 
		{
			NetEventInfo httpEventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, m_ProdectInst.ProductData.m_ProductIndex);
			if (httpEventInfo != null)
			{
				// UserData1 is used first, and Data1 only when UserData1 is zero, the same rule
				// UpdateEvent uses for display.
				httpEventRate = httpEventInfo.UserData1;
				if (httpEventRate == 0.0f)
					httpEventRate = httpEventInfo.Data1;
			}
		}

		int needGold		= m_ProdectInst.GetGoldPrice (m_SerialSale);

		string errKey = string.Empty;
		string errKeyword = string.Empty;
		long remain1 = 0;
		
		// Checks run in the order gold, ruby, honor, flag, and the first shortfall stops the
		// purchase with an error box. Only the ruby and honor prices are reduced by the event
		// rate; gold and flag are checked at full price.
		if (needGold > 0 && false == NUserInstance.CheckWealthBalance(WealthType.Gold, needGold, out errKeyword, out errKey, out remain1, 0))
		{
			NOkMessageBox.OpenMessageBox (errKeyword, errKey, null, string.Empty);
			return;
		}

		int needJewel		= m_ProdectInst.GetJewelPrice (m_SerialSale);
		// Subtracts the rounded percentage; for example, 250 jewels at rate 15 gives 37.5, which
		// rounds away from zero to 38, so 212 is required.
		needJewel -= (int)System.Math.Round(needJewel * httpEventRate / 100.0f, System.MidpointRounding.AwayFromZero);

		// This overload takes no error outputs, so no message box is opened here when the check
		// fails.
		if (needJewel > 0 && false == NUserInstance.CheckWealthBalance(WealthType.Ruby, needJewel, 2))
			return;

		int needHonor		= m_ProdectInst.GetHonorPrice (m_SerialSale);
		needHonor -= (int)System.Math.Round(needHonor * httpEventRate / 100.0f, System.MidpointRounding.AwayFromZero);

		if (needHonor > 0 && false == NUserInstance.CheckWealthBalance(WealthType.Honor, needHonor, out errKeyword, out errKey))
		{
			NOkMessageBox.OpenMessageBox (errKeyword, errKey, null, string.Empty);
			return;
		}

		int needFlag		= m_ProdectInst.GetFlagPrice (m_SerialSale);

		if (needFlag > 0 && false == NUserInstance.CheckWealthBalance(WealthType.Flag, needFlag, out errKeyword, out errKey))
		{
			NOkMessageBox.OpenMessageBox (errKeyword, errKey, null, string.Empty);
			return;
		}

		float needCash		= m_ProdectInst.GetCashPrice ();

		// A positive cash price sends the purchase to the platform store instead of the in-game
		// purchase coroutine. If ProductData is null here, nothing happens and the popup stays
		// open.
		if (needCash > 0)
		{
			if(m_ProdectInst.ProductData != null)
			{
				// Guest accounts get the guest-cash message box for this product instead of the
				// store purchase, and the popup closes.
				if(NPlatformLoginManager.PlatformType == PlatformCode.Guest)
				{
					NMessageBoxGuestCash.OpenMessagGuestCash(m_ProdectInst.ProductData.m_ProductIndex);
					OnClick_Close ();
				}
				else
				{
					// Stops with a message if the store client is not connected, leaving the popup
					// open so the user can retry.
					if(AndroidInAppPurchaseManager.Client.IsConnected == false)
					{
						NOkMessageBox.OpenMessageBox (NUtil.Localize (string.Empty), NUtil.Localize ("Message_CashShop_GoogleStore_Connect_Failed"), null, string.Empty);
						return;
					}

					// 결제 시작
					NPopupNoTouchBox.OpenPopupNoTouchBox(true);
					// The no-touch popup opened just before this blocks input while the coroutine
					// requests a purchase ID from the server.
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopRequestPurchaseID(m_ProdectInst.ProductData.m_ProductIndex));
					OnClick_Close ();
				}
			}
		}
		else
		{
			// In-game currency purchase: the coroutine gets bEnableEvent so the server request can
			// know whether the repurchase discount applied.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(m_ProdectInst, bEnableEvent, null, true));
			OnClick_Close ();
		}
	}

	/// <summary>
	/// Only stores the values; it does not render. Call it before Start, or call
	/// UpdateProductPurchaseGui afterwards.
	/// </summary>
	public void InitProductPurchaseGui(NProductInstance proInst, bool serialSale = false)
	{
		m_ProdectInst = proInst;
		m_SerialSale = serialSale;
	}

	/// <summary>
	/// Writes the price into txPrice only when a repurchase-discount event exists for the product;
	/// with no event the label is left as it is. The event ends at resetDate plus Data4 minutes,
	/// compared against server time, or local time when there is no session.
	/// </summary>
	private void UpdateEvent(NProductInstance productInst, UILabel txPrice, int price)
	{
		if (productInst == null)
			return;
		
		if (NEventInven.sm_Instance != null) 
		{
			NetEventInfo httpEventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, productInst.ProductData.m_ProductIndex);
			if (httpEventInfo != null)
			{
				float httpEventRate = 0.0f;
				
				httpEventRate = httpEventInfo.UserData1;
				if (httpEventRate == 0.0f)
					httpEventRate = httpEventInfo.Data1;
				
				string timeString = string.Empty;
				
				System.DateTime serverTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
				
				System.DateTime eventDateTime = httpEventInfo.resetDate.AddMinutes(httpEventInfo.Data4);
				System.TimeSpan diffTime = (eventDateTime - serverTime);
				
				double restSecond = diffTime.TotalSeconds;
				
				if (restSecond > 0)
				{
					// timeString is only filled while time remains.
					timeString = NUtil.GetTimeString(diffTime);
				}
				
				// While the event is running, the label shows the original price struck through,
				// followed by the discounted one. For example, price 300 at rate 15 takes off 45
				// and shows 300 struck through, then 255.
				if (serverTime < eventDateTime && restSecond > 0)
				{
					if (txPrice != null)
					{
						string priceString = NUtil.GetMoneyString (NEncoder.Int32ToStr (price));
						int discountPrice = (int)System.Math.Round (price * httpEventRate / 100.0f, System.MidpointRounding.AwayFromZero);
						price -= discountPrice;
						string discountString = NUtil.GetMoneyString (NEncoder.Int32ToStr (price));
						if (txPrice != null)
							txPrice.text = string.Format ("[s]{0}[/s] {1}", priceString, discountString);
					}
				}
				else
				{
					// After the event has ended, the plain price is shown again, which clears the
					// struck-through text left from earlier frames.
					string priceString = NUtil.GetMoneyString (NEncoder.Int32ToStr (price));
					if (txPrice != null)
						txPrice.text = priceString;
				}
			}
		}
	}

	/// <summary>
	/// Uses the same currency priority as the price display in UpdateProductPurchaseGui, so the
	/// discount lands on the label that is showing. Cash prices are never discounted here.
	/// </summary>
	void UpdateEventDiscount()
	{
		if (this.m_ProdectInst == null)
			return;

		if (this.m_ProdectInst.GetGoldPrice(m_SerialSale) > 0)
		{
			int price = this.m_ProdectInst.GetGoldPrice(m_SerialSale);
			UpdateEvent(this.m_ProdectInst, this.m_txGold, price);
		}
		else if (this.m_ProdectInst.GetJewelPrice(m_SerialSale) > 0)
		{
			int price = this.m_ProdectInst.GetJewelPrice(m_SerialSale);
			UpdateEvent(this.m_ProdectInst, this.m_txJewel, price);
		}
		else if (this.m_ProdectInst.GetHonorPrice(m_SerialSale) > 0)
		{
			int price = this.m_ProdectInst.GetHonorPrice(m_SerialSale);
			UpdateEvent(this.m_ProdectInst, this.m_txHonor, price);
		}
		else if (this.m_ProdectInst.GetDiamondPrice(m_SerialSale) > 0)
		{
			int price = this.m_ProdectInst.GetDiamondPrice(m_SerialSale);
			UpdateEvent(this.m_ProdectInst, this.m_txDia, price);
		}
		else if (this.m_ProdectInst.GetFlagPrice(m_SerialSale) > 0)
		{
			int price = this.m_ProdectInst.GetFlagPrice(m_SerialSale);
			UpdateEvent(this.m_ProdectInst, this.m_txFlag, price);
		}
		else if (this.m_ProdectInst.GetDragonScalesPrice(m_SerialSale) > 0)
		{
			int price = this.m_ProdectInst.GetDragonScalesPrice(m_SerialSale);
			UpdateEvent(this.m_ProdectInst, this.m_txDragonScales, price);
		}
	}

	/// <summary>
	/// Renders the whole popup from m_ProdectInst. It first hides every currency sprite, band and
	/// condition label, then turns on only what applies. proInst is used only for the icon prefab
	/// path.
	/// </summary>
	void UpdateProductPurchaseGui(NProductInstance proInst, bool serialSale)
	{
		if (this.m_ProdectInst == null)
		{
			Debug.Log("UpdateProductPurchaseGui::m_ProdectInst is null");
			return;
		}
		if (this.m_ProdectInst.ProductData == null)
		{
			Debug.Log("UpdateProductPurchaseGui::ProductData,m_ItemData is null");
			return;
		}

		// This runs before the sprites are hidden, so it only updates text; the dragon scales
		// sprite is turned on further down only if that is the shown currency.
		int price = this.m_ProdectInst.GetDragonScalesPrice(m_SerialSale);
		UpdateEvent(this.m_ProdectInst, this.m_txDragonScales, price);

		if (this.m_txProductName != null)
			this.m_txProductName.text = this.m_ProdectInst.ProductData.GetProductNameNS();

		if (this.m_txYes != null)
		{
			if (serialSale)
				this.m_txYes.text = NUtil.Localize("Label_Shop_Serial_Buy");
			else
				this.m_txYes.text = NUtil.Localize("Label_Shop_Buy");
		}

		if (m_spGold)
			m_spGold.gameObject.SetActive(false);
		
		if (m_spJewel)
			m_spJewel.gameObject.SetActive(false);
		
		if (m_spHonor)
			m_spHonor.gameObject.SetActive(false);
		
		if (m_spDia)
			m_spDia.gameObject.SetActive(false);

		if (m_spFlag)
			m_spFlag.gameObject.SetActive(false);

		if (m_spDragonScales)
			m_spDragonScales.gameObject.SetActive(false);

		if (m_spCash)
			m_spCash.gameObject.SetActive(false);

		if (m_DiaBonusBase != null)
			m_DiaBonusBase.gameObject.SetActive(false);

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

		if (m_txBuyCondition != null)
			m_txBuyCondition.gameObject.SetActive(false);

		// The event band is shown when a first-ruby-purchase event with Data1 above zero exists
		// for this product.
		NetEventInfo httpEventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopFirstRubyPurchase, this.m_ProdectInst.ProductData.m_ProductIndex);
		if (httpEventInfo != null && httpEventInfo.Data1 > 0)
		{
			if (m_ObjBandEvent != null)
				m_ObjBandEvent.SetActive(true);
		}

		if (NShopInven.sm_Instance != null)
		{
			// A mark entry overrides the bands set above, including the event band. Mark 1 shows
			// New, mark 2 shows Hot, and any other value leaves every band hidden.
			NetCashProductMarkInfo markInfo = NShopInven.sm_Instance.FindProductMarkInfo(this.m_ProdectInst.ProductData.m_ProductIndex);
			if (markInfo != null)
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

				switch (markInfo.mark)
				{
					case 1:
						{
							if (m_ObjBandNew != null)
								m_ObjBandNew.SetActive(true);
							break;
						}
					case 2:
						{
							if (m_ObjBandHot != null)
								m_ObjBandHot.SetActive(true);
							break;
						}
				}
			}
		}

		// Buy-limit text. For cash product info on a Cash product, the limit comes from the owned
		// instance if there is one, otherwise from the static data. A non-Cash product with cash
		// info uses a buy count of 0.
		NetCashProductInfo cashProductInfo = NShopInven.sm_Instance.FindCashProductInfo(this.m_ProdectInst.ProductData.m_ProductIndex);
		if (cashProductInfo != null)
		{
			NProductData productData = NDataManager.sm_Instance.FindProductData(this.m_ProdectInst.ProductData.m_ProductIndex);
			if (productData != null)
			{
				if (productData.m_ProductType == NProductType.Cash)
				{
					string limitString = string.Empty;
					NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(this.m_ProdectInst.ProductData.m_ProductIndex);
					if (productInst != null)
						limitString = NShopInven.sm_Instance.GetLimitCount(productInst, cashProductInfo);
					else
						limitString = NShopInven.sm_Instance.GetLimitCount(productData, cashProductInfo);

					if (m_txBuyCondition != null)
					{
						m_txBuyCondition.gameObject.SetActive(true);
						m_txBuyCondition.text = limitString;
					}
				}
				else
				{
					string limitString = string.Empty;
					limitString = NShopInven.sm_Instance.GetLimitCount(productData, 0);

					if (m_txBuyCondition != null)
					{
						m_txBuyCondition.gameObject.SetActive(true);
						m_txBuyCondition.text = limitString;
					}
				}
			}
		}
		else if (this.m_ProdectInst.ProductData != null)
		{
			// Without cash info, an owned instance shows its limit with the real buy count, but
			// only while the product is selling or close to sold out. A product that is not owned
			// shows the limit with a count of 0.
			NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(this.m_ProdectInst.ProductData.m_ProductIndex);
			if (productInst != null)
			{
				if (m_ProdectInst.ProductData.m_SellingState == NSellingState.Selling || m_ProdectInst.ProductData.m_SellingState == NSellingState.ApproachingSoldOut)
				{
					string limitString = string.Empty;
					limitString = NShopInven.sm_Instance.GetLimitCount(productInst.ProductData, (int)productInst.BaseInfo.BuyCount);
					if (m_txBuyCondition != null)
					{
						m_txBuyCondition.gameObject.SetActive(true);
						m_txBuyCondition.text = limitString;
					}
				}
			}
			else
			{
				NProductData productData = NDataManager.sm_Instance.FindProductData(this.m_ProdectInst.ProductData.m_ProductIndex);
				if (productData != null)
				{
					string limitString = string.Empty;
					limitString = NShopInven.sm_Instance.GetLimitCount(productData, 0);
					if (m_txBuyCondition != null)
					{
						m_txBuyCondition.gameObject.SetActive(true);
						m_txBuyCondition.text = limitString;
					}
				}
			}
		}

		// Runs before the price display. It may disable the buy button and change its label
		// depending on package-group progress.
		UpdatePackageProduct ();

		// Exactly one currency is shown: the first one with a positive price, in the order gold,
		// jewel, honor, diamond, flag, dragon scales, cash.
		if (this.m_ProdectInst.GetGoldPrice(m_SerialSale) > 0)
		{
			if (m_spGold)
				m_spGold.gameObject.SetActive(true);

			if (m_txGold)
				m_txGold.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_ProdectInst.GetGoldPrice(m_SerialSale)));
		}
		else if (this.m_ProdectInst.GetJewelPrice(m_SerialSale) > 0)
		{
			if (m_spJewel)
				m_spJewel.gameObject.SetActive(true);

			if (m_txJewel)
				m_txJewel.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_ProdectInst.GetJewelPrice(m_SerialSale)));
		}
		else if (this.m_ProdectInst.GetHonorPrice(m_SerialSale) > 0)
		{
			if (m_spHonor)
				m_spHonor.gameObject.SetActive(true);

			if (m_txHonor)
				m_txHonor.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_ProdectInst.GetHonorPrice(m_SerialSale)));
		}
		else if (this.m_ProdectInst.GetDiamondPrice(m_SerialSale) > 0)
		{
			if (m_spDia)
				m_spDia.gameObject.SetActive(true);

			if (m_txDia)
				m_txDia.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_ProdectInst.GetDiamondPrice(m_SerialSale)));
		}
		else if (this.m_ProdectInst.GetFlagPrice(m_SerialSale) > 0)
		{
			if (m_spFlag)
				m_spFlag.gameObject.SetActive(true);
			
			if (m_txFlag)
				m_txFlag.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_ProdectInst.GetFlagPrice(m_SerialSale)));
		}
		else if (this.m_ProdectInst.GetDragonScalesPrice(m_SerialSale) > 0)
		{
			if (m_spDragonScales)
				m_spDragonScales.gameObject.SetActive(true);
			
			if (m_txDragonScales)
				m_txDragonScales.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_ProdectInst.GetDragonScalesPrice(m_SerialSale)));
		}
		else if (this.m_ProdectInst.GetCashPrice() > 0)
		{
			if (m_spCash)
				m_spCash.gameObject.SetActive(true);
			
			// Korean language shows the won price from m_CashPrice_Kr; every other language shows
			// m_CashPrice with a dollar sign.
			if (NApplication.GetLanguageCode() == LanguageCode.ko)
			{
				if (m_txCash)
					m_txCash.text = string.Format("{0} {1}", "￦", NUtil.GetMoneyString(this.m_ProdectInst.ProductData.m_CashPrice_Kr.ToString()));
			}
			else
			{
				if (m_txCash)
					m_txCash.text = string.Format("{0} {1}", "＄", NEncoder.FloatToStr(this.m_ProdectInst.ProductData.m_CashPrice));
			}
		}
		else
		{
			// With no positive price at all, the listed product indices show a centred free label
			// on the jewel or honor sprite. Any other free product shows no price.
			if (this.m_ProdectInst.ProductData.m_ProductIndex == 10101 ||
			    this.m_ProdectInst.ProductData.m_ProductIndex == 10201)
			{
				if (m_spJewel)
					m_spJewel.gameObject.SetActive(true);

				if (m_txJewel)
				{
					m_txJewel.text = NUtil.Localize("Label_Shop_Sale_Free");
					m_txJewel.alignment = NGUIText.Alignment.Center;
				}
			}
			else if (this.m_ProdectInst.ProductData.m_ProductIndex == 10104 ||
			         this.m_ProdectInst.ProductData.m_ProductIndex == 10204 ||
			         this.m_ProdectInst.ProductData.m_ProductIndex == 10305)
			{
				if (m_spHonor)
					m_spHonor.gameObject.SetActive(true);

				if (m_txHonor)
				{
					m_txHonor.text = NUtil.Localize("Label_Shop_Sale_Free");
					m_txHonor.alignment = NGUIText.Alignment.Center;
				}
			}
		}
		
		if (m_txCashDesc != null)
			m_txCashDesc.text = this.m_ProdectInst.ProductData.GetProductDetailDescNS();

		if (m_PrefabContainer != null)
		{
			if (m_ObjProductIcon != null)
			{
				Destroy(m_ObjProductIcon);
				m_ObjProductIcon = null;
			}

			// The previous icon is destroyed before this, so re-rendering after prev or next
			// leaves one icon only.
			m_ObjProductIcon = NManagerBase.sm_BaseInstance.CreateGui(proInst.ProductData.m_ProductPrefabPath, m_PrefabContainer, CachingType.Mortality_LoadStep);
		}

		NCardData cardData = null;
		NItemData itemData = null;
		int giveCount = 1;

		NRewardData.NRewardBase retard = null;
		NRewardData.NRewardBase retardBonus = null;

		// Only the first reward is used for the main reward, and only the first entry obtained as
		// a shop bonus is used for the bonus.
		if (m_ProdectInst.ProductData.m_RewardData != null && m_ProdectInst.ProductData.m_RewardData.m_Rewards != null && m_ProdectInst.ProductData.m_RewardData.m_Rewards.Count > 0)
		{
			retard = m_ProdectInst.ProductData.m_RewardData.m_Rewards[0];

			retardBonus = m_ProdectInst.ProductData.m_RewardData.m_Rewards.Find 
			(delegate(NRewardData.NRewardBase obj)
			 {
					return (NRewardWay.ShopBonus == obj.m_RewardObtain);
				}
			);
		}

		if (retard != null)
		{
			// Item and card rewards take their first entry. Currency stores map to that currency's
			// wealth item data through NConstants.
			switch(retard.Reposit)
			{
			case NRewardReposit.ItemInven:
				{
					NItemData[] item = retard.GetItems();
						if(item != null && item.Length > 0)
						{
							itemData = item[0];
						}
				}
				break;
			case NRewardReposit.CardInven:
				{
					NCardData[] card = retard.GetCards();
						if(card != null && card.Length > 0)
						{
							cardData = card[0];
						}
				}
				break;
			case NRewardReposit.GoldInven:
			case NRewardReposit.RubyInven:
			case NRewardReposit.FlagInven:
			case NRewardReposit.CrystalInven:
			case NRewardReposit.DiamondInven:
			case NRewardReposit.HonorInven:
			case NRewardReposit.ScalesInven:
				{
					itemData = NConstants.GetWealthData(retard.Reposit);
				}
				break;
			}

			// giveCount uses the minimum count of a reward that has a count range.
			giveCount = retard.GetCount(NRewardData.NRewardBase.CountType.Min);
		}

		if (retardBonus != null)
		{
			// Only a diamond shop bonus is shown; other bonus stores leave the bonus box hidden.
			if(retardBonus.Reposit == NRewardReposit.DiamondInven)
			{
				if (m_DiaBonusBase != null)
					m_DiaBonusBase.gameObject.SetActive(true);

				if (m_txBonusDia != null)
					m_txBonusDia.text = string.Format(NUtil.Localize("Product_NS_Bonus_Dia"), retardBonus.GetCount(NRewardData.NRewardBase.CountType.Min));
			}
		}
	}

	/// <summary>
	/// Enables the buy button with the buy label, or disables it. A disabled button shows the
	/// sold-out label when soldout is true, and the cannot-buy label otherwise.
	/// </summary>
	private void UpdatePurchaseButton(bool normal, bool soldout=false)
	{
		if (normal)
		{
			if(m_BtnPurchase != null)
			{
				m_BtnPurchase.enabled = true;
				m_BtnPurchase.SetState(UIButtonColor.State.Normal, true);
			}
			if(m_txYes != null)
			{
				m_txYes.text = NUtil.Localize("Label_Shop_Buy");
			}
		}
		else
		{
			if(m_BtnPurchase != null)
			{
				m_BtnPurchase.enabled = false;
				m_BtnPurchase.SetState(UIButtonColor.State.Disabled, true);
			}
			if(!soldout)
			{
				if(m_txYes != null)
				{
					m_txYes.text = NUtil.Localize("Label_Shop_CanNotBuy");
				}
			}
			else
			{
				if(m_txYes != null)
				{
					m_txYes.text = NUtil.Localize("SoldOut");
				}
			}
		}
	}

	private void UpdatePackageProduct()
	{
		NetCashProductInfo cashProductInfo = NShopInven.sm_Instance.FindCashProductInfo(this.m_ProdectInst.ProductData.m_ProductIndex);

		// Resets the button to buyable first, so a disabled state left by the previously shown
		// package does not carry over.
		if(m_BtnPurchase != null)
		{
			m_BtnPurchase.enabled = true;
			m_BtnPurchase.SetState(UIButtonColor.State.Normal, true);
		}
		if(m_txYes != null)
		{
			m_txYes.text = NUtil.Localize("Label_Shop_Buy");
		}
		
		if(m_txPackage != null)
			m_txPackage.gameObject.SetActive(false);
		
		if(m_BtnPackagePrev != null)
			m_BtnPackagePrev.SetActive(false);
		
		if(m_BtnPackageNext != null)
			m_BtnPackageNext.SetActive(false);
		
		if(NShopInven.sm_Instance != null && m_ProdectInst != null && m_ProdectInst.ProductData != null && m_ProdectInst.ProductData.m_needGroup > 0)
		{
			m_NeedProductPrev = null;
			m_NeedProductNext = null;
			
			List<NProductData> listGroupPackage = NShopInven.sm_Instance.FindProductListByNeedGroup(m_ProdectInst.ProductData);
			// The previous product is the last entry in list order with a lower index, and the
			// next product is the first entry with a higher index. For example, with indices 501,
			// 502 and 503 and current 502, prev is 501 and next is 503.
			foreach(NProductData pd in listGroupPackage)
			{
				if(pd.m_ProductIndex < m_ProdectInst.ProductData.m_ProductIndex)
				{
					m_NeedProductPrev = pd;
				}
			}
			foreach(NProductData pd in listGroupPackage)
			{
				if(pd.m_ProductIndex > m_ProdectInst.ProductData.m_ProductIndex)
				{
					m_NeedProductNext = pd;
					break;
				}
			}
			
			if(m_NeedProductPrev != null)
			{
				if(m_BtnPackagePrev != null)
					m_BtnPackagePrev.SetActive(true);
				
				// Buying stays locked until the previous package is owned and bought at least
				// sell_restrict_cnt times. That limit is taken from the current product's cash
				// info, and the check is skipped when that info is null.
				NProductInstance needInst = NShopInven.sm_Instance.FindProductInst(m_NeedProductPrev.m_ProductIndex);
				if(needInst != null)
				{
					if(cashProductInfo != null)
					{
						if(needInst.BaseInfo.BuyCount < cashProductInfo.sell_restrict_cnt)
						{
							UpdatePurchaseButton(false);
						}
					}
				}
				else
				{
					UpdatePurchaseButton(false);
				}
			}
			else
			{
				UpdatePurchaseButton(true);
			}
			
			// Runs after the prev check, so reaching the buy limit on this product overrides the
			// label with sold out.
			NProductInstance nowInst = NShopInven.sm_Instance.FindProductInst(m_ProdectInst.ProductData.m_ProductIndex);
			if(nowInst != null)
			{
				if(cashProductInfo != null)
				{
					if(nowInst.BaseInfo.BuyCount >= cashProductInfo.sell_restrict_cnt)
					{
						UpdatePurchaseButton(false, true);
					}
				}
			}
			
			if(m_NeedProductNext != null)
			{
				if(m_BtnPackageNext != null)
					m_BtnPackageNext.SetActive(true);
				
				NProductInstance needInst = NShopInven.sm_Instance.FindProductInst(m_NeedProductNext.m_ProductIndex);
				// The next-package hint appears only when the next package is not owned yet and
				// this one has not reached its limit, or is not owned either.
				if(needInst == null)
				{
					if(nowInst == null)
					{
						if(m_txPackage != null)
						{
							m_txPackage.text = NUtil.Localize("Label_Shop_NextPackageOpen");
							m_txPackage.gameObject.SetActive(true);
						}
					}
					else
					{
						if(nowInst != null)
						{
							if(cashProductInfo != null)
							{
								if(nowInst.BaseInfo.BuyCount < cashProductInfo.sell_restrict_cnt)
								{
									if(m_txPackage != null)
									{
										m_txPackage.text = NUtil.Localize("Label_Shop_NextPackageOpen");
										m_txPackage.gameObject.SetActive(true);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	public void OnClick_PackagePrev()
	{
		if(m_NeedProductPrev == null)
			return;
		
		// Navigation builds a fresh instance from static data and renders with serialSale false.
		// That replaces m_ProdectInst, and the following render also refreshes the prev and next
		// targets.
		NProductInstance proInst = new NProductInstance(m_NeedProductPrev);
		if(proInst == null)
			return;
		
		m_ProdectInst = proInst;
		UpdateProductPurchaseGui(this.m_ProdectInst, false);
	}
	
	public void OnClick_PackageNext()
	{
		if(m_NeedProductNext == null)
			return;
		
		NProductInstance proInst = new NProductInstance(m_NeedProductNext);
		if(proInst == null)
			return;
		
		m_ProdectInst = proInst;
		UpdateProductPurchaseGui(this.m_ProdectInst, false);
	}
}
