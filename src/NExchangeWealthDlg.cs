/*
 * Asks the player to cover a shortfall in one currency by spending another, with amounts computed
 * only for rubies paid to obtain gold. OpenMessageBox instantiates the dialog prefab, stores the
 * currency pair, the amount needed and optional yes/no callbacks on its component, then calls
 * UpdateGui, which recomputes both counts through the static ExchangeWealth and shows the matching
 * currency icons. The static sm_EWMessageBox tracks the open dialog, so a new open or a close
 * destroys it. The exchange button recomputes the counts, checks the balance and starts the
 * session's gold exchange coroutine, the no button runs the no callback, and both then close.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class NExchangeWealthDlg : NGuiBase
{
	public static NExchangeWealthDlg sm_Instance = null;
	public static GameObject  sm_EWMessageBox             = null;
	
    /// <summary>
    /// The yes callback is handed to Process_ExchangeGold rather than run here; both callbacks stay
    /// null unless OpenMessageBox got an object and a non-empty method name.
    /// </summary>
    [HideInInspector] public NEventDelegate m_YesMessageBoxEvent = null;
    [HideInInspector] public NEventDelegate m_NoMessageBoxEvent = null;

    [HideInInspector] public WealthType m_Use;
    [HideInInspector] public WealthType m_Exchange;
    /// <summary>
    /// Total of the received currency that is needed; ExchangeWealth subtracts the player's current
    /// holding from it.
    /// </summary>
    [HideInInspector] public uint m_TotalWealthNeed = 0;

    public UILabel m_TxCaption;
    public UILabel m_Message;
	
	public Transform[] m_Uses;
    public Transform[] m_Exchanges;

    public UILabel m_UseCount;
    public UILabel m_ExchangeCount;

    //####################################################################
    //##    - 현재상태에서 교환될 수 있는 화폐양 계산하기
    //####################################################################
    public static void ExchangeWealth(WealthType use, WealthType exchange, uint total_need_wealth, out int use_count, out int exchange_count)
    {
        // Both outputs stay 0 unless both rates are set, and only Ruby as the paid currency and
        // Gold as the received one are mapped.
        use_count = 0;
        exchange_count = 0;

        double d_use = 0;
        switch (use)
        {
            case WealthType.Ruby:
                d_use = NConstantsCS.BasicExchangeRate.RUBY;
                break;
        }

        double d_exchange = 0;
        uint exchange_wealth = 0;
        switch (exchange)
        {
            case WealthType.Gold:
                d_exchange = NConstantsCS.BasicExchangeRate.GOLD;
                exchange_wealth = NUserInstance.sm_Instance != null ? 
                    Convert.ToUInt32(NUserInstance.sm_Instance.Gold) : 0;
                break;
        }

        // d_use only gates the calculation; both counts come from the gold rate.
        if (d_use > 0 && d_exchange > 0)
        {
            double d_wealth_count_need = 0;
            // With enough gold already held, the shortfall stays 0 and so do both counts; the
            // comparison also keeps the unsigned subtraction from wrapping.
            if (total_need_wealth > exchange_wealth)
            {
                d_wealth_count_need = Convert.ToDouble(total_need_wealth - exchange_wealth);
            }

            int i_exchange_wealth = 0;
            if (d_wealth_count_need > 0 && d_exchange > 0)
            {
                // Rounds up so the whole shortfall is covered. With a gold rate of 100, a need of
                // 1050 and 300 held: the shortfall is 750, 750 / 100 = 7.5, so 8 rubies.
                i_exchange_wealth = Mathf.CeilToInt(Convert.ToSingle(d_wealth_count_need / d_exchange));
            }

            use_count = i_exchange_wealth;

            // Gold received is the rounded ruby count times the rate, so it can exceed the
            // shortfall: 8 × 100 = 800 gold for a 750 shortfall.
            double d_t = Convert.ToDouble(i_exchange_wealth) * d_exchange;
            exchange_count = Mathf.CeilToInt(Convert.ToSingle(d_t));
        }
    }

    public static void OpenMessageBox(WealthType use, WealthType exchange, uint total_need_wealth
        , MonoBehaviour yesCallbackObj = null, string yesCallbackFunc = ""
        , MonoBehaviour noCallbackObj = null, string noCallbackFunc = "")
    {
        if (use == WealthType.None || exchange == WealthType.None)
            return;

        // Destroys any previous dialog first, so sm_EWMessageBox refers to a single instance.
        CloseMessageBox();

        sm_EWMessageBox = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NExchangeWealthDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (sm_EWMessageBox == null)
            return;

        NExchangeWealthDlg component = sm_EWMessageBox.GetComponent<NExchangeWealthDlg>();
        if (component == null)
            return;

        component.m_Use = use;
        component.m_Exchange = exchange;
        component.m_TotalWealthNeed = total_need_wealth;
		
		if (yesCallbackObj != null && !string.IsNullOrEmpty(yesCallbackFunc))            
            component.m_YesMessageBoxEvent = new NEventDelegate(yesCallbackObj, yesCallbackFunc);

        if (noCallbackObj != null && !string.IsNullOrEmpty(noCallbackFunc))            
            component.m_NoMessageBoxEvent = new NEventDelegate(noCallbackObj, noCallbackFunc);

        // Called after the fields are set because it reads them to compute and show the counts.
        component.UpdateGui();
    }

    public static void CloseMessageBox()
    {
        if (sm_EWMessageBox != null)
        {
            MonoBehaviour.Destroy(sm_EWMessageBox);
            sm_EWMessageBox = null;
        }
    }

    //####################################################################
    //##    Overrides
    //####################################################################

    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //####################################################################
    //##    Update
    //####################################################################
    public void UpdateGui()
    {
        int use_count = 0; int exchange_count = 0;
        ExchangeWealth(m_Use, m_Exchange, m_TotalWealthNeed, out use_count, out exchange_count);

        if (m_UseCount != null)
        {
            m_UseCount.text = NUtil.GetMoneyString(String.Format("{0}", use_count));
        }

        if (m_ExchangeCount != null)
        {
            m_ExchangeCount.text = NUtil.GetMoneyString(String.Format("{0}", exchange_count));
        }

        // localize
        if (m_TxCaption != null)
        {
            m_TxCaption.text = NUtil.Localize("Exchange_Gold");
        }

        // localize
        if (m_Message != null)
        {
            m_Message.text = NUtil.Localize("Exchange_Ask");
        }

        if (m_Uses != null)
        {
            // The enum value minus one picks the icon slot, clamped at 0: a value of 1 or less
            // shows slot 0, and a value past the array hides every slot.
            int use_idx = ((int)m_Use - 1);
            if (use_idx < 0) use_idx = 0;
            for (int i = 0; i < m_Uses.Length; i++)
            {
                if (m_Uses[i] == null) continue;

                m_Uses[i].gameObject.SetActive(i == use_idx);
            }
        }

        if (m_Exchanges != null)
        {
            int exchange_idx = ((int)m_Exchange - 1);
            if (exchange_idx < 0) exchange_idx = 0;
            for (int i = 0; i < m_Exchanges.Length; i++)
            {
                if (m_Exchanges[i] == null) continue;

                m_Exchanges[i].gameObject.SetActive(i == exchange_idx);
            }
        }
    }

    //####################################################################
    //##    Event Processing
    //####################################################################
    public override void OnNotify_Close()
    {
        CloseMessageBox();
    }
    public void OnClick_Exchange()
    {
        int use_count = 0; int exchange_count = 0;
        ExchangeWealth(m_Use, m_Exchange, m_TotalWealthNeed, out use_count, out exchange_count);

        // The server exchange starts only when the balance check passes and the pair is Ruby to
        // Gold, but the dialog closes in every case.
        if (NUserInstance.CheckWealthBalance(m_Use, use_count, 2)
            && NSession.sm_Session != null
            && m_Use == WealthType.Ruby && m_Exchange == WealthType.Gold)
        {
            NSession.sm_Session.StartCoroutine(
                NSession.sm_Session.Process_ExchangeGold(
                    Convert.ToUInt32(use_count), m_YesMessageBoxEvent)
                );
        }

        //다이얼로그 닫기
        OnClick_Close();
    }
    public void OnClick_No()
    {
        if (m_NoMessageBoxEvent != null)
            m_NoMessageBoxEvent.Execute();

        //다이얼로그 닫기
        OnClick_Close();
    }
}
