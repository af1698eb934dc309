/*
 * Runs the hero enhancement scene. Start records the previous scene stage in the session, builds
 * the target and material players and moves the camera to its resting view. Enhance validates the
 * target and the selected material cards and asks for confirmation. SendPacketHeroEnhance then
 * checks gold and starts the session's enhance coroutine. StartEnhancePresent begins a timed
 * presentation that Update steps through once per material index. When it finishes,
 * EndEnhancePresent resets the players and either shows the success notice and result dialog after
 * a delay or returns the camera at once. The selected materials live in the session's
 * m_SelectCardInstList, which AddMatPlayer, RemoveMatPlayer, Enhance and the price calculation all
 * share.
 */
using UnityEngine;
using System.Collections;

public class NEnhanceManager : NHeroDirectionManager
{
    public static NEnhanceManager sm_Instance = null;

    /// <summary>
    /// Update advances with Step + 1, so the order Start, Gui, Wait, End is the order of the
    /// presentation phases and must not be rearranged.
    /// </summary>
    public enum EnhanceStep { None, Start, Gui, Wait, End, }

    private EnhanceStep Step { get; set; }
    /// <summary>
    /// True while the current phase is waiting for EffectWaitTime to run out; Update moves to the
    /// next Step only when this is set and the timer is spent.
    /// </summary>
    private bool StepFalg { get; set; }
    /// <summary>
    /// Index of the material card currently being presented, from 0 up to BackUpMatCount.
    /// </summary>
    private int EffectStartIndex { get; set; }
    private float EffectWaitTime { get; set; }

    /// <summary>
    /// How long the Gui phase waits after the GUI processes one material card.
    /// </summary>
    public const float EffectWaitProcTime = 0.5f;
    /// <summary>
    /// How long the Wait phase pauses before the End phase moves on to the next material.
    /// </summary>
    public const float EffectWaitWaitTime = 0.3f;

    public static int sm_LastSelectEnhancePoint;
    public static int sm_LastPersentPoint;
    public static int sm_NextSelectEnhancePoint;

    public GameObject m_DirectMat;
    public GameObject m_DirectOwner;
    public GameObject m_CamPos1;
    public GameObject m_CamPos2;
    public GameObject m_CamTar2;
    public NMainCamera m_MainCam;
    /// <summary>
    /// Start-phase wait returned by SetNextEffect after the material and target effects are
    /// launched.
    /// </summary>
    public float m_MatWaitDuration = 0.05f;
 
    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
        Step = EnhanceStep.None;
    }

    protected override void Start()
    {
        base.Start();

        if (NSession.sm_Session)
        {
            // General All Initializing 
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Enhance;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        if (NUserInstance.sm_Instance)
        {
            NUserInstance.sm_Instance.ProcessTutorial();
        }

        // Create & Register players.
        Build_TargetPlayer();
        Init_MaterialPlayers();

        if (m_MainCam != null && m_CamPos2 != null && m_CamTar2 != null)
        {
            m_MainCam.SetCameraMove(m_CamPos2.transform.position, m_CamTar2.transform.position, false);
        }
    }
 
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
        AssetLoader.UnloadUnUsed(null);
    }
 
    protected override void Update()
    {
        base.Update();

        // None means no presentation is running, so nothing below happens between an end and the
        // next StartEnhancePresent.
        if (Step == EnhanceStep.None)
        {
            return;
        }

        // Losing the session mid-presentation ends it immediately rather than touching session
        // data.
        if (NSession.sm_Session == null)
        {
            EndEnhancePresent();
            return;
        }

        EffectWaitTime -= Time.deltaTime;

        // The timer is checked before the flag is read again below, so an expired phase advances
        // and its new phase is set up in the same frame.
        if (StepFalg == true && EffectWaitTime <= 0.0f)
        {
            StepFalg = false;
            Step = Step + 1;
        }

        if (StepFalg == true)
        {
            return;
        }

        // End increments the index and either finishes or loops back to Start. Falling through to
        // the switch means the next material's Start runs in this same frame. With defaults, each
        // material takes about 0.05 + 0.5 + 0.3 = 0.85 seconds plus a few frames.
        if (Step == EnhanceStep.End)
        {
            EffectStartIndex++;
            if (BackUpMatCount <= EffectStartIndex)
            {
                EndEnhancePresent();
                return;
            }
            else
            {
                Step = EnhanceStep.Start;
            }
        }

        switch (Step)
        {
            case EnhanceStep.Start:
                {
                    // Returns 0 once the index is past BackUpMatCount, in which case the Start
                    // phase ends on the next frame.
                    EffectWaitTime = SetNextEffect(EffectStartIndex);
                }
                break;

            case EnhanceStep.Gui:
                {
                    NCardInstance card = GetMaterialCard(EffectStartIndex);
                    if (NHeroEnhanceGui.sm_Instance != null && card != null) NHeroEnhanceGui.sm_Instance.DirectProcess(card);
                    EffectWaitTime = EffectWaitProcTime;
                }
                break;

            case EnhanceStep.Wait:
                {
                    EffectWaitTime = EffectWaitWaitTime;
                }
                break;
        }
        // Every phase handled above now waits on the timer that was just set.
        StepFalg = true;
    }
 
    public void StartEnhancePresent()
    {
        // Resets the index and phase so that the next Update runs the Start phase for material 0.
        // It also flags the scene as presenting, and both end paths clear that flag again.
        if (NHeroEnhanceGui.sm_Instance != null) NHeroEnhanceGui.sm_Instance.DirectStart();

        EffectStartIndex = 0;
        Step = EnhanceStep.Start;
        StepFalg = false;

        if (m_MainCam != null && m_CamPos1 != null && m_TargetPlayer != null)
        {
            m_MainCam.SetCameraMove(m_CamPos1.transform.position, m_TargetPlayer.GetHitPosition(), false);
        }

        if (NManagerBase.sm_BaseInstance != null) NManagerBase.sm_BaseInstance.IsScenePresentation = true;
    }
 
    public void EndEnhancePresent()
    {
        // Called when the last material is done, or early when the session is lost.
        if (NHeroEnhanceGui.sm_Instance != null) NHeroEnhanceGui.sm_Instance.DirectEnd();
        Step = EnhanceStep.None;
        StepFalg = false;

        // Re-runs the same material player setup as Start, clearing the presented materials.
        Init_MaterialPlayers();

        if (m_TargetPlayer != null && m_TargetPlayer.m_Ai != null && NConstants.sm_Instance != null)
        {
            m_TargetPlayer.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
        }

        // success
        if (NHeroEnhanceGui.sm_Instance != null && NHeroEnhanceGui.sm_Instance.EnhanceSuccess)
        {
            NNotice.OpenNotice("강화 성공");
            StartCoroutine(PushResultDlg(2.0f));
        }
        else
        {
            if (NManagerBase.sm_BaseInstance != null) NManagerBase.sm_BaseInstance.IsScenePresentation = false;

            Vector3 reTarget = new Vector3(-1.7f, 1.2f, 0);
            if (m_MainCam != null && m_CamPos2 != null && m_CamTar2 != null)
            {
                m_MainCam.SetCameraMove(m_CamPos2.transform.position, m_CamTar2.transform.position, false);
            }
        }
    }

    /// <summary>
    /// Waits fWait seconds, shows the result dialog filled from m_BackupMaterials, then clears the
    /// presentation flag and returns the camera to the CamPos2/CamTar2 view that Start uses.
    /// </summary>
    private IEnumerator PushResultDlg(float fWait)
    {
        if (fWait > 0.0f)
        {
            yield return new WaitForSeconds(fWait);
        }

        // 강화성공 다이얼로그 노출 
        if (NSession.sm_Session && NSceneEnhanceRootGui.sm_Instance && NSceneEnhanceRootGui.sm_Instance.m_ResultDlg)
        {
            GameObject temp = PushDialog(NSceneEnhanceRootGui.sm_Instance.m_ResultDlg);
            NEnhanceResultDlg script = temp.GetComponent<NEnhanceResultDlg>();
            if (script != null) script.UpdateGui(m_BackupMaterials);
        }

        if (NManagerBase.sm_BaseInstance != null) NManagerBase.sm_BaseInstance.IsScenePresentation = false;

        // 탑하구 포지션
        Vector3 reTarget = new Vector3(-1.7f, 1.2f, 0);
        if (m_MainCam != null && m_CamPos2 != null && m_CamTar2 != null)
        {
            m_MainCam.SetCameraMove(m_CamPos2.transform.position, m_CamTar2.transform.position, false);
        }
    }

    /// <summary>
    /// Ignores null and already-selected cards, so a card is never added to the shared selection
    /// list twice.
    /// </summary>
    public virtual void AddMatPlayer(NCardInstance card)
    {
        if (card == null || NSession.sm_Session == null)
        {
            return;
        }
        if (NSession.sm_Session.m_SelectCardInstList.Contains(card))
        {
            return;
        }
        NSession.sm_Session.m_SelectCardInstList.Add(card);
        SetCardInMaterialPlayer(card);
    }

    /// <summary>
    /// Removes the card from the selection and deactivates the player showing it, clearing that
    /// player's CardInst.
    /// </summary>
    public virtual void RemoveMatPlayer(NCardInstance card)
    {
        if (card == null || NSession.sm_Session == null)
        {
            return;
        }
        if (NSession.sm_Session.m_SelectCardInstList.Contains(card) == false)
        {
            return;
        }
        NSession.sm_Session.m_SelectCardInstList.Remove(card);

        NPlayer player = FindPlayerByCard(card);
        if (player != null)
        {
            player.CardInst = null;
            player.gameObject.SetActive(false);
        }
    }
 
    public void ChangeToPreSceneStage()
    {
        // Ignored while a screen fade is running.
        if (IsScreenFadePresent() == true)
        {
            return;
        }

        // SceneStage Stack by NSession.
        if (NSession.sm_Session != null)
        {
            // Pops the stage pushed in Start so the scene returns to where it came from. The stage
            // is loaded even when there is no session.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;
        }
        LoadToSceneStage();
    }
 
    public void ChangeToHeroItem()
    {
        // Assumes the session exists.
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_HeroItem;
        LoadToSceneStage();
    }

    /// <summary>
    /// Validates before asking for confirmation. Both confirmation boxes call SendPacketHeroEnhance
    /// by name on this object when accepted.
    /// </summary>
    public void Enhance()
    {
        NCardInstance target = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
        if (target == null)
            return;

        // Enhance level 5 is treated as the maximum, so a target already at 5 or above is refused.
        if (target.GetCardEnhance() >= 5)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroRf_MaxRfErr_Name"),
                NUtil.Localize("Message_HeroRf_MaxRfErr"));
            return;
        }

        if (NSession.sm_Session.m_SelectCardInstList.Count == 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroRf_NoneSelectErr_Name"),
                NUtil.Localize("Message_HeroRf_NoneSelectErr"));
            return;
        }

        // A different confirmation text is used when any selected material has an initial grade of
        // 5 or more. This check only runs when the enhance GUI instance exists.
        bool isUse5Grade = false;
        if (NHeroEnhanceGui.sm_Instance != null)
        {
            foreach (var key in NSession.sm_Session.m_SelectCardInstList)
            {
                if (key == null)
                    continue;
                if (key != null && key.m_CardData.m_InitGrade >= 5)
                    isUse5Grade = true;
            }
        }

        if (isUse5Grade == true)
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_Enchant_Name"), NUtil.Localize("Message_HeroRf_Use5GradeHero"), this, "SendPacketHeroEnhance");
        else
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_Enchant_Name"), NUtil.Localize("Message_HeroRf_RfChk"), this, "SendPacketHeroEnhance");
    }

    /// <summary>
    /// Repeats the target and selection checks because message box callbacks reach it directly.
    /// </summary>
    public void SendPacketHeroEnhance()
    {
        NCardInstance target = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
        if (target == null)
            return;

        if (NSession.sm_Session.m_SelectCardInstList.Count == 0)
            return;

        // 강화 비용 계산하기
        int Price = NDataManager.GetPriceHeroEnhanceGold(target.GetCardGrade(), NSession.sm_Session.m_SelectCardInstList);

        if (!NUserInstance.CheckWealthBalance(WealthType.Gold, Price))
        {
            // When gold is short, a ruby-to-gold exchange dialog is opened with this same method
            // as its callback, so the enhance request is retried after the exchange.
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)Price, this, "SendPacketHeroEnhance");
            return;
        }

        // The request runs as a coroutine on the session object rather than on this manager.
        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardEnhance());
    }

    /// <summary>
    /// Starts the dissolve effect on the material player at index and the growth effect on the
    /// target, then returns how long the Start phase should wait.
    /// </summary>
    public float SetNextEffect(int index)
    {
        if (index >= BackUpMatCount)
        {
            return 0;
        }

        // 카드 삭제 형태 연출 FX
        if (m_MaterialPlayers != null && index < m_MaterialPlayers.Length && m_MaterialPlayers[index] != null
            && m_MaterialPlayers[index].m_CineHandle != null && m_DirectMat != null)
        {
            GameObject Efx = m_MaterialPlayers[index].m_CineHandle.PlayCine(m_DirectMat, Vector3.one, 1.0f);
            Vector3 spawn = m_MaterialPlayers[index].GetHitPosition();
            // Only the height of the hit position is added, so each effect is raised to the
            // model's hit height without moving sideways.
            spawn.x = 0.0f;
            spawn.z = 0.0f;
            if (Efx != null) Efx.transform.position = Efx.transform.position + spawn;

            // 카드 Flash & 삭제 Fading ..
            m_MaterialPlayers[index].SetFlash(new Color(5, 2.5f, 2.5f));
            m_MaterialPlayers[index].SetFadeModel(true);
        }

        // 대상 성장 표시 FX
        if (m_TargetPlayer != null && m_TargetPlayer.m_CineHandle != null && m_DirectOwner != null)
        {
            GameObject Owner = m_TargetPlayer.m_CineHandle.PlayCine(m_DirectOwner, Vector3.one, 1.0f);
            if (Owner != null)
            {
                Vector3 spawn = m_TargetPlayer.GetHitPosition();
                spawn.x = 0.0f;
                spawn.z = 0.0f;
                Owner.transform.position = Owner.transform.position + spawn;               
            }
        }
        return m_MatWaitDuration;
    }
}
