/*
 * Coordinates sign-in for the title screen across Google Play, Facebook and guest accounts. It
 * keeps two static records: the platform the player logged in with, and a second platform being
 * linked to that account. SignIn starts a platform flow, and plugin callbacks finish it. Google
 * Play callbacks are registered once in Awake, while Facebook callbacks are attached per request
 * and detached by their own handlers. Each callback stores the platform token in a shared auth
 * object and then does one of three things: calls the title manager's login, starts the session's
 * account-link coroutine, or starts account restore. GetPlatformAuthInfo and
 * GetLinkedPlatformAuthInfo package those tokens, while SignOut, AccountLinkReLogin and
 * AccountLinkCancel tear the login and link state back down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
public class NPlatformLoginManager : MonoBehaviour {
	/// <summary>
	/// Game Center achievement identifiers, one constant per mission from 1_1 to 1_26.
	/// </summary>
	public struct GameCenterAchievement{
		// ios
		public const string IOS_ACHIEVEMENT_MISSION_1_1 = "ios_fivekings_mission_1_1";
		public const string IOS_ACHIEVEMENT_MISSION_1_2 = "ios_fivekings_mission_1_2";
		public const string IOS_ACHIEVEMENT_MISSION_1_3 = "ios_fivekings_mission_1_3";
		public const string IOS_ACHIEVEMENT_MISSION_1_4 = "ios_fivekings_mission_1_4";
		public const string IOS_ACHIEVEMENT_MISSION_1_5 = "ios_fivekings_mission_1_5";
		public const string IOS_ACHIEVEMENT_MISSION_1_6 = "ios_fivekings_mission_1_6";
		public const string IOS_ACHIEVEMENT_MISSION_1_7 = "ios_fivekings_mission_1_7";
		public const string IOS_ACHIEVEMENT_MISSION_1_8 = "ios_fivekings_mission_1_8";
		public const string IOS_ACHIEVEMENT_MISSION_1_9 = "ios_fivekings_mission_1_9";
		public const string IOS_ACHIEVEMENT_MISSION_1_10 = "ios_fivekings_mission_1_10";		
		public const string IOS_ACHIEVEMENT_MISSION_1_11 = "ios_fivekings_mission_1_11";
		public const string IOS_ACHIEVEMENT_MISSION_1_12 = "ios_fivekings_mission_1_12";
		public const string IOS_ACHIEVEMENT_MISSION_1_13 = "ios_fivekings_mission_1_13";
		public const string IOS_ACHIEVEMENT_MISSION_1_14 = "ios_fivekings_mission_1_14";
		public const string IOS_ACHIEVEMENT_MISSION_1_15 = "ios_fivekings_mission_1_15";
		public const string IOS_ACHIEVEMENT_MISSION_1_16 = "ios_fivekings_mission_1_16";
		public const string IOS_ACHIEVEMENT_MISSION_1_17 = "ios_fivekings_mission_1_17";
		public const string IOS_ACHIEVEMENT_MISSION_1_18 = "ios_fivekings_mission_1_18";
		public const string IOS_ACHIEVEMENT_MISSION_1_19 = "ios_fivekings_mission_1_19";
		public const string IOS_ACHIEVEMENT_MISSION_1_20 = "ios_fivekings_mission_1_20";
		public const string IOS_ACHIEVEMENT_MISSION_1_21 = "ios_fivekings_mission_1_21";
		public const string IOS_ACHIEVEMENT_MISSION_1_22 = "ios_fivekings_mission_1_22";
		public const string IOS_ACHIEVEMENT_MISSION_1_23 = "ios_fivekings_mission_1_23";
		public const string IOS_ACHIEVEMENT_MISSION_1_24 = "ios_fivekings_mission_1_24";
		public const string IOS_ACHIEVEMENT_MISSION_1_25 = "ios_fivekings_mission_1_25";		
		public const string IOS_ACHIEVEMENT_MISSION_1_26 = "ios_fivekings_mission_1_26";		
	}
	
	/// <summary>
	/// Google Play achievement identifiers for the same 26 missions; each constant name matches the
	/// Game Center constant for that mission number.
	/// </summary>
	public struct GooglePlayAchievement{
		// aos
		public const string AOS_ACHIEVEMENT_MISSION_1_1 = "CgkI-NWqu5sDEAIQBw";
		public const string AOS_ACHIEVEMENT_MISSION_1_2 = "CgkI-NWqu5sDEAIQCA";
		public const string AOS_ACHIEVEMENT_MISSION_1_3 = "CgkI-NWqu5sDEAIQCQ";
		public const string AOS_ACHIEVEMENT_MISSION_1_4 = "CgkI-NWqu5sDEAIQCg";
		public const string AOS_ACHIEVEMENT_MISSION_1_5 = "CgkI-NWqu5sDEAIQCw";
		public const string AOS_ACHIEVEMENT_MISSION_1_6 = "CgkI-NWqu5sDEAIQDA";
		public const string AOS_ACHIEVEMENT_MISSION_1_7 = "CgkI-NWqu5sDEAIQDQ";
		public const string AOS_ACHIEVEMENT_MISSION_1_8 = "CgkI-NWqu5sDEAIQDg";
		public const string AOS_ACHIEVEMENT_MISSION_1_9 = "CgkI-NWqu5sDEAIQDw";
		public const string AOS_ACHIEVEMENT_MISSION_1_10 = "CgkI-NWqu5sDEAIQEA";			
		public const string AOS_ACHIEVEMENT_MISSION_1_11 = "CgkI-NWqu5sDEAIQEQ";
		public const string AOS_ACHIEVEMENT_MISSION_1_12 = "CgkI-NWqu5sDEAIQEg";
		public const string AOS_ACHIEVEMENT_MISSION_1_13 = "CgkI-NWqu5sDEAIQEw";
		public const string AOS_ACHIEVEMENT_MISSION_1_14 = "CgkI-NWqu5sDEAIQFA";
		public const string AOS_ACHIEVEMENT_MISSION_1_15 = "CgkI-NWqu5sDEAIQFQ";
		public const string AOS_ACHIEVEMENT_MISSION_1_16 = "CgkI-NWqu5sDEAIQFg";
		public const string AOS_ACHIEVEMENT_MISSION_1_17 = "CgkI-NWqu5sDEAIQFw";
		public const string AOS_ACHIEVEMENT_MISSION_1_18 = "CgkI-NWqu5sDEAIQGA";
		public const string AOS_ACHIEVEMENT_MISSION_1_19 = "CgkI-NWqu5sDEAIQGQ";			
		public const string AOS_ACHIEVEMENT_MISSION_1_20 = "CgkI-NWqu5sDEAIQGg";
		public const string AOS_ACHIEVEMENT_MISSION_1_21 = "CgkI-NWqu5sDEAIQGw";
		public const string AOS_ACHIEVEMENT_MISSION_1_22 = "CgkI-NWqu5sDEAIQAQ";
		public const string AOS_ACHIEVEMENT_MISSION_1_23 = "CgkI-NWqu5sDEAIQAg";
		public const string AOS_ACHIEVEMENT_MISSION_1_24 = "CgkI-NWqu5sDEAIQAw";
		public const string AOS_ACHIEVEMENT_MISSION_1_25 = "CgkI-NWqu5sDEAIQBA";		
		public const string AOS_ACHIEVEMENT_MISSION_1_26 = "CgkI-NWqu5sDEAIQBQ";		
	}
	
	#region Global Variables
	/// <summary>
	/// Assigned in Awake and set back to null in OnDestroy, so it is null whenever no manager is
	/// alive; the static SignOut checks it before calling Clear.
	/// </summary>
	public static NPlatformLoginManager sm_Instance = null;
	/// <summary>
	/// Set by AccountLinkReLogin and not reset by InitLoginFlags. The next InitGooglePlay that
	/// finds an existing connection consumes it and only re-enables the title button instead of
	/// requesting a new server auth code.
	/// </summary>
	bool _ReLogin = false;
	/// <summary>
	/// True while the current sign-in should link a second platform rather than log in. SignIn sets
	/// it, and it is cleared once a link coroutine has been started or by InitLoginFlags.
	/// </summary>
	bool _LinkFlag = false;
	/// <summary>
	/// Set only by AccountRestore. The next UserLogin, or a successful Google auth code, starts
	/// Process_AccountRestore instead of a normal login and then clears it.
	/// </summary>
	bool _AccountRestore = false;
	
	#region InitLoading
	bool _InitGameCenterFailed = false;
	bool _InitGameCenterLoading = false;
	bool _LoginGameCenterLoading = false;
	/// <summary>
	/// Each Google Play and Facebook loading flag is set when its connect, init or login request is
	/// sent and cleared by the matching completion callback. While a flag is set, the corresponding
	/// Init or Login method returns early, so a second tap does not send a duplicate request.
	/// </summary>
	bool _InitGooglePlayLoading = false;
	bool _LoginGooglePlayLoading = false;
	bool _InitFacekLoading = false;
	bool _LoginFacekLoading = false;
	#endregion
	
	/// <summary>
	/// These are static so they outlive any one manager instance. _PlatformType is the platform
	/// used to log in, and _LinkedPlatformType is the one being linked; both start at None, and
	/// Clear puts them back to None.
	/// </summary>
	static PlatformCode _PlatformType = PlatformCode.None;
	static PlatformCode _LinkedPlatformType = PlatformCode.None;
	/// <summary>
	/// Shared token holders. The latest Google server auth code or Facebook access token is written
	/// into OathToken here and read back by the GetPlatformAuthInfo methods.
	/// </summary>
	static NetGooglePlayAuth m_GoogleAuth = new NetGooglePlayAuth();
	static NetGameCenterAuth m_GameCenterAuth = new NetGameCenterAuth();
	static NetFaceBookAuth m_FaceBookAuth = new NetFaceBookAuth();
	#endregion
	
	#region Get & Set
	public static PlatformCode PlatformType{
		get { return _PlatformType; }
		set { _PlatformType = value; }
	}
	public static PlatformCode LinkedPlatformType
	{
		get { return _LinkedPlatformType; }
		set { _LinkedPlatformType = value; }
	}
	#endregion
	
	#region MonoBehaviour
	/// <summary>
	/// Google Play plugin events are hooked here for the whole lifetime of the object, while
	/// Facebook init and auth handlers are attached only when a request is made.
	/// </summary>
	protected void Awake(){
		sm_Instance = this;

		GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
		
		GooglePlayManager.ActionAchievementUpdated += OnAchievementUpdated;
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		GooglePlayManager.ActionScoresListLoaded += OnScoreUpdated;
		
		GooglePlayManager.ActionSendGiftResultReceived += OnGiftResult;
		GooglePlayManager.ActionPendingGameRequestsDetected += OnPendingGiftsDetected;
		GooglePlayManager.ActionGameRequestsAccepted += OnGameRequestAccepted;
		GooglePlayManager.ActionServerAuthCodeLoaded += ActionServerAuthCodeLoaded;
		
		GooglePlayManager.ActionAchievementsLoaded += OnAchievmnetsLoadedInfoListner;
	}
	protected void Start(){
	}
	/// <summary>
	/// Each plugin is unsubscribed only while its singleton is not destroyed. The
	/// achievements-loaded handler may have already removed itself, and removing a delegate that is
	/// not attached is harmless in C#.
	/// </summary>
	protected void OnDestroy(){
		sm_Instance = null;
		if(!SA.Common.Pattern.Singleton<GooglePlayConnection>.IsDestroyed){
			GooglePlayConnection.ActionPlayerConnected -= OnPlayerConnected;
			GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnected;
			GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;			
		}

		if(!SA.Common.Pattern.Singleton<GooglePlayManager>.IsDestroyed){
			GooglePlayManager.ActionAchievementUpdated -= OnAchievementUpdated;
			GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
			GooglePlayManager.ActionScoresListLoaded -= OnScoreUpdated;

			GooglePlayManager.ActionSendGiftResultReceived -= OnGiftResult;
			GooglePlayManager.ActionPendingGameRequestsDetected -= OnPendingGiftsDetected;
			GooglePlayManager.ActionGameRequestsAccepted -= OnGameRequestAccepted;
			GooglePlayManager.ActionServerAuthCodeLoaded -= ActionServerAuthCodeLoaded;

			GooglePlayManager.ActionAchievementsLoaded -= OnAchievmnetsLoadedInfoListner;
		}
	}
	#endregion
	
	#region Login Flags
	/// <summary>
	/// Resets the link, restore and loading flags, but not _ReLogin or the static platform types;
	/// callers such as Clear reset the types separately.
	/// </summary>
	void InitLoginFlags(){
		_LinkFlag = false;
		_AccountRestore = false;

		_InitGameCenterLoading = false;
		_LoginGameCenterLoading = false;
		
		_InitGooglePlayLoading = false;
		_LoginGooglePlayLoading = false;
		
		_InitFacekLoading = false;
		_LoginFacekLoading = false;
	}
	#endregion
	
	#region Public Action
	/// <summary>
	/// Clears the default Google+ account, resets both platform types to None, and logs out of
	/// Facebook only when the SDK holds an access token. It finishes by resetting the flags.
	/// </summary>
	public void Clear() {
		// googlePlusAPI
		if(null != SA.Common.Pattern.Singleton<GooglePlusAPI>.Instance) {
			GooglePlusAPI.Instance.ClearDefaultAccount();
		}
		
		PlatformType = PlatformCode.None;
		LinkedPlatformType = PlatformCode.None;

		// facebook
		Debug.Log("Facebook - Logout");
		if(null != SA.Common.Pattern.Singleton<SPFacebook>.Instance && true == IsFaceBookAccessToken()) {
			SPFacebook.Instance.Logout();
		}
		InitLoginFlags();
	}
	/// <summary>
	/// Uses the linked platform while _LinkFlag is set, otherwise the login platform. For example,
	/// after Google Play connects while linking to a Facebook login, the linked type is AOS, so
	/// this opens the busy popup and requests a server auth code; ActionServerAuthCodeLoaded then
	/// starts the account link.
	/// </summary>
	public void UserLogin(){
		PlatformCode platformCode = PlatformCode.None;
		if(true == _LinkFlag){
			platformCode = _LinkedPlatformType;
		}
		else{
			platformCode = _PlatformType;
		}
		
		switch(platformCode){
		case PlatformCode.IOS:
			break;
		case PlatformCode.AOS:
			// The popup opened here stays up until ActionServerAuthCodeLoaded closes it. The IOS
			// case takes no action, and Dev only acts when a restore is pending.
			NPopupMessageBox.OpenPopupMessageBox(string.Empty, true, false);
			LoginGooglePlay();
			break;
		case PlatformCode.FaceBook:
			NPopupMessageBox.OpenPopupMessageBox(string.Empty, true, false);
			// A pending restore takes precedence over a normal login and is consumed here, so the
			// next UserLogin logs in normally.
			if(true == _AccountRestore){
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountRestore());
				_AccountRestore = false;
			}
			else if(null != NTitleManager.sm_Instance){
				NTitleManager.sm_Instance.UserLogin();
			}
			break;
		case PlatformCode.Guest:
			if(true == _AccountRestore){
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountRestore());
				_AccountRestore = false;
			}
			else if(null != NTitleManager.sm_Instance){
				NTitleManager.sm_Instance.UserLogin();
			}
			break;
		case PlatformCode.Dev:
			if(true == _AccountRestore){
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountRestore());
				_AccountRestore = false;
			}
			break;
		}
	}
	#endregion
	
	#region Login Platform
	/// <summary>
	/// Records through link whether this is a link, then starts the platform flow. Google Play goes
	/// through InitGooglePlay. Facebook initializes the SDK, reuses an existing session, or opens
	/// the login dialog. Guest is set directly and asks for a nickname. For Google Play and
	/// uninitialized Facebook, the result arrives later in callbacks.
	/// </summary>
	public void SignIn(PlatformCode code, bool link = false, float delay = 0f){
		Debug.Log("SignIn");
		Debug.LogFormat("Platform : {0}", code.ToString());
		
		_LinkFlag = link;
		if(true == _LinkFlag){
			Debug.Log("_LinkFlag - True");
		}
		else{
			Debug.Log("_LinkFlag - False");
		}
		
		switch(code){
		case PlatformCode.AOS:
			InitGooglePlay();
			break;
		case PlatformCode.IOS:
			break;
		case PlatformCode.FaceBook:
			// If the SDK is not initialized, it is initialized first and the init callback decides
			// between login and link. If it is initialized, the current session is checked right
			// away.
			if(false == Singleton<SPFacebook>.Instance.IsInited){
				Debug.Log("IsInitialized - False");
				if(true == _LinkFlag){
					InitLinkedFaceBook();
				}
				else{
					InitFaceBook();
				}
			}
			else{
				Debug.Log("IsInitialized - True");
				// authenticated treats Facebook as signed in when the SDK has a token or when the
				// saved linked code is Facebook. In either case the SDK's current token is copied
				// into the shared auth object.
				if(true == authenticated(code)){
					Debug.Log("authenticated - True");
					Debug.LogFormat("AccessToken - {0}", string.IsNullOrEmpty(SPFacebook.Instance.AccessToken) ? "empty" : "present");
					m_FaceBookAuth.OathToken = SPFacebook.Instance.AccessToken;
					
					if(_LinkFlag){		// link
						_LinkedPlatformType = PlatformCode.FaceBook;
						// Cleared before the link coroutine starts so that later sign-in callbacks
						// take the login path.
						_LinkFlag = false;
						if(null != NSession.sm_Session){
							NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountLink());
						}
					}
					else{		// login
						_PlatformType = PlatformCode.FaceBook;
						// Unity's bool conversion on an object is false once it is destroyed, so
						// this skips a title GUI that is missing or torn down.
						if(true == NSceneTitleRootGui.sm_Instance){
							NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(true);
						}
					}
				}
				else{
					Debug.Log("authenticated - False");
					if(_LinkFlag){
						Debug.Log("LinkFaceBook");
						LinkFaceBook();
					}
					else{
						Debug.Log("LoginFaceBook");
						LoginFaceBook();
					}
				}
			}
			break;
		case PlatformCode.Guest:
			_PlatformType = PlatformCode.Guest;
			if(null != NSceneTitleRootGui.sm_Instance){
				NSceneTitleRootGui.sm_Instance.OpenNickNameDialog();
			}
			break;
		}
	}
	#endregion
	
	#region Account Relation
	/// <summary>
	/// Only sets the flag; the restore itself runs at the next UserLogin or Google auth code
	/// callback.
	/// </summary>
	public void AccountRestore(){
		_AccountRestore = true;
	}
	/// <summary>
	/// Logs out of the current login platform, resets the session and sends the scene back to the
	/// patch stage. It then promotes the linked platform to be the login platform, both in static
	/// state and in NConfigManager. For example, a Guest login with Facebook linked ends with
	/// _PlatformType FaceBook, LoginPlatformCode (int)FaceBook, LinkedPlatformCode 0 and linked
	/// type None.
	/// </summary>
	public void AccountLinkReLogin(){
		// platform logout
		switch(_PlatformType){
		case PlatformCode.IOS:
			break;
		case PlatformCode.AOS:
			if(null != SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance){
				GooglePlayConnection.Instance.Disconnect();
			}
			break;
		case PlatformCode.FaceBook:
			if(null != SA.Common.Pattern.Singleton<SPFacebook>.Instance){
				SPFacebook.Instance.Logout();
			}
			break;
		}
		
		// InitLoginFlags leaves _ReLogin alone, so setting it before that call still holds.
		_ReLogin = true;
		InitLoginFlags();
		// The config codes written at the end come after this Clear, so the promoted login code is
		// what remains stored.
		NConfigManager.Clear();
						
		// Clear Session
		if(null != NSession.sm_Session ){
			NSession.sm_Session.Reset();
		}
		if(true == NSession.sm_Session){
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Patch;
		}
		if(true == NManagerBase.sm_BaseInstance){
			NManagerBase.sm_BaseInstance.LoadToSceneStage();
		}
		NConfigManager.IsUserLogined = true;
		_PlatformType = _LinkedPlatformType;
		NConfigManager.LoginPlatformCode = (int)_LinkedPlatformType;
		NConfigManager.LinkedPlatformCode = 0;
		_LinkedPlatformType = PlatformCode.None;
	}
	/// <summary>
	/// Logs out only from the platform being linked and clears the link record; the login platform
	/// and its session are left as they are.
	/// </summary>
	public void AccountLinkCancel(){
		// platform logout
		switch(_LinkedPlatformType){
		case PlatformCode.IOS:
			break;
		case PlatformCode.AOS:
			if(null != SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance){
				GooglePlayConnection.Instance.Disconnect();
			}
			break;
		case PlatformCode.FaceBook:
			if(null != SA.Common.Pattern.Singleton<SPFacebook>.Instance){
				SPFacebook.Instance.Logout();
			}
			break;
		}
		
		NConfigManager.LinkedPlatformCode = 0;
		_LinkedPlatformType = PlatformCode.None;
	}
	#endregion
	
	#region Signout
	/// <summary>
	/// Disconnects Google Play and logs out of Facebook whichever platform was used. With
	/// clearSession false, this platform logout is all that happens, and the static types, flags
	/// and session are kept.
	/// </summary>
	public static void SignOut(bool clearSession = true){
		// platform logout
		if(null != SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance){
			GooglePlayConnection.Instance.Disconnect();
		}

		if(null != SA.Common.Pattern.Singleton<SPFacebook>.Instance){
			SPFacebook.Instance.Logout();
		}
		
		// Clear Session
		if(true == clearSession){
			NConfigManager.Clear();
			if(true == NSession.sm_Session ){
				NSession.sm_Session.Reset();
			}
			
			// Clear is what resets the static platform types; when no instance is alive they keep
			// their values even though the session is reset.
			if(null != sm_Instance){
				sm_Instance.Clear();
			}
			if(true == NSession.sm_Session){
				NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Patch;
			}
			if(true == NManagerBase.sm_BaseInstance){
				NManagerBase.sm_BaseInstance.LoadToSceneStage();
			}
		}
	}
	#endregion
	
	#region Authenticated Platform
	/// <summary>
	/// None and Dev are never reported as authenticated; any other login platform is checked with
	/// the overload below.
	/// </summary>
	public static bool authenticated(){
		if(PlatformCode.None == PlatformType || PlatformCode.Dev == PlatformType)
			return false;
		
		return authenticated(PlatformType);
	}
	/// <summary>
	/// Per-platform check. AOS uses the plugin's connection state, IOS is always false, Facebook
	/// needs an SDK token or a saved Facebook link code, Guest is always true, and any other code
	/// is false.
	/// </summary>
	public static bool authenticated(PlatformCode code){
		switch(code){
		case PlatformCode.AOS:
			return GooglePlayConnection.CheckState();
		case PlatformCode.IOS:
			return false;
		case PlatformCode.FaceBook:
			if(true == IsFaceBookAccessToken())
				return true;
			else{
				PlatformCode platformCode = (PlatformCode)NConfigManager.LinkedPlatformCode;
				if(PlatformCode.FaceBook == platformCode){
					return true;
				}
				return false;
			}
		case PlatformCode.Guest:
			return true;
		}
		return false;
	}
	#endregion
	
	#region Is Authenticated
	/// <summary>
	/// Both checks need the platform to be authenticated and to match the saved code. For example,
	/// with LoginPlatformCode Guest and LinkedPlatformCode FaceBook and no SDK token,
	/// IsLinkedAtPlatformCode(FaceBook) is true but IsLoginAtPlatformCode(FaceBook) is false.
	/// </summary>
	public static bool IsLoginAtPlatformCode(PlatformCode code){
		PlatformCode platformCode = (PlatformCode)NConfigManager.LoginPlatformCode;
		if(true == authenticated(code) && platformCode == code)
			return true;
		return false;
	}
	public static bool IsLinkedAtPlatformCode(PlatformCode code){
		PlatformCode platformCode = (PlatformCode)NConfigManager.LinkedPlatformCode;
		if(true == authenticated(code) && platformCode == code)
			return true;
		return false;
	}
	#endregion
	
	#region Get Auth Info
	/// <summary>
	/// Builds a new info object on each call. Only the auth field for the login platform is filled;
	/// the others stay as the constructor leaves them. Guest and Dev get only the platform and OS
	/// codes.
	/// </summary>
	public static NetPlatformAuthInfo GetPlatformAuthInfo(){
		NetPlatformAuthInfo info = new NetPlatformAuthInfo();
		info.platform_type = PlatformType;
		info.os_type = NApplication.GetOScode();
		switch(PlatformType){
		case PlatformCode.AOS:
			info.aosAuth = m_GoogleAuth;
			break;
		case PlatformCode.IOS:
			info.iosAuth = m_GameCenterAuth;
			break;
		case PlatformCode.FaceBook:
			info.faceBookAuth = m_FaceBookAuth;
			break;
		}
		return info;
	}
	/// <summary>
	/// Same as GetPlatformAuthInfo but keyed on the linked platform. The same static holders serve
	/// both methods, so each holds whichever token was last written for its platform.
	/// </summary>
	public static NetPlatformAuthInfo GetLinkedPlatformAuthInfo(){
		NetPlatformAuthInfo info = new NetPlatformAuthInfo();
		info.platform_type = LinkedPlatformType;
		info.os_type = NApplication.GetOScode();
		switch(LinkedPlatformType){
		case PlatformCode.AOS:
			info.aosAuth = m_GoogleAuth;
			break;
		case PlatformCode.IOS:
			info.iosAuth = m_GameCenterAuth;
			break;
		case PlatformCode.FaceBook:
			info.faceBookAuth = m_FaceBookAuth;
			break;
		}
		return info;
	}
	#endregion
	
	#region GooglePlay Actions
	#region Login Action
	/// <summary>
	/// If already connected, a pending re-login only re-enables the title button; otherwise it goes
	/// straight to the auth code request. If not connected, it opens the popup, marks loading,
	/// turns off auto sign-in and connects, and ActionConnectionResultReceived continues the flow.
	/// </summary>
	void InitGooglePlay(){
		if(true == _InitGooglePlayLoading)
			return;
		
		if(true == GooglePlayConnection.Instance.IsConnected){
			if(true == _ReLogin){
				_ReLogin = false;
				if(true == NSceneTitleRootGui.sm_Instance){
					NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(true);
				}
			}
			else{
				LoginGooglePlay();
			}
		}
		else{
			Debug.Log("GooglePlay Connect");
			if(null != SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance){
				NPopupMessageBox.OpenPopupMessageBox(string.Empty, false, false);
				_InitGooglePlayLoading = true;
				NConfigManager.IsAutoSignIn = false;
				GooglePlayConnection.Instance.Connect();
			}
		}
	}
	/// <summary>
	/// Requests the server auth code for the given web client id. ActionServerAuthCodeLoaded
	/// receives it, closes the popup and clears the loading flag.
	/// </summary>
	void LoginGooglePlay(){
		if(true == _LoginGooglePlayLoading)
			return;
		
		NPopupMessageBox.OpenPopupMessageBox(string.Empty, false, false);
		// release Web Client Id
		GooglePlayManager.Instance.GetGamesServerAuthCode("YOUR_WEB_CLIENT_ID.apps.googleusercontent.com");
		_LoginGooglePlayLoading = true;
	}
	#endregion

	#region Achievement Actions
	void OnAchievementUpdated(GP_AchievementResult result) {
	}
	#endregion

	#region Leaderboard Actions
	/// <summary>
	/// Only logs the outcome and the plugin's message.
	/// </summary>
	void OnScoreSubmited(GP_LeaderboardResult result) {
		if(true == result.IsSucceeded) {
			Debug.Log("Score Submited:  " + result.Message);
		} else {
			Debug.Log("Score Submit Fail:  " + result.Message);
		}
	}
	void OnScoreUpdated(GooglePlayResult res) {
		UpdateBoardInfo();
	}
	void UpdateBoardInfo() {
	}
	#endregion
	
	#region gift
	/// <summary>
	/// Shows the plugin's popup with the returned result code.
	/// </summary>
	void OnGiftResult(GooglePlayGiftRequestResult result) {
		AN_PoupsProxy.showMessage("Gfit Send Complete", "Gift Send Result: " + result.code.ToString());
	}
	
	/// <summary>
	/// Asks with a dialog first; the close handler opens the accept dialog only when the answer is
	/// YES.
	/// </summary>
	void OnPendingGiftsDetected(List<GPGameRequest> gifts) {
		
		AndroidDialog dialog =  AndroidDialog.Create("Pending Gifts Detected", "You got few gifts from your friends, do you whant to take a look?");
		dialog.ActionComplete += OnPromtGiftDialogClose;
		
		
	}
	
	void OnPromtGiftDialogClose(AndroidDialogResult res) {
		switch(res) {
		case AndroidDialogResult.YES:
			GooglePlayManager.Instance.ShowRequestsAccepDialog();
			break;
		}
	}
	
	
	/// <summary>
	/// Shows one message per accepted request, using its payload.
	/// </summary>
	void OnGameRequestAccepted(List<GPGameRequest> gifts) {
		foreach(GPGameRequest gift in gifts) {
			AN_PoupsProxy.showMessage("Gfit Accepted", gift.playload +  " is excepted");
		}
	}
	#endregion

	#region serverAuthCode
	/// <summary>
	/// Completes a Google login or link. It closes the popup and clears the loading flag before
	/// branching, so a failed request can be retried.
	/// </summary>
	void ActionServerAuthCodeLoaded(GooglePlayResult playResult, string serverAuthcode) {
		NPopupMessageBox.ClosePopupMessageBox();
		_LoginGooglePlayLoading = false;
		
		string debugMessage = string.Format("ActionServerAuthCodeLoaded - {0}", string.IsNullOrEmpty(serverAuthcode) ? "empty" : "received");
		Debug.Log(debugMessage);
		
		// On STATUS_OK the code is stored as the Google token and achievements are loaded. A
		// pending restore wins; otherwise link mode starts the link coroutine and login mode
		// records AOS and calls the title manager's login.
		if(playResult.Response == GP_GamesStatusCodes.STATUS_OK)
		{
			GooglePlayManager.Instance.LoadAchievements();

			m_GoogleAuth.OathToken = serverAuthcode;
			if(true == _AccountRestore){
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountRestore());
				_AccountRestore = false;
			}
			else{
				if(true == _LinkFlag){
					// Linking the same platform that was used to log in is skipped, but the link
					// flag is still cleared.
					if(_PlatformType != PlatformCode.AOS){
						_LinkedPlatformType = PlatformCode.AOS;
						if(null != NSession.sm_Session){
							NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountLink());
						}
					}
					_LinkFlag = false;
				}
				else{
					_PlatformType = PlatformCode.AOS;
					if(null != NTitleManager.sm_Instance){
						NTitleManager.sm_Instance.UserLogin();
					}
				}
			}
		}
		else{
			// On failure the title button is disabled and an error is shown, with the status name
			// used both as text and as the localization key.
			if(true == NSceneTitleRootGui.sm_Instance){
				NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(false);
			}			
			string errMessage = string.Format("{0} :\n{1}", playResult.Response.ToString(), NUtil.Localize(playResult.Response.ToString()));
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Google_Error"), errMessage, null, string.Empty);
		}
	}
	#endregion
	
	#region Debug
	/// <summary>
	/// Removes itself on the first call, so only the first achievement load is logged even though
	/// the same event is also unsubscribed in OnDestroy.
	/// </summary>
	void OnAchievmnetsLoadedInfoListner(GooglePlayResult res){
		GooglePlayManager.ActionAchievementsLoaded -= OnAchievmnetsLoadedInfoListner;
		if(res.Response == GP_GamesStatusCodes.STATUS_OK){
			Debug.Log("Total Achievements:" + GooglePlayManager.Instance.Achievements.Count.ToString());
		}
		else{
			Debug.LogFormat("Achievements Loaded error : {0}", res.Message);
		}
	}
	
	void OnPlayerDisconnected(){
		Debug.Log("Player Disconnected");
	}
	void OnPlayerConnected(){
		Debug.Log("Player Connected");		
		Debug.Log(GooglePlayManager.Instance.player.name + "(" + GooglePlayManager.Instance.currentAccount +")");
	}
	/// <summary>
	/// Completes the Google connect started by InitGooglePlay. In link mode, with a different login
	/// platform, it records AOS as linked and calls UserLogin to request the auth code. In login
	/// mode it only records AOS, leaving the auth code request to a later UserLogin. The title
	/// button is enabled after any success.
	/// </summary>
	void ActionConnectionResultReceived(GooglePlayConnectionResult result){
		NPopupMessageBox.ClosePopupMessageBox();
		_InitGooglePlayLoading = false;
		
		if(result.IsSuccess){
			Debug.Log("Connected!");
			if(true == _LinkFlag){
				Debug.Log("_LinkFlag");
				// AOS
				if(_PlatformType != PlatformCode.AOS){
					_LinkedPlatformType = PlatformCode.AOS;
					UserLogin();
				}
			}
			else{
				Debug.Log("_UnLinkFlag");
				_PlatformType = PlatformCode.AOS;
			}
			if(true == NSceneTitleRootGui.sm_Instance){
				NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(true);
			}
		}
		else{
			Debug.Log("Cnnection failed with code: " + result.code.ToString());
			if(true == NSceneTitleRootGui.sm_Instance){
				NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(false);
			}			
		}
	}
	#endregion
	#endregion
	
	#region FaceBook Actions
	/// <summary>
	/// A null or empty SDK token counts as not signed in.
	/// </summary>
	public static bool IsFaceBookAccessToken(){
		if(true == string.IsNullOrEmpty(SPFacebook.Instance.AccessToken)){
			return false;
		}
		return true;
	}
	
	#region Login FaceBook
	/// <summary>
	/// Returns early if a token already exists or an init is pending. An initialized SDK goes
	/// straight to the login dialog. Otherwise OnFaceBookInit is attached before Init is called, so
	/// the handler is listening before completion can be reported.
	/// </summary>
	void InitFaceBook(){
		if(true == IsFaceBookAccessToken())
			return;
		
		if(true == _InitFacekLoading)
			return;
		
		Debug.Log("InitFaceBook");
		if(SPFacebook.Instance.IsInited){
			LoginFaceBook();
		}
		else{
			_InitFacekLoading = true;
			SPFacebook.OnInitCompleteAction += OnFaceBookInit;
			SPFacebook.Instance.Init();
		}
	}
	#endregion
	
	#region Link FaceBook
	/// <summary>
	/// Link-mode twin of InitFaceBook. It shares the same loading flag but routes to
	/// OnFaceBookLinkedInit and LinkFaceBook.
	/// </summary>
	void InitLinkedFaceBook() {
		if(true == IsFaceBookAccessToken())
			return;

		if(true == _InitFacekLoading)
			return;

		Debug.Log("InitLinkedFaceBook");
		if(SPFacebook.Instance.IsInited){
			LinkFaceBook();
		}
		else{
			_InitFacekLoading = true;
			SPFacebook.OnInitCompleteAction += OnFaceBookLinkedInit;
			SPFacebook.Instance.Init();
		}
	}
	
	/// <summary>
	/// LoginFaceBook and LinkFaceBook share _LoginFacekLoading, so only one Facebook login dialog
	/// can be pending at a time, whichever mode opened it.
	/// </summary>
	void LoginFaceBook(){
		if(true == _LoginFacekLoading)
			return;
		
		NPopupMessageBox.OpenPopupMessageBox(string.Empty, false, false);
		_LoginFacekLoading = true;

		SPFacebook.OnAuthCompleteAction += OnFaceBookAuth;
		SPFacebook.Instance.Login();
	}
	void LinkFaceBook(){
		if(true == _LoginFacekLoading)
			return;
		
		NPopupMessageBox.OpenPopupMessageBox(string.Empty, false, false);
		_LoginFacekLoading = true;

		SPFacebook.OnAuthCompleteAction += OnLinkFaceBookAuth;
		SPFacebook.Instance.Login();
	}
	#endregion
	
	#region Init FaceBook
	/// <summary>
	/// Detaches itself and clears the loading flag first. A successful init with a token finishes
	/// the login or link as SignIn does. Without a token it opens the login dialog, and a failed
	/// init disables the title button.
	/// </summary>
	void OnFaceBookInit(){
		_InitFacekLoading = false;
		SPFacebook.OnInitCompleteAction -= OnFaceBookInit;
		
		Debug.Log("FB init finished");
		if(SPFacebook.Instance.IsInited){
			Debug.Log("FB init success");
			if(IsFaceBookAccessToken()){
				m_FaceBookAuth.OathToken = SPFacebook.Instance.AccessToken;
				if(true == _LinkFlag){
					if(_PlatformType != PlatformCode.FaceBook){
						_LinkedPlatformType = PlatformCode.FaceBook;
						if(null != NSession.sm_Session){
							NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountLink());
						}
					}
					_LinkFlag = false;
				}
				else{
					_PlatformType = PlatformCode.FaceBook;
					if(true == NSceneTitleRootGui.sm_Instance){
						NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(true);
					}
				}
			}
			else{
				LoginFaceBook();
			}
		}
		else{
			Debug.Log("FB init failed");
			if(true == NSceneTitleRootGui.sm_Instance){
				NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(false);
			}			
		}
	}
	
	/// <summary>
	/// With a token, the link proceeds only while _LinkFlag is set and the login platform is not
	/// Facebook. Without a token, it opens the link dialog through LinkFaceBook.
	/// </summary>
	void OnFaceBookLinkedInit() {
		_InitFacekLoading = false;
		Debug.Log("OnFaceBookLinkedInit");
		SPFacebook.OnInitCompleteAction -= OnFaceBookLinkedInit;
		
		if(SPFacebook.Instance.IsInited){
			Debug.Log("FB init success");

			if(IsFaceBookAccessToken()){
				if(true == _LinkFlag){
					if(_PlatformType != PlatformCode.FaceBook){
						_LinkedPlatformType = PlatformCode.FaceBook;
						m_FaceBookAuth.OathToken = SPFacebook.Instance.AccessToken;
						if(null != NSession.sm_Session){
							NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountLink());
						}
					}
					_LinkFlag = false;
				}
			}
			else{
				LinkFaceBook();
			}
		}
	}
	#endregion
	
	#region authoriztion action
	/// <summary>
	/// The outcome is decided by whether the SDK now holds a token, not by result. A success
	/// follows the same link-or-login branching as OnFaceBookInit, and an empty token disables the
	/// title button.
	/// </summary>
	void OnFaceBookAuth(FB_Result result){
		NPopupMessageBox.ClosePopupMessageBox();
		_LoginFacekLoading = false;
		SPFacebook.OnAuthCompleteAction -= OnFaceBookAuth;
		
		string strDebugLog = string.Format("OnFaceBookAuth AccessToken - {0}", IsFaceBookAccessToken() ? "present" : "empty");
		Debug.Log(strDebugLog);
		
		if(IsFaceBookAccessToken()){
			m_FaceBookAuth.OathToken = SPFacebook.Instance.AccessToken;
			if(true == _LinkFlag){
				if(_PlatformType != PlatformCode.FaceBook){
					_LinkedPlatformType = PlatformCode.FaceBook;
					m_FaceBookAuth.OathToken = SPFacebook.Instance.AccessToken;
					if(null != NSession.sm_Session){
						NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountLink());
					}
				}
				_LinkFlag = false;
			}
			else{
				_PlatformType = PlatformCode.FaceBook;
				if(true == NSceneTitleRootGui.sm_Instance){
					NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(true);
				}
			}
		}
		else{
			Debug.Log("facebook Login -> false");
			if(true == NSceneTitleRootGui.sm_Instance){
				NSceneTitleRootGui.sm_Instance.UpdateAuthFinishedBtn(false);
			}			
		}
	}
	
	/// <summary>
	/// Always treats success as a link, whatever _LinkFlag says, and skips linking when Facebook is
	/// already the login platform. On failure it only logs the attempt.
	/// </summary>
	void OnLinkFaceBookAuth(FB_Result result){
		NPopupMessageBox.ClosePopupMessageBox();
		_LoginFacekLoading = false;
		SPFacebook.OnAuthCompleteAction -= OnLinkFaceBookAuth;
		
		string strDebugLog = string.Format("OnLinkFaceBookAuth AccessToken - {0}", IsFaceBookAccessToken() ? "present" : "empty");
		Debug.Log(strDebugLog);
		
		if(true == IsFaceBookAccessToken()){
			Debug.Log("facebook Login -> true");
			if(_PlatformType != PlatformCode.FaceBook){
				_LinkedPlatformType = PlatformCode.FaceBook;
				m_FaceBookAuth.OathToken = SPFacebook.Instance.AccessToken;
				if(null != NSession.sm_Session){
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AccountLink());
				}
			}
			_LinkFlag = false;
		}
		else{
			Debug.Log("Failed to log in");
		}
	}
	#endregion
	#endregion
}
