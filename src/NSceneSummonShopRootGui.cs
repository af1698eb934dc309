/*
 * Runs the summon shop screen, which has three tabs (hero, item and devil). It shows the paid and
 * free single-summon buttons with their cooldown countdowns, the repurchase-discount banners and
 * the mileage gauge. Awake registers the static instance, and Start selects the tab stored in
 * NShopInven.sm_Instance.TrySummonShopPage, fills the fixed price labels and draws the mileage.
 * UpdateSceneShopRootGui runs from OnEnable and from tab toggles. It picks which button of each
 * pair is visible and starts self-restarting one-second coroutines that swap in the free button
 * when its cooldown ends. Update drives the discount banners every frame on a shared
 * m_LastEventDisplayTime cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NSceneSummonShopRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while this screen exists.
	/// </summary>
	public static NSceneSummonShopRootGui m_Instance = null;
	
	/// <summary>
	/// One toggle per tab, indexed by the number GetTabPage returns: 0 hero, 1 item, 2 devil.
	/// </summary>
	public UIToggle[] m_ShopButtonList;

	/// <summary>
	/// Buttons come in paid/free pairs. UpdateSceneShopRootGui and the On*EndTimer handlers keep
	/// one button of each pair visible, hiding the other.
	/// </summary>
	public UIButton m_SummonHighHero_1;
	public UIButton m_SummonHighHero_1_Free;
	public UIButton m_SummonLowHero_1;
	public UIButton m_SummonLowHero_1_Free;
	public UIButton m_SummonHighItem_1;
	public UIButton m_SummonHighItem_1_Free;
	public UIButton m_SummonLowItem_1;
	public UIButton m_SummonLowItem_1_Free;
	public UIButton m_SummonLowDevil_1;
	public UIButton m_SummonLowDevil_1_Free;

	/// <summary>
	/// Hero, item and high devil prices are written once in Start. SetEventDiscount also rewrites
	/// the four high hero and high item labels every frame, either with a discounted price or with
	/// the normal jewel price.
	/// </summary>
	public UILabel m_Label_HighHero_01_Price;	public UILabel m_Label_HighHero_10_Price;
	public UILabel m_Label_NormalHero_01_Price; public UILabel m_Label_NormalHero_10_Price;

	public UILabel m_Label_HighItem_01_Price;	public UILabel m_Label_HighItem_10_Price;
	public UILabel m_Label_NormalItem_01_Price; public UILabel m_Label_NormalItem_10_Price;

	public UILabel m_Label_HighDevil_01_Price;
	public UILabel m_Label_LowDevil_01_Price;

	/// <summary>
	/// Countdown text for each free summon, refreshed once per second by the matching
	/// Update*RemainTimeCo coroutine.
	/// </summary>
	public UILabel m_Label_HighHero_Free_RemainTime;
	public UILabel m_Label_LowHero_Free_RemainTime;
	public UILabel m_Label_HighItem_Free_RemainTime;
	public UILabel m_Label_LowItem_Free_RemainTime;
	public UILabel m_Label_LowDevil_Free_RemainTime;
	/// <summary>
	/// Moment each free summon becomes available: cooldown start plus the product's wait minutes.
	/// It stays DateTime.MinValue until UpdateSceneShopRootGui assigns it.
	/// </summary>
	private DateTime m_HighHero_Free_Time = DateTime.MinValue;
	private DateTime m_LowHero_Free_Time = DateTime.MinValue;
	private DateTime m_HighItem_Free_Time = DateTime.MinValue;
	private DateTime m_LowItem_Free_Time = DateTime.MinValue;
	private DateTime m_LowDevil_Free_Time = DateTime.MinValue;

	/// <summary>
	/// Mileage widgets filled by UpdateMileage: grade letter, progress slider (0..1) and percent
	/// text.
	/// </summary>
	[SerializeField]
	public UILabel		m_MileageGrade			= null;
	[SerializeField]
	public UISlider		m_sliderMileage			= null;
	[SerializeField]
	public UILabel		m_MileagePercent		= null;

	/// <summary>
	/// Message objects beside the high single-summon buttons. The discount cycle alternates them
	/// with the single-summon discount banners.
	/// </summary>
	[SerializeField]
	[Header("영웅 : 보석 100% 10회")]
	public GameObject	m_ObjMessageHero1		= null;
	[SerializeField]
	[Header("영웅 10% 무료뽑기")]
	public GameObject	m_ObjMessageHeroFree	= null;
	[SerializeField]
	[Header("마법 : 보석 100% 10회")]
	public GameObject	m_ObjMessageItem1		= null;
	[SerializeField]
	[Header("마법 10% 무료뽑기")]
	public GameObject	m_ObjMessageItemFree	= null;

	/// <summary>
	/// Discount banner object and its text label for each high hero and high item product, passed
	/// in pairs to SetEventDiscount.
	/// </summary>
	[SerializeField]
	public GameObject	m_EventHighHero10		= null;
	[SerializeField]
	public UILabel		m_TxEventHighHero10		= null;
	[SerializeField]
	public GameObject	m_EventHighHero1		= null;
	[SerializeField]
	public UILabel		m_TxEventHighHero1		= null;
	[SerializeField]
	public GameObject	m_EventHighHeroFree		= null;
	[SerializeField]
	public UILabel		m_TxEventHighHeroFree	= null;
	[SerializeField]
	public GameObject	m_EventHighItem10		= null;
	[SerializeField]
	public UILabel		m_TxEventHighItem10		= null;
	[SerializeField]
	public GameObject	m_EventHighItem1		= null;
	[SerializeField]
	public UILabel		m_TxEventHighItem1		= null;
	[SerializeField]
	public GameObject	m_EventHighItemFree		= null;
	[SerializeField]
	public UILabel		m_TxEventHighItemFree	= null;

	/// <summary>
	/// Length in seconds of one discount display phase. Each alpha tween lasts half of it.
	/// </summary>
	public float		m_EventDisplayTime		= 2;
	/// <summary>
	/// Countdown through the discount cycle. While above zero, SetEventDiscount writes discount
	/// text and prices. When it reaches zero, one frame runs the banner toggle and the value is
	/// refilled from m_EventDisplayTime.
	/// </summary>
	private float		m_LastEventDisplayTime	= 0;

	public GameObject	m_SummonNewHero		= null;
	public GameObject	m_SummonNewItem		= null;
	public GameObject	m_SummonNewDevil	= null;
	
	protected override void Awake()
	{
		base.Awake();

		// Publishes the instance before OnEnable runs, which is what lets OnEnable refresh the
		// buttons.
		m_Instance = this;
	}

	protected void OnEnable()
	{
		// Awake runs before OnEnable on the same object, so this normally passes and the buttons
		// are refreshed on the first enable and on every re-enable.
		if (m_Instance != null)
		{
			UpdateSceneShopRootGui();
		}
	}
		
	protected override void Start()
	{
		base.Start();

		// Restores the last tab. Unknown pages map to 0, and the index is never negative, so only
		// the upper bound needs checking.
		int tabPage = GetTabPage(NShopInven.sm_Instance.TrySummonShopPage);
		if (m_ShopButtonList != null && tabPage < m_ShopButtonList.Length && m_ShopButtonList[tabPage] != null)
		{
			m_ShopButtonList[tabPage].value = true;
		}

		// Markers start hidden; UpdateSceneShopRootGui shows the ones whose free summon is ready.
		if (m_SummonNewHero != null)
			m_SummonNewHero.SetActive( false );

		if (m_SummonNewItem != null)
			m_SummonNewItem.SetActive( false );

		if (m_SummonNewDevil != null)
			m_SummonNewDevil.SetActive( false );

		// Message objects start visible with their alpha tween stopped and sprite alpha at 1,
		// matching the no-discount state.
		if (m_ObjMessageHero1 != null)
		{
			m_ObjMessageHero1.SetActive(true);
			SetEventTween(m_ObjMessageHero1, false);
		}

		if (m_ObjMessageHeroFree != null)
		{
			m_ObjMessageHeroFree.SetActive(true);
			SetEventTween(m_ObjMessageHeroFree, false);
		}

		if (m_ObjMessageItem1 != null)
		{
			m_ObjMessageItem1.SetActive(true);
			SetEventTween(m_ObjMessageItem1, false);
		}

		if (m_ObjMessageItemFree != null)
		{
			m_ObjMessageItemFree.SetActive(true);
			SetEventTween(m_ObjMessageItemFree, false);
		}

		NProductData productData;
		// High summons (hero, item, devil) are priced in jewels and low summons in honor. Labels
		// whose product data is missing keep their prefab text.
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonHighHeroProduct_01);
		if (productData != null)
		{
			int price = productData.GetJewelPrice(false);

			if (m_Label_HighHero_01_Price != null)
			{
				m_Label_HighHero_01_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonHighHeroProduct_10);
		if (productData != null)
		{
			int price = productData.GetJewelPrice(false);
			
			if (m_Label_HighHero_10_Price != null)
			{
				m_Label_HighHero_10_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonLowHeroProduct_01);
		if (productData != null)
		{
			int price = productData.GetHonorPrice(false);
			
			if (m_Label_NormalHero_01_Price != null)
			{
				m_Label_NormalHero_01_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonLowHeroProduct_10);
		if (productData != null)
		{
			int price = productData.GetHonorPrice(false);
			
			if (m_Label_NormalHero_10_Price != null)
			{
				m_Label_NormalHero_10_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonHighItemProduct_01);
		if (productData != null)
		{
			int price = productData.GetJewelPrice(false);
			
			if (m_Label_HighItem_01_Price != null)
			{
				m_Label_HighItem_01_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonHighItemProduct_10);
		if (productData != null)
		{
			int price = productData.GetJewelPrice(false);
			
			if (m_Label_HighItem_10_Price != null)
			{
				m_Label_HighItem_10_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonLowItemProduct_01);
		if (productData != null)
		{
			int price = productData.GetHonorPrice(false);
			
			if (m_Label_NormalItem_01_Price != null)
			{
				m_Label_NormalItem_01_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonLowItemProduct_10);
		if (productData != null)
		{
			int price = productData.GetHonorPrice(false);
			
			if (m_Label_NormalItem_10_Price != null)
			{
				m_Label_NormalItem_10_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonHighDevilProduct_01);
		if (productData != null)
		{
			int price = productData.GetJewelPrice(false);
			
			if (m_Label_HighDevil_01_Price != null)
			{
				m_Label_HighDevil_01_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}
		productData = NDataManager.sm_Instance.FindProductData((int)NProductKind.SummonLowDevilProduct_01);
		if (productData != null)
		{
			int price = productData.GetHonorPrice(false);
			
			if (m_Label_LowDevil_01_Price != null)
			{
				m_Label_LowDevil_01_Price.text = NUtil.GetMoneyString( price.ToString() );
			}
		}

		// Draws the mileage gauge once at start.
		UpdateMileage();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_Instance = null;
	}

	void Update()
	{
		// Runs every frame so banners blink and the discount countdown text stays current.
		UpdateEventDiscount();
	}

	private void UpdateEventDiscount()
	{
		// Counts the phase timer down and clamps it at zero, so the toggle check below sees
		// exactly zero.
		if (m_LastEventDisplayTime > 0)
		{
			m_LastEventDisplayTime -= Time.deltaTime;
			if (m_LastEventDisplayTime < 0)
			{
				m_LastEventDisplayTime = 0;
			}
		}

		// Only the high hero and high item products are checked for discounts. The single-summon
		// calls toggle banners, and the ten-summon calls keep their banner shown.
		SetEventDiscount((int)NProductKind.SummonHighHeroProduct_01, m_EventHighHero1, m_TxEventHighHero1, m_Label_HighHero_01_Price);
		SetEventDiscount((int)NProductKind.SummonHighHeroProduct_10, m_EventHighHero10, m_TxEventHighHero10, m_Label_HighHero_10_Price);

		SetEventDiscount((int)NProductKind.SummonHighItemProduct_01, m_EventHighItem1, m_TxEventHighItem1, m_Label_HighItem_01_Price);
		SetEventDiscount((int)NProductKind.SummonHighItemProduct_10, m_EventHighItem10, m_TxEventHighItem10, m_Label_HighItem_10_Price);

		// Refills the phase timer after the one frame in which the toggle branch ran. With
		// m_EventDisplayTime 2, banners flip roughly every two seconds. Because the timer starts
		// at 0, the first frame toggles immediately.
		if (m_LastEventDisplayTime <= 0)
		{
			m_LastEventDisplayTime = m_EventDisplayTime;
		}
	}
	
	/// <summary>
	/// Plays or stops the fade on an event or message object; the scale tween is restarted in both
	/// cases.
	/// </summary>
	private void SetEventTween(GameObject objEvent, bool play)
	{
		if (objEvent != null)
		{
			// Tween 쿼드 건
			TweenAlpha tweenAlpha = objEvent.GetComponent<TweenAlpha>();
			if (tweenAlpha != null)
			{
				if (play)
				{
					// The fade lasts half of the display phase. With the default 2, it runs for 1
					// second.
					tweenAlpha.duration = m_EventDisplayTime*0.5f;
					tweenAlpha.enabled = true;
					tweenAlpha.PlayForward();
					// Resetting after PlayForward restarts the tween from its start value instead
					// of continuing from where it stopped.
					tweenAlpha.ResetToBeginning();
				}
				else
				{
					// Stopping also forces the sprite back to full alpha, so a message frozen
					// mid-fade is never left faint.
					tweenAlpha.enabled = false;
					tweenAlpha.ResetToBeginning();

					UISprite sprite = objEvent.GetComponent<UISprite>();
					if (sprite != null)
					{
						sprite.alpha = 1;
					}
				}
			}
			
			// Scale 글자 건
			TweenScale tweenScale = objEvent.GetComponent<TweenScale>();
			// The scale tween restarts whenever the object has one, whatever play says.
			if (tweenScale != null)
			{
				tweenScale.enabled = true;
				tweenScale.PlayForward();
				tweenScale.ResetToBeginning();
			}
		}
	}

	/// <summary>
	/// Shows or hides the repurchase-discount state for one product. An active event is one whose
	/// remaining time is positive. The phase timer picks between writing text and prices (timer
	/// above zero) and toggling the single-summon banner (timer at zero). With no event, it
	/// restores the plain state and normal price.
	/// </summary>
	private void SetEventDiscount(int productIndex, GameObject objEvent, UILabel txEvent, UILabel txPrice)
	{
		NetEventInfo eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, productIndex);
		TimeSpan remainTime = NEventInven.sm_Instance.GetRemainDateEvent(eventInfo);
		if (remainTime.TotalSeconds > 0)
		{
			// 10회 구입시 : 메시지 창 중앙에 표시
			if (productIndex == (int)NProductKind.SummonHighHeroProduct_10 || productIndex == (int)NProductKind.SummonHighItemProduct_10)
			{
				if (objEvent != null && objEvent.activeSelf == false)
				{
					objEvent.SetActive(true);
					SetEventTween(objEvent, false);
				}
			}

			if (m_LastEventDisplayTime > 0)
			{
				float percent = 0;
				// The user-specific percentage wins; the event's general Data1 is used only when
				// UserData1 is zero.
				percent = eventInfo.UserData1;
				if (percent == 0)
				{
					percent = eventInfo.Data1;
				}
				
				string endTime = string.Empty;
				if (remainTime.TotalSeconds > 0)
				{
					endTime = NUtil.GetTimeString(remainTime);
				}
				if (txEvent != null)
				{
					txEvent.text = string.Format ("연속뽑기 할인 {0}%\n남은시간 {1}",  percent, endTime);
				}
				
				NProductData productData;
				// The original price comes from the product named by the event's eventNum, not
				// from productIndex.
				productData = NDataManager.sm_Instance.FindProductData( (int)eventInfo.eventNum );
				if (productData != null)
				{
					int origPrice = productData.GetJewelPrice(false);
					string origPriceString = NUtil.GetMoneyString( NEncoder.Int32ToStr( origPrice ) );

					// The discount is rounded half away from zero. Example: 300 at 15% gives 45
					// off, so 255. 250 at 15% is 37.5, which rounds to 38, so 212.
					int sale = (int)System.Math.Round(origPrice * percent / 100f, MidpointRounding.AwayFromZero);
					int price = origPrice - sale;
					string priceString = NUtil.GetMoneyString( NEncoder.Int32ToStr( price ) );

					if (txPrice != null)
					{
						// The original price is wrapped in NGUI [s] strikethrough markup, followed
						// by the discounted price.
						txPrice.text = string.Format ("[s]{0}[/s] {1}",  origPriceString, priceString);
					}
				}
			}
			else
			{
				// 1회 구입시 : 메시지 창 옆에 표시
				if (productIndex == (int)NProductKind.SummonHighHeroProduct_01 || productIndex == (int)NProductKind.SummonHighItemProduct_01)
				{
					// Each time the phase timer runs out, this flips the single-summon banner.
					// When the banner comes on it fades in, and the two message objects go off.
					// When it goes off, the messages come back with their fade playing. Banner and
					// messages therefore alternate.
					bool active = (objEvent.activeSelf == false);
					objEvent.SetActive(active);
					if (active == true)
					{
						SetEventTween(objEvent, true);
					}

					if (productIndex == (int)NProductKind.SummonHighHeroProduct_01)
					{
						if (m_ObjMessageHero1 != null)
						{
							m_ObjMessageHero1.SetActive(!active);
						}
						if (active == false)
						{
							SetEventTween(m_ObjMessageHero1, true);
						}
						
						if (m_ObjMessageHeroFree != null)
						{
							m_ObjMessageHeroFree.SetActive(!active);
						}
						if (active == false)
						{
							SetEventTween(m_ObjMessageHeroFree, true);
						}
					}
					else if (productIndex == (int)NProductKind.SummonHighItemProduct_01)
					{
						if (m_ObjMessageItem1 != null)
						{
							m_ObjMessageItem1.SetActive(!active);
						}
						if (active == false)
						{
							SetEventTween(m_ObjMessageItem1, true);
						}
						
						if (m_ObjMessageItemFree != null)
						{
							m_ObjMessageItemFree.SetActive(!active);
						}
						if (active == false)
						{
							SetEventTween(m_ObjMessageItemFree, true);
						}
					}
				}
			}
		}
		else
		{
			// No active event: hide the banner, and bring back any message object the toggle phase
			// left hidden, with its fade stopped.
			if (objEvent != null && objEvent.activeSelf == true)
			{
				objEvent.SetActive(false);
			}
			
			// 1회 뽑기 메시지 다시 표시
			if (productIndex == (int)NProductKind.SummonHighHeroProduct_01)
			{
				if (m_ObjMessageHero1 != null)
				{
					if (m_ObjMessageHero1.activeSelf == false)
					{
						m_ObjMessageHero1.SetActive(true);
						SetEventTween(m_ObjMessageHero1, false);
					}
				}
				
				if (m_ObjMessageHeroFree != null)
				{
					if (m_ObjMessageHeroFree.activeSelf == false)
					{
						m_ObjMessageHeroFree.SetActive(true);
						SetEventTween(m_ObjMessageHeroFree, false);
					}
				}
			}
			else if (productIndex == (int)NProductKind.SummonHighItemProduct_01)
			{
				if (m_ObjMessageItem1 != null)
				{
					if (m_ObjMessageItem1.activeSelf == false)
					{
						m_ObjMessageItem1.SetActive(true);
						SetEventTween(m_ObjMessageItem1, false);
					}
				}
				
				if (m_ObjMessageItemFree != null)
				{
					if (m_ObjMessageItemFree.activeSelf == false)
					{
						m_ObjMessageItemFree.SetActive(true);
						SetEventTween(m_ObjMessageItemFree, false);
					}
				}
			}
			
			// 정상 가격 표시
			NProductData productData;
			// Writes the normal jewel price every frame while no event runs. This replaces any
			// discounted price left from an event that just ended.
			productData = NDataManager.sm_Instance.FindProductData(productIndex);
			if (productData != null)
			{
				int price = productData.GetJewelPrice(false);
				string priceString = NUtil.GetMoneyString( NEncoder.Int32ToStr( price ) );
				if (txPrice != null)
				{
					txPrice.text = priceString;
				}
			}
		}
	}

    /// <summary>
    /// Back-button handler; it does nothing once the shop manager is gone.
    /// </summary>
    public void OnClick_ChangePreStage()
    {
        if (NSummonShopManager.sm_Instance != null)
        {
            NSummonShopManager.sm_Instance.ChangePreStage();
        }
    }

    public void OnChangeToggle_ShopPage(int tabPage)
	{
		// Toggles in a group report both the one turning off and the one turning on. Only the one
		// now on is acted upon, so the page is switched once.
		if (m_ShopButtonList != null && tabPage < m_ShopButtonList.Length && m_ShopButtonList[tabPage] != null && m_ShopButtonList[tabPage].value == true)
		{
			NShopInven.sm_Instance.TrySummonShopPage = GetShopPage(tabPage);

			UpdateSceneShopRootGui();
		}
	}

	/// <summary>
	/// Refreshes the current tab's buttons. For each paid/free pair, the paid button is shown by
	/// default. The free button is shown instead when the free product instance is absent or its
	/// cooldown has passed. Otherwise a countdown coroutine is started. Each call starts a new
	/// chain; this method does not stop earlier ones.
	/// </summary>
	public void UpdateSceneShopRootGui()
	{
		switch (GetTabPage(NShopInven.sm_Instance.TrySummonShopPage))
		{
			// 쇼핑 페이지 : 영웅 뽑기
		case 0:
		{
			if (m_SummonHighHero_1 != null) m_SummonHighHero_1.gameObject.SetActive(true);
			if (m_SummonHighHero_1_Free != null) m_SummonHighHero_1_Free.gameObject.SetActive(false);
			if (m_SummonLowHero_1 != null) m_SummonLowHero_1.gameObject.SetActive(true);
			if (m_SummonLowHero_1_Free != null) m_SummonLowHero_1_Free.gameObject.SetActive(false);
			// 이벤트 타이머가 풀리면 Button을 갱신	
			
			NProductInstance summonProductInst = NShopInven.sm_Instance.FindProductInst( (int)NProductKind.SummonHighHeroProduct_SingleFirstBuy_Free );
			// No instance found means the free button is shown immediately.
			if (summonProductInst != null)
			{
				// Only CoolTimeFirstBuy products with a positive wait are timed. Any other type,
				// or a wait of zero, leaves the paid button shown.
				if (summonProductInst.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
				    summonProductInst.ProductData.m_waitMin > 0)
				{
					// Example: cooldown started at 10:00 local time with m_waitMin 30, so free at
					// 10:30. At a server time of 10:20 the difference is 600 s, so the paid button
					// stays and the countdown starts.
					DateTime free_datetime = summonProductInst.BaseInfo.StartCooltime.ToLocalTime();
					DateTime first_datetime = free_datetime.AddMinutes( summonProductInst.ProductData.m_waitMin );
					DateTime currentDate = NSession.sm_Session.GetServerTimeNow();
					
					if ((first_datetime - currentDate).TotalSeconds <= 0)
					{
						if (m_SummonHighHero_1 != null) m_SummonHighHero_1.gameObject.SetActive(false);
						if (m_SummonHighHero_1_Free != null) m_SummonHighHero_1_Free.gameObject.SetActive(true);
					}
					else
					{
						if (m_SummonHighHero_1 != null) m_SummonHighHero_1.gameObject.SetActive(true);
						if (m_SummonHighHero_1_Free != null) m_SummonHighHero_1_Free.gameObject.SetActive(false);

						m_HighHero_Free_Time = first_datetime;
						// The zero wait makes the first tick run at once, so the label is filled
						// without a one-second gap.
						StartCoroutine(UpdateHighHeroRemainTimeCo(0));
					}
				}
			}
			else
			{
				if (m_SummonHighHero_1 != null) m_SummonHighHero_1.gameObject.SetActive(false);
				if (m_SummonHighHero_1_Free != null) m_SummonHighHero_1_Free.gameObject.SetActive(true);
			}

			NProductInstance summonLowProductInst = NShopInven.sm_Instance.FindProductInst( (int)NProductKind.SummonLowHeroProduct_SingleFirstBuy_Free );
			if (summonLowProductInst != null)
			{
				if (summonLowProductInst.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
				    summonLowProductInst.ProductData.m_waitMin > 0)
				{
					DateTime free_datetime = summonLowProductInst.BaseInfo.StartCooltime.ToLocalTime();
					DateTime first_datetime = free_datetime.AddMinutes( summonLowProductInst.ProductData.m_waitMin );
					DateTime currentDate = NSession.sm_Session.GetServerTimeNow();
					
					if ((first_datetime - currentDate).TotalSeconds <= 0)
					{
						if (m_SummonLowHero_1 != null) m_SummonLowHero_1.gameObject.SetActive(false);
						if (m_SummonLowHero_1_Free != null) m_SummonLowHero_1_Free.gameObject.SetActive(true);
					}
					else
					{
						if (m_SummonLowHero_1 != null) m_SummonLowHero_1.gameObject.SetActive(true);
						if (m_SummonLowHero_1_Free != null) m_SummonLowHero_1_Free.gameObject.SetActive(false);

						m_LowHero_Free_Time = first_datetime;
						StartCoroutine(UpdateLowHeroRemainTimeCo(0));
					}
				}
			}
			else
			{
				if (m_SummonLowHero_1 != null) m_SummonLowHero_1.gameObject.SetActive(false);
				if (m_SummonLowHero_1_Free != null) m_SummonLowHero_1_Free.gameObject.SetActive(true);
			}
		}
			break;

			// 쇼핑 페이지 : 마법 뽑기
		case 1:
		{
			if (m_SummonHighItem_1 != null) m_SummonHighItem_1.gameObject.SetActive(true);
			if (m_SummonHighItem_1_Free != null) m_SummonHighItem_1_Free.gameObject.SetActive(false);
			if (m_SummonLowItem_1 != null) m_SummonLowItem_1.gameObject.SetActive(true);
			if (m_SummonLowItem_1_Free != null) m_SummonLowItem_1_Free.gameObject.SetActive(false);

			NProductInstance summonProductInst = NShopInven.sm_Instance.FindProductInst( (int)NProductKind.SummonHighItemProduct_SingleFirstBuy_Free );
			if (summonProductInst != null)
			{
				if (summonProductInst.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
				    summonProductInst.ProductData.m_waitMin > 0)
				{
					DateTime free_datetime = summonProductInst.BaseInfo.StartCooltime.ToLocalTime();
					DateTime first_datetime = free_datetime.AddMinutes( summonProductInst.ProductData.m_waitMin );
					DateTime currentDate = NSession.sm_Session.GetServerTimeNow();
					
					if ((first_datetime - currentDate).TotalSeconds <= 0)
					{
						if (m_SummonHighItem_1 != null) m_SummonHighItem_1.gameObject.SetActive(false);
						if (m_SummonHighItem_1_Free != null) m_SummonHighItem_1_Free.gameObject.SetActive(true);
					}
					else
					{
						if (m_SummonHighItem_1 != null) m_SummonHighItem_1.gameObject.SetActive(true);
						if (m_SummonHighItem_1_Free != null) m_SummonHighItem_1_Free.gameObject.SetActive(false);

						m_HighItem_Free_Time = first_datetime;
						StartCoroutine(UpdateHighItemRemainTimeCo(0));
					}
				}
			}
			else
			{
				if (m_SummonHighItem_1 != null) m_SummonHighItem_1.gameObject.SetActive(false);
				if (m_SummonHighItem_1_Free != null) m_SummonHighItem_1_Free.gameObject.SetActive(true);
			}
			
			NProductInstance summonLowProductInst = NShopInven.sm_Instance.FindProductInst( (int)NProductKind.SummonLowItemProduct_SingleFirstBuy_Free );
			if (summonLowProductInst != null)
			{
				if (summonLowProductInst.ProductData.m_ProductType == NProductType.CoolTimeFirstBuy &&
				    summonLowProductInst.ProductData.m_waitMin > 0)
				{
					DateTime free_datetime = summonLowProductInst.BaseInfo.StartCooltime.ToLocalTime();
					DateTime first_datetime = free_datetime.AddMinutes( summonLowProductInst.ProductData.m_waitMin );
					DateTime currentDate = NSession.sm_Session.GetServerTimeNow();
					
					if ((first_datetime - currentDate).TotalSeconds <= 0)
					{
						if (m_SummonLowItem_1 != null) m_SummonLowItem_1.gameObject.SetActive(false);
						if (m_SummonLowItem_1_Free != null) m_SummonLowItem_1_Free.gameObject.SetActive(true);
					}
					else
					{
						if (m_SummonLowItem_1 != null) m_SummonLowItem_1.gameObject.SetActive(true);
						if (m_SummonLowItem_1_Free != null) m_SummonLowItem_1_Free.gameObject.SetActive(false);

						m_LowItem_Free_Time = first_datetime;
						StartCoroutine(UpdateLowItemRemainTimeCo(0));
					}
				}
			}
			else
			{
				if (m_SummonLowItem_1 != null) m_SummonLowItem_1.gameObject.SetActive(false);
				if (m_SummonLowItem_1_Free != null) m_SummonLowItem_1_Free.gameObject.SetActive(true);
			}
		}
			break;

			// 쇼핑 페이지 : 악마 뽑기
		case 2:
		{
		}
			break;
		}

		// Zeroing the phase timer makes the next Update run the toggle phase and then restart a
		// full phase, resynchronising banners after a page change.
		if (m_LastEventDisplayTime > 0)
		{
			m_LastEventDisplayTime = 0;
		}

		// 신규 소환 표시
		if (m_SummonNewHero != null)
        {
			if (NShopInven.sm_Instance != null && NShopInven.sm_Instance.IsFreeSummonHeroProduct() == true)
            {
				m_SummonNewHero.SetActive( true );
            }
            else
            {
				m_SummonNewHero.SetActive( false );
            }
        }

		if (m_SummonNewItem != null)
		{
			if (NShopInven.sm_Instance != null && NShopInven.sm_Instance.IsFreeSummonItemProduct() == true)
			{
				m_SummonNewItem.SetActive( true );
			}
			else
			{
				m_SummonNewItem.SetActive( false );
			}
		}

		if (m_SummonNewDevil != null)
		{
			if (NShopInven.sm_Instance != null && NShopInven.sm_Instance.IsFreeSummonDevilProduct() == true)
			{
				m_SummonNewDevil.SetActive( true );
			}
			else
			{
				m_SummonNewDevil.SetActive( false );
			}
		}
	}
	
	// 상점 페이지 매칭
	public NShopPage GetShopPage(int nTabPage)
	{
		NShopPage nShopPage = NShopPage.ShopPage_CardLottery;
		switch (nTabPage)
		{
		case 0:
			nShopPage = NShopPage.ShopPage_CardLottery;
			break;
		case 1:
			nShopPage = NShopPage.ShopPage_ItemLottery;
			break;
		case 2:
			nShopPage = NShopPage.ShopPage_DevilLottery;
			break;
		default:
			nShopPage = NShopPage.ShopPage_CardLottery;
			break;
		}
		
		return nShopPage;
	}
	
	// 상점 페이지 매칭
	public int GetTabPage(NShopPage nShopPage)
	{
		int nTabPage = 0;
		switch (nShopPage)
		{
		case NShopPage.ShopPage_CardLottery:
			nTabPage = 0;
			break;
		case NShopPage.ShopPage_ItemLottery:
			nTabPage = 1;
			break;
		case NShopPage.ShopPage_DevilLottery:
			nTabPage = 2;
			break;
		default:
			nTabPage = 0;
			break;
		}
		
		return nTabPage;
	}
	
	/// <summary>
	/// Opens the purchase dialog, then gives it a fresh product instance built from the static
	/// product data. If the dialog cannot be pushed or the product is unknown, the dialog gets no
	/// product.
	/// </summary>
	public void OnClick_PurchaseProduct(int productIndex)
	{
		GameObject dlgObject;
		dlgObject = dlgObject = NSummonShopManager.sm_Instance.PushDialog(NSummonShopManager.sm_Instance.m_PurchaseGuiPreFab);
		if (dlgObject != null)
		{
			NProductData productData = NDataManager.sm_Instance.FindProductData( productIndex );
			if (productData != null)
			{
				NProductInstance productInst = new NProductInstance(productData);
				if (productInst != null)
				{
					NPanelProductPurchaseGui Gui = dlgObject.GetComponent<NPanelProductPurchaseGui>();
					if (Gui != null)
					{
						Gui.InitProductPurchaseGui(productInst);
					}
				}
			}
		}
	}

	/// <summary>
	/// One tick of the high hero countdown. Rather than looping, each tick starts a new coroutine
	/// that waits one second. Deactivating or destroying the GameObject ends the chain, and
	/// OnEnable restarts it through UpdateSceneShopRootGui.
	/// </summary>
	IEnumerator UpdateHighHeroRemainTimeCo(float waitTime)
	{
		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		DateTime curTime = NSession.sm_Session.GetServerTimeNow();
		TimeSpan span = m_HighHero_Free_Time - curTime;
		// Truncation ends the countdown early. With 0.9 s left, (int) gives 0, so the free button
		// appears up to a second before the exact time.
		int lastTime =(int)span.TotalSeconds;
		if (lastTime > 0)
		{
			if (m_Label_HighHero_Free_RemainTime != null)
			{
				m_Label_HighHero_Free_RemainTime.text = NEncoder.TimeToString(span);
			}
		}
		else
		{
			OnHighHeroEndTimer();
			yield break;	// 코루틴 종료
		}
		
		StartCoroutine(UpdateHighHeroRemainTimeCo(1f));
	}

	/// <summary>
	/// Shows the free high hero button in place of the paid one when its countdown reaches zero.
	/// </summary>
	public void OnHighHeroEndTimer()
	{
		if (m_SummonHighHero_1 != null) m_SummonHighHero_1.gameObject.SetActive(false);
		if (m_SummonHighHero_1_Free != null) m_SummonHighHero_1_Free.gameObject.SetActive(true);
	}

	/// <summary>
	/// Same one-second self-restarting countdown as the high hero one, for the low hero pair and
	/// m_LowHero_Free_Time.
	/// </summary>
	IEnumerator UpdateLowHeroRemainTimeCo(float waitTime)
	{
		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		DateTime curTime = NSession.sm_Session.GetServerTimeNow();
		TimeSpan span = m_LowHero_Free_Time - curTime;
		int lastTime =(int)span.TotalSeconds;
		if (lastTime > 0)
		{
			if (m_Label_LowHero_Free_RemainTime != null)
			{
				m_Label_LowHero_Free_RemainTime.text = NEncoder.TimeToString(span);
			}
		}
		else
		{
			OnLowHeroEndTimer();
			yield break;	// 코루틴 종료
		}
		
		StartCoroutine(UpdateLowHeroRemainTimeCo(1f));
	}
	
	public void OnLowHeroEndTimer()
	{
		if (m_SummonLowHero_1 != null) m_SummonLowHero_1.gameObject.SetActive(false);
		if (m_SummonLowHero_1_Free != null) m_SummonLowHero_1_Free.gameObject.SetActive(true);
	}

	/// <summary>
	/// Same countdown pattern for the high item pair and m_HighItem_Free_Time.
	/// </summary>
	IEnumerator UpdateHighItemRemainTimeCo(float waitTime)
	{
		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		DateTime curTime = NSession.sm_Session.GetServerTimeNow();
		TimeSpan span = m_HighItem_Free_Time - curTime;
		int lastTime =(int)span.TotalSeconds;
		if (lastTime > 0)
		{
			if (m_Label_HighItem_Free_RemainTime != null)
			{
				m_Label_HighItem_Free_RemainTime.text = NEncoder.TimeToString(span);
			}
		}
		else
		{
			OnHighItemEndTimer();
			yield break;	// 코루틴 종료
		}
		
		StartCoroutine(UpdateHighItemRemainTimeCo(1f));
	}
	
	public void OnHighItemEndTimer()
	{
		if (m_SummonHighItem_1 != null) m_SummonHighItem_1.gameObject.SetActive(false);
		if (m_SummonHighItem_1_Free != null) m_SummonHighItem_1_Free.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Same countdown pattern for the low item pair and m_LowItem_Free_Time.
	/// </summary>
	IEnumerator UpdateLowItemRemainTimeCo(float waitTime)
	{
		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		DateTime curTime = NSession.sm_Session.GetServerTimeNow();
		TimeSpan span = m_LowItem_Free_Time - curTime;
		int lastTime =(int)span.TotalSeconds;
		if (lastTime > 0)
		{
			if (m_Label_LowItem_Free_RemainTime != null)
			{
				m_Label_LowItem_Free_RemainTime.text = NEncoder.TimeToString(span);
			}
		}
		else
		{
			OnLowItemEndTimer();
			yield break;	// 코루틴 종료
		}
		
		StartCoroutine(UpdateLowItemRemainTimeCo(1f));
	}
	
	public void OnLowItemEndTimer()
	{
		if (m_SummonLowItem_1 != null) m_SummonLowItem_1.gameObject.SetActive(false);
		if (m_SummonLowItem_1_Free != null) m_SummonLowItem_1_Free.gameObject.SetActive(true);
	}

	/// <summary>
	/// Same countdown pattern for the low devil pair and m_LowDevil_Free_Time.
	/// </summary>
	IEnumerator UpdateLowDevilRemainTimeCo(float waitTime)
	{
		if (waitTime > 0)
		{
			yield return new WaitForSeconds(waitTime);
		}
		
		DateTime curTime = NSession.sm_Session.GetServerTimeNow();
		TimeSpan span = m_LowDevil_Free_Time - curTime;
		int lastTime =(int)span.TotalSeconds;
		if (lastTime > 0)
		{
			if (m_Label_LowDevil_Free_RemainTime != null)
			{
				m_Label_LowDevil_Free_RemainTime.text = NEncoder.TimeToString(span);
			}
		}
		else
		{
			OnLowDevilEndTimer();
			yield break;	// 코루틴 종료
		}
		
		StartCoroutine(UpdateLowDevilRemainTimeCo(1f));
	}
	
	public void OnLowDevilEndTimer()
	{
		if (m_SummonLowDevil_1 != null) m_SummonLowDevil_1.gameObject.SetActive(false);
		if (m_SummonLowDevil_1_Free != null) m_SummonLowDevil_1_Free.gameObject.SetActive(true);
	}

	/// <summary>
	/// Opens the mileage help dialog only when none is open, so repeated taps do not stack copies.
	/// </summary>
	public void OnClick_OpenMileageHelp()
	{
		if (NPanelShopMileageRewardHelpDlg.sm_Instance == null)
		{
			if (NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NPanelShopMileageRewardHelpDlg.prefab");
			}
		}
	}
	
	public void OnClick_ChangeMileage()
	{
		// A null product means the current mileage does not yet reach any exchangeable mileage
		// product. The user then sees a localized notice instead of the exchange dialog.
		NProductData productData = NShopInven.GetMileageProduct(NUserInstance.sm_Instance.Mileage);
		if (productData != null)
		{
			if (NPanelShopMileageChangeDlg.sm_Instance == null)
			{
				if (NManagerBase.sm_BaseInstance != null)
				{
					NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NPanelShopMileageChangeDlg.prefab");
				}
			}
		}
		else
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_NotEnough_MileagePoint"));
		}
	}

	/// <summary>
	/// Draws the grade letter and progress toward the next grade. A and B measure from their own
	/// threshold to the next one up; S is shown as full; below B measures from 0 to the B
	/// threshold.
	/// </summary>
	public void UpdateMileage()
	{
		// 마일리지 표시
		NShopInven.MileageGrade mileageGrade = NShopInven.GetMileageGrade(NUserInstance.sm_Instance.Mileage);
		switch (mileageGrade)
		{
		case NShopInven.MileageGrade.Grade_S:
		{
			// Unity's bool conversion on the label is false for both null and destroyed objects.
			if ( m_MileageGrade )	m_MileageGrade.text = "S";
			if (m_sliderMileage != null) m_sliderMileage.value = 1;
			if (m_MileagePercent != null) m_MileagePercent.text = "100%";
		}
			break;
			
		case NShopInven.MileageGrade.Grade_A:
		{
			if ( m_MileageGrade )	m_MileageGrade.text = "A";
			// Example: B threshold 1000, A threshold 3000, mileage 1500 in grade B. Then 500/2000
			// = 0.25, so the slider is at 0.25 and the text reads 25%. The int cast truncates, so
			// 0.257 shows 25%.
			int maxGrade = (int)(NConstantsCS.Shop_Mileage.S_Grade_Mileage - NConstantsCS.Shop_Mileage.A_Grade_Mileage);
			int curGrade = (int)(NUserInstance.sm_Instance.Mileage - NConstantsCS.Shop_Mileage.A_Grade_Mileage);
			float percentGrade = (curGrade)/(float)maxGrade;
			int percent = (int)(percentGrade*100);
			if (m_sliderMileage != null) m_sliderMileage.value = percentGrade;
			if (m_MileagePercent != null) m_MileagePercent.text = String.Format("{0}%", percent);
		}
			break;

		case NShopInven.MileageGrade.Grade_B:
		{
			if ( m_MileageGrade )	m_MileageGrade.text = "B";
			int maxGrade = (int)(NConstantsCS.Shop_Mileage.A_Grade_Mileage - NConstantsCS.Shop_Mileage.B_Grade_Mileage);
			int curGrade = (int)(NUserInstance.sm_Instance.Mileage - NConstantsCS.Shop_Mileage.B_Grade_Mileage);
			float percentGrade = (curGrade)/(float)maxGrade;
			int percent = (int)(percentGrade*100);
			if (m_sliderMileage != null) m_sliderMileage.value = percentGrade;
			if (m_MileagePercent != null) m_MileagePercent.text = String.Format("{0}%", percent);
		}
			break;

		case NShopInven.MileageGrade.Grade_None:
		{
			if ( m_MileageGrade )	m_MileageGrade.text = string.Empty;
			int maxGrade = (int)NConstantsCS.Shop_Mileage.B_Grade_Mileage;
			int curGrade = (int)(NUserInstance.sm_Instance.Mileage);
			// Below grade B the text keeps one decimal. Example: mileage 250 with a B threshold of
			// 1000 gives 0.25 and "25.0%".
			float percentGrade = (curGrade)/(float)maxGrade;
			if (m_sliderMileage != null) m_sliderMileage.value = percentGrade;
			if (m_MileagePercent != null) m_MileagePercent.text = String.Format("{0:F1}%", percentGrade*100);
		}
			break;
		}
	}
}
