/*
 * Shows the seven-day attendance package dialog. Start builds seven day slots from a prefab, fills
 * each one from attendance step data, and shows either the package price or a purchased state.
 * About once per second, it checks whether the server date has moved past the user's last login
 * date, then asks the package inventory to refresh attendance. Reward slots call back through the
 * static sm_Instance to place the shared selection effect. The buy button checks an event
 * condition and the ruby balance before starting the server purchase.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPackage7DayDlg : NGuiBase
{
    // Singleton instance
    public static NPackage7DayDlg sm_Instance = null;

    public UIGrid m_GridDay;

    public UIButton m_BtnBuy;
    public UILabel m_TxPrice;
    public UILabel m_TxPolicy;

    public NPackage7DayGui m_PackageDayGuiPrefab;

    /// <summary>
    /// Price shown on the buy label. It keeps its previous value (initially 0) when the product has
    /// no positive price of any kind.
    /// </summary>
    private int m_CostValue = 0;

    /// <summary>
    /// One shared selection effect, moved onto whichever reward cell marks the current day.
    /// </summary>
    public GameObject m_SelectFx = null;

    /// <summary>
    /// Countdown in seconds until the next UpdateDay. Starting at zero makes the first Update run
    /// the date check at once.
    /// </summary>
    private float m_LastUpdateTime = 0.0f;
    /// <summary>
    /// Day slots in creation order, so index 0 holds day 1. Filled once by Init.
    /// </summary>
    private List<NPackage7DayGui> m_packageDayList = new List<NPackage7DayGui>();

    protected void Awake()
    {
        sm_Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Init creates and fills the slots. The first date check runs only after that.
        Init();

        UpdateDay();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    // Update is called once per frame
    void Update()
    {
        // The counter resets to 1.0 and falls by NUtil.UnscaledDeltaTime each frame. For example,
        // at 0.02 s per frame the check fires again about 50 frames later.
        if (m_LastUpdateTime <= 0.0f)
        {
            m_LastUpdateTime = 1.0f;
            UpdateDay();
        }

        m_LastUpdateTime -= NUtil.UnscaledDeltaTime();
    }

    private void UpdateDay()
    {
        // Server time is used so the day boundary follows the server. The local clock is only a
        // fallback when no session exists.
        System.DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

        // 시간이 지나면 아침 체크 초기
        if (NUserInstance.sm_Instance != null)
        {
            // Only the calendar dates are compared, so a login at 23:59 and a check at 00:01 count
            // as different days.
            if (NUserInstance.sm_Instance.LastLoginTime.Date != now.Date)
            {
                NUserInstance.sm_Instance.OnChangeLoginTime();
            }
        }

        // This runs on every tick, whether or not the day changed. It has no null guard, so the
        // package inventory must exist while the dialog is open.
        NShopPackageInven.sm_Instance.ProcessAttendenceUpdate();
    }

    /// <summary>
    /// Activates the effect and moves it to a world position. m_SelectFx must be assigned.
    /// </summary>
    public void SetSelectFx(Vector3 pos)
    {
        m_SelectFx.SetActive(true);
        m_SelectFx.transform.position = pos;
    }

    /// <summary>
    /// Step keys are 1-based days: key 1 fills slot 0 and key 7 fills slot 6. A key at or past the
    /// slot count, such as 8 with seven slots, is skipped. Slots with no matching step keep their
    /// prefab look.
    /// </summary>
    private void InitAttendance(uint AttendanceIndex, bool isTypeRuby)
    {
        if (NDataManager.sm_Instance == null)
            return;

        NAttendanceData data = null; ;
        data = NDataManager.sm_Instance.FindAttendanceDataMap(AttendanceIndex);
        if (data != null)
        {
            foreach (KeyValuePair<ushort, NAttendanceData.NAttendanceStepData> stepData in data.m_Step)
            {
                int day = stepData.Key - 1;
                if (day >= m_packageDayList.Count)
                    continue;

                NPackage7DayGui packageGui = m_packageDayList[day];

                if (packageGui == null)
                    continue;

                packageGui.UpdateGui(AttendanceIndex, stepData.Value);
            }
        }
    }

    private void Init()
    {
        if (m_TxPolicy != null)
        {
            m_TxPolicy.text = NUtil.Localize("Label_Purchase_7DayEvent_Desc");

            if (NShopInven.sm_Instance != null && NShopInven.sm_Instance.IsPolicyGui())
            {
                m_TxPolicy.text += "\n" + NUtil.Localize("Label_Purchase_7DayEvent_Policy");
            }
        }

        if (m_PackageDayGuiPrefab != null)
        {
            // Hidden so the template itself never shows. Each clone is activated explicitly below.
            m_PackageDayGuiPrefab.gameObject.SetActive(false);

            // Seven clones are attempted. Only those that carry an NPackage7DayGui join the slot
            // list.
            for (int i = 0; i < 7; i++)
            {
                GameObject go = NGuiBase.AddChild(m_GridDay.gameObject, m_PackageDayGuiPrefab.gameObject, false);
                if (go != null)
                {
                    go.SetActive(true);

                    NPackage7DayGui packageGui = go.GetComponent<NPackage7DayGui>();
                    if (packageGui != null)
                    {
                        m_packageDayList.Add(packageGui);
                    }
                }
            }
            // Lays out the new children right away.
            m_GridDay.Reposition();
        }

        UpdateGui();
    }

    public void UpdateGui()
    {
        // The day slots are refilled on every UpdateGui call, not only during Init.
        InitAttendance(5, false);
        NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(80102);
        // An existing product instance for 80102 is treated as purchased. The button is disabled
        // both as a component and visually, and the price label shows the completion text.
        if (productInst != null) // 구매 완료
        {
            if (m_BtnBuy != null)
            {
                m_BtnBuy.enabled = false;
                m_BtnBuy.SetState(UIButtonColor.State.Disabled, true);
            }

            if (m_TxPrice != null)
            {
                m_TxPrice.text = NUtil.Localize("Label_Purchase_Complete");
            }
        }
        else
        {
            bool isSubscription = false;


            NProductData productData = NDataManager.sm_Instance.FindProductData(80102);
            if (productData != null)
            {
                // The first positive price wins, checked in the order gold, jewel, medal, honor.
                // For example, gold 0 and jewel 300 give 300, shown as the money string of "300"
                // followed by the localized buy word.
                if (productData.GetGoldPrice(isSubscription) > 0)
                    m_CostValue = productData.GetGoldPrice(isSubscription);
                else if (productData.GetJewelPrice(isSubscription) > 0)
                    m_CostValue = productData.GetJewelPrice(isSubscription);
                else if (productData.GetMedalPrice(isSubscription) > 0)
                    m_CostValue = productData.GetMedalPrice(isSubscription);
                else if (productData.GetHonorPrice(isSubscription) > 0)
                    m_CostValue = productData.GetHonorPrice(isSubscription);

                if (m_TxPrice != null)
                {
                    m_TxPrice.text = string.Format("{0} {1}", NUtil.GetMoneyString(m_CostValue.ToString()), NUtil.Localize("Label_Shop_Buy"));
                }
            }
        }

    }

    public void OnClick_Buy()
    {
        // The event condition is checked first. When it fails, a notice box opens and nothing is
        // bought.
        if (!NShopPackageInven.sm_Instance.IsEnablePurchase7Day())
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Event_Stage10_NeedCondition"), null);
            return;
        }

        NProductData productData = NDataManager.sm_Instance.FindProductData(80102);
        if (productData != null)
        {
            // Checks the ruby balance against the product's m_JewelPrice. When rubies are short,
            // the lack-of-wealth popup type is passed and the purchase stops.
            if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, productData.m_JewelPrice, WealthPopupType.LackWealth))
            {
                return;
            }

            NProductInstance productInst = new NProductInstance(productData);
            if (productInst != null)
            {
                // The purchase coroutine runs on the session object, so closing this dialog does
                // not stop it.
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(productInst, false, null, true));
            }
        }
    }
}
