/*
 * Runs the visit-hero scene, which shows one card of the visited player as a model. Awake
 * publishes the instance through sm_Instance, and Start records the scene change in the session,
 * plays the intro cutscene and enables camera auto-pan. UpdateVisitPlayer stores the card and
 * starts loading its model assets. OnEndInstanceAssetLoad then runs UpdateVisitPlayerCo, which
 * rebuilds m_DetailPlayer, refreshes the root GUI and fits the camera. Update fits the camera
 * once, after the cutscene has ended and the model exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NVisitHeroManager : NManagerBase
{
    public	static NVisitHeroManager sm_Instance = null;

    public string m_SpawnEffPath;

    public NPlayer        m_DetailPlayer = null;

    public NCardInstance  m_CardInstance = null;
    public float          m_IntroWaitTime = 0f;

    public NMainCamera    m_MainCamera = null;
    public GameObject     m_CamPosDetail = null;
    public GameObject     m_CamTarDetail = null;
    public float          m_CamHeightOffset = 0f;

    public CinemaDirector.Cutscene m_PresentCutScene;

    /// <summary>
    /// Set on the first fit in Update, so that automatic fit happens at most once per manager.
    /// </summary>
    protected bool m_InitCamera = false;

    /////////////////////////////////////
    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        if (NSession.sm_Session != null)
        {
            // ToSceneStage receives the stage being left before CurrentStage is overwritten and
            // pushed.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_VisitHero;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        base.Start();

        if (m_PresentCutScene != null)
        {
            m_PresentCutScene.Play();
        }

        if (m_MainCamera != null)
        {
            m_MainCamera.SetCameraAutoPan(true, new Vector2(0f, 0f), new Vector2(1f, 0f));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (!m_InitCamera)
        {
            if ((m_DetailPlayer != null) &&
                (m_DetailPlayer.ModelObjList.Count > 0 && m_PresentCutScene && !m_PresentCutScene.IsPlaying))
            {
                m_InitCamera = true;

                List<GameObject> _goSubjects = new List<GameObject>();
                _goSubjects.Add(m_DetailPlayer.gameObject);

                // The target lies between view and hit positions. With zoom ratio 0.5, fRatio is
                // 0.6, so view (0,1,0) and hit (0,2,0) give (0,1.6,0).
                float fRatio = m_MainCamera.GetZoomRatio() + 0.1f;
                Vector3 vPos = m_DetailPlayer.GetHitPosition();
                Vector3 vZero = m_DetailPlayer.GetViewPosition();
                Vector3 vTarget = vPos * fRatio + vZero * (1f - fRatio);

                m_MainCamera.SetCameraFit(_goSubjects, 0f, m_CamPosDetail.transform.position - vTarget, vTarget);
            }
        }
    }

    /////////////////////////////////////////
    public void UpdateVisitPlayer(NCardInstance cardInst)
    {
        // Passing the card already stored does nothing; null clears the stored card without
        // loading.
        if (m_CardInstance == cardInst)
            return;

		m_CardInstance = cardInst;
		if (m_CardInstance == null)
		{
			Debug.Log("UpdateSceneDetail::CardInstance is null");
			return;
		}

		this.StartInstanceAssetModelLoading(m_CardInstance.CardData);
    }

	/////////////////////////////////////////
	public override void OnEndInstanceAssetLoad()
	{
		base.StopCoroutine(this.UpdateVisitPlayerCo());
		// Each call starts a new UpdateVisitPlayerCo run for whatever m_CardInstance holds at that
		// moment.
		base.StartCoroutine(this.UpdateVisitPlayerCo());
	}

	/////////////////////////////////////////
	public IEnumerator UpdateVisitPlayerCo()
	{
		if (m_CardInstance == null)
		{
			yield return null;
		}

		// 카드 모델을 클리어한 후, 새 모델을 세팅한다
		if (m_DetailPlayer)
		{
			m_DetailPlayer.ClearModel();
            m_DetailPlayer.BuildPlayer(m_CardInstance);
            // Hp and Mana are filled after BuildPlayer, from the totals of the newly built card.
            m_DetailPlayer.m_Ability.Hp = m_DetailPlayer.m_Ability.GetTotalLifeMax();
			m_DetailPlayer.m_Ability.Mana = m_DetailPlayer.m_Ability.GetTotalManaMax();

			if (m_DetailPlayer.m_Ai != null)
			{
				m_DetailPlayer.m_Ai.AniState_Stand(1);
				m_DetailPlayer.m_Ai.PlayAniState("idlestand");

				m_DetailPlayer.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
			}
		} 

		//Title
		if (NSceneVisitHeroRootGui.sm_Instance != null)
		{
			NSceneVisitHeroRootGui.sm_Instance.SetItemInvenCardInst(m_CardInstance);
		}
		if (NSceneVisitHeroRootGui.sm_Instance != null)
		{
			NSceneVisitHeroRootGui.sm_Instance.SetSkillInvenPlayer(m_DetailPlayer);
		}

		//카드 상세정보
		if (m_CardInstance.DirtyFlag == true && NSession.sm_Session != null && NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
		{
			// Detail info is fetched only for a card marked dirty, and it runs on the session's
			// coroutine, so the request does not depend on this manager staying alive.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendCardDetailInfo(NVisitInven.sm_Instance.m_FriendInfo.user_seq, m_CardInstance.Card_Seq));
		}

		///////////////////////////////
		//Cutscene
		if (m_PresentCutScene && !m_PresentCutScene.IsPlaying)
		{
			List<GameObject> _goSubjects = new List<GameObject>();
			_goSubjects.Add(m_DetailPlayer.gameObject);

			float fRatio = m_MainCamera.GetZoomRatio() + 0.1f;
			Vector3 vPos = m_DetailPlayer.GetHitPosition();
			Vector3 vZero = m_DetailPlayer.GetViewPosition();
			Vector3 vTarget = vPos * fRatio + vZero * (1f - fRatio);

			m_MainCamera.SetCameraFit(_goSubjects, 0f, m_CamPosDetail.transform.position - vTarget, vTarget);
		}

		///////////////////////////////
		if (0 < m_IntroWaitTime)
		{
			yield return new WaitForSeconds(m_IntroWaitTime);
		}

		yield return null;
	}

	public void ChangeToPreStage()
	{
		//화면 페이드아웃이 남아 있으면 스테이지 넘어가기 불가
		if (IsScreenFadePresent() == true)
			return;

		// Always returns to the lobby with the visit action, not to the stage saved in Start.
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
		NSession.sm_Session.SessionAction = NSessionAction.SessionAction_Visit;
		LoadToSceneStage();
	}

	public override void OnNotify_CameraZoom()
	{
		if (m_MainCamera != null && m_DetailPlayer != null)
		{
			// Unlike the fit, this uses the zoom ratio without the 0.1 boost: ratio 0.5 with the
			// same positions gives (0,1.5,0).
			float fRatio = m_MainCamera.GetZoomRatio();
			Vector3 vPos = m_DetailPlayer.GetHitPosition();
			Vector3 vZero = m_DetailPlayer.GetViewPosition();
			m_MainCamera.CamTarPos = vPos * fRatio + vZero * (1f - fRatio);
		}
	}
}
