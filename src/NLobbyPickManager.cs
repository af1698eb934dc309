/*
 * Handles lobby touches on player characters: pressing one and dragging spins it about its
 * vertical axis, while a second finger zooms the main camera. A tap without dragging plays the
 * character's social intro animation and moves the camera toward that character's deck slot view.
 * Camera dragging is locked from press until release, and after a tap the next Update
 * reinitializes the main camera position once.
 */
using UnityEngine;

public class NLobbyPickManager : NPickManagerBase
{
    /// <summary>
    /// Character under the current touch; set on press and cleared on release.
    /// </summary>
    private NPlayer m_PickPlayer;
    private float m_ProcTime;
    /// <summary>
    /// Set on tap release and consumed once by the next Update.
    /// </summary>
    private bool m_MainCamRecover;
    /// <summary>
    /// Set once the picked character rotates during this touch; on release it suppresses the social
    /// animation and camera move.
    /// </summary>
    private bool m_SkipSocisl;

    public float m_YawSpeed = 1.0f;

    protected override void Update()
    {
        base.Update();

        if (m_MainCamRecover)
        {
            m_MainCamRecover = false;

            NRtLobbyManager rtLobbyManager = NLobbyManager.sm_Instance as NRtLobbyManager;
            if (rtLobbyManager != null)
                rtLobbyManager.InitMainCameraPosition();
        }
    }

    protected override void ProcInputDown(NTouchInfo tcInfo, Vector3 newPos)
    {
        if (tcInfo.m_Hit.collider == null)
            return;

        m_PickPlayer = tcInfo.m_Hit.collider.GetComponent<NPlayer>();
        if (m_PickPlayer == null)
            return;

        if (NCameraDragGui.sm_Instance != null)
            NCameraDragGui.sm_Instance.Lock = true;

        m_SkipSocisl = false;
    }

    protected override void ProcInputMove(NTouchInfo tcInfo, Vector3 newPos, Vector3 delta)
    {
        // A second finger (id 1 or higher while two or more touches are active) zooms the camera
        // instead of rotating.
        if (m_TotalTouch >= 2 && tcInfo.m_FingerId >= 1)
        {
            NRtLobbyManager rtLobbyManager = NLobbyManager.sm_Instance as NRtLobbyManager;
            if (rtLobbyManager != null && rtLobbyManager.m_MainCamera != null)
                ProcCameraZoom(rtLobbyManager.m_MainCamera, newPos);

            return;
        }

        // Moves within 0.1 of zero are ignored, so slight jitter still counts as a tap; a real
        // drag cancels the UI click for this touch.
        if (m_PickPlayer != null && !NUtil.EqualVec(delta, Vector3.zero, 0.1f))
        {
            if (UICamera.currentTouch != null)
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

            // Yaw is -0.5 × delta.x × m_YawSpeed degrees, e.g. delta.x 10 at speed 1 turns -5
            // degrees, applied on the left so it turns about the parent's up axis.
            m_PickPlayer.transform.localRotation = Quaternion.Euler(0, -0.5f * delta.x * m_YawSpeed, 0) * m_PickPlayer.transform.localRotation;
            m_SkipSocisl = true;
        }
    }

    protected override void ProcInputUp(NTouchInfo tcInfo, Vector3 newPos)
    {
        // The camera drag lock is released on every touch-up, picked or not.
        if (NCameraDragGui.sm_Instance != null)
            NCameraDragGui.sm_Instance.Lock = false;

        if (m_SkipSocisl)
        {
            m_PickPlayer = null;
            return;
        }

        if (m_PickPlayer != null && NConstants.sm_Instance != null)
            m_PickPlayer.m_Ai.AniState_Social(NConstants.sm_Instance.Social_Intro);

        if (m_PickPlayer != null && m_PickPlayer.CardInst != null && NLobbyManager.sm_Instance != null)
        {
            NRtLobbyManager rtLobbyManager = NLobbyManager.sm_Instance as NRtLobbyManager;
            if (rtLobbyManager != null && rtLobbyManager.m_MainCamera != null)
            {
                Vector3 dirPos = Vector3.zero;
                Vector3 dirRot = Vector3.zero;

                // Deck slot positions are treated as 1-based, so slot 1 reads index 0; without a
                // camera point for the slot dirPos stays at zero.
                int deckSlotPos = m_PickPlayer.CardInst.GetDeckSlotPos(TroopType.Troop_Base) - 1;
                if (rtLobbyManager.m_DeckCamPosList != null && deckSlotPos < rtLobbyManager.m_DeckCamPosList.Length && rtLobbyManager.m_DeckCamPosList[deckSlotPos] != null)
                    dirPos = rtLobbyManager.m_DeckCamPosList[deckSlotPos].transform.position;

                dirRot = m_PickPlayer.GetViewPosition();

                rtLobbyManager.m_MainCamera.SetCameraMove(dirPos, dirRot, false, 0f);
            }
        }

        if (m_PickPlayer != null)
        {
            m_MainCamRecover = true;
            m_ProcTime = 0f;
            m_PickPlayer = null;
        }
    }
}
