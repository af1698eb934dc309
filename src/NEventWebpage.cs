/*
 * An in-app web page dialog built on NGuiBase and an NGreeWebview. SetURL loads an address into
 * the view and remembers it. OpenDetailURL opens the link address, or failing that the remembered
 * one, in the external browser. Start subscribes to the underlying UniWebView's close request so
 * the dialog closes with the page, and OnDestroy unsubscribes and clears the singleton.
 */
using UnityEngine;

public class NEventWebpage : NGuiBase 
{
    public static NEventWebpage sm_Instance = null;

    private string m_url = string.Empty;
    public UILabel m_txTitle;

    public NGreeWebview m_view = null;

    private string m_LinkUrl = string.Empty;

    /// <summary>
    /// Only stores the address; unlike SetURL it loads nothing into the view.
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
            {
                m_txTitle.text = value;
            }
        }
    }

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        if (m_view != null && m_view.uniWebViewObject != null)
        {
            m_view.uniWebViewObject.OnWebViewShouldClose += new UniWebView.WebViewShouldCloseDelegate(OnWebViewShouldClose);
        }
    }

    protected override void OnDestroy()
    {
        if (m_view != null && m_view.uniWebViewObject != null)
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in Start.
            m_view.uniWebViewObject.OnWebViewShouldClose -= new UniWebView.WebViewShouldCloseDelegate(OnWebViewShouldClose);
        }
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Closes the dialog and returns true only when the request comes from this dialog's own view.
    /// Requests from any other web view get false.
    /// </summary>
    bool OnWebViewShouldClose(UniWebView webView)
    {
        if (m_view != null && m_view.uniWebViewObject != null && m_view.uniWebViewObject == webView)
        {
            OnClick_Close();
            return true;
        }
        return false;
    }

    public void OnClick_Back()
    {
        if (m_view != null)
        {
            m_view.Back();
        }
    }

    public void OpenDetailURL()
    {
        if (string.IsNullOrEmpty(m_LinkUrl) == false)
        {
            Application.OpenURL(m_LinkUrl);
        }
        else
        {
            Application.OpenURL(m_url);
        }
    }

    public void SetURL(string url)
    {
        if (m_view != null)
        {
            // Null or empty addresses are ignored, leaving both the view and m_url unchanged. With
            // no view, m_url is not updated either.
            if (string.IsNullOrEmpty(url) == false)
            {
                m_url = url;

                m_view.SetURL(url, true);
            }
        }
    }
}
