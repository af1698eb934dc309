/*
 * Builds a shop package panel for one product index. Init stores the index, registers this panel
 * on the package root scene and clears the reward view. It then passes every achievement-page
 * product, plus product 80101, through UpdateProduct, which ignores any product whose index
 * differs from the stored one. For the product that matches, UpdateProduct picks one of two price
 * blocks, sets the buy button and price label, adds one condition row per known achievement in the
 * product's list and swaps in the product icon. OnClick_Buy works from the product kept by that
 * last match and opens the purchase dialog only while the product is on sale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPackageAdvantureGui : MonoBehaviour
{
    /// <summary>
    /// NPackageAttendanceConditionGui.Init reads this back through the root scene's
    /// PackageAdvantureGui to find the cash product entry for its rows.
    /// </summary>
    public int Index { get { return m_Index; } }

    /// <summary>
    /// Init sets this before any UpdateProduct call, and UpdateProduct compares every candidate
    /// product against it, so that order must be kept.
    /// </summary>
    private int m_Index = 0;

    public NAddScrollViewItem m_FrameReward = null;

    public NPackageAdvantureConditionGui m_ConditionPrefab = null;

    public UILabel m_TxName = null;

    public UIButton m_BtnBuy_Advanture = null;
    public UILabel m_TxPrice_Advanture = null;

    public UIButton m_BtnBuy_Level = null;
    public UILabel m_TxPrice_Level = null;

    public GameObject m_ObjAdvanture = null;
    public GameObject m_ObjLevel = null;
    public UILabel m_TxPolicy = null;

    private List<NPackageAdvantureConditionGui> m_ConditionGuiList = new List<NPackageAdvantureConditionGui>();

    public void Init(int index)
    {
        // Rows built through NPackageAttendanceConditionGui.Init read Index through this
        // reference, so the panel must be registered before such rows are set up.
        NSceneShopPackageRootGui.sm_Instance.PackageAdvantureGui = this;

        m_Index = index;

        if (NShopInven.sm_Instance != null && m_TxPolicy != null)
            NShopInven.sm_Instance.UpdatePolicyGui(m_TxPolicy);

        // The condition prefab is hidden so it does not appear on its own next to the generated
        // rows.
        if (m_ConditionPrefab != null)
            m_ConditionPrefab.gameObject.SetActive(false);

        // The reward view is reset here, before UpdateProduct adds condition rows to it through
        // AddItemSelf.
        if (m_FrameReward != null)
         m_FrameReward.ClearScrollView();
        m_ConditionGuiList.Clear();

        if (m_FrameReward != null)
            m_FrameReward.UnActiveChild();

        // Without the data manager no product can be looked up, so the panel keeps its cleared
        // state and ResetPosition is not reached.
        if (NDataManager.sm_Instance == null)
            return;
		// Every product on the achievement page goes through UpdateProduct, but only the one whose
		// m_ProductIndex equals m_Index changes the panel. With m_Index 80011, for example,
		// product 80001 returns at the index check.
		List<NProductData> products = NDataManager.sm_Instance.FindProductDataList(NShopPage.ShopPage_Achievement);
		if(products != null)     
			foreach (NProductData product in products)
				UpdateProduct(product);

        // Product 80101 is also tried. It applies only when m_Index is 80101, and in that case
        // neither price block is shown and btnBuy stays null.
        NProductData data = NDataManager.sm_Instance.FindProductData(80101);
        if (data != null)
            UpdateProduct(data);

        m_FrameReward.ResetPosition();
    }

    public GameObject m_PrefabProductContainer = null;
    private GameObject m_ObjProductIcon = null;

    /// <summary>
    /// Holds the last product that matched m_Index; OnClick_Buy reads it, and it stays null if
    /// nothing matched.
    /// </summary>
    NProductData m_ProductData = null;

    /// <summary>
    /// Fills the panel for a product that is on sale and matches m_Index; a product marked
    /// None leaves the panel untouched.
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

        // Both blocks are hidden first, so at most one is visible once the index checks below have
        // run.
        if (m_ObjAdvanture != null)
            m_ObjAdvanture.SetActive(false);

        if (m_ObjLevel != null)
            m_ObjLevel.SetActive(false);

        UIButton btnBuy = null;
        UILabel txPrice = null;

        // For an index other than 80001 or 80011, both blocks stay hidden and btnBuy and txPrice
        // stay null, so the null checks below leave any button or label untouched.
        if (productData.m_ProductIndex == 80001)
        {
            if (m_ObjAdvanture != null)
                m_ObjAdvanture.SetActive(true);

            btnBuy = m_BtnBuy_Advanture;
            txPrice = m_TxPrice_Advanture;
        }
        else if (productData.m_ProductIndex == 80011)
        {
            if (m_ObjLevel != null)
                m_ObjLevel.SetActive(true);

            btnBuy = m_BtnBuy_Level;
            txPrice = m_TxPrice_Level;
        }

        // A cash product entry for m_Index means a real-money price; without one, the jewel price
        // is shown. In both branches an existing product instance counts as bought: the button is
        // disabled and the label shows the fixed bought text.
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

                // Korean clients see m_CashPrice_Kr with a won sign, formatted by GetMoneyString;
                // every other language sees m_CashPrice as a float after a dollar sign.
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

                // The jewel price carries no currency sign; only the Korean form appends a fixed
                // suffix.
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

        // One condition row is added for each achievement index that has data; indices with no
        // data produce no row.
        for (int j = 0; j < productData.m_AchieveList.Count; j++)
        {
            int archiveIndex = productData.m_AchieveList[j];
            NAchieveData archiveData = NDataManager.sm_Instance.FindAchieveDataMap(archiveIndex);
            if (archiveData != null)
            {
                // 보상 조건 정보.
                GameObject objCondition = m_FrameReward.AddItemSelf();
                if (objCondition == null)
                    continue;

                objCondition.SetActive(true);
                NPackageAdvantureConditionGui Condition = objCondition.GetComponent<NPackageAdvantureConditionGui>();
                if (Condition != null)
                {
                    Condition.Init(archiveData);
                    Condition.SetName(NUtil.Localize(archiveData.m_NameNs));
                }

                // The row's left and right anchors are pointed at the reward frame and computed
                // once. SetAnchor(null) then detaches the row, so it keeps that width but no
                // longer follows the frame.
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

        if (m_TxName != null)
            m_TxName.text = m_ProductData.GetProductNameNS();

        if (m_PrefabProductContainer != null)
        {
            // The previous icon is destroyed before a new one is created, so repeated matches
            // leave a single icon in the container.
            if (m_ObjProductIcon != null)
            {
                Destroy(m_ObjProductIcon);
                m_ObjProductIcon = null;
            }

            if (productData != null)
                m_ObjProductIcon = NManagerBase.sm_BaseInstance.CreateGui(productData.m_ProductPrefabPath, m_PrefabProductContainer, GameLoad.CachingType.Mortality_LoadStep);
        }
    }

    public void UpdateGui()
    {
    }

    public void OnClick_Buy()
    {
        // This is null when Init found no product matching m_Index.
        if (m_ProductData == null)
        {
            Debug.LogError("OnClick_Purchase::m_ProductData is null.");
            return;
        }

        // Only Selling and ApproachingSoldOut go on to purchase. SoldOut and Ready each show a
        // notice, and any other state returns with no message.
        if (m_ProductData.m_SellingState != NSellingState.Selling && m_ProductData.m_SellingState != NSellingState.ApproachingSoldOut)
        {
            if (m_ProductData.m_SellingState == NSellingState.SoldOut)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_SoldOut"), null, string.Empty);
            }
            else if (m_ProductData.m_SellingState == NSellingState.Ready)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Shop_Ready"), null, string.Empty);
            }

            return;
        }

        // A new instance wrapping the stored product is handed to the purchase dialog, which is
        // pushed only while the package root scene exists.
        NProductInstance product = new NProductInstance(m_ProductData);

        if (NSceneShopPackageRootGui.sm_Instance != null)
        {
            GameObject objPurchase = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/shop/NPurchaseGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (objPurchase != null)
            {
                NPanelProductPurchaseGui panelPurchase = objPurchase.GetComponent<NPanelProductPurchaseGui>();
                if (panelPurchase != null)
                    panelPurchase.InitProductPurchaseGui(product, false);
            }
        }
    }
}
