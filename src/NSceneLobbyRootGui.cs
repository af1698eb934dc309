/*
 * Drives the lobby's root screen: it keeps a static handle to the live instance, shows or hides
 * badges, event buttons and package buttons from state held by other singleton inventories, and
 * forwards button clicks to the lobby manager, dialogs or scene loads. Start hides the optional
 * buttons and then runs the refresh methods, which turn them back on when their conditions hold;
 * Update reruns the event and package refreshes every frame. NSession display events are
 * subscribed in Start and removed in OnDestroy. Two sliding side folders animate with
 * TweenPosition, and most menu clicks close both folders afterwards through CloseTgFolder.
 */
using UnityEngine;



public class NSceneLobbyRootGui : NSceneRootGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before Awake and after this screen is
	/// destroyed; OnClick_CamDragGui reads the detail panel through it.
	/// </summary>
	public static NSceneLobbyRootGui sm_Instance = null;

	/// <summary>
	/// Indexed by NewMarkType; slot i shows the badge for enum value i, and a short array or a null
	/// slot just skips that badge.
	/// </summary>
	public GameObject[] m_NewMarks = null;
	public GameObject m_InvedeNotifyPrefab = null;
	public GameObject m_InvedeEffPrefab = null;
	public GameObject m_DeckWarnObj = null;

	/// <summary>
	/// Element i stands for troop number i + 1; UpdateSceneLobbyRootGui turns on the one matching
	/// the selected troop.
	/// </summary>
	public UIToggle[] m_TroopToggles;

	public UIToggle m_TgFolder;
	public GameObject m_FolderObj = null;
	public GameObject m_objFolderHide = null;
	public GameObject m_objFolderShow = null;
	
	public UIToggle m_TgRtFolder;
	public GameObject m_RtFolderObj = null;
	public GameObject m_objRtFolderHide = null;
	public GameObject m_objRtFolderShow = null;
	/// <summary>
	/// The last open state FolderIcon applied; comparing against it decides between snapping into
	/// place and tweening.
	/// </summary>
	bool m_OpenFolder = false;
	bool m_RtOpenFolder = false;
	
	public AudioClip m_OpenSound = null;
	public AudioClip m_CloseSound = null;

	/// <summary>
	/// Toggled in alternating on/off order by FolderIcon, so the arrows at even and odd positions
	/// are always in opposite states.
	/// </summary>
	public GameObject[] m_sideArrow;
	public GameObject[] m_RtSideArrow;

	public GameObject m_BtnItemCombineObj = null;
	public GameObject m_BtnStoryObj = null;
	public GameObject m_BattleMenuDlgPrefab = null;

	public NUpdateUserInfoGui m_UserInfoGui = null;

	public UIButton m_BtnGameCenter = null;
	public UIButton m_BtnGooglePlay = null;
	public GameObject m_objBattleNew = null;

	public GameObject m_ItemBookBtn = null;

	public GameObject m_BtnSchool = null;

	public GameObject m_EventBtn = null;
	public GameObject m_SurvayEventBtn = null;
	public GameObject m_NoticeEventBtn = null;

	public GameObject m_PackageShopBtn = null;    

	/// <summary>
	/// The order of these values is the order of the m_NewMarks array, so inserting or reordering
	/// values shifts which GameObject each badge check drives.
	/// </summary>
	public enum NewMarkType
	{
		WebNotice,
		ItemCombine,
		Collection,
		Achieve,
		LeftFolder,
		AchieveQuick,
		Card,
		Item,
		SummonShop,
		AccountSkill,
		AdvSchool,
		Post,
		SpecialEvent,
		PackageShop,
		PackageRuby,
		PackageGold,
		Package7Day,

		/// <summary>
		/// Loop bound in UpdateNewMarks, not a real badge.
		/// </summary>
		Max
	}

	public UIGrid m_gridTopMenu = null;

	/// <summary>
	/// Publishes this object as the shared instance before any Start runs, so other scripts can
	/// reach it during their own Start.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	/// <summary>
	/// Hides every optional button first, then lets the refresh methods re-enable only those whose
	/// conditions hold, so a button never stays visible from the prefab's saved state.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		if(m_EventBtn)
			m_EventBtn.SetActive(false);
		if(m_SurvayEventBtn)
			m_SurvayEventBtn.SetActive(false);
		if(m_NoticeEventBtn)
			m_NoticeEventBtn.SetActive(false);

		if(m_PackageShopBtn)
			m_PackageShopBtn.SetActive(false);

		if(m_BtnPackageRuby)
			m_BtnPackageRuby.SetActive(false);
		if(m_BtnPackageGold)
			m_BtnPackageGold.SetActive(false);

		if(m_WgtPackageDetail)
			m_WgtPackageDetail.SetActive(false);

		if(m_BtnPackage7Day)
			m_BtnPackage7Day.SetActive(false);

		if(m_ObjPackageFx != null)
			m_ObjPackageFx.SetActive(false);

		// Sets troop toggles, deck warning and user info before the badges are computed.
		UpdateSceneLobbyRootGui();


		UpdateNewMarks();

		UpdateEvent();
		UpdateEvent7Day();
		UpdateDailyEvent();

		// For Quickview Text.
		if( NUserInstance.sm_Instance != null &&
			NUserInstance.sm_Instance.Dirty_LobbyInfo)
		{
			// The flag is cleared before the query so the base info is requested once per dirty
			// mark, not on every lobby entry.
			NUserInstance.sm_Instance.Dirty_LobbyInfo = false;

			if( NNoticeBoardInven.sm_Instance != null)
				NNoticeBoardInven.sm_Instance.QueryBaseInfo();
		}

		// NSession is referenced statically, so these handlers must be removed in OnDestroy or the
		// events would still call into a destroyed screen.
		NSession.DidEventDisplay += OnEventDisplay;
		NSession.DidSurvayEventDisplay += OnSurvayEventDisplay;

		NSession.DidAdvSchoolDisplay += OnAdvSchoolDisplay;
		NSession.DidNoticeEventDisplay += OnNoticeEventDisplay;          

		OnBattleNew();
		// Hidden at the top of Start and shown again here, so the package shop button ends visible
		// whenever it is assigned.
		if(m_PackageShopBtn != null)
			m_PackageShopBtn.SetActive(true);

		// Runs last so the grid lays out only the buttons left active by the steps above.
		if(m_gridTopMenu)
			m_gridTopMenu.Reposition();

	}

	/// <summary>
	/// Pushes the post box dialog only when none is open, then closes the folders either way.
	/// </summary>
	public void OnClick_OpenPostDlg()
	{
		if(NPostBoxGui.sm_NPostBoxGui == null)
		{

			NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/post/NPostBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}
		CloseTgFolder();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Removes exactly the four handlers Start added; a new subscription in Start needs a
		// matching removal here.
		NSession.DidEventDisplay -= OnEventDisplay;
		NSession.DidSurvayEventDisplay -= OnSurvayEventDisplay;

		NSession.DidAdvSchoolDisplay -= OnAdvSchoolDisplay;
		NSession.DidNoticeEventDisplay -= OnNoticeEventDisplay;  
		
		sm_Instance = null;
	}

	/// <summary>
	/// Polls every frame because event windows, package purchases and attendance days can change
	/// without any callback reaching this screen.
	/// </summary>
	void Update()
	{
		UpdateEvent();
		UpdateEvent7Day();
		UpdateDailyEvent();
	}


	/// <summary>
	/// Recomputes every badge from the inventories and writes each one, so a badge also turns off
	/// when its condition is gone; enum values without a case stay false and their mark is hidden.
	/// </summary>
	public void UpdateNewMarks()
	{
		bool bNew = false;
		
		if(m_NewMarks == null)
			return;
		
		for(int i = 0; i < (int)NewMarkType.Max; i++)
		{
			// Skipping out-of-range indexes lets a prefab supply fewer marks than the enum has
			// values.
			if(i >= m_NewMarks.Length || m_NewMarks[ i ] == null)
				continue;
		
			// Reset per badge so a value from the previous index never leaks into a case that
			// leaves it untouched.
			bNew = false;
			
			switch(i)
			{
				case (int)NewMarkType.WebNotice:
					// A notice board stamp newer than the stored one means unseen notices;
					// ChangeToEvent stores the latest stamp, which makes this false again.
					bNew = NNoticeBoardInven.GetLatestStamp() > NConfigManager.latest_stamp;
					break;
				case (int)NewMarkType.Collection:
					if( NCollectionInven.sm_Instance != null) 
						bNew = NCollectionInven.sm_Instance.m_NewReward;
					break;
				case (int)NewMarkType.Achieve:
					if( NAchieveInven.sm_Instance != null) 
						bNew = NAchieveInven.sm_Instance.IsRemainAchieveComplete == true;
					break;
				case (int)NewMarkType.AdvSchool:
					if( NAchieveInven.sm_Instance != null) 
						bNew = NAchieveInven.sm_Instance.IsRemainAdvSchoolComplete == true;
					break;
				case (int)NewMarkType.ItemCombine:
					if( NItemInven.sm_Instance != null)
						bNew = NItemInven.sm_Instance.IsItemCombinePossible;
					break;
				// The folder badge is the OR of the WebNotice, Collection, Achieve and ItemCombine
				// checks, so for example a single possible item combine lights it even if nothing
				// else is new.
				case (int)NewMarkType.LeftFolder:
					if( NNoticeBoardInven.GetLatestStamp() > NConfigManager.latest_stamp ||
						( NCollectionInven.sm_Instance != null &&
						  NCollectionInven.sm_Instance.m_NewReward ) ||
						( NAchieveInven.sm_Instance != null && 
						  NAchieveInven.sm_Instance.IsRemainAchieveComplete ) ||
						( NItemInven.sm_Instance != null && 
						  NItemInven.sm_Instance.IsItemCombinePossible))
					{
						bNew = true;
					}
					break;
				case (int)NewMarkType.Card:
					if( NCardTroopInven.sm_Instance != null) 
						if( NCardTroopInven.sm_Instance.TroopDic != null) 
							bNew = NCardTroopInven.sm_Instance.TroopDic.IsNewCardInTroopInven() == true;
					break;
				case (int)NewMarkType.Item:
					if( NItemInven.sm_Instance != null && 
					    NItemInven.sm_Instance.IsNewItemInItemInven() == true) 
							bNew = true;
					break;
				case (int)NewMarkType.Post:
					if(NPostInven.sm_Instance != null)
						bNew = NPostInven.sm_Instance.IsUnreadPost;
					break;
				case (int)NewMarkType.SummonShop:
					
					if( NShopInven.sm_Instance != null && 
						NShopInven.sm_Instance.IsFreeSummonProduct() == true )
						bNew = true;
					
					break;
				case (int)NewMarkType.AccountSkill:
					// Checks whether the skill after the current SkillIndex can be activated; with
					// SkillIndex 2 it asks about index 3.
					if( NUserInstance.sm_Instance != null &&
						NUserInstance.sm_Instance.IsActivePossibleASkill( (int)NUserInstance.sm_Instance.SkillIndex + 1 ) == true )
						bNew = true;
					else
						bNew = false;
					break;
				// Lit when either normal achievements or adventure school achievements have
				// unclaimed completions.
				case (int)NewMarkType.AchieveQuick:
					// 완료된 업적 퀵보기 체크!
					if( NAchieveInven.sm_Instance != null &&
						( NAchieveInven.sm_Instance.IsRemainAchieveComplete == true ||
					      NAchieveInven.sm_Instance.IsRemainAdvSchoolComplete == true  )	)
						bNew = true;
					break;
				case (int)NewMarkType.SpecialEvent:
					if( NAchieveInven.sm_Instance != null &&
						NAchieveInven.sm_Instance.IsRemainEventMissionComplete == true )
					bNew = true;
					break;
				case (int)NewMarkType.PackageShop:
					if(NShopPackageInven.sm_Instance != null)
					{
						bNew = NShopPackageInven.sm_Instance.IsNotifyArchivePackage();
					}
					break;
				case (int)NewMarkType.Package7Day:
					{
						if(NShopPackageInven.sm_Instance != null)
							bNew = NShopPackageInven.sm_Instance.IsNotify7Day();
					}
					break;
			}

			// Every handled slot is written, true or false, on each call.
			m_NewMarks[ i ].SetActive(bNew);
		}
		
		// The battle badge is refreshed on every badge pass as well.
		OnBattleNew();
	}

	/// <summary>
	/// Each ChangeTo wrapper below forwards to the lobby manager only when it exists; without one
	/// the click does nothing.
	/// </summary>
	public void ChangeToAventure()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToAventure();
	}
	public void ChangeToAchievement()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToAchieve();
	}
	
	public void ChangeToShop()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToShop();
	}

	public void ChangeToSummonShop()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToSummonShop();
	}

	public void OnClick_ShopChoice()
	{
		NShopChoiceDlg.OpenShopChoice();
		CloseTgFolder();
	}

	public void OnClick_BookChoice()
	{
		NBookChoiceDlg.OpenBookChoice();
		CloseTgFolder();
	}

	public void ChangeToHero()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToHero();
	}

	public void ChangeToItem()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToItem();
	}

	public void ChangeToTrade()
	{
		// Outside the editor the trade screen is never reached; players only see a coming-soon
		// message.
		if(!Application.isEditor)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon") );
			return;
		}

		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToTrade();
	}

	/// <summary>
	/// Outside the editor, a user type below 5 plus a true result from UserLevelMessage refuses the
	/// switch; in the editor all checks are skipped.
	/// </summary>
	public void ChangeToGuild()
	{
		if( Application.isEditor == false )
		{
			if( NUserInstance.sm_Instance != null &&
			    NConstants.sm_Instance )
			{
				if( (int)NUserInstance.sm_Instance.m_UserType < 5 &&
					NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_Lobby_Menu_Guild"), NConstantsCS.ContentsLock.guildCreateUserLevel ) )
					return;
			}
			else
			{
				// Without a user instance or constants the click is dropped after logging.
				Debug.LogError("OnClick_Pvp NUserInstance.sm_Instance is null");
				return;
			}
		}

		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToGuild();
	}

	public void ChangeToFriend()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToFriend();
	}

	public void ChangeToBooks()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToBooks();
	}
	
	public void ChangeToRune()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToRune();
	}
		
	public void ChangeToInvade()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToInvade();
	}
		
	public void ChangeToMulti()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToMulti();
	}

	public void ChangeToItemMake()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToItemMake();
	}

	public void ChangeToItemBook()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToItemBook();
	}

	public void ChangeToInfinity()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToInfinity();
	}
	
	/// <summary>
	/// Outside the editor only an update request message is shown; the quest screen is opened only
	/// in the editor.
	/// </summary>
	public void ChangeToQuest()
	{
		// Test Mode
		if( Application.isEditor == false)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Plase_To_Update"), null, "");
			return;
		}
		
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToQuest();
	}
	
	public void ChangeToStory()
	{
		// 업데이트 요청
		if( Application.isEditor == false)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Plase_To_Update"), null, "");
			return;
		}
		
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToStory();
	}

	/// <summary>
	/// Opens the same screen as ChangeToItem.
	/// </summary>
	public void ChangeToInventory()
	{
		if( NLobbyManager.sm_Instance)
			NLobbyManager.sm_Instance.ChangeToItem();
	}

	public void ChangeToConquest()
	{
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon") );
	}

	/// <summary>
	/// Builds a signed query string for the lobby notice page and opens it as an in-game web page;
	/// the same construction appears in ChangeToEvent with a different path.
	/// </summary>
	public void ChangeToLobbyNotice() 
	{
		if(NConstants.sm_Instance == null)
			return;
		
		// Market type, platform and the other values are sent as integers or lowercased codes in
		// the query.
		int nMarketType = (int)NApplication.GetMarketType();
		// Starts from the test host and switches to the live host only when the session reports
		// the live server.
		string strUrl = "http://ts-notice.example:10025/lobbylist";
		if(NSession.sm_Session != null)
		{
			switch(NSession.sm_Session.UDWSelecteServer)
			{
				case NSession.UDWServerList.LIVE:
					strUrl = "http://notice.example:10025/lobbylist";
					break;
				case NSession.UDWServerList.TEST:
					strUrl = "http://ts-notice.example:10025/lobbylist";
					break;
			}
		}
		
		int nPlatorm = (int)NPlatformLoginManager.PlatformType;
		string strToken = string.Empty;
		// The token sent depends on the login platform; unknown platforms and a null auth info
		// send an empty token.
		NetPlatformAuthInfo AuthInfo = NPlatformLoginManager.GetPlatformAuthInfo();
		if(AuthInfo != null)
		{
			switch(NPlatformLoginManager.PlatformType)
			{
			case PlatformCode.AOS:
				if(AuthInfo.aosAuth != null)
					strToken = AuthInfo.aosAuth.OathToken;
				break;
			case PlatformCode.IOS:
				if(AuthInfo.iosAuth != null)
					strToken = AuthInfo.iosAuth.Salt;
				break;
			case PlatformCode.FaceBook:
				strToken = AuthInfo.faceBookAuth.OathToken;
				break;
			default:
				strToken = string.Empty;
				break;
			}
		}
		
		// The world id is fixed at "1" both in the hash input and in the query.
		string strWorldId = "1";
		string ssn = string.Empty;
		if( NSession.sm_Session != null)
		{
			// Only the part of the session key before the first colon is sent; "abc:123" gives
			// "abc", and a key with no colon is used whole.
			if(string.IsNullOrEmpty(NSession.sm_Session.SessoinKey) == false)
				ssn = NSession.sm_Session.SessoinKey.Split(':')[0];
		}
		
		string advertisingId = string.Empty;
		
		advertisingId = NPermissionInterface.Instance.getAdvertisingId();
		
		// The fingerprint input concatenates the six fields with no separators, in the same order
		// they appear later in the query.
		string hashInput = string.Format("{0}{1}{2}{3}{4}{5}", NConstants.sm_Instance.UDW_ssn, nPlatorm, strToken
		                              ,strWorldId, ssn, advertisingId);
		
		
		string hashInput2 = hashInput;
		
		using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create())
		  {
			
			// The hex text returned here is sent as the ftt_fp parameter.
			string hash = NUtil.GetMd5Hash(md5Hash, hashInput2);
			
			// Verify the hash against a new hash.
			if(NUtil.VerifyMd5Hash(md5Hash, hashInput2, hash))
			{
				// Parameters are placed in order {1} to {11}; adding a parameter means updating
				// both the format string and the argument list.
				string strUrlParameter = string.Format("{0}?ssn={1}&market={2}&zone={3}&lang={4}&country={5}&ftt_ptype={6}&ftt_pusn={7}&ftt_world={8}&ftt_gusn={9}&ftt_deviceId={10}&ftt_fp={11}"
				                                       , strUrl, NConstants.sm_Instance.UDW_ssn, nMarketType, NApplication.GetZone()
				                                       , NApplication.GetLanguageCode().ToString().ToLower(), NApplication.GetCountryCode().ToString().ToLower()
				                                       , nPlatorm, strToken, strWorldId, ssn, advertisingId, hash);
				if(NLobbyManager.sm_Instance != null)
					NLobbyManager.sm_Instance.OpenEventWebPage(strUrlParameter);
			}
			else
			{
				Debug.Log("The hashes are not same.");
			}
		}
		
		
		
		// Folders close whether or not a page was opened.
		CloseTgFolder();	
	}

	/// <summary>
	/// Same URL and fingerprint construction as ChangeToLobbyNotice but for the event list, and it
	/// also marks notices as seen.
	/// </summary>
	public void ChangeToEvent()
	{
		if(NConstants.sm_Instance == null)
			return;

		int nMarketType = (int)NApplication.GetMarketType();
		string strUrl = "http://ts-notice.example:10025/list";
		if(NSession.sm_Session != null)
		{
			switch(NSession.sm_Session.UDWSelecteServer)
			{
			case NSession.UDWServerList.LIVE:
				strUrl = "http://notice.example:10025/list";
				break;
			case NSession.UDWServerList.TEST:
				strUrl = "http://ts-notice.example:10025/list";
				break;
			}
		}

		int nPlatorm = (int)NPlatformLoginManager.PlatformType;
		string strToken = string.Empty;
		NetPlatformAuthInfo AuthInfo = NPlatformLoginManager.GetPlatformAuthInfo();
		if(AuthInfo != null)
		{
			switch(NPlatformLoginManager.PlatformType)
			{
			case PlatformCode.AOS:
				if(AuthInfo.aosAuth != null)
					strToken = AuthInfo.aosAuth.OathToken;
				break;
			case PlatformCode.IOS:
				if(AuthInfo.iosAuth != null)
					strToken = AuthInfo.iosAuth.Salt;
				break;
			case PlatformCode.FaceBook:
				strToken = AuthInfo.faceBookAuth.OathToken;
				break;
			default:
				strToken = string.Empty;
				break;
			}
		}

		string strWorldId = "1";
		string ssn = string.Empty;
		if( NSession.sm_Session != null)
		{
			if(string.IsNullOrEmpty(NSession.sm_Session.SessoinKey) == false)
				ssn = NSession.sm_Session.SessoinKey.Split(':')[0];
		}

		string advertisingId = string.Empty;

		advertisingId = NPermissionInterface.Instance.getAdvertisingId();

		string hashInput = string.Format("{0}{1}{2}{3}{4}{5}", NConstants.sm_Instance.UDW_ssn, nPlatorm, strToken
		                                 ,strWorldId, ssn, advertisingId);


		string hashInput2 = hashInput;

		using (System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create())
		{

			string hash = NUtil.GetMd5Hash(md5Hash, hashInput2);

			// Verify the hash against a new hash.
			if(NUtil.VerifyMd5Hash(md5Hash, hashInput2, hash))
			{
				string strUrlParameter = string.Format("{0}?ssn={1}&market={2}&zone={3}&lang={4}&country={5}&ftt_ptype={6}&ftt_pusn={7}&ftt_world={8}&ftt_gusn={9}&ftt_deviceId={10}&ftt_fp={11}"
				                                       , strUrl, NConstants.sm_Instance.UDW_ssn, nMarketType, NApplication.GetZone()
				                                       , NApplication.GetLanguageCode().ToString().ToLower(), NApplication.GetCountryCode().ToString().ToLower()
				                                       , nPlatorm, strToken, strWorldId, ssn, advertisingId, hash);
				if(NLobbyManager.sm_Instance != null)
					NLobbyManager.sm_Instance.OpenEventWebPage(strUrlParameter);
			}
			else
			{
				Debug.Log("The hashes are not same.");
			}
		}



		CloseTgFolder();

		// Storing the newest stamp makes the WebNotice and LeftFolder checks compare equal, so the
		// following UpdateNewMarks clears those badges.
		NConfigManager.latest_stamp = NNoticeBoardInven.GetLatestStamp();
		UpdateNewMarks();
	}
	public void OnClick_SpecialEvent()
	{

		if( NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/event/NEventDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}

		CloseTgFolder();	
	}
	/// <summary>
	/// The target stage must be written to the session before LoadToSceneStage, which reads it.
	/// </summary>
	public void OnClick_PackageShop()
	{
		if(NSession.sm_Session != null && NManagerBase.sm_BaseInstance != null)
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ShopPackage;
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
	}

	public void ChangeToDaysDungeon()
	{
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon") );
	}
	
	public void OnClick_OpenHelp() 
	{
		if( NHelpInven.sm_Instance != null)
		{
			NHelpInven.sm_Instance.OpenHelp( NHelpLeftTabType.Skill );
		}
		CloseTgFolder();
	}

	public void OnClick_OpenCollection()
	{
		if( NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/collection/NCollectionDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}

		CloseTgFolder();	
	}

	/// <summary>
	/// Refreshes the troop toggle, the empty-deck warning and the user name and level shown on the
	/// screen.
	/// </summary>
	void UpdateSceneLobbyRootGui()
	{
		int nNo = 0;
		if( NSession.sm_Session != null)
		{
			nNo = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo;
		}
		// Forces the troop number into 1 to 3; a stored 0 becomes troop 1.
		nNo = Mathf.Clamp(nNo, 1, 3);

		if( m_TroopToggles != null)
		{
			for(int i = 0; i < m_TroopToggles.Length; i++)
			{
				if(m_TroopToggles[i] == null)
					continue;
				
				// Only the matching toggle is set to true; others are not written here.
				if(i + 1 == nNo)
				{
					m_TroopToggles[ i ].value = true;
				}
			}
		}


		if( m_DeckWarnObj != null)
		{		
			// The warning shows unless at least one deck slot of the selected base troop holds a
			// card with data; a null array also shows it.
			bool bExist = false;

			NCardInstance[] DeckCards = null;
			if( NSession.sm_Session != null)
			{
				DeckCards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, (NTroopsNo)nNo);
			}

			if(DeckCards != null) {
				foreach(NCardInstance card in DeckCards)
				{
					if(card != null && card.m_CardData != null) {
						bExist = true;
						break;
					}
				}
			}

			if(bExist) {
				m_DeckWarnObj.SetActive(false);
			} else {
				m_DeckWarnObj.SetActive(true);
			}
		}

		if(m_UserInfoGui != null &&
		   NUserInstance.sm_Instance != null)
		{
			m_UserInfoGui.UserNickName = NUserInstance.sm_Instance.m_NickName;
			m_UserInfoGui.UserLevel = NUserInstance.sm_Instance.UserLevel.ToString();
		}
		
		if(m_BtnGameCenter != null)
		{
			m_BtnGameCenter.gameObject.SetActive(false);
		}
		if(m_BtnGooglePlay != null)
		{
			m_BtnGooglePlay.gameObject.SetActive(false);
		}
		// The Google Play button is hidden just above and then shown here, so it ends up active
		// whenever assigned; the item book button always ends hidden.
		if(m_BtnGooglePlay != null)
		{
			m_BtnGooglePlay.gameObject.SetActive(true);
		}
		if(m_ItemBookBtn != null) 
		{
			m_ItemBookBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Mirrors event and package state into the session flag and lobby objects; called from Start
	/// and every frame.
	/// </summary>
	public void UpdateEvent()
	{
		if(NEventInven.sm_Instance != null)
		{
			// The session event flag is true only while at least one event tab is enabled.
			int enablecount = NEventInven.sm_Instance.GetEnableEventListByTabCount();
			if(enablecount > 0)
				NSession.sm_Session.EventFlag = true;
			else
				NSession.sm_Session.EventFlag = false;
			
			
			// The burning adventure marker is shown only while a multiple-reward event exists and
			// its hour window is open.
			NetEventInfo enableEvent = NEventInven.sm_Instance.GetEnableEvent(NEventType.MultipleReward);
			if(enableEvent != null)
			{
				bool bTimeCheck = NEventInven.sm_Instance.IsEnableHour(enableEvent) ;
				
				if(m_objEventBurningAdvanture != null)
					m_objEventBurningAdvanture.SetActive( bTimeCheck );
			}
			else
			{
				if(m_objEventBurningAdvanture != null)
					m_objEventBurningAdvanture.SetActive(false);
			}          
		}
		
		if(NShopPackageInven.sm_Instance != null)
		{
			// The package effect stays on until the archive package has been bought.
			bool bBuyArchivePackage = NShopPackageInven.sm_Instance.IsBuyArchivePackage();
			
			if(m_ObjPackageFx != null)
				m_ObjPackageFx.SetActive(!bBuyArchivePackage);
			
		}
	}

	/// <summary>
	/// Shows the 7-day package button only while that package is enabled and its dirty flag is
	/// clear; a missing package inventory hides it.
	/// </summary>
	public void UpdateEvent7Day()
	{
		if(NShopPackageInven.sm_Instance != null)
		{
			if( NShopPackageInven.sm_Instance.IsEnable7Day() && !NShopPackageInven.sm_Instance.Dirty7DayEvent)
			{
				if(m_BtnPackage7Day != null)
					m_BtnPackage7Day.SetActive(true);
			}
			else
			{
				if(m_BtnPackage7Day != null)
					m_BtnPackage7Day.SetActive(false);
			}
			
		}
		else
		{
			if(m_BtnPackage7Day != null)
				m_BtnPackage7Day.SetActive(false);
		}
		
		if(m_gridPackage)
			m_gridPackage.Reposition();
	}

	/// <summary>
	/// Turns the ruby and gold daily package buttons on when the player's attendance day for that
	/// product is within the maximum; it never turns them off, so they stay as Start left them
	/// otherwise.
	/// </summary>
	public void UpdateDailyEvent()
	{
		NProductInstance productInst = null;
		// 80111 is the product id OnClick_PackageRuby and OnClick_PackageDetail use for the ruby
		// package; 80121 below is the gold one.
		productInst = NShopInven.sm_Instance.FindProductInst(80111);
		if(productInst != null)
		{
			NetAttendenceInfo netAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)productInst.ProductData.m_Attendence);
			
			if(netAttendenceInfo != null)
			{
				// With a maximum of 7, day 7 still shows the button but day 8 does not.
				if(netAttendenceInfo.Day <= NConstants.sm_Instance.GetAttendenceDayMax())
				{
					if(m_BtnPackageRuby)
						m_BtnPackageRuby.SetActive(true);
				}
			}
		}
		
		productInst = NShopInven.sm_Instance.FindProductInst(80121);
		if(productInst != null)
		{
			NetAttendenceInfo netAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)productInst.ProductData.m_Attendence);
			
			if(netAttendenceInfo != null)
			{
				if(netAttendenceInfo.Day <= NConstants.sm_Instance.GetAttendenceDayMax())
				{
					if(m_BtnPackageGold)
						m_BtnPackageGold.SetActive(true);
				}
			}
		}
		
		if(m_gridPackage != null)
			m_gridPackage.Reposition();
	}

	/// <summary>
	/// Slides the left folder open or shut; called with the toggle value from OnToggle_Folder.
	/// </summary>
	void FolderIcon(bool show)
	{
		if(m_FolderObj == null)
			return;

		if(m_sideArrow != null)
		{
			// With show true the arrows go off, on, off, on by index; with show false the order
			// starts on.
			bool bArrow = (!show);
			for(int i = 0; i < m_sideArrow.Length; i++)
			{
				m_sideArrow[ i ].SetActive( bArrow );
				
				bArrow = !bArrow;
			}
		}

		// No state change means a direct snap to the target x and z, keeping the current y; this
		// covers repeated calls and the initial setup.
		if(m_OpenFolder == show)
		{
			if(show)
			{
				m_FolderObj.transform.localPosition = new Vector3(m_objFolderShow.transform.localPosition.x, m_FolderObj.transform.localPosition.y, m_objFolderShow.transform.localPosition.z);
			}
			else
			{
				m_FolderObj.transform.localPosition = new Vector3(m_objFolderHide.transform.localPosition.x, m_FolderObj.transform.localPosition.y, m_objFolderHide.transform.localPosition.z);
			}
		}
		else 
		{
			// On a change only the x of the tween is rewritten, starting from the current x so an
			// interrupted slide continues from where it stopped; without a TweenPosition nothing
			// moves.
			TweenPosition tp = m_FolderObj.GetComponent<TweenPosition>();
			
			if(tp != null)
			{
				if(show)
				{
					tp.from.x = m_FolderObj.transform.localPosition.x;
					tp.to.x = m_objFolderShow.transform.localPosition.x;
					// Resetting the factor to 0 restarts the tween from the new from value.
					tp.tweenFactor = 0.0f;
					tp.enabled = true;
				}
				else
				{
					tp.from.x = m_FolderObj.transform.localPosition.x;
					tp.to.x = m_objFolderHide.transform.localPosition.x;
					tp.tweenFactor = 0.0f;		
					tp.enabled = true;			
				}
			}
		}
				
		// Sound
		m_OpenFolder = show;
		// The sound plays on every call, including calls that do not change the state.
		if(show)
		{
			if( NAudioManager.sm_Instance != null && m_OpenSound != null)
				NAudioManager.sm_Instance.Play(m_OpenSound, Vector3.zero, name);
		}
		else
		{
			if( NAudioManager.sm_Instance != null && m_CloseSound != null)
				NAudioManager.sm_Instance.Play(m_CloseSound, Vector3.zero, name);
		}
	}

	/// <summary>
	/// Same slide logic as FolderIcon for the right folder, with its own arrows, anchors and open
	/// state.
	/// </summary>
	void RightFolderIcon(bool show)
	{
		if(m_RtFolderObj == null)
			return;

		if(m_RtSideArrow != null)
		{
			bool bArrow = (!show);
			for(int i = 0; i < m_RtSideArrow.Length; i++)
			{
				m_RtSideArrow[ i ].SetActive( bArrow );
				
				bArrow = !bArrow;
			}
		}

		if(m_RtOpenFolder == show)
		{
			if(show)
			{
				m_RtFolderObj.transform.localPosition = new Vector3(m_objRtFolderShow.transform.localPosition.x, m_RtFolderObj.transform.localPosition.y, m_objRtFolderShow.transform.localPosition.z);
			}
			else
			{
				m_RtFolderObj.transform.localPosition = new Vector3(m_objRtFolderHide.transform.localPosition.x, m_RtFolderObj.transform.localPosition.y, m_objRtFolderHide.transform.localPosition.z);
			}
		}
		else 
		{
			TweenPosition tp = m_RtFolderObj.GetComponent<TweenPosition>();
			
			if(tp != null)
			{
				if(show)
				{
					tp.from.x = m_RtFolderObj.transform.localPosition.x;
					tp.to.x = m_objRtFolderShow.transform.localPosition.x;
					tp.tweenFactor = 0.0f;
					tp.enabled = true;
				}
				else
				{
					tp.from.x = m_RtFolderObj.transform.localPosition.x;
					tp.to.x = m_objRtFolderHide.transform.localPosition.x;
					tp.tweenFactor = 0.0f;		
					tp.enabled = true;			
				}
			}
		}
				
		// Sound
		m_RtOpenFolder = show;
		if(show)
		{
			if( NAudioManager.sm_Instance != null && m_OpenSound != null)
				NAudioManager.sm_Instance.Play(m_OpenSound, Vector3.zero, name);

			// Opening the right folder also refreshes the achievement popup so it shows current
			// data.
			if( NAchievePopup.sm_Instance != null)
				NAchievePopup.sm_Instance.UpdateGui();
		}
		else
		{
			if( NAudioManager.sm_Instance != null && m_CloseSound != null)
				NAudioManager.sm_Instance.Play(m_CloseSound, Vector3.zero, name);
		}
	}

	// 덱바꾸기.
	public void OnClick_SelectDeck1()
	{
		// Selecting the already active troop returns early, skipping the refresh and the troop
		// respawn; without a session the refresh and respawn still run.
		if( NSession.sm_Session != null)
		{
			if(NCardTroopInven.sm_Instance.SelectedTroopsNo == NTroopsNo.TroopsNo_1)
				return;

			NCardTroopInven.sm_Instance.SelectedTroopsNo = NTroopsNo.TroopsNo_1;
		}
		
		UpdateSceneLobbyRootGui();
		if( NLobbyManager.sm_Instance != null)
			NLobbyManager.sm_Instance.SpawnMainTroops();
	}

	// 덱바꾸기.
	public void OnClick_SelectDeck2()
	{	
		if( NSession.sm_Session != null)
		{
			if(NCardTroopInven.sm_Instance.SelectedTroopsNo == NTroopsNo.TroopsNo_2)
				return;

			NCardTroopInven.sm_Instance.SelectedTroopsNo = NTroopsNo.TroopsNo_2;	
		}

		UpdateSceneLobbyRootGui();
		if( NLobbyManager.sm_Instance != null)
			NLobbyManager.sm_Instance.SpawnMainTroops();
	}

	// 덱바꾸기.
	public void OnClick_SelectDeck3()
	{
		if( NSession.sm_Session != null)
		{
			if(NCardTroopInven.sm_Instance.SelectedTroopsNo == NTroopsNo.TroopsNo_3)
				return;

			NCardTroopInven.sm_Instance.SelectedTroopsNo = NTroopsNo.TroopsNo_3;	
		}

		UpdateSceneLobbyRootGui();
		if( NLobbyManager.sm_Instance != null)
			NLobbyManager.sm_Instance.SpawnMainTroops();
	}

	/// <summary>
	/// Sets the session action before switching, so the invade screen can act on it when it opens.
	/// </summary>
	public void OnClick_InvadeNotifyOk()
	{
		if( NSession.sm_Session != null)
			NSession.sm_Session.SessionAction = NSessionAction.SessionAction_InvadeLog;

		ChangeToInvade();
	}

	// 퀘스트(모험) 버튼.
	public void OnClick_Battle()
	{
		// Opens the battle menu only when both the lobby manager and the prefab exist.
		if( NLobbyManager.sm_Instance != null && m_BattleMenuDlgPrefab != null)
		{
			NLobbyManager.sm_Instance.PushDialog(m_BattleMenuDlgPrefab);
		}
		
		CloseTgFolder();
	}

	/// <summary>
	/// Expected to be wired to the folder toggle's change event so the slide follows the toggle's
	/// current value.
	/// </summary>
	public void OnToggle_Folder()
	{
		if(m_TgFolder != null)
		{
			FolderIcon(m_TgFolder.value);
		}
	}

	public void OnToggle_RtFolder()
	{
		if(m_TgRtFolder != null)
		{
			RightFolderIcon(m_TgRtFolder.value);
		}
	}

	public void OnClick_AchieveDlg()
	{
		// NAchievementDlgPrefab
		if( NLobbyManager.sm_Instance != null)
		{
			NLobbyManager.sm_Instance.PushDialog( "bundle/gui/achievement/NAchievementDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}
		CloseTgFolder();
	}
		
	public void OnClick_AdvSchoolDlg()
	{
		if( NLobbyManager.sm_Instance != null && NAdventureSchoolDlgGui.sm_Instance == null)
		{
			NLobbyManager.sm_Instance.PushDialog( "bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}
		CloseTgFolder();
	}

	public void OnClick_OpenAttendence()
	{
		if(NLobbyManager.sm_Instance != null && NUserInstance.sm_Instance != null)
		{
			// Attendance entry 0 must exist before the dialog is pushed; without it the click only
			// closes the folders.
			NetAttendenceInfo netAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo(0);
			
			if(netAttendenceInfo != null)
			{
				if(!string.IsNullOrEmpty("bundle/gui/achievement/NAttendanceDlgPrefab.prefab"))
				{
					NLobbyManager.sm_Instance.PushDialog( "bundle/gui/achievement/NAttendanceDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
				}
			}
		}
		
		CloseTgFolder();
	}

	public void OnClick_OpenOption()
	{
		// Opens the options dialog only if no options GUI instance is live.
		if( NLobbyManager.sm_Instance != null && NGameOptionGui.sm_Instance == null)
		{
			if(!string.IsNullOrEmpty("bundle/gui/etc/NGameOptionDlgPreFab.prefab"))
				NLobbyManager.sm_Instance.PushDialog( "bundle/gui/etc/NGameOptionDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}

		CloseTgFolder();
	}

	/// <summary>
	/// Handler for NSession.DidEventDisplay; the grid is repositioned after every visibility change
	/// so remaining buttons close ranks.
	/// </summary>
	public void OnEventDisplay(bool value)
	{
		if(m_EventBtn != null)
		{
			m_EventBtn.SetActive(value);
		}

		if(m_gridTopMenu)
			m_gridTopMenu.Reposition();
	}

	/// <summary>
	/// When the road trial inventory exists its reward flag decides the badge; ShowRaid decides
	/// only when that inventory is absent.
	/// </summary>
	public void OnBattleNew()
	{
		if(m_objBattleNew)
		{
			bool bShow = false;
			if(NUserInstance.sm_Instance)
				bShow = NUserInstance.sm_Instance.ShowRaid;

			if(NRoadTrialInven.sm_Instance)
				bShow = NRoadTrialInven.sm_Instance.NewRewardFlag;

			m_objBattleNew.SetActive(bShow);
		}
	}

	/// <summary>
	/// Unlike the other display handlers, this one repositions only when the survey button exists.
	/// </summary>
	public void OnSurvayEventDisplay(bool value)
	{
		if(m_SurvayEventBtn != null)
		{
			m_SurvayEventBtn.SetActive(value);

			if(m_gridTopMenu)
				m_gridTopMenu.Reposition();
		}
	}

	public void OnNoticeEventDisplay(bool bShow)
	{
		if(m_NoticeEventBtn)
			m_NoticeEventBtn.SetActive(bShow);

		if(m_gridTopMenu != null)
		{
			m_gridTopMenu.Reposition();
		}       
	}
	public void OnAdvSchoolDisplay(bool bShow)
	{
		if(m_BtnSchool)
			m_BtnSchool.SetActive(bShow);

		if(m_gridTopMenu)
			m_gridTopMenu.Reposition();
	}

	/// <summary>
	/// Records one survey step in achievements before sending the player to the survey page in the
	/// browser.
	/// </summary>
	public void OnClick_SurvayEvent()
	{
		if(NAchieveInven.sm_Instance != null)
		{
			NAchieveInven.sm_Instance.UpdateAchieveCondition( NAchieveDetailType.Survey, 0, 1);
		}

		Application.OpenURL("http://goo.gl/7sHhUn");
	}


	// GameCenter
	public void OnClick_GameCenter()
	{
	}

	public void OnClick_GameCenterLeaderboards()
	{
	}

	public void OnClick_GameCenterAchievements()
	{
	}


	// 장비 합성.
	public void OnClick_ComposeChoice()
	{		
		NComposeChoice.OpenComposeChoice();
		
		CloseTgFolder();
	}

	// GooglePlay (AOS)
	public void OnClick_GooglePlay()
	{
		// A player logged in or linked on the Android platform gets the achievements UI; anyone
		// else is sent to sign-in instead.
		if(NPlatformLoginManager.IsLoginAtPlatformCode(PlatformCode.AOS) || NPlatformLoginManager.IsLinkedAtPlatformCode(PlatformCode.AOS))
		{
			if(GooglePlayManager.Instance != null)
				GooglePlayManager.Instance.ShowAchievementsUI();
			
		}
		else 
		{
			NPlatformLoginManager.sm_Instance.SignIn(PlatformCode.AOS, true);
		}
	}

	public void OnClick_OpenAccountSkillDlg()
	{
		// Pushes the account skill dialog only if it is not already open.
		if( NPanelAccountSkillListGui.sm_Instance == null && NManagerBase.sm_BaseInstance != null)
		{
			NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/skill/NAccountSkillDlgPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep );
		}
	}

	/// <summary>
	/// Sets only the toggles that are currently on, so closed folders are not touched.
	/// </summary>
	public void CloseTgFolder()
	{
		if(m_TgFolder != null)
		{
			if(m_TgFolder.value)
				m_TgFolder.value = false;
		}
		if(m_TgRtFolder != null)
		{
			if(m_TgRtFolder.value)
				m_TgRtFolder.value = false;
		}
	}


	// Package
	public enum PackageType
	{
		/// <summary>
		/// Records which daily package detail was last clicked; None is the state before any click.
		/// </summary>
		None,
		Ruby,
		Gold,
		SevenDay,
		Max
	}

	/// <summary>
	/// Written by the package click handlers and read by OnClick_PackageDetail to choose the shop
	/// tab.
	/// </summary>
	PackageType m_CurPackageType = PackageType.None;

	/// <summary>
	/// Re-laid out after package buttons change so the visible ones stay packed.
	/// </summary>
	public UIGrid m_gridPackage;
	public GameObject m_BtnPackageRuby = null;
	public GameObject m_BtnPackageGold = null;

	public GameObject m_PosRubyDetail = null;
	public GameObject m_PosGoldDetail = null;
	/// <summary>
	/// One detail widget shared by the ruby and gold buttons; each click moves it under that
	/// button's anchor and centres it there.
	/// </summary>
	public GameObject m_WgtPackageDetail = null;

	public GameObject m_BtnPackage7Day = null;
	public UILabel m_TxPackageRemainTime = null;

	public GameObject m_objEventBurningAdvanture = null;
	public GameObject m_ObjPackageFx = null;

	// 루비.	
	public void OnClick_PackageRuby()
	{		
		// The detail panel appears only when the widget, button, anchor, product data, attendance
		// entry and text label all exist; the package type is recorded in any case.
		if(m_WgtPackageDetail != null && m_BtnPackageRuby != null && m_PosRubyDetail != null)
		{
			NProductData productData = NDataManager.sm_Instance.FindProductData(80111);
			if(productData != null)
			{	
				NetAttendenceInfo netAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)productData.m_Attendence);
				if(netAttendenceInfo != null)
				{
					if(m_TxPackageRemainTime != null)
					{
						int nRemainTime = 0;
						
						// Remaining days count today only if today's reward is not yet taken; with
						// a maximum of 7 and day 5 this gives 2 when rewarded and 3 when not.
						if(netAttendenceInfo.TodayRewarded)
						{
							nRemainTime = NConstants.sm_Instance.GetAttendenceDayMax() - netAttendenceInfo.Day;
						}
						else
						{
							nRemainTime = NConstants.sm_Instance.GetAttendenceDayMax() - netAttendenceInfo.Day + 1;
						}
						
						// Below the maximum shows days left, at the maximum shows complete or one
						// day left, above it shows the period as ended.
						if(netAttendenceInfo.Day < NConstants.sm_Instance.GetAttendenceDayMax())
						{
							m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Ruby") + "\n" + string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), nRemainTime);
						}
						else if(netAttendenceInfo.Day == NConstants.sm_Instance.GetAttendenceDayMax())
						{
							if(netAttendenceInfo.TodayRewarded)
							{
								m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Ruby") + "\n" + NUtil.Localize("FormatShopDaily_PeriodComplete");
							}
							else
							{
								m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Ruby") + "\n" + string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), nRemainTime);	
							}
						}
						else
						{
							m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Ruby") + "\n" + NUtil.Localize("FormatShopDaily_PeriodEnd");
						}
					
						m_WgtPackageDetail.SetActive(true);
						// Re-parenting before zeroing the local position places the panel exactly
						// on the anchor.
						m_WgtPackageDetail.transform.parent = m_PosRubyDetail.transform;
						m_WgtPackageDetail.transform.localPosition = Vector3.zero;
					}
				}
			}
		}

		m_CurPackageType = PackageType.Ruby;
	}
	
	// 골드.
	public void OnClick_PackageGold()
	{
		// Same as the ruby handler but for the gold product and anchor.
		if(m_WgtPackageDetail != null && m_BtnPackageGold != null && m_PosGoldDetail != null)
		{
			NProductData productData = NDataManager.sm_Instance.FindProductData(80121);
			if(productData != null)
			{
				NetAttendenceInfo netAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo((uint)productData.m_Attendence);
				if(netAttendenceInfo != null)
				{
					if(m_TxPackageRemainTime != null)
					{
						int nRemainTime = 0;
						
						if(netAttendenceInfo.TodayRewarded)
						{
							nRemainTime = NConstants.sm_Instance.GetAttendenceDayMax() - netAttendenceInfo.Day;
						}
						else
						{
							nRemainTime = NConstants.sm_Instance.GetAttendenceDayMax() - netAttendenceInfo.Day + 1;
						}
						
						if(netAttendenceInfo.Day < NConstants.sm_Instance.GetAttendenceDayMax())
						{
							m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Gold") + "\n" + string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), nRemainTime);
						}
						else if(netAttendenceInfo.Day == NConstants.sm_Instance.GetAttendenceDayMax())
						{
							if(netAttendenceInfo.TodayRewarded)
							{
								m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Gold") + "\n" + NUtil.Localize("FormatShopDaily_PeriodComplete");
							}
							else
							{
								m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Gold") + "\n" + string.Format(NUtil.Localize("FormatShopDaily_PeriodTime"), nRemainTime);	
							}
						}
						else
						{
							m_TxPackageRemainTime.text = NUtil.Localize("Product_NS_Shop_Daily_Gold") + "\n" + NUtil.Localize("FormatShopDaily_PeriodEnd");
						}
					
						m_WgtPackageDetail.SetActive(true);
						m_WgtPackageDetail.transform.parent = m_PosGoldDetail.transform;
						m_WgtPackageDetail.transform.localPosition = Vector3.zero;
					}
				}
			}
		}

		m_CurPackageType = PackageType.Gold;
	}
	
	// 7일 이벤트 보기.	
	public void OnClick_Package7Day()
	{
		// The 7-day package uses its own dialog, so the shared detail panel is hidden first.
		if(m_WgtPackageDetail != null)
			m_WgtPackageDetail.SetActive(false);

		m_CurPackageType = PackageType.SevenDay;

		if(NManagerBase.sm_BaseInstance != null)
			NManagerBase.sm_BaseInstance.PushDialog( "bundle/gui/shopPackage/NPackage7DayDlg.prefab", GameLoad.CachingType.Mortality_LoadStep );
	}
	
	// 상세보기.
	public void OnClick_PackageDetail()
	{
		// Ruby and gold preselect their product id as the shop tab; any other type leaves the last
		// tab as it was before loading the package shop stage.
		if(NSession.sm_Session != null && NManagerBase.sm_BaseInstance != null)
		{
			if(m_CurPackageType == PackageType.Ruby)
				NShopPackageInven.sm_Instance.LastTabIndex = 80111;
			else if(m_CurPackageType == PackageType.Gold)
				NShopPackageInven.sm_Instance.LastTabIndex = 80121;

			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ShopPackage;
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
	}

	/// <summary>
	/// Hides the package detail panel when the camera drag area is used, going through the static
	/// instance.
	/// </summary>
	public void OnClick_CamDragGui()
	{
		if(sm_Instance != null)
		{
			if(sm_Instance.m_WgtPackageDetail != null)
			{	
				if(sm_Instance.m_WgtPackageDetail.activeSelf)
					sm_Instance.m_WgtPackageDetail.SetActive(false);
			}
		}   
	}


}
