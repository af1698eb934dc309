/*
 * A dialog hosting an NGreeWebview page. SetURL loads a page and shows or hides the back button,
 * TITLE writes the header label, and OnClick_Back steps the view back. Start subscribes to the
 * underlying UniWebView's close request and OnDestroy unsubscribes, so a close request from the
 * page closes this dialog.
 */
using UnityEngine;

public class NWebPage : NGuiBase
{
    public static NWebPage sm_Instance = null;

    public UILabel m_txTitle;
    public GameObject m_BtnBack;

    public NGreeWebview m_view;

    private string m_url = string.Empty;
    private string m_LinkUrl = string.Empty; 

    /// <summary>
    /// Only stores the address used by OpenDetailURL and loads nothing, unlike SetURL.
    /// </summary>
    public string URL
    {
        set { m_url = value; }
    }

    public string TITLE
    {
        set
        {
            if (m_txTitle != null)
                m_txTitle.text = value;
        }
    }

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        
        // Subscribed once here, so a web view object created after Start is not hooked.
        if( m_view != null && m_view.uniWebViewObject != null)
            m_view.uniWebViewObject.OnWebViewShouldClose += OnWebViewShouldClose;
    }

    protected override void OnDestroy()
    {
        if( m_view != null && m_view.uniWebViewObject != null )
            m_view.uniWebViewObject.OnWebViewShouldClose -= OnWebViewShouldClose;

        base.OnDestroy();
        sm_Instance = null;
    }

    #region UniwebView Eventhandler

    /// <summary>
    /// Closes this dialog and returns true only for its own web view; any other view gets false and
    /// is left alone.
    /// </summary>
    private bool OnWebViewShouldClose(UniWebView webView)
    {
        if (m_view != null && m_view.uniWebViewObject != null && m_view.uniWebViewObject == webView)
        {
            OnClick_Close();
            // Return true to close your WebView safely.
            return true;
        }

        return false;       // not found
    }

    #endregion


    #region Button Event Handler
    public void OnClick_Back()
    {
        if (m_view != null)
        {
            m_view.Back();
        }
    }
        
    /// <summary>
    /// Opens the address outside the app with Application.OpenURL, preferring m_LinkUrl when it is
    /// set.
    /// </summary>
    public void OpenDetailURL()
    {
        if (!string.IsNullOrEmpty(m_LinkUrl))
        {
            Application.OpenURL(m_LinkUrl);
        }else
        {
            Application.OpenURL(m_url);
        }
    }

    #endregion


    #region Public Method

    /// <summary>
    /// A null or empty url leaves the current page and m_url unchanged, but the back button is
    /// still toggled.
    /// </summary>
    public void SetURL(string url, bool isBackbutton = true)
    {
        if(m_view != null && string.IsNullOrEmpty(url) == false)
        {
            m_url = url;
            m_view.SetURL(url);
        }

        if (m_BtnBack != null)
            m_BtnBack.SetActive(isBackbutton);
    }


    #endregion
}
