/*
 * Dialog that shows a review page in a web view. OpenReviewPage pushes the prefab and calls
 * OpenReviewURL, which builds the query from the selected server, the language code, a constant
 * ssn and the session key. sm_Instance points at the live page from Awake until OnDestroy, and the
 * web view's close request goes to OnClick_Close.
 */
using UnityEngine;

public class NReviewPage : NGuiBase
{
	public NGreeWebview m_view;
	public static NReviewPage sm_Instance = null;

	// Use this for initialization
	protected void Awake()
	{
		sm_Instance = this;
	}

	#region GUI Button Event Function ========================================
	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		if(m_view != null && m_view.uniWebViewObject != null)
			m_view.uniWebViewObject.OnWebViewShouldClose += OnWebViewShouldClose;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;

		if(m_view != null && m_view.uniWebViewObject != null)
			m_view.uniWebViewObject.OnWebViewShouldClose -= OnWebViewShouldClose;
	}

	/// <summary>
	/// Handles close requests only for this page's own web view, returning true for them and false
	/// for any other view.
	/// </summary>
	private bool OnWebViewShouldClose(UniWebView webView) {
		if (m_view != null && m_view.uniWebViewObject != null && m_view.uniWebViewObject == webView) {
            OnClick_Close();
			return true;
		}
		return false;
	}

	public void OpenReviewURL()
	{
		string URL = "http://ts-event.example/gamereview";
		if(NSession.sm_Session)
		{
			// The address starts as the test one; only the LIVE server switches it, and any other
			// server keeps the default.
			switch(NSession.sm_Session.UDWSelecteServer)
			{
			case NSession.UDWServerList.TEST:
				URL = "http://ts-event.example/gamereview";
				break;
			case NSession.UDWServerList.LIVE:
				URL = "http://event.example/gamereview";
				break;
			}
		}

		string GUSN = string.Empty;
		if(NSession.sm_Session != null &&
			!string.IsNullOrEmpty(NSession.sm_Session.SessoinKey) )
		{
			// Only the text before the first ':' of the session key is sent as gusn; a key "a:b"
			// gives "a".
			GUSN = NSession.sm_Session.SessoinKey.Split(new[]{':'})[0];
		}
		string reqURL = string.Format("{0}?lang={1}&ssn={2}&gusn={3}",
			URL, NApplication.GetLanguageCode().ToString().ToLower(),
			NConstants.sm_Instance.UDW_ssn,
			GUSN);

		if(m_view != null && !string.IsNullOrEmpty(reqURL))
			m_view.SetURL(reqURL, true);
	}

	public static void OpenReviewPage()
	{
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NReviewPage.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if(obj != null)
		{
			NReviewPage page = obj.GetComponent<NReviewPage>();
			if(page != null)
				page.OpenReviewURL();
		}
	}
	#endregion
}
