/*
 * Drives the card detail scene: it builds a preview card from the session's selected card index,
 * loads its model assets, sets up the detail player and camera, and hands control to other scenes.
 * Start stores the stage being left and pushes the detail stage. StartSceneDetail creates a level
 * 30 instance, UpdateSceneDetail starts asset loading, and the load callback runs
 * UpdateDetailPlayerCo, which builds the player and then starts the detail GUI. AddCardLevel and
 * AddCardEnhance clamp the preview values, rebuild abilities and copy them into the session so
 * later scenes see them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NBookCharDetailManager : NManagerBase
{
	public static NBookCharDetailManager sm_Instance = null;
	public NPlayer m_DetailPlayer = null;
	public NCardInstance m_CardInstance = null ;
	protected NCardData m_CharData = null ;

	public NMainCamera m_MainCamera = null;						// 카메라
	public CinemaDirector.Cutscene m_PresentCutScene = null;	// 선물 컷씬
	public Vector3 m_CamTarOffset = Vector3.zero;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		if( NSession.sm_Session )
		{
			// The stage being left is copied into ToSceneStage before CurrentStage is overwritten
			// with the detail stage, which is then pushed onto the session's stage stack.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_BooksDetail;
			NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
		}

		base.Start();

		if (m_PresentCutScene != null)
			m_PresentCutScene.Play();
		StartCoroutine(WaitForPlayerChestLookCo());

		if (m_MainCamera != null)
		{
			Vector3 aim_pos = Vector3.zero;
			if (NSceneBooksDetailRootGui.sm_Instance != null && NSceneBooksDetailRootGui.sm_Instance.m_WgCamCenter != null)
			{
                aim_pos = m_MainCamera.m_Camera.ScreenToWorldPoint(m_MainCamera.m_Camera.transform.InverseTransformPoint(NSceneBooksDetailRootGui.sm_Instance.m_WgCamCenter.transform.localPosition));
			}
			// x is forced to 1.5 whether or not the widget was found; SetCameraAutoPan gets a
			// quarter of the aim point and the aim point itself, so an aim of (1.5, 2, 8) also
			// passes (0.375, 0.5, 2).
			aim_pos.x = 1.5f;
			m_MainCamera.SetCameraAutoPan(true, aim_pos / 4, aim_pos);
		}
	}

	protected override void OnDestroy()
	{
		sm_Instance = null;
		m_CardInstance = null;
	}

	protected override void Update()
	{
		base.Update();
	}

    public override void OnNotify_CameraZoom()
    {
        // 화면 확대/축소 시, 카메라 타깃 위치를 조정함.
        if (m_MainCamera != null && m_DetailPlayer != null)
        {
            // The target is blended by zoom ratio: at 0 it is the view position, at 1 the hit
            // position, and at 0.25 it lies a quarter of the way from view toward hit; the offset
            // is added after blending.
            float fRatio = m_MainCamera.GetZoomRatio();

            Vector3 vTargetPos = m_DetailPlayer.GetHitPosition();
            Vector3 vViewPos = m_DetailPlayer.GetViewPosition();
            Vector3 vCurPos = vTargetPos * fRatio + vViewPos * (1f - fRatio);
            m_MainCamera.CamTarPos = vCurPos + m_CamTarOffset;
        }
    }

    public void ChangeToPreSceneStage()
    {
        if (IsScreenFadePresent())
            return;

        NSceneStage p_stage = NSceneStage.SceneStage_BooksDetail;
        // When LastSceneStage reports the game stage, one entry is popped and discarded and the
        // adventure stage is used; otherwise the popped value itself becomes the destination.
        if( NSession.sm_Session.LastSceneStage() == NSceneStage.SceneStage_Game)
        {
            NSession.sm_Session.PopSceneStage();
            p_stage = NSceneStage.SceneStage_Aventure;
        }
        else
        {
            p_stage = NSceneStage.SceneStage_BooksDetail;
            if (NSession.sm_Session != null)
                p_stage = NSession.sm_Session.PopSceneStage();
        }

        NSession.sm_Session.ToSceneStage = p_stage;
        LoadToSceneStage();
    }

    // 레벨 프로모션 씬으로 넘김.
    public void ChangeToEvoultionDetail()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_PromoteDetail;
        LoadToSceneStage();
    }

	public void UpdateSceneDetail(NCardInstance cardInst)
	{
		m_CardInstance = cardInst;
		if (m_CardInstance == null)
		{
			Debug.Log("UpdateSceneDetail::CardInstance is null");
			return;
		}
		StartInstanceAssetModelLoading(cardInst.m_CardData);
	}

	public override void OnEndInstanceAssetLoad()
	{
		// LoadInstanceAssets가 끝나면 이곳으로 자동으로 들어오니 특별한 처리가 필요하면 여기에 할 것
		StartCoroutine(UpdateDetailPlayerCo());
	}

	public void StartSceneDetail()
	{
		if (NSession.sm_Session && NDataManager.sm_Instance)
		{
            m_CharData = NDataManager.sm_Instance.FindCardData(NSession.sm_Session.m_SelectCardDataIndex);
			// A fresh instance is built from the card table entry with card_seq set to 1, and its
			// level is then set to 30, the highest value AddCardLevel allows.
			m_CardInstance = new NCardInstance(m_CharData.m_CardIndex);
            m_CardInstance.BaseInfo.card_seq = (ObscuredULong)1;
		}

        m_CardInstance.Level = 30;
		if (m_CardInstance != null)
		{
			UpdateSceneDetail(m_CardInstance);
		}
    }

	/// <summary>
	/// Reached through OnEndInstanceAssetLoad once assets are loaded; HP and mana are set to their
	/// computed maximums after BuildPlayer so the preview starts full, and the detail GUI coroutine
	/// starts 0.2 seconds later.
	/// </summary>
	public IEnumerator UpdateDetailPlayerCo()
	{
		if (m_CardInstance == null)
			yield return null;

		if (m_DetailPlayer)
		{
			m_DetailPlayer.BuildPlayer(m_CardInstance, false, null, false);		// 플레이어 속성 확보
			m_DetailPlayer.m_Ability.Hp = m_DetailPlayer.m_Ability.GetTotalLifeMax(null);
			m_DetailPlayer.m_Ability.Mana = m_DetailPlayer.m_Ability.GetTotalManaMax(null);
			m_DetailPlayer.SetTeamFlag(NTeamFlag.User);

			// 카드 이미지 LOD 켜는 경우, 로비/던전과 같이 카메라 이동이 거의 없는 화면에서 카드 돌리기 할 때
			// 이미지가 왔다갔다 한다. 그래서 카드 디테일화면에서 그냥 꺼놓는다.
			m_DetailPlayer.SetUseLOD(false);

			if (m_DetailPlayer.m_Ai != null)
			{
				m_DetailPlayer.m_Ai.AniState_Stand(1);
				m_DetailPlayer.m_Ai.PlayAniState("idlestand", 0,
					0);
				m_DetailPlayer.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
			}
		}

		yield return new WaitForSeconds(0.2f);

		if( NSceneBooksDetailRootGui.sm_Instance ) // Gui Mark Active
			StartCoroutine(NSceneBooksDetailRootGui.sm_Instance.UpdateGuiCo());

		yield return null;
	}

	public void AddCardLevel(int nAddLv)
	{
		if (m_CardInstance != null)
		{
			// Clamped to 1..30, so level 29 with +5 gives 34 and is stored as 30; if the clamped
			// value equals the current level, nothing is rebuilt or copied.
			int nLevel = m_CardInstance.Level + nAddLv;
			if (nLevel <= 1)
				nLevel = 1;
			if (nLevel >= 30)
				nLevel = 30;
			if (m_CardInstance.Level == nLevel)
				return;

			m_CardInstance.Level = nLevel;
		}

		{
			if (m_DetailPlayer)
			{
				// Abilities are rebuilt from the instance so the shown stats follow the new value,
				// and the session keeps it for scenes opened later.
				if (m_DetailPlayer.m_Ability != null)
					m_DetailPlayer.m_Ability.BuildAbility(m_CardInstance);

				if (NSession.sm_Session != null)
				{
					NSession.sm_Session.m_SelectCardLevel = m_CardInstance.Level;
				}
			}
		}
	}

	public void AddCardEnhance(int nAddEnhance)
	{
		if (m_CardInstance != null)
		{
			// Clamped to 0 below and set to 5 once it reaches MAX_CARD_ENHANCE_LEVEL; the value is
			// stored by converting it to enhance points with the card grade through
			// Enhance2EnhancePoint.
			int nEnhance = m_CardInstance.GetCardEnhance() + nAddEnhance;
			if (nEnhance <= 0)
				nEnhance = 0;

			if (nEnhance >= NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
				nEnhance = 5;

			if (m_CardInstance.GetCardEnhance() == nEnhance)
				return;

			m_CardInstance.SetEnchancePoint((int)NCardData.Enhance2EnhancePoint((ushort)m_CardInstance.GetCardGrade(), (ushort)nEnhance));
		}

		{
			if (m_DetailPlayer)
			{
				if (m_DetailPlayer.m_Ability != null)
					m_DetailPlayer.m_Ability.BuildAbility(m_CardInstance);

				if (NSession.sm_Session != null)
				{
					NSession.sm_Session.m_SelectCardEnhance = m_CardInstance.GetCardEnhance();
				}
			}
		}
	}

	// 컴포지트나 프로모션 등으로 센게임 씬으로 바꿈.
	public void ChangeToGameView()
	{
		// 연습하기 누르고 난 후에는 현재 보고 있는 카드 1장으로 덱 세팅.
		if (NSession.sm_Session != null)
		{
			// The selection is reset so it holds only this instance, placed in base troop 1 at
			// slot 1, and its level and enhance are copied before the start request goes out.
			NSession.sm_Session.m_SelectCardInstList.Clear();

			if (m_CardInstance != null)
			{
				// 하위 호환성이 있지만, 바로 쓸 수 있도록 SetDeckSlotPos 사용.
				m_CardInstance.SetDeckSlotPos(TroopType.Troop_Base, NTroopsNo.TroopsNo_1, 1);
				NSession.sm_Session.m_SelectCardInstList.Add(m_CardInstance);
			}
			NSession.sm_Session.m_SelectCardLevel = m_CardInstance.Level;
			NSession.sm_Session.m_SelectCardEnhance = m_CardInstance.GetCardEnhance();
		}

		// 연습할 카드 덱 세팅을 마쳤을 때 StartGameView 보냄.
		if (NStageInstance.sm_Instance != null)
			NStageInstance.sm_Instance.SendStartGameView();
	}

	public void ChangeToSpecialCompose()
	{
		if (NSession.sm_Session != null)
		{
			if (m_CardInstance != null)
				NSession.sm_Session.m_SelectCardDataIndex = (int)m_CardInstance.m_CardIndex;

			if (NCardTroopInven.sm_Instance)
				NCardTroopInven.sm_Instance.m_TryComposeStage = NSceneStage.SceneStage_BooksDetail;
			if (NManagerBase.sm_BaseInstance != null)
				NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_SpecialCompose);
		}
    }

	public void ChangeToPractice()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameView;
		LoadToSceneStage();
	}

	public IEnumerator WaitForPlayerChestLookCo()
	{
		if (m_DetailPlayer == null || m_MainCamera == null)
			yield break;

		while (true)
		{
			// Polls every frame until model objects exist and the present cutscene has stopped,
			// then fits the camera once and leaves the loop.
			if (m_DetailPlayer.ModelObjList.Count > 0)
			{
				if (m_PresentCutScene != null && m_PresentCutScene.IsPlaying == false)
				{
					List<GameObject> targets = new List<GameObject>();
					targets.Add(m_DetailPlayer.gameObject);
					// 가슴 나올 때 카드 보여줄 수 있도록 타깃 카메라 위치를 약간 높인다.
					Vector3 vTargetPos = m_DetailPlayer.GetHitPosition() + m_CamTarOffset;
					// The fit direction is the fixed corner minus the raised target, so a target
					// of (0, 1.2, 0) gives (0, 1.8, -10).
					Vector3 vCamCorner = new Vector3(0, 3f, -10f);
					m_MainCamera.SetCameraFit(targets, 0f, vCamCorner - vTargetPos, vTargetPos);
					break;
				}
			}
			yield return null;
		}

		yield return null;
	}

	private void OnDrawGizmos()
	{
		if (m_DetailPlayer.ModelObjList.Count > 0)
		{
			// Marks the two points OnNotify_CameraZoom blends between: blue for the hit position,
			// cyan for the view position.
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(m_DetailPlayer.GetHitPosition(), 0.2f);
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(m_DetailPlayer.GetViewPosition(), 0.2f);
		}
	}
}
