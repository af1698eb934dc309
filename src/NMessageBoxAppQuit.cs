/*
 * A quit dialog that, on Start, fetches promotional content from a web endpoint chosen by the
 * selected server. A WWW request is polled in a coroutine with a timeout and retried on failure.
 * The JSON reply is parsed into APPQUIT_JSON_Data, its image URL is handed to the texture, and the
 * data is kept for the link buttons. Subscribers to DidOnAppQuitMessageBox receive true when the
 * dialog is opened and false when it is destroyed.
 */
using UnityEngine;
using System.Collections;

using Newtonsoft.Json;

public class NMessageBoxAppQuit : NGuiBase
{
	//////////////////////////////////////////////////////////////////////////
	public static NMessageBoxAppQuit sm_Instance = null;
	//////////////////////////////////////////////////////////////////////////
	public NDownloadTexture m_texture;

	public APPQUIT_JSON_Data m_APPQUIT_DATA = null;



	//////////////////////////////////////////////////////////////////////////
	public delegate void OnAppQuitMessageBox(bool visible);
	public static event OnAppQuitMessageBox DidOnAppQuitMessageBox;

	//////////////////////////////////////////////////////////////////////////

	public static NMessageBoxAppQuit OpenMessagAppQuit(string txMessage)
	{
		NMessageBoxAppQuit mb = null;
		// Requires NManagerBase.sm_BaseInstance to exist. The dialog is pushed with the load-step
		// caching type.
		GameObject obj = NManagerBase.sm_BaseInstance.PushDialog( "Resources/Prefabs/UI/MsgBox/NPanelMessageBoxAppQuit.prefab", GameLoad.CachingType.Mortality_LoadStep);
		if(obj != null)
		{
			mb = obj.GetComponent<NMessageBoxAppQuit>();
		}
		if(mb != null)
		{
			mb.MESSAGE = txMessage;
		}

		if (DidOnAppQuitMessageBox != null)
		{
			// The event is raised even when no dialog component was found.
			DidOnAppQuitMessageBox(true);
		}
			return mb;
	}
	public UILabel m_TextMessage;
	public string MESSAGE
	{
		get
		{
			if(m_TextMessage != null)
			{
				return m_TextMessage.text;
			}
			return null;
		}

		set
		{
			if(m_TextMessage != null)
			{
				m_TextMessage.text = value;
			}
		}
	}


	//////////////////////////////////////////////////////////////////////////

	private int m_TryCountQuitInfo = 0;
	
	public void QueryAPPQUIT()
	{
		if(NConstants.sm_Instance == null)
		{
			return;
		}

		int CurrentMarketType = (int)NApplication.GetMarketType();

		string endingInfoUrl = string.Empty;
		if(NSession.sm_Session != null)
		{
			// For servers other than LIVE and TEST, the base URL stays empty.
			switch(NSession.sm_Session.UDWSelecteServer)
			{
			case NSession.UDWServerList.LIVE:
				endingInfoUrl = "http://endingpopup.example:10005/API/GetEndingInfo.aspx";
				break;
			case NSession.UDWServerList.TEST:
				endingInfoUrl = "http://ts-endingpopup.example:10005/API/GetEndingInfo.aspx";
				break;
			}
		}

		// The session number and the numeric market type are passed in the query string.
		string baseURL = endingInfoUrl + string.Format("?ssn={0}&market={1}", NConstants.sm_Instance.UDW_ssn, CurrentMarketType);
		Debug.Log(baseURL);
		WWW www = new WWW(baseURL);

		StartCoroutine(WaitForAPPQUIT(www, (data) =>
		{
			OnAPPQUITReady(data);
		}));
	}



	IEnumerator WaitForAPPQUIT(WWW www, System.Action<APPQUIT_JSON_Data> OnNoticeSReady)
	{

		float _CurDelta = 0.0f;
		// Counter trace: three failed attempts raise the counter to 3. The fourth coroutine then
		// shows the network-check message immediately, resets the counter and stops without
		// waiting.
		if(m_TryCountQuitInfo >= 3)
		{
			NOkMessageBoxV4.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_System_Check_Network_Connect"));
			m_TryCountQuitInfo = 0;
			_CurDelta = 0.0f;
			yield break;
		}
		
		
		while(!www.isDone && _CurDelta < NConstants.sm_Instance.UDW_TimeOUT)
		{
			// Using unscaled time keeps the timeout counting even while the game's time scale is
			// zero.
			_CurDelta += Time.unscaledDeltaTime;
			yield return new WaitForEndOfFrame();
		}
		// A transport error and a timeout are handled alike. Each counts as one failure, and
		// QueryAPPQUIT starts a new request and coroutine.
		if(string.IsNullOrEmpty(www.error) == false || _CurDelta >= NConstants.sm_Instance.UDW_TimeOUT)
		{
			m_TryCountQuitInfo++;
			QueryAPPQUIT();

			yield break;
		}

		string message = www.text;
		
		// Json.NET maps the reply's properties onto the APPQUIT_JSON_Data fields by name.
		APPQUIT_JSON_Data cmp = JsonConvert.DeserializeObject<APPQUIT_JSON_Data>(message);
		OnNoticeSReady(cmp);
			
	}


	public class APPQUIT_JSON_Data
	{
		public string ImageURL;
		public string PageURL;
		public string LinkURL;
	}
	
	
	public void OnAPPQUITReady(APPQUIT_JSON_Data DATA)
	{
		m_APPQUIT_DATA = DATA;
		// Only the image URL is applied here. PageURL and LinkURL are read later by the link
		// buttons.
		m_texture.URLString = DATA.ImageURL;
		

	}
	


	//////////////////////////////////////////////////////////////////////////
	
	void Awake()
	{
	}
	
	protected override void Start()
	{
		base.Start();
		sm_Instance = this;
		
		QueryAPPQUIT();
	}
	
	protected override void OnDestroy()
	{

		// Subscribers are told the dialog is gone before the base teardown runs.
		if (DidOnAppQuitMessageBox != null)
		{
			DidOnAppQuitMessageBox (false);
		}
			
		base.OnDestroy();
		sm_Instance = null;
	}
	
	//////////////////////////////////////////////////////////////////////////

	public void OnClick_MoreLink()
	{
		// Depends on the query having completed, because it reads PageURL from the fetched data
		// before closing.
		Application.OpenURL(m_APPQUIT_DATA.PageURL);
		OnClick_Close();
	}

	public void OnClick_Link()
	{
		Application.OpenURL(m_APPQUIT_DATA.LinkURL);
		OnClick_Close();
	}

	public  void AppQuit()
	{
		NApplication.AppQuit();
	}
}
