/*
 * Drives the shop scene's root UI. It maps tab toggles to shop pages and rebuilds the product list
 * for the selected page, and it exposes the live instance through a static field. Selecting a tab
 * stores the page in NShopInven.sm_Instance.TryShopPage and calls UpdateSceneShopRootGui. That
 * method filters products by selling state and prerequisite purchase, sorts sold-out items last,
 * fills the product frame and sets the top menu variant. Once per second of unscaled time, Update
 * checks for a day rollover and, if the shop inventory is flagged for a new day, asks the session
 * to reload shop info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NSceneShopRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. OnChangeToggle_ShopPage reads the toggle list through
	/// this field rather than through this object.
	/// </summary>
	public static NSceneShopRootGui m_Instance = null;

	/// <summary>
	/// Indexed by tab number 0 to 7, the same numbering GetShopPage and GetTabPage convert.
	/// </summary>
	public UIToggle[] m_ShopButtonList;
	public NShopProductFrameGui m_ShopProductFrameGui;

	public GameObject m_BtnChanceObj = null;

    /// <summary>
    /// A countdown in seconds. It starts at zero, so the first Update calls UpdateShopInfo at once.
    /// </summary>
    private float m_LastUpdateTime = 0.0f;

//*****************************************************************************

	#region >- Initialize & Update & Destroy  -

	protected override void Awake()
	{
		base.Awake();

		NSceneShopRootGui.m_Instance = this;

		if (NShopInven.sm_Instance != null)
		{
			// Opening straight onto the raid page selects the same top menu variant that
			// UpdateSceneShopRootGui uses for raid.
			if (NShopInven.sm_Instance.TryShopPage == NShopPage.ShopPage_Raid &&
				NManagerBase.sm_BaseInstance != null)
			{
				NManagerBase.sm_BaseInstance.m_TopMenu = NManagerBase.NTopMenu.TopMenu_AS_G_R_D_DS;
			}
		}

		if (m_BtnChanceObj != null)
		{
			// The odds-table button is always shown in the editor. In builds it is shown only to
			// users at QA level or above.
			if (Application.isEditor)
			{
				m_BtnChanceObj.SetActive(true);
			}
			else
			{
				if (NUserInstance.sm_Instance != null &&
					NUserInstance.sm_Instance.m_UserType >= UserType.QA)
				{
					m_BtnChanceObj.SetActive(true);
				}
				else
				{
					m_BtnChanceObj.SetActive(false);
				}
			}
		}
	}

	protected override void Start()
	{
		base.Start();

		// Turns on the toggle that matches the page already stored in TryShopPage.
		UpdateTabPage();

		if (m_ShopProductFrameGui != null)
			StartCoroutine(m_ShopProductFrameGui.ResetPositionCo());

	}

    protected override void OnDestroy()
	{
		base.OnDestroy();

        m_Instance = null;
	}

    private void Update()
    {
        // Throttles the check to about once a second. At 0.016 s per frame, the countdown drops
        // from 1.0 to 0 or below after about 63 frames, and then it resets.
        if (m_LastUpdateTime <= 0.0f)
        {
            m_LastUpdateTime = 1.0f;

            UpdateShopInfo();
        }

        m_LastUpdateTime -= NUtil.UnscaledDeltaTime();
    }

    private void UpdateShopInfo()
    {
        // Falls back to the local clock when there is no session.
        DateTime cur_time = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

        if (NUserInstance.sm_Instance != null)
        {
            // Only the calendar dates are compared, so any login on an earlier day triggers
            // OnChangeLoginTime.
            if (NUserInstance.sm_Instance.LastLoginTime.Date != cur_time.Date)
                NUserInstance.sm_Instance.OnChangeLoginTime();
        }

        if (NShopInven.sm_Instance != null)
        {
            if (NShopInven.sm_Instance.DirtyDay)
            {
                // Clearing DirtyDay first stops the next tick from starting a second reload.
                // DirtyInfoFlag tells UpdateSceneShopRootGui to keep the scroll position when the
                // reloaded data is shown.
                NShopInven.sm_Instance.DirtyDay = false;
                NShopInven.sm_Instance.DirtyInfoFlag = true;

                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopInfo());
            }
        }
    }

    #endregion

//*****************************************************************************

	#region >- ClickEvent   -

	public void OnClick_ChangePreStage()
	{
		if (NShopManager.sm_Instance != null)
		{
			NShopManager.sm_Instance.ChangePreStage();
		}
	}

	#endregion

//*****************************************************************************

	#region >- Update   -

	public void OnChangeToggle_ShopPage(int tabPage)
	{
		// Acts only for the toggle whose value is true, so toggles being switched off are ignored.
		if (NSceneShopRootGui.m_Instance.m_ShopButtonList != null &&
			tabPage < NSceneShopRootGui.m_Instance.m_ShopButtonList.Length &&
			NSceneShopRootGui.m_Instance.m_ShopButtonList[tabPage] != null &&
			NSceneShopRootGui.m_Instance.m_ShopButtonList[tabPage].value == true)
		{
			NShopInven.sm_Instance.TryShopPage = GetShopPage(tabPage);

			UpdateSceneShopRootGui();

			if (NShopPackageInven.sm_Instance != null &&
				NShopInven.sm_Instance.TryShopPage == NShopPage.ShopPage_Honor)
			{
				NShopPackageInven.sm_Instance.ProcessPopup(NPackageDlg.PackageType.Honor);
			}
		}
	}

	public void UpdateTabPage()
	{
		int tabPage = GetTabPage(NShopInven.sm_Instance.TryShopPage);

		if (m_ShopButtonList != null &&
			tabPage < m_ShopButtonList.Length &&
			m_ShopButtonList[tabPage] != null &&
			m_ShopButtonList[tabPage].value == false)
		{
			m_ShopButtonList[tabPage].value = true;
		}
	}

	/// <summary>
	/// Server cash-product info takes priority over the local product data. Period limits count as
	/// sold out when no purchases remain. An account limit counts as sold out after any purchase.
	/// For example, limit 3 with BuyCount 3 gives 0 remaining, which is sold out. Without a product
	/// instance the result is false.
	/// </summary>
	private bool IsSoldOut(NProductData prodData)
	{
		if (prodData == null)
			return false;

		NProductInstance prodInst = NShopInven.sm_Instance.FindProductInst(prodData.m_ProductIndex);
		NetCashProductInfo cashProdInfo = NShopInven.sm_Instance.FindCashProductInfo(prodData.m_ProductIndex);

		if (cashProdInfo != null)
		{
			if (prodInst != null)
			{
				int canBuyCount = (int)cashProdInfo.sell_restrict_cnt - prodInst.BaseInfo.BuyCount;

				if (canBuyCount < 0)
					canBuyCount = 0;

				switch (cashProdInfo.sell_restrict)
				{
				case (int)NProductData.eReqLimitKind.ProductSellRestrict_MONTH:
				case (int)NProductData.eReqLimitKind.ProductSellRestrict_WEEK:
				case (int)NProductData.eReqLimitKind.ProductSellRestrict_DAY:
					if (canBuyCount <= 0)
						return true;
					break;

				case (int)NProductData.eReqLimitKind.ProductSellRestrict_ACCOUNT:
					if (prodInst.BaseInfo.BuyCount > 0)
						return true;
					break;
				}
			}
		}
		else
		{
			if (prodInst != null)
			{
				int canBuyCount = prodData.m_maxBuy - prodInst.BaseInfo.BuyCount;

				if (canBuyCount < 0)
					canBuyCount = 0;


				switch (prodData.m_ProductType)
				{
				case NProductType.LimitCountMonth:
				case NProductType.LimitCountWeek:
				case NProductType.LimitCountDay:
					if (canBuyCount <= 0)
						return true;
					break;

				case NProductType.LimitCountAccount:
					if (prodInst.BaseInfo.BuyCount > 0)
						return true;
					break;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Comparer for the list sort: available products come before sold-out ones, and ties are
	/// broken by ascending m_PageSlot. A sold-out slot-1 item therefore sorts after an available
	/// slot-5 item.
	/// </summary>
	private int SortProduct(NProductData p1, NProductData p2)
	{
		bool soldOut1 = IsSoldOut(p1);
		bool soldOut2 = IsSoldOut(p2);

		if (soldOut1 == true && soldOut2 == false)
			return 1;
		else if (soldOut1 == false && soldOut2 == true)
			return -1;

		if (p1.m_PageSlot > p2.m_PageSlot)
			return 1;
		else if (p1.m_PageSlot < p2.m_PageSlot)
			return -1;

		return 0;
	}

	public void UpdateSceneShopRootGui()
	{
		if (m_ShopProductFrameGui == null)
			return;

		m_ShopProductFrameGui.UnActiveChild();

		List<NProductData> prodDataList = NDataManager.sm_Instance.FindProductDataList(NShopInven.sm_Instance.TryShopPage);
		if (prodDataList != null)
		{
			// Collects the products to display. A product with a prerequisite is shown only after
			// that prerequisite has been bought, and it then replaces the prerequisite if the
			// prerequisite was already added. For example, A (index 10) is added, then B with
			// m_needProduct 10 removes A and adds B. The replacement depends on A coming earlier
			// in prodDataList.
			List<NProductData> needremoveProductuData = new List<NProductData>();
			needremoveProductuData.Clear();

			foreach (NProductData prodData in prodDataList)
			{
				if (prodData.m_SellingState == NSellingState.None)
					continue;

				if (prodData.m_needProduct > 0)
				{
					NProductInstance prodInst = NShopInven.sm_Instance.FindProductInst(prodData.m_needProduct);
					if (prodInst != null)
					{
						if (prodInst.BaseInfo != null && prodInst.BaseInfo.BuyCount > 0)
						{
							foreach (NProductData data in needremoveProductuData)
							{
								if (data.m_ProductIndex == prodData.m_needProduct)
								{
									// The break right after Remove leaves the loop before the
									// enumerator advances over the changed list, which would
									// throw.
									needremoveProductuData.Remove(data);
									break;
								}
							}
						}
						else
						{
							continue;
						}
					}
					else
					{
						continue;
					}
				}
				needremoveProductuData.Add(prodData);
			}
			needremoveProductuData.Sort(SortProduct);

			foreach (NProductData prodData in needremoveProductuData)
			{
				if (prodData.m_SellingState == NSellingState.None)
					continue;

				NProductInstance prodInst = NShopInven.sm_Instance.FindProductInst(prodData.m_ProductIndex);

				GameObject go = m_ShopProductFrameGui.AddItemSelf();
				// Stops filling once the frame cannot supply another item.
				if (go == null)
					break;

				NShopProductGui item = go.GetComponent<NShopProductGui>();
				if (item != null)
				{
					item.Clear();

					// The instance form is used when one exists, since it carries the purchase
					// state.
					if (prodInst != null)
						item.UpdateProduct(prodInst);
					else
						item.UpdateProduct(prodData);
				}
			}

			// A refresh caused by reloaded data keeps the current scroll position and only stops
			// any motion. A page change instead resets the scroll to its start position.
			if (NShopInven.sm_Instance.DirtyInfoFlag == true)
			{
				NShopInven.sm_Instance.DirtyInfoFlag = false;

				if (m_ShopProductFrameGui.mScrollView != null)
				{
					m_ShopProductFrameGui.mScrollView.currentMomentum = Vector2.zero;
					m_ShopProductFrameGui.mScrollView.DisableSpring();
				}
			}
			else
			{
				m_ShopProductFrameGui.ResetPosition();
			}
		}

		// Raid uses its own top menu variant and every other page shares one. Refresh runs only
		// when the variant actually changes.
		if (NPanelTopMenu.sm_Instance != null)
		{
			if (NShopInven.sm_Instance.TryShopPage == NShopPage.ShopPage_Raid)
			{
				if (NPanelTopMenu.sm_Instance.MenuType != NManagerBase.NTopMenu.TopMenu_AS_G_R_D_DS)
				{
					NPanelTopMenu.sm_Instance.MenuType = NManagerBase.NTopMenu.TopMenu_AS_G_R_D_DS;
					NPanelTopMenu.sm_Instance.Refresh();
				}
			}
			else
			{
				if (NPanelTopMenu.sm_Instance.MenuType != NManagerBase.NTopMenu.TopMenu_AS_G_R_D_H)
				{
					NPanelTopMenu.sm_Instance.MenuType = NManagerBase.NTopMenu.TopMenu_AS_G_R_D_H;
					NPanelTopMenu.sm_Instance.Refresh();
				}
			}
		}
	}

	public NShopPage GetShopPage(int nTabPage)
	{
		// Unknown tab numbers fall back to the ticket page. GetTabPage is the inverse, so tab 6
		// maps to ShopPage_Raid and back to 6.
		NShopPage nShopPage = NShopPage.ShopPage_Ticket;

		switch (nTabPage)
		{
		case 0:	nShopPage = NShopPage.ShopPage_Ticket;	break;
		case 1:	nShopPage = NShopPage.ShopPage_Jewel;	break;
		case 2:	nShopPage = NShopPage.ShopPage_Honor;	break;
		case 3:	nShopPage = NShopPage.ShopPage_Gold;	break;
		case 4:	nShopPage = NShopPage.ShopPage_Diamond;	break;
		case 5:	nShopPage = NShopPage.ShopPage_Special;	break;
		case 6:	nShopPage = NShopPage.ShopPage_Raid;	break;
		case 7:	nShopPage = NShopPage.ShopPage_Package;	break;

		default:	nShopPage = NShopPage.ShopPage_Ticket;	break;
		}

		return nShopPage;
	}

	public int GetTabPage(NShopPage nShopPage)
	{
		int tabPage = 0;

		switch (nShopPage)
		{
		case NShopPage.ShopPage_Ticket:	 tabPage = 0;	break;
		case NShopPage.ShopPage_Jewel:	 tabPage = 1;	break;
		case NShopPage.ShopPage_Honor:	 tabPage = 2;	break;
		case NShopPage.ShopPage_Gold:	 tabPage = 3;	break;
		case NShopPage.ShopPage_Diamond: tabPage = 4;	break;
		case NShopPage.ShopPage_Special: tabPage = 5;	break;
		case NShopPage.ShopPage_Raid:    tabPage = 6;	break;
		case NShopPage.ShopPage_Package: tabPage = 7;	break;


		default:	tabPage = 0;	break;
		}

		return tabPage;
	}

	public void OnClick_ShowChanceTable()
	{
		// Opens the odds-table dialog whose button Awake shows or hides. Nothing happens when no
		// manager exists.
		NManagerBase mgr = NManagerBase.sm_BaseInstance;

		if (mgr != null)
			mgr.PushDialog("bundle/gui/etc/NPanelChanceTableDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

	#endregion
}
