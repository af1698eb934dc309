/*
 * Runs the hero scene: Start reads the session's pending action and previous scene stage to choose
 * between opening straight into one hero's detail view or the deck view, applies any troop in, out
 * or move result, and plays the intro cutscene. Update waits until the deck view's cutscene has
 * stopped and then fits the camera once to the current camp formation's objects, with m_InitCamera
 * preventing a second fit. SetHeroDetailCamera and SetTroopEditCamera switch between a close-up on
 * m_PlayerDetail and wider framings. The ChangeTo methods set the session's target stage and call
 * LoadToSceneStage; ChangeToPreStage first steps back from detail to deck view where it can. The
 * empty virtual spawn methods and GetTroopType are left for derived classes.
 */
using System.Collections;
using System.Collections.Generic;
using CinemaDirector;
using UnityEngine;

public class NHeroManager : NManagerBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no hero scene is loaded.
	/// </summary>
	public static NHeroManager			sm_Instance				= null;
	public static NHeroManager Instance() { return sm_Instance; }

	/// <summary>
	/// Gives the camera over to the cutscene by setting its state to None, then restarts the
	/// cutscene from its beginning. Clearing m_InitCamera lets Update fit the camera to the camp
	/// again once this cutscene stops.
	/// </summary>
	public void							SetCameraForDirectDetail()
	{
		if(m_MainCamera)
		{
			m_MainCamera.SetNextCameraState(NCameraState.CameraState_None);
			m_MainCamera.SetCameraNone();
		}

		if(m_PresentCutScene)
		{
			m_PresentCutScene.Stop();
			m_PresentCutScene.Play();
			m_InitCamera = false;
		}
	}

	public NPlayer[]					m_PlayerList			= null;
	protected bool						m_SkipSpawnEff			= false;
	public NTroopsNo					m_SpawnTroopsNo			= NTroopsNo.TroopsNo_1;
	public NUpdateCardInstInfo			m_selectCard			= null;

	public Cutscene						m_PresentCutScene		= null;
	public NMainCamera					m_MainCamera			= null;
	public GameObject					m_CamPosDetail			= null;
	public GameObject					m_CamTarDetail			= null;
	/// <summary>
	/// The x value caps zoom distance in deck view and the y value caps it in detail view;
	/// SetHeroDetailCamera switches between them.
	/// </summary>
	public Vector2						m_MainCamMax			= new Vector2(100f, 180f);
	public GameObject					m_PlayerDetailObj		= null;
	public GameObject					m_CampGroupObj			= null;
	public GameObject[]					m_CampTypeList			= null;

	/// <summary>
	/// True when the scene opened in detail view with Item or Invade as the previous stage;
	/// ChangeToPreStage then leaves the scene instead of returning to deck view.
	/// </summary>
	protected bool						m_DirectDetail			= false;
	/// <summary>
	/// Camera position saved on entering detail view and restored on leaving it.
	/// </summary>
	protected Vector3					m_CamPosBackup			= Vector3.zero;
	protected NPlayer					m_PlayerDetail			= null;
	/// <summary>
	/// Guards the one-time camp camera fit in Update; SetHeroDetailCamera sets it and
	/// SetCameraForDirectDetail clears it.
	/// </summary>
	protected bool						m_InitCamera			= false;
	/// <summary>
	/// Added to the hero's position to get the camera target, so by default the camera aims 65
	/// units above the hero.
	/// </summary>
	public Vector3						m_CamTarOffset			= new Vector3(0f, 65f, 0f);
	/// <summary>
	/// Raised by SetEmotionSignal and cleared on the next Update, so any number of signals within
	/// one frame cause only one ability GUI refresh.
	/// </summary>
	protected bool						m_EmotionSignal			= false;

	public bool							DirectDetail			{ get { return m_DirectDetail; } set { m_DirectDetail = value; } }

	public NPlayer						PlayerDetail			{ get { return m_PlayerDetail; } }

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		SetCurrentStage(NSceneStage.SceneStage_Hero);

		// A hero-detail action always skips the spawn effect, but it counts as direct detail only
		// when the previous stage was Item or Invade.
		if(NSession.sm_Session != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
		{
			m_SkipSpawnEff = true;
			switch(NSession.sm_Session.LastSceneStage())
			{
				case NSceneStage.SceneStage_Item:
				case NSceneStage.SceneStage_Invade:
					m_DirectDetail = true;
					break;
			}
		}

		if(NSession.sm_Session.SessionAction != NSessionAction.SessionAction_TroopOut && NHeroDeckInfoGui.sm_Instance)
		{
			NHeroDeckInfoGui.sm_Instance.OnChange_TroopNo((int)NCardTroopInven.sm_Instance.SelectedTroopsNo);
		}

		if(NUserInstance.sm_Instance != null)
		{
			NUserInstance.sm_Instance.ProcessTutorial();
		}

		if(NSession.sm_Session != null)
		{
			switch(NSession.sm_Session.SessionAction)
			{
				case NSessionAction.SessionAction_TroopIn:
				{
					// 업데이트 해준다.
					if(NHeroDeckInfoGui.sm_Instance)
					{
						NHeroDeckInfoGui.sm_Instance.UpdateTroopIn();
					}

					// The action is reset so that reloading the scene does not apply the same
					// troop change again.
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;

					SetTroopEditCamera();
				}
				break;
				case NSessionAction.SessionAction_TroopOut:
				{
					// The card is looked up by the guid the session stored. If it is missing, a
					// notice is shown and the rest of Start is skipped, including the detail-mode
					// coroutine and the cutscene.
					NCardInstance cardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
					if(cardInstance == null)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NotExistCard"), null);
						return;
					}

					// The card's current troop number for this manager's troop type is passed in,
					// so derived managers with another troop type move cards in their own troop.
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsCardChange(cardInstance, GetTroopType(), cardInstance.GetTroopNo(GetTroopType()), 0));
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
				}
				break;
				case NSessionAction.SessionAction_TroopMove:
				{
					// 업데이트 해준다.
					if(NHeroDeckInfoGui.sm_Instance)
					{
						NHeroDeckInfoGui.sm_Instance.UpdateTroopIn();
					}

					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;

					SetTroopEditCamera();
				}
				break;
			}
		}

		// The mode is chosen at the end of this frame; see OpenHeroDetailMode.
		StartCoroutine(OpenHeroDetailMode());

		// The cutscene is not started when opening in detail view; ChangeToPreStage plays it later
		// through SetCameraForDirectDetail.
		if(m_PresentCutScene != null && NSession.sm_Session != null && NSession.sm_Session.SessionAction != NSessionAction.SessionAction_HeroDetail)
		{
			m_PresentCutScene.Play();
		}

		m_selectCard = null;

		if(NShopPackageInven.sm_Instance != null)
		{
			NShopPackageInven.sm_Instance.ProcessPopup(NPackageDlg.PackageType.Hero);
		}
	}

	public IEnumerator OpenHeroDetailMode()
	{
		// Waits for the end of the frame so the GUI mode is set after every Start in this frame
		// has run.
		yield return new WaitForEndOfFrame();

 		if(NSession.sm_Session != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
 		{
			if(NSceneHeroRootGui.sm_Instance != null)
			{
				NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Detail);
			}
 		}
 		else if(NSceneHeroRootGui.sm_Instance != null)
 		{
			NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck, false);
 		}
	}

	protected override void OnDestroy()
	{
		// Calls ClearNewCard on the troop dictionary before the base teardown, only when the troop
		// inventory and its dictionary both exist.
		if(NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			NCardTroopInven.sm_Instance.TroopDic.ClearNewCard();
		}

		base.OnDestroy();

		sm_Instance = null;
		m_selectCard = null;
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();

		// True on the first frame where the GUI is in deck view, no fit has been done yet, and the
		// cutscene exists but has stopped.
		if(NSceneHeroRootGui.sm_Instance != null && NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Deck &&
		   !m_InitCamera && m_PresentCutScene && !m_PresentCutScene.IsPlaying)
		{
			m_InitCamera = true; // 혹시 모르니 다시 불리지 않도록 한다.
			NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(NCardTroopInven.sm_Instance.SelectedTroopType, NCardTroopInven.sm_Instance.SelectedTroopsNo);
			// A troop with no camp formation falls back to FormationType_32, so a set of camp
			// objects is still looked up.
			if(campType == NFormationType.FormationType_NONE)
			{
				campType = NFormationType.FormationType_32;
			}

			List<GameObject> goList = new List<GameObject>();
			if(sm_Instance != null)
			{
				GameObject[] goArray = GetCampObjList(campType);
				if(goArray != null)
				{
					goList.AddRange(goArray);
				}
			}

			if(goList != null && goList.Count > 0)
			{
				// Fits the camera to every camp object while keeping its current direction from
				// the detail target; with no objects it only turns to face the target from where
				// it is.
				m_MainCamera.SetCameraFit(goList, 0f, m_MainCamera.CamPos - m_CamTarDetail.transform.position, m_CamTarDetail.transform.position);
			}
			else
			{
				m_MainCamera.SetCameraMove(m_MainCamera.CamPos, m_CamTarDetail.transform.position, false);
			}
		}

		if(m_EmotionSignal)
		{
			m_EmotionSignal = false;
			NSceneHeroV3RootGui rootgui = null;
			if(NSceneHeroRootGui.sm_Instance != null)
			{
				// The ability GUI is refreshed only when the root GUI is the V3 type; otherwise
				// the signal is dropped.
				rootgui = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
			}

			if(rootgui != null && rootgui.m_HeroDeckAbilityGui != null)
			{
				rootgui.m_HeroDeckAbilityGui.UpdateHeroDeckAbilityGui(GetTroopType(), false);
			}
		}
	}

	public override void OnNotify_CameraZoom()
	{
		if(m_PlayerDetail != null && m_MainCamera != null)
		{
			float zoomRatio = m_MainCamera.GetZoomRatio();

			Vector3 pos01 = m_PlayerDetail.GetHitPosition();
			Vector3 pos02 = m_PlayerDetail.GetViewPosition();
			// Blends the two positions by zoom ratio: 1 gives the hit position and 0 the view
			// position. For example, hit y=2, view y=1 and ratio 0.25 give y=1.25, and the default
			// offset raises the target to 66.25.
			Vector3 finalPos = pos01 * zoomRatio + pos02 * (1f - zoomRatio);

			m_MainCamera.CamTarPos = finalPos + m_CamTarOffset;
		}
	}

	public void SetHeroDetailCamera(bool detailCam)
	{
		if(m_MainCamera == null || m_CamPosDetail == null || m_CamTarDetail == null)
		{
			return;
		}

		if(detailCam)
		{
			m_InitCamera = true; // 혹시 모르니 다시 불리지 않도록 한다.

			if(m_PresentCutScene != null && m_PresentCutScene.IsPlaying)
			{
				// Jumping to the cutscene's end first leaves the camera where the cutscene would
				// finish before it is stopped.
				m_PresentCutScene.SetRunningTime(m_PresentCutScene.Duration); // 끝 정보로 가도록
				m_PresentCutScene.Stop();
			
			}

			// m_PlayerDetail must be set before this is called with true, since it is used below
			// without a null check.
			m_MainCamera.m_ZoomDistMax = m_MainCamMax.y;

			m_CamPosBackup = m_MainCamera.CamPos;

			List<GameObject> goList = new List<GameObject>();
			goList.Add(m_PlayerDetail.gameObject);

			Vector3 targetPos = m_PlayerDetail.GetHitPosition() + m_CamTarOffset;
			// The camera keeps the direction from the target to the m_CamPosDetail anchor, so the
			// anchor sets the viewing angle and the fit sets the distance.
			m_MainCamera.SetCameraFit(goList, 0f, m_CamPosDetail.transform.position - targetPos, targetPos);

			Vector3 fitLimit = Vector3.zero;
			fitLimit.x = 1.8f;
			// Detail view allows 1.8 of horizontal auto-pan with a 0.45 step, a quarter of the
			// limit; deck view uses 2.2 and 0.55.
			m_MainCamera.SetCameraAutoPan(true, fitLimit / 4f, fitLimit);
		}
		else
		{
			m_MainCamera.m_ZoomDistMax = m_MainCamMax.x;

			Vector3 fitLimit = Vector3.zero;
			fitLimit.x = 2.2f;
			m_MainCamera.SetCameraAutoPan(true, fitLimit / 4f, fitLimit);

			if(m_PresentCutScene != null && m_PresentCutScene.IsPlaying)
			{
				// While the cutscene is playing it keeps control of the camera, and the saved
				// position is not restored.
				return;
			}

			m_MainCamera.SetCameraMove(m_CamPosBackup, m_CamTarDetail.transform.position, false);
		}
	}

	public void SetTroopEditCamera()
	{
		if(m_MainCamera == null || m_CamTarDetail == null)
		{
			return;
		}

		const float _MaxDist		= 12f;

		Vector3 targetPos = m_CamTarDetail.transform.position;
		Vector3 camPos = new Vector3(0f, 10f, -5f);

		// Places the camera 12 units from the target toward the fixed point (0, 10, -5). With the
		// target at the origin the direction is about (0, 0.894, -0.447), which puts the camera
		// near (0, 10.73, -5.37).
		m_MainCamera.SetCameraMove((camPos - targetPos).normalized * _MaxDist + targetPos, targetPos, false);
	}

	public virtual void ChangeToPreStage()
	{
		if(IsScreenFadePresent())
		{
			return;
		}

		// Coming back from a game always leads to the adventure stage, after popping the game
		// stage off the stack.
		if(NSession.sm_Session.LastSceneStage() == NSceneStage.SceneStage_Game)
		{
			NSession.sm_Session.PopSceneStage();
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Aventure;
		}
		else
		{
			// In detail view, unless it was a direct detail, the first back press only switches to
			// deck view and the scene is kept.
			if(!m_DirectDetail && NSceneHeroRootGui.sm_Instance != null && NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
			{
				bool direstDetail = false;
				if(NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
				{
					direstDetail = true;
				}

				NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck);

				// A detail view opened by the session action never spawned the deck or played the
				// cutscene, so both are done now.
				if(direstDetail)
				{
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;

					SetSpawnDeckList(m_SpawnTroopsNo);
					SetCameraForDirectDetail();
				}
				return;
			}
			else
			{
				// Otherwise the scene is left, and the stage popped from the session's stack
				// becomes the target.
				m_DirectDetail = false;
				if(NSession.sm_Session)
				{
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
					NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
				}
			}
		}

		LoadToSceneStage();
	}

	public void ChangeToItem()
	{
		if(NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Item;
		}

		LoadToSceneStage();
	}

	public void ChangeToItemEnhance()
	{
		if(NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemEnhance;
		}

		LoadToSceneStage();
	}

	public virtual void ChangeToDetail()
	{
		if(NSession.sm_Session)
		{
			NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Detail;
		}
		LoadToSceneStage();
	}

	public void ChangeToGameView()
	{
		if(NSession.sm_Session != null)
		{
			// The selection is rebuilt every time: detail view sends only the hero shown in
			// detail, and deck view sends every card in the selected base troop.
			NSession.sm_Session.m_SelectCardInstList.Clear();
			if(NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
			{
				if(NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.PlayerDetail != null && NRtHeroManager.sm_RtInstance.PlayerDetail.CardInst != null)
				{
					NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NRtHeroManager.sm_RtInstance.PlayerDetail.CardInst.Card_Seq);
					if(cardInst != null)
					{
						NSession.sm_Session.m_SelectCardInstList.Add(cardInst);
					}
				}
			}
			else
			{
				NCardInstance[] deckCardArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
				// An empty deck shows a notice and returns before SendStartGameView, leaving the
				// selection list empty.
				if(deckCardArray == null || deckCardArray.Length == 0)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "덱에 배치된 영웅이 없습니다.", null);
					return;
				}

				foreach(NCardInstance cardInstance in deckCardArray)
				{
					if(cardInstance != null)
					{
						NSession.sm_Session.m_SelectCardInstList.Add(cardInstance);
					}
				}
			}
		}

		NStageInstance.sm_Instance.SendStartGameView();
	}

	public virtual void SetSpawnDeckList(NTroopsNo troopsNo, byte deck_slot_pos = 0)
	{
	}

	public virtual void SetSpawnDeckList(NTroopsNo troopsNo, NFormationType troopsType, byte deck_slot_pos)
	{
	}

	public virtual void RemovePlayerList()
	{
	}

	/// <summary>
	/// Returns the first non-null player whose card group matches, or null when the list is null or
	/// nothing matches.
	/// </summary>
	public NPlayer FindPlayerByGroup(int group)
	{
		if(m_PlayerList == null)
		{
			return null;
		}

		foreach(NPlayer player in m_PlayerList)
		{
			if(player == null)
			{
				continue;
			}

			if(player.CardInst != null && player.CardInst.CardData != null && player.CardInst.CardData.m_CardGroup == group)
			{
				return player;
			}
		}

		return null;
	}

	public virtual TroopType GetTroopType()
	{
		return TroopType.Troop_Base;
	}

	// 자원 로딩이 완료되면, UI를 띄운다.
	public override void OnEndInstanceAssetLoad()
	{
		if(NSceneHeroRootGui.sm_Instance != null)
		{
			NSceneHeroRootGui.sm_Instance.BuildDetailGui();
		}
	}

	public GameObject[] GetCampObjList(NFormationType campType)
	{
		NGameObjList campGameObj = null;
		// The index is the formation value minus one, floored at 0; for example a value of 3 gives
		// index 2. Any index past the end of m_CampTypeList returns null.
		int j = Mathf.Clamp((int)campType - 1, 0, (int)campType);
		if(j < m_CampTypeList.Length)
		{
			campGameObj = m_CampTypeList[j].GetComponent<NGameObjList>();
		}

		if(campGameObj != null)
		{
			return campGameObj.m_GameObjs;
		}

		return null;
	}

	public void SetEmotionSignal()
	{
		m_EmotionSignal = true;
	}
}
