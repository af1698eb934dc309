/*
 * Drives the patch stage. On Start it marks the session as being in the patch stage and asks
 * NUDWSystemManager for server status. The reply arrives through the static DidOnUDWReady event,
 * which is subscribed in Awake and removed in OnDestroy. A pass reply configures the game server
 * and an optional CDN path, then starts downloading. Shutdown and forced-update replies show
 * message boxes whose buttons call AppQuit or CallOpenshopCoroutine by method name. Once bundles
 * are downloaded, RegistLoadCo waits for game data and then starts pre-loading the title stage.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 패치 단계에서 서버 상태를 확인하고 데이터를 로드함
/// </summary>
public class NPacthManager : NLoadingBase
{
	public static NPacthManager sm_Instance = null;

	public CinemaDirector.Cutscene m_OptimizeObject = null;
	
	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;

		NUDWSystemManager.DidOnUDWReady += OnUDWReady;
	}

	protected override void Start()
	{ 
		base.Start();

		if (null != NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Patch;
		}

		StartCoroutine(QueryUDWCo());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;

		// Without this, the static event would keep a delegate to the destroyed instance.
		NUDWSystemManager.DidOnUDWReady -= OnUDWReady;
	}


	protected override void RegistLoad()
	{
		base.RegistLoad();
	}
	public override void OnNotify_OnDownLoadBundle()
	{
		StartCoroutine(RegistLoadCo());
	}

	protected IEnumerator QueryUDWCo()
	{
		AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.UDW;
		
		// A false result is only logged; no retry is made.
		if(false == NUDWSystemManager.sm_Instance.QueryUDW())
		{
			Debug.LogError("Failed DownloadAndLoadProcess");
		}

		yield return null;
	}

	public IEnumerator RegistLoadCo()
	{
		//overlay별로 쓸데없는 라이트매핑 꺼주기
		if (null != m_OptimizeObject)
		{
			m_OptimizeObject.Optimize();
		}

		if (null != NDataManager.sm_Instance && false == NDataManager.sm_LoadedComplete)
		{
			// Loading runs as a coroutine on the data manager. It is skipped if data is already
			// loaded.
			NDataManager.sm_Instance.StartCoroutine(NDataManager.sm_Instance.LoadDataCo());
		}

		// Polls once at each frame end, and keeps waiting while no data manager exists.
		while(true)
		{
			if(null != NDataManager.sm_Instance && true == NDataManager.sm_LoadedComplete)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}


		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Title;
		AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.OnPre_Load(NSession.sm_Session.ToSceneStage, string.Empty));
	}
	
	public void OnUDWReady(NUDWSystemManager.UDW_JSON_Data _udw)
	{
		if(null != _udw)
		{
			// Codes not listed, such as "-2", take no action, so the patch stage simply stays
			// waiting.
			switch(_udw.Code)
			{
				//0.통과
				case "0":
					{
						if (null != _udw.Url)
						{
							NSession.sm_Session.Set_UDW_Gameserver(_udw.Url);
							if (null != NApplication.sm_Instance)
							{
								// The seed request is only sent while the application is not
								// marked dirty.
								if (false == NApplication.sm_Instance.IsDirty)
									NApplication.sm_Instance.SendRequestSeed();
							}
							
						}
						else
						{
							Debug.LogError("UDW.Url is null");
							// A fixed fallback host is set, so later steps still have a server
							// value.
							NSession.sm_Session.Set_UDW_Gameserver("127.0.0.1");
						}

						//ext 정보가 있으면 CDN 경로로 사용
						if (false == string.IsNullOrEmpty(_udw.ext))
						{
							if(null != AssetLoader.sm_Instance)
							{
								AssetLoader.sm_Instance.UDW_CDN_PATH = _udw.ext;
							}
						}

						StartCoroutine(DownloadAndLoadProcess());
					}
					break;
				//1.셧다운
				case "1":
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), _udw.Msg, this, "AppQuit");
					}
					break;
				//2.강제업데이트
				case "2":
					{
						// Yes opens the store link; No quits the app.
						NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), _udw.Msg, this, "CallOpenshopCoroutine", 
							this, "AppQuit");
					}
					break;
				//3.서버점검
				case "-2":
					break;
			}
		}
	}

	public void CallOpenshopCoroutine()
	{
		StartCoroutine("OpenShopURL");
	}
	
	public IEnumerator OpenShopURL()
	{
		yield return new WaitForEndOfFrame();

		// Calls OnUDWReady again with the stored reply. While code "2" is still stored, this shows
		// the update prompt again.
		if(null != NUDWSystemManager.sm_Instance)
		{
			//앱 스토어로 보내준다.
			Application.OpenURL(NUDWSystemManager.m_UDW.Url);

			//메세지창을 띄운다.
			OnUDWReady(NUDWSystemManager.m_UDW);
		}

		yield break;
	}

	public void AppQuit()
	{
		NApplication.AppQuit();
	}
}
