/*
 * Runs the real-time lobby scene: it picks a mode (normal, invade or visit) from the session
 * action, sets up that mode's GUI and decks, and in normal mode fires the user data requests and
 * queues the start-up popups. Start plays an optional cutscene and raises a return-camera flag,
 * and Update counts that flag down once no cutscene is playing before refitting the camera onto
 * the spawned players. Touching a player starts a single focus coroutine that moves the camera to
 * that player and re-arms the same countdown. Update also uses two 30-second timers to retry chat
 * server connections and post a random tip line into chat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NRtLobbyManager : NLobbyManager
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no lobby of this type is
	/// alive.
	/// </summary>
	public static NRtLobbyManager sm_RtInstance = null;
	
	public string 						m_LobbyInvadeRootGuiPath;
	public string 						m_LobbyVisitRootGuiPath;
	public NMainCamera					m_MainCamera;
	public GameObject[] 				m_DeckCamPosList;

	public CinemaDirector.Cutscene		m_StartUpCutScene;
	
	public GameObject 					m_InvadeBurnGroup;
	/// <summary>
	/// Created lazily by SetInvadeBurn, and only when m_InvadeBurnGroup is assigned; it stays null
	/// otherwise.
	/// </summary>
	protected	List<GameObject>		m_InvadeBurnList;
	public List<GameObject> InvadeBurnList { get { return m_InvadeBurnList; } }

	/// <summary>
	/// Countdown pair read in Update: when the flag is set and no cutscene plays, the time is
	/// reduced each frame and the camera is refitted once it reaches zero.
	/// </summary>
	private 	bool					m_ReturnMainCam = false;
	private 	float					m_ReturnMainCamTime = 0f;
	private float						fServerConnectTime = 0f;
	private float						fChatTooltipTime = 0f;
	
	private Coroutine					m_CamFocus;
	
	protected override void Awake()
	{
		base.Awake ();
		sm_RtInstance = this;
	}
	
	protected override void Start()
	{
		// The visit GUI path has to replace the main GUI before base.Start runs; nulling the
		// prefab makes the path the one used.
		if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_Visit)
		{
			m_MainGuiPrefab = null;
			m_MainGuiPath = m_LobbyVisitRootGuiPath;
			
			m_TopMenu = NTopMenu.TopMenu_AS_G_R_D;
		}
		
		base.Start ();
		
		if(m_StartUpCutScene != null)
		{
			m_StartUpCutScene.Play();
			
			m_ReturnMainCam = true;
			// A zero wait means the camera is refitted on the first frame after the cutscene stops
			// playing.
			m_ReturnMainCamTime = 0f;
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy ();
		
		sm_RtInstance = null;
	}
	
	protected void Update()
	{
		base.Update();

		// The countdown is frozen while the start-up cutscene plays, so a wait set during the
		// cutscene starts counting only after it ends.
		if((m_StartUpCutScene == null || m_StartUpCutScene.IsPlaying == false) && m_ReturnMainCam == true)
		{
			m_ReturnMainCamTime -= Time.deltaTime;
			if(0f >= m_ReturnMainCamTime)
			{
				m_ReturnMainCam = false;
				m_ReturnMainCamTime = 0f;
				
				InitMainCameraPosition();
			}
		}

		fServerConnectTime += Time.deltaTime;
		// The connect and tooltip calls reset their own timers, so each fires about every 30
		// seconds; an InitLobby call also restarts the connect timer.
		if(fServerConnectTime >= 30f)
			TryConnectChatServer();

		fChatTooltipTime += Time.deltaTime;
		if(fChatTooltipTime >= 30f)
			TryChatTooltip();

		if(NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.Check_UpdateAttendence();
		}
	}
	
	
	public void InitMainCameraPosition()
	{
		if(m_MainCamera != null)
		{
			// Null spawn slots are skipped, so the camera frames only the players that exist; an
			// empty list is still passed on.
			List<GameObject> lookTargetList = new List<GameObject>();
			if(m_SpawnObjList != null)
			{
				for(int i=0 ; i < m_SpawnObjList.Length ; ++i)
				{
					if(m_SpawnObjList[i] != null)
						lookTargetList.Add(m_SpawnObjList[i].gameObject);
				}
			}

			Vector3 upOffset = new Vector3(0f, 1.3f, 0f);
			Vector3 cameraPosOffset = new Vector3(0f, 2.6f, -10f);

			// The position offset passed in is (0, 1.3, -10) after subtracting the up offset,
			// paired with an up offset of (0, 1.3, 0).
			m_MainCamera.SetCameraFit(lookTargetList, 0f, cameraPosOffset-upOffset, upOffset);
		}
	}
	
	public void ReturnMainCameraPosition(float waitTime)
	{
		m_ReturnMainCam = true;
		m_ReturnMainCamTime = waitTime;
	}
	
	public override void InitLobby()
	{
		// 튜토 경우 체크
		if(NUserInstance.sm_Instance.IsForceTutorial() == true)
		{
			// 튜토 경우, 몹 정보, 업적 정보 요청
			if(NUserInstance.sm_Instance.Request_AdventureCrystalInfo(1, NLevelOfDifficulty.Easy) == true)
				return;
			
			if(NAchieveInven.sm_Instance != null &&	NAchieveInven.sm_Instance.Request_AchieveList(true) == true)
				return;		// 튜토 경우,, 업적 정보 요청
		}
		
		
		if(NSession.sm_Session)
		{
			if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_Invade)
			{
				// The action is reset to None, so a later InitLobby call takes the normal lobby
				// path.
				NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
				
				NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_LobbyInvade;
				NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
				
				// The existing main GUI is destroyed before the invade root GUI replaces it; with
				// an empty path no main GUI is left.
				if(m_MainGui != null)
				{
					Destroy(m_MainGui);
					m_MainGui = null;
				}
				
				if(string.IsNullOrEmpty(m_LobbyInvadeRootGuiPath) == false)
				{
					m_MainGui = SetMainGui(m_LobbyInvadeRootGuiPath);
				}
				
				SetTopMenuGui(NTopMenu.TopMenu_None);
				
				// Invade and visit both open on deck 1 and return before any of the normal lobby
				// requests or popups.
				SpawnMainDeckForInvade(1);
			
				return;
			}
			else if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_Visit)
			{
				NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;

				NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_LobbyVisit;
				NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
				
				SetTopMenuGui(NTopMenu.TopMenu_None);
				
				SpawnMainDeckForVisit(1);
				
				return;
			}
		}
		
		if(NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Lobby;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		
		////////////////////////////////////////////////
		// 각종 유저 정보 등 요청하기
		
		if(NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.DirtyFlag == true)
		{
			if(NSession.sm_Session != null)
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardInvenInfo());
		}
		
		if(NItemInven.sm_Instance != null && NItemInven.sm_Instance.Dirty == true)
		{
			if(NSession.sm_Session)
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListAll());
		}
		
		if(NSession.sm_Session != null && NSession.sm_Session.DirtyDisplay == true)
		{
			NSession.sm_Session.DirtyDisplay = false;
			
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_NotifyDisplay());
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventDisplay());	// 이벤트 배지 처리, 알림 배지와 약간 별개로 처리해주어야 할 듯. 지금 까진 잘 된다.
		}
		
		if(NAchieveInven.sm_Instance)
		{
			NAchieveInven.sm_Instance.Request_AchieveList(false);
		}
		
		if(NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.RequestExistedCardList(false);
		}
		
		if(NCollectionInven.sm_Instance != null)
		{
			NCollectionInven.sm_Instance.RequestCollectInfo(false);
		}
		
		if(NShopInven.sm_Instance)
		{
			NShopInven.sm_Instance.Request_ShopInfo();
		}
		
		if(NCardTroopInven.sm_Instance)
		{
			NCardTroopInven.sm_Instance.Request_TroopsDetailInfo(TroopType.Troop_Base);		// 강화화면에서 덱편성 정보를 기본 로비에서 보여주어야한다.~
		}
		
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild)
		{
			NGuildInven.sm_Instance.Start_Request_GuildWarSimpleInfo(false);
			NGuildInven.sm_Instance.Request_GuildSkillInfo(false, 0u);
		}
		
		SpawnMainTroops();
		RegistPopup();
		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.ProcessTutorial();

		bool bTutorial = false;
		if(NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
			bTutorial = true;

		// 튜토중에는 출석체크나 초대 Notify 나타나지 않음.
		if (bTutorial == true)
			StartCoroutine(CleanUpDialogForTutorial());

		if (bTutorial == false)
			SetInvadeNotifyPopup();		// 방금 전 침략 경과 알림. 침략 경보가 팝업 먼저 나온 뒤 나옴. 알림과 경보가 한번에 나오는 경우가 없도록 튜토 후 에만 실행되도록 수정함.
		TryConnectChatServer();
		if (NConfigManager.Review_Possible)
			NMessageBoxReview.OpenMessagReview();
	}

	/// <summary>
	/// Loops once per frame until the tutorial stops playing; it ends at once if the tutorial is
	/// not playing on entry.
	/// </summary>
	private IEnumerator CleanUpDialogForTutorial()
	{
		while(true)
		{
			if(NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
			{
				if(NAttendanceDlg.sm_Instance != null)
					Destroy(NAttendanceDlg.sm_Instance.gameObject);

				if(NLobbyNotifyManagerGui.sm_Instance != null)
					Destroy(NLobbyNotifyManagerGui.sm_Instance.gameObject);
			}
			else
				break;

			yield return new WaitForEndOfFrame();
		}

		yield return null;
	}

	public void RegistAttendence(bool bForcePush = false)
	{
		// Nothing is added while an attendance dialog already exists, which keeps a second copy
		// from being queued.
		if(NUserInstance.sm_Instance == null || NAttendanceDlg.sm_Instance != null || NPopupManager.sm_Instance == null)
			return;

		NUserInstance.AttendenceInstance kAttend = NUserInstance.sm_Instance.FindAttendence(0);
		if(kAttend != null && kAttend.NeedAttendenceCheck())
			NPopupManager.sm_Instance.Add_Popup("bundle/gui/achievement/NAttendanceDlgPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);

		bool bIsTutorial = false;
		if( (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsForceTutorial()) ||
		    (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying()) )
			bIsTutorial = true;

		// In the tutorial the attendance popup stays queued but is not shown unless bForcePush is
		// true; the current dialog is popped before the queue is pushed.
		if(bForcePush == true || bIsTutorial == false)
		{
			if(NManagerBase.sm_BaseInstance != null)
				NManagerBase.sm_BaseInstance.PopDialog();

			NPopupManager.sm_Instance.PushPopup();
		}
	}

	public void RegistPopup()
	{
		if(NPopupManager.sm_Instance == null)
			return;

		if( NAdventureSchoolPopup.sm_Instance == null )
			NAdventureSchoolPopup.Push();

		RegistAttendence();

		if( NShopInven.sm_Instance != null &&
			NConstants.sm_Instance != null )
		{
			// The form is read and then reset to None, so each value produces at most one popup;
			// each popup is added only if its dialog is not already open.
			NShopInven.InLotteryForm lastForm = NShopInven.sm_Instance.LotteryFrom;
			
			NShopInven.sm_Instance.LotteryFrom = NShopInven.InLotteryForm.None;
			
			switch(lastForm)
			{
			case NShopInven.InLotteryForm.Post:
				
				if(NPostBoxGui.sm_NPostBoxGui == null)
					NPopupManager.sm_Instance.Add_Popup("bundle/gui/post/NPostBoxPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
				
				break;
				
			case NShopInven.InLotteryForm.Achievement:
				
				if(NAchieveDlgGui.sm_Instance == null)
					NPopupManager.sm_Instance.Add_Popup("bundle/gui/achievement/NAchievementDlgPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
				
				break;
				
			case NShopInven.InLotteryForm.AdvSchool:
				if(NAdventureSchoolDlgGui.sm_Instance == null)
					NPopupManager.sm_Instance.Add_Popup("bundle/gui/achievement/NPanelAdvSchoolDlgPrefab.prefab", NSceneStage.SceneStage_Lobby, 0.2f);
				
				break;
			}
		}

		NLobbyNotifyManagerGui.PushPopup(false);

		NPopupManager.sm_Instance.PushPopup();
	}

	public override void OnTouch_Player (NPlayer player)
	{
		if(player == null)
			return;
		
		// 카메라 쫓아댕기는 동선을 코드에서는 처리하고,
		if(m_CamFocus != null)
		{
			// Only one focus coroutine runs at a time: a new touch cancels the previous camera
			// move.
			StopCoroutine(m_CamFocus);
			m_CamFocus = null;
		}
		m_CamFocus = StartCoroutine(OnTouch_PlayerCo(player));
	}
	
	private IEnumerator OnTouch_PlayerCo(NPlayer player)
	{
		while(m_StartUpCutScene != null && m_StartUpCutScene.IsPlaying == true)
			yield return new WaitForEndOfFrame();

		if(m_MainCamera != null)
		{
			Vector3 startCamPos = Vector3.zero;

			// The player's slot index selects the matching deck camera start point. If no slot
			// matches or that entry is missing, the move starts from Vector3.zero.
			for(int i=0 ; i < m_SpawnObjList.Length ; ++i)
			{
				if(m_SpawnObjList[i] != player)
					continue;

				if(m_DeckCamPosList != null && i < m_DeckCamPosList.Length && m_DeckCamPosList[i] != null)
					startCamPos = m_DeckCamPosList[i].transform.position;

				break;
			}

			m_MainCamera.SetCameraMove(startCamPos, player.GetHitPosition(), false, 0f);
			// The camera goes back to the overview fit 4 seconds after the move starts, or 4
			// seconds after the cutscene ends.
			ReturnMainCameraPosition(4.0f);
		}
		
		if(NConstants.sm_Instance != null)
		{
			player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
		}

		yield return null;
	}

	public override void OnNotify_SimpleTap(GameObject pickedObject)
	{
		// A tiny wait makes the camera go back on the next unpaused frame.
		ReturnMainCameraPosition(0.01f);
	}

	private void SetInvadeNotifyPopup()
	{
		if(NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_Invade_history != null)
		{
			// The popup shows only for a real history entry (seq above zero) whose target nickname
			// differs from the stored one. Storing the nickname keeps the same result from being
			// shown again.
			if(NUserInstance.sm_Instance.m_Invade_history.history_seq > 0 && NUserInstance.sm_Instance.m_Invade_history.target_nick_name != NConfigManager.LastInvadeNickName)
			{
				NConfigManager.LastInvadeNickName = NUserInstance.sm_Instance.m_Invade_history.target_nick_name;
				
				GameObject invadePopupObj = CreateGui("bundle/gui/invade/NPanelInvadeNotifyPopup.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
				if(invadePopupObj != null)
				{
					NPanelInvadeNotifyPopup popup =  invadePopupObj.GetComponent<NPanelInvadeNotifyPopup>();
					
					if(popup != null)
						popup.Invade_history = NUserInstance.sm_Instance.m_Invade_history;
					
					SetInvadeBurn(true);
					
					// The history is cleared only when the popup object was created; if creation
					// fails, the next call tries again.
					NUserInstance.sm_Instance.m_Invade_history = null;
				}
			}
		}
	}
	
	public void SetInvadeBurn(bool show)
	{
		if(show)
		{
			if(m_InvadeBurnGroup != null && m_InvadeBurnList == null)
			{
				m_InvadeBurnList = new List<GameObject>();
			}
			
			GameObject prefab = AssetLoader.LoadAsset<GameObject>("bundle/shape/effect/sceneEff/fx_bg_lobbylv1.prefab",true, GameLoad.CachingType.Mortality_LoadStep);
			
			if(prefab != null && m_InvadeBurnList != null)
			{
				// One effect instance is placed at each child's position and rotation. Each call
				// with true appends a new set, while false destroys every instance and empties the
				// list.
				for(int i=0; i<m_InvadeBurnGroup.transform.childCount; i++)
				{
					Transform child = m_InvadeBurnGroup.transform.GetChild(i);
					if(child == null)
						continue;
					
					GameObject burnObj = Instantiate(prefab);
					burnObj.transform.position = child.position;
					burnObj.transform.rotation = child.rotation;
					
					m_InvadeBurnList.Add(burnObj);
				}
			}
		}
		else
		{
			if(m_InvadeBurnList != null)
			{
				for(int n=0; n<m_InvadeBurnList.Count; n++)
				{
					Destroy(m_InvadeBurnList[n]);
				}
				m_InvadeBurnList.Clear();
			}
		}
	}

	public void TryConnectChatServer()
	{
		// Resetting first means a manual call also pushes the next automatic retry 30 seconds
		// away.
		fServerConnectTime = 0f;

		if(NetManager.sm_Instance != null)
		{
			if(NetManager.sm_Instance.IsConnect == false)
			{
				if(NSession.sm_Session != null)
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ChatServerList());
			}

			// Guild chat is reconnected on its own, independent of the main chat connection, and
			// only for users in a guild.
			if(NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild == true && NetManager.sm_Instance.IsConnect_Guild == false)
			{
				if(NSession.sm_Session != null)
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ChatGuildServerList());
			}
		}
	}
	public void TryChatTooltip()
	{
		fChatTooltipTime = 0f;
		//임시팁카운터
		int iLevelLowCount 		= 10;
		int iLevelHighCount 	= 10;
		int iAllCount 			= 27;
		
		// The integer Random.Range excludes its upper bound, so these give 1–9, 1–9 and 1–26.
		int iLevelLowIndex 		= 	UnityEngine.Random.Range(1, iLevelLowCount);
		int iLevelHighIndex 	= 	UnityEngine.Random.Range(1, iLevelHighCount);
		int iAllIndex 			= 	UnityEngine.Random.Range(1, iAllCount);
		
		if(NUserInstance.sm_Instance != null)
		{
			string strTip = string.Empty;
			
			if(NUserInstance.sm_Instance.UserLevel <= 10)
			{
				int iRanDomIndex = UnityEngine.Random.Range(1, 10);
				// The roll is 1–9, and its four even values pick a general tip, so a low-level
				// user gets one 4 times in 9, or else a tip from their level band. Users above
				// level 15 always get a general tip.
				if(iRanDomIndex % 2 == 0)
					strTip = NUtil.Localize(string.Format("Message_TipAll_{0}",iAllIndex));
				else
					strTip = NUtil.Localize(string.Format("Message_Tip10_{0}",iLevelLowIndex));
			}
			else if(NUserInstance.sm_Instance.UserLevel > 10 && NUserInstance.sm_Instance.UserLevel <= 15)
			{
				int iRanDomIndex = UnityEngine.Random.Range(1, 10);
				if(iRanDomIndex % 2 == 0)
					strTip = NUtil.Localize(string.Format("Message_TipAll_{0}",iAllIndex));
				else
					strTip = NUtil.Localize(string.Format("Message_Tip15_{0}",iLevelHighIndex));
			}
			else
			{
				strTip = NUtil.Localize(string.Format("Message_TipAll_{0}",iAllIndex));
			}
			
			tsChatData chatData = new tsChatData();
			// The tip is prefixed with a colour tag and "Tip!" and added to chat as type 4.
			chatData.chat = string.Format("[ffdf3e]{0} {1}", "Tip!", strTip);
			chatData.chat_type = 4;
			
			NChatManager.Add_Chat(chatData, false);
		}

	}
}
