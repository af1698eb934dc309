/*
 * A guild mark picker that keeps a frame index and a symbol index, where 0 means nothing is
 * chosen. InitGui copies the current choice from NPanelGuildCreateDlg and previews it. It then
 * fills two grids with every frame and symbol sprite that NGuildInven returns. Each selection
 * updates the matching layer of m_CreateMark and the no-selection marker. OnClick_Ok requires both
 * indices and hands them back to the create dialog.
 */
using UnityEngine;

public class NPanelGuildMarkSelectGui : NGuiBase
{
	//==============================
	// *** Instance
	//==============================

	public static NPanelGuildMarkSelectGui sm_Instance = null;


	//==============================
	// *** Property
	//==============================

	public int SymbolIndex { get; set; }
	/// <summary>
	/// Sprite indices are 1-based, matching GetGuildMarkFrame(i+1) in InitGui.
	/// </summary>
	public int FrameIndex { get; set; }


	//==============================
	// *** Variable
	//==============================

	public NGuildMark m_CreateMark = null;
	/// <summary>
	/// The marker is shown only while both indices are 0.
	/// </summary>
	public GameObject m_objSelectMark = null;
	public UIToggle[] m_TgList = null;
	/// <summary>
	/// Each highlight shows which sub-tab is active; OnToggle_SubToggle1 and OnToggle_SubToggle2
	/// switch between them.
	/// </summary>
	public UISprite	m_SpGuildSimbolFrame = null;
	public UISprite m_SpGuildFrameFrame = null;

	public GameObject m_FramePrefab = null;
	public UIGrid m_FrameGrid = null;

	public GameObject m_SymbolPrefab = null;
	public UIGrid m_SymbolGrid = null;


	//==============================
	// *** MonoBehaviour Methods
	//==============================

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		InitGui();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}


	//==============================
	// *** Method
	//==============================

	void InitGui()
	{
		SymbolIndex = 0;
		FrameIndex = 0;
		if ( null != NPanelGuildCreateDlg.sm_Instance )
		{
			SymbolIndex = NPanelGuildCreateDlg.sm_Instance.SymbolIndex;
			FrameIndex = NPanelGuildCreateDlg.sm_Instance.FrameIndex;
		}

		// For example, symbol 0 and frame 3 give true, so the marker is hidden.
		bool not_select = SymbolIndex > 0 || FrameIndex > 0;
		if ( null != m_objSelectMark )
		{
			m_objSelectMark.SetActive( !not_select );
		}

		// Runs before the NGuildInven null check below. OnNotify_SelectGuildMark(int,int) checks
		// NGuildInven.sm_Instance itself before reading it.
		OnNotify_SelectGuildMark( (int)NGuildMark.GuildMark.GuildSymbol, SymbolIndex );
		OnNotify_SelectGuildMark( (int)NGuildMark.GuildMark.GuildFrame, FrameIndex );

		// The picker always opens on the first sub-tab.
		OnToggle_SubToggle1();


		if ( null == NGuildInven.sm_Instance )
		{
			return;
		}

		// 길드마크 프레임
		if ( null != m_FrameGrid &&
			 null != m_FramePrefab )
		{
			// Grid items use sprite indices 1 to GuildMarkFrameCount. Empty names are skipped, so
			// the grid may hold fewer items than the count.
			for ( int i=0; i<NConstantsCS.GuildSetting.GuildMarkFrameCount; ++i )
			{
				string sprName = NGuildInven.sm_Instance.GetGuildMarkFrame( (i+1) );
				if ( string.IsNullOrEmpty(sprName) ) continue;

				// Each clone is activated because the prefab may be inactive.
				GameObject go = NGuiBase.AddChild( m_FrameGrid.gameObject, m_FramePrefab, false );
				if ( null == go ) continue;

				go.SetActive( true );

				NGuildMark kGM = go.GetComponent<NGuildMark>();
				kGM.InitGuildMark( (int)NGuildMark.GuildMark.GuildFrame, sprName );
			}

			// Reposition lays out the newly added children.
			m_FrameGrid.Reposition();
		}

		// 길드마크 심볼
		if ( null != m_SymbolGrid &&
			 null != m_SymbolPrefab )
		{
			for ( int i=0; i<NConstantsCS.GuildSetting.GuildMarkSymbolCount; ++i )
			{
				string sprName = NGuildInven.sm_Instance.GetGuildMarkSymbol( (i+1) );
				if ( string.IsNullOrEmpty(sprName) ) continue;

				GameObject go = NGuiBase.AddChild( m_SymbolGrid.gameObject, m_SymbolPrefab, false );
				if ( null == go ) continue;

				go.SetActive( true );

				NGuildMark kGM = go.GetComponent<NGuildMark>();
				kGM.InitGuildMark( (int)NGuildMark.GuildMark.GuildSymbol, sprName );
			}

			m_SymbolGrid.Reposition();
		}
	}

	/// <summary>
	/// Selects tab 0 and shows the frame highlight while hiding the symbol highlight.
	/// </summary>
	public void OnToggle_SubToggle1()
	{
		if ( null != m_TgList &&
			 0 < m_TgList.Length &&
			 null != m_TgList[0] )
		{
			m_TgList[0].value = true;
		}


		if ( null != m_SpGuildSimbolFrame )
		{
			m_SpGuildSimbolFrame.gameObject.SetActive( false );
		}
		
		if ( null != m_SpGuildFrameFrame )
		{
			m_SpGuildFrameFrame.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// Selects tab 1, showing the symbol highlight and hiding the frame highlight.
	/// </summary>
	public void OnToggle_SubToggle2()
	{
		if ( null != m_TgList &&
			 1 < m_TgList.Length &&
			 null != m_TgList[1] )
		{
			m_TgList[1].value = true;
		}


		if ( null != m_SpGuildSimbolFrame )
		{
			m_SpGuildSimbolFrame.gameObject.SetActive( true );
		}
		
		if ( null != m_SpGuildFrameFrame )
		{
			m_SpGuildFrameFrame.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Maps a sprite name back to its index through FindGuildMarkIndex. With no inventory the index
	/// is 0, which clears that selection.
	/// </summary>
	public void OnNotify_SelectGuildMark(int i, string spriteName )
	{
		int index = 0;
		if ( null != NGuildInven.sm_Instance )
		{
			index = NGuildInven.sm_Instance.FindGuildMarkIndex( spriteName );
		}

		OnNotify_SelectGuildMark( i, index );
	}

	/// <summary>
	/// i is both the mark type and the layer index in m_CreateMark. Any value other than GuildFrame
	/// is treated as a symbol.
	/// </summary>
	public void OnNotify_SelectGuildMark(int i, int sprite_index )
	{
		string spriteName = string.Empty;
		
		if ( (int)NGuildMark.GuildMark.GuildFrame == i )
		{
			if ( null != NGuildInven.sm_Instance )
				spriteName = NGuildInven.sm_Instance.GetGuildMarkFrame( sprite_index );
			FrameIndex = sprite_index;
		}
		else
		{
			if ( null != NGuildInven.sm_Instance )
				spriteName = NGuildInven.sm_Instance.GetGuildMarkSymbol( sprite_index );
			SymbolIndex = sprite_index;
		}
		
		if ( null != m_CreateMark && 
			 i < m_CreateMark.m_GuildMarkLayerList.Length && 
			 null != m_CreateMark.m_GuildMarkLayerList[i] )
		{
			m_CreateMark.m_GuildMarkLayerList[i].spriteName = spriteName;
		}
		

		bool not_select = SymbolIndex > 0 || FrameIndex > 0;
		if ( null != m_objSelectMark )
		{
			m_objSelectMark.SetActive( !not_select );
		}
	}

	public void OnClick_RandGuildMark()
	{
		// Picks start at 1, so a random mark never shows the no-selection state.
		OnNotify_SelectGuildMark( (int)NGuildMark.GuildMark.GuildFrame, Random.Range(1,NConstantsCS.GuildSetting.GuildMarkFrameCount) );
		OnNotify_SelectGuildMark( (int)NGuildMark.GuildMark.GuildSymbol, Random.Range(1,NConstantsCS.GuildSetting.GuildMarkSymbolCount) );
	}

	/// <summary>
	/// Both parts must be chosen, and the frame is checked first. The indices are then passed to
	/// the create dialog and this picker closes.
	/// </summary>
	public void OnClick_Ok()
	{
		if ( FrameIndex < 1 )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Plz_GuildMarkSelect_Frame"), null, string.Empty );
			return;
		}
		if ( SymbolIndex < 1 )
		{
			NOkMessageBox.OpenMessageBox( NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Plz_GuildMarkSelect_Symbol"), null, string.Empty );
			return;
		}

		if ( null != NPanelGuildCreateDlg.sm_Instance )
		{
			NPanelGuildCreateDlg.sm_Instance.OnNotify_SelectGuildMark( (int)NGuildMark.GuildMark.GuildFrame, FrameIndex );
			NPanelGuildCreateDlg.sm_Instance.OnNotify_SelectGuildMark( (int)NGuildMark.GuildMark.GuildSymbol, SymbolIndex );
		}

		OnClick_Close();
	}
}
