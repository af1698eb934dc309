/*
 * Shows the player's mileage grade and lets them convert mileage into a shop product. Start hides
 * the S, A and B grade objects, then shows the one matching NShopInven.GetMileageGrade for the
 * current mileage. The convert button opens a yes/no box only when a product exists for that
 * mileage. Confirming calls ChangeMileage, which looks the product up again and runs the shop
 * purchase coroutine on the session.
 */
using UnityEngine;

public class NPanelShopMileageChangeDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no panel is alive.
    /// </summary>
    public static NPanelShopMileageChangeDlg sm_Instance = null;

    public GameObject m_Mileage_S_Grade;            // 마일리지 등급 - S
    public GameObject m_Mileage_A_Grade;            // 마일리지 등급 - A
    public GameObject m_Mileage_B_Grade;            // 마일리지 등급 - B

    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // All three are hidden first so that at most one grade is visible after UpdateMileageInfo.
        if (m_Mileage_S_Grade != null)
            m_Mileage_S_Grade.SetActive(false);
        if (m_Mileage_A_Grade != null)
            m_Mileage_A_Grade.SetActive(false);
        if (m_Mileage_B_Grade != null)
            m_Mileage_B_Grade.SetActive(false);

        UpdateMileageInfo();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    private void UpdateMileageInfo()
    {
        NShopInven.MileageGrade grade = NShopInven.GetMileageGrade(NUserInstance.sm_Instance.Mileage);

        // A grade other than S, A or B leaves every grade object hidden.
        switch (grade)
        {
            case NShopInven.MileageGrade.Grade_S:
                if (m_Mileage_S_Grade != null)
                    m_Mileage_S_Grade.SetActive(true);
                break;
            case NShopInven.MileageGrade.Grade_A:
                if (m_Mileage_A_Grade != null)
                    m_Mileage_A_Grade.SetActive(true);
                break;
            case NShopInven.MileageGrade.Grade_B:
                if (m_Mileage_B_Grade != null)
                    m_Mileage_B_Grade.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 마일리지 변환 Click 이벤트 
    /// </summary>
    public void OnClick_ChangeMileage()
    {
        // With no product for the current mileage, no message box opens and the click does
        // nothing.
        NProductData productData = NShopInven.GetMileageProduct(NUserInstance.sm_Instance.Mileage);

        if (productData != null)
        {
            // NEventDelegate names the callback "ChangeMileage" by string, so renaming that
            // private method breaks the Yes button without a compile error.
            NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Label_Common_Notify"),
                                                 NUtil.Localize("Message_Shop_Use_MileagePoint"),
                                                 new NEventDelegate(this, "ChangeMileage"));
        }
    }

    /// <summary>
    /// 마일리지 변환 작용
    /// </summary>
    private void ChangeMileage()
    {
        // The product is looked up again at confirm time, from the mileage value at that moment.
        NProductData productData = NShopInven.GetMileageProduct(NUserInstance.sm_Instance.Mileage);

        if (productData != null)
        {
            NProductInstance productInstance = new NProductInstance(productData);

            if (productInstance != null)
            {
                // The coroutine runs on the session object, so the purchase goes on even if this
                // panel is destroyed.
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopPurchase(productInstance, false, null, true));
            }
        }
    }
};
