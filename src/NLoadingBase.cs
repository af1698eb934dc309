using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the loading scenes (patch, lobby, regist and game loading). Subclasses list bundle tags
/// and preloads in RegistLoad and call StartDownloadAndLoad; once the bundles are in,
/// AssetLoader calls back OnNotify_OnDownLoadBundle on sm_Instance.
/// </summary>
public class NLoadingBase : NPreloadManager
{
	public static NLoadingBase sm_Instance = null;

	// Bundle tags to download (new or changed versions) and to load for the next scene.
	public List<string> m_DownLoadBundleTag = new List<string>();
	public List<string> m_LoadBundleTag = new List<string>();

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (sm_Instance == this)
			sm_Instance = null;

		// The next scene only activates once its preloads are done: the load is over (the back key waits on None).
		AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.None;
	}

	/// <summary> Keeps the tags the scene gives; starts from empty preload lists, so nothing carries over from the last load. </summary>
	protected override void RegistLoad()
	{
		AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.RegistLoad;

		if (null != AssetLoader.sm_Instance)
		{
			AssetLoader.sm_Instance.Create_WWW_DownLoadList();

			AssetLoader.sm_Instance.PoolingList.Clear();
			AssetLoader.sm_Instance.PreloadObject.Clear();
		}
	}

	/// <summary> Whether AssetLoader drops the resources the next scene does not list. </summary>
	public virtual bool CleanUpUnUsedResource()
	{
		return true;
	}

	/// <summary> Call after every tag and preload is registered. </summary>
	protected void StartDownloadAndLoad()
	{
		StartCoroutine(DownloadAndLoadProcess());
	}

	/// <summary>
	/// Bundle manifest, then bundle infos (each fetched once per run), then the download and load
	/// of the registered tags, which ends in OnNotify_OnDownLoadBundle. The download list made in
	/// RegistLoad guards only this download: it is dropped after it, so a bundle that a preload
	/// loads and unloads again can load once more.
	/// </summary>
	protected IEnumerator DownloadAndLoadProcess()
	{
		AssetLoader loader = AssetLoader.sm_Instance;
		if (null == loader)
		{
			Debug.LogError("NLoadingBase::DownloadAndLoadProcess - AssetLoader is null");
			OnNotify_OnDownLoadBundle();
			yield break;
		}

		yield return loader.StartCoroutine(loader.StartDownloadManifest());
		yield return loader.StartCoroutine(loader.StartDownloadBundleInfo());

		yield return loader.StartCoroutine(loader.StartDownloadAndLoad());

		loader.Clear_WWW_DownLoadList();
	}
}
