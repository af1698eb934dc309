/*
 * Turns EasyTouch gestures on this player object into actions that depend on the scene. A tap is
 * routed by the session's current stage: it may select the card, open the hero detail view, play
 * the intro social animation or notify the lobby. A horizontal drag spins the object about the
 * vertical axis. Taps and touch-downs first pass an NGUI raycast filter, which drops touches that
 * land on GUI unless the GUI object's tag is listed. Touch and drag events set or clear
 * NCameraDragGui.Lock, but only in stages that GetStagePermission allows.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class NPlayerTouch : MonoBehaviour
{
    /// <summary>
    /// Multiplies the raw drag delta before it becomes rotation. With 1 and a pixel adjustment of
    /// 1, a 40 pixel drag to the right turns the object -20 degrees.
    /// </summary>
    public float m_DragMoveAcc = 1f;

    public NPlayer m_Player;
    /// <summary>
    /// Tags of GUI objects that let a touch through to this object. When the list is null or empty,
    /// any GUI hit blocks the touch.
    /// </summary>
    public string[] m_ThroughGuiTagList;
    /// <summary>
    /// While true, every tap on this object is ignored, and m_LockSimpleTouchCount is left
    /// untouched.
    /// </summary>
    public bool m_LockSimpleTouch;
    /// <summary>
    /// Number of upcoming taps to swallow. A value of 2 ignores the next two taps, and the third is
    /// handled.
    /// </summary>
    public int m_LockSimpleTouchCount;

    private void Start()
    {
    }

    /// <summary>
    /// The EasyTouch events are static, so handlers stay attached until removed. OnDisable and
    /// OnDestroy both detach them, and removing a handler that is already gone has no effect.
    /// </summary>
    private void OnEnable()
    {
        EasyTouch.On_SimpleTap += On_SimpleTap;
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
        EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
    }

    private void OnDisable()
    {
        UnsubscribeEvent();
    }

    private void OnDestroy()
    {
        UnsubscribeEvent();
    }

    private void UnsubscribeEvent()
    {
        EasyTouch.On_SimpleTap -= On_SimpleTap;
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;
        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
    }

    private void On_SimpleTap(Gesture gesture)
    {
        // Only taps whose picked object is this exact game object are handled.
        if (gesture.pickedObject == null || gesture.pickedObject != gameObject)
        {
            return;
        }
        if (m_LockSimpleTouch)
        {
            return;
        }
        // The count is decremented only after the tag and lock checks pass, so taps on other
        // objects do not use it up.
        if (m_LockSimpleTouchCount > 0)
        {
            m_LockSimpleTouchCount--;
            return;
        }
        var blockedByGui = false;
        // With a tag list, the raycast result is read from UICamera.lastHit. For example, with the
        // list {"A"}, a hit on an object tagged "A" lets the tap through, while any other tag
        // blocks it. Without a list, any hit reported by the raycast blocks.
        if (m_ThroughGuiTagList != null && m_ThroughGuiTagList.Length > 0)
        {
            UICamera.Raycast(gesture.position);
            if (UICamera.lastHit.collider != null)
            {
                var hitObject = UICamera.lastHit.collider.gameObject;
                if (hitObject != null)
                {
                    var isThroughTag = false;
                    foreach (var throughTag in m_ThroughGuiTagList)
                    {
                        if (hitObject.tag == throughTag)
                        {
                            isThroughTag = true;
                            break;
                        }
                    }
                    if (!isThroughTag)
                    {
                        blockedByGui = true;
                    }
                    else
                    {
                        blockedByGui = false;
                    }
                }
            }
        }
        else if (UICamera.Raycast(gesture.position))
        {
            blockedByGui = true;
        }
        if (blockedByGui)
        {
            return;
        }
        if (m_Player == null || m_Player.m_Ai == null)
        {
            return;
        }
        if (m_Player.CardInst == null)
        {
            return;
        }
        // With no session the stage stays None, which matches no case, so the tap does nothing.
        var sceneStage = NSceneStage.SceneStage_None;
        if (NSession.sm_Session != null)
        {
            sceneStage = NSession.sm_Session.CurrentStage;
        }
        switch (sceneStage)
        {
            // During gameplay a tap on the player has no effect.
            case NSceneStage.SceneStage_Game:
                break;
            // In this deck stage the card is recorded as selected. If the hero GUI is already in
            // detail mode, the intro social animation plays; otherwise the hero manager switches
            // to the detail view.
            case NSceneStage.SceneStage_RaidDeck:
                NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    if (NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        if (NConstants.sm_Instance != null)
                        {
                            m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                        }
                    }
                    else if (NSceneHeroRootGui.sm_Instance.HeroDetailMode != NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                        if (NHeroManager.sm_Instance != null)
                        {
                            NHeroManager.sm_Instance.ChangeToDetail();
                        }
                    }
                }
                break;
            // Same flow as the raid deck stage.
            case NSceneStage.SceneStage_ChallengeDeck:
                NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    if (NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        if (NConstants.sm_Instance != null)
                        {
                            m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                        }
                    }
                    else if (NSceneHeroRootGui.sm_Instance.HeroDetailMode != NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                        if (NHeroManager.sm_Instance != null)
                        {
                            NHeroManager.sm_Instance.ChangeToDetail();
                        }
                    }
                }
                break;
            // Same flow as the raid deck stage.
            case NSceneStage.SceneStage_SurvivalDeck:
                NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    if (NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        if (NConstants.sm_Instance != null)
                        {
                            m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                        }
                    }
                    else if (NSceneHeroRootGui.sm_Instance.HeroDetailMode != NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                        if (NHeroManager.sm_Instance != null)
                        {
                            NHeroManager.sm_Instance.ChangeToDetail();
                        }
                    }
                }
                break;
            // Same flow as the raid deck stage.
            case NSceneStage.SceneStage_RoadTrialDeck:
                NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    if (NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        if (NConstants.sm_Instance != null)
                        {
                            m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                        }
                    }
                    else if (NSceneHeroRootGui.sm_Instance.HeroDetailMode != NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                        if (NHeroManager.sm_Instance != null)
                        {
                            NHeroManager.sm_Instance.ChangeToDetail();
                        }
                    }
                }
                break;
            // Unlike the deck stages, the selected card guid is written only when switching into
            // the detail view, not when the intro animation plays.
            case NSceneStage.SceneStage_Hero:
                if (NSceneHeroRootGui.sm_Instance != null)
                {
                    if (NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        if (NConstants.sm_Instance != null)
                        {
                            m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                        }
                    }
                    else if (NSceneHeroRootGui.sm_Instance.HeroDetailMode != NSceneHeroRootGui.NHeroDetailMode.Detail)
                    {
                        NSession.sm_Session.SelectCardGuid = m_Player.CardInst.m_CardGuid;
                        if (NHeroManager.sm_Instance != null)
                        {
                            NHeroManager.sm_Instance.ChangeToDetail();
                        }
                    }
                }
                break;
            // The coroutine runs on this component, so it stops if this object is disabled or
            // destroyed. The intro animation still plays when no detail manager exists.
            case NSceneStage.SceneStage_Detail:
                var detailManager = NDetailManager.sm_Instance;
                if (m_Player.CardInst != null && detailManager != null)
                {
                    StartCoroutine(detailManager.WaitForPlayerChestLookCo());
                }
                if (NConstants.sm_Instance != null)
                {
                    m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                }
                break;
            // Same as the detail stage, but uses the book character detail manager.
            case NSceneStage.SceneStage_BooksDetail:
                var bookCharDetailManager = NBookCharDetailManager.sm_Instance;
                if (m_Player.CardInst != null && bookCharDetailManager != null)
                {
                    StartCoroutine(bookCharDetailManager.WaitForPlayerChestLookCo());
                }
                if (NConstants.sm_Instance != null)
                {
                    m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                }
                break;
            // Both lobby stages pass the tapped player to the lobby manager and do nothing else.
            case NSceneStage.SceneStage_Lobby:
            case NSceneStage.SceneStage_LobbyVisit:
                if (m_Player.CardInst != null && NLobbyManager.sm_Instance != null)
                {
                    NLobbyManager.sm_Instance.OnTouch_Player(m_Player);
                }
                break;
            // Visiting a hero only plays the intro animation.
            case NSceneStage.SceneStage_VisitHero:
                if (NConstants.sm_Instance != null)
                {
                    m_Player.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same picked-object and GUI filtering as a tap, but without the tap locks. If it
    /// passes in a permitted stage, NCameraDragGui.Lock is set.
    /// </summary>
    private void On_TouchDown(Gesture gesture)
    {
        if (gesture.pickedObject == null || gesture.pickedObject != gameObject)
        {
            return;
        }
        if (m_Player == null)
        {
            return;
        }
        var blockedByGui = false;
        if (m_ThroughGuiTagList != null && m_ThroughGuiTagList.Length > 0)
        {
            UICamera.Raycast(gesture.position);
            if (UICamera.lastHit.collider != null)
            {
                var hitObject = UICamera.lastHit.collider.gameObject;
                if (hitObject != null)
                {
                    var isThroughTag = false;
                    foreach (var throughTag in m_ThroughGuiTagList)
                    {
                        if (hitObject.tag == throughTag)
                        {
                            isThroughTag = true;
                            break;
                        }
                    }
                    if (!isThroughTag)
                    {
                        blockedByGui = true;
                    }
                    else
                    {
                        blockedByGui = false;
                    }
                }
            }
        }
        else if (UICamera.Raycast(gesture.position))
        {
            blockedByGui = true;
        }
        if (blockedByGui)
        {
            return;
        }
        if (GetStagePermission() && m_Player.CardInst != null && NCameraDragGui.sm_Instance != null && !NCameraDragGui.sm_Instance.Lock)
        {
            NCameraDragGui.sm_Instance.Lock = true;
        }
    }

    /// <summary>
    /// Has no picked-object check, so releasing any touch in a permitted stage clears the lock set
    /// by a touch on this object.
    /// </summary>
    private void On_TouchUp(Gesture gesture)
    {
        if (GetStagePermission() && m_Player.CardInst != null && NCameraDragGui.sm_Instance != null)
        {
            NCameraDragGui.sm_Instance.Lock = false;
        }
    }

    /// <summary>
    /// A second finger clears the lock in the same way, wherever the fingers are.
    /// </summary>
    private void On_TouchStart2Fingers(Gesture gesture)
    {
        if (GetStagePermission() && m_Player.CardInst != null && NCameraDragGui.sm_Instance != null)
        {
            NCameraDragGui.sm_Instance.Lock = false;
        }
    }

    /// <summary>
    /// Sets the lock when a drag begins on this object. Unlike touch-down, it has no GUI filter and
    /// no card check.
    /// </summary>
    private void On_DragStart(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject && GetStagePermission() && NCameraDragGui.sm_Instance != null)
        {
            NCameraDragGui.sm_Instance.Lock = true;
        }
    }

    private void On_Drag(Gesture gesture)
    {
        if (gesture.pickedObject == gameObject)
        {
            // Dragging is ignored while the manager reports an open dialog.
            if (NManagerBase.sm_BaseInstance != null && NManagerBase.sm_BaseInstance.ExistDialogGui())
            {
                return;
            }
            var dragDelta = gesture.deltaPosition * m_DragMoveAcc;
            if (NSceneRootGuiBase.sm_BaseInstance != null && NSceneRootGuiBase.sm_BaseInstance.UiRoot != null)
            {
                // The delta is scaled by the UI root's pixel size adjustment, so the same drag
                // turns the object the same amount at different screen resolutions.
                dragDelta *= NSceneRootGuiBase.sm_BaseInstance.UiRoot.pixelSizeAdjustment;
            }
            // Deltas that NUtil.EqualVec treats as zero within 0.1 are ignored, so tiny jitter
            // does not rotate the object.
            if (GetStagePermission() && !NUtil.EqualVec(dragDelta, Vector2.zero, 0.1f))
            {
                const float rotateScale = 1f;

                if (UICamera.currentTouch != null)
                {
                    // Clearing the click notification stops NGUI from also treating this drag as a
                    // click when the touch ends.
                    UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
                }
                // The new yaw is multiplied on the left of the current rotation, so it turns about
                // the parent's vertical axis. Dragging right gives a negative angle.
                transform.localRotation = Quaternion.Euler(0f, -0.5f * dragDelta.x * rotateScale, 0f) * transform.transform.localRotation;
            }
        }
    }

    private void On_DragEnd(Gesture gesture)
    {
        // Clears the lock set at drag start, but only when the drag ended on this object.
        if (gesture.pickedObject == gameObject && GetStagePermission() && NCameraDragGui.sm_Instance != null)
        {
            NCameraDragGui.sm_Instance.Lock = false;
        }
    }

    /// <summary>
    /// Decides whether the lock and rotation handlers may act in the current stage. The
    /// presentation stages allow them unless the manager reports a scene presentation in progress.
    /// The listed lobby, hero, detail and deck stages always allow them.
    /// </summary>
    private bool GetStagePermission()
    {
        var sceneStage = NSceneStage.SceneStage_None;
        if (NSession.sm_Session != null)
        {
            sceneStage = NSession.sm_Session.CurrentStage;
        }
        switch (sceneStage)
        {
            case NSceneStage.SceneStage_PromotePresent:
            case NSceneStage.SceneStage_TranscendPresent:
            case NSceneStage.SceneStage_ComposeDirection:
                if (NManagerBase.sm_BaseInstance != null && NManagerBase.sm_BaseInstance.IsScenePresentation)
                {
                    return false;
                }
                return true;
            case NSceneStage.SceneStage_Lobby:
            case NSceneStage.SceneStage_LobbyVisit:
            case NSceneStage.SceneStage_Hero:
            case NSceneStage.SceneStage_Detail:
            case NSceneStage.SceneStage_VisitHero:
            case NSceneStage.SceneStage_RoadTrialDeck:
            case NSceneStage.SceneStage_BooksDetail:
            case NSceneStage.SceneStage_ChallengeDeck:
            case NSceneStage.SceneStage_RaidDeck:
                return true;
            // Every other stage returns false, including None, Game and SurvivalDeck, even though
            // taps are still routed in SurvivalDeck.
            default:
                return false;
        }
    }
}
