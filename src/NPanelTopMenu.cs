/*
 * Builds the currency bar shown at the top of a screen. A menu type picks a bitmask from
 * m_TopMenuMask, each currency row whose bit is set is moved into the UITable list five rows per
 * table, and the row texts are then filled from the user instance. OpenTopMenu instantiates the
 * prefab, whose Awake replaces any earlier panel as sm_Instance, and then sets MenuType before
 * Start lays the rows out. Refresh parks every row through ClearWealth and rebuilds, which is how
 * a MenuType set after Start takes effect.
 */
using UnityEngine;
using System.Collections.Generic; // List<T>

public class NPanelTopMenu : NGuiBase
{
	/// <summary>
	/// Each value is one bit per currency row, tested with a bitwise and in UpdateTopMenuGui.
	/// WT_Max equals int.MaxValue, so it also has every defined bit set and selects all rows.
	/// </summary>
	public enum TopeMenuWealthType
	{
		WT_None 		= 0,
		WT_Crystal 		= 1 << 0,
		WT_Dagger 		= 1 << 1,
		WT_Gcrystal 	= 1 << 2,
		WT_Flag 		= 1 << 3,
		WT_LightKey 	= 1 << 4,
		WT_Skull 		= 1 << 5,
		WT_Gold 		= 1 << 6,
		WT_Ruby 		= 1 << 7,
		WT_Honor 		= 1 << 8,
		WT_Dia 			= 1 << 9,
		WT_Stone 		= 1 << 10,
		WT_DragonScale 	= 1 << 11,
		WT_RedKey		= 1 << 12,
		WT_GuildGold 	= 1 << 13,
		WT_Chat 		= 1 << 14,

		WT_Max 			= int.MaxValue,
	}

	// Use for
	public static NPanelTopMenu sm_Instance = null;
	/// <summary>
	/// This is also the index into m_TopMenuMask; values at or below TopMenu_None build no rows.
	/// </summary>
	protected NManagerBase.NTopMenu m_menuType = NManagerBase.NTopMenu.TopMenu_None;

	/// <summary>
	/// Parking parent for rows that are not in use; ClearWealth falls back to this panel's own
	/// transform when it is null.
	/// </summary>
	public Transform m_UnActiveRoot = null;
	/// <summary>
	/// Set only through the MenuType setter, which leaves it unchanged for menu types it does not
	/// list.
	/// </summary>
	public WealthType m_MainWealthType = WealthType.None;

	public NTopMenuWealthInfo m_Crystal = null;
	public NTopMenuWealthInfo m_Dagger = null;
	public NTopMenuWealthInfo m_Gcrystal = null;
	public NTopMenuWealthInfo m_LightKey = null;
	public NTopMenuWealthInfo m_Skull 	= null;
	public NTopMenuWealthInfo m_Gold 	= null;
	public NTopMenuWealthInfo m_Ruby 	= null;
	public NTopMenuWealthInfo m_Honor 	= null;
	public NTopMenuWealthInfo m_Dia 	= null;
	public NTopMenuWealthInfo m_Flag 	= null;
	public NTopMenuWealthInfo m_Stone 	= null;
	public NTopMenuWealthInfo m_DragonScale 	= null;
	public NTopMenuWealthInfo m_RedKey 	= null;
	public NTopMenuWealthInfo m_Chat 	= null;
	public NTopMenuWealthInfo m_GuildGold	= null;

	// compose
	protected int m_TableIndex = 0;
	/// <summary>
	/// Rows placed in the current table; reaching five advances to the next table.
	/// </summary>
	protected int m_MenuCnt = 0;
	/// <summary>
	/// Written to each table's column count in AddWealth. The move to the next table stays at five
	/// rows whatever this holds.
	/// </summary>
	public int m_LindeCnt = 5;
	/// <summary>
	/// Indexed by the integer value of NManagerBase.NTopMenu, so its order must match that enum. It
	/// has 17 entries: index 0 gives no rows, and a menu value of 17 or more also falls back to
	/// WT_None.
	/// </summary>
	private NPanelTopMenu.TopeMenuWealthType[] m_TopMenuMask = new NPanelTopMenu.TopeMenuWealthType[]
	{
		TopeMenuWealthType.WT_None,
		TopeMenuWealthType.WT_Crystal | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_Crystal | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia | TopeMenuWealthType.WT_Chat,
		TopeMenuWealthType.WT_Crystal | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_Crystal | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor,
		TopeMenuWealthType.WT_Dagger | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_LightKey | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_Skull | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_Gcrystal | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia | TopeMenuWealthType.WT_Stone,
		TopeMenuWealthType.WT_Flag | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Dia | TopeMenuWealthType.WT_Chat,
		TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia,
		TopeMenuWealthType.WT_Crystal | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Dia | TopeMenuWealthType.WT_DragonScale,
		TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Dia | TopeMenuWealthType.WT_DragonScale,
		TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_Honor | TopeMenuWealthType.WT_Dia | TopeMenuWealthType.WT_RedKey,
		TopeMenuWealthType.WT_Flag | TopeMenuWealthType.WT_Gold | TopeMenuWealthType.WT_Ruby | TopeMenuWealthType.WT_GuildGold | TopeMenuWealthType.WT_Chat,
		TopeMenuWealthType.WT_Max,
	};

	/// <summary>
	/// Tables are filled in list order, each taking up to five rows.
	/// </summary>
	public List<UITable> m_uiTableList = new List<UITable>();

	//--------------------------------------------------------------------------------------------------
	public static NPanelTopMenu OpenTopMenu( NManagerBase.NTopMenu topMenu )
	{
		// Returns null when there is no manager, when the prefab fails to load, or when it lacks
		// this component.
		if( null == NManagerBase.sm_BaseInstance )
		{
			return null;
		}

		// Opne from scene gui prefab
		NPanelTopMenu panelTopMenu = null;
		// Instantiating an active prefab runs Awake on the new panel, which closes the current
		// sm_Instance before taking its place.
		GameObject panelTopMenuObj = NManagerBase.sm_BaseInstance.CreateGui("bundle/gui/etc/NPanelTopMenu.prefab", null, GameLoad.CachingType.Mortality_LoadStep);;
		if( null != panelTopMenuObj )
		{	
			panelTopMenu = panelTopMenuObj.GetComponent<NPanelTopMenu>();
		}

		if( null != panelTopMenu )
		{
			// Set here, before Start runs, so that Start's UpdateTopMenuGui builds the rows for
			// this menu type.
			panelTopMenu.MenuType = topMenu;
		}

		return panelTopMenu;
	}

	//--------------------------------------------------------------------------------------------------
	#region Property
	public NManagerBase.NTopMenu  MenuType
	{
		get { return m_menuType; }
		set 
		{ 
			m_menuType = value; 
			// Maps each menu type to the currency treated as the main one; for example,
			// TopMenu_CS_G_R_D_H gives Dagger, and TopMenu_G_R_D_H and TopMenu_G_R_D_H_DS give
			// None. The setter does not rebuild the rows.
			switch( m_menuType )
			{
			case NManagerBase.NTopMenu.TopMenu_AS_G_R_D:
			case NManagerBase.NTopMenu.TopMenu_AS_G_R_D_H__OC:
			case NManagerBase.NTopMenu.TopMenu_AS_G_R_D_H:
			case NManagerBase.NTopMenu.TopMenu_AS_G_R_H:
			case NManagerBase.NTopMenu.TopMenu_AS_G_R_D_DS:
				m_MainWealthType = WealthType.Crystal;
				break;
			case NManagerBase.NTopMenu.TopMenu_CS_G_R_D_H:
				m_MainWealthType = WealthType.Dagger;
				break;
			case NManagerBase.NTopMenu.TopMenu_TS_G_R_D_H:
				m_MainWealthType = WealthType.LightKey; 
				break;
			case NManagerBase.NTopMenu.TopMenu_SS_G_R_D_H:
				m_MainWealthType = WealthType.Skull; 
				break;
			case NManagerBase.NTopMenu.TopMenu_IS_G_R_D_H:
				m_MainWealthType = WealthType.Gcrystal; 
				break;
			case NManagerBase.NTopMenu.TopMenu_GF_G_R_D__C:
			case NManagerBase.NTopMenu.TopMenu_GuildGold_GF_G_R__C:
				m_MainWealthType = WealthType.Flag;
				break;
			case NManagerBase.NTopMenu.TopMenu_G_R_D_H:
			case NManagerBase.NTopMenu.TopMenu_G_R_D_H_DS:
				m_MainWealthType = WealthType.None; 
				break;
			}
		}
	}
	public WealthType  MainWealthType
	{
		get { return m_MainWealthType; }
	}

	#endregion
	
	// Unity miembros
	//--------------------------------------------------------------------------------------------------
	void Awake()
	{
		// Destroy is deferred to the end of the frame, so the old panel's OnDestroy runs after
		// this assignment, and its this == sm_Instance check keeps this panel registered.
		if(null != sm_Instance )
		{
			sm_Instance.CloseTopMenu();
		}

		sm_Instance = this;
	}

	//--------------------------------------------------------------------------------------------------
	protected override void Start ()
	{
		base.Start ();

		// The cursor is reset so that the layout starts at the first table.
		m_TableIndex = 0;
		m_MenuCnt = 0;

		UpdateTopMenuGui();
	}

	//--------------------------------------------------------------------------------------------------
	public void CloseTopMenu()
	{
		// Destroy takes effect after the current frame, and sm_Instance is cleared at once so no
		// caller reaches the closing panel.
		if( null != gameObject)
		{
			Destroy( gameObject );
		}
		sm_Instance = null;
	}

	//--------------------------------------------------------------------------------------------------
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Clears the static only while it still points here, since a newer panel may already have
		// replaced it.
		if( this == sm_Instance )
		{
			sm_Instance = null;
		}
	}

	//--------------------------------------------------------------------------------------------------
	public void Refresh()
	{
		// ClearWealth must run first: it returns every row to the parking root and resets the
		// table cursor. Without it, AddWealth would continue after the rows already placed.
		ClearWealth();

		UpdateTopMenuGui();
	}

	//--------------------------------------------------------------------------------------------------
	private void UpdateTopMenuGui()
	{
		// Nothing is placed for TopMenu_None or lower.
		if( (int)m_menuType <= (int)NManagerBase.NTopMenu.TopMenu_None )
		{
			return;
		}

		NPanelTopMenu.TopeMenuWealthType topMenuMask = NPanelTopMenu.TopeMenuWealthType.WT_None;
		// Example: with entry 1 the mask is Crystal|Gold|Ruby|Dia, and the blocks below add
		// Crystal, Gold, Ruby and Dia in that order into table 0.
		if( (int)m_menuType < m_TopMenuMask.Length )
		{
			topMenuMask = m_TopMenuMask[(int)m_menuType];
		}

		// Rows are added in the order of these blocks, which sets their order in the tables.
		// Each row with its mask bit set (or every row for WT_Max) is added.
		if( ( null != m_Crystal ) && ( ((int)TopeMenuWealthType.WT_Crystal  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Crystal.gameObject.SetActive( true );
			// UseTimeUpdate is set only on the Crystal, Dagger, Skull and Stone rows; the others
			// keep whatever value they already have.
			m_Crystal.UseTimeUpdate = true;
			AddWealth( m_Crystal );
		}

		if( ( null != m_Dagger ) && ( ((int)TopeMenuWealthType.WT_Dagger  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max ) )
		{
			m_Dagger.gameObject.SetActive( true );
			m_Dagger.UseTimeUpdate = true;
			AddWealth( m_Dagger );
		}

		if( ( null != m_LightKey ) && ( ((int)TopeMenuWealthType.WT_LightKey  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max ) )
		{
			m_LightKey.gameObject.SetActive( true );
			AddWealth( m_LightKey );
		}

		if( ( null != m_Skull ) && ( ((int)TopeMenuWealthType.WT_Skull  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Skull.gameObject.SetActive( true );
			m_Skull.UseTimeUpdate = true;
			AddWealth( m_Skull );
		}

		if( ( null != m_Gcrystal ) && ( ((int)TopeMenuWealthType.WT_Gcrystal  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Gcrystal.gameObject.SetActive( true );
			AddWealth( m_Gcrystal );
		}

		if( ( null != m_RedKey ) && ( ((int)TopeMenuWealthType.WT_RedKey  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_RedKey.gameObject.SetActive( true );
			AddWealth( m_RedKey );
		}

		if( ( null != m_Stone ) && ( ((int)TopeMenuWealthType.WT_Stone & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Stone.gameObject.SetActive( true );
			m_Stone.UseTimeUpdate = true;
			AddWealth( m_Stone );
		}

		if( ( null != m_GuildGold ) && ( ((int)TopeMenuWealthType.WT_GuildGold & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_GuildGold.gameObject.SetActive( true );
			AddWealth( m_GuildGold );
		}

		if( ( null != m_Gold ) && ( ((int)TopeMenuWealthType.WT_Gold  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Gold.gameObject.SetActive( true );
			AddWealth( m_Gold );
		}

		if( ( null != m_Ruby ) && ( ((int)TopeMenuWealthType.WT_Ruby  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Ruby.gameObject.SetActive( true );
			AddWealth( m_Ruby );
		}

		if( ( null != m_Dia ) && ( ((int)TopeMenuWealthType.WT_Dia  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Dia.gameObject.SetActive( true );
			AddWealth( m_Dia );
		}

		if( ( null != m_Honor ) && ( ((int)TopeMenuWealthType.WT_Honor  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Honor.gameObject.SetActive( true );
			AddWealth( m_Honor );
		}

		if( ( null != m_Flag ) && ( ((int)TopeMenuWealthType.WT_Flag  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_Flag.gameObject.SetActive( true );
			AddWealth( m_Flag );
		}

		if( ( null != m_DragonScale ) && ( ((int)TopeMenuWealthType.WT_DragonScale  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max )  )
		{
			m_DragonScale.gameObject.SetActive( true );
			AddWealth( m_DragonScale );
		}

		if( ( null != m_Chat ) && ( ((int)TopeMenuWealthType.WT_Chat  & (int)topMenuMask ) != 0 || topMenuMask == TopeMenuWealthType.WT_Max ) )
		{
			m_Chat.gameObject.SetActive( true );
			AddWealth( m_Chat );
		}


		// Texts are filled after placement; rows outside the mask are updated there too but stay
		// hidden.
		UpdatePanelTopMenu();
	}

	//--------------------------------------------------------------------------------------------------
	#region Compose
	public void AddWealth(NTopMenuWealthInfo info)
	{
		// With no table left at m_TableIndex, the row is not reparented even though the caller has
		// already activated it. WT_Max places 15 rows, so it needs three tables.
		if(null == m_uiTableList || m_uiTableList.Count <= m_TableIndex || null == info)
		{
			return;
		}

		m_uiTableList[m_TableIndex].columns = m_LindeCnt;

		Transform tr = info.gameObject.transform;
		tr.parent = m_uiTableList[m_TableIndex].gameObject.transform;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		// The row takes the table's layer, since reparenting alone does not change a GameObject's
		// layer.
		info.gameObject.layer = m_uiTableList[m_TableIndex].gameObject.layer;

		m_MenuCnt++;
		// Example: the fifth row placed repositions table 0 and moves on to table 1 with the count
		// back at 0. A table left with fewer than five rows is not repositioned here.
		if(m_MenuCnt >= 5)
		{
			m_uiTableList[m_TableIndex].Reposition();
			m_MenuCnt = 0;
			m_TableIndex++;
		}
	}

	//--------------------------------------------------------------------------------------------------
	public void ClearWealth()
	{
		// Cursor reset so that the next AddWealth starts at table 0.
		m_TableIndex = 0;
		m_MenuCnt = 0;
		if(null != m_uiTableList)
		{
			for( int i = 0 ; i < m_uiTableList.Count ; i++)
			{
				UITable tb = m_uiTableList[i];
				if(null == tb)
				{
					continue;
				}

				// DetachChildren empties each table; its former children sit at the scene root
				// until the named rows below are moved to the parking root.
				tb.transform.DetachChildren();
			}
		}

		// Every row that can be parented into a table is parked here.
		Transform ParentTransform = (null != m_UnActiveRoot) ? m_UnActiveRoot : this.transform;

		// Rows are also deactivated, so UpdateWealtInfo skips them until UpdateTopMenuGui
		// activates them again.
		if( null != m_Crystal )
		{
			m_Crystal.gameObject.SetActive(false);
			m_Crystal.transform.parent = ParentTransform;
		}

		
		if( null != m_Dagger )
		{
			m_Dagger.gameObject.SetActive(false);
			m_Dagger.transform.parent = ParentTransform;
		}

		if( null != m_Gcrystal )
		{
			m_Gcrystal.gameObject.SetActive(false);
			m_Gcrystal.transform.parent = ParentTransform;
		}

		if( null != m_LightKey )
		{
			m_LightKey.gameObject.SetActive(false);
			m_LightKey.transform.parent = ParentTransform;
		}
		
		if( null != m_Skull )
		{
			m_Skull.gameObject.SetActive(false);
			m_Skull.transform.parent = ParentTransform;
		}

		if( null != m_GuildGold )
		{
			m_GuildGold.gameObject.SetActive(false);
			m_GuildGold.transform.parent = ParentTransform;
		}
		
		if( null != m_Gold )
		{
			m_Gold.gameObject.SetActive(false);
			m_Gold.transform.parent = ParentTransform;
		}

		if( null != m_Ruby )
		{
			m_Ruby.gameObject.SetActive(false);
			m_Ruby.transform.parent = ParentTransform;
		}

		if( null != m_Honor )
		{
			m_Honor.gameObject.SetActive(false);
			m_Honor.transform.parent = ParentTransform;
		}

		if( null != m_Dia )
		{
			m_Dia.gameObject.SetActive(false);
			m_Dia.transform.parent = ParentTransform;
		}

		if( null != m_Flag )
		{
			m_Flag.gameObject.SetActive(false);
			m_Flag.transform.parent = ParentTransform;
		}

		if( null != m_Stone )
		{
			m_Stone.gameObject.SetActive(false);
			m_Stone.transform.parent = ParentTransform;
		}

		if( null != m_DragonScale )
		{
			m_DragonScale.gameObject.SetActive(false);
			m_DragonScale.transform.parent = ParentTransform;
		}

		if( null != m_Chat )
		{
			m_Chat.gameObject.SetActive(false);
			m_Chat.transform.parent = ParentTransform;
		}

		if( null != m_RedKey )
		{
			m_RedKey.gameObject.SetActive(false);
			m_RedKey.transform.parent = ParentTransform;
		}
	}

	#endregion

	//--------------------------------------------------------------------------------------------------
	public void OnClick_ChangeToShopTicket()
	{
		// Needs NShopInven.sm_Instance to exist. When the shop scene GUI is already open, only its
		// tab is switched; otherwise the session is pointed at the shop stage and the manager
		// loads it.
		NShopInven.sm_Instance.TryShopPage = NShopPage.ShopPage_Ticket;
		if( null != NSceneShopRootGui.m_Instance )
		{
			NSceneShopRootGui.m_Instance.UpdateTabPage();
		}
		else if( null != NManagerBase.sm_BaseInstance )
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	public void OnClick_ChangeToShopJewel()
	{
		// Same flow as OnClick_ChangeToShopTicket, with the jewel page as the target.
		NShopInven.sm_Instance.TryShopPage = NShopPage.ShopPage_Jewel;
		if( null != NSceneShopRootGui.m_Instance )
		{
			NSceneShopRootGui.m_Instance.UpdateTabPage();
		}
		else if( null != NManagerBase.sm_BaseInstance )
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
	}

	//--------------------------------------------------------------------------------------------------
	public void OnClick_ChangeToShopGold()
	{

	}

	//--------------------------------------------------------------------------------------------------
	public void UpdatePanelTopMenu()
	{
		NUserInstance userInst = null;
		// With no session or no user instance, nothing is updated and the current texts remain.
		if( null != NSession.sm_Session )
		{
			userInst = NUserInstance.sm_Instance;
		}

		if( null == userInst )
		{
            Debug.Log("UpdatePanelTopMenu::userInst is null");
			return;
		}

		// Honor
		if(null != m_Honor)
		{
			long honorPoint = userInst.Honor; 
			string honorPointString = NUtil.GetMoneyString(NEncoder.LongToStr(honorPoint));
			// Counts above a cap show as a plus sign followed by the cap. Honor and Flag print the
			// cap unformatted, while Gold, Ruby, Dia and DragonScale pass it through
			// GetMoneyString.
			bool honorMax = userInst.Honor > NConstantsCS.WealthDefine.HONOR_CNT_MAX;
			if(honorMax)
			{
				honorPointString = string.Format("+{0}", NConstantsCS.WealthDefine.HONOR_CNT_MAX );
			}

			m_Honor.UpdateGui(honorPointString);
		}


		// Flag
		if(null != m_Flag)
		{
			long flagPoint = userInst.Flag; 
			string flagPointString = NUtil.GetMoneyString(NEncoder.LongToStr(flagPoint));
			bool flagMax = userInst.Flag > NConstantsCS.WealthDefine.FLAG_CNT_MAX;
			if(flagMax)
			{
				flagPointString = string.Format("+{0}",  NConstantsCS.WealthDefine.FLAG_CNT_MAX);
			}

			m_Flag.UpdateGui(flagPointString);
		}

		// Guild Gold
		if( null != m_GuildGold )
		{
			// Stays 0 when there is no guild inventory or the player has no guild.
			string guildgoldPointString = "0";

			if( null != NGuildInven.sm_Instance && null != NGuildInven.sm_Instance.MyGuildInst )
			{
				guildgoldPointString = NUtil.GetMoneyString(NGuildInven.sm_Instance.MyGuildInst.Gold.ToString());
			}
			
			m_GuildGold.UpdateGui(guildgoldPointString);
		}


		// Gold
		if( null != m_Gold )
		{
			long firstGold = userInst.Gold; 
			string firstGoldString = NUtil.GetMoneyString(NEncoder.LongToStr(firstGold));
			bool firstGoldMax = userInst.Gold > NConstantsCS.WealthDefine.GOLD_CNT_MAX;
			if(firstGoldMax)
			{
				// Example: if GOLD_CNT_MAX were 1000 and 1500 gold were held, the text would be a
				// plus sign followed by 1000 as GetMoneyString formats it.
				firstGoldString = string.Format("+{0}", NUtil.GetMoneyString(NEncoder.LongToStr(NConstantsCS.WealthDefine.GOLD_CNT_MAX))); 
			}

			m_Gold.UpdateGui(firstGoldString);
		}


		// Ruby
		if(null != m_Ruby)
		{
			long rubyCnt = userInst.Ruby; 
			string rubyString = NUtil.GetMoneyString(NEncoder.LongToStr(rubyCnt));
			bool rubyMax = userInst.Ruby > NConstantsCS.WealthDefine.RUBY_CNT_MAX;
			if(rubyMax)
			{
				rubyString = string.Format("+{0}",  NUtil.GetMoneyString(NEncoder.LongToStr(NConstantsCS.WealthDefine.RUBY_CNT_MAX)));
			}

			m_Ruby.UpdateGui(rubyString);
		}

		// Dia
		if(null != m_Dia)
		{
			long diaCnt = userInst.Diamond; 
			string diaString = NUtil.GetMoneyString(NEncoder.LongToStr(diaCnt));
			bool diaMax = userInst.Diamond > NConstantsCS.WealthDefine.DIA_CNT_MAX;
			if(diaMax)
			{
				diaString = string.Format("+{0}", NUtil.GetMoneyString(NEncoder.LongToStr(NConstantsCS.WealthDefine.DIA_CNT_MAX)));
			}

			m_Dia.UpdateGui(diaString);
		}

		// DragonScale
		if(null != m_DragonScale)
		{
			long DragonScaleCnt = userInst.Scales; 
			string DragonScaleString = NUtil.GetMoneyString(NEncoder.LongToStr(DragonScaleCnt));
			bool DragonScaleMax = userInst.Scales > NConstantsCS.WealthDefine.SCALES_CNT_MAX;
			if(DragonScaleMax)
			{
				DragonScaleString = string.Format("+{0}", NUtil.GetMoneyString(NEncoder.LongToStr(NConstantsCS.WealthDefine.SCALES_CNT_MAX)));
			}

			m_DragonScale.UpdateGui(DragonScaleString);
		}


		if(null != m_LightKey)
		{
			// Shown as held over maximum with no cap check; the maximum is cast to int before
			// formatting.
			string lightKeyCnt = string.Format("{0}/{1}", userInst.TowerKey, (int)NConstantsCS.WealthDefine.LIGHTKEY_CNT_MAX);

			m_LightKey.UpdateGui(lightKeyCnt);
		}
	}

	//--------------------------------------------------------------------------------------------------
	public virtual void UpdateWealtInfo()
	{
		// Only active rows are asked to refresh themselves, which after UpdateTopMenuGui means the
		// rows in the current mask. Rows such as Gold, Ruby and Dia get their text only from
		// UpdatePanelTopMenu. Overrides should call this base first, as the daily panel does.
		if( (null != m_Crystal) && (m_Crystal.gameObject.activeSelf) )
		{
			m_Crystal.UpdateWealtInfo();
		}

		if( (null != m_Dagger) && (m_Dagger.gameObject.activeSelf) )
		{
			m_Dagger.UpdateWealtInfo();
		}

		if( (null != m_LightKey) && (m_LightKey.gameObject.activeSelf) )
		{
			m_LightKey.UpdateWealtInfo();
		}

		if( (null != m_Skull) && (m_Skull.gameObject.activeSelf) )
		{
			m_Skull.UpdateWealtInfo();
		}

		if( (null != m_RedKey) && (m_RedKey.gameObject.activeSelf) )
		{
			m_RedKey.UpdateWealtInfo();
		}

		if( (null != m_Stone) && (m_Stone.gameObject.activeSelf) )
		{
			m_Stone.UpdateWealtInfo();
		}
	}




}
