/*
 * Loads game assets either from Unity's Resources or from asset bundles fetched over HTTP. It
 * keeps shared static state for the manifest, bundle metadata, reference-counted loaded bundles,
 * download errors, cached objects and pooled instances. StartDownloadManifest and
 * StartDownloadBundleInfo fill the manifest and the info table, which bundle lookups and tag
 * queries read. AssetDownloadAndLoad then downloads and collects tagged bundles. Requests start
 * WWW transfers kept in m_WWWs, and Update calls UpdateLoadOperations each frame to move finished
 * transfers into the loaded or error sets and to advance pending load operations. Loaded objects
 * go into a keyed cache whose destroy type decides which Clear and Unload calls drop them, and UI
 * progress is exposed through the static step, Current/Max and DownloadValue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLoad;

/// <summary>
/// Static members reach instance data through sm_Instance, which Awake sets to the awakening
/// component and OnDestroy clears; most static helpers return a default while it is null.
/// </summary>
public class AssetLoader : MonoBehaviour
{
    /// <summary>
    /// Tested with Contains, not StartsWith, when DownloadURL is built; a base URL that lacks it
    /// anywhere gets it prepended.
    /// </summary>
    private const string szHttp = "http://";
    /// <summary>
    /// Concurrency cap for the download pass in DownloadOrCollectBundles: after starting a transfer
    /// the loop waits while m_WWWs holds this many or more, so that loop keeps at most three in
    /// flight.
    /// </summary>
    private const int m_Max_Download_Count = 3;
    /// <summary>
    /// Null until Create_WWW_DownLoadList runs. While it exists, every name DownloadAndLoadInternal
    /// starts is recorded here and later requests for that name return early, until the error-retry
    /// path in DownloadOrCollectBundles removes it or Clear_WWW_DownLoadList drops the list.
    /// </summary>
    protected List<string> m_WWW_DownLoadList;

    /// <summary>
    /// When set, the download pass fetches every bundle in the manifest instead of the tagged ones,
    /// the download pass is skipped outside the patch stage, and CheckPreloadSize sizes the whole
    /// manifest.
    /// </summary>
    public bool m_DownloadAllAtOnce = false;
    public bool m_UseBundleSystem = false;
    public bool m_ShowLogBundlePath = false;
    /// <summary>
    /// Forces Resources loading: UseBundleSystem reports false and CreateLoadAssetOperation routes
    /// every key through ResourcesLoadAssetOperation.
    /// </summary>
    public bool m_TotalPackage = false;
    private bool m_Prepare = false;
    protected bool m_IsPreLoading;
    protected List<string> m_PoolingList;
    protected List<PreloadObject> m_PreloadObject;
    /// <summary>
    /// In-flight bundle transfers keyed by bundle name. DownloadAndLoadInternal adds entries and
    /// UpdateLoadOperations disposes and removes each one once it fails or finishes; the count
    /// drives DownloadValue and the throttling waits.
    /// </summary>
    protected Dictionary<string, WWW> m_WWWs = new Dictionary<string, WWW>();

    /// <summary>
    /// Progress state shared by all instances; the download, collect and preload coroutines reset
    /// Current and Max at the start of each pass.
    /// </summary>
    protected static LoadAndDownloadStep m_CurrentStep  = LoadAndDownloadStep.None;
    protected static int m_Current                      = 0;
    protected static int m_Max                          = 0;

    public string m_URL = string.Empty;
    protected string m_DownloadURL = string.Empty;

    [HideInInspector] public bool m_DownloadMessageBox      = true;
    public bool m_BundleDebugLog                            = true;

    /// <summary>
    /// Bundle state is static: m_LoadedAssetBundles holds reference-counted bundles, m_Dependencies
    /// keeps dependency lists recorded on load and dropped when a bundle's count reaches zero, and
    /// m_DownloadErrors holds one message per failed bundle until a restart clears it.
    /// </summary>
    private static AssetBundleManifest m_Manifest                                               = null;
    private static Dictionary<string, BundleInfomation> m_BundleInfomations                     = new Dictionary<string, BundleInfomation>();
    private static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles                   = new Dictionary<string, LoadedAssetBundle>();
    private static Dictionary<string, string[]> m_Dependencies                                  = new Dictionary<string, string[]>();
    private static Dictionary<string, string> m_DownloadErrors                                  = new Dictionary<string, string>();
    /// <summary>
    /// Loaded objects by load key, each with a destroy type that ClearCaching and
    /// ClearUnUsedResource test; m_ModelInstCachings holds inactive pooled instances per prefab.
    /// </summary>
    private static Dictionary<string, GameCachingObject> m_Cachings                             = new Dictionary<string, GameCachingObject>();
    private static Dictionary<GameObject, List<GameObject>> m_ModelInstCachings                 = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Operations advanced each frame by UpdateLoadOperations and removed once their
    /// UpdateLoadOperation returns false.
    /// </summary>
    private List<LoadOperation> m_InLoadOperations                                              = new List<LoadOperation>();
    public List<IEnumerator> m_DownloadAndLoadProcess                                           = new List<IEnumerator>();
    /// <summary>
    /// Cache limit in megabytes; Start multiplies it by 1024 twice, so 2048 becomes 2,147,483,648
    /// bytes.
    /// </summary>
    public long m_ChchingSize = 2048L;//2GB
    /// <summary>
    /// Keys being loaded right now; LoadAsset returns null for such a key and Load_Asset waits
    /// until it is removed, so the two paths do not load one key at the same time.
    /// </summary>
    [HideInInspector] public List<string> m_Loads                                               = new List<string>();

    public static AssetLoader sm_Instance = null;

    public static GameLoad.LoadAndDownloadStep CurrentStep
    { 
        get { return m_CurrentStep; }
        set { m_CurrentStep = value; }
    }

    /// <summary>
    /// The duplicate-request guard in DownloadAndLoadInternal only takes effect after this has run.
    /// </summary>
    public void Create_WWW_DownLoadList()
    {
        m_WWW_DownLoadList = new List<string>();
    }

    public void Clear_WWW_DownLoadList()
    {
        if (null != m_WWW_DownLoadList)
        {
            m_WWW_DownLoadList.Clear();
            m_WWW_DownLoadList = null;
        }
    }

    /// <summary>
    /// Averages the progress of the transfers in m_WWWs. Null entries add nothing but still count
    /// toward the divisor: progresses 0.5 and 1.0 plus one null entry give 1.5 / 3 = 0.5. An empty
    /// map returns 0 through the else branch, and the clamp keeps the value within 0..1.
    /// </summary>
    public static float DownloadValue
    {
        get
        {
            if (sm_Instance == null)
                return 0f;

            float progress              = 0.0f;
            int max                     = sm_Instance.m_WWWs.Count;
            foreach (KeyValuePair<string, WWW> item in sm_Instance.m_WWWs)
            {
                if (item.Value == null)
                    continue;

                progress += item.Value.progress;
            }

            if (max > 0)
                return Mathf.Clamp(progress / max, 0f, 1f);
            else
                return Mathf.Clamp(progress, 0f, 1f);
        }
    }

    public static int Current
    {
        get { return m_Current; }
        set { m_Current = value; }
    }

    public static int Max
    {
        get { return m_Max; }
        set { m_Max = value; }
    }

    /// <summary>
    /// Fraction of the current pass done; Current 3 of Max 8 gives 0.375, and Max 0 returns 0
    /// instead of dividing by zero.
    /// </summary>
    public static float DownloadAndLoadListValue
    {
        get
        {
            if (m_Max > 0)
                return Mathf.Clamp(m_Current / (float)m_Max, 0f, 1f);

            return 0.0f;
        }
    }

    /// <summary>
    /// Built lazily on first read from m_URL and cached in m_DownloadURL: the platform folder from
    /// GameLoadTools.GetPlatformFolder is appended after a slash, and a base without szHttp gets it
    /// prepended. A cached value is not rebuilt when m_URL is changed directly (UDW_CDN_PATH
    /// rebuilds it); an empty m_URL leaves it empty and the next read tries again.
    /// </summary>
    protected string DownloadURL
    { 
        get 
        {
            if (string.IsNullOrEmpty(m_DownloadURL))
            {
                if (string.IsNullOrEmpty(m_URL))
                {
                    m_DownloadURL = string.Empty;
                }
                else
                {
                    if (m_URL.Contains(szHttp))
                        m_DownloadURL = string.Format("{0}/{1}", m_URL, GameLoadTools.GetPlatformFolder(Application.platform));
                    else
                        m_DownloadURL = string.Format("{0}{1}/{2}", szHttp, m_URL, GameLoadTools.GetPlatformFolder(Application.platform));                        
                }
            }

            return m_DownloadURL;
        }
    }

    /// <summary>
    /// Write-only: stores the base URL and rebuilds m_DownloadURL at once with the same rules as
    /// DownloadURL, so later bundle paths use the new base.
    /// </summary>
    public string UDW_CDN_PATH
    { 
        set
        { 
            m_URL = value;
            if (string.IsNullOrEmpty(m_URL))
            {
                m_DownloadURL = string.Empty;
            }
            else
            {
                if (m_URL.Contains(szHttp))
                    m_DownloadURL = string.Format("{0}/{1}", m_URL, GameLoadTools.GetPlatformFolder(Application.platform));
                else
                    m_DownloadURL = string.Format("{0}{1}/{2}", szHttp, m_URL, GameLoadTools.GetPlatformFolder(Application.platform));                        
            }
        }
    }

    /// <summary>
    /// Defaults to true when no instance exists.
    /// </summary>
    public static bool DownloadMessageBox
    {
        get
        {
            return (sm_Instance != null) ? sm_Instance.m_DownloadMessageBox : true;
        }
    }

    /// <summary>
    /// Outside the editor the Inspector flag is ignored and bundles are used unless the instance
    /// has m_TotalPackage set; in the editor m_UseBundleSystem decides, and with no instance the
    /// result is true.
    /// </summary>
    public static bool UseBundleSystem
    {
        get
        {
            //p4에 컨텐츠 체크인시 bundle 이 아닌 resources 로 체크인되야함.
            if (sm_Instance != null && sm_Instance.m_TotalPackage == true)
                return false;

            return ((Application.isEditor && sm_Instance != null) ? sm_Instance.m_UseBundleSystem : true);
        }
    }

    /// <summary>
    /// True only in the editor with an instance whose flag is set.
    /// </summary>
    public static bool ShowLogBundlePath
    {
        get
        {
            return ((Application.isEditor && sm_Instance != null) ? sm_Instance.m_ShowLogBundlePath : false);
        }
    }

    /// <summary>
    /// Snapshot of the bundle names currently in transfer, or null when there is no instance or
    /// nothing is in flight.
    /// </summary>
    public static string[] DownLoadAndLoadURLs
    {
        get
        {
            if (sm_Instance == null)
                return null;

            if (sm_Instance.m_WWWs.Count <= 0)
                return null;

            return sm_Instance.m_WWWs.Keys.ToArray<string>();
        }
    }

    /// <summary>
    /// Set by PreLoad_ResCo to the key it is about to load, including empty keys.
    /// </summary>
    static public string LastPreloadObject
    {
        get;
        set;
    }

    public List<LoadOperation> InLoadOperations
    { 
        get { return m_InLoadOperations; }
    }

    /// <summary>
    /// Reset to false by InitBundleSystem and set to true by the two download steps, which skip
    /// their work while the matching flag is true.
    /// </summary>
    static public bool InitManifest
    {
        get;
        set;
    }

    static public bool InitBundleInfomations
    {
        get;
        set;
    }

    /// <summary>
    /// Returns a bundle only when it can be used. It returns null with error_string set if the
    /// bundle's own download failed, and null if the bundle is not loaded. It also returns null
    /// while any recorded dependency is not loaded. A dependency with a recorded error ends the
    /// check early and returns the bundle, with that dependency's error in error_string. A bundle
    /// with no entry in m_Dependencies is returned as soon as it is loaded.
    /// </summary>
    static public LoadedAssetBundle GetLoadedAssetBundle(string bundle_name, out string error_string)
    {
        if (m_DownloadErrors.TryGetValue(bundle_name, out error_string) == true)
        {
            return null;
        }

        LoadedAssetBundle bundle = null;
        if (m_LoadedAssetBundles.TryGetValue(bundle_name, out bundle) == false)
        {
            return null;
        }

        string[] dependencies = null;
        if (m_Dependencies.TryGetValue(bundle_name, out dependencies) == false)
            return bundle;

        if (dependencies != null)
        {
            foreach (var dependency in dependencies)
            {
                if (m_DownloadErrors.TryGetValue(dependency, out error_string) == true)
                    return bundle;

                LoadedAssetBundle dependentBundle;
                if (m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle) == false)
                    return null;
            }
        }

        return bundle;
    }

    /// <summary>
    /// Only clears the two flags so the next StartDownloadManifest and StartDownloadBundleInfo
    /// fetch again; m_Manifest and m_BundleInfomations keep their current contents.
    /// </summary>
    protected void InitBundleSystem()
    {
        if (UseBundleSystem == false)
            return;

        InitManifest           = false;
        InitBundleInfomations  = false;
    }

    /// <summary>
    /// Fetches the manifest bundle and keeps its AssetBundleManifest in m_Manifest. The request
    /// path is DownloadURL followed by the platform folder again, so the folder name appears twice.
    /// A transport error asks the user to retry or quit and loops back for a fresh request. A
    /// response with no manifest entry exits without retrying and leaves InitManifest false. A null
    /// manifest object only offers quitting.
    /// </summary>
    public IEnumerator StartDownloadManifest()
    {
        CurrentStep = LoadAndDownloadStep.AssetBundleManifest;

        if (UseBundleSystem == true && InitManifest == false)
        {
            string manifestURL = DownloadURL + "/" + GameLoadTools.GetPlatformFolder(Application.platform);
            while (true)
            {
                WWW download = new WWW(manifestURL);
                yield return download;
                // Captured before Dispose so the retry test below still has the message after the
                // request is released.
                string szError = download.error;

                if ((download.assetBundle != null) && (true == download.assetBundle.Contains("AssetBundleManifest")))
                {
                    m_Manifest = download.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
                    if (m_Manifest == null)
                    {
                        string szMessage = string.Format(NUtil.Localize("DownloadFailed_Info"), LoadAndDownloadStep.AssetBundleManifest);
                        NPlatformManager.OpenAlert(NUtil.Localize("Label_Common_Notify"), szMessage,
                            () => { NApplication.AppQuit(); }
                            );
                    }

                    // Unload(false) releases the bundle but keeps the already loaded manifest
                    // object that m_Manifest references.
                    download.assetBundle.Unload(false);
                    InitManifest = true;
                }

                download.Dispose();
                download = null;

                if (string.IsNullOrEmpty(szError) == false)
                {
                    Debug.LogError("GameLoader::StartDownloadManifest - download failed");

                    bool retry = false;
                    string szAskMessage = string.Format("{0}\n{1}", NUtil.Localize("DownloadFailed"), NUtil.Localize("DownloadRetry"));
                    // Choosing retry sets the flag that ends the frame-by-frame wait below, and
                    // continue then issues a new request; the wait ends only through that flag.
                    NPlatformManager.OpenAlert(NUtil.Localize("Label_Common_Notify"), szAskMessage, 
                        () => { retry = true; },
                        () => { NApplication.AppQuit(); }
                        );
                    while (retry == false) yield return new WaitForEndOfFrame();

                    continue;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Downloads bundle_infos.xml from DownloadURL and adds each parsed entry to
    /// m_BundleInfomations by name; the tag queries and size checks read that table. Dictionary.Add
    /// throws on a name already present, so names must be unique and not already in the table. XML
    /// that fails to parse only offers quitting and does not retry, while a transport error asks to
    /// retry or quit as in StartDownloadManifest.
    /// </summary>
    public IEnumerator StartDownloadBundleInfo()
    {
        CurrentStep = LoadAndDownloadStep.AssetBundleInfo;

        if (UseBundleSystem == true && InitBundleInfomations == false)
        {
            string infoURL = DownloadURL + "/bundle_infos.xml";
            while (true)
            {
                WWW download = new WWW(infoURL);
                yield return download;
                string szError = download.error;

                if (string.IsNullOrEmpty(szError) == true)
                {
                    BundleInfomation[] infos = GameLoadTools.ReadXml(download.text);
                    if (infos == null)
                    {
                        string szMessage = string.Format(NUtil.Localize("DownloadFailed_Info"), LoadAndDownloadStep.AssetBundleInfo);
                        NPlatformManager.OpenAlert(NUtil.Localize("Label_Common_Notify"), szMessage,
                            () => { NApplication.AppQuit(); }
                            );
                    }
                    else
                    {
                        for (int i = 0; i < infos.Length; i++)
                        {
                            if (infos[i] == null) continue;

                            m_BundleInfomations.Add(infos[i].Name, infos[i]);
                        }

                        InitBundleInfomations = true;
                    }
                }

                download.Dispose();
                download = null;

                if (string.IsNullOrEmpty(szError) == false)
                {
                    Debug.LogError("GameLoader::StartDownloadBundleInfo - download failed");

                    bool retry = false;
                    string szAskMessage = string.Format("{0}\n{1}", NUtil.Localize("DownloadFailed"), NUtil.Localize("DownloadRetry"));
                    NPlatformManager.OpenAlert(NUtil.Localize("Label_Common_Notify"), szAskMessage, 
                        () => { retry = true; },
                        () => { NApplication.AppQuit(); }
                        );
                    while (retry == false) yield return new WaitForEndOfFrame();

                    continue;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Does the bundle work for one loading screen in three steps. A download pass fills the cache,
    /// an optional cleanup drops cached objects not in usage_list, and a collect pass opens the
    /// collect-tagged bundles through local paths. Tags are lowercased before matching. Nothing
    /// happens without the bundle system or before the manifest is loaded.
    /// </summary>
    public IEnumerator AssetDownloadAndLoad(string[] download_tags, string[] collect_tags, string[] usage_list, bool cleanUpUnUsed)
    {
        if (UseBundleSystem == false)
            yield break;

        if (m_Manifest == null)
        {
            Debug.LogError("GameLoader::StartDownloadAndLoad - m_Manifest is null");
            yield break;
        }

        List<string> lower_download = new List<string>();
        if (download_tags != null)
        {
            foreach (string item in download_tags)
            {
                lower_download.Add(item.ToLower());
            }
        }

        List<string> lower_collect = new List<string>();
        if (collect_tags != null)
        {
            foreach (string item in collect_tags)
            {
                lower_collect.Add(item.ToLower());
            }
        }

        // With m_DownloadAllAtOnce the full download runs only in the patch stage, and any other
        // stage goes straight to cleanup and collecting; with no session the download pass still
        // runs.
        bool downLoadBundle = true;
        if (m_DownloadAllAtOnce && NSession.sm_Session != null)
        {
            //loadingpatch 이면 전부다 다운로드.
            if (NSceneStage.SceneStage_Patch != NSession.sm_Session.CurrentStage)
            {
                //loading page game data load with all at once.
                downLoadBundle = false;
            }
        }

        if (downLoadBundle == true)
        {
            yield return StartCoroutine(DownloadOrCollectBundles(
                (m_DownloadAllAtOnce) ? m_Manifest.GetAllAssetBundles() : GetBundleNames(lower_download.ToArray()),
                true));
        }

        // Cleanup runs after downloads have finished and before the collect pass adds bundle
        // references.
        if (cleanUpUnUsed == true)
        {
            UnloadUnUsed(usage_list);
        }

		yield return StartCoroutine(DownloadOrCollectBundles(
			GetBundleNames(lower_collect.ToArray()),
			false));
    }

    /// <summary>
    /// Expands bundleNames with their dependencies and, for downloads, drops names whose manifest
    /// hash is already cached. It then starts each remaining name through DownloadAndLoadInternal,
    /// throttling and retrying. A false return means a transfer was just started, so the name joins
    /// tryDownloadList and the coroutine waits. The retry call returns true once the name is in
    /// flight, loaded or listed. After each name a sweep counts finished names toward Current,
    /// restarts failed ones after a prompt, and leaves names still in flight for the next sweep.
    /// </summary>
    public IEnumerator DownloadOrCollectBundles(string[] bundleNames, bool isDownload)
    {
        string[] DownloadOrCollectBundleNames = (isDownload) ?
            CheckVersionCached(CollectDependencies(bundleNames)) : CollectDependencies(bundleNames);
        if (DownloadOrCollectBundleNames == null)
            yield break;

        DebugLogCat("DownloadOrCollectBundles", DownloadOrCollectBundleNames);

        List<string> tryDownloadList = new List<string>();
        List<string> doneDownloadList = new List<string>();

        CurrentStep = (isDownload == true) ? LoadAndDownloadStep.DownLoad : LoadAndDownloadStep.Loading;
        Current = 0;
        // Max is the expanded name count for this pass; the sweep below raises Current as pending
        // names finish.
        Max = DownloadOrCollectBundleNames.Length;
        int errAlertTry = 0;
        for (int i = 0; i < DownloadOrCollectBundleNames.Length; i++)
        {
            while (DownloadAndLoadInternal(DownloadOrCollectBundleNames[i], isDownload) == false)
            {
                Debug.LogFormat("DownloadAndLoad - bundle name {0}", DownloadOrCollectBundleNames[i]);
                tryDownloadList.Add(DownloadOrCollectBundleNames[i]);
                errAlertTry = 0;


                if (isDownload)
                {
                    // Throttle: with three or more transfers in flight the coroutine waits a frame
                    // at a time before moving on.
                    while (m_WWWs.Count >= m_Max_Download_Count)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    // For the last three names (i + 3 reaches the length) the coroutine instead
                    // waits until every transfer has finished; with 10 names this applies from i =
                    // 7 onward.
                    while (m_WWWs.Count > 0)
                    {
                        if ((i + m_Max_Download_Count) >= DownloadOrCollectBundleNames.Length)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        else
                            break;
                    }
                }
                else
                {
                    // The collect pass has no throttle; it waits until this bundle's own transfer
                    // leaves m_WWWs before trying the name again.
                    while (m_WWWs.ContainsKey(DownloadOrCollectBundleNames[i]))
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            // Sweep of names that needed a transfer. k moves past in-flight and finished names but
            // stays on a failed one, so the sweep keeps restarting that bundle until it loads.
            int k = 0;
            while (k < tryDownloadList.Count)
            {
                string chechBundle = tryDownloadList[k];
                if (m_WWWs.ContainsKey(chechBundle) == true)
                {
                    k++;
                    yield return new WaitForEndOfFrame();
                    continue;
                }

                string error = string.Empty;
                if (m_DownloadErrors.TryGetValue(chechBundle, out error) == true)
                {
                    Debug.LogError("GameLoader::DownloadOrCollectBundles : " + error);

                    bool retry = false;
                    string szAskMessage = string.Format("{0}\n{1}", NUtil.Localize("DownloadFailed"), NUtil.Localize("DownloadRetry"));
                    // The alert shows only when errAlertTry is 0. The counter is reset whenever a
                    // new name starts a transfer, rises by one per failure after a one-second
                    // pause, and wraps from 5 back to 0. For one bundle failing again and again,
                    // the prompt appears on failures 1, 6, 11, and the failures in between retry
                    // silently.
                    if (errAlertTry == 0)
                    {
                        NPlatformManager.OpenAlert(NUtil.Localize("Label_Common_Notify"), szAskMessage,
                            () => { retry = true; },
                            () => { NApplication.AppQuit(); }
                            );

                        while (retry == false) yield return new WaitForEndOfFrame();
                    }
                        
                    errAlertTry++;
                    yield return new WaitForSeconds(1f);
                    if (errAlertTry > 4)
                        errAlertTry = 0;

                    // The error entry and the list entry are cleared first:
                    // DownloadAndLoadInternal returns early for a listed name, and
                    // UpdateLoadOperations records errors with Add, which would throw on a
                    // leftover key.
                    if (m_DownloadErrors.ContainsKey(chechBundle) == true)
                        m_DownloadErrors.Remove(chechBundle);

                    if (m_WWW_DownLoadList != null)
                    { 
                        if (string.IsNullOrEmpty(m_WWW_DownLoadList.Find((s) => { return s == chechBundle; })) == false)
                            m_WWW_DownLoadList.Remove(chechBundle);
                    }
                    DownloadAndLoadInternal(chechBundle, isDownload);
                }
                else
                {
                    // Not in flight and no error means UpdateLoadOperations has moved the name
                    // into m_LoadedAssetBundles.
                    doneDownloadList.Add(chechBundle);
                    m_Current++;
                    k++;
                }

                yield return new WaitForEndOfFrame();
            }

            // Finished names are removed after the sweep rather than during it, so k stays valid
            // while the list is walked.
            if (doneDownloadList.Count > 0)
            {
                for (int j = 0; j < doneDownloadList.Count; j++)
                {
                    tryDownloadList.Remove(doneDownloadList[j]);
                }
                doneDownloadList.Clear();
            }
        }
    }

    /// <summary>
    /// Records the bundle's full dependency list once, then starts every dependency and finally the
    /// bundle itself without waiting; completion happens later in UpdateLoadOperations. Each call
    /// that finds a bundle already loaded raises its reference count, and
    /// UnloadBundleDependenciesAll releases the same set.
    /// </summary>
    private void DownloadAndLoadDependenciesAll(string bundleName, bool isDownLoad)
    {
        if (m_Manifest == null)
        {
            Debug.LogError("GameLoader::DownloadAndLoadDependenciesAll - m_Manifest is null");
            return;
        }

        if (string.IsNullOrEmpty(bundleName) == true)
        {
            Debug.LogError("GameLoader::DownloadAndLoadDependenciesAll - download bundle name is null");
            return;
        }

        string[] dependencies = m_Manifest.GetAllDependencies(bundleName);
        if (dependencies != null && dependencies.Length > 0)
        {
            if (m_Dependencies.ContainsKey(bundleName) == false)
            {
                m_Dependencies.Add(bundleName, dependencies);
            }

            for (int i = 0; i < dependencies.Length; i++)
            {
                string dependency = dependencies[i];
                if (string.IsNullOrEmpty(dependency))
                    continue;

                DownloadAndLoadInternal(dependency, isDownLoad);
            }
        }

        DownloadAndLoadInternal(bundleName, isDownLoad);
    }

    /// <summary>
    /// Returns false only when it has just added a new transfer to m_WWWs. True covers an empty
    /// name, a loaded bundle (whose reference count it raises), a name already in flight and a name
    /// already in m_WWW_DownLoadList. The checks run in that order, so a loaded bundle gains a
    /// reference even when it is also listed.
    /// </summary>
    private bool DownloadAndLoadInternal(string bundleName, bool downLoad)
    {
        if (string.IsNullOrEmpty(bundleName) == true)
        {
            Debug.LogError("GameLoader::DownloadAndLoadInternal - download bundle name is null");
            return true;
        }

        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(bundleName, out bundle);
        if (bundle != null)
        {
            bundle.m_ReferencedCount++;
            return true;
        }

        if (m_WWWs.ContainsKey(bundleName) == true)
            return true;

        if (m_WWW_DownLoadList != null)
        { 
            // List.Find returns null for a missing string, so a non-empty result means the name is
            // already listed.
            if (string.IsNullOrEmpty(m_WWW_DownLoadList.Find((s) => { return s == bundleName; })) == false)
                return true;

            m_WWW_DownLoadList.Add(bundleName);
        }

        if (m_BundleDebugLog == true)
            Debug.LogFormat("------------------DownloadAndLoadInternal\n-----{0}", bundleName);

        // A stale error is dropped so UpdateLoadOperations can record a new one with Add if this
        // attempt also fails.
        if (m_DownloadErrors.ContainsKey(bundleName))
            m_DownloadErrors.Remove(bundleName);

        string bundlePath = string.Empty;
        if (downLoad)
            bundlePath = string.Format("{0}/{1}", DownloadURL, bundleName);
        else
            bundlePath = string.Format("file://{0}", bundleName);

        // LoadFromCacheOrDownload with the manifest hash reuses a cached copy of that version when
        // present and otherwise downloads and caches it.
        WWW download = WWW.LoadFromCacheOrDownload(bundlePath, m_Manifest.GetAssetBundleHash(bundleName));

        m_WWWs.Add(bundleName, download);
        
        if (m_BundleDebugLog == true)
            Debug.LogFormat("------------------DownloadAndLoadInternal - m_WWWs.add \n-----{0}, {1}", bundleName, m_WWWs.Count);

        return false;
    }

    /// <summary>
    /// Called every frame from Update. Each transfer gets one outcome. A null or errored entry, or
    /// a finished one without a bundle, gets an error message. A finished one with a bundle becomes
    /// a LoadedAssetBundle, and an unfinished one stays. Resolved keys are gathered in trys and
    /// disposed and removed afterwards, since changing m_WWWs inside its foreach would throw. Load
    /// operations reporting false are then removed in a second pass.
    /// </summary>
    public void UpdateLoadOperations()
    {
        List<string> trys = new List<string>();
        foreach (var download in m_WWWs)
        {
            WWW www = download.Value;
            if (www == null)
            {
                if (m_BundleDebugLog == true)
                    Debug.Log("------------------UpdateLoadOperations - www is null");

                m_DownloadErrors.Add(download.Key, string.Format("{0} is not a valid www.", download.Key));
                trys.Add(download.Key);
                continue;
            }

            if (string.IsNullOrEmpty(www.error) == false)
            {
                // Add throws if the key already has an error; restarts clear the entry before a
                // new transfer begins.
                m_DownloadErrors.Add(download.Key, string.Format("Failed downloading bundle {0} from {1}: {2}", download.Key, www.url.ToString(), www.error));
                trys.Add(download.Key);
                continue;
            }

            if (www.isDone == true)
            {
                if (m_BundleDebugLog == true)
                    Debug.Log("------------------UpdateLoadOperations - download.isDone");

                AssetBundle bundle = www.assetBundle;
                if (bundle == null)
                {
                    if (m_BundleDebugLog == true)
                        Debug.Log("------------------UpdateLoadOperations - bundle is null");

                    m_DownloadErrors.Add(download.Key, string.Format("{0} is not a valid asset bundle.", download.Key));
                    trys.Add(download.Key);
                    continue;
                }

                // Add also needs the name not yet loaded; DownloadAndLoadInternal never starts a
                // transfer for a name that is already loaded.
                m_LoadedAssetBundles.Add(download.Key, new LoadedAssetBundle(www.assetBundle));
                if (m_BundleDebugLog == true)
                    Debug.Log("------------------UpdateLoadOperations - new loaded bundle");

                trys.Add(download.Key);
            }
        }

        foreach (var item in trys)
        {
            if (string.IsNullOrEmpty(item))
                continue;

            WWW check = m_WWWs[item];
            if (check != null)
                check.Dispose();

            m_WWWs.Remove(item);
            if (m_BundleDebugLog == true)
                Debug.Log("------------------UpdateLoadOperations - remove www");
        }

        if (m_InLoadOperations != null && m_InLoadOperations.Count > 0)
        {
            if (m_BundleDebugLog == true)
                Debug.LogFormat("------------------UpdateLoadOperations - m_InLoadOperations Count - {0}", m_InLoadOperations.Count);

            // Slots follow operation positions: a null slot means keep, a filled slot is removed
            // in the loop below.
            LoadOperation[] trysOperations = new LoadOperation[m_InLoadOperations.Count];
            for (int i = 0; i < m_InLoadOperations.Count; i++)
            {
                if (m_InLoadOperations[i] == null)
                    continue;

                if (m_InLoadOperations[i].UpdateLoadOperation() == false)
                {
                    trysOperations[i] = m_InLoadOperations[i];

                    if (m_BundleDebugLog == true)
                        Debug.LogFormat("------------------UpdateLoadOperations - m_InLoadOperations RemoveAt - {0}", i);
                }
            }

            for (int i = 0; i < trysOperations.Length; i++)
            {
                if (trysOperations[i] == null)
                    continue;

                m_InLoadOperations.Remove(trysOperations[i]);
            }

            trysOperations = null;
        }
    }

    /// <summary>
    /// Picks the loading route from the key. Keys starting with Resources/, and any key in
    /// total-package mode, go to Resources: lowercased, prefix removed, extension stripped, so
    /// Resources/UI/Icon.png becomes ui/icon. Other keys get an Assets/ prefix when they lack one
    /// and are matched to a bundle by FindBundle. That bundle and its dependencies are then opened
    /// locally. Returns null when no bundle matches. With add_oper false the caller must advance
    /// the operation itself.
    /// </summary>
    private LoadAssetOperation CreateLoadAssetOperation(string key, System.Type type, bool async, bool add_oper = true)
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("GameLoader::CreateLoadAssetOperation - key is null");
            return null;
        }

        LoadAssetOperation resultOp = null;
        int index = key.IndexOf("Resources/");
        if (index == 0 || m_TotalPackage == true)
        {
            string assetName = key.ToLower();
            if (index == 0)
            { 
                int idxStart = index + "Resources/".Length;
                int strLength = assetName.Length - idxStart;
                assetName = assetName.Substring(idxStart, strLength);
            }

            if (assetName.LastIndexOf(".") >= 0)
                assetName = assetName.Substring(0, assetName.LastIndexOf("."));

            resultOp = new ResourcesLoadAssetOperation(assetName, type, async);
        }
        else
        {
            string relativeAssetPath = key;
            // IndexOf finds Assets/ anywhere in the key, not only at its start.
            if (key.IndexOf("Assets/") < 0)
                relativeAssetPath = string.Format("Assets/{0}", key);

            string pad = FindBundle(relativeAssetPath);
            if (string.IsNullOrEmpty(pad))
                return null;

            DownloadAndLoadDependenciesAll(pad, false);

            resultOp = new BundleLoadAssetOperation(pad, System.IO.Path.GetFileName(key), type, async);
        }
        if (resultOp != null && add_oper == true)
            m_InLoadOperations.Add(resultOp);

        return resultOp;
    }

    /// <summary>
    /// Scenes Unity can already load by name, such as ones in the build settings, use
    /// LoadLevelOperation. Any other key is resolved to a bundle the same way as assets and opened
    /// with its dependencies. A created operation is registered in m_InLoadOperations.
    /// </summary>
    private LoadOperation CreateLoadLevelOperation(string key, bool isAdditive, bool async)
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogError("GameLoader::CreateLoadLevelOperation - key is null");
            return null;
        }

        LoadOperation resultOp = null;
        string assetName = System.IO.Path.GetFileNameWithoutExtension(key);

        if (Application.CanStreamedLevelBeLoaded(assetName) == true)
        {
            resultOp = new LoadLevelOperation(assetName, isAdditive, async);
        }
        else
        {

            string relativeAssetPath = key;
            if (key.IndexOf("Assets/") < 0)
                relativeAssetPath = string.Format("Assets/{0}", key);

            string pad = FindBundle(relativeAssetPath);
            if (string.IsNullOrEmpty(pad))
                return null;

            DownloadAndLoadDependenciesAll(pad, false);

            resultOp = new BundleLoadLevelOperation(pad, System.IO.Path.GetFileNameWithoutExtension(key), async, isAdditive);
        }
        if (resultOp != null)
            m_InLoadOperations.Add(resultOp);

        return resultOp;
    }

    /// <summary>
    /// Releases one reference of each loaded bundle whose tags do not match except_tags; loaded
    /// bundles without an info entry are left alone, and a null array unloads nothing.
    /// </summary>
    static public void UnloadBundlesExceptTag(string[] except_tags, bool unloadAll)
    {
        string[] unloadTargets = GetLoadedBundleNamesExceptTag(except_tags);
        if (unloadTargets == null)
            return;

        if (sm_Instance != null)
            sm_Instance.DebugLogCat("UnloadBundlesExceptTag", unloadTargets);

        for (int i = 0; i < unloadTargets.Length; i++)
        {
            UnloadBundleInternal(unloadTargets[i], unloadAll);
        }
    }

    /// <summary>
    /// Matches tags against all known bundle infos, not only loaded ones; names that are not loaded
    /// are skipped by UnloadBundleInternal.
    /// </summary>
    static public void UnloadBundles(string[] tags, bool unloadAll)
    {
        if (tags == null)
            return;

        if (tags.Length <= 0)
            return;

        string[] unloadTargets = GetBundleNames(tags);
        if (unloadTargets == null)
            return;

        if (sm_Instance != null)
            sm_Instance.DebugLogCat("UnloadBundles", unloadTargets);

        for (int i = 0; i < unloadTargets.Length; i++)
        {
            UnloadBundleInternal(unloadTargets[i], unloadAll);
        }
    }

    /// <summary>
    /// Releases one reference of each distinct bundle that FindBundle maps a key in m_Cachings to;
    /// keys with no matching bundle map to an empty name, which UnloadBundleInternal ignores.
    /// Requires sm_Instance to be set.
    /// </summary>
    static public void UnloadUnUsedBundles()
    {
        if (m_Cachings == null || m_Cachings.Count == 0)
            return;

        List<string> Keys = new List<string>();
        foreach (var item in m_Cachings)
        {
            Keys.Add(item.Key);
        }

        List<string> loadedBundles = new List<string>();
        for (int i = 0; i < Keys.Count; i++)
        {
            string bundleName = sm_Instance.FindBundle(Keys[i]);
            if (string.IsNullOrEmpty(loadedBundles.Find((s) => { return s == bundleName; })) == true)
                loadedBundles.Add(bundleName);
        }

        for (int i = 0; i < loadedBundles.Count; i++)
        {
            UnloadBundleInternal(loadedBundles[i]);
        }
    }

    /// <summary>
    /// Releases one reference of every bundle listed in the manifest; bundles holding more
    /// references stay loaded, and without a manifest nothing happens.
    /// </summary>
    static public void UnloadBundles(bool unloadAll)
    {
        string[] unloadTargets = null;
        if (m_Manifest != null)
        {
            unloadTargets = m_Manifest.GetAllAssetBundles();
            for (int i = 0; i < unloadTargets.Length; i++)
            {
                UnloadBundleInternal(unloadTargets[i], unloadAll);
            }
        }
    }

    /// <summary>
    /// Counterpart of DownloadAndLoadDependenciesAll: one reference is released from each
    /// dependency and then from the bundle.
    /// </summary>
    static public void UnloadBundleDependenciesAll(string bundleName)
    {
        if (m_Manifest == null)
        {
            Debug.LogError("GameLoader::UnloadBundleDependenciesAll - m_Manifest is null");
            return;
        }

        if (string.IsNullOrEmpty(bundleName) == true)
        {
            Debug.LogError("GameLoader::UnloadBundleDependenciesAll - download bundle name is null");
            return;
        }

        string[] dependencies = m_Manifest.GetAllDependencies(bundleName);
        if (dependencies != null)
        {
            for (int i = 0; i < dependencies.Length; i++)
            {
                string dependency = dependencies[i];
                if (string.IsNullOrEmpty(dependency))
                    continue;

                UnloadBundleInternal(dependency);
            }
        }

        UnloadBundleInternal(bundleName);
    }

    /// <summary>
    /// Decrements the reference count. Only when it lands exactly on zero does it drop the
    /// dependency record, unload the bundle and remove it. With unloadAllLoadedObject true,
    /// AssetBundle.Unload also destroys objects already loaded from the bundle. Unknown or empty
    /// names are ignored.
    /// </summary>
    static public void UnloadBundleInternal(string bundleName, bool unloadAllLoadedObject = false)
    {
        if (string.IsNullOrEmpty(bundleName) == true)
        {
            return;
        }

        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(bundleName, out bundle);
        if (bundle == null)
        {
            return;
        }

        if (--bundle.m_ReferencedCount == 0)
        {
            if (m_Dependencies.ContainsKey(bundleName))
            {
                m_Dependencies.Remove(bundleName);
            }

            if (bundle.m_AssetBundle != null)
            {
                bundle.m_AssetBundle.Unload(unloadAllLoadedObject);
            }

            m_LoadedAssetBundles.Remove(bundleName);
        }
    }

    /// <summary>
    /// Keeps only names whose manifest hash is not yet in Unity's cache for their download path,
    /// dropping empties and duplicates; the result is what a download pass still has to fetch.
    /// Returns null without a manifest or input.
    /// </summary>
    private string[] CheckVersionCached(string[] bundleNames)
    {
        if (bundleNames == null || m_Manifest == null)
        {
            return null;
        }

        List<string> items = new List<string>();
        for (int i = 0; i < bundleNames.Length; i++)
        {
            string bundleName = bundleNames[i];
            if (string.IsNullOrEmpty(bundleName))
                continue;

            string path = DownloadURL + "/" + bundleName;
            Hash128 hash = m_Manifest.GetAssetBundleHash(bundleName);
            if (Caching.IsVersionCached(path, hash))
                continue;

            if (items.Contains(bundleName) == false)
                items.Add(bundleName);
        }

        return items.ToArray();
    }

    /// <summary>
    /// Filters names to those with a bundle info marked IsPreload, without duplicates.
    /// </summary>
    private string[] CheckPreload(string[] bundleNames)
    {
        if (bundleNames == null)
        {
            return null;
        }

        List<string> items = new List<string>();
        for (int i = 0; i < bundleNames.Length; i++)
        {
            string bundleName = bundleNames[i];
            if (string.IsNullOrEmpty(bundleName))
                continue;

            BundleInfomation info = null;
            m_BundleInfomations.TryGetValue(bundleName, out info);
            if (info == null) continue;

            if (items.Contains(info.Name) == false && info.IsPreload == true)
                items.Add(info.Name);
        }

        return items.ToArray();
    }
       
	/// <summary>
	/// Sums info.Size over the bundles a download pass would still fetch. With m_DownloadAllAtOnce
	/// that is the whole manifest and bundleTags is ignored; otherwise it is the tagged bundles
	/// plus their dependencies. Bundles without an info entry add nothing, and the all-at-once
	/// branch returns 0 without a manifest.
	/// </summary>
	public long CheckPreloadSize(string[] bundleTags)
	{
		long szSize = 0;

		if (m_DownloadAllAtOnce)
		{
			if (m_Manifest != null)
			{
				string[] allBundle = m_Manifest.GetAllAssetBundles();
				if (allBundle == null) return 0;

				string[] all_check = CheckVersionCached(CollectDependencies(allBundle));
				if (all_check == null) return 0;

				for (int i = 0; i < all_check.Length; i++)
				{
					string bundleName = all_check[i];
					if (string.IsNullOrEmpty(bundleName))
						continue;

					BundleInfomation info = null;
					m_BundleInfomations.TryGetValue(bundleName, out info);
					if (info == null) continue;

					szSize += info.Size;
				}
			}
		}
		else
		{
			string[] check = GetBundleNames(bundleTags);
			if (check == null) return 0;

			string[] check_check = CheckVersionCached(CollectDependencies(check));
			if (check_check == null) return 0;

			for (int i = 0; i < check_check.Length; i++)
			{
				string bundleName = check_check[i];
				if (string.IsNullOrEmpty(bundleName))
					continue;

				BundleInfomation info = null;
				m_BundleInfomations.TryGetValue(bundleName, out info);
				if (info == null) continue;

				szSize += info.Size;
			}
		}

		return szSize;
	}

    /// <summary>
    /// Names of known bundles whose info CompareTag accepts for tags, in the order of
    /// m_BundleInfomations, or null for a null array.
    /// </summary>
    static public string[] GetBundleNames(string[] tags)
    {
        if (tags == null)
        {
            return null;
        }

        List<string> items = new List<string>();
        foreach (var item in m_BundleInfomations)
        {
            BundleInfomation info = item.Value;
            if (info == null) continue;

            if (items.Contains(info.Name) == false && info.CompareTag(tags))
                items.Add(info.Name);
        }

        return items.ToArray();
    }

    /// <summary>
    /// Loaded bundles with an info whose tags do not match; loaded bundles without info are never
    /// returned, so UnloadBundlesExceptTag keeps them.
    /// </summary>
    static private string[] GetLoadedBundleNamesExceptTag(string[] except_tag)
    {
        if (except_tag == null)
        {
            return null;
        }

        List<string> items = new List<string>();
        foreach (var item in m_LoadedAssetBundles)
        {
            if (item.Value == null) continue;

            BundleInfomation info = null;
            if (m_BundleInfomations.TryGetValue(item.Key, out info) == false) continue;
            if (info.CompareTag(except_tag) == false)
                items.Add(info.Name);
        }

        return items.ToArray();
    }

    /// <summary>
    /// With null returns every known bundle name; otherwise those whose tags do not match.
    /// </summary>
    static private string[] GetBundleNamesExceptTag(string[] except_tag)
    {
        List<string> items = new List<string>();
        if (except_tag == null)
        {
            foreach (var item in m_BundleInfomations)
            {
                BundleInfomation info = item.Value;
                if (info == null) continue;

                items.Add(info.Name);
            }
        }
        else
        {
            foreach (var item in m_BundleInfomations)
            {
                BundleInfomation info = item.Value;
                if (info == null) continue;

                if (items.Contains(info.Name) == false && info.CompareTag(except_tag) == false)
                    items.Add(info.Name);
            }
        }

        return items.ToArray();
    }

    /// <summary>
    /// Flattens names into one list with no repeats: each name, then its full dependency list from
    /// the manifest, skipping anything already listed. For input [a, b], with a depending on c and
    /// b depending on c and d, the result is [a, c, b, d].
    /// </summary>
    private string[] CollectDependencies(string[] bundleNames)
    {
        if (bundleNames == null || m_Manifest == null)
        {
            return null;
        }

        List<string> items = new List<string>();
        for (int i = 0; i < bundleNames.Length; i++)
        {
            string bundleName = bundleNames[i];
            if (string.IsNullOrEmpty(bundleName))
                continue;

            if (items.Contains(bundleName) == false)
                items.Add(bundleName);

            string[] dependencies =  m_Manifest.GetAllDependencies(bundleName);
            foreach (var dependency in dependencies)
            {
                if (string.IsNullOrEmpty(dependency))
                    continue;

                if (items.Contains(dependency) == true)
                    continue;


                items.Add(dependency);
            }
        }

        return items.ToArray();
    }

    /// <summary>
    /// Maps an asset path to its bundle by trying ever shorter prefixes. The path is lowercased and
    /// its extension removed, then .abdf is appended and matched exactly against the manifest
    /// names. On a miss the last segment is cut and the test repeats. Assets/Chars/Hero/Body.prefab
    /// tries assets/chars/hero/body.abdf, then assets/chars/hero.abdf, assets/chars.abdf and
    /// assets.abdf, then returns an empty string.
    /// </summary>
    public string FindBundle(string key)
    {
        if (string.IsNullOrEmpty(key) || m_Manifest == null)
        {
            return string.Empty;
        }
            
        string bundleName = key.ToLower();
        if (bundleName.LastIndexOf(".") >= 0)
            bundleName = bundleName.Substring(0, bundleName.LastIndexOf("."));

        string[] bundles = m_Manifest.GetAllAssetBundles();

        while (true)
        {
            string bundlekey = string.Format("{0}.abdf", bundleName);
            string found = System.Array.Find(bundles, delegate(string p) { return string.Equals(p, bundlekey); });

            if (string.IsNullOrEmpty(found) == false)
                return found;

            int index = bundleName.LastIndexOf("/");
            if (index < 0)
                break;

            bundleName = bundleName.Substring(0, index);            
        }                

        return string.Empty;
    }



    /// <summary>
    /// Logs tag followed by the values, one per line, as a single message.
    /// </summary>
    public void DebugLogCat(string tag, string[] values)
    {
        if (m_BundleDebugLog == true || values != null)
        {
            string upper_tag = string.Empty;
            foreach (var item in values)
            {
                if (string.IsNullOrEmpty(upper_tag))
                {
                    upper_tag = string.Format("{0}\n", item);
                    continue;
                }

                upper_tag = string.Format("{0}{1}\n", upper_tag, item);
            }

            Debug.LogFormat("!@!@!@!@!@!@!@!@-------------{0}\n{1}", tag, upper_tag);
        }
    }

    /// <summary>
    /// Applies the destroy-type rules against keys still in use. Mortality_LoadStep entries go.
    /// UseKeep entries go unless usedKeyList holds the exact key (ordinal comparison). Immortality
    /// entries stay, and any other type goes. It then releases bundle references through
    /// UnloadUnUsedBundles. A null list falls back to ClearCaching(false) and returns, so no bundle
    /// references are released.
    /// </summary>
    static public void ClearUnUsedResource(string[] usedKeyList)
    {
        if (usedKeyList == null)
        {
            ClearCaching(false);
            return;
        }

        List<string> removeKeyList = new List<string>();
        foreach (var item in m_Cachings)
        {
            switch (item.Value.destroyType)
            {
            case CachingType.Mortality_LoadStep:
                removeKeyList.Add(item.Key);
                break;
            case CachingType.UseKeep:
                bool check = false;
                for (int i = 0; i < usedKeyList.Length; i++)
                { 
                    if (string.Compare(item.Key, usedKeyList[i], StringComparison.Ordinal) == 0)
                    { 
                        check = true;
                        break;
                    }
                }
                if (check == false)
                    removeKeyList.Add(item.Key);
                break;
            case CachingType.Immortality:
                break;
            default:
                removeKeyList.Add(item.Key);
                break;
            }
        }

        if (removeKeyList.Count > 0)
        {
            foreach (var item in removeKeyList)
            {
                m_Cachings.Remove(item);
            }
        }

        UnloadUnUsedBundles();
    }

    /// <summary>
    /// all : true - 모든 캐싱 제거, false - Mortality_LoadStep 만 제거
    /// </summary>
    /// <param name="unloadAll"></param>
    static public void ClearCaching(bool unloadAll)
    {
        // Pooled instances are destroyed on every call, whichever branch runs.
        ClearModelInst();

        if (unloadAll)
        {
            m_Cachings.Clear();
        }
        else
        { 
            // Keys are gathered first because removing from m_Cachings inside its foreach would
            // throw.
            List<string> removeKeyList = new List<string>();
            foreach (var item in m_Cachings)
            {
                switch (item.Value.destroyType)
                {
                case CachingType.Mortality_LoadStep:
                    removeKeyList.Add(item.Key);
                    break;
                }
            }

            foreach (var item in removeKeyList)
            {
                m_Cachings.Remove(item);
            }
        }
    }

    /// <summary>
    /// Returns null for a missing key and also when the cached object is not a T, because of the as
    /// cast.
    /// </summary>
    static public T GetCaching<T>(string key) where T : UnityEngine.Object
    {
        if (string.IsNullOrEmpty(key) == false)
        {
            if (m_Cachings.ContainsKey(key) == true)
                return m_Cachings[key].loadedObject as T;
        }
        return null;
    }

    /// <summary>
    /// The first object stored for a key wins: later calls with the same key, even with another
    /// object or destroy type, change nothing.
    /// </summary>
    static public void AddCaching(string key, UnityEngine.Object caching, CachingType destroy_type = CachingType.Mortality_LoadStep)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        if (caching == null)
        {
            return;
        }

        GameCachingObject cache = null;
        if (m_Cachings.TryGetValue(key, out cache) == false)
        {
            cache = new GameCachingObject(caching, destroy_type);
            m_Cachings.Add(key, cache);
        }
    }

    static public void RemoveCaching(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        if (m_Cachings.ContainsKey(key))
            m_Cachings.Remove(key);
    }

    /// <summary>
    /// Adds instCount inactive copies of the prefab to its pool; they are marked DontDestroyOnLoad
    /// so they outlive scene changes until ClearModelInst destroys them.
    /// </summary>
    static public void CreateModelInst(GameObject prefabKey, int instCount = 1)
    {
        if (prefabKey != null)
        {
            List<GameObject> instList;
            if (m_ModelInstCachings.ContainsKey(prefabKey))
            {
                instList = m_ModelInstCachings[prefabKey];
            }
            else
            {
                instList = new List<GameObject>();
                m_ModelInstCachings[prefabKey] = instList;
            }

            if (instList == null)
                return;

            for (int i = 0; i < instCount; i++)
            {
                GameObject inst = GameObject.Instantiate(prefabKey);
                if (inst != null)
                {
                    GameObject.DontDestroyOnLoad(inst);
                    inst.SetActive(false);
                    instList.Add(inst);
                }
            }
        }
    }

    static public void ClearModelInst()
    {
        if (m_ModelInstCachings != null)
        {
            foreach (KeyValuePair<GameObject, List<GameObject>> item in m_ModelInstCachings)
            {
                List<GameObject> gos = item.Value;
                for (int i = 0; i < gos.Count; i++)
                {
                    if (gos[i] != null)
                    {
                        GameObject.Destroy(gos[i]);
                    }
                }
                gos.Clear();
            }
            m_ModelInstCachings.Clear();
        }
    }

    /// <summary>
    /// Takes the first pooled copy, removes it from the pool and activates it. With an empty or
    /// missing pool it instantiates a new copy, which is neither pooled nor marked
    /// DontDestroyOnLoad. Copies handed out here are not put back in the pool by this code.
    /// </summary>
    static public GameObject GetModelInst(GameObject prefabKey)
    {
        GameObject inst = null;
        if (m_ModelInstCachings.ContainsKey(prefabKey))
        {
            List<GameObject> instList = m_ModelInstCachings[prefabKey];
            if (instList.Count > 0)
            {
                inst = instList[0];
                instList.Remove(inst);
                inst.SetActive(true);
            }
        }
        if (inst == null && prefabKey != null)
        {
            inst = GameObject.Instantiate(prefabKey);
        }

        return inst;
    }

    public bool Prepare
    {
        get { return m_Prepare; }
    }

    public bool IsPreLoading
    {
        get { return m_IsPreLoading; }
    }

    public List<string> PoolingList
    {
        get { return m_PoolingList; }
    }

    public List<PreloadObject> PreloadObject
    {
        get { return m_PreloadObject; }
    }

    /// <summary>
    /// Publishes this component as sm_Instance and creates the preload and pooling lists that
    /// PreloadObject and PoolingList expose.
    /// </summary>
    private void Awake()
    {
        sm_Instance = this;

        m_PreloadObject = new List<PreloadObject>();
        m_PoolingList   = new List<string>();
    }

    /// <summary>
    /// m_Prepare gates Load_Asset and Load_LevelCo, so loads requested earlier wait until this
    /// runs. Clearing m_UseBundleSystem keeps the Inspector value in line with UseBundleSystem for
    /// a total package.
    /// </summary>
    protected void Start()
    {
        m_Prepare = true;

        Caching.maximumAvailableDiskSpace = m_ChchingSize * 1024 * 1024;
        Caching.compressionEnabled = true;

        if (m_TotalPackage == true)
            m_UseBundleSystem = false;
    }

    /// <summary>
    /// Releases cached objects, pooled instances and one reference of each manifest bundle before
    /// clearing sm_Instance.
    /// </summary>
    protected void OnDestroy()
    {
        UnloadAll(true, true);

        sm_Instance = null;
    }

    public void Update()
    {
        UpdateLoadOperations();
    }

    /// <summary>
    /// Synchronous load. It tries the cache first; otherwise it builds a non-async operation that
    /// is not registered in m_InLoadOperations, updates it once and unloads it after taking the
    /// asset. A key already being loaded returns null at once instead of waiting. The result is
    /// cached under cachingType when use_caching is set and an object was loaded.
    /// </summary>
    static public T LoadAsset<T>(string key, bool use_caching = true, CachingType cachingType = CachingType.Mortality_LoadStep) where T : UnityEngine.Object
    {
        T returnObject = null;
        if (sm_Instance != null)
        {
            if (sm_Instance.m_Loads.Contains(key) == true)
                return null;

            if (string.IsNullOrEmpty(key) == false)
            {
                returnObject = GetCaching<T>(key);
                if (returnObject == null)
                {
                    sm_Instance.m_Loads.Add(key);

                    LoadAssetOperation request = sm_Instance.CreateLoadAssetOperation(key, typeof(T), false, false);
                    if (request != null)
                    {
                        request.UpdateLoadOperation();

                        returnObject = request.GetAsset<T>();
                        request.Unload();
                    }

                    sm_Instance.m_Loads.Remove(key);
                    if (use_caching == true && returnObject != null)
                    {
                        AddCaching(key, returnObject, cachingType);
                    }
                }
            }
        }

        return returnObject;
    }

	static public void UnloadUnusedAssets()
	{
	}

    /// <summary>
    /// Starts Load_LevelCo and returns without waiting; does nothing when no instance exists.
    /// </summary>
    static public void LoadLevel(string key, bool isAdditive = false, bool async = false)
    {
        if (sm_Instance != null)
            sm_Instance.StartCoroutine(sm_Instance.Load_LevelCo(key, isAdditive, async));
    }
    
    /// <summary>
    /// Coroutine form of LoadAsset: waits until Start has run and no other load of the same key is
    /// active, then uses the cache or a registered operation that UpdateLoadOperations advances
    /// while WaitForLoadingCo is awaited. result receives the object, or null when loading fails,
    /// but is not called for an empty key.
    /// </summary>
    public IEnumerator Load_Asset<T>(string key, System.Action<T> result, bool async = false, bool use_caching = true, CachingType destroy_type = CachingType.Mortality_LoadStep) where T : UnityEngine.Object
    {
        {
            while(m_Prepare == false)
            {
                yield return new WaitForEndOfFrame();
            }

            T returnObject = null;

            if (string.IsNullOrEmpty(key) == false)
            {
                while (m_Loads.Contains(key) == true)
                {
                    yield return new WaitForEndOfFrame();
                }

                returnObject = GetCaching<T>(key);
                if (returnObject == null)
                {
                    m_Loads.Add(key);
                    LoadAssetOperation request = CreateLoadAssetOperation(key, typeof(T), async);
                    if (request != null)
                    {
                        yield return sm_Instance.StartCoroutine(request.WaitForLoadingCo());

                        returnObject = request.GetAsset<T>();
                        request.Unload();
                    }
                    m_Loads.Remove(key);

                    if (use_caching == true && returnObject != null)
                    {
                        AddCaching(key, returnObject, destroy_type);
                    }
                }

                result(returnObject);
            }
        }
    }

    /// <summary>
    /// Waits for Start, then loads the scene through CreateLoadLevelOperation; a key that matches
    /// neither a loadable scene nor a bundle ends without loading anything.
    /// </summary>
    public IEnumerator Load_LevelCo(string key, bool isAdditive = false, bool async = false)
    {
        while(Prepare == false)
        {
            yield return new WaitForEndOfFrame();
        }

        LoadOperation request = CreateLoadLevelOperation(key, isAdditive, async);
        if (request != null)
        {
            yield return sm_Instance.StartCoroutine(request.WaitForLoadingCo());
            request.Unload();
        }
    }

    /// <summary>
    /// With bundles, runs AssetDownloadAndLoad with the download and load tags from NLoadingBase
    /// and the pending preload keys as the usage list; without bundles only the optional cleanup
    /// runs. In both cases the loading base is notified afterwards.
    /// </summary>
    public virtual IEnumerator StartDownloadAndLoad()
    {
        if (UseBundleSystem == true)
            yield return sm_Instance.StartCoroutine(sm_Instance.AssetDownloadAndLoad(NLoadingBase.sm_Instance.m_DownLoadBundleTag.ToArray(), NLoadingBase.sm_Instance.m_LoadBundleTag.ToArray(), sm_Instance.GetUsageList(), NLoadingBase.sm_Instance.CleanUpUnUsedResource()));
        else
        {
            if (NLoadingBase.sm_Instance.CleanUpUnUsedResource() == true)
                UnloadUnUsed(sm_Instance.GetUsageList());
        }

        if (NLoadingBase.sm_Instance)
             NLoadingBase.sm_Instance.OnNotify_OnDownLoadBundle();
    }

    /// <summary>
    /// The Unload family shares one order: cached references and pooled instances go first, then
    /// bundle references, and only then Resources.UnloadUnusedAssets and a GC run, so objects freed
    /// by the earlier steps can be reclaimed.
    /// </summary>
    static public void UnloadExceptTag(string[] tags, bool unload_caching_all, bool unloadAll)
    {
        ClearCaching(unload_caching_all);
        UnloadBundlesExceptTag(tags, unloadAll);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

    static public void Unload(string[] tags, bool unload_caching_all, bool unloadAll)
    {
        ClearCaching(unload_caching_all);
        UnloadBundles(tags, unloadAll);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

    static public void UnloadUnUsed(string[] usedKeyList = null)
    {
        ClearUnUsedResource(usedKeyList);
        Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

    static public void UnloadAll(bool unload_caching_all, bool unloadAll)
    {
        ClearCaching(unload_caching_all);
        UnloadBundles(unloadAll);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

	/// <summary>
	/// Gathers every non-active scene before unloading, since unloading changes sceneCount and
	/// scene indices; scenes without a name are unloaded by build index.
	/// </summary>
	static private void UnloadScenes()
    {
        List<Scene> unloadscenes = new List<Scene>();
        Scene activeScene = SceneManager.GetActiveScene();
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.Equals(activeScene))
                continue;

            unloadscenes.Add(scene);
        }
        
        foreach (var item in unloadscenes)
        {
            if (string.IsNullOrEmpty(item.name) == false)
            {
                SceneManager.UnloadScene(item.name);
            }
            else
            {
                SceneManager.UnloadScene(item.buildIndex);
            }
        }
    }

    public void GameLoadErrors()
    {
    }

    /// <summary>
    /// Load keys of the pending preload objects, passed as the keep list to cleanup; null when
    /// nothing is pending.
    /// </summary>
    public string[] GetUsageList()
    {
        if (m_PreloadObject == null || m_PreloadObject.Count == 0)
            return null;

        int i = 0;
        string[] list = new string[m_PreloadObject.Count];
        foreach (PreloadObject item in m_PreloadObject)
        {
            list[i] = item.load_key;
            i++;
        }

        return list;
    }
    /// <summary>
    /// Loads each pending preload object through Load_Asset, one after another. Max covers both the
    /// preload and pooling lists, so the progress spans this coroutine and PreLoad_PoolingCo.
    /// Loaded objects marked use_preLoadTexture go to PreloadTexture. The loop walks a copy and the
    /// list is cleared at the end, so entries added meanwhile are dropped without loading.
    /// </summary>
    protected virtual IEnumerator PreLoad_ResCo(LoadAndDownloadStep loadStep = LoadAndDownloadStep.PreloadObject)
    {
        CurrentStep = loadStep;
        Current = 0;
        Max = sm_Instance.PreloadObject.Count + sm_Instance.PoolingList.Count;

        List<PreloadObject> preloadObject = new List<PreloadObject>();
        preloadObject.AddRange(sm_Instance.PreloadObject);

        for (int i = 0; i < preloadObject.Count; i++)
        {
            Current++;
            LastPreloadObject = preloadObject[i].load_key;

            if (string.IsNullOrEmpty(preloadObject[i].load_key) == false)
            {
                UnityEngine.Object loadedObj = null;
                yield return sm_Instance.StartCoroutine(sm_Instance.Load_Asset<UnityEngine.Object>(preloadObject[i].load_key, (UnityEngine.Object value) => { loadedObj = value; }, (preloadObject[i].loadingType == LoadingType.Async), preloadObject[i].use_caching, preloadObject[i].destroyType));
                if (loadedObj == null)
                {
                    continue;
                }

                if (preloadObject[i].use_preLoadTexture == true)
                    PreloadTexture(loadedObj as GameObject);
            }
        }

        sm_Instance.PreloadObject.Clear();
    }

    /// <summary>
    /// Loads each pooling key synchronously (cached for the load step), adds one inactive instance
    /// to the model pool and yields a frame per key; Current continues from PreLoad_ResCo, and keys
    /// that fail to load add no instance.
    /// </summary>
    protected virtual IEnumerator PreLoad_PoolingCo()
    {
        List<string> preloadPooling = new List<string>();
        preloadPooling.AddRange(sm_Instance.PoolingList);

        for (int i = 0; i < preloadPooling.Count; i++)
        {
            Current++;
            GameObject prefab = LoadAsset<GameObject>(preloadPooling[i], true, CachingType.Mortality_LoadStep);

            if (prefab != null)
            {
                CreateModelInst(prefab, 1);
            }

            yield return null;
        }

        sm_Instance.PoolingList.Clear();
    }

    /// <summary>
    /// Reads mainTexture of each non-null shared material on every renderer under tarObj, including
    /// inactive children.
    /// </summary>
    static public void PreloadTexture(GameObject tarObj)
    {
        Renderer[] renders = tarObj.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer go in renders)
        {
            if (go == null || go.sharedMaterials == null || go.sharedMaterials.Length <= 0)
                continue;
            foreach (Material mat in go.sharedMaterials)
            {
                if (mat == null) continue;
                Texture mainTex = mat.mainTexture;
            }
        }
    }

    /// <summary>
    /// Entry point of the preload stage. With async scene loading, a game stage loads the scene
    /// path from the current stage data. Another stage is handed to NManagerBase.ChangeStage, and
    /// SceneStage_None loads scenePath as given. These loads start without waiting, so preloading
    /// runs alongside them; without async loading no scene is loaded here. Then preload objects and
    /// pooled instances load, the fade-out starts and IsPreLoading turns false.
    /// </summary>
    public virtual System.Collections.IEnumerator OnPre_Load(NSceneStage toSceneStage = NSceneStage.SceneStage_Game, string scenePath = "")
    {
        m_IsPreLoading = true;

        bool async = NConstantsCS.USE_ASYNC_SCENE_LOAD;
        if (NManagerBase.sm_BaseInstance != null)
            NManagerBase.sm_BaseInstance.AsyncLoad = async;

        if (async)
        {
            if (toSceneStage == NSceneStage.SceneStage_Game)
            {
                //Game Stage,
                NStageData stageData = null;
                if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
                    stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

                if (stageData != null && NStageInstance.sm_Instance != null &&
                    NStageInstance.sm_Instance.TryGameData != null &&
                    NStageInstance.sm_Instance.TryGameData.TryStageData != null)
                {
                    scenePath = stageData.GetStageScenePath(NStageInstance.sm_Instance.TryGameData.m_RandStageIdx);
                    if (string.IsNullOrEmpty(scenePath) == false)
                        LoadLevel(scenePath, false, async);
                }
            }
            else if (toSceneStage != NSceneStage.SceneStage_None)
            {
                NManagerBase.ChangeStage(toSceneStage);
            }
            else
            {
                LoadLevel(scenePath, false, async);
            }
        }

        //PreLoad - Standardized Resource
        yield return sm_Instance.StartCoroutine(PreLoad_ResCo());

        //Preload - Object Pooling
        yield return sm_Instance.StartCoroutine(PreLoad_PoolingCo());

        NScreenFadeGui.StartScreenFadeGuiOut();

        m_IsPreLoading = false;

        yield return null;
    }
}
