/*
 * Shows one tooltip at a time as a pushed dialog. OpenToolTip closes any existing tooltip, then
 * pushes the tooltip prefab. It copies the text, anchor object, offset and touch flag onto the new
 * NTooltip before that component's Start runs. Start then calls SetText, which sizes the
 * background around the printed text and places the tooltip over the anchor's bounds centre, or at
 * the last UI event position. The static sm_ToolTip holds the open instance, and any instance's
 * touch-down handler closes it.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

[AddComponentMenu("NGUI/UI/NTooltip")]
public class NTooltip : MonoBehaviour
{
	/// <summary>
	/// The single tooltip currently open; OpenToolTip and CloseToolTip replace and clear it.
	/// </summary>
	static GameObject sm_ToolTip;

	[HideInInspector] public Camera uiCamera;
	[HideInInspector] public string strTooltip;
    /// <summary>
    /// When true, any EasyTouch touch-down closes the tooltip.
    /// </summary>
    [HideInInspector] public bool mTouchDownEvent = true;   // 터치 연동여부.
    public UILabel text;
	public UISprite background;
	public float appearSpeed = 10f;
	public bool scalingTransitions = true;
	
	protected GameObject mTooltip;
	protected Transform mTrans;
    protected GameObject mEventRoot;

    protected float mTarget = 0f;
	protected float mCurrent = 0f;
	protected Vector3 mPos;
	protected Vector3 mSize = Vector3.zero;
	protected UIWidget[] mWidgets;

    protected Vector3 toolTipOffset = Vector3.zero;

    /// <summary>
    /// The subscription made here is removed in both OnDisable and OnDestroy, so a disabled tooltip
    /// stops reacting to touches.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_TouchDown += On_TouchDown;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    /// Unsubscribe from the EasyTouch events
    void UnsubscribeEvent()
    {
        EasyTouch.On_TouchDown -= On_TouchDown;
    }

    /// <summary>
    /// Calls the static CloseToolTip, so it closes whichever tooltip is currently open.
    /// </summary>
    private void On_TouchDown(Gesture gesture)
    {
        if (mTouchDownEvent) {
            CloseToolTip();
        }
    }

    public static void OpenToolTip(string txToolTip, GameObject eventRoot, Vector3 toolTipOffset, bool touchDown = true)
    {
        CloseToolTip();
		sm_ToolTip = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NPanelToolTip.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (sm_ToolTip != null) {
            NTooltip toolTip = sm_ToolTip.GetComponent<NTooltip>();
            if (toolTip != null) {
                toolTip.mEventRoot = eventRoot;
                toolTip.toolTipOffset = toolTipOffset;
                toolTip.strTooltip = txToolTip;
                toolTip.mTouchDownEvent = touchDown;
            }
            NGUITools.BringForward(sm_ToolTip);
		}
    }

    public static void CloseToolTip()
    {
        if (sm_ToolTip != null) {
            GameObject.Destroy(sm_ToolTip);
            sm_ToolTip = null;
        }
    }

    // Use this for initialization
	protected virtual void Start()
	{
		mTrans = transform;
        // Collects the child widgets that SetAlpha changes; SetAlpha depends on Start having run
        // first.
        mWidgets = GetComponentsInChildren<UIWidget>();
		mPos = mTrans.localPosition;

		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

		SetText(strTooltip);
	}

	// Update is called once per frame
	protected virtual void Update () { }

	/// <summary>
	/// Immediately set the tooltip's alpha and the target.
	/// </summary>

	protected virtual void SetAlpha (float val)
	{
		for (int i = 0, b = mWidgets.Length; i < b; ++i)
		{
			UIWidget w = mWidgets[i];
			Color c = w.color;
			c.a = val;
			w.color = c;
		}
	}

	/// <summary>
	/// Set the tooltip's text.
	/// </summary>

	protected virtual void SetText (string tooltipText)
	{
		// Null or empty text hides nothing here; it only clears mTooltip and sets mTarget to 0.
		if (text != null && !string.IsNullOrEmpty(tooltipText))
		{
            mTarget = 1f;
            mTooltip = UICamera.tooltipObject;

            text.text = tooltipText;

			mPos = UICamera.lastEventPosition;
            if(mEventRoot != null)
            {
                // An anchor object overrides the last event position with the screen position of
                // its widget bounds centre.
                Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(mEventRoot.transform);
                Camera cam = NGUITools.FindCameraForLayer(mEventRoot.layer);
                mPos = cam.WorldToScreenPoint(bounds.center);
            }
			Transform pt = text.transform;
			Vector3 pos = pt.localPosition;
			Vector3 ls = pt.localScale;
			mSize = text.printedSize;
			mSize.x *= ls.x;
			mSize.y *= ls.y;

			// Apply the origin offset
			if (background != null)
			{
				Vector4 pad = background.border;

				// Adds the background borders plus twice the text's inset beyond the left and top
				// borders, keeping equal margins on both sides, then enforces a minimum size of
				// 360 by 100.
				mSize.x += pad.x + pad.z + (pos.x - pad.x) * 2f;
				mSize.y += pad.y + pad.w + (-pos.y - pad.y) * 2f;
                if(mSize.x < 360)
                {
                    mSize.x = 360;
                }
                if(mSize.y < 100)
                {
                    mSize.y = 100;
                }
                background.width = Mathf.RoundToInt(mSize.x) + 16;
                background.height = Mathf.RoundToInt(mSize.y) + 8;
			}

            // Set fixed width for tooltip
            UIRoot root = background.root;
            // Converts the screen width into UI units. For example, an active height of 720 on a
            // 1920×1080 screen gives 0.667 and a width of 1280.
            float adjustment = (float)root.activeHeight / Screen.height;
            float width = Mathf.Ceil(Screen.width * adjustment);

            // Is there a camera set? We can try to auto-locate it then
            if (uiCamera != null)
            {
                // The screen point is turned into 0–1 viewport coordinates and then into world
                // space; reading localPosition back gives the panel-space point.
                mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
                mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

                // Final position
                mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
                mPos = mTrans.localPosition;
                Vector3 offset = new Vector3(0, 0, 0);

                // Fixed width tooltip
                float minX = -width / 2f;
                float maxX = width / 2f;

                float hw = mSize.x / 2f;
                float x = mPos.x;

                // Keeps the tooltip inside the visible width with a 16-unit margin. With a width
                // of 1280 (maxX 640), a half width of 200 and x = 550, the overflow gives 550 +
                // (640 − 750 − 16) = 424.
                if (x + hw > maxX) mPos.x += maxX - (x + hw) - 16f;
                else if (x - hw < minX) mPos.x += minX - (x - hw) + 16f;
                mPos.x = Mathf.Round(mPos.x) + toolTipOffset.x;
                mPos.y = Mathf.Round(mPos.y) + toolTipOffset.y;
            }
            else
            {
                // Without a UI camera, the position is clamped in screen pixels and then shifted
                // so the screen centre becomes the origin.
                if (mPos.x + mSize.x > Screen.width) mPos.x = Screen.width - mSize.x;
                if (mPos.y - mSize.y < 0) mPos.y = mSize.y;

                // Tooltip should be screen-based
                mPos.x -= Screen.width * 0.5f;
                mPos.y -= Screen.height * 0.5f;
            }

			if (mTrans != null) mTrans.localPosition = mPos;
            text.BroadcastMessage("UpdateAnchors");
		}
		else
		{
            mTooltip = null;
            mTarget = 0f;
		}
	}
}
