/*
 * Runs the promotion result scene. Start records the scene stage and shows the first selected
 * card's hero, then starts a coroutine. The coroutine waits for the cutscene, rebuilds the hero
 * from the promoted card, fills the result GUI, moves the camera to its end pose and shows a
 * success notice. The static sm_Instance lets the result GUI reach m_MaterialPlayer and send its
 * back button to ChangeToPreStage.
 */
using System.Collections;
using UnityEngine;

public class NPromotePresentManager : NManagerBase {
	public static NPromotePresentManager sm_Instance = null;
	
	public NPlayer                m_MainPlayer;
	
	/// <summary>
	/// NScenePromotePresentRootGui builds this player without a model, only to read the stats of
	/// the card before promotion.
	/// </summary>
	public NPlayer                m_MaterialPlayer; 
	
	public CinemaDirector.Cutscene m_CutScene;
	
	public NMainCamera            m_MainCamera;
	public GameObject             m_EndCamPos; // 연출이 끝나기 전에 이동할 카메라 종료 위치.
	public GameObject             m_EndCamTar; // 연출이 끝나기 전에 이동할 카메라 종료 타겟.
	
	protected override void Awake() {
		base.Awake();
		sm_Instance = this;
	}
	
	protected override void Start() {
		base.Start();
		
		// 세션 값 세팅.
		if (NSession.sm_Session) {
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_PromotePresent;
			// Pushing this stage lets ChangeToPreStage pop it again when leaving.
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		
		if (m_MainPlayer != null && NSession.sm_Session.m_SelectCardInstList.Count > 0) {
			NCardInstance card = NSession.sm_Session.m_SelectCardInstList[0];
			if (card != null) {
				m_MainPlayer.BuildPlayer(card);
				if (m_MainPlayer.m_Ai != null) {
					m_MainPlayer.m_Ai.AniState_Stand();
					m_MainPlayer.m_Ai.PlayAniState("idlestand", 0, 0f);
				}
			}
		}
		
		// 연출 시간 설정.
		float cutsceneDuration = 3f;
		// Without a cutscene the 3-second default stays, and the coroutine waits that long before
		// showing results.
		if (m_CutScene != null) {
			cutsceneDuration = m_CutScene.Duration;
		}
		
		StartCoroutine(PromotePresent(cutsceneDuration));
	}


	protected override void OnDestroy() {
		base.OnDestroy();
		sm_Instance = null;
	}

	//--------------------------------------------
	// Change Scene
	//--------------------------------------------
	public void ChangeToPreStage() {
		// The request is dropped while a screen fade is running.
		if (IsScreenFadePresent()) {
			return;
		}
		
		if (NSession.sm_Session != null) {
			NSession.sm_Session.PopSceneStage();
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
			LoadToSceneStage();
		}
	}
	
	//--------------------------------------------
	// Go Idle
	//--------------------------------------------
	public IEnumerator PromotePresent(float waitTime) {
		if (waitTime > 0f) {
			yield return new WaitForSeconds(waitTime);
		}

		if (m_MainPlayer) {
			// Looks the card up again by SelectCardGuid in the troop inventory, so the hero shown
			// after the wait reflects the stored card, which may differ from the one built in
			// Start.
			NCardInstance card = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			if (card != null) {
				m_MainPlayer.BuildPlayer(card);
				if (m_MainPlayer.m_Ai != null) {
					m_MainPlayer.m_Ai.AniState_Stand();
					m_MainPlayer.m_Ai.PlayAniState("idlestand", 0, 0f);
				}
			}
			
			if (NScenePromotePresentRootGui.sm_Instance) {
				NScenePromotePresentRootGui.sm_Instance.UpdatePromotePresentRootGuiForCard(m_MainPlayer); 
			}
		}
		
		if (m_MainCamera != null && m_EndCamPos != null && m_EndCamTar != null) {
			m_MainCamera.SetCameraMove(m_EndCamPos.transform.position, m_EndCamTar.transform.position, false, 0f);
			
			// idle 카메라처리.
			m_MainCamera.SetNextCameraState(NCameraState.CameraState_Idle);
		}
		
		NNotice.OpenNotice(NUtil.Localize("Label_Hero_Evolution_Success"));

		yield return null;
	}
}
