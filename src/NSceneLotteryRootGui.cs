/*
 * Runs the result screen for a drawn card or item. Start hides the result widgets, and an
 * UpdateLotteryRootGuiFor* call later shows the matching panel and grade icons, then calls
 * SetRetryButton and UpdateSaleGui in that order. SetRetryButton stores the chosen currency flags,
 * the retry cost and any repurchase-discount event in fields. Update re-runs UpdateEvent each
 * frame so the countdown and discounted cost stay current, and OnClick_ReTry reads the same fields
 * to start a purchase. Close and serial sale clear NShopInven's pending items and cards, then
 * leave through NLotteryManager.
 */
using UnityEngine;
using System;

public class NSceneLotteryRootGui : NSceneRootGuiBase
{
    public static NSceneLotteryRootGui sm_Instance = null;

    public NUpdateItemInfo m_ItemInfo;
    /// <summary>
    /// A second item display that gets the same item instance but is never shown or hidden here.
    /// </summary>
    public NUpdateItemInfo m_ItemInfo_In;
    public NUpdateCardInstInfo m_CardInfo;
    /// <summary>
    /// Each child is one grade icon; the first N children are shown for grade N.
    /// </summary>
    public UIGrid m_GradeGrid;
    
    public GameObject m_btnSale;          // 자동구매 버튼
    public GameObject m_BtnClose;       // 확인 버튼
    public GameObject m_SpGoldIcon;     // 구매금액 골드 아이콘 표시
    public GameObject m_SpJewelIcon;    // 구매금액 개화 아이콘 표시
    /// <summary>
    /// Discount panel, shown only from UpdateSaleGui when the product has a serial-sale rate.
    /// </summary>
    public GameObject m_SpSale;
    public UILabel    m_TxSaleValue;   // 구매금액 할인 비율
    public UILabel    m_TxSalePrice;    // 구매금액

    public GameObject m_BtnSkip;
    public GameObject m_BtnRetry;
    public UISprite m_spGold;
    public UISprite m_spJewel;
    public UISprite m_spMedal;
    public UISprite m_spHonor;
    /// <summary>
    /// Holds either the plain retry cost or the struck-through cost followed by the discounted
    /// cost.
    /// </summary>
    public UILabel m_LbRetryCost;

    /// <summary>
    /// Banner for a running repurchase-discount event, toggled by UpdateEvent and SetRetryButton.
    /// </summary>
    public GameObject m_WgSale;
    public UILabel m_TxSale;

    /// <summary>
    /// Set by SetRetryButton; while null, UpdateEvent and therefore Update do nothing.
    /// </summary>
    NetEventInfo m_EventInfo;

    public NSkillInvenGui m_SkillInvenGui;

    /// <summary>
    /// At most one of these four flags is true; SetRetryButton picks one in the order gold, jewel,
    /// medal, honor.
    /// </summary>
    [HideInInspector]
    bool m_bShowGold = false;
    [HideInInspector]
    bool m_bShowJewel = false;
    [HideInInspector]
    bool m_bShowMedal = false;
    [HideInInspector]
    bool m_bShowHonor = false;
    /// <summary>
    /// Undiscounted price of one retry in the flagged currency; it stays 0 when the lottery did not
    /// come from the shop or the product has no price.
    /// </summary>
    [HideInInspector]
    int m_CostValue = 0;

    //------------------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();
        // Registered here and cleared in OnDestroy, so other code sees null once the screen is
        // gone.
        sm_Instance = this;
    }
    //------------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        // Everything hidden here stays hidden until an UpdateLotteryRootGuiFor* call; m_BtnSkip
        // and m_SpSale are left as they are.
        if (m_ItemInfo != null)
        {
            m_ItemInfo.gameObject.SetActive(false);
        }
        if (m_CardInfo != null)
        {
            m_CardInfo.gameObject.SetActive(false);
        }
        if (m_btnSale)
        {
            m_btnSale.SetActive(false);
        }
        if (m_BtnClose)
        {                 
            m_BtnClose.SetActive(false);
        }
        if (m_GradeGrid != null)
        {
            m_GradeGrid.gameObject.SetActive(false);
        }
        if (m_BtnRetry != null)
        {
            m_BtnRetry.gameObject.SetActive(false);
        }
        if (m_WgSale != null)
        {
            m_WgSale.SetActive(false);
        }
    }
    //------------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    //------------------------------------------------------------------------------------
    public void OnClick_Close()
    {
        // The shop's pending item and card lists are emptied before leaving.
        if( NShopInven.sm_Instance != null )
        {
            if (NShopInven.sm_Instance.m_TryShopItems != null)
            {
                NShopInven.sm_Instance.m_TryShopItems.Clear();
            }
            if (NShopInven.sm_Instance.m_TryShopCards != null)
            {
                NShopInven.sm_Instance.m_TryShopCards.Clear();
            }
        }

        // The scene change is delegated to the lottery manager; with no manager, only the lists
        // are cleared.
        if (NLotteryManager.sm_Instance != null)
        {
            NLotteryManager.sm_Instance.ChangeToPreSceneStage();
        }
    }
    //------------------------------------------------------------------------------------
    public void OnClick_SerialSale()
    {
        if (NShopInven.sm_Instance != null)
        {
            if (NShopInven.sm_Instance.m_TryShopItems != null)
            {
                NShopInven.sm_Instance.m_TryShopItems.Clear();
            }
            if (NShopInven.sm_Instance.m_TryShopCards != null)
            {
                NShopInven.sm_Instance.m_TryShopCards.Clear();
            }
        }
        // The serial-purchase action is recorded on the session before the scene change, which is
        // the only difference from OnClick_Close.
        if (NSession.sm_Session != null)
        {
			NSession.sm_Session.SessionAction = NSessionAction.SessionAction_SerialPurchase;
        }

		if (NLotteryManager.sm_Instance != null)
		{
			NLotteryManager.sm_Instance.ChangeToPreSceneStage();
		}
    }
    //------------------------------------------------------------------------------------
    public void UpdateLotteryRootGuiForCard(NProductInstance proInst, NCardInstance cardInst, NPlayer player)
    {
        // A null card logs a message and returns before any widget is touched.
        if (cardInst == null)
        {
            Debug.Log("UpdateLotteryRootGuiForCard::wrong param");
            return;
        }

        if (m_ItemInfo != null)
        {
            m_ItemInfo.gameObject.SetActive(false);
        }

        // The item panel is hidden first so that only the card panel is visible.
        if (m_CardInfo != null)
        {
            m_CardInfo.gameObject.SetActive(true);
            m_CardInfo.Card_Inst = cardInst;
        }

        // The skill inventory gets the player before it is refreshed, so it shows that player's
        // skills.
        if (m_SkillInvenGui != null)
        {
            m_SkillInvenGui.Player = player;
            m_SkillInvenGui.UpdateSkillInvenGui();
        }

        if (m_BtnSkip)
        {
            m_BtnSkip.SetActive(false);
        }
        // Hiding Skip and setting TimeScale back to 1 undoes the 4x speed set by OnClick_Skip.
        NSession.TimeScale = 1f;

        if (m_GradeGrid != null)
        {
            int nGrade = cardInst.GetCardGrade();
            m_GradeGrid.gameObject.SetActive(true);
            for (int i = 0; i < m_GradeGrid.transform.childCount; ++i)
            {
                GameObject spCard = m_GradeGrid.transform.GetChild(i).gameObject;
                if (spCard != null)
                {
                    // Grade 3 shows children 0 to 2, a grade above the child count shows all of
                    // them, and a grade of 0 or less hides all.
                    if (nGrade > i)
                        spCard.SetActive(true);

                    else
                        spCard.SetActive(false);
                }
            }

            // Reposition runs after the toggling so the grid lays out only the active icons.
            m_GradeGrid.Reposition();
        }

        // SetRetryButton must come first because it refreshes the cost fields before the sale
        // widgets are set.
        SetRetryButton( proInst );
		UpdateSaleGui( proInst );
    }
    //------------------------------------------------------------------------------------
    public void UpdateLotteryRootGuiForItem(NProductInstance proInst, NItemInstance itemInst)
    {
        if (itemInst == null)
        {
            Debug.Log("UpdateLotteryRootGuiForItem::wrong param");
            return;
        }

        if (m_CardInfo != null)
        {
            m_CardInfo.gameObject.SetActive(false);
        }
        if (m_ItemInfo != null)
        {
            m_ItemInfo.gameObject.SetActive(true);
            m_ItemInfo.Item_Inst = itemInst;
        }
        if (m_ItemInfo_In != null)
        {
            m_ItemInfo_In.Item_Inst = itemInst;
        }

        if (NLotteryManager.sm_Instance != null && NLotteryManager.sm_Instance.m_UpdateItemInfo != null)
        {
            // The lottery manager's own item display is also pointed at the drawn item.
            NLotteryManager.sm_Instance.m_UpdateItemInfo.Item_Inst = itemInst;
        }

        if (m_BtnSkip)
        {
            m_BtnSkip.SetActive(false);
        }
        NSession.TimeScale = 1f;

        if (m_GradeGrid != null)
        {
            int nGrade = itemInst.GetItemGrade();
            m_GradeGrid.gameObject.SetActive(true);
            for (int i = 0; i < m_GradeGrid.transform.childCount; ++i)
            {
                GameObject spCard = m_GradeGrid.transform.GetChild(i).gameObject;
                if (spCard != null)
                {
                    if (nGrade > i)
                        spCard.SetActive(true);

                    else
                        spCard.SetActive(false);
                }
            }

            m_GradeGrid.Reposition();
        }

        SetRetryButton( proInst );
		UpdateSaleGui( proInst );
    }
    //------------------------------------------------------------------------------------
    /// <summary>
    /// 이 함수는 씨네씬이 종료된 후 본 GUI를 갱신한다. 
    /// </summary>
	public void UpdateSaleGui( NProductInstance proInst )
	{
		// Close is always shown, even when the method returns early below.
		if (m_BtnClose) {
			m_BtnClose.SetActive( true );
		}

		// Sale controls only apply when the lottery was opened from the shop.
		bool bShopTryBuy = false;
		if( NShopInven.sm_Instance != null
			&& NShopInven.sm_Instance.LotteryFrom == NShopInven.InLotteryForm.Shop )
		{
			bShopTryBuy = true;
		}

        if(m_btnSale != null)
        {
            m_btnSale.SetActive(bShopTryBuy);
        }

		if( bShopTryBuy == false )
            return;

		// A null product still leaves the sale button visible, because it was shown just above.
		if(proInst == null || proInst.ProductData == null)
		{
			Debug.Log("UpdateSaleGui::proInst.ProductData is null");
			return;
		}
		
        if( m_btnSale )
        {
			m_btnSale.SetActive(true);
        }

        // The discount panel is shown only when the manager exists, the session's destination is
        // the shop stage and m_SerialSale is positive; in every other case it is hidden.
        if ( NLotteryManager.sm_Instance != null
            && NSession.sm_Session.ToSceneStage == NSceneStage.SceneStage_Shop )
		{
			if( proInst.ProductData.m_SerialSale > 0.0f )
			{
				if(m_SpSale != null)
				{
					m_SpSale.SetActive(true);

					if( m_TxSaleValue != null )
					{
						// The rate is stored as a fraction, so 0.1 is shown as "10%".
						m_TxSaleValue.text = (proInst.ProductData.m_SerialSale * 100f) + "%";
					}

					// Passing true asks for the serial-sale price. A positive jewel price wins,
					// and gold is shown only when the jewel price is 0 or less.
					int jewelPrice = proInst.GetJewelPrice(true);
					if( jewelPrice > 0 )
					{               
						if( m_SpJewelIcon != null )
						{
							m_SpJewelIcon.SetActive(true);
						}
						if( m_SpGoldIcon != null )
						{
							m_SpGoldIcon.SetActive(false);
						}
						
						if( m_TxSalePrice != null )
						{
							m_TxSalePrice.text = NEncoder.Int32ToStr(jewelPrice);
						}
					}
					else
					{
						int goldPrice = proInst.GetGoldPrice(true);
						if( m_SpJewelIcon != null )
						{
							m_SpJewelIcon.SetActive(false);
						}
						if( m_SpGoldIcon != null )
						{
							m_SpGoldIcon.SetActive(true);
						}
						
						if( m_TxSalePrice != null )
						{
							m_TxSalePrice.text = NEncoder.Int32ToStr(goldPrice);
						}
					}
				}
				else
				{
					if(m_SpSale != null)
					{
						m_SpSale.SetActive(false);
					}
				}
			}
			else
			{
				if(m_SpSale != null)
				{
					m_SpSale.SetActive(false);
				}
			}
		}
		else
		{
			if(m_SpSale != null)
			{
				m_SpSale.SetActive(false);
			}
		}		
	}
	//------------------------------------------------------------------------------------
    void UpdateEvent()
    {
        if (m_EventInfo != null)
        {
            // UserData1 takes priority, and Data1 is used only when UserData1 is exactly 0.
            float fEventValue = 0f;
            fEventValue = m_EventInfo.UserData1;
            if (fEventValue == 0f)
                fEventValue = m_EventInfo.Data1;

            string sTime = string.Empty;

            // A remaining time of zero or less hides the banner and shows the plain cost.
            TimeSpan eventRemainTime = NEventInven.sm_Instance.GetRemainDateEvent(m_EventInfo);
            if (eventRemainTime.TotalSeconds > 0)
            {
                // Print RemainTime
                sTime = NUtil.GetTimeString(eventRemainTime);
            }
            
            // Both branches sit inside this check, so without m_TxSale the retry cost label is not
            // refreshed here either.
            if(m_TxSale != null)
            {
                if (eventRemainTime.TotalSeconds > 0)
                {
                    if (m_WgSale != null)
                    {
                        m_WgSale.SetActive(true);
                    }

                    // The label shows the discount percentage and the formatted remaining time.
                    m_TxSale.text = string.Format("연속뽑기 할인 {0}%\n남은시간 {1}",
                        fEventValue,
                        sTime);
                    
                    string sCost = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_CostValue));
                    // The event value is a percentage. A cost of 1000 at 15 gives 150 off and a
                    // price of 850, and a cost of 25 at 10 gives 2.5, rounded away from zero to 3,
                    // for a price of 22.
                    int discountedValue = (int)Math.Round((m_CostValue * fEventValue / 100f), MidpointRounding.AwayFromZero);
                    int salePrice = m_CostValue - discountedValue;
                    string sCost2 = NUtil.GetMoneyString(NEncoder.Int32ToStr(salePrice));
                    // The original cost goes inside [s] tags, followed by the discounted cost.
                    m_LbRetryCost.text = string.Format("[s]{0}[/s] {1}",
                        sCost,
                        sCost2);
                }
                else
                {
                    if (m_WgSale != null)
                    {
                        m_WgSale.SetActive(false);
                    }
                    
                    string sCost = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_CostValue));
                    m_LbRetryCost.text = sCost;
                }
            }
        }
    }
    //------------------------------------------------------------------------------------
    private void Update()
    {
        // Runs every frame, so the countdown text and the discount follow the event's remaining
        // time.
        UpdateEvent();
    }
    //------------------------------------------------------------------------------------
    public void OnClick_Skip()
    {
        // Four times speed lasts until an UpdateLotteryRootGuiFor* call sets it back to 1.
        NSession.TimeScale = 4f;
    }
    //------------------------------------------------------------------------------------
    public void OnClick_ReTry()
    {
        if (NShopInven.sm_Instance != null)
        {
            if (NShopInven.sm_Instance.m_TryShopItems != null)
            {
                NShopInven.sm_Instance.m_TryShopItems.Clear();
            }
            if (NShopInven.sm_Instance.m_TryShopCards != null)
            {
                NShopInven.sm_Instance.m_TryShopCards.Clear();
            }
        }

        // Medal has no case here, so a medal-priced retry keeps None and no purchase starts.
        WealthType wealthType = WealthType.None;
        if(m_bShowGold)
        {
            wealthType = WealthType.Gold;
        }
        else if (m_bShowJewel)
        {
            wealthType = WealthType.Ruby;
        }
        else if (m_bShowHonor)
        {
            wealthType = WealthType.Honor;
        }
        // The balance check uses the undiscounted m_CostValue for a quantity of 1.
        if (wealthType != WealthType.None && NUserInstance.CheckWealthBalance(wealthType, m_CostValue, 1) == true)
        {
            int nProID = NShopInven.sm_Instance.m_TryShopProductInst.ProductData.m_ProductIndex;
            // The discount flag is decided again at click time from the product's index, not taken
            // from m_EventInfo.
            bool HasEvent = NEventInven.sm_Instance.IsRemainTimeEvent(NEventType.ShopRepurchaseDiscount, nProID);
            if (HasEvent == true)
                NShopInven.sm_Instance.m_TrySerialSale = true;
            else
                NShopInven.sm_Instance.m_TrySerialSale = false;

            // The coroutine runs on the session object, so it belongs to the session's lifetime
            // rather than this GUI's.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(NShopInven.sm_Instance.m_TryShopProductInst, NShopInven.sm_Instance.m_TrySerialSale, null, true));
        }
    }
    //------------------------------------------------------------------------------------
    public void SetRetryButton(NProductInstance proInst)
    {
        // All flags and the cost are reset first so that values from an earlier result do not
        // carry over.
        m_bShowGold = false;
        m_bShowJewel = false;
        m_bShowMedal = false;
        m_bShowHonor = false;
        m_CostValue = 0;
        if (NShopInven.sm_Instance != null
            && NShopInven.sm_Instance.LotteryFrom == NShopInven.InLotteryForm.Shop)
        {
            // With false, the Get*Price calls return the undiscounted price that is stored as the
            // retry cost.
            bool serialsale = false;

            if (proInst != null)
            {
                // Only the first currency with a positive price is used; a product priced in both
                // gold and jewel uses gold.
                if (proInst.GetGoldPrice(serialsale) > 0)
                {
                    m_bShowGold = true;
                    m_CostValue = proInst.GetGoldPrice(serialsale);
                }
                else if (proInst.GetJewelPrice(serialsale) > 0)
                {
                    m_bShowJewel = true;
                    m_CostValue = proInst.GetJewelPrice(serialsale);
                }
                else if (proInst.GetMedalPrice(serialsale) > 0)
                {
                    m_bShowMedal = true;
                    m_CostValue = proInst.GetMedalPrice(serialsale);
                }
                else if (proInst.GetHonorPrice(serialsale) > 0)
                {
                    m_bShowHonor = true;
                    m_CostValue = proInst.GetHonorPrice(serialsale);
                }
            }
            // The retry button is only ever shown here; it is hidden in Start and not hidden again
            // by this method.
            if (m_CostValue > 0
                && m_BtnRetry != null)
            {
                m_BtnRetry.gameObject.SetActive(true);
            }
        }

        // Icon visibility follows the flags, so all four icons are hidden when the lottery did not
        // come from the shop.
        if (m_spGold)
        {
            m_spGold.gameObject.SetActive(m_bShowGold);
        }
        if (m_spJewel)
        {
            m_spJewel.gameObject.SetActive(m_bShowJewel);
        }
        if (m_spMedal)
        {
            m_spMedal.gameObject.SetActive(m_bShowMedal);
        }
        if (m_spHonor)
        {
            m_spHonor.gameObject.SetActive(m_bShowHonor);
        }        
        if (m_LbRetryCost && proInst != null)
        {
            // The event is looked up by product index and kept in m_EventInfo for Update and
            // OnClick_ReTry.
            m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount,
                proInst.ProductData.m_ProductIndex);

            if (m_EventInfo != null)
            {
                UpdateEvent();
                
            }
            else
            {
                // With no event the banner is hidden, its text is cleared and the plain cost is
                // shown.
                m_WgSale.SetActive(false);
                m_TxSale.text = string.Empty;
                m_LbRetryCost.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_CostValue)); 
            }
        }
    }
}
