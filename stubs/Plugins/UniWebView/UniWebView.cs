// Stands in for UniWebView 2.x (UniWebView, UniWebViewEdgeInsets). There is no screen: the view
// keeps its url, insets and settings, and Load fetches the page over HTTP (UnityEngine.WWW) and
// raises OnLoadComplete with the outcome. Show/Hide only keep whether it would be visible.
using System.Collections;
using UnityEngine;

public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedKeyCodeDelegate(UniWebView webView, int keyCode);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedKeyCodeDelegate OnReceivedKeyCode;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public bool loadOnStart;
	public bool zoomEnable;
	public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool Visible { get; private set; }
	bool m_OverviewMode;
	bool m_WideViewPort;

	void Start()
	{
		if (loadOnStart)
			Load();
	}

	public void Load()
	{
		StartCoroutine(Fetch(url));
	}

	IEnumerator Fetch(string pageUrl)
	{
		WWW page = new WWW(pageUrl);
		yield return page;
		OnLoadComplete?.Invoke(this, page.error == null, page.error);
	}

	public void Show() { Visible = true; }
	public void Hide() { Visible = false; }
	public void LoadWithOverviewMode(bool use) { m_OverviewMode = use; }
	public void SetUseWideViewPort(bool use) { m_WideViewPort = use; }

	// No page history is kept beyond the current page.
	public bool CanGoBack() { return false; }
	public void GoBack() { }
}
