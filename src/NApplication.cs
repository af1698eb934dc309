using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NApplication : MonoBehaviour {
	public static NApplication sm_Instance = null;
	public static Vector2	PhoneScreen = Vector2.zero;

	public GameObject m_AppQuitdlg = null;

	public static string m_Cookie = string.Empty;
	
	private static IntPtr _XignCodeInst = IntPtr.Zero;
	private bool _isDirty;
	private bool isPaused;
	
	#region Instance

	public static IntPtr XignCodeInst
	{	
		get
		{
			IntPtr rawClass = AndroidJNI.FindClass("com/wellbia/xigncode/XigncodeClient");
			if(rawClass == IntPtr.Zero){
				Debug.Log("IntPtr rawClass = AndroidJNI.FindClass(\"com/wellbia/xigncode/XigncodeClient\"");
				return IntPtr.Zero;
			}
			IntPtr XigncodeClientmethod = AndroidJNI.GetStaticMethodID(rawClass, "getInstance", "()Lcom/wellbia/xigncode/XigncodeClient;");
			if(XigncodeClientmethod == IntPtr.Zero){
				Debug.Log("IntPtr XigncodeClientmethod = AndroidJNI.GetStaticMethodID(rawClass, \"getInstance\"");
				return IntPtr.Zero;
			}
			
			object[] voidArgs = new object[0];
			jvalue[] args = AndroidJNIHelper.CreateJNIArgArray(voidArgs);
			
			_XignCodeInst = AndroidJNI.CallStaticObjectMethod(rawClass, XigncodeClientmethod, args);
			if(_XignCodeInst == IntPtr.Zero){
				Debug.Log("_XignCodeInst = AndroidJNI.CallStaticObjectMethod(rawClass, XigncodeClientmethod, voidArgs);");
				return IntPtr.Zero;
			}
			IntPtr Class = AndroidJNI.GetObjectClass(_XignCodeInst);
			if(Class == IntPtr.Zero){
				Debug.Log("IntPtr Class = AndroidJNI.GetObjectClass(_XignCodeInst);");
				return IntPtr.Zero;
			}
			return _XignCodeInst;
		}
	}

	public bool IsDirty { get { return _isDirty; } }
	private System.DateTime LastUpdateTime { get; set; }
	private System.DateTime NextUpdateTime { get; set; }
	#endregion
	public void Awake()
	{
	}

	void Start()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		#if !UNITY_IPHONE
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		#endif
		sm_Instance = this;
	}

	void OnEnable() 
	{
		NUDWSystemManager.DidOnUDWReady += OnUDWReady;
	}

	void OnDisable() 
	{
		NUDWSystemManager.DidOnUDWReady -= OnUDWReady;
	}

	protected void OnDestroy()
	{
		sm_Instance = null;
	}

	void Update() 
	{
		if (NSession.sm_Session != null)
		{
			if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_None ||
			    NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Logo) {
				return;
			}
		}

		if (Input.GetKeyDown(KeyCode.Escape) == true) {
			if (NMessageBoxAppQuit.sm_Instance == null) {
				QuestionAppQuit();
			} else {
				NMessageBoxAppQuit.sm_Instance.OnClick_Close();
			}
		}

		if (_isDirty == false || isPaused == true) {
			return;
		}
		
		var now = System.DateTime.Now;
		if (NextUpdateTime <= now) {
			SendRequestSeed();
		}
	}

	public static void AppQuit()
	{
		IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
		Application.Quit();
	}

	public void ApplicationQuit ()
	{
		AppQuit();
	}

	public void QuestionAppQuit()
	{
		if (AssetLoader.CurrentStep != GameLoad.LoadAndDownloadStep.None) 
			return;

		if (NOkMessageBox.sm_OkMessageBox != null) 
		{
			NOkMessageBox okMessageBox = NOkMessageBox.sm_OkMessageBox.GetComponent<NOkMessageBox>();
			if (okMessageBox != null) {
				okMessageBox.OnClick_Close();
			}
			return;
		}

		if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying() == true)
		{
			if (NTutoRewardDlg.sm_Instance != null) //보상창
			{
				NTutoRewardDlg.sm_Instance.OnClick_Ok();
			}
			else if(NPanelSkipTutorialDlg.sm_Instance != null) //튜토스킵창
			{
				NPanelSkipTutorialDlg.sm_Instance.OnClick_TutoGo();
			}
			else if(NTutorialManagerGui.sm_Instance.TutoIndex == 45 && NTutorialManagerGui.sm_Instance.TutoStepGui.TutoElementIndex == 9)
			{	//집결 튜토리얼 중에는
				NTutorialManagerGui.sm_Instance.OnClick_PreTutoElement();
			}
			else if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.GetLastTutorialIndex() < 40 && NUserInstance.sm_Instance.GetLastTutorialIndex() >=10)
			{
				if(NPanelSkipTutorialDlg.sm_Instance == null)
				{
					NTutorialManagerGui.sm_Instance.OnClick_SkipTutorial();
				}
				else
				{
					if(NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Game)
					{
						NManagerBase.sm_BaseInstance.PopDialog();
					}
				}
				
			}

			return;
		}

		if (NSceneCutSceneRootGui.sm_Instance != null)
		{
			if(NMessageBoxYesNo.sm_Instance != null)
			{
				NMessageBoxYesNo.sm_Instance.OnClick_No();
			}
			else
			{
				if(string.IsNullOrEmpty(NUserInstance.sm_Instance.BaseInfo.nick_name))
				{
					NSceneCutSceneRootGui.sm_Instance.OnClick_SkipResist();
				}
				else
				{
					NSceneCutSceneRootGui.sm_Instance.OnClick_EndCut();
				}
			}
			return;
		}

		PushOption();
		if (m_AppQuitdlg != null && m_AppQuitdlg.gameObject != null) 
		{
			GameObject.Destroy(m_AppQuitdlg.gameObject);
			m_AppQuitdlg = null;
		}

		if (NSession.sm_Session != null) 
		{
			if (NManagerBase.sm_BaseInstance != null)
			{
				bool _checkDialog = false;
				bool _isEndCut = true;
				switch (NSession.sm_Session.CurrentStage)
				{
					case NSceneStage.SceneStage_Item:
						if (NpanelAwakenItemGui.sm_Instance != null && NpanelAwakenItemGui.sm_Instance.IsPresentCut() == true) //연출 스킵
						{
							_checkDialog = true;
						}
						break;

					case NSceneStage.SceneStage_ItemEnhance:
						if (NSceneItemEnhanceRootGui.sm_Instance != null && NSceneItemEnhanceRootGui.sm_Instance.IsPresentCut() == true)//연출 스킵
						{
							_checkDialog = true;
						}
						break;

					case NSceneStage.SceneStage_ItemMake:
						if (NSceneItemMakeRootGuiV3.sm_Instance != null && NSceneItemMakeRootGuiV3.sm_Instance.IsPresentCut() == true)//연출 스킵
						{
							_checkDialog = true;
						}
						break;

					case NSceneStage.SceneStage_Game:
						if(NChatWindowGui.sm_Instance != null) //채팅창 확대된 상태면 축소
						{
							if(!NManagerBase.sm_BaseInstance.PopDialog())
							{
								NChatWindowGui.sm_Instance.OnClick_Close();
							}
							return;
						}
						else if (NGameManager.sm_GameManager != null && (int)NGameManager.sm_GameManager.m_GameState >= (int)NGameState.NGameState_GameOverWait) //게임끝났으면 뒤로가기 버튼 무효화
						{
							_isEndCut = false;
						}
						break;
				}

				//뒤로가기버튼의 경우 팝업닫기
				if (_checkDialog)
				{
					return;
				}
				else if(_isEndCut && NManagerBase.sm_BaseInstance.PopDialog())
				{
					return;
				}
			}

			switch (NSession.sm_Session.CurrentStage) 
			{
			case NSceneStage.SceneStage_None:
			case NSceneStage.SceneStage_Logo:
				break;
			case NSceneStage.SceneStage_Title:
				m_AppQuitdlg = NMessageBoxAppQuit.OpenMessagAppQuit(NUtil.Localize("Message_System_EndGame")).gameObject;
				break;
			case NSceneStage.SceneStage_Lobby:
				if (NSceneLobbyRootGui.sm_Instance) 
				{
					NSceneLobbyRootGui.sm_Instance.CloseTgFolder();
				}
				m_AppQuitdlg = NMessageBoxAppQuit.OpenMessagAppQuit(NUtil.Localize("Message_System_EndGame")).gameObject;
				break;
			case NSceneStage.SceneStage_LobbyInvade:
				if (NLobbyManager.sm_Instance) 
				{
					NLobbyManager.sm_Instance.InitLobby();
				}
				break;
			case NSceneStage.SceneStage_LobbyVisit:
				if (NLobbyManager.sm_Instance) 
				{
					NLobbyManager.sm_Instance.ChangePreStage();
				}
				break;
			case NSceneStage.SceneStage_LobbyLoading:
				break;
			case NSceneStage.SceneStage_Hero:
				if (NPopupNoTouchBox.sm_Instance)
				{
					return;
				}

                if (NHeroManager.sm_Instance) 
				{
					NHeroManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_Detail:
				if (NDetailManager.sm_Instance) 
				{
					NDetailManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_HeroItem:
				if (NHeroItemManager.sm_Instance) 
				{
					NHeroItemManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_Enhance:
				if (NEnhanceManager.sm_Instance) 
				{
					NEnhanceManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_EnhancePresent:
				break;
			case NSceneStage.SceneStage_RandLevel:
				break;
			case NSceneStage.SceneStage_RandLevelPresent:
				break;
			case NSceneStage.SceneStage_Compose:
				if (NHeroComposeManager.sm_Instance) 
				{
					NHeroComposeManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_SpecialCompose:
				if (NHeroSpecialComposeManager.sm_Instance) 
				{
					NHeroSpecialComposeManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_ComposeDirection:
				break;
			case NSceneStage.SceneStage_StructCastle:
				break;
			case NSceneStage.SceneStage_Item:
				if (NItemManager.sm_Instance) 
				{
					NItemManager.sm_Instance.ChangeToLobby();
				}
				break;
			case NSceneStage.SceneStage_ItemTrade:
				if (NItemTradeManager.sm_Instance) 
				{
					NItemTradeManager.sm_Instance.ChangePreStage();
				}
				break;
			case NSceneStage.SceneStage_Rune:
				if (NRuneManager.sm_Instance) 
				{
					NRuneManager.sm_Instance.ChangeToLobby();
				}
				break;
			case NSceneStage.SceneStage_ItemCombine:
				if (NItemCombineManager.sm_Instance) 
				{
					NItemCombineManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_ItemCombinePresent:
				break;
			case NSceneStage.SceneStage_ItemMake:
				if (NItemMakeManager.sm_Instance) 
				{
					NItemMakeManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_ItemEnhance:
				if (NItemEnhanceManager.sm_Instance) 
				{
					NItemEnhanceManager.sm_Instance.ChangePreStage();
				}
				break;
			case NSceneStage.SceneStage_ItemEnhancePresent:
				break;
			case NSceneStage.SceneStage_Guild:
				if (NGuildManager.sm_Instance) 
				{
					NGuildManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_GuildBuildPresent:
				break;
			case NSceneStage.SceneStage_Friend:
				if (NFriendManager.sm_Instance) 
				{
					NFriendManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_Achieve:
				break;
			case NSceneStage.SceneStage_Books:
				if (NGameBooksManager.sm_Instance) 
				{
					NGameBooksManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_BooksDetail:
				if (NBookCharDetailManager.sm_Instance) 
				{
					NBookCharDetailManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_Promote:
				if(NScenePromoteRootGui.sm_Instance) 
				{
					NScenePromoteRootGui.sm_Instance.OnClick_PreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_PromotePresent:
				if(NPromotePresentManager.sm_Instance) 
				{
					NPromotePresentManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_Transcend:
				if (NSceneTranscendRootGui.sm_Instance) 
				{
					NSceneTranscendRootGui.sm_Instance.OnClick_Back();
				}
				break;
			case NSceneStage.SceneStage_TranscendPresent:
				if (NSceneTranscendPresentRootGui.sm_Instance) 
				{
					NSceneTranscendPresentRootGui.sm_Instance.OnClick_ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_PromoteDetail:
				if (NSceneEvolutionDetailManager.sm_Instance != null)
				{
					NSceneEvolutionDetailManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_Shop:
				if (NShopManager.sm_Instance) 
				{
					NShopManager.sm_Instance.ChangePreStage();
				}
				break;
			case NSceneStage.SceneStage_SummonShop:
				if (NSummonShopManager.sm_Instance) 
				{
					NSummonShopManager.sm_Instance.ChangePreStage();
				}
				break;
			case NSceneStage.SceneStage_Aventure:
				if (NAdventureManager.sm_Instance) 
				{
					NAdventureManager.sm_Instance.ChangeToLobby();
				}
				break;
			case NSceneStage.SceneStage_AventureLoading:
				break;
			case NSceneStage.SceneStage_Game:
				if (NSceneCutSceneRootGui.sm_Instance) 
				{
					NSceneCutSceneRootGui.sm_Instance.OnClick_EndCut();
				}
				else if(NGameRewardDirectGui.sm_Instance)	// 게임보상 연출의 일단계 연출
				{ 
					NGameRewardDirectGui.sm_Instance.OnNextSignal();
				}
				else if(NPanelRewardGui.sm_Instance)	// 보상창 일단계 연출
				{
					NPanelRewardGui.sm_Instance.OnClick_RewardNext();
				}
				else if (NSceneGameRootGui.sm_Instance)
				{
					NSceneGameRootGui.sm_Instance.OnClick_GamePause();
				}
				break;
			case NSceneStage.SceneStage_GameLoading:
				break;
			case NSceneStage.SceneStage_GameResult:
				break;
			case NSceneStage.SceneStage_Invade:
				if (NInvadeManager.sm_Instance) 
				{
					NInvadeManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			case NSceneStage.SceneStage_Multi:
				break;
			case NSceneStage.SceneStage_Lottery:
			case NSceneStage.SceneStage_LotteryCard_10:
			case NSceneStage.SceneStage_LotteryItem_10:
				if(NLotteryManager.sm_Instance != null) 
				{
					if(NLotteryManager.sm_Instance.IsPresentCut() == true) 
					{
						if (NSceneLotteryRootGui.sm_Instance != null) 
						{
							NSceneLotteryRootGui.sm_Instance.OnClick_Skip();
						}
						if (NSceneLottery10RootGui.sm_Instance != null) 
						{
							NSceneLottery10RootGui.sm_Instance.OnClick_Skip();
						}
					}
					else 
					{
						NLotteryManager.sm_Instance.ChangeToPreSceneStage();
					}
				}
				break;
			case NSceneStage.SceneStage_CutScene:
				break;
			case NSceneStage.SceneStage_CutSceneLoading:
				break;
			case NSceneStage.SceneStage_Regist:
				break;
			case NSceneStage.SceneStage_GameView:
				if (NSceneGameRootGui.sm_Instance)
				{
					NSceneGameRootGui.sm_Instance.OnClick_GamePause();
				}
				break;
			case NSceneStage.SceneStage_InfiniteSelect:
				if (NInfiniteSelectManager.sm_Instance)
				{
					NInfiniteSelectManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;	
			case NSceneStage.SceneStage_Challenge:
				if (NChallengeManager.sm_Instance)
				{
					NChallengeManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_ChallengeDeck:
				if (NHeroManager.sm_Instance)
				{
					NHeroManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_Daily:
				if (NDailyDungeonManager.sm_Instance)
				{
					NDailyDungeonManager.sm_Instance.ChangeToLobby();
				}
				break;
			case NSceneStage.SceneStage_Raid:
				if (NRaidManager.sm_Instance)
				{
					NRaidManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_RaidDeck:
				if (NHeroManager.sm_Instance)
				{
					NHeroManager.sm_Instance.ChangeToPreStage();
				}
				break;

			case NSceneStage.SceneStage_VisitHero:
				if (NVisitHeroManager.sm_Instance)
				{
					NVisitHeroManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_ItemBook:
				if (NItemBookManager.sm_Instance)
				{
					NItemBookManager.sm_Instance.ChangeToPreStage();
				}
				break;
			case NSceneStage.SceneStage_DevilCrystal:
				if (NDevilCrystalManager.sm_Instance)
				{
					NDevilCrystalManager.sm_Instance.ChangeToPrep();
				}
				break;
			
			case NSceneStage.SceneStage_RoadTrial:
				if (NRoadTrialManager.sm_Instance)
				{
					NRoadTrialManager.sm_Instance.ChangeToPreStage();
				}
				break;
			

			case NSceneStage.SceneStage_SkillEnhance:
				if (NSkillEnhanceManager.sm_Instance)
				{
					NSkillEnhanceManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			
			case NSceneStage.SceneStage_Survival:
				if (NSurvivalManager.sm_Instance)
				{
					NSurvivalManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			
			case NSceneStage.SceneStage_SurvivalDeck:
				if (NHeroManager.sm_Instance)
				{
					NHeroManager.sm_Instance.ChangeToPreStage();
				}
				break;
			
			case NSceneStage.SceneStage_RoadTrialDeck:
				if (NHeroManager.sm_Instance)
				{
					NHeroManager.sm_Instance.ChangeToPreStage();
				}
				break;
			
			case NSceneStage.SceneStage_Story:
				if (NStoryManager.sm_Instance)
				{
					NStoryManager.sm_Instance.ChangePreStage();
				}
				break;
			
			case NSceneStage.SceneStage_ShopPackage:
				if (NShopPackageManager.sm_Instance)
				{
					NShopPackageManager.sm_Instance.ChangePreStage();
				}
				break;
			
			case NSceneStage.SceneStage_SpecialBooks:
				if (NSpecialBooksManager.sm_Instance)
				{
					NSpecialBooksManager.sm_Instance.ChangeToPreSceneStage();
				}
				break;
			}

		}
	}
	#region UDW

	public static string OSVersion()
	{
		Debug.Log(SystemInfo.operatingSystem);
		string[] strSystemInfo = SystemInfo.operatingSystem.Split('/');
		Debug.Log(strSystemInfo[0]);
		strSystemInfo[0] = strSystemInfo[0].Replace("Android OS ", string.Empty);
		Debug.Log(strSystemInfo[0]);
		return strSystemInfo[0].Trim();
	}

	public static int GetSDKInt ()
	{
		const string JavaVersionClass = "android.os.Build$VERSION";
		int sdkInt;

		using (AndroidJavaClass version = new AndroidJavaClass(JavaVersionClass)) 
		{
			sdkInt = version.GetStatic<int>("SDK_INT");
		}

		return sdkInt;
	}

	public static string GetISOCountryCodeString()
	{
		const string JavaClassPlayer = "com.unity3d.player.UnityPlayer";
		const string JavaClassContext = "android.content.Context";
		
		string deviceCountryCode = string.Empty;

		bool isFailedPermission = false;
		
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass(JavaClassPlayer))
		{
			using(AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				if (NPermissionInterface.checkSelfPermission("android.permission.READ_PHONE_STATE") == NNativeAndroidPermissionStatus.PERMISSION_GRANTED)
				{
					AndroidJavaClass contextJavaClass = new AndroidJavaClass(JavaClassContext);
					string serviceString = contextJavaClass.GetStatic<string>("TELEPHONY_SERVICE");
					AndroidJavaObject telephonyManager = activity.Call<AndroidJavaObject>("getSystemService", serviceString);
					try
					{
						deviceCountryCode = telephonyManager.Call<string>("getNetworkCountryIso");
						Debug.Log("getNetworkCountryIso=" + deviceCountryCode);
					}
					catch(System.Exception)
					{
						isFailedPermission = true;
					}
				}

				if(isFailedPermission || string.IsNullOrEmpty(deviceCountryCode) == true)
				{
					object[] voidArgs = new object[0];
					jvalue[] args = AndroidJNIHelper.CreateJNIArgArray(voidArgs);
					
					IntPtr method_getResources = AndroidJNI.GetMethodID(activity.GetRawClass(), "getResources", "()Landroid/content/res/Resources;");
					if(method_getResources == IntPtr.Zero)
						return string.Empty;
					
					IntPtr res = AndroidJNI.CallObjectMethod(activity.GetRawObject(), method_getResources, args);
					
					if(res == IntPtr.Zero)
						return string.Empty;
					
					IntPtr method_getConfiguration = AndroidJNI.GetMethodID(AndroidJNI.GetObjectClass(res), "getConfiguration", "()Landroid/content/res/Configuration;");
					if(method_getConfiguration == IntPtr.Zero)
						return string.Empty;
					
					IntPtr conf = AndroidJNI.CallObjectMethod(res, method_getConfiguration, args);
					if(conf == IntPtr.Zero)
						return string.Empty;
					
					IntPtr field_Configuration = AndroidJNI.GetFieldID(AndroidJNI.GetObjectClass(conf), "locale", "Ljava/util/Locale;");
					if(field_Configuration == IntPtr.Zero)
						return string.Empty;
					
					IntPtr locale = AndroidJNI.GetObjectField(conf, field_Configuration);
					if(locale == IntPtr.Zero)
						return string.Empty;
					
					IntPtr method_getCountry = AndroidJNI.GetMethodID(AndroidJNI.GetObjectClass(locale), "getCountry", "()Ljava/lang/String;");
					
					if(method_getCountry == IntPtr.Zero)
						return string.Empty;
					
					deviceCountryCode = AndroidJNI.CallStringMethod(locale, method_getCountry, args);
					
					Debug.Log("getCountry=" + deviceCountryCode);
				}

			}
		}
		
		return deviceCountryCode.ToLower();
	}

	public static CountryCode GetCountryCode()
	{
		string countryCode = string.Empty;

		if(Application.platform != RuntimePlatform.Android)
		{ // SystemLanguage 통해 가져옴
			countryCode = ToCountryCode(Application.systemLanguage);
			countryCode = countryCode.ToLower();
			Debug.Log("countryCode = "+countryCode);
		}
		else
		{ // GetISOCountryCodeString 통해 가져옴
			string[] countryCodes = GetISOCountryCodeString().Split('-');
			if(countryCodes.Length > 0)
			{
				countryCode = countryCodes[0];
			}
		}

		switch(countryCode) 
		{
			case "kr":
				return CountryCode.KR;
			case "us":
				return CountryCode.US;
			case "cn":
				return CountryCode.CN;
			case "jp":
				return CountryCode.JP;
			case "hk":
				return CountryCode.HK;
			case "au":
				return CountryCode.AU;
			case "tw":
				return CountryCode.TW;
			default:
				break;
		}

		return CountryCode.ZZ;
	}

	static readonly Dictionary<SystemLanguage, string> COUTRY_CODES = new Dictionary<SystemLanguage, string>()
	{
		{SystemLanguage.Afrikaans, "AF"}
		,{SystemLanguage.Arabic, "SA"}
		,{SystemLanguage.Basque, "US"}
		,{SystemLanguage.Belarusian, "BY"}
		,{SystemLanguage.Bulgarian, "BG"}
		,{SystemLanguage.Catalan, "ES"}
		,{SystemLanguage.Chinese, "CN"}
		,{SystemLanguage.Czech, "CS"}
		,{SystemLanguage.Danish, "DK"}
		,{SystemLanguage.Dutch, "BE"}
		,{SystemLanguage.English, "US"}
		,{SystemLanguage.Estonian, "EE"}
		,{SystemLanguage.Faroese, "FU"}
		,{SystemLanguage.Finnish, "FI"}
		,{SystemLanguage.French, "FR"}
		,{SystemLanguage.German, "DE"}
		,{SystemLanguage.Greek, "JR"}
		,{SystemLanguage.Hebrew, "IL"}
		,{SystemLanguage.Hungarian, "HU"}
		,{SystemLanguage.Icelandic, "IS"}
		,{SystemLanguage.Indonesian, "ID"}
		,{SystemLanguage.Italian, "IT"}
		,{SystemLanguage.Japanese, "JP"}
		,{SystemLanguage.Korean, "KR"}
		,{SystemLanguage.Latvian, "LV"}
		,{SystemLanguage.Lithuanian, "LT"}
		,{SystemLanguage.Norwegian, "NO"}
		,{SystemLanguage.Polish, "PL"}
		,{SystemLanguage.Portuguese, "PT"}
		,{SystemLanguage.Romanian, "RO"}
		,{SystemLanguage.Russian, "RU"}
		,{SystemLanguage.SerboCroatian, "SP"}
		,{SystemLanguage.Slovak, "SK"}
		,{SystemLanguage.Slovenian, "SI"}
		,{SystemLanguage.Spanish, "ES"}
		,{SystemLanguage.Swedish, "SE"}
		,{SystemLanguage.Thai, "TH"}
		,{SystemLanguage.Turkish, "TR"}
		,{SystemLanguage.Ukrainian, "UA"}
		,{SystemLanguage.Vietnamese, "VN"}
		,{SystemLanguage.ChineseSimplified, "CN"}
		,{SystemLanguage.ChineseTraditional, "CN"}
		,{SystemLanguage.Unknown, "US"}
	};

	public static string ToCountryCode(SystemLanguage language)
	{
		string countryCode = string.Empty;

		if(COUTRY_CODES.TryGetValue(language, out countryCode) == true)
		{
			return countryCode;
		}

		return COUTRY_CODES[SystemLanguage.Unknown];
	}

	public static LanguageCode GetLanguageCode()
	{
		switch(Application.systemLanguage) 
		{
			case SystemLanguage.Korean:
				return LanguageCode.ko;
			case SystemLanguage.English:
				return LanguageCode.en;
			case SystemLanguage.Vietnamese:
				return LanguageCode.vi;
			case SystemLanguage.Indonesian:
				return LanguageCode.id;
			case SystemLanguage.ChineseSimplified:
				return LanguageCode.zh_cn;
			case SystemLanguage.ChineseTraditional:
				return LanguageCode.zh_tw;
			case SystemLanguage.Japanese:
				return LanguageCode.ja;
			case SystemLanguage.French:
				return LanguageCode.fr;
			case SystemLanguage.German:
				return LanguageCode.de;
			case SystemLanguage.Italian:
				return LanguageCode.it;
			case SystemLanguage.Portuguese:
				return LanguageCode.pt;
			case SystemLanguage.Turkish:
				return LanguageCode.tr;
			case SystemLanguage.Spanish:
				return LanguageCode.es;
			case SystemLanguage.Thai:
				return LanguageCode.th;
			default:
				break;
		}
		return LanguageCode.en;
	}

	public static MarketType GetMarketType()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer ? MarketType.AppStore : NConstants.sm_Instance.UDW_market;
	}

	public static int GetZone()
	{
		return 1;
	}

	public static OSCode GetOScode()
	{
		switch (Application.platform) 
		{
		case RuntimePlatform.Android:
			return OSCode.Android;
		case RuntimePlatform.IPhonePlayer:
			return OSCode.iOs;
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
			return OSCode.Windows;
		}
		return OSCode.Etc;
	}

	public static string XignCodeGetCookie()
	{
		string strReturn = string.Empty;

		IntPtr inst = XignCodeInst;
		Debug.Log("IntPtr inst = XignCodeInst;");
		if (inst == IntPtr.Zero) {
			return string.Empty;
		}
		
		IntPtr rawClass = AndroidJNI.GetObjectClass(inst);
		if(rawClass == IntPtr.Zero)
		{
			     Debug.LogError("Cannot get rawClass object!");
			
			     return string.Empty;
		}
		
		IntPtr securitycallback = AndroidJNI.GetMethodID(rawClass, "getCookie", "()Ljava/lang/String;" );
		if(securitycallback == IntPtr.Zero)
		{
			     Debug.LogError("Cannot get method for getCookie");
			
			     return string.Empty;
		}
		
		object[] voidArgs = new object[0];
		jvalue[] args = AndroidJNIHelper.CreateJNIArgArray(voidArgs);
		
		strReturn = AndroidJNI.CallStringMethod(XignCodeInst, securitycallback, args); 
		Debug.Log("XignCodeGetCookie received");
		return strReturn;
	}

	public static string XignCodeGetCookie2(string seed)
	{
		string strReturn = string.Empty;

		IntPtr inst = XignCodeInst;
		if (inst == IntPtr.Zero) {
			return string.Empty;
		}
		
		IntPtr rawClass = AndroidJNI.GetObjectClass(inst);
		if(rawClass == IntPtr.Zero)
		{
			Debug.LogError("Cannot get rawClass object!");			
			return string.Empty;
		}
		
		IntPtr securitycallback = AndroidJNI.GetMethodID(rawClass, "getCookie2", "(Ljava/lang/String;)Ljava/lang/String;");
		if(securitycallback == IntPtr.Zero)
		{
			     Debug.LogError("Cannot get method for getCookie2");
			
			     return string.Empty;
		}
		
		object[] voidArgs = new object[1];
		jvalue[] args = AndroidJNIHelper.CreateJNIArgArray(voidArgs);

		args[0].l = AndroidJNI.NewStringUTF(seed);
		
		strReturn = AndroidJNI.CallStringMethod(inst, securitycallback, args); 
		Debug.Log("XignCodeGetCookie2 received");
		return strReturn;
	}

	public bool CheckSeedTime()
	{
		var nextTime = LastUpdateTime.AddSeconds(3000);
		if (_isDirty == true && nextTime <= System.DateTime.Now) {
			SendRequestSeed();
			return false;
		}
		return true;
	}

	public void SendRequestSeed()
	{
		StartCoroutine(Process_RequestSeed());
	}

	IEnumerator Process_RequestSeed()
	{
		// 서버가 UDW_RECV 일때는 쿠키 해지를 안하므로 요청하지 않는다.
		if(NSession.sm_Session != null)
		{
			if(NSession.sm_Session.SelectGameServer.Equals(NSession.ServerList.UDW_RECV.ToString()))
			{
				yield break;
			}
		}

		WebPacket.RequestSeed sender = new WebPacket.RequestSeed();
		sender.IsScreenCover = false;
		sender.Send(() => {
			Debug.Log("Process_RequestSeed=" + sender.RecvPacket.seed);
			m_Cookie = XignCodeGetCookie2(sender.RecvPacket.seed);
			var now = System.DateTime.Now;
			LastUpdateTime = now;
			NextUpdateTime = LastUpdateTime.AddSeconds(3000);
			_isDirty = true;
		}, () => {
			var now = System.DateTime.Now;
			LastUpdateTime = now;
			NextUpdateTime = LastUpdateTime.AddSeconds(5);
			_isDirty = true;
		});
		yield return null;
	}

	public bool CheckPushRecvCode(double sec)
	{//푸시 허용 여부 리턴
		System.DateTime Scheduletime = System.DateTime.Now;
		bool blnPushSetting = false;
		bool blnTimeSetting = false;

		Scheduletime = System.DateTime.Now.AddSeconds(sec);
		Debug.Log("Scheduletime.Hour=" + Scheduletime.Hour.ToString());

		//설정이 전부 해제 되어있으면 전송하지 않는다.
		if (NConfigManager.pushDay == 0 && NConfigManager.pushNight == 0)
			return false;

		if (NConfigManager.pushDay == 0 && NConfigManager.pushNight == 1)
		{
			if (Scheduletime.Hour > 20 && Scheduletime.Hour < 25)
			{
				Debug.Log(Scheduletime.ToLongDateString() + "night");
				return true;
			}
			else if (Scheduletime.Hour >= 0 && Scheduletime.Hour < 8)
			{
				Debug.Log(Scheduletime.ToLongDateString() + "night");
				return true;
			}
		}

		if( NConfigManager.pushDay == 1 && NConfigManager.pushNight == 1)
		{
			return true;
		}

		if (NConfigManager.pushDay == 1 && NConfigManager.pushNight == 0)
		{
			if (Scheduletime.Hour > 7 && Scheduletime.Hour < 21)
			{
				Debug.Log(Scheduletime.ToLongDateString() + "day");
				return true;
			}
		}
		

		return false;
	}

	public void PushOption()
	{
		if (SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance != null)
			SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();

		if (NConfigManager.pushCrystal > 0) 
		{
			WealthInfo wealthCrystal = NUserInstance.sm_Instance.GetWealthInfo (WealthType.Crystal);
			if (wealthCrystal != null) 
			{
				uint userCrystalCount = wealthCrystal.Count;
				uint crystalChargeMaxCount = wealthCrystal.AutoChargeMaxCount;
				int nFaltCount = (int)crystalChargeMaxCount - (int)userCrystalCount; 
				DateTime nNextTime = wealthCrystal.LastUpdateTime;
				DateTime nUpdateTime = wealthCrystal.NextUpdateTime;
				TimeSpan nRemainTime = wealthCrystal.RemainedUpdaetTime;
				double time = nRemainTime.TotalSeconds;
				if(nFaltCount > 1) time += (wealthCrystal.AutoCharge*(nFaltCount-1));

				if (nFaltCount > 0&&time>0)
				{
					{
						//푸시 메세지 등록
						if (CheckPushRecvCode(time) == true)
							if( NNotification.sm_Instance != null ) NNotification.sm_Instance.ScheduleLocalNotification(NUtil.Localize("Push_Adv_Name"), NUtil.Localize("Push_Adv"), (int)time,NNotification.LocalPurhType.LocalPush_Crystal);
					}
				}
			}
		}


		if (NUserInstance.sm_Instance.UserLevel >= NConstantsCS.ContentsLock.pvpUserLevel && NConfigManager.pushdagger > 0) 
		{
			WealthInfo wealthDagger = NUserInstance.sm_Instance.GetWealthInfo (WealthType.Dagger);
			if (wealthDagger != null) 
			{
				uint userDaggerCount = wealthDagger.Count;
				uint daggerChargeMaxCount = wealthDagger.AutoChargeMaxCount; 
				int nFaltCount = (int)daggerChargeMaxCount - (int)userDaggerCount;
				DateTime nNextTime = wealthDagger.LastUpdateTime;
				DateTime nUpdateTime = wealthDagger.NextUpdateTime;
				TimeSpan nRemainTime = wealthDagger.RemainedUpdaetTime;
				double time = nRemainTime.TotalSeconds;
				if(nFaltCount > 1) time += (wealthDagger.AutoCharge*(nFaltCount-1));
				if (nFaltCount > 0 && time>0) 
				{
					{//푸시 메세지 등록
						if (CheckPushRecvCode(time) == true && NNotification.sm_Instance!=null ) 
							NNotification.sm_Instance.ScheduleLocalNotification(NUtil.Localize("Push_Challenge_Name"), NUtil.Localize("Push_Challenge"), (int)time,NNotification.LocalPurhType.LocalPush_Pvp);
					}
				}
			}
		}


	}

	public void OnUDWReady(NUDWSystemManager.UDW_JSON_Data _udw) {
		if (AssetLoader.CurrentStep != GameLoad.LoadAndDownloadStep.UDW && _udw != null) 
		{
			switch (_udw.Code) { 
				case "0" : NOkUDWBox.CloseUDWBox(); break;
				case "1" : NOkUDWBox.OpenUDWBox(NUtil.Localize("Label_Common_Notify"), _udw.Msg, this, "ApplicationQuit"); break;
				case "2" : NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), _udw.Msg, this,"CallOpenshopCoroutine", this, "ApplicationQuit"); break;
				case "-2" : break;
			}
		}
	}
		
	public void CallOpenshopCoroutine()
	{
		StartCoroutine("OpenShopURL");
	}

	void OnApplicationFocus(bool focusStatus) 
	{
		isPaused = !focusStatus;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		isPaused = pauseStatus;
		if (isPaused)
		{
			Debug.Log("go to Background");
			PushOption();
			if(NUserInstance.sm_Instance.GetLastTutorialIndex() >= 10)
			{
				if(NSceneCutSceneRootGui.sm_Instance == null && NTutorialManagerGui.sm_Instance == null)
				{
					if(NSceneGameRootGui.sm_Instance != null && NGamePauseDlg.sm_Instance == null)
					{
						NSceneGameRootGui.sm_Instance.OnClick_GamePause();
					}
				}
			}
		}
		else
		{
			Debug.Log("OnApplicationPause on");

			if (NSession.sm_Session != null && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_None && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Title && NSession.sm_Session.CurrentStage != NSceneStage.SceneStage_Patch && AssetLoader.CurrentStep != GameLoad.LoadAndDownloadStep.UDW)
			{
				if(NUDWSystemManager.sm_Instance != null)
					NUDWSystemManager.sm_Instance.QueryUDW ();
			}

			Debug.Log("go to Foreground");

			if(NInAppBillingManager.isInited == true && AndroidInAppPurchaseManager.Client != null && AndroidInAppPurchaseManager.Client.IsConnected == true) {
				NPopupNoTouchBox.ClosePopupNoTouchBox();
				AndroidInAppPurchaseManager.Client.Connect("");
			}
		}
	}
	#endregion
}
