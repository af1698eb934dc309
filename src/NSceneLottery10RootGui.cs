/*
 * Drives the ten-draw lottery screen's buttons through a state machine. It moves from Awake to
 * Opening while the lottery manager's cutscene plays, then to Wait_Open when it stops, where the
 * open-all button fades in, then to End_Open, where close and retry fade in. StartLottertCard
 * picks the retry currency and price from the pending shop product, and UpdateEvent redraws a
 * repurchase discount with its remaining time every frame. Close and retry both clear NShopInven's
 * pending card and item lists; close returns to the previous stage, and retry checks the balance
 * and starts another purchase through the session.
 */
using UnityEngine;
using System;

// 진정한 SceneGUI 의 root.
public class NSceneLottery10RootGui : NSceneRootGuiBase
{
    public static NSceneLottery10RootGui sm_Instance = null;

    public GameObject m_OpenAll;
    public GameObject m_Close;
    public GameObject m_BtnSkip;
    public GameObject m_BtnRetry;

    public UILabel m_LbRetryCost;
    public UISprite m_spGold;
    public UISprite m_spJewel;
    public UISprite m_spMedal;
    public UISprite m_spHonor;

    /// <summary>
    /// The three currency flags and the cost are set by StartLottertCard. ReTry reads them to
    /// choose the payment type, and End_Open reads the cost to decide whether retry is shown. At
    /// most one flag is true.
    /// </summary>
    [HideInInspector]
    bool m_bShowGold = false;

    [HideInInspector]
    bool m_bShowJewel = false;

    [HideInInspector]
    bool m_bShowHonor = false;

    [HideInInspector]
    int m_CostValue = 0;

    // 이벤트 할인中
    public GameObject m_WgSale;
    public UILabel m_TxSale;

    /// <summary>
    /// Null when the product has no repurchase discount event, which makes UpdateEvent do nothing.
    /// </summary>
    NetEventInfo m_EventInfo;

    public enum Lottery10State
    {
        None = -1,
        Awake,          // 처음 들어온 상태.

        Opening,        // 뽑는중.
        Wait_Open,      // 카드 다 뽑음. 카드 책장 넘기는 중...(카드 오픈 기다리는중)
        End_Open,       // 카드 다 오픈함. 뽑기 끝.
    }
    /// <summary>
    /// Starts at None so the first UpdateState(Awake) passes the same-state guard.
    /// </summary>
    protected Lottery10State m_Lottery_State = Lottery10State.None;

    public Lottery10State Lottery_State { get { return m_Lottery_State; } }

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        StartLottertCard();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    public void StartLottertCard()
    {
        UpdateState(Lottery10State.Awake);
        m_bShowGold = false;
        m_bShowJewel = false;
        m_bShowHonor = false;
        m_CostValue = 0;

        if(null != m_WgSale)
        {
            m_WgSale.SetActive(false);
        }

        if (null != m_LbRetryCost)
        {
            if (null != NShopInven.sm_Instance)
            {
                if (null != NShopInven.sm_Instance.m_TryShopProductInst)
                {
                    NProductInstance productInst = NShopInven.sm_Instance.m_TryShopProductInst;
                    bool hasEvent = false;

                    // The first positive price wins, in the order gold, jewel, honor; if none is
                    // positive, the cost stays 0 and the retry button never appears.
                    if (0 < productInst.GetGoldPrice(hasEvent))
                    {
                        m_bShowGold = true;
                        m_CostValue = productInst.GetGoldPrice(hasEvent);
                    }
                    else if (0 < productInst.GetJewelPrice(hasEvent))
                    {
                        m_bShowJewel = true;
                        m_CostValue = productInst.GetJewelPrice(hasEvent);
                    }
                    else if (0 < productInst.GetHonorPrice(hasEvent))
                    {
                        m_bShowHonor = true;
                        m_CostValue = productInst.GetHonorPrice(hasEvent);
                    }
                }
            }

            // Reads NShopInven.sm_Instance again, with the same null check made above.
            NProductInstance product = (null != NShopInven.sm_Instance) ? NShopInven.sm_Instance.m_TryShopProductInst : null;
            if (null != product)
            {
                // The discount event is looked up by the product's index; NEventInven.sm_Instance
                // is used without a null check.
                m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.ShopRepurchaseDiscount, product.ProductData.m_ProductIndex);
                if (null != m_EventInfo)
                {
                    UpdateEvent();
                }
                else
                {
                    // Without an event, the label shows the plain cost once and is not redrawn per
                    // frame.
                    m_LbRetryCost.text = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_CostValue));
                }
            }
        }

        if (null != m_spGold)
        {
            m_spGold.gameObject.SetActive(m_bShowGold);
        }
        if (null != m_spJewel)
        {
            m_spJewel.gameObject.SetActive(m_bShowJewel);
        }
        if (null != m_spHonor)
        {
            m_spHonor.gameObject.SetActive(m_bShowHonor);
        }
    }

    private void UpdateEvent()
    {
        if (null != m_EventInfo)
        {
            float percent = 0f;
            percent = m_EventInfo.UserData1;
            // UserData1 is preferred as the discount percent, and a value of exactly 0 falls back
            // to Data1.
            if (0f == percent) percent = m_EventInfo.Data1;

            string time = string.Empty;
            TimeSpan timeSpan = NEventInven.sm_Instance.GetRemainDateEvent(m_EventInfo);
            if (0 < timeSpan.TotalSeconds)
            {
                time = NUtil.GetTimeString(timeSpan);
            }

            if (null != m_TxSale)
            {
                if (0 < timeSpan.TotalSeconds)
                {
                    if (null != m_WgSale)
                    {
                        m_WgSale.SetActive(true);
                    }
                    m_TxSale.text = string.Format("연속뽑기 할인 {0}%\n남은시간 {1}", percent, time);

                    string moneyStr = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_CostValue));
                    // Discount rounded half away from zero, for example cost 250 at 15% gives
                    // 37.5, rounded to 38, so the price shows 212.
                    int discount_1 = Convert.ToInt32(Math.Round(m_CostValue * percent / 100f, MidpointRounding.AwayFromZero));
                    int discountPrice = m_CostValue - discount_1;
                    string discountStr = NUtil.GetMoneyString(NEncoder.Int32ToStr(discountPrice));
                    // Old price inside [s] tags, which is NGUI strike-through markup, followed by
                    // the discounted price.
                    m_LbRetryCost.text = string.Format("[s]{0}[/s] {1}", moneyStr, discountStr);
                }
                else
                {
                    // Once the event's remaining time runs out, the banner hides and the plain
                    // price returns on that same frame.
                    if (null != m_WgSale)
                    {
                        m_WgSale.SetActive(false);
                    }
                    string moneyStr = NUtil.GetMoneyString(NEncoder.Int32ToStr(m_CostValue));
                    m_LbRetryCost.text = moneyStr;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Called every frame so the countdown text stays current.
        UpdateEvent();

        // Without a lottery manager or cutscene, the screen goes straight to Wait_Open; repeated
        // calls are no-ops through the guard in UpdateState.
        if (null == NLotteryManager.sm_Instance || null == NLotteryManager.sm_Instance.m_CutScene)
        {
            UpdateState(Lottery10State.Wait_Open);
            return;
        }

        switch (m_Lottery_State)
        {
            case Lottery10State.Awake:
                // Awake advances only after the cutscene is actually seen playing.
                if(NLotteryManager.sm_Instance.m_CutScene.IsPlaying)
                    UpdateState(Lottery10State.Opening);
                break;

            case Lottery10State.Opening:
                if (null != NLotteryManager.sm_Instance && null != NLotteryManager.sm_Instance.m_CutScene &&
                    false == NLotteryManager.sm_Instance.m_CutScene.IsPlaying)
                {
                    UpdateState(Lottery10State.Wait_Open);
                }
                break;

            case Lottery10State.Wait_Open:
                break;

            default:
                break;
        }
    }

    public void UpdateState(Lottery10State state)
    {
        // The same-state guard keeps per-frame calls from restarting the fade tweens.
        if (m_Lottery_State == state) return;
        m_Lottery_State = state;

        switch (m_Lottery_State)
        {
            case Lottery10State.None:
            case Lottery10State.Opening:
                if (null != m_OpenAll)
                {
                    m_OpenAll.SetActive(false);
                }
                if (null != m_Close)
                {
                    m_Close.SetActive(false);
                }
                if (null != m_BtnRetry)
                {
                    m_BtnRetry.SetActive(false);
                }
                break;

            case Lottery10State.Wait_Open:
                if(null != m_BtnSkip)
                {
                    m_BtnSkip.SetActive(false);
                }
                // Restores normal speed after a skip set it to 4.
                NSession.TimeScale = 1.0f;

                if (null != m_OpenAll)
                {
                    m_OpenAll.SetActive(true);
                    TweenAlpha tAlpha = m_OpenAll.GetComponent<TweenAlpha>();
                    if(null != tAlpha)
                    {
                        // Rewinds the tween to fully transparent and re-enables it, so the button
                        // fades in from 0 each time this state is entered.
                        tAlpha.from = 0f;
                        tAlpha.to = 1f;
                        tAlpha.tweenFactor = 0f;
                        tAlpha.enabled = true;
                    }
                }
                if (null != m_Close)
                {
                    m_Close.SetActive(false);
                }
                break;

            case Lottery10State.End_Open:
                if (null != m_OpenAll)
                {
                    m_OpenAll.SetActive(false);
                }
                if (null != m_Close)
                {
                    m_Close.SetActive(true);
                    TweenAlpha tAlpha = m_Close.GetComponent<TweenAlpha>();
                    if (null != tAlpha)
                    {
                        tAlpha.from = 0f;
                        tAlpha.to = 1f;
                        tAlpha.tweenFactor = 0f;
                        tAlpha.enabled = true;
                    }
                }
                if (null != m_BtnRetry)
                {
                    // Retry is offered only when StartLottertCard found a positive price.
                    if(0 < m_CostValue)
                    {
                        m_BtnRetry.SetActive(true);
                        TweenAlpha tAlpha = m_BtnRetry.GetComponent<TweenAlpha>();
                        if (null != tAlpha)
                        {
                            tAlpha.from = 0f;
                            tAlpha.to = 1f;
                            tAlpha.tweenFactor = 0f;
                            tAlpha.enabled = true;
                        }
                    }
                }
                break;

            default:
                break;
        }
    }

    public void OnClick_Close()
    {
        if(null != NShopInven.sm_Instance)
        {
            if (null != NShopInven.sm_Instance.m_TryShopItems)
            {
                NShopInven.sm_Instance.m_TryShopItems.Clear();
            }
            if (null != NShopInven.sm_Instance.m_TryShopCards)
            {
                NShopInven.sm_Instance.m_TryShopCards.Clear();
            }
        }

        // 씬 나가기.
        if (null != NLotteryManager.sm_Instance)
            NLotteryManager.sm_Instance.ChangeToPreSceneStage();
	}

    public void OnClick_OpenAll()
    {
        // 전부 열기.
        if (null != NLotteryManager.sm_Instance)
            NLotteryManager.sm_Instance.OpenAll();
        // Forces End_Open directly, so close and retry appear without waiting for the per-card
        // touch callbacks.
        UpdateState(Lottery10State.End_Open);
    }

    public void OnClick_Skip()
    {
        // 열릴 때 까지 가속.
        NSession.TimeScale = 4.0f;
    }

    // 뽑기 다시하기.
    public void OnClick_ReTry()
    {
        // At mileage grade S, a message box is opened first, given this object and the method name
        // ReTry; otherwise the retry runs at once.
        if (NShopInven.GetMileageGrade(NUserInstance.sm_Instance.Mileage) == NShopInven.MileageGrade.Grade_S)
        {
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Full_MileagePoint"), this, "ReTry", null, string.Empty); 
        }
        else
        {
            ReTry();
        }
    }

    public void ReTry()
    {
        // The pending lists are cleared before the checks below, so they stay empty even if the
        // retry stops at a failed check.
        if (null != NShopInven.sm_Instance)
        {
            if (null != NShopInven.sm_Instance.m_TryShopItems)
            {
                NShopInven.sm_Instance.m_TryShopItems.Clear();
            }
            if (null != NShopInven.sm_Instance.m_TryShopCards)
            {
                NShopInven.sm_Instance.m_TryShopCards.Clear();
            }
        }

        WealthType paymentType = WealthType.None;

        if (true == m_bShowGold)
        {
            paymentType = WealthType.Gold;
        }
        else if (true == m_bShowJewel)
        {
            paymentType = WealthType.Ruby;
        }
        else if (true == m_bShowHonor)
        {
            paymentType = WealthType.Honor;
        }

        if (WealthType.None == paymentType)
            return;
        // Stops here if the balance check fails for the cost and a count of 1.
        if (false == NUserInstance.CheckWealthBalance(paymentType, m_CostValue, 1))
            return;

        // 이벤트중인 상품은 연속할인 적용해준다
        bool isEventProduct = NEventInven.sm_Instance.IsRemainTimeEvent(NEventType.ShopRepurchaseDiscount, NShopInven.sm_Instance.m_TryShopProductInst.ProductData.m_ProductIndex);
        // The serial-sale flag is stored on NShopInven and also passed to Process_ShopPurchase,
        // which runs on the session's coroutine rather than on this object.
        if (true == isEventProduct)
        {
            NShopInven.sm_Instance.m_TrySerialSale = true;
        }
        else
        {
            NShopInven.sm_Instance.m_TrySerialSale = false;
        }
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(NShopInven.sm_Instance.m_TryShopProductInst, NShopInven.sm_Instance.m_TrySerialSale, null, true));
    }
}
