/*
 * Event page for the staged purchase event. Products that share the event number as their need
 * group form an ordered list of steps, and each step gets a toggle. The player can view any step
 * but can buy only the next one in order. Init loads the list and builds the toggles, then
 * UpdateGui reads UserData1 as the last bought product index and selects the step after it.
 * UpdateStep shows that step's product GUI and price and enables Buy. m_Step holds a product
 * index, not a list position.
 */
using UnityEngine;
using System.Collections.Generic;

public class NEventChargeStep : NEventPage
{
    public List<UILabel> m_TxNameList = new List<UILabel>();
    public List<GameObject> m_StepPageList = new List<GameObject>();

    public GameObject m_StepTogglePrefab = null;
    public UIGrid m_GridToggle;
    List<UIToggle> m_StepToggleList = new List<UIToggle>();

    public UIButton m_BtnBuy = null;
    public UILabel m_TxPrice = null;

	public UILabel m_TxPolicy = null;

    /// <summary>
    /// m_Step is the product index of the shown step. m_LastStep is the product index from
    /// UserData1, where 0 means nothing has been bought yet.
    /// </summary>
    int m_Step = 0;
    int m_LastStep = 0;
    public GameObject m_PrefabContainer;
    GameObject m_ObjProduct;

    List<NProductData> m_ProductList = new List<NProductData>();

    void Start()
    {
        Init();

		if (NShopInven.sm_Instance != null &&
			m_TxPolicy != null)
		{
			NShopInven.sm_Instance.UpdatePolicyGui(m_TxPolicy);
		}
    }

    /// <summary>
    /// Returns null when the product data is missing, is not selling, or carries a different index.
    /// </summary>
    NProductInstance FindProduct(int productIndex)
    {
        NProductData productData = NDataManager.sm_Instance.FindProductData(productIndex);
        if (productData != null &&
            productData.m_SellingState != NSellingState.None &&
            productData.m_ProductIndex == productIndex)
        {
            NProductInstance productInstance = new NProductInstance(productData);
            if (productInstance != null)
            {
                return productInstance;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the product after step, in list order. Example with the list 501, 502, 503: 502
    /// gives 503, 503 gives -1, and 0 gives 501. Any other index not in the list gives -1.
    /// </summary>
    int GetNextStep(int step)
    {
        for (int i = 0; i < m_ProductList.Count; i++)
        {
            if (m_ProductList[i].m_ProductIndex == step)
            {
                if (m_ProductList.Count > (i + 1))
                {
                    return m_ProductList[i + 1].m_ProductIndex;
                }
            }
        }

        if (step == 0 && m_ProductList.Count > 0)
            return m_ProductList[0].m_ProductIndex;

        return -1;
    }

    /// <summary>
    /// Returns the list position of a product index, or -1 when it is absent.
    /// </summary>
    int GetStepToIndex(int step)
    {
        for (int i = 0; i < m_ProductList.Count; i++)
        {
            if (m_ProductList[i].m_ProductIndex == step)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns -1 when the position is past the end of the list.
    /// </summary>
    int GetIndexToStep(int index)
    {
        if (m_ProductList.Count > index)
        {
            return m_ProductList[index].m_ProductIndex;
        }

        return -1;
    }

    /// <summary>
    /// The product list is loaded only when both the grid and the toggle prefab are set. Without
    /// them the list stays empty and no step can be found.
    /// </summary>
    void Init()
    {
        m_LastStep = 0;

        m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.PurchaseStep);
        if (m_EventInfo == null)
        {
            return;
        }

        m_StepToggleList.Clear();
        if (m_StepTogglePrefab != null)
        {
            // The template is hidden so that only its clones appear in the grid.
            m_StepTogglePrefab.SetActive(false);
        }

        if (m_GridToggle != null && m_StepTogglePrefab != null)
        {
            m_ProductList = NShopInven.sm_Instance.FindProductListByNeedGroup((int)m_EventInfo.eventNum,
                NShopPage.ShopPage_None);

            for (int i = 0; i < m_ProductList.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(m_GridToggle.gameObject, m_StepTogglePrefab);
                if (obj != null)
                {
                    obj.SetActive(true);
                    UIToggle toggle = obj.GetComponent<UIToggle>();
                    if (toggle != null)
                    {
                        m_StepToggleList.Add(toggle);
                    }

                    NParamComp param = obj.GetComponent<NParamComp>();
                    if (param != null)
                    {
                        // Stores the toggle's list position on its param component.
                        param.m_ParamA = i;
                    }
                }
            }

            m_GridToggle.Reposition();
        }

        UpdateGui();
    }
    void UpdateStep(int stepIndex)
    {
        // Converts the list position into the product index.
        m_Step = GetIndexToStep(stepIndex);

        foreach (UILabel txName in m_TxNameList)
        {
            if (txName == null)
                continue;

            // Every name label shows the one-based step number.
            txName.text = string.Format("{0}단계 프리미엄 패키지", stepIndex + 1);
        }

        NProductInstance product = null;
        product = FindProduct(m_Step);
        if (product != null)
        {
            if (m_PrefabContainer != null)
            {
                // The previous product GUI is destroyed first, so the container holds only one.
                if (m_ObjProduct != null)
                {
                    GameObject.Destroy(m_ObjProduct);
                    m_ObjProduct = null;
                }

                m_ObjProduct = NManagerBase.sm_BaseInstance.CreateGui(product.ProductData.m_ProductPrefabPath,
                    m_PrefabContainer,
                    GameLoad.CachingType.Mortality_LoadStep);
            }

            if (m_BtnBuy != null)
            {
				// Buy is enabled only for the product directly after the last one bought. Example:
				// with 501, 502, 503 and UserData1 501, only step 502 is buyable.
				if (product.ProductData.m_ProductIndex == GetNextStep(m_LastStep))
				{
					m_BtnBuy.enabled = true;
					m_BtnBuy.SetState(UIButtonColor.State.Normal, true);
				}
				else
				{
					m_BtnBuy.enabled = false;
					m_BtnBuy.SetState(UIButtonColor.State.Disabled, true);
				}
            }
            
			// Korean uses the won price with money formatting. Every other language uses the float
			// cash price.
			if (NApplication.GetLanguageCode() == LanguageCode.ko)
			{
				if (m_TxPrice)
				{
					m_TxPrice.text = string.Format ("{0} {1}", "￦", NUtil.GetMoneyString(product.ProductData.m_CashPrice_Kr.ToString ()) );
				}
			}
			else
			{
				if (m_TxPrice)
				{
					m_TxPrice.text = string.Format ("{0} {1}", "＄", NEncoder.FloatToStr(product.ProductData.m_CashPrice));
				}
			}
        }
    }

    public override void UpdateGui()
    {
        m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.PurchaseStep);
        if (m_EventInfo == null)
        {
            return;
        }

        m_LastStep = m_EventInfo.UserData1;

        // Selects the step after the last one bought. For 0, GetStepToIndex returns -1, so step 0
        // is selected. When everything is bought, the index is clamped to the last page. Example:
        // 3 pages with 503 at position 2 gives 3, which is clamped to 2.
        int selectIndex = GetStepToIndex(m_LastStep) + 1;
        if (selectIndex >= m_StepPageList.Count)
        {
            selectIndex = m_StepPageList.Count - 1;
        }

        for (int i = 0; i < m_StepPageList.Count; i++)
        {
            GameObject stepPage = m_StepPageList[i];
            if (stepPage == null)
                continue;

            if (i == selectIndex)
            {
                stepPage.SetActive(true);
            }
            else
            {
                stepPage.SetActive(false);
            }
        }

        for (int i = 0; i < m_StepToggleList.Count; i++)
        {
            UIToggle toggle = m_StepToggleList[i];
            if (toggle == null)
                continue;

            Transform txTrans = toggle.transform.Find("txStep");
            if (txTrans != null)
            {
                UILabel tx = txTrans.GetComponent<UILabel>();
                if (tx != null)
                {
                    tx.text = string.Format("{0}차", i + 1);
                }
            }

            // The last toggle hides its connecting line.
            if (i >= m_StepToggleList.Count - 1)
            {
                Transform lineTrans = toggle.transform.Find("spLine");
                if (lineTrans != null)
                {
                    lineTrans.gameObject.SetActive(false);
                }
            }

            if (i == selectIndex)
            {
                toggle.value = true;
            }
            else
            {
                toggle.value = false;
            }
        }

        UpdateStep(selectIndex);
    }

    /// <summary>
    /// Acts only for a toggle that exists and is currently on. The page and step follow the clicked
    /// position.
    /// </summary>
    public void OnClick_Step(int index)
    {
        if (index >= m_StepToggleList.Count)
            return;

        if (!m_StepToggleList[index].value)
            return;

        for (int i = 0; i < m_StepPageList.Count; i++)
        {
            GameObject stepPage = m_StepPageList[i];
            if (stepPage == null)
                continue;

            if (i == index)
            {
                stepPage.SetActive(true);
            }
            else
            {
                stepPage.SetActive(false);
            }
        }

        UpdateStep(index);
    }
    
    /// <summary>
    /// Buys the shown product. Guest players get the guest cash box. Other players need a connected
    /// store client. The no-touch popup blocks input while the purchase ID coroutine runs.
    /// </summary>
    public void OnClick_Buy()
    {
        NProductInstance product = null;
        product = FindProduct(m_Step); 
        if (product == null)
            return;

        if (NPlatformLoginManager.PlatformType == PlatformCode.Guest)
        {
            NMessageBoxGuestCash.OpenMessagGuestCash(product.ProductData.m_ProductIndex);
        }
        else
        {
            if (!AndroidInAppPurchaseManager.Client.IsConnected)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize(string.Empty), NUtil.Localize("Message_CashShop_GoogleStore_Connect_Failed"));
                return;
            }

            NPopupNoTouchBox.OpenPopupNoTouchBox(true);
            NSession.sm_Session.StartCoroutine(
                NSession.sm_Session.Process_ShopRequestPurchaseID(product.ProductData.m_ProductIndex));
        }
    }

    public void OnClick_Policy()
    {
		if (NShopInven.sm_Instance != null)
		{
			NShopInven.sm_Instance.OpenWebPagePolicy();
		}
    }
}
