/*
 * Help window with two rows of tabs: seven left toggles pick a topic, and a varying number of top
 * toggles pick one page within it. Awake caches and labels the toggles, registers each page type's
 * prefab path, and turns on the left toggle recorded beforehand through SetLeftTabType and
 * SetTopTabPage. SelectLeftTab shows that topic's top toggles, relabels them with UpdateTopTab and
 * picks a top page. SelectTopTab maps the left tab and top index to a page type, hides the
 * previous page and shows the new one. A page's prefab is instantiated the first time it is shown
 * and kept in m_dicObjPage afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class NHelpRootGui : NGuiBase
{
	public Transform		m_LeftTabParent;

	public Transform		m_TopTabParent;

	// 컨텐츠 도움말이 묶일 부모 아이템
	public GameObject 		m_objPageListParent;

	private UIToggle[] m_lefttoggles;
	private UIToggle[] m_topToggles;

	private GameObject[] m_topTogglesObj;


	private NHelpLeftTabType m_selectLeftTap;

	/// <summary>
	/// Number of top toggles shown for each left tab, indexed by the left tab's integer value. For
	/// example, the left tab with value 1 shows three top toggles. The array length must stay 7, to
	/// match the seven left toggles Awake builds.
	/// </summary>
	private int[] m_TopTabNum = { 2,3,1,3,1,2,2};

	/// <summary>
	/// Prefab path for each page type, filled once in Awake. Page types missing from this map never
	/// change the displayed page.
	/// </summary>
	private Dictionary < NHelpTopTabType , string > m_dicPagePath = new Dictionary<NHelpTopTabType, string>();

	/// <summary>
	/// Pages already instantiated, keyed by page type, so that selecting a page again only
	/// reactivates it instead of loading it again.
	/// </summary>
	private Dictionary < NHelpTopTabType , GameObject > m_dicObjPage = new Dictionary<NHelpTopTabType, GameObject>();
	
	/// <summary>
	/// Page type currently recorded as selected. While it is None, SelectTopTab has no previous
	/// page to hide.
	/// </summary>
	private NHelpTopTabType m_selectTopTab = NHelpTopTabType.None;
	
	/// <summary>
	/// Static so it can be set before this window exists. Awake reads it to choose the initial left
	/// toggle.
	/// </summary>
	static private NHelpLeftTabType sm_OpenHelpType;	

	/// <summary>
	/// Requested top page index. SelectLeftTab honours it only on its first run, and only for
	/// values 1 to 3.
	/// </summary>
	static private int sm_openTopTabPage;

	private static NHelpRootGui inst = null;
	
	public static NHelpRootGui sm_Instance
	{
		get { return  inst;}
	}
	
	/// <summary>
	/// True until the first SelectLeftTab has finished. It makes the requested top page apply only
	/// to the window's opening selection.
	/// </summary>
	private bool bFristWork = true;

	protected void Awake()
	{ 
		inst = this;
		
		// If the count array has the wrong size, this returns before any toggles or paths are set
		// up.
		if( m_TopTabNum.Length != 7 )
		{
			Debug.LogError("NHelpLeftTabName size, TopTabNum size Not same");
			return;
		}
		
		// Takes the first seven children of m_LeftTabParent as left toggles. Every UILabel two
		// levels below each toggle gets a localized key "Label_Help_Tab_" followed by that tab
		// type's enum name.
		if( m_lefttoggles == null )
		{
			m_lefttoggles = new UIToggle[7];

			for( int i = 0; i < 7; i++)
			{
				NHelpLeftTabType nhlt = (NHelpLeftTabType)i;
				
				m_lefttoggles[i] = m_LeftTabParent.GetChild(i).GetComponent<UIToggle>();
				
				for (int l = 0; l < m_lefttoggles[i].transform.childCount; ++l)
				{
					Transform trs = m_lefttoggles[i].transform.GetChild(l);

					if (trs != null)
					{
						for (int k = 0; k < trs.transform.childCount; ++k)
						{
							Transform trsnode = trs.transform.GetChild(k);

							if (trsnode != null)
							{
								UILabel lbl = trsnode.GetComponent<UILabel>();

								if (lbl != null)
								{
									lbl.text = NUtil.Localize(string.Format("Label_Help_Tab_{0}",nhlt.ToString()));
								}								
							}

						}
					}
				}				
			}		
		}

		// Top toggles are cached only when the parent has children. SelectLeftTab later indexes
		// both arrays directly.
		if( m_topToggles == null &&  m_TopTabParent.childCount > 0  )
		{
			m_topToggles = new UIToggle[ m_TopTabParent.childCount ];
			m_topTogglesObj = new GameObject[ m_TopTabParent.childCount ];
			
			for( int i = 0; i < m_TopTabParent.childCount ; i++)
			{
				m_topToggles[i] = m_TopTabParent.GetChild(i).GetComponent<UIToggle>();

				m_topTogglesObj[i] = m_TopTabParent.GetChild(i).gameObject;
			}
		}
			
		if( m_dicPagePath.Count == 0 )
		{
			m_dicPagePath.Add( NHelpTopTabType.Skill_Help_01 , "bundle/gui/help/Skill_Help_01.prefab");
			m_dicPagePath.Add( NHelpTopTabType.Skill_Help_02 , "bundle/gui/help/Skill_Help_02.prefab");

			m_dicPagePath.Add( NHelpTopTabType.Equip_Help_01 , "bundle/gui/help/Equip_Help_01.prefab");
			m_dicPagePath.Add( NHelpTopTabType.Equip_Help_02 , "bundle/gui/help/Equip_Help_02.prefab");
			m_dicPagePath.Add( NHelpTopTabType.Equip_Help_03 , "bundle/gui/help/Equip_Help_03.prefab");

			m_dicPagePath.Add( NHelpTopTabType.Tower , "bundle/gui/help/AngelTower.prefab");

			m_dicPagePath.Add( NHelpTopTabType.Guild_Help_01 , "bundle/gui/help/Guild_Help_01.prefab");
			m_dicPagePath.Add( NHelpTopTabType.Guild_Help_02 , "bundle/gui/help/Guild_Help_02.prefab");
			m_dicPagePath.Add( NHelpTopTabType.Guild_Help_03 , "bundle/gui/help/Guild_Help_03.prefab");

			m_dicPagePath.Add( NHelpTopTabType.Emotion , "bundle/gui/help/Emotion.prefab");

			m_dicPagePath.Add( NHelpTopTabType.Buff_Help_01 , "bundle/gui/help/Buff_Help_01.prefab");
			m_dicPagePath.Add( NHelpTopTabType.Buff_Help_02 , "bundle/gui/help/Buff_Help_02.prefab");

			m_dicPagePath.Add( NHelpTopTabType.RoadTrial_Help_01 , "bundle/gui/help/RoadTrial_Help_01.prefab");
			m_dicPagePath.Add( NHelpTopTabType.RoadTrial_Help_02 , "bundle/gui/help/RoadTrial_Help_02.prefab");
		}

		// Every left toggle is cleared first, so only the requested one ends up on. A stored type
		// outside the toggle range leaves them all off.
		for( int i = 0; i < m_lefttoggles.Length ; i++ )
		{
			m_lefttoggles[i].Set( false , true );
		}

		if( (int)sm_OpenHelpType < m_lefttoggles.Length )
		{
			m_lefttoggles[ (int)sm_OpenHelpType ].value = true;
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	public static void SetLeftTabType( NHelpLeftTabType openHelpType  )
	{
		sm_OpenHelpType = openHelpType;

		sm_openTopTabPage = 0;
	}

	public static void SetTopTabPage( int selectPage )
	{
		sm_openTopTabPage = selectPage;	
	}

	/// <summary>
	/// Acts only when the toggle at tabPage is on, so a toggle being switched off is ignored.
	/// </summary>
	public void SelectLeftTab( int tabPage )
	{
		if( m_lefttoggles != null && tabPage < m_lefttoggles.Length && m_lefttoggles[tabPage] != null && m_lefttoggles[tabPage].value == true )
		{
			m_selectLeftTap = (NHelpLeftTabType)tabPage;
			
			if( tabPage < m_TopTabNum.Length )
			{
				// Hides all top toggles, then shows the first count of them. For example, a count
				// of 3 shows children 0 to 2.
				for( int i = 0;i < m_topTogglesObj.Length; i++)
				{
					m_topTogglesObj[i].SetActive(false);
				}

				int count = m_TopTabNum[tabPage];

				for( int i = 0; i < count; i++)
				{
					m_topTogglesObj[i].SetActive(true);
				}                
            }

            UpdateTopTab();

			// On the first run, a stored page of 1 to 3 is selected. For example, after
			// OpenHelp(..., 2), toggle 2 is turned on and SelectTopTab(2) runs. Any other case,
			// and every later run, selects page 0.
			if( bFristWork && sm_openTopTabPage > 0 && sm_openTopTabPage < 4 )
			{
				for( int i = 0; i < m_topToggles.Length ; i++ )
				{
					m_topToggles[i].Set( false , true );
				}

				m_topToggles[ sm_openTopTabPage ].value = true;

				SelectTopTab( sm_openTopTabPage );
			}else
			{
				for( int i = 0; i < m_topToggles.Length ; i++ )
				{
					m_topToggles[i].Set( false , true );
				}

				m_topToggles[ 0 ].value = true;

				SelectTopTab( 0 );
			}

			bFristWork = false;
		}
	}

	public void SelectTopTab( int tabPage )
	{
		// Acts only when the top toggle at tabPage is on.
		if( m_topToggles != null && tabPage < m_topToggles.Length && m_topToggles[tabPage] != null && m_topToggles[tabPage].value == true )
		{
			NHelpTopTabType nhttt = NHelpTopTabType.None;
			
			
			// Left tabs with a single page ignore the index. For multi-page tabs, an index past
			// the known pages maps to the last one, for example an Equip index of 2 or more gives
			// Equip_Help_03. The default branch casts the raw index itself.
			switch( m_selectLeftTap )
			{
			case NHelpLeftTabType.Skill:
			{
				if( tabPage == 0 )
				{
					nhttt = NHelpTopTabType.Skill_Help_01;
				}else
				{
					nhttt = NHelpTopTabType.Skill_Help_02;
				}
			}
			break;
			case NHelpLeftTabType.Equip:
			{
				if( tabPage == 0 )
				{
					nhttt = NHelpTopTabType.Equip_Help_01;
				}else if( tabPage == 1 )
				{
					nhttt = NHelpTopTabType.Equip_Help_02;
				}else
				{
					nhttt = NHelpTopTabType.Equip_Help_03;
				}
			}
			break;
			case NHelpLeftTabType.Tower:
			{
				nhttt = NHelpTopTabType.Tower;
			}
			break;
			case NHelpLeftTabType.Guild:
			{
				if( tabPage == 0 )
				{
					nhttt = NHelpTopTabType.Guild_Help_01;
				}else if( tabPage == 1 )
				{
					nhttt = NHelpTopTabType.Guild_Help_02;
				}else
				{
					nhttt = NHelpTopTabType.Guild_Help_03;
				}
			}
			break;
			case NHelpLeftTabType.Emotion:
			{
				nhttt = NHelpTopTabType.Emotion;
			}
			break;
			case NHelpLeftTabType.Buff:
			{
				if( tabPage == 0 )
				{
					nhttt = NHelpTopTabType.Buff_Help_01;
				}else
				{
					nhttt = NHelpTopTabType.Buff_Help_02;
				}
			}
			break;
			case NHelpLeftTabType.RoadTrial:
			{
				if( tabPage == 0 )
				{
					nhttt = NHelpTopTabType.RoadTrial_Help_01;
				}else
				{
					nhttt = NHelpTopTabType.RoadTrial_Help_02;
				}
			}
			break;
			default:
			{				
				nhttt = (NHelpTopTabType)tabPage;
			}
			break;
			}
			
			string resourcePath = string.Empty;
			
			// Hiding and showing happen only when the resolved page type has a registered path.
			if( m_dicPagePath.Count != 0 && m_dicPagePath.TryGetValue( nhttt , out resourcePath ) == true )
			{
				if( m_selectTopTab != NHelpTopTabType.None )
				{
					GameObject prePageObject ;
					
					m_dicObjPage.TryGetValue(m_selectTopTab , out prePageObject );
					
					if( prePageObject != null )
					{	
						prePageObject.SetActive(false);
					}						
				}
				
				GameObject CurPageObject;
				
				m_dicObjPage.TryGetValue( nhttt , out CurPageObject );
				
				if( CurPageObject != null )
				{	
					CurPageObject.SetActive(true);
				}else
				{
					// First visit to this page: the prefab is loaded, instantiated under
					// m_objPageListParent and cached. If the load returns null, nothing is cached
					// or shown.
					CurPageObject = AssetLoader.LoadAsset<GameObject>(resourcePath, true, GameLoad.CachingType.Mortality_LoadStep);

					if ( CurPageObject != null ) 
					{
						CurPageObject = AddChild( m_objPageListParent, CurPageObject, false);
					
						m_dicObjPage.Add( nhttt , CurPageObject );
				
						CurPageObject.SetActive(true);
					}
				}
			}
			
			// The type is recorded even when it had no registered path, so the next selection will
			// try to hide that type's cached page.
			m_selectTopTab = nhttt;
		}
	}

	/// <summary>
	/// Relabels the visible top toggles. For each index i, the page type is the left tab's base
	/// type plus i, localized as "Label_Help_Tab_" followed by that type. This relies on each left
	/// tab's page types being consecutive enum values that start at its base. For example, with
	/// three Equip tabs the labels cover Equip_Help_01 and the two values after it.
	/// </summary>
	public void UpdateTopTab()
	{
	    int basePosition = 0;

	    switch (m_selectLeftTap)
	    {
	        case NHelpLeftTabType.Skill: basePosition = (int)NHelpTopTabType.Skill_Help_01; break;
            case NHelpLeftTabType.Equip: basePosition = (int)NHelpTopTabType.Equip_Help_01; break;
            case NHelpLeftTabType.Tower: basePosition = (int)NHelpTopTabType.Tower; break;
            case NHelpLeftTabType.Guild: basePosition = (int)NHelpTopTabType.Guild_Help_01; break;
            case NHelpLeftTabType.Emotion: basePosition = (int)NHelpTopTabType.Emotion; break;
            case NHelpLeftTabType.Buff: basePosition = (int)NHelpTopTabType.Buff_Help_01; break;
            case NHelpLeftTabType.RoadTrial: basePosition = (int)NHelpTopTabType.RoadTrial_Help_01; break;
            default: basePosition = (int) NHelpTopTabType.Skill_Help_01; break;
	    }

	    int count = 1;

		if ((int)m_selectLeftTap < this.m_TopTabNum.Length)
		{
	        count = m_TopTabNum[(int)m_selectLeftTap];
	    }

	    for (int i = 0; i < count; ++i)
	    {
	        NHelpTopTabType type = (NHelpTopTabType) (i + basePosition);

	        for (int l = 0; l < m_topToggles[i].transform.childCount; ++l)
	        {
	            Transform trs = m_topToggles[i].transform.GetChild(l);

	            if (trs != null)
	            {
	                for (int k = 0; k < trs.transform.childCount; ++k)
	                {
	                    Transform trsnode = trs.transform.GetChild(k);

	                    if (trsnode != null)
	                    {
	                        UILabel lbl = trsnode.GetComponent<UILabel>();

	                        if (lbl != null)
	                        {
								lbl.text = NUtil.Localize(string.Format("Label_Help_Tab_{0}", type));
	                        }
	                    }

	                }
	            }
	        }
	    }
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		inst = null;
	}
}
