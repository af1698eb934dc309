/*
 * Shows one game notice in a web view, taking its URL and optional external link from the entry at
 * NNotifyInven's shared page counter. PageInit loads that entry and advances the counter. Closing,
 * by button or by the web view's close request, asks NTitleManager to open the next notice while
 * entries remain, then destroys this page, so notices appear one after another.
 */
using UnityEngine;
using System;

public class NGameNoticeWebPage : NGuiBase
{
	public NGreeWebview	m_view = null;

	public GameObject m_LinkURLBtn;

	private string m_url = string.Empty;
	private string m_LinkUrl = string.Empty;

	protected void Awake()
	{
	}

	protected override void Start()
	{
		base.Start();

		//webview callback이벤트
		if(m_view != null && m_view.uniWebViewObject != null)
		{
			// Removed again in OnDestroy, so a destroyed page is not called back.
			m_view.uniWebViewObject.OnWebViewShouldClose += OnWebViewShouldClose;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_view != null && m_view.uniWebViewObject != null)
		{
			m_view.uniWebViewObject.OnWebViewShouldClose -= OnWebViewShouldClose;
		}
	}

	//webview 닫기 버튼 callback
	private bool OnWebViewShouldClose(UniWebView webView)
	{
		// Reacts only to its own web view and returns false for any other.
		if(m_view != null && m_view.uniWebViewObject != null && m_view.uniWebViewObject == webView)
		{
			OnClick_Close();
			return true;
		}
		return false;
	}

	// URL별로 마지막 날짜만 저장
	private void SaveData()
	{
		int nUrlHashKey = m_url.GetHashCode(); // URL별로 데이터 구분

		DateTime nDateTime = DateTime.Now;

		// The key is the URL's hash as text, so each URL keeps just its latest date.
		PlayerPrefs.SetString(nUrlHashKey.ToString(), nDateTime.ToLongDateString());
	}

	//닫기 버튼 클릭
	public void OnClick_Close()
	{
		// PageInit already advanced the counter, so with 3 URLs, closing the third page (counter
		// 3) opens nothing further.
		if(NNotifyInven.sm_Instance.m_GameNoticePage < NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST.Count && NTitleManager.sm_Instance != null)
		{
			NTitleManager.sm_Instance.StartCoroutine( NTitleManager.sm_Instance.OpenGameNoticePage() );
		}
		Destroy(gameObject);
	}

	//URL 열기
	public void OpenDetailURL()
	{
		Debug.LogFormat("OpenDetailURL : {0}", m_LinkUrl);
		if(!string.IsNullOrEmpty(m_LinkUrl))
		{
			Application.OpenURL(m_LinkUrl);
		}
	}

	public void PageInit()
	{
		if(NNotifyInven.sm_Instance == null)
		{
			return;
		}

		if(NNotifyInven.sm_Instance.m_GameNoticePage < NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST.Count)
		{
			m_url			= NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST[NNotifyInven.sm_Instance.m_GameNoticePage].URL;
			setLinkUrl( NNotifyInven.sm_Instance.DATA_NOTICE_URL_LIST[NNotifyInven.sm_Instance.m_GameNoticePage].Link );
		}
			

		if(!string.IsNullOrEmpty(m_url))
		{
			m_view.SetURL(m_url, true);
		}

		// Advances even when the index was out of range or the URL empty.
		NNotifyInven.sm_Instance.m_GameNoticePage++;
	}

	public void setLinkUrl(string url)
	{
		// The link button is shown only when a link exists.
		if(string.IsNullOrEmpty(url))
		{
			m_LinkUrl = string.Empty;
			if(m_LinkURLBtn != null)
			{
				m_LinkURLBtn.SetActive(false);
			}
		}
		else
		{
			m_LinkUrl = url;
			if(m_LinkURLBtn != null)
			{
				m_LinkURLBtn.SetActive(true);
			}
		}

	}
}
