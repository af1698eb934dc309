/*
 * Runs the card detail scene. On start it saves the stage being left, switches the session to the
 * Detail stage and pushes it onto the session's stage stack, places the camera, and builds the
 * selected card's character. The card comes from the guild inventory or the troop inventory,
 * depending on the session action. A dirty card starts a detail-info request; otherwise
 * UpdateSceneDetail builds the model and starts its animations. Camera placement and zoom both aim
 * at a point blended between the player's hit and view positions by a distance ratio. Most
 * ChangeTo methods set the session's destination stage and call LoadToSceneStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NDetailManager : NManagerBase 
{
	/// <summary>
	/// The integer value indexes m_CameraPosList and m_CameraTarList, so Def uses entry 0 and Item
	/// uses entry 1.
	/// </summary>
	public enum DetailMode
	{
		DetailMode_Def,
		DetailMode_Item
	};

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy; RandomLevelPresent calls PushDialog through it.
    /// </summary>
    public static NDetailManager sm_Instance = null;

    public bool m_LockIntoSync = false;

    public NPlayer m_DetailPlayer = null;

    /// <summary>
    /// Indexed by job type minus one in ShowProps; only the entry at that index is active
    /// afterwards.
    /// </summary>
    public GameObject[] m_PropList = null;
	/// <summary>
	/// Camera position and look-at markers for each detail mode, indexed by (int)m_DetailMode.
	/// </summary>
	public GameObject[] m_CameraPosList = null;
	public GameObject[] m_CameraTarList = null;
	
	public NMainCamera m_MainCamera = null;

    public DetailMode m_DetailMode;

    /// <summary>
    /// Cutscene played on the detail player in RandomLevelPresent; when empty, no cutscene plays
    /// and the result dialog opens at once.
    /// </summary>
    public string m_cineRandomLevelUp;
    public string m_RandLevelDlgPath;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        if (NSession.sm_Session)
        {
            // The stage being left is kept as ToSceneStage before CurrentStage becomes Detail, and
            // Detail is then pushed onto the session's stage stack.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Detail;

            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

		// Called directly because SetDetailMode, given the current mode, returns at its equality
		// check without touching the camera.
		SetDetailCamera(m_DetailMode);

        SetDetailMode(m_DetailMode);
        UpdatePlayer();

        if (NUserInstance.sm_Instance != null)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }

        if (m_MainCamera != null)
        {
            m_MainCamera.SetCameraAutoPan(true, new Vector2(0.0f, 0.0f), new Vector2(2.5f, 0.0f));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Updates only the look-at point, not the camera position. It blends the hit and view
    /// positions by the zoom ratio, then takes x from the mode's target marker. For example, ratio
    /// 1 gives hitPos, ratio 0 gives viewPos, and 0.25 gives a point a quarter of the way from
    /// viewPos toward hitPos.
    /// </summary>
    public override void OnNotify_CameraZoom()
    {
        if (m_MainCamera != null)
        {
            int index = (int)m_DetailMode;
            if (index < m_CameraPosList.Length && m_CameraPosList[index] != null &&
               index < m_CameraTarList.Length && m_CameraTarList[index] != null)
            {
                float zoomRatio = GetMainCameraZoomRatio();

                Vector3 hitPos = m_DetailPlayer.GetHitPosition();
                Vector3 viewPos = m_DetailPlayer.GetViewPosition();

                Vector3 targetPos = (hitPos * zoomRatio) + (viewPos * (1.0f - zoomRatio));
                targetPos.x = m_CameraTarList[index].transform.position.x;

                m_MainCamera.CamTarPos = targetPos;
            }
        }
    }

    public void SetDetailMode(DetailMode detailMode)
    {
        // An unchanged mode does nothing; otherwise the mode is stored, camera placement is rerun
        // and the scene root GUI is told.
        if (m_DetailMode == detailMode)
        {
            return;
        }

        m_DetailMode = detailMode;

        SetDetailCamera(detailMode);
        if (NSceneDetailRootGui.sm_Instance != null)
        {
            NSceneDetailRootGui.sm_Instance.SetDetailMode(detailMode);
        }
    }

    private void SetDetailCamera(DetailMode detailMode)
    {
        // The coroutine reads m_DetailMode rather than this argument, so the field has to be
        // assigned before this call, as SetDetailMode does.
        StartCoroutine(WaitForPlayerChestLookCo());
    }

    private void ShowProps(NJobType jobType)
    {
        // Job type 1 activates m_PropList[0], and every other non-null prop is deactivated. A job
        // type outside the array range leaves all props deactivated.
        int index = (int)jobType - 1;
        if (m_PropList != null)
        {
            for (int iter = 0; iter < m_PropList.Length; iter++)
            {
                GameObject go = m_PropList[iter];
                if (go == null)
                {
                    continue;
                }

                if (iter == index)
                {
                    go.SetActive(true);
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }
    }

    public void ChangeToLobby()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
        LoadToSceneStage();
    }

    public void ChangeToPreSceneStage()
    {
        // Returns without changing stage while a screen fade is present.
        if (IsScreenFadePresent())
        {
            return;
        }

        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;

        if (NSession.sm_Session != null)
        {
            // The stage popped from the session stack replaces the Hero stage assigned just above.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    public void ChangeToRandLevel()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RandLevel;
        LoadToSceneStage();
    }
    
    public void ChangeToHeroItem()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_HeroItem;
        LoadToSceneStage();
    }

    public void ChangeToEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Enhance;
        LoadToSceneStage();
    }

    public void ChangeToCompose()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Compose;
        LoadToSceneStage();
    }

    public void ChangeToSpecialCompose()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SpecialCompose;
        LoadToSceneStage();
    }

    public void ChangeToSkillEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SkillEnhance;
        LoadToSceneStage();
    }

    public void ChangeToStructCastle()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_StructCastle;
        LoadToSceneStage();
    }

    public void ChangeToHeroSeal()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SealPresent;
        LoadToSceneStage();
    }

    public void ChangeToHeroEvolution()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Promote;
        LoadToSceneStage();
    }

    public void ChangeToItemCombine()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombine;
        LoadToSceneStage();
    }

    public void ChangeToTranscend()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Transcend;
        LoadToSceneStage();
    }

    public void ChangeToRandLevelPresent()
    {
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_RandLevel;
        }

        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RandLevelPresent;
        LoadToSceneStage();
    }

    public void ChangeToDevilCrystal()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystal;
        LoadToSceneStage();
    }

    public void ChangeToDevilCrystalEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystalEnhance;
        LoadToSceneStage();
    }

    public void ChangeToItemEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemEnhance;
        LoadToSceneStage();
    }

    public void ChangeToGameView()
    {
        if (NSession.sm_Session != null)
        {
            // The selection list is rebuilt to hold only the detail player's card, or nothing when
            // there is none, before the game view request is sent.
            NSession.sm_Session.m_SelectCardInstList.Clear();
            if (m_DetailPlayer != null &&
                m_DetailPlayer.CardInst != null)
            {
                NSession.sm_Session.m_SelectCardInstList.Add(m_DetailPlayer.CardInst);
            }
        }

        NStageInstance.sm_Instance.SendStartGameView();
    }

    /// <summary>
    /// Rebuilds the model from the card and sets Hp and Mana to their totals. One end-of-frame wait
    /// later it refreshes the GUI, initialises the AI, starts the stand, idle and intro social
    /// animations, and finally shows the props for the card's job.
    /// </summary>
    public IEnumerator UpdateSceneDetail(NCardInstance cardInst)
    {
        if (cardInst == null)
        {
            Debug.Log("UpdateSceneDetail::cardInst is null");
            yield break;
        }

        if (m_DetailPlayer != null)
        {
            m_DetailPlayer.BuildPlayer(cardInst, false, null, false);

            m_DetailPlayer.m_Ability.Hp = m_DetailPlayer.m_Ability.GetTotalLifeMax();
            m_DetailPlayer.m_Ability.Mana = m_DetailPlayer.m_Ability.GetTotalManaMax();
        }

        yield return new WaitForEndOfFrame();

        if (NSceneDetailRootGui.sm_Instance)
        {
            StartCoroutine(NSceneDetailRootGui.sm_Instance.UpdateGuiCo());
        }

        if (m_DetailPlayer.m_Ai != null)
        {
            m_DetailPlayer.m_Ai.InitAi();
        }

        if (m_DetailPlayer.m_Ai != null)
        {
            m_DetailPlayer.m_Ai.AniState_Stand(1);
            m_DetailPlayer.m_Ai.PlayAniState("idlestand", 0);
            m_DetailPlayer.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
        }

        ShowProps(cardInst.GetJobType());
    }

    public void CurrentCardTroopMove()
    {
        // The three troop methods differ only in the session action they record before returning
        // to the previous stage.
        NSession.sm_Session.SessionAction = NSessionAction.SessionAction_TroopMove;
        ChangeToPreSceneStage();
    }

    public void CurrentCardTroopIn()
    {
        NSession.sm_Session.SessionAction = NSessionAction.SessionAction_TroopIn;
        ChangeToPreSceneStage();
    }

    public void CurrentCardTroopOut()
    {
        NSession.sm_Session.SessionAction = NSessionAction.SessionAction_TroopOut;
        ChangeToPreSceneStage();
    }

    public void OpenRandLevel()
    {
        if (m_DetailPlayer == null)
	    {
            Debug.Log("DetailManager::m_DetailPlayer is null");
		    return;
	    }

        // Checks run in this order: card already at max level, then a guild castle edit or guild
        // watch session, then ruby balance. The first failure stops the method, and the first two
        // open a notify message box here.
        if (m_DetailPlayer.CardInst.Level >= NConstantsCS.Restriction.MaxCardLevel)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_RandomLevel_0003"));
            return;
        }

        if (NSession.sm_Session != null)
        {
            if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit ||
                NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_GuildTroop_0002"));
                return;
            }
        }
        

	    // Jewel 검사
	    if (!NUserInstance.CheckWealthBalance(WealthType.Ruby, NConstantsCS.CardRandLevelDefine.CARD_RANDLEVEL_RUBY_FACTOR, 2) )
	    {
		    return;
	    }

        // The dialog receives this object and the method name SendRandLevelUp as a string, so
        // renaming that method means changing this string too.
        GameObject go = PushDialog("bundle/gui/shop/NOkPriceDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (go != null)
        {
            NOkPriceDlg dlg = go.GetComponent<NOkPriceDlg>();
            if (dlg != null)
            {
                dlg.SetEvent(this, "SendRandLevelUp");
                dlg.m_strCaption = "렌덤레벨업";
                dlg.m_strBtnDesc = "렌덤레벨";
                dlg.m_strContent = "랜덤으로 레벨을 올립니다.";
                dlg.m_JewelPrice = NConstantsCS.CardRandLevelDefine.CARD_RANDLEVEL_RUBY_FACTOR;
            }
        }
    }

    public void SendRandLevelUp()
    {
        // The coroutine is started on the session object, so it belongs to the session rather than
        // to this manager. It uses the session's selected card guid.
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardRandLevel(NSession.sm_Session.SelectCardGuid));
    }

    public void OnClick_YesStructCastle()
    {
        // With a detail player present it returns without doing anything; only the missing-player
        // case logs.
        if (m_DetailPlayer != null)
        {
	        return;
        }

        Debug.Log("OnClick_YesStructCastle::m_DetailPlayer is null");
    }

    public void UpdatePlayer()
    {
        if (NSession.sm_Session == null)
        {
            return;
        }

        NCardInstance cardInst = null;

        // Guild castle edit reads the card from the guild inventory; guild watch leaves it null,
        // so nothing is rebuilt; every other action reads the troop inventory.
        switch (NSession.sm_Session.SessionAction)
        {
            case NSessionAction.SessionAction_GuildCastleEdit:
                if (NGuildInven.sm_Instance != null)
                {
                    cardInst = NGuildInven.sm_Instance.Find_CardInst(NSession.sm_Session.SelectCardGuid);
                }
                break;

            case NSessionAction.SessionAction_GuildWatch:
                break;

            default:
                cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
                break;
        }

        if (cardInst != null)
        {
            // A dirty card starts a detail-info request on the session instead of being drawn
            // here, so this call leaves the scene as it is.
            if (cardInst.DirtyFlag)
            {
                NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardDetailInfo(cardInst.Card_Seq));
            }
            else
            {
                StartCoroutine(UpdateSceneDetail(cardInst));
            }
        }
    }

    /// <summary>
    /// Blocks touch with a no-touch popup, plays the level-up cutscene and waits for its full
    /// Duration. It then pushes the result dialog with the card and afterExp, refreshes the card
    /// GUI, and closes the popup.
    /// </summary>
    public IEnumerator RandomLevelPresent(NCardInstance cardInst, int afterExp)
    {
        NPopupNoTouchBox.OpenPopupNoTouchBox(false);

        GameObject cineObj = null;

        if (m_DetailPlayer != null && !string.IsNullOrEmpty(m_cineRandomLevelUp))
        {
            cineObj = m_DetailPlayer.m_CineHandle.PlayCine(m_cineRandomLevelUp, Vector3.one);
        }

        // Without a Cutscene component there is no wait, and the result dialog opens in the same
        // frame.
        CinemaDirector.Cutscene cutScene = cineObj != null ? cineObj.GetComponent<CinemaDirector.Cutscene>() : null;
        if (cutScene != null)
        {
            yield return new WaitForSeconds(cutScene.Duration);
        }

        GameObject resultDlgObj = sm_Instance.PushDialog(m_RandLevelDlgPath);
        if (resultDlgObj != null)
        {
            NRandomLevelResultDlg resultDlg = resultDlgObj.GetComponent<NRandomLevelResultDlg>();
            if (resultDlg != null)
            {
                resultDlg.UpdateRandomLevelResultDlg(cardInst, afterExp);
            }
        }

        // The three GUI refresh calls run only when both the scene root and its card GUI exist.
        if (NSceneDetailRootGui.sm_Instance != null && NSceneDetailRootGui.sm_Instance.m_CardGui != null)
        {
            NSceneDetailRootGui.sm_Instance.m_CardGui.StartUpdateByCardInstCo();
            NSceneDetailRootGui.sm_Instance.UpdateGui();
            NSceneDetailRootGui.sm_Instance.UpdateLocalButton();
        }

        NPopupNoTouchBox.ClosePopupNoTouchBox();

        yield return null;
    }

    /// <summary>
    /// Returns at once if the player or camera is unset. Otherwise it polls once per frame until
    /// the player has at least one model object, then moves the camera to the mode's position
    /// marker, aimed at the blended hit/view point. If that mode's markers are missing, the loop
    /// ends without moving the camera.
    /// </summary>
    public IEnumerator WaitForPlayerChestLookCo()
    {
        if (m_DetailPlayer == null || m_MainCamera == null)
        {
            yield break;
        }

        while (true)
        {
            if (m_DetailPlayer.ModelObjList.Count > 0)
            {
                int index = (int)m_DetailMode;
                if (index < m_CameraPosList.Length && m_CameraPosList[index] != null &&
                    index < m_CameraTarList.Length && m_CameraTarList[index] != null)
                {
                    float zoomRatio = GetMainCameraZoomRatio();

                    Vector3 hitPos = m_DetailPlayer.GetHitPosition();
                    Vector3 viewPos = m_DetailPlayer.GetViewPosition();

                    Vector3 targetPos = (hitPos * zoomRatio) + (viewPos * (1.0f - zoomRatio));
                    targetPos.x = m_CameraTarList[index].transform.position.x;

                    // 카메라 처리
                    m_MainCamera.SetCameraMove(
                        m_CameraPosList[index].transform.position,
                        targetPos);
                }
                break;
            }

            yield return null;
        }

        yield return null;
    }

	/// <summary>
	/// Returns the camera's current distance to the target marker, moved back along z by
	/// m_ZoomDistMin, divided by the distance between the position and target markers, clamped to
	/// 0..1. For example, markers 10 apart with the camera 4 away gives 0.4, and 15 away gives 1.
	/// Without markers the ratio is 1; without a camera currentDist stays 0, so the ratio is 0.
	/// </summary>
	private float GetMainCameraZoomRatio()
	{
		float ratio = 1.0f;

        int index = (int)m_DetailMode;
		if (index < m_CameraPosList.Length && m_CameraPosList[index] != null &&
            index < m_CameraTarList.Length && m_CameraTarList[index] != null)
		{
			Vector3 PosPoint = m_CameraPosList[index].transform.position;
			Vector3 targetPoint = m_CameraTarList[index].transform.position;
			float totalDist = (PosPoint - targetPoint).magnitude;
			float currentDist = 0.0f;
			
			if( m_MainCamera != null )
			{
			   targetPoint.z -= m_MainCamera.m_ZoomDistMin;
			   Vector3 currentVec = (targetPoint - m_MainCamera.CamPos);
			   currentDist = currentVec.magnitude;
			}
			
			ratio = Mathf.Clamp(currentDist/totalDist, 0.0f, 1.0f);
		}
		return ratio;
	}

    void OnDrawGizmos()
    {
        // Once the model exists, draws a blue sphere of radius 0.2 at the hit position and a cyan
        // one at the view position, the two points the camera blends between.
        if (m_DetailPlayer.ModelObjList.Count > 0)
        {
           Gizmos.color = Color.blue;
           Gizmos.DrawSphere(m_DetailPlayer.GetHitPosition(), 0.2f);

           Gizmos.color = Color.cyan;
           Gizmos.DrawSphere(m_DetailPlayer.GetViewPosition(), 0.2f);
        }
    }
}
