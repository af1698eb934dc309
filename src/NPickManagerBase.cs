/*
 * Turns screen input into world picks for subclasses that override the virtual Proc and OnNotify
 * hooks. Update reads touches on Android and iOS and the left mouse button elsewhere, and both
 * paths fill an NTouchInfo slot with a phase and funnel into DoRayCast. DoRayCast casts a physics
 * ray from the pick camera and stores the hit in the slot. Unless GUI is ignored, it then asks
 * NGUI's UICamera whether a widget lies under the point, and it either reports a GUI collision or
 * dispatches down, move or up by phase. Each slot keeps its last screen position, which gives the
 * move delta and the zoom box.
 */
using UnityEngine;

public class NPickManagerBase : MonoBehaviour
{
    public Camera   m_PickCamera;           // Pick Camera
    public float    m_RayDistace = 100.0f;  // Raycast max distance

    public LayerMask m_ColliderLayers;

    public string[] m_ThroughGuiTagList;
    #region Property
    //------------------------------------------------------------------
    public bool IgnoreGui
    {
        get { return m_IgnoreGui; }
        set { m_IgnoreGui = value; }
    }
    #endregion

    /// <summary>
    /// Per-slot input state; m_LastTouchPos is written at the end of every dispatched DoRayCast and
    /// is read on the next call to derive movement.
    /// </summary>
    public class NTouchInfo
    {
        public int              m_FingerId;
        public Touch            m_Touch;
        public Ray              m_Ray;
        public RaycastHit       m_Hit;
        public Vector3          m_LastTouchPos;
		public bool				m_Draged = false;

        public NTouchPhase      m_TouchPhase = NTouchPhase.None;
    }

    // ! Don't touch !
    protected bool          m_IgnoreGui = false;

    protected NTouchInfo[]     m_TouchList  = null;

    protected int           m_TotalTouch = 0;

    public int m_TouchCount = 1;
    //------------------------------------------------------------------
    public static   NPickManagerBase    sm_Instance = null;
    //------------------------------------------------------------------
	protected virtual void Awake()
	{
		// Five slots are created, each with m_FingerId 0; every other method reads m_TouchList, so
		// Awake must run before them.
		m_TouchList = new NTouchInfo[5];
        for (int ix = 0; ix < m_TouchList.Length; ++ix)
        {
            m_TouchList[ix] = new NTouchInfo();
            m_TouchList[ix].m_FingerId = 0;
        }
	}
    //------------------------------------------------------------------
    protected virtual void Start()
    {
        sm_Instance = this;
    }
    //------------------------------------------------------------------
    protected virtual void OnDestroy()
    {
        sm_Instance = null;
    }
	//------------------------------------------------------------------
	protected virtual void Update()
	{
		// Only Android and iOS players use touches; the editor and every other platform take the
		// mouse path.
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			InputTouch();
		}
		else
		{
			InpuMouse();
		}
	}
	//------------------------------------------------------------------
	public virtual void Reset()
	{
    }
	//------------------------------------------------------------------
	// Input Check
	//------------------------------------------------------------------
	private void InputTouch()
	{
		if (m_TouchList == null) {
			return;
		}

        m_TotalTouch = Input.touchCount;

        if (m_TotalTouch > 0)
        {
            // The count is forced to 1, so only the first touch is examined in any frame
            // regardless of how many fingers are down.
            m_TotalTouch = 1;
            for (int ix = 0; ix < m_TotalTouch; ++ix)
            {
                Touch inputTouch = Input.GetTouch(ix);

                // The slot index is the finger id and the slot's m_FingerId must equal it; because
                // Awake sets every m_FingerId to 0, only a touch with fingerId 0 gets through.
                if ((inputTouch.fingerId >= 0 && inputTouch.fingerId < m_TouchList.Length) &&
                    (m_TouchList[inputTouch.fingerId] == null || m_TouchList[inputTouch.fingerId].m_FingerId == inputTouch.fingerId))
                {
                    NTouchInfo tcInfo = m_TouchList[inputTouch.fingerId];
                    if (tcInfo != null)
                    {
                        tcInfo.m_Touch          = inputTouch;
                        // The cast maps by integer value, so NTouchPhase's members must line up
                        // with Unity's TouchPhase values.
                        tcInfo.m_TouchPhase     = (NTouchPhase)inputTouch.phase;

                        DoRayCast(tcInfo, tcInfo.m_Touch.position);
                    }
                }
            }
        }
	}
	//------------------------------------------------------------------
	private void InpuMouse()
	{
		if (m_TouchList == null) {
			return;
		}

        // Runs once, for button 0 and slot 0 only.
        for (int ix = 0; ix < 1; ++ix)
        {
            NTouchInfo tcInfo = m_TouchList[ix];
            if (tcInfo == null) continue;

		    // Down is tested before held, so the press frame yields Began, later held frames yield
		    // Moved, and the release frame yields Ended because GetMouseButton is already false
		    // then.
		    if (Input.GetMouseButtonDown(ix))
		    {
                tcInfo.m_TouchPhase = NTouchPhase.Began;
                DoRayCast(tcInfo, Input.mousePosition);
		    }
		    else if (Input.GetMouseButton(ix))
		    {
                tcInfo.m_TouchPhase = NTouchPhase.Moved;
                DoRayCast(tcInfo, Input.mousePosition);
		    }
		    else if (Input.GetMouseButtonUp(ix))
		    {
                tcInfo.m_TouchPhase = NTouchPhase.Ended;
                DoRayCast(tcInfo, Input.mousePosition);
		    }
            else
            {
                // No raycast happens here, so m_LastTouchPos keeps the last dispatched position.
                tcInfo.m_TouchPhase = NTouchPhase.None;
            }
        }

		
	}
    //------------------------------------------------------------------
    /// <summary>
    /// 수동 마우스 클릭
    /// 클릭을 구분짓거나 클릭을 예약시킬 수 있음.
    /// </summary>
    /// <param name="screenPos">스크린 상의 위치</param>
    /// <param name="touchPhase">클릭 상태</param>
    public void CustumClick(Vector3 screenPos, NTouchPhase touchPhase)
    {
        // Injected clicks share slot 0 with real mouse or touch input, so they overwrite its phase
        // and last position.
        NTouchInfo tcInfo = m_TouchList[0];
        if (tcInfo == null)
        {
            return;
        }

        tcInfo.m_TouchPhase = touchPhase;

        DoRayCast(tcInfo, screenPos);
    }

    protected virtual int GetColliderLayers()
    {
        // The LayerMask converts implicitly to its int bit mask.
        return m_ColliderLayers;
    }

    /// <summary>
    /// Returns false with worldPos at zero when there is no pick camera or the ray hits nothing
    /// within m_RayDistace on the collider layers; otherwise returns the hit point.
    /// </summary>
    public bool DoRayCastScreenToWorld(Vector3 screenPos, out Vector3 worldPos)
    {
        worldPos = Vector3.zero;
        if (m_PickCamera == null)
        {
            Debug.Log("DoRayCastScreenToWorld::DoRayCast:: no Pick Camera");
            return false;
        }

        Ray ray = m_PickCamera.ScreenPointToRay(screenPos);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, m_RayDistace, GetColliderLayers()))
        {
            worldPos = hitInfo.point;
            return true;
        }
        return false;
    }

	//------------------------------------------------------------------
	private void DoRayCast(NTouchInfo tcInfo, Vector3 position)
	{
        if (m_PickCamera == null)
        {
			Debug.Log("NPickManagerBase::DoRayCast:: no Pick Camera");
			return;
		}

        if (tcInfo == null)
        {
            return;
        }

		tcInfo.m_Ray = m_PickCamera.ScreenPointToRay(position);
        // The return value is dropped; subclasses read m_Hit, whose collider is null when nothing
        // was hit.
        Physics.Raycast(tcInfo.m_Ray, out tcInfo.m_Hit, m_RayDistace, GetColliderLayers());

        if (!m_IgnoreGui)
        {
            bool throughTag = false;
            // A GUI widget whose tag is in the pass-through list does not block world input; an
            // empty or null list means any GUI hit blocks.
            if (m_ThroughGuiTagList != null && m_ThroughGuiTagList.Length > 0)
            {
                UICamera.Raycast(position);
                if (UICamera.lastHit.collider != null)
                {
                    GameObject touchGuiObj = UICamera.lastHit.collider.gameObject;
                    if (touchGuiObj != null)
                    {
                        for (int ix = 0; ix < m_ThroughGuiTagList.Length; ++ix)
                        {
                            if (touchGuiObj.tag == m_ThroughGuiTagList[ix])
                            {
                                throughTag = true;
                                break;
                            }
                        }
                    }
                }
            }

            // The early return skips the phase dispatch and the m_LastTouchPos update, so the next
            // Moved delta is measured from the last position dispatched before the GUI hit.
            if (throughTag == false && UICamera.Raycast(position) == true)
            {
                OnNotify_GuiCollision(tcInfo);
                return;
            }
        }

        switch (tcInfo.m_TouchPhase)
        {
        case NTouchPhase.Began:
            {
				// The drag flag is reset on press and again after release, so a subclass sees its
				// value during ProcInputUp.
				tcInfo.m_Draged = false;
                ProcInputDown(tcInfo, position);
            }
            break;
        case NTouchPhase.Moved:
            {
                // Example: last position (100, 200) and new position (110, 195) give a delta of
                // (10, -5).
                ProcInputMove(tcInfo, position, position - tcInfo.m_LastTouchPos);
            }
            break;
        case NTouchPhase.Ended:
		case NTouchPhase.Canceled:
            {
                ProcInputUp(tcInfo, position);
				tcInfo.m_Draged = false;
            }
			break;
        }

        // Stationary and None phases dispatch nothing but still record the position.
        tcInfo.m_LastTouchPos = position;
    }

    protected virtual void ProcInputDown(NTouchInfo tcInfo, Vector3 newScreenPos)
    {
    }

    protected virtual void ProcInputUp(NTouchInfo tcInfo, Vector3 newScreenPos)
    {
    }

    protected virtual void ProcInputMove(NTouchInfo tcInfo, Vector3 newScreenPos, Vector3 delta)
    {
    }

    protected virtual void OnNotify_GuiCollision(NTouchInfo tcInfo)
    {
    }

    protected virtual void ProcCameraZoom(NMainCamera mainCam, Vector3 newScreenPos)
    {
        // 이전 위치에서 대상의 최소, 최대
        float minPosX = float.MaxValue, minPosY = float.MaxValue, maxPosX = float.MinValue, maxPosY = float.MinValue;
        // Every slot is read without a null check, relying on Awake having filled them all; only
        // slots whose phase is not None count.
        for (int ix = 0; ix < m_TouchList.Length; ++ix)
        {
            NTouchInfo tcInfo = m_TouchList[ix];
            if (tcInfo.m_TouchPhase == NTouchPhase.None)
            {
                continue;
            }

            if (minPosX > tcInfo.m_LastTouchPos.x)
            {
                minPosX = tcInfo.m_LastTouchPos.x;
            }

            if (minPosY > tcInfo.m_LastTouchPos.y)
            {
                minPosY = tcInfo.m_LastTouchPos.y;
            }

            if (maxPosX < tcInfo.m_LastTouchPos.x)
            {
                maxPosX = tcInfo.m_LastTouchPos.x;
            }

            if (maxPosY < tcInfo.m_LastTouchPos.y)
            {
                maxPosY = tcInfo.m_LastTouchPos.y;
            }
        }

        // 이전 위치에서의 크기(Clamp 되어있음)
        float orgSize = Mathf.Clamp(Mathf.Abs(maxPosX - minPosX), 1.0f, NGUITools.screenSize.x) * Mathf.Clamp(Mathf.Abs(maxPosY - minPosY), 1.0f, NGUITools.screenSize.y);

        // 새 위치의 최소, 최대
        if (minPosX > newScreenPos.x){ minPosX = newScreenPos.x; }
        if (minPosY > newScreenPos.y){ minPosY = newScreenPos.y; }
        if (maxPosX < newScreenPos.x){ maxPosX = newScreenPos.x; }
        if (maxPosY < newScreenPos.y){ maxPosY = newScreenPos.y; }

        // 새 위치의 크기(Clamp되어있음)
        float newSize = Mathf.Clamp(Mathf.Abs(maxPosX - minPosX), 1.0f, NGUITools.screenSize.x) * Mathf.Clamp(Mathf.Abs(maxPosY - minPosY), 1.0f, NGUITools.screenSize.y);

        // Example: old points (100, 100) and (200, 150) give 100 × 50 = 5000; a new point at (250,
        // 150) widens the box to 150 × 50 = 7500, so the zoom is (7500 - 5000) × -1 = -2500.
        if(mainCam)
            mainCam.SetCameraZoom((newSize - orgSize) * -1.0f);
    }
}
//----------------------------------------------------------------------
// End of file
//----------------------------------------------------------------------
