/*
 * Builds the package shop scene: a scroll list of tabs and one hidden page per tab, both keyed by
 * product index. UpdateGui clears everything and adds the attendance, achievement and daily
 * products in that order. It then turns on the toggle of the stored last tab, or of the first tab
 * with a toggle when none matches. OnToggle_Page shows the page of a tab whose toggle is on and
 * initialises that page's component. The static sm_Instance is set in Awake and cleared in
 * OnDestroy, and pages register themselves through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NSceneShopPackageRootGui : NSceneRootGuiBase 
{
	public static NSceneShopPackageRootGui sm_Instance = null;

	public NAddScrollViewItem m_FrameTab;
	public GameObject m_FrameRight;

	public GameObject m_TabPrefab;
	public GameObject m_PackageAchievePrefab;
	public GameObject m_PackageRubyPrefab;
	public GameObject m_Package7DayPrefab;

	/// <summary>
	/// 0 means no page is selected; Clear resets to it and UpdatePage returns early on it.
	/// </summary>
	int m_CurShopIndex = 0;
    int m_LastShopIndex = 0;

	NPackageAdvantureGui m_PackageAdvantureGui;
	public NPackageAdvantureGui PackageAdvantureGui
	{
		get { return m_PackageAdvantureGui; }
		set { m_PackageAdvantureGui = value; }
	}

	NPackageRubyGui m_PackageRuvyGui;
	public NPackageRubyGui PackageRuvyGui
	{
		get { return m_PackageRuvyGui; }
		set { m_PackageRuvyGui = value; }
	}

    NPackageAttendanceGui m_PackageAttendanceGui;
    public NPackageAttendanceGui PackageAttendanceGui
    {
        get { return m_PackageAttendanceGui; }
        set { m_PackageAttendanceGui = value; }
    }


	/// <summary>
	/// Both maps use product index as the key, so a product index listed twice would make Add
	/// throw.
	/// </summary>
	Dictionary<int, NPackageTabGui> m_TabList = new Dictionary<int, NPackageTabGui>();
	Dictionary<int, GameObject> m_PageList = new Dictionary<int, GameObject>();

	protected override void Awake() 
	{
		base.Awake(); // 이거 꼭 호출 할 것 !

		sm_Instance = this;
	}

    protected override void Start()
    {
		base.Start();

		// The template objects are hidden. InitProduct activates each tab clone it creates and
		// keeps each page clone hidden until its tab is chosen.
		m_TabPrefab.SetActive(false);
		m_PackageAchievePrefab.SetActive(false);
		m_PackageRubyPrefab.SetActive(false);
		m_Package7DayPrefab.SetActive(false);

		UpdateGui();
    }
    
    protected override void OnDestroy()
    {
		base.OnDestroy();

		sm_Instance = null;
    }
	
	/// <summary>
	/// Page objects are destroyed here, while tab objects are removed through the scroll view's own
	/// clear.
	/// </summary>
	void Clear()
	{
		m_FrameTab.ClearScrollView();

		foreach(KeyValuePair<int, GameObject> kvp in m_PageList)
		{
			GameObject.Destroy(kvp.Value);
		}

		m_TabList.Clear();
		m_PageList.Clear();
		m_CurShopIndex = 0;
	}
	
	void Update()
    {
    }
    
	public void UpdateGui()
	{
		if(m_FrameTab == null) return;
		
		Clear();
		
		// The first call lists the daily page with the attendance flag so the attendance tab comes
		// first. The third call lists the same page again but its index filter skips the
		// attendance product.
		InitProduct( NShopPage.ShopPage_Daily, true);	// 7일 출석용 상품
		InitProduct( NShopPage.ShopPage_Achievement );	// 업적 상품
		InitProduct( NShopPage.ShopPage_Daily );		// 일일 상품


		m_FrameTab.ResetPosition();
		
		bool isSelect = false;
		
		if( NShopPackageInven.sm_Instance != null )
		{
			int shopIndex = NShopPackageInven.sm_Instance.LastTabIndex;
			
			// A saved tab index that matches no tab, or matches a tab without a toggle, leaves
			// isSelect false.
			foreach( KeyValuePair<int, NPackageTabGui> kvp in m_TabList )
			{
				if ( kvp.Key != shopIndex) continue;
				
				UIToggle toggle = kvp.Value.GetComponent<UIToggle>();
				if ( toggle != null )
				{
					toggle.value = true;
					isSelect = true;
				}
			}
		}
		


		// Fallback: selects the first tab in dictionary order that has a toggle.
		if ( false == isSelect && m_TabList.Count > 0 )
		{
			foreach( KeyValuePair<int, NPackageTabGui> kvp in m_TabList )
			{
				UIToggle toggle = kvp.Value.GetComponent<UIToggle>();
				if ( toggle != null )
                    {
                        toggle.value = true;
						break;
                    }
			}
		}
	}
    
	/// <summary>
	/// Re-initialises the current page. Unlike OnToggle_Page, it only calls UpdateGui on an
	/// attendance page and not Init. It finishes by refreshing every tab's new mark.
	/// </summary>
	public void UpdatePage()
    {
		if(m_CurShopIndex == 0 ) return;

        NPackageAdvantureGui pageGui = m_PageList[m_CurShopIndex].GetComponent<NPackageAdvantureGui>();
        if(pageGui != null)
        {
			pageGui.Init(m_CurShopIndex);
			pageGui.UpdateGui();
        }

        NPackageRubyGui rubyGui=  m_PageList[m_CurShopIndex].GetComponent<NPackageRubyGui>();
        if(rubyGui != null)
        {
            rubyGui.Init(m_CurShopIndex);
            rubyGui.UpdateGui();
        }

		NPackageAttendanceGui attendanceGui=  m_PageList[m_CurShopIndex].GetComponent<NPackageAttendanceGui>();
		if(attendanceGui != null)
        {
			attendanceGui.UpdateGui();
        }

		UpdateNewMark();
    }
    
	public void UpdateNewMark()
    {
		foreach( KeyValuePair<int, NPackageTabGui> kvp in m_TabList )
		{
			kvp.Value.UpdateGui();
		}

	}

	/// <summary>
	/// Keeps products by index for each call: the attendance call keeps 80101, achievement keeps
	/// 80001 and 80011, and daily keeps 80111 and 80121. Each kept product gets a tab with its
	/// index stored in the param component. It also gets a hidden page: the achievement prefab for
	/// achievement products, the seven-day prefab for 80101 and the ruby prefab for the other daily
	/// ones.
	/// </summary>
	void InitProduct( NShopPage shopPage, bool isAttendance = false)  //출석부는 따로 셋팅
	{
		if( NDataManager.sm_Instance == null ) return;

		List<NProductData> productDataList = NDataManager.sm_Instance.FindProductDataList(shopPage);
		if(productDataList != null)
		{
			foreach(NProductData productData in productDataList)
			{
				if(productData == null) continue;
				if(productData.m_SellingState == NSellingState.None) continue;

				// 일일이벤트 상품이 와서 출력할수없는 상품이면 넘기기
				if ( isAttendance )
				{
					if( productData.m_ProductIndex != 80101 ) // 출석용 상품이 아니면 무시
					{
						continue;
					}
				}
				else if(shopPage == NShopPage.ShopPage_Achievement)
				{
					if(productData.m_ProductIndex != 80001 && productData.m_ProductIndex != 80011 )
					{
						continue;
					}
				}
				else if(shopPage == NShopPage.ShopPage_Daily)
				{
					if(productData.m_ProductIndex != 80111 && productData.m_ProductIndex != 80121)
					{
						continue;
					}
				}

				GameObject obj = m_FrameTab.AddItemSelf();
				if(obj == null) continue;
				obj.SetActive(true);
				
				NParamComp paramComp = obj.GetComponent<NParamComp>();
				if(paramComp != null)
				{
					paramComp.m_ParamA = productData.m_ProductIndex;
				}

				NPackageTabGui tabGui = obj.GetComponent<NPackageTabGui>();
				if(tabGui != null)
				{
					tabGui.SetData(productData);
					m_TabList.Add( productData.m_ProductIndex, tabGui );
				}
				
				if(shopPage == NShopPage.ShopPage_Achievement)
				{
					GameObject pageObj = NGuiBase.AddChild(m_FrameRight, m_PackageAchievePrefab, false);
					if(pageObj != null)
					{
						pageObj.SetActive(false);
						m_PageList.Add(productData.m_ProductIndex, pageObj );
					}
				}
				else if(shopPage == NShopPage.ShopPage_Daily)
				{



					GameObject pageObj = null;

					if ( productData.m_ProductIndex == 80101 )
						pageObj = NGuiBase.AddChild(m_FrameRight, m_Package7DayPrefab, false);
					else
						pageObj = NGuiBase.AddChild(m_FrameRight, m_PackageRubyPrefab, false);


					if(pageObj != null)
					{
						pageObj.SetActive(false);
						m_PageList.Add(productData.m_ProductIndex, pageObj );
					}
				}
			}
		}
    }

	public void OnClick_ChangePreStage() 
    {
		if(NShopPackageManager.sm_Instance != null)
		{
			NShopPackageManager.sm_Instance.ChangePreStage();  
		}
        
    }

	/// <summary>
	/// Acts only for an index that has both a tab and a page, and only while that tab's toggle is
	/// on; a call made while the toggle is off changes nothing. It hides every page, shows the
	/// chosen one, and runs Init and UpdateGui on whichever of the three page components it
	/// carries.
	/// </summary>
	public void OnToggle_Page(int shopIndex)
	{
		if(m_PageList.ContainsKey(shopIndex) == false)
		{
			return;
		}

		if (m_TabList.ContainsKey(shopIndex) == false)
			return;
        

		if( m_TabList[shopIndex] != null )
        {
			UIToggle toggle = m_TabList[shopIndex].GetComponent<UIToggle>();
			if( toggle == null || toggle.value == false ) return;
        }
		
		m_CurShopIndex = shopIndex;
		
		foreach( KeyValuePair<int, GameObject> kvp in m_PageList )
		{
			if(kvp.Value == null)continue;
			
			kvp.Value.SetActive( false );
		}
		if(m_PageList.ContainsKey(shopIndex) == false)
			return;

		if (m_PageList[shopIndex] == null)
			return;
        m_PageList[shopIndex].SetActive(true);

        NPackageAdvantureGui pageGui = m_PageList[shopIndex].GetComponent<NPackageAdvantureGui>();
        if(pageGui != null)
        {
			pageGui.Init(shopIndex);
			pageGui.UpdateGui();
        }

        NPackageRubyGui rubyGui=  m_PageList[shopIndex].GetComponent<NPackageRubyGui>();
        if(rubyGui != null)
        {
            rubyGui.Init(shopIndex);
            rubyGui.UpdateGui();
        }

		NPackageAttendanceGui attendanceGui=  m_PageList[shopIndex].GetComponent<NPackageAttendanceGui>();
		if(attendanceGui != null)
        {
			attendanceGui.Init(shopIndex);
			attendanceGui.UpdateGui();
        }


        m_LastShopIndex = m_CurShopIndex;
	}

	public void OnClick_Policy()
	{
		if( NShopInven.sm_Instance != null )
		{
			NShopInven.sm_Instance.OpenWebPagePolicy();
		}
	}
}
