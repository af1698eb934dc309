/*
 * Keeps a web view frame aligned to the NCallbackWebviewAnchor widget on the same GameObject. On
 * enable, and whenever that widget re-anchors, SetRect waits for the end of the frame, converts
 * the widget corners to a top-left-origin screen rectangle and passes it to SetFrame. A list of
 * visited URLs with an offset counting back from the newest entry feeds INDEX and Back.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// The script also runs in the editor, so SetRect checks Application.isPlaying before computing any
/// frame.
/// </summary>
[ExecuteInEditMode]
public class NUniWebView : NAnchorFrame
{
    [SerializeField]
    private string[] m_schemeList = new string[0];

    private bool m_IsTexture = false;

    [SerializeField]
    private string m_url;

    [SerializeField]
    [Multiline(6)]
    private string m_HTMLString;


    [SerializeField]
    private string m_javaScript;

    [SerializeField]
    private string m_evalString;

    [SerializeField]
    public string m_UrlName;

    /// <summary>
    /// URL 주소를 저장
    ///     - 이전/다음 페이지 로딩에 필요
    /// </summary>
    private List<string>    m_SaveURL = null;
    /// <summary>
    /// Position in m_SaveURL counted back from the newest entry by offset, clamped to the list
    /// range, and 0 while the list is null. With 5 URLs, offset 0 gives 4 and offset 1 gives 3; an
    /// offset past the start clamps to 0.
    /// </summary>
    public int INDEX
    {
        get {
            int index = 0;
            if( m_SaveURL != null )
            {
                index = m_SaveURL.Count - 1 - offset;
                index = Math.Min(index, m_SaveURL.Count - 1);
                index = Math.Max(0, index);
            }
            return index;
        }
    }
    private int     offset   = 0;
    private bool    isBack   = false;

    public  UIPanel         m_panel;
    public  NEventDelegate  m_HideEvent;
    public  NEventDelegate  m_FinishEvent;
    public  UILabel         m_debug_Text;

    private bool    m_HideQueue;
    private bool    m_IsHide;
    private bool    m_IsLoading;
    public  bool    IsLoading
    {
        get { return m_IsLoading; }
    }

    #region DestroyWebview
	public bool	m_CanDestroyWebView;
    #endregion

	public NDownloadTexture m_webviewTexture;
	public WebViewEmpty		m_webview;

    #region UI
    void Start()
    {
        // Start leaves an empty history and offset 0 whether or not the list already existed.
        if (m_SaveURL == null)
        {
            m_SaveURL = new List<string>();
            m_SaveURL.Clear();
        }
        else
        {
            m_SaveURL.Clear();
        }
        offset = 0;

    }

    void OnEnable()
    {
		StartCoroutine(this.SetRect());
    }

    void OnDisable()
    {
    }

    protected void OnDestroy()
    {
        if( m_SaveURL != null )
        {
            m_SaveURL.Clear();
            m_SaveURL = null;
        }
    }

    void Update()
    {
        // While m_HideQueue stays set, HideWebView is called every frame.
        if( m_HideQueue == true )
        {
            HideWebView();
        }
    }

    public void DestroyWebview()
    {
		
    }

    #endregion

	public override void OnAnchor(UIWidget widget)
	{
		StartCoroutine(this.SetRect());
	}

	/// <summary>
	/// Waits for the end of the frame before reading the widget corners. Until m_webview is
	/// assigned it restarts itself, retrying once per frame.
	/// </summary>
	IEnumerator SetRect()
	{
		yield return new WaitForEndOfFrame();

        if (m_webview == null)
        {
            StartCoroutine(SetRect());
            yield break;
        }

		NCallbackWebviewAnchor widget = this.GetComponent<NCallbackWebviewAnchor>();
		if (widget != null && widget.gameObject != null && widget.gameObject.activeSelf && Application.isPlaying)
		{
			UICamera cam = UICamera.FindCameraForLayer(widget.gameObject.layer);
            Camera nguicam = NGUITools.FindCameraForLayer(widget.gameObject.layer);

			if (cam != null)
			{
				if (m_panel == null)
				{
					UIPanel panel = GameObject.FindObjectOfType<UIPanel>();
					if( panel == null )
                    {
                        yield return 0;
                    }
                    m_panel = panel;
				}


                Vector2 windowsize = m_panel.GetWindowSize();
				UnityEngine.Vector3[] corners = widget.worldCorners;
                Rect testrect = nguicam.rect;
                int height = Screen.height;
                // Corners 0, 1 and 2 are NGUI's bottom-left, top-left and top-right; the Y of the
                // first two is flipped so the rectangle has a top-left origin.
                Vector3 BottomLeft = cam.cachedCamera.WorldToScreenPoint(corners[0]);
                BottomLeft.y = Screen.height - BottomLeft.y;
                Vector3 TopLeft = cam.cachedCamera.WorldToScreenPoint(corners[1]);
                TopLeft.y = Screen.height - TopLeft.y;
                Vector3 TopRight = cam.cachedCamera.WorldToScreenPoint(corners[2]);



                // Size in screen pixels: with Screen.height 1000 and the widget spanning Unity Y
                // 200 to 800, the flipped top is 200, the flipped bottom 800 and the height 600.
                Vector3 size = new Vector3(TopRight.x - TopLeft.x, BottomLeft.y - TopLeft.y);
                Vector2 PixelRatio = new Vector2(TopLeft.x / Screen.width, TopLeft.y / Screen.height);

                int x = Mathf.RoundToInt(PixelRatio.x * windowsize.x);
                int y = Mathf.RoundToInt(PixelRatio.y * windowsize.y);

                Vector2 Point = new Vector2(TopLeft.x, TopLeft.y);
                SetFrame(new Rect(Point, size));
			}
        }
	}

    #region Function
    public void SetURL(string url, bool show = true)
    {
    }

    /// <summary>
    /// 뒤로가기 (이전 웹페이지)
    /// </summary>
    public void Back()
    {
        // Back moves only while an older entry exists. With 3 URLs and offset 0, INDEX is 2, so
        // offset becomes 1 and m_SaveURL[1] goes to SetURL. A second call reaches offset 2 and
        // entry 0, after which INDEX 0 blocks further steps.
        if (m_SaveURL.Count >= 2 && INDEX != 0 && offset < m_SaveURL.Count - 1)
        {
            offset++;
            Debug.Log("m_SaveURL.Count=" + m_SaveURL.Count);
            Debug.Log("Back = " + m_SaveURL[INDEX]);
            isBack = true;
            SetURL(m_SaveURL[INDEX], true);
        }
    }
    #endregion

    #region Event
    /// <summary>
    /// Only stores the delegate, replacing any earlier one.
    /// </summary>
    public void CallbackHide(NEventDelegate callback)
    {
        m_HideEvent = callback;
    }
    public void CallbackFinish(NEventDelegate callback)
    {
        m_FinishEvent = callback;
    }
    #endregion Event




    private void LoadRequest()
    {

    }

    private void LoadHTMLString()
    {

    }

    private void LoadHTMLStringWithJavaScript()
    {

    }

    private void LoadFile()
    {

    }

    private void EvaluateJavaScriptFromString()
    {

    }

    private void DestroyWebView()
    {

    }

    private void AddNewURLSchemeName()
    {

    }

    private void SetFrame(Rect rect)
    {
    }

    private void SetFullScreenFrame()
    {

    }

    private void ClearCache()
    {

    }

    #region Show /Hide
    public void ShowWebView()
    {

    }

    public void HideWebView()
    {
		
    }
    #endregion
}
