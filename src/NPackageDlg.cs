/*
 * Drives a package purchase dialog that keeps a stack of package pages. Open pushes a package
 * type, shows only that page, looks up the page's product and fills its price label; for the Limit
 * type it also builds one grid entry per enabled purchase-time event. Closing pops the stack and
 * shows the previous page again, and once the stack is empty the whole dialog closes through the
 * base class. Buying hands the product index either to a guest notice or to the session's store
 * purchase coroutine. The enum value is used as the index into m_packageList, m_TxPackagePrice and
 * m_TxPolicyList, so those lists must follow the PackageType order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPackageDlg : NGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy so other code can reach the live dialog; a second
	/// instance would overwrite it.
	/// </summary>
	public static NPackageDlg sm_Instance = null;

	/// <summary>
	/// Page objects indexed by (int)PackageType; null slots are skipped when pages are hidden.
	/// </summary>
	public List<UnityEngine.GameObject> m_packageList = new List<UnityEngine.GameObject>();
	public List<UILabel> m_TxPackagePrice = new List<UILabel>();

	public UILabel m_TxPackageLimitTime = null;
	public UIGrid m_GridProductLimit = null;
	public UnityEngine.GameObject m_ProductLimitPrefab = null;

	/// <summary>
	/// Product of the open package, reset on each Open. It stays null for Limit, None, and missing
	/// or sold-out products, and then OnClick_Buy only closes the dialog.
	/// </summary>
	NProductInstance m_ProductInst = null;
	/// <summary>
	/// Entries created for the Limit page, which UpdateGui refreshes.
	/// </summary>
	private List<NPackageProductLimit> m_ProductLimitList = new List<NPackageProductLimit>();

	public List<UILabel> m_TxPolicyList = new List<UILabel>();

    public enum PackageType
    {
	    None = -1,
        Inven,
        Hero,
        Weapon,
		Jewel,
		Beginner,
		Honor,
		StrongestHero1st,
		StrongestHero2nd,
		Limit
    }
    private PackageType m_PackageType = PackageType.None;

	#region [ OpenList ]

	/// <summary>
	/// Stack of open package types; the last element is the page on screen.
	/// </summary>
	List<PackageType> m_OpenPackageList = new List<PackageType>();

	#endregion

	protected void Awake()
	{
		// set the singleton instance
		sm_Instance = this;
	}

	protected override void Start()
    {
        base.Start();

		// 정책 텍스트 초기화
		for (int i=0; i<m_TxPolicyList.Count; ++i)
		{
			// The loop index is cast straight to PackageType, so label i belongs to enum value i
			// (0 is Inven).
			UpdatePolicyGui((PackageType)i);
		}
    }//end Start()

    protected override void OnDestroy()
    {
        base.OnDestroy();

		sm_Instance = null;
    }

	public override void OnClick_Close()
	{
		Pop();
	}

	void Push(PackageType package)
	{
		// A type already on the stack is ignored entirely, so reopening it does not bring its page
		// back to the front.
		if (m_OpenPackageList.Contains(package))
			return;

		m_OpenPackageList.Add(package);

		for (int i=0; i<m_packageList.Count; ++i)
		{
			if(m_packageList[i] == null)	continue;

			m_packageList[i].SetActive(false);
		}
		// A type past the end of the page list stays pushed but shows no page.
		if((int)package >= m_packageList.Count)	return;
		m_packageList[(int)package].SetActive(true);
	}
	
	void Pop()
	{
		if (m_OpenPackageList.Count > 0)
		{
			for (int i=0; i<m_packageList.Count; ++i)
			{
				if(m_packageList[i] == null)	continue;
				
				m_packageList[i].SetActive(false);
			}

			// Removes the top page. If entries remain, the new top is shown below; otherwise the
			// dialog closes.
			m_OpenPackageList.RemoveAt(m_OpenPackageList.Count-1);
		}

		if(m_OpenPackageList.Count <= 0)
		{
			base.OnClick_Close();
			return;
		}

		PackageType package = m_OpenPackageList[m_OpenPackageList.Count-1];
		if(package != PackageType.None)
		{
			m_packageList[(int)package].SetActive(true);
		}
	}

	void UpdatePolicyGui(PackageType packageType)
	{
		if ((int)packageType >= m_TxPolicyList.Count)
			return;

		var policy = m_TxPolicyList[(int)packageType];
		if (policy != null)
		{
			// Inven and Beginner always show the one-per-account line, with the general policy
			// added on a new line when IsPolicyGui is true. Other packages show only the general
			// policy, or nothing.
			if ((packageType == PackageType.Inven || packageType == PackageType.Beginner))
			{
				policy.text = NUtil.Localize("Label_Purchase_Policy_Account_One");

				if (NShopInven.sm_Instance.IsPolicyGui())
					policy.text = policy.text + "\n" + NUtil.Localize("Label_Purchase_Policy");
			}
			else
			{
				if (NShopInven.sm_Instance.IsPolicyGui())
					policy.text = NUtil.Localize("Label_Purchase_Policy");
				else
					policy.text = string.Empty;
			}
		}
	}

	public void Open(PackageType package)
	{
		// Push runs before the fields are set, so the page is visible even when the product lookup
		// below fails.
		Push(package);

		m_PackageType = package;
		m_ProductInst = null;

		// Each type maps to a fixed product index. Limit and None have no case and leave
		// m_ProductInst null.
		switch (m_PackageType)
		{
			case PackageType.Inven:
				m_ProductInst = FindProduct( 80201 );
				break;
			case PackageType.Hero:
				m_ProductInst = FindProduct( 80203 );
				break;
			case PackageType.Weapon:
				m_ProductInst = FindProduct( 80204 );
				break;
			case PackageType.Jewel:
				m_ProductInst = FindProduct( 80205 );
				break;
			case PackageType.Beginner:
				m_ProductInst = FindProduct( 80210 );
				break;
			case PackageType.Honor:
				m_ProductInst = FindProduct( 80211 );
				break;
			case PackageType.StrongestHero1st:
				m_ProductInst = FindProduct( 80213 );
				break;
			case PackageType.StrongestHero2nd:
				m_ProductInst = FindProduct( 80214 );
				break;
		}


		// 상품 가격
		if( m_ProductInst != null && (int)m_PackageType < m_TxPackagePrice.Count)
		{
			UILabel tx = m_TxPackagePrice[(int)m_PackageType];
			// The Korean language shows the won price from m_CashPrice_Kr, formatted by
			// GetMoneyString. Every other language shows m_CashPrice with a dollar sign.
			if (NApplication.GetLanguageCode() == LanguageCode.ko)
			{
				if (tx)
					tx.text = string.Format("{0} {1}", "￦", NUtil.GetMoneyString(m_ProductInst.ProductData.m_CashPrice_Kr.ToString()));
			}
			else
			{
				if (tx)
					tx.text = string.Format("{0} {1}", "＄", NEncoder.FloatToStr(m_ProductInst.ProductData.m_CashPrice));
			}
		}

		// 제한 패키지
		if( m_PackageType == PackageType.Limit )
		{
			if( m_TxPackageLimitTime != null )
			{
				// 기간제 패키지 판매 판매기간 : 구입가능한 이벤트 검색
				NetEventInfo EnableEvnet = NEventInven.sm_Instance.GetEnableEvent( NEventType.PurchaseTime );
				if( EnableEvnet != null )
				{
					m_TxPackageLimitTime.text = string.Format( "판매기간 :[FFEF63FF]{0} [ffffff]~[FFEF63FF] {1}까지", EnableEvnet.beginDate.ToString("yyyy/MM/dd"), EnableEvnet.endDate.ToString("yyyy/MM/dd") );
				}
			}

			// The prefab is hidden so that only its clones, each activated below, appear in the
			// grid.
			m_ProductLimitList.Clear();

			if( m_ProductLimitPrefab != null )
			{
				m_ProductLimitPrefab.SetActive( false );
			}

			// 동일 종류의 상품은 배제하고 보여줌
			List<NetEventInfo> NetEventInfos = NEventInven.sm_Instance.GetEnableEventList( NEventType.PurchaseTime );
			for(int i = 0; i < NetEventInfos.Count; ++i)
			{
				NetEventInfo eventInfo = NetEventInfos[i];
				if( eventInfo == null )
					continue;

				if( m_GridProductLimit != null && m_ProductLimitPrefab != null)
				{
					// One clone is made per enabled PurchaseTime event. Null events are skipped,
					// and clones without an NPackageProductLimit component are not tracked.
					GameObject productLimitObj = NGUITools.AddChild( m_GridProductLimit.gameObject, m_ProductLimitPrefab );
					if( productLimitObj != null )
					{
						productLimitObj.SetActive( true );
						NPackageProductLimit productLimit = productLimitObj.GetComponent<NPackageProductLimit>();
						if(productLimit != null )
						{
							productLimit.Init( eventInfo );
							m_ProductLimitList.Add( productLimit );
						}
					}
				}
			}
			if( m_GridProductLimit != null )
				m_GridProductLimit.Reposition();
		}
	}
	public void UpdateGui()
	{
		// Only the Limit page keeps per-entry state that needs refreshing.
		if (m_PackageType == PackageType.Limit)
		{
			for (int i = 0; i < m_ProductLimitList.Count; ++i)
			{
				NPackageProductLimit productLimit = m_ProductLimitList[i];
				if (productLimit == null)
					continue;

				productLimit.UpdateGui();
			}
		}
	}



	public void OnClick_Buy()
    {
		if(m_PackageType == PackageType.None)	return;

		if(m_ProductInst != null)
		{
			// A guest gets a notice for this product and the dialog closes. A disconnected store
			// client shows an error and leaves the dialog open.
			if (NPlatformLoginManager.PlatformType == PlatformCode.Guest)
			{
				NMessageBoxGuestCash.OpenMessagGuestCash(m_ProductInst.ProductData.m_ProductIndex);
				
				OnClick_Close();
				return;
			}
			else if (!AndroidInAppPurchaseManager.Client.IsConnected)
			{
				NOkMessageBoxV4.OpenMessageBox(NUtil.Localize(string.Empty), NUtil.Localize("Message_CashShop_GoogleStore_Connect_Failed"), (MonoBehaviour)null);
				return;
			}
			
			// Blocks input while the session coroutine requests a purchase id for the product
			// index.
			NPopupNoTouchBox.OpenPopupNoTouchBox(true);
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ShopRequestPurchaseID(m_ProductInst.ProductData.m_ProductIndex));
		}
        OnClick_Close();
    }


	NProductInstance FindProduct(int productIndex)
	{
		NProductData findData = NDataManager.sm_Instance.FindProductData(productIndex);

		// Sold-out products count as not found, so the dialog shows no price and buying just
		// closes it.
		if (findData == null || findData.m_SellingState == NSellingState.SoldOut)
			return null;

		if (findData.m_ProductIndex == productIndex)
		{
			NProductInstance newInst = new NProductInstance(findData);
			if (newInst != null)
				return newInst;
		}

		return null;
	}

	public void OnToggle_Today(UIToggle toggle)
	{
		if (toggle == null)
			return;

		if(m_PackageType == PackageType.None)	return;

		if(NShopPackageInven.sm_Instance != null)
		{
			// Stores today's date for the open package when the toggle is checked, and clears it
			// when unchecked.
			if(toggle.value)
				NShopPackageInven.sm_Instance.SetTodayTime(m_PackageType, DateTime.Today.ToString());
			else
				NShopPackageInven.sm_Instance.SetTodayTime(m_PackageType, string.Empty);
		}
	}

	public void OnClick_Policy()
	{
		// Opens the policy page only when the shop reports that policy text is shown.
		if (NShopInven.sm_Instance != null && NShopInven.sm_Instance.IsPolicyGui())
			NShopInven.sm_Instance.OpenWebPagePolicy();
	}
}
