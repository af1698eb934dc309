/*
 * Shows one event web page from NNotifyInven's event URL list in a web view, and chains to the
 * next page when closed. PageInit loads the entry at m_EventPage and advances that shared counter.
 * On close, NTitleManager opens the next event page while entries remain, and the game notice page
 * once they run out. The page object is then destroyed.
 */
using UnityEngine;

public class NAdWebPage : NGuiBase
{
	public UIToggle m_TglDontShow = null;
	public NGreeWebview m_view = null;
	public GameObject m_LinkURLBtn = null;

	/// <summary>
	/// URL of the shown page. Its hash is also the PlayerPrefs key written when "don't show" is
	/// checked.
	/// </summary>
	private string m_url = string.Empty;
	private string m_LinkUrl = string.Empty;

	public NAdWebPage()
	{}
	
	protected void Awake()
	{}

	protected override void Start ()
	{
		base.Start ();

		// The don't-show box starts unchecked each time the page opens.
		if (null != m_TglDontShow) {
			m_TglDontShow.value = false;
		}

		// Subscribes so that the web view's own close request goes through OnClick_Close. The
		// handler is removed again in OnDestroy.
		if (null != m_view && null != m_view.uniWebViewObject) {
			m_view.uniWebViewObject.OnWebViewShouldClose += OnWebViewShouldClose;
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		if (null != m_view && null != m_view.uniWebViewObject) {
			m_view.uniWebViewObject.OnWebViewShouldClose -= OnWebViewShouldClose;
		}
	}

	/// <summary>
	/// Returns true only for this page's web view, after closing the page. Requests from other
	/// views are left to other handlers.
	/// </summary>
	bool OnWebViewShouldClose(UniWebView webView) {
		if (m_view != null && m_view.uniWebViewObject != null && m_view.uniWebViewObject == webView) {
			OnClick_Close();
			return true;
		}
		return false;
	}

	private void SaveData()
	{
		// The key is the URL's hash as text; the value is the current date as a long date string.
		int key = m_url.GetHashCode ();
		System.DateTime dt = System.DateTime.Now;
		PlayerPrefs.SetString ((key).ToString (), dt.ToLongDateString ());
	}

	public void OnClick_Close()
	{
		if (null != m_TglDontShow && m_TglDontShow.value) {
			this.SaveData ();
		}

		// PageInit has already advanced m_EventPage, so this checks whether another entry follows
		// the one just shown.
		if (NNotifyInven.sm_Instance.m_EventPage < NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Count) {
			if (null != NTitleManager.sm_Instance) {
				NTitleManager.sm_Instance.StartCoroutine (NTitleManager.sm_Instance.OpenEventPage ());
			}
		} else {
			if (null != NTitleManager.sm_Instance) {
				NTitleManager.sm_Instance.StartCoroutine (NTitleManager.sm_Instance.OpenGameNoticePage ());
			}
		}

		Destroy (gameObject);
	}

	public void OpenDetailURL()
	{
		Debug.LogFormat ("OpenDetailURL : {0}", m_LinkUrl);
		if (!string.IsNullOrEmpty (m_LinkUrl)) {
			Application.OpenURL (m_LinkUrl);
		}
	}

	public void PageInit()
	{
		{
			if (null == NNotifyInven.sm_Instance) {
				return;
			}

			// When the counter is past the end of the list, m_url keeps its earlier value and the
			// link is left as it was.
			if (NNotifyInven.sm_Instance.m_EventPage < NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST.Count) {
				m_url = NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST [NNotifyInven.sm_Instance.m_EventPage].URL;
				setLinkUrl (NNotifyInven.sm_Instance.DATA_EVENT_URL_LIST [NNotifyInven.sm_Instance.m_EventPage].Link);
			}

			if (!string.IsNullOrEmpty (m_url)) {
				m_view.SetURL (m_url, true);
			}

			// Advanced even when no entry was read, so each call moves on by one page.
			NNotifyInven.sm_Instance.m_EventPage++;
		}
	}

	public void setLinkUrl(string url)
	{
		// The detail button is shown only when a link exists.
		if (string.IsNullOrEmpty (url)) {
			m_LinkUrl = string.Empty;
			if (null != m_LinkURLBtn) {
				m_LinkURLBtn.SetActive (false);
			}
		} else {
			m_LinkUrl = url;
			if (null != m_LinkURLBtn) {
				m_LinkURLBtn.SetActive (true);
			}
		}
	}
}
