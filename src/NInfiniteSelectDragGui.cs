/*
 * Handles an NGUI drag on the tower selection screen. Vertical drag raises or lowers the main
 * camera, and horizontal drag is handed to the tower spin. Each drag cancels the pending click,
 * scales the delta to UI-root units, and does nothing while the camera is not idle.
 */
using UnityEngine;

public class NInfiniteSelectDragGui : MonoBehaviour {
    /// <summary>
    /// Height change per adjusted drag unit, applied inverted. For example, a delta.y of 10 at 0.3
    /// moves both camera points down by 3 before clamping.
    /// </summary>
    public float    m_HeightRate = 0.3f;

    void Start () {
	}

    void Update () {
    }

    void OnDrag( Vector2 delta) {
        // Clearing the click notification keeps a touch that has dragged from also firing a click
        // on release.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

        if(NSceneRootGuiBase.sm_BaseInstance != null && NSceneRootGuiBase.sm_BaseInstance.UiRoot != null) {
            // Multiplying by pixelSizeAdjustment converts the screen-pixel delta into UI-root
            // units, so drag speed does not depend on resolution.
            delta *= NSceneRootGuiBase.sm_BaseInstance.UiRoot.pixelSizeAdjustment;
        }


        // Drag input is ignored entirely while the camera is in any state other than idle,
        // including the horizontal spin.
        if(NInfiniteSelectManager.sm_Instance != null && NInfiniteSelectManager.sm_Instance.m_MainCamera != null && NInfiniteSelectManager.sm_Instance.m_MainCamera.CameraState != NCameraState.CameraState_Idle) {
            return;
        }

        // 드래그 높이 조절
        if(NInfiniteSelectManager.sm_Instance != null && NInfiniteSelectManager.sm_Instance.m_MainCamera != null) {
            Vector3 cam_pos = NInfiniteSelectManager.sm_Instance.m_MainCamera.CamPos;
            Vector3 cam_target_pos = NInfiniteSelectManager.sm_Instance.m_MainCamera.CamTarPos;

            cam_pos.y += delta.y * m_HeightRate * -1.0f;
            cam_target_pos.y += delta.y * m_HeightRate * -1.0f;

            // Max, Min 체크
            cam_pos.y = Mathf.Clamp(cam_pos.y, NInfiniteSelectManager.sm_Instance.m_CamHeightMinMax.x, NInfiniteSelectManager.sm_Instance.m_CamHeightMinMax.y);
            // Position and target are clamped to the same range independently. When one hits a
            // limit first, the vertical gap between them shrinks.
            cam_target_pos.y = Mathf.Clamp(cam_target_pos.y, NInfiniteSelectManager.sm_Instance.m_CamHeightMinMax.x, NInfiniteSelectManager.sm_Instance.m_CamHeightMinMax.y);

            NInfiniteSelectManager.sm_Instance.m_MainCamera.CamPos = cam_pos;
            NInfiniteSelectManager.sm_Instance.m_MainCamera.CamTarPos = cam_target_pos;
        }

        if(NInfiniteSelectManager.sm_Instance != null && NInfiniteSelectManager.sm_Instance.m_TowerSpin != null) {
            NInfiniteSelectManager.sm_Instance.m_TowerSpin.SpinDrag(delta.x);
        }
    }
}
