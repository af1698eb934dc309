/*
 * Turns EasyTouch gestures into camera control for the main camera system. A one-finger drag
 * either pans the camera or sends rotation deltas to it, depending on m_DragMove; pinches zoom it;
 * a tap on this GameObject is passed to the scene manager. The start of each drag decides, with a
 * UI raycast and the tag list, whether that drag may act, and stores the answer in m_Drag for the
 * drag steps that follow. Handlers are attached to EasyTouch's static events in OnEnable and
 * detached on disable and on destroy.
 */
using UnityEngine;

public class NCameraDragGui : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so a later Awake on another instance replaces it.
    /// </summary>
    public static NCameraDragGui sm_Instance = null;

    /// <summary>
    /// Copied into the camera's m_AddCameraSpeed on each pan step that sends a move.
    /// </summary>
    public float m_AddCameraSpeed = 0.0f;
    /// <summary>
    /// True makes one-finger drags pan (CamMove*) and false makes them rotate (CamRotate*); the
    /// two-finger handlers at the end swap this pairing.
    /// </summary>
    public bool m_DragMove = false;
    /// <summary>
    /// With the X or Y flag set, a pan step shifts both camera and target along world X or Y by the
    /// drag's x or y; the Z flag shifts world Z by the drag's y.
    /// </summary>
    public bool m_DragMoveX = false;
    public bool m_DragMoveY = false;

    //각 축
    public bool m_DragMoveZ = false;

    /// <summary>
    /// Per-axis bounds for the camera position while panning; a component left at 0 turns that
    /// bound off, so 0 itself cannot serve as a limit.
    /// </summary>
    public Vector3 m_DragMoveMin = Vector3.zero;
    public Vector3 m_DragMoveMax = Vector3.zero;

    //lock.
    public bool m_LockZoom = false;
    /// <summary>
    /// While true, drag steps are ignored in both rotate and pan modes; CamRotateEnd clears it in
    /// the detail stages.
    /// </summary>
    public bool Lock
    {
        get { return m_Lock; }
        set { m_Lock = value; }
    }
    private bool m_Lock = false;

    /// <summary>
    /// Scales rotation deltas only; pan deltas do not use it.
    /// </summary>
    public float m_fDragAcc = 1.0f;
    /// <summary>
    /// Pinch-in passes this factor positive to SetCameraZoom and pinch-out passes it negated.
    /// </summary>
    public float m_fZoomAcc = 2.0f;

    //드레그 방지 GUI 태그.
    public string[] m_ThroughGuiTagList;

    /// <summary>
    /// Set at each drag start and read by every later drag step of that gesture.
    /// </summary>
    private bool m_Drag = false;
    void Awake()
    {
        sm_Instance = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// Every subscription added here has a matching removal in UnsubscribeEvent, which must stay in
    /// step, or the static events would keep calling a disabled or destroyed component.
    /// </summary>
    void OnEnable()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap += On_SimpleTap;

        //드레그 제스처.
        HedgehogTeam.EasyTouch.EasyTouch.On_Drag += On_Drag;
        HedgehogTeam.EasyTouch.EasyTouch.On_DragStart += On_DragStart;
        HedgehogTeam.EasyTouch.EasyTouch.On_DragEnd += On_DragEnd;

        //핀치 제스처.
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn += On_PinchIn;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut += On_PinchOut;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchEnd += On_PinchEnd;
    }

    void OnDisable()
    {
        // Removing a delegate that is not attached does nothing in C#, so running this again from
        // OnDestroy after OnDisable is harmless.
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        sm_Instance = null;

        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap -= On_SimpleTap;

        //드레그 제스처.
        HedgehogTeam.EasyTouch.EasyTouch.On_Drag -= On_Drag;
        HedgehogTeam.EasyTouch.EasyTouch.On_DragStart -= On_DragStart;
        HedgehogTeam.EasyTouch.EasyTouch.On_DragEnd -= On_DragEnd;

        //핀치 제스처.
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchIn -= On_PinchIn;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchOut -= On_PinchOut;
        HedgehogTeam.EasyTouch.EasyTouch.On_PinchEnd -= On_PinchEnd;
    }

    void Update()
    {
    }
    /// <summary>
    /// Only taps whose picked object is this GameObject are forwarded.
    /// </summary>
    void On_SimpleTap( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        //현재 스크린에 표시되어 있는 좌표상의 오브젝트 리턴.
        if( gesture.pickedObject == null || gesture.pickedObject != gameObject ) return;

        if( NManagerBase.sm_BaseInstance != null )
        {
            NManagerBase.sm_BaseInstance.OnNotify_SimpleTap( gesture.pickedObject );
        }
    }
    /// <summary>
    /// Starts by allowing the drag, then checks the touch point with a UI raycast. With a tag list,
    /// a hit on a UI collider keeps the drag only if the collider's tag is in the list, and no hit
    /// keeps it. Without a list, any UI hit cancels it. Example: list {"A"}, touch on a widget
    /// tagged "B", m_Drag ends false.
    /// </summary>
    void CamRotateStart( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        m_Drag = true;
        if( m_ThroughGuiTagList != null && m_ThroughGuiTagList.Length > 0 )
        {
            UICamera.Raycast( gesture.position );
            if( UICamera.lastHit.collider != null )
            {
                GameObject hitGui = UICamera.lastHit.collider.gameObject;
                if( hitGui != null )
                {
                    bool throughDrag = false;
                    foreach( string gui in m_ThroughGuiTagList ) { if( hitGui.tag == gui ) { throughDrag = true; break; } }
                    if( throughDrag == false ) m_Drag = false;
                }
            }
        } else
        {
            if( UICamera.Raycast( gesture.position ) == true )
            {
                m_Drag = false;
            }
        }

    }

    void CamRotate( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        // The delta is scaled by m_fDragAcc and then by the UI root's pixelSizeAdjustment before
        // the camera's OnDrag receives it.
        Vector2 delta = (gesture.deltaPosition * m_fDragAcc);
        if( m_Drag == false ) return;
        if( m_Lock == true ) return;

        NMainCamera mCam = NUtil.GetMainCameraSystem();
        if( mCam == null ) return;

        if( NSceneRootGuiBase.sm_BaseInstance != null && NSceneRootGuiBase.sm_BaseInstance.UiRoot != null )
        {
            delta *= NSceneRootGuiBase.sm_BaseInstance.UiRoot.pixelSizeAdjustment;
        }

        if( mCam != null ) mCam.OnDrag( delta );
    }
    /// <summary>
    /// Changes nothing on the camera; it only clears Lock, and only in the Detail and BooksDetail
    /// stages. With no session the stage stays None and Lock keeps its value.
    /// </summary>
    void CamRotateEnd( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        //월드 맵에서는 하지 않도록.
        NSceneStage curState = NSceneStage.SceneStage_None;
        if( NSession.sm_Session != null ) curState = NSession.sm_Session.CurrentStage;
        switch( curState )
        {
            case NSceneStage.SceneStage_Detail:
            case NSceneStage.SceneStage_BooksDetail:
                Lock = false;
                break;
        }
    }

    /// <summary>
    /// Same allow-or-cancel test as CamRotateStart, feeding m_Drag for CamMove.
    /// </summary>
    public void CamMoveStart( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        m_Drag = true;
        if( m_ThroughGuiTagList != null && m_ThroughGuiTagList.Length > 0 )
        {
            UICamera.Raycast( gesture.position );
            if( UICamera.lastHit.collider != null )
            {
                GameObject hitGui = UICamera.lastHit.collider.gameObject;
                if( hitGui != null )
                {
                    bool throughDrag = false;
                    foreach( string gui in m_ThroughGuiTagList ) { if( hitGui.tag == gui ) { throughDrag = true; break; } }
                    if( throughDrag == false ) m_Drag = false;
                }
            }
        } else
        {
            if( UICamera.Raycast( gesture.position ) == true )
            {
                m_Drag = false;
            }
        }

    }
    public void CamMove( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        // Pan distance is delta × pixelSizeAdjustment × 0.01 × the camera's m_DragMomentumAmount.
        // Example: a 50-pixel x drag, adjustment 1 and momentum 2 give 1.0, so camera and target x
        // both drop by 1.
        Vector2 delta = gesture.deltaPosition;

        if( NSceneRootGuiBase.sm_BaseInstance != null && NSceneRootGuiBase.sm_BaseInstance.UiRoot != null )
        {
            delta *= NSceneRootGuiBase.sm_BaseInstance.UiRoot.pixelSizeAdjustment;
        }
        if( m_Drag == false )
            return;

        if( m_Lock == true )
            return;

        NMainCamera mCam = NUtil.GetMainCameraSystem();
        if( mCam != null )
        {
            delta = (delta * 0.01f) * mCam.m_DragMomentumAmount;

            Vector3 vCamPos = mCam.CamPos;
            Vector3 vTarPos = mCam.CamTarPos;
            // While a move is running, the step builds on that move's destination, so successive
            // drag frames add up on the pending target rather than on the interpolated position.
            if( mCam.CameraState == NCameraState.CameraState_Move )
            {
                vCamPos = mCam.CamMoveDestPos;
                vTarPos = mCam.CamTarMoveDestPos;
            }

            // Subtracting moves the camera opposite to the finger.
            if( m_DragMoveX == true )
            {
                vCamPos.x -= delta.x;
                vTarPos.x -= delta.x;
            }
            if( m_DragMoveY == true )
            {
                vCamPos.y -= delta.y;
                vTarPos.y -= delta.y;
            }
            // Z takes the drag's y, so a vertical drag moves depth along with Y when both flags
            // are set.
            if( m_DragMoveZ == true )
            {
                vCamPos.z -= delta.y;
                vTarPos.z -= delta.y;
            }

            // Each clamp keeps the camera-to-target offset fgap, so the view direction is not
            // changed. Example: min x −10, camera x −12, target x −7 gives fgap 5, camera −10,
            // target −5.
            if( m_DragMoveMin.x != 0.0f && vCamPos.x < m_DragMoveMin.x )
            {
                float fgap = vTarPos.x - vCamPos.x;
                vCamPos.x = m_DragMoveMin.x;
                vTarPos.x = m_DragMoveMin.x + fgap;
            }
            if( m_DragMoveMin.y != 0.0f && vCamPos.y < m_DragMoveMin.y )
            {
                float fgap = vTarPos.y - vCamPos.y;
                vCamPos.y = m_DragMoveMin.y;
                vTarPos.y = m_DragMoveMin.y + fgap;
            }
            if( m_DragMoveMin.z != 0.0f && vCamPos.z < m_DragMoveMin.z )
            {
                float fgap = vTarPos.z - vCamPos.z;
                vCamPos.z = m_DragMoveMin.z;
                vTarPos.z = m_DragMoveMin.z + fgap;
            }

            if( m_DragMoveMax.x != 0.0f && vCamPos.x > m_DragMoveMax.x )
            {
                float fgap = vTarPos.x - vCamPos.x;
                vCamPos.x = m_DragMoveMax.x;
                vTarPos.x = m_DragMoveMax.x + fgap;
            }
            if( m_DragMoveMax.y != 0.0f && vCamPos.y > m_DragMoveMax.y )
            {
                float fgap = vTarPos.y - vCamPos.y;
                vCamPos.y = m_DragMoveMax.y;
                vTarPos.y = m_DragMoveMax.y + fgap;
            }
            if( m_DragMoveMax.z != 0.0f && vCamPos.z > m_DragMoveMax.z )
            {
                float fgap = vTarPos.z - vCamPos.z;
                vCamPos.z = m_DragMoveMax.z;
                vTarPos.z = m_DragMoveMax.z + fgap;
            }

            // The move is sent only when X or Y panning is on; changes made to Z reach the camera
            // only alongside one of them.
            if( m_DragMoveX == true || m_DragMoveY == true )
            {
                //카메라 가속 적용.
                mCam.m_AddCameraSpeed = m_AddCameraSpeed;
                mCam.SetCameraMove( vCamPos, vTarPos, false, 0.0f );
            }
        }
    }
    /// <summary>
    /// Ends a pan by setting the camera idle; this runs whether or not m_Drag was set.
    /// </summary>
    public void CamMoveEnd( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        NMainCamera mCam = NUtil.GetMainCameraSystem();
        if( mCam != null )
        {
            mCam.SetCameraIdle( false );
        }
    }

    /// <summary>
    /// The three one-finger drag handlers route start, step and end to the same mode, so the mode
    /// should not change during a drag.
    /// </summary>
    void On_DragStart( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamMoveStart( gesture );
        } else
        {
            CamRotateStart( gesture );
        }
    }

    void On_Drag( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamMove( gesture );
        } else
        {
            CamRotate( gesture );
        }
    }
    void On_DragEnd( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamMoveEnd( gesture );
        } else
        {
            CamRotateEnd( gesture );
        }
    }
    /// <summary>
    /// On a two-finger start on this object, twist is turned off and pinch on; On_PinchEnd turns
    /// twist back on.
    /// </summary>
    void On_TouchStart2Fingers( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( gesture.pickedObject == gameObject )
        {
            HedgehogTeam.EasyTouch.EasyTouch.SetEnableTwist( false );
            HedgehogTeam.EasyTouch.EasyTouch.SetEnablePinch( true );
        }
    }
    void On_PinchIn( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        // Zoom works only when there is no game manager or its state is BattleBegin.
        if( NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin ) return;

        if( m_LockZoom == false )
        {
            NMainCamera mCam = NUtil.GetMainCameraSystem();
            if( mCam != null )
            {
                // Example: unscaled delta time 0.02, deltaPinch 10 and m_fZoomAcc 2 send 0.4 to
                // SetCameraZoom; pinch-out would send −0.4.
                float fValue = Time.unscaledDeltaTime * gesture.deltaPinch;
                // The camera state from before the zoom is captured and passed to
                // SetNextCameraState after it.
                NCameraState preState = mCam.CameraState;
                mCam.SetCameraZoom( fValue * m_fZoomAcc );
                mCam.SetNextCameraState( preState );
            }
        }
    }
    void On_PinchOut( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin ) return;

        if( m_LockZoom == false )
        {
            NMainCamera mCam = NUtil.GetMainCameraSystem();
            if( mCam != null )
            {
                float fValue = Time.unscaledDeltaTime * gesture.deltaPinch;
                NCameraState preState = mCam.CameraState;
                mCam.SetCameraZoom( fValue * -m_fZoomAcc );
                mCam.SetNextCameraState( preState );
            }
        }
    }

    /// <summary>
    /// Twist is re-enabled only when the pinch ends on this object.
    /// </summary>
    void On_PinchEnd( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( gesture.pickedObject == gameObject )
        {
            HedgehogTeam.EasyTouch.EasyTouch.SetEnableTwist( true );
        }
    }

    void On_DragStart2Fingers( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamRotateStart( gesture );
        } else
        {
            CamMoveStart( gesture );
        }
    }
    void On_Drag2Fingers( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamRotate( gesture );
        } else
        {
            CamMove( gesture );
        }
    }
    void On_DragEnd2Fingers( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamRotateEnd( gesture );
        } else
        {
            CamMoveEnd( gesture );
        }
    }
    /// <summary>
    /// A cancelled two-finger gesture is closed the same way as a finished one.
    /// </summary>
    void On_Cancel2Fingers( HedgehogTeam.EasyTouch.Gesture gesture )
    {
        if( m_DragMove == true )
        {
            CamRotateEnd( gesture );
        } else
        {
            CamMoveEnd( gesture );
        }
    }
}
