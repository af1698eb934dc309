/*
 * Shows one time-limited package entry tied to an event, and enables its buy button only while the
 * product has not been bought yet. Init stores the event and calls UpdateGui, which looks up the
 * product by the event number. The buy path then checks mileage, the in-game currencies and
 * finally the cash price before it starts the session's shop coroutine.
 */
using UnityEngine;

public class NPackageProductLimit : NPanelProductPurchaseGui
{
	public UIButton m_BtnBuy = null;

	/// <summary>
	/// The event's eventNum is used as the product index; a null event leaves the entry untouched.
	/// </summary>
	NetEventInfo m_EventInfo = null;

	public void Init( NetEventInfo eventInfo )
	{
		m_EventInfo	= eventInfo;
		if( m_EventInfo == null )
			return;

		UpdateGui();

	}
	
	public void UpdateGui()
	{
		if( m_EventInfo == null )	return;

		// Null when the product is missing or sold out, which makes both buy handlers return
		// early.
		m_ProdectInst = this.FindProduct( (int)m_EventInfo.eventNum );

		int productCount = 1; // 1개 기준
		bool isBuyAble = true;	// 구매 가능 여부

		// 상품별 구입 한계치가 있고, 구입제한에 걸렸는지 확인위해
		if( NShopInven.sm_Instance != null )
		{
			NProductInstance pi = NShopInven.sm_Instance.FindProductInst( ( int )m_EventInfo.eventNum );
			// With productCount 1, a BuyCount of 0 keeps the button enabled and a BuyCount of 1 or
			// more disables it.
			if( pi != null && pi.BaseInfo.BuyCount >= productCount )
			{
				isBuyAble = false;
			}
		}

		// 구입가능
		if(isBuyAble == true)
		{
			if( m_BtnBuy != null)
			{
				m_BtnBuy.enabled = true;
				m_BtnBuy.SetState(UIButtonColor.State.Normal, true);
			}
		}
		// 구입 불가능
		else
		{
			if(m_BtnBuy != null)
			{
				m_BtnBuy.enabled = false;
				m_BtnBuy.SetState(UIButtonColor.State.Disabled, true);
			}
		}
	}

	NProductInstance FindProduct(int productIndex)
	{
		NProductData findData = NDataManager.sm_Instance.FindProductData(productIndex);

		if (findData == null || findData.m_SellingState == NSellingState.SoldOut)
			return null;

		if (findData.m_ProductIndex == productIndex)
		{
			NProductInstance newInst = new NProductInstance(findData);
			if (newInst != null)
				return newInst;
		}

		return null;
	}

	public void OnClick_Buy()
	{
		if(m_ProdectInst == null)  return;
		// 마일리지 관련 경고 메시지 적용을 위한 추가
		if( m_ProdectInst.IsSaveMileage() == true &&
			// 마일리지 등급이 S라면 마일리지 누적치 소진 경고창을 띄우고 구매 진행여부 확인으로 넘어감
			NShopInven.GetMileageGrade( NUserInstance.sm_Instance.Mileage ) == NShopInven.MileageGrade.Grade_S )
		{
			// The yes/no box calls back by the method name given as a string, so renaming
			// OnPackagePurchase breaks this path.
			NYNMessageBox.OpenMessageBox( NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize( "Message_Shop_Full_MileagePoint" ), this, "OnPackagePurchase" );
		}
		else
		{
			OnPackagePurchase();
		}
	}

	public void OnPackagePurchase()
	{
		if(m_ProdectInst == null){	return;	}	//null 체크

		int goldPrice = m_ProdectInst.GetGoldPrice(false);
		string message = string.Empty;
		string title = string.Empty;
		long deltaValue = 0;
		
		// 골드 체크
		if(goldPrice > 0 && NUserInstance.CheckWealthBalance(WealthType.Gold, goldPrice, out title, out message, out deltaValue) == false)
		{
			NOkMessageBox.OpenMessageBox(title, message);
			return;
		}
		
		// 루비 체크
       	int rubyPrice = m_ProdectInst.GetJewelPrice(false);
        if (rubyPrice > 0 && NUserInstance.CheckWealthBalance(WealthType.Ruby, rubyPrice, 2) == false)
            return;
		
		// 명예의 증표 체크
		int honorPrice = m_ProdectInst.GetHonorPrice(false);
		if(honorPrice > 0 && NUserInstance.CheckWealthBalance(WealthType.Honor, honorPrice, out title, out message) == false)
		{
			NOkMessageBox.OpenMessageBox(title, message);
			return;
		}

		// 캐쉬 체크(유료 결제로 넘어감)
		float cashPrice = m_ProdectInst.GetCashPrice();
		// Any cash price sends the product to the store purchase flow and returns, so the in-game
		// purchase below is never reached for it.
		if(cashPrice > 0)
		{
			{
				if (m_ProdectInst.ProductData != null)
				{
					// 게스트시 구매불가능합니다. 알림창 오픈
					if (NPlatformLoginManager.PlatformType == PlatformCode.Guest)
					{
						NMessageBoxGuestCash.OpenMessagGuestCash(m_ProdectInst.ProductData.m_ProductIndex);
					}
					else if (!AndroidInAppPurchaseManager.Client.IsConnected)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize(string.Empty), NUtil.Localize("Message_CashShop_GoogleStore_Connect_Failed"), null);
						return;
					}
					else
					{
						NPopupNoTouchBox.OpenPopupNoTouchBox(true);

						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopRequestPurchaseID(m_ProdectInst.ProductData.m_ProductIndex));
					}
				}
			}
			return;
		}

		// Tells the in-game purchase whether a repurchase discount event is still running for this
		// product.
		bool useSaleEvent = NEventInven.sm_Instance.IsRemainTimeEvent( NEventType.ShopRepurchaseDiscount, m_ProdectInst.ProductData.m_ProductIndex );
				
		NSession.sm_Session.StartCoroutine( NSession.sm_Session.Process_ShopPurchase( m_ProdectInst, useSaleEvent ) );
	}
}
