/*
 * Shows an attendance package panel. Init registers the panel on the package root scene, clears
 * the reward view, builds one row per step of attendance data 6 through InitGui, and then
 * refreshes everything through UpdateGui. Start runs UpdateDay, and Update runs it again about
 * once per second of unscaled time; UpdateDay tells the user instance when the server date has
 * moved past the last login date, then asks the package inventory to process attendance. UpdateGui
 * can be called again to refresh the button for product 80101 and each row's get state, and
 * OnClick_Buy starts a ruby purchase of product 80101.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPackageAttendanceGui : MonoBehaviour
{
    public int Index { get { return m_Index; } }

    private int m_Index = 0;

    public NAddScrollViewItem m_FrameReward = null;

    public NPackageAttendanceConditionGui m_ConditionPrefab = null;

    public UILabel m_TxName = null;

    public UIButton m_BtnBuy_7Day = null;
    public UILabel m_TxPrice_7Day = null;

    public GameObject m_Obj7Day = null;

    public UILabel m_TxPolicy = null;

    private List<NPackageAttendanceConditionGui> m_ConditionGuiList = new List<NPackageAttendanceConditionGui>();

    public void Init(int index)
    {
        NSceneShopPackageRootGui.sm_Instance.PackageAttendanceGui = this;
        // UpdateProduct accepts only a product whose index equals this value, so the price block
        // is filled only when Init is given 80101.
        m_Index = index;

        if (NShopInven.sm_Instance != null && m_TxPolicy != null)
            NShopInven.sm_Instance.UpdatePolicyGui(m_TxPolicy);

        if (m_ConditionPrefab != null)
            m_ConditionPrefab.gameObject.SetActive(false);

        if (m_FrameReward != null) 
            m_FrameReward.ClearScrollView();
        m_ConditionGuiList.Clear();

        if (m_FrameReward != null)
            m_FrameReward.UnActiveChild();

        // Rows are built from the attendance data even when product 80101 is missing; only the
        // name and icon depend on it.
        if (NDataManager.sm_Instance != null)
        {
            NProductData productData = NDataManager.sm_Instance.FindProductData(80101);
            InitGui(productData);
        }

        UpdateGui();
        
        m_FrameReward.ResetPosition();
    }

    /// <summary>
    /// This is a countdown in seconds. Because it starts at 0, the first Update runs UpdateDay
    /// straight away, right after Start has already run it.
    /// </summary>
    private float m_LastUpdateTime = 0f;
    void Start()
    {
        UpdateDay();    // 갱신
    }

    void Update()
    {
        // When the countdown reaches zero it restarts at one second. At 60 frames per second, for
        // example, UpdateDay runs roughly every 60 frames.
        if (m_LastUpdateTime <= 0.0f)
        {
            m_LastUpdateTime = 1.0f;
            UpdateDay();
        }

        m_LastUpdateTime -= NUtil.UnscaledDeltaTime();
    }

    void UpdateDay()
    {
        // Server time is used whenever a session exists, and local time otherwise, so the date
        // check below follows the server's date when it can.
        System.DateTime serverTimeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

        if (NUserInstance.sm_Instance != null)
        {

            // Only the dates are compared: a login at 23:59 followed by a server time of 00:01 the
            // next day still triggers OnChangeLoginTime.
            if (NUserInstance.sm_Instance.LastLoginTime.Date != serverTimeNow.Date)
            {
                
                NUserInstance.sm_Instance.OnChangeLoginTime();
            }
        }

        //출석부 하루 update
        NShopPackageInven.sm_Instance.ProcessAttendenceUpdate();
    }
    
    private void InitGui(NProductData productData)
    {
        // Attendance data key 6 is used for this lookup and is also passed to every row as the
        // attendance index for that row's user info lookups.
        uint CashPackageShopAttendance = 6;
        NAttendanceData AttendanceData = null;

        AttendanceData = NDataManager.sm_Instance.FindAttendanceDataMap(CashPackageShopAttendance);
        if (AttendanceData != null)
        {
            foreach (var item in AttendanceData.m_Step)
            {
                int index = item.Key - 1;
                // One row is made per step entry, in the order the step collection enumerates
                // them; rows are kept in m_ConditionGuiList so UpdateGui can refresh them later.
                GameObject objCondition = m_FrameReward.AddItemSelf();
                if (objCondition == null)
                    continue;

                objCondition.SetActive(true);

                NPackageAttendanceConditionGui Condition = objCondition.GetComponent<NPackageAttendanceConditionGui>();
                if (Condition != null)
                {
                    m_ConditionGuiList.Add(Condition);
                    Condition.UpdateGui(CashPackageShopAttendance, item.Value);
                }

                // Each row is anchored to the frame width once and then detached, the same way as
                // in the advantage panel.
                UIRect rectCell = objCondition.GetComponent<UIRect>();
                if (rectCell != null)
                {
                    rectCell.leftAnchor.target = m_FrameReward.transform;
                    rectCell.rightAnchor.target = m_FrameReward.transform;
                    rectCell.ResetAnchors();
                    rectCell.UpdateAnchors();
                    rectCell.SetAnchor((Transform)null);
                }
            }
        }

        if (productData != null)
        {
            if (m_TxName != null)
                m_TxName.text = productData.GetProductNameNS();

            if (m_PrefabProductContainer != null)
            {
                // The previous icon is destroyed first, so calling Init again leaves a single icon
                // in the container.
                if (m_ObjProductIcon != null)
                {
                    Destroy(m_ObjProductIcon);
                    m_ObjProductIcon = null;
                }

                m_ObjProductIcon = NManagerBase.sm_BaseInstance.CreateGui(productData.m_ProductPrefabPath, m_PrefabProductContainer, GameLoad.CachingType.Mortality_LoadStep);
            }
        }
    }

    public GameObject m_PrefabProductContainer = null;
    private GameObject m_ObjProductIcon = null;

    NProductData m_ProductData = null;

    NetAttendenceInfo m_NetAttendenceInfo = null;

    /// <summary>
    /// Sets the price or bought label for 80101 only; a product with selling state None or not matching m_Index
    /// leaves the panel as it is.
    /// </summary>
    private void UpdateProduct(NProductData productData)
    {
        if (productData == null)
            return;

        if (productData.m_SellingState == NSellingState.None)
            return;

        if (productData.m_ProductIndex != m_Index)
            return;

        m_ProductData = productData;

        // The block is hidden first and shown again only when the matching product is 80101.
        if (m_Obj7Day != null)
            m_Obj7Day.SetActive(false);

        UIButton btnBuy = null;
        UILabel txPrice = null;

        if (productData.m_ProductIndex == 80101)
        {
            if (m_Obj7Day != null)
                m_Obj7Day.SetActive(true);

            btnBuy = m_BtnBuy_7Day;
            txPrice = m_TxPrice_7Day;
        }        

        // A cash product entry selects the real-money price; without one, the jewel price is
        // shown. Either way, an existing product instance disables the button and shows the bought
        // text.
        NetCashProductInfo netCashProduct = NShopInven.sm_Instance.FindCashProductInfo(m_Index);
        if (netCashProduct != null)
        {
            NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(m_Index);
            if (productInst != null)
            {
                if (btnBuy != null)
                {
                    btnBuy.enabled = false;
                    btnBuy.SetState(UIButtonColor.State.Disabled, true);
                }

                if (txPrice != null)
                    txPrice.text = "구입 완료";
            }
            else
            {
                if (btnBuy != null)
                {
                    btnBuy.enabled = true;
                    btnBuy.SetState(UIButtonColor.State.Normal, true);
                }

                if (NApplication.GetLanguageCode() == LanguageCode.ko)
                {
                    if (txPrice)
                        txPrice.text = string.Format("{0} {1} 구입", "￦", NUtil.GetMoneyString(productData.m_CashPrice_Kr.ToString()));
                }
                else
                {
                    if (txPrice)
                        txPrice.text = string.Format("{0} {1}", "＄", NEncoder.FloatToStr(productData.m_CashPrice));
                }
            }
        }
        else
        {
            NProductInstance productInst = NShopInven.sm_Instance.FindProductInst(m_Index);
            if (productInst != null)
            {
                if (btnBuy != null)
                {
                    btnBuy.enabled = false;
                    btnBuy.SetState(UIButtonColor.State.Disabled, true);
                }

                if (txPrice != null)
                    txPrice.text = "구입 완료";
            }
            else
            {
                if (btnBuy != null)
                {
                    btnBuy.enabled = true;
                    btnBuy.SetState(UIButtonColor.State.Normal, true);
                }

                if (NApplication.GetLanguageCode() == LanguageCode.ko)
                {
                    if (txPrice)
                        txPrice.text = string.Format("{0} 구입", NUtil.GetMoneyString(productData.m_JewelPrice.ToString()));
                }
                else
                {
                    if (txPrice)
                        txPrice.text = string.Format("{0}", NEncoder.FloatToStr(productData.m_JewelPrice));
                }
            }
        }
    }

    /// <summary>
    /// This refreshes the product 80101 price block, then makes each row repeat its attendance
    /// check using the step it stored in InitGui.
    /// </summary>
    public void UpdateGui()
    {
        if (NDataManager.sm_Instance != null)
        {
            NProductData data = NDataManager.sm_Instance.FindProductData(80101);
            if (data != null)
                UpdateProduct(data);
        }

        foreach (NPackageAttendanceConditionGui item in m_ConditionGuiList)
        {
            if (item == null)
                continue;

            item.UpdateGui();	
        }
    }

    public void OnClick_Buy()
    {
        NProductData data = NDataManager.sm_Instance.FindProductData(80101);
        if (data != null)
        {
            // The purchase starts only if CheckWealthBalance accepts the ruby balance against
            // m_JewelPrice.
            if (NUserInstance.CheckWealthBalance(WealthType.Ruby, data.m_JewelPrice, 2) == false)
            {
                return;
            }

            NProductInstance product_inst = new NProductInstance(data);

            // The coroutine is started on the session object, so it is not tied to this panel's
            // lifetime.
            if (product_inst != null)
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(product_inst, false, null, true));
        }
    }
}
