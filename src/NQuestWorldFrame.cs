/*
 * Turns EasyTouch gestures into camera control for a quest map: one-finger drags pan the main
 * camera's position and target together within optional bounds, and pinches zoom it. Handlers are
 * added in OnEnable and removed in OnDisable and OnDestroy; removing a handler that is not
 * attached does nothing, so the second removal does no harm. A drag pans only while On_DragStart
 * has left m_Drag set.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class NQuestWorldFrame : MonoBehaviour
{		
	public NQuestWorldMap m_QuestWorldMap;
	public Rect m_CamRect;

	private bool m_Drag = false;

	/// <summary>
	/// Lists the tags of UI colliders that a drag may start on. When the list is empty, a drag that
	/// starts on any UI is ignored.
	/// </summary>
	public string[] m_ThroughGuiTagList;

	public Vector3 m_CamMoveMin;
	public Vector3 m_CamMoveMax;

	void Start () {
	}

    void OnEnable()
    {
        // Subscribe at the enable
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;

        EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;

        EasyTouch.On_PinchIn += On_PinchIn;
        EasyTouch.On_PinchOut += On_PinchOut;
        EasyTouch.On_PinchEnd += On_PinchEnd;
    }

    void OnDisable()
    {
        UnsubscribeEvent();

    }

	void OnDestroy ()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        // Unsubscribe at the disable
        EasyTouch.On_Drag -= On_Drag;
        EasyTouch.On_DragStart -= On_DragStart;
        EasyTouch.On_DragEnd -= On_DragEnd;

        EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;

        EasyTouch.On_PinchIn -= On_PinchIn;
        EasyTouch.On_PinchOut -= On_PinchOut;
        EasyTouch.On_PinchEnd -= On_PinchEnd;
    }

	void Update () {
	}	
    void On_DragStart(Gesture gesture)
    {
        
        m_Drag = true;

        // Get tag list as through
        if (null != m_ThroughGuiTagList && 0 < m_ThroughGuiTagList.Length)
        {
            // When the raycast hits no collider, the drag stays enabled; a hit on an object whose
            // tag is not in the list cancels it.
            UICamera.Raycast(gesture.position);
            Collider lastHitCol = UICamera.lastHit.collider;

            // Check hit object.
            if (null != lastHitCol)
            {
                GameObject result = lastHitCol.gameObject;
                if (null != result)
                {
                    bool hasThroughTag = false;
                    foreach (string tagInfo in m_ThroughGuiTagList)
                    {
                        if (result.tag == tagInfo)
                        {
                            hasThroughTag = true;
                            break;
                        }
                    }

                    // This object has not through tag.
                    if (hasThroughTag == false)
                    {
                        m_Drag = false;
                        return;
                    }
                }
            }
        }
        else
        {
            // Try raycast to UI 
            if (UICamera.Raycast(gesture.position) == true)
            {
                m_Drag = false;
                return;
            }
        }
    }
    
	void On_Drag(Gesture gesture) {			
		if (m_Drag == false) {
			return;
		}
        
        // No panning happens while the quest start dialog is open.
        if (null != NQuestStartDlg.sm_Instance)
        {
            return;
        }

        // The screen delta is scaled by the UI root's pixel size adjustment, then by 0.03 and
        // negated, so the map follows the finger: a delta of (10, -20) moves the camera by (-0.3,
        // 0, 0.6).
        Vector2 deltaPos = gesture.deltaPosition;

        if(null != NSceneRootGuiBase.sm_BaseInstance) 
            if(null != NSceneRootGuiBase.sm_BaseInstance.UiRoot)
                deltaPos *= NSceneRootGuiBase.sm_BaseInstance.UiRoot.pixelSizeAdjustment;

		NMainCamera mainCamera = NUtil.GetMainCameraSystem();

		if (null != mainCamera) {									
			float moveSpeed = 0.03f;

			Vector3 movValue = new Vector3(-deltaPos.x * moveSpeed, 0.0f, -deltaPos.y * moveSpeed);

			Vector3 curPos = mainCamera.CamPos + movValue;
			Vector3 curTarPos = mainCamera.CamTarPos + movValue;			

			// At each bound, position and target are pushed back by the same amount, so the
			// offset between them stays the same.
			if (m_CamMoveMin.x != 0.0f) {
				if (curPos.x < m_CamMoveMin.x) {
					curTarPos.x += m_CamMoveMin.x - curPos.x;
					curPos.x = m_CamMoveMin.x;
				}
				if (curTarPos.x < m_CamMoveMin.x) {
					curPos.x += m_CamMoveMin.x - curTarPos.x;
					curTarPos.x = m_CamMoveMin.x;
				}
			}
			if (m_CamMoveMin.z != 0.0f) {
				if (curPos.z < m_CamMoveMin.z) {
					curTarPos.z += m_CamMoveMin.z - curPos.z;
					curPos.z = m_CamMoveMin.z;
				}
				if (curTarPos.z < m_CamMoveMin.z) {
					curPos.z += m_CamMoveMin.z - curTarPos.z;
					curTarPos.z = m_CamMoveMin.z;
				}
			}
			if (m_CamMoveMax.x != 0.0f) {
				if (curPos.x > m_CamMoveMax.x) {
					curTarPos.x += m_CamMoveMax.x - curPos.x;
					curPos.x = m_CamMoveMax.x;
				}
				if (curTarPos.x > m_CamMoveMax.x) {
					curPos.x += m_CamMoveMax.x - curTarPos.x;
					curTarPos.x = m_CamMoveMax.x;
				}
			}
			if (m_CamMoveMax.z != 0.0f) {
				if (curPos.z > m_CamMoveMax.z) {
					curTarPos.z += m_CamMoveMax.z - curPos.z;
					curPos.z = m_CamMoveMax.z;
				}
				if (curTarPos.z > m_CamMoveMax.z) {
					curPos.z += m_CamMoveMax.z - curTarPos.z;
					curTarPos.z = m_CamMoveMax.z;
				}
			}

			mainCamera.CamPos = curPos;
			mainCamera.CamTarPos = curTarPos;
		}
	}
    
    void On_DragEnd(Gesture gesture) {
	}
	    
    void On_TouchStart2Fingers(Gesture gesture) {
        // Only two-finger touches on this object switch twist off and pinch on; On_PinchEnd turns
        // twist back on.
        if (gesture.pickedObject == this.gameObject)
        {
            EasyTouch.SetEnableTwist(false);
            EasyTouch.SetEnablePinch(true);
        }
	}

	void On_PinchIn(Gesture gesture) {
        
		// The zoom amount is frame time times pinch delta, doubled; pinching out passes the
		// negated value.
		float zoomValue = Time.deltaTime * gesture.deltaPinch;
		NMainCamera mainCamera = NUtil.GetMainCameraSystem();
		if (null != mainCamera) {
			mainCamera.SetCameraZoom (zoomValue * 2.0f);	
		}
	}

	void On_PinchOut(Gesture gesture) {
       
		float zoomValue = Time.deltaTime * gesture.deltaPinch;
		NMainCamera mainCamera = NUtil.GetMainCameraSystem();
		if (null != mainCamera) {	
			mainCamera.SetCameraZoom (zoomValue * -2.0f);	
		}               
	}

	void On_PinchEnd(Gesture gesture) {
		if (gesture.pickedObject == this.gameObject) {						
			EasyTouch.SetEnableTwist(true);			
		}
				
	}   	    
}
