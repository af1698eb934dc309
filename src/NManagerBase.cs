/*
 * Base scene manager: each scene's manager registers itself in a static slot on Awake, then in
 * Start plays the first configured music and ambience, builds the main GUI under the "UI Camera"
 * object, and opens a top menu. Dialog GUIs created through PushDialog are kept in a list used as
 * a stack; the back key closes the last one through PopDialog, and OnDestroyGui prunes entries as
 * dialogs go away. Scene changes write a target stage into the shared NSession and then call
 * LoadToSceneStage. That method either calls the static ChangeStage at once (async mode) or starts
 * a screen fade-out. ChangeStage maps each stage to a scene path for AssetLoader.LoadLevel and
 * records that path in the session. Card model assets are loaded on demand, and their tags are
 * kept so OnDestroy can unload the matching bundle dependencies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NManagerBase : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the most recently awoken manager and OnDestroy clears it. The static
    /// ChangeStage reads AsyncLoad through it and keeps its false default when the slot is empty or
    /// the object has been destroyed.
    /// </summary>
    public static NManagerBase sm_BaseInstance = null;

    /// <summary>
    /// Top menu layouts handed to NPanelTopMenu.OpenTopMenu. TopMenu_None (0) is the only value
    /// that makes Start skip opening a top menu.
    /// </summary>
    public enum NTopMenu
    {
        TopMenu_None = 0,
        TopMenu_AS_G_R_D = 1,
        TopMenu_AS_G_R_D_H__OC = 2,
        TopMenu_AS_G_R_D_H = 3,
        TopMenu_AS_G_R_H = 4,
        TopMenu_CS_G_R_D_H = 5,
        TopMenu_TS_G_R_D_H = 6,    
        TopMenu_SS_G_R_D_H = 7,
        TopMenu_IS_G_R_D_H = 8,
        TopMenu_Daily_G_R_D_H = 9,
        TopMenu_GF_G_R_D__C = 10,
        TopMenu_G_R_D_H = 11,
        TopMenu_AS_G_R_D_DS = 12,
        TopMenu_G_R_D_H_DS = 13,
        TopMenu_Trial_G_R_D_H = 14,
        TopMenu_GuildGold_GF_G_R__C = 15,
    };

    /// <summary>
    /// Finds the "UI Camera" object by name on first access and caches it in m_UiCam. If no such
    /// object exists it logs and returns null, and the next access searches again because the cache
    /// is still null.
    /// </summary>
    public GameObject UI_Cam
    {
        get
        {
            if (m_UiCam == null)
            {
                m_UiCam = GameObject.Find("UI Camera");
                if (m_UiCam == null)
                {
                    Debug.Log("not exist UI Camera.");
                }
            }
            return m_UiCam;
        }
    }

    /// <summary>
    /// Can be assigned in the inspector. Otherwise it is filled lazily by UI_Cam, LoadToSceneStage,
    /// SetMainGui and PushDialog, and it is the default parent for the main GUI and for dialogs not
    /// on the popup layer.
    /// </summary>
    public GameObject m_UiCam = null;
    /// <summary>
    /// SetMainMusic only ever plays element 0 of this array and of the ambience array below.
    /// Further elements are ignored by the code shown.
    /// </summary>
    public AudioClip[] m_BgmList = null;            // 신 BGM
    public AudioClip[] m_AmbList = null;            // 신 AMB

    /// <summary>
    /// In SetMainGui() the prefab wins over m_MainGuiPath. The path is loaded only when no prefab
    /// is assigned and the path is non-empty.
    /// </summary>
    public GameObject m_MainGuiPrefab = null;       // MainGui
    public GameObject m_SessionPrefab = null;       // Session

    public string m_MainGuiPath = string.Empty;     // 메인 gui 경로
    public string m_SessionPath = string.Empty;

    /// <summary>
    /// SetMainGui() destroys this instance and replaces it on every call. It is null when neither a
    /// prefab nor a path produced an object.
    /// </summary>
    protected GameObject m_MainGui = null;          // 생성된 MainGui
    protected GameObject m_TopMenuGui = null;       // 생성된 TopMenu

    /// <summary>
    /// Stack of open dialogs. PushDialog appends, PopDialog closes the last entry, and OnDestroyGui
    /// removes entries. Unity's overloaded == makes destroyed components compare equal to null,
    /// which is why both removal paths test entries for null. Awake creates the list, so code that
    /// runs before Awake would find it null.
    /// </summary>
    protected List<NGuiBase> m_DialogList = null;            // 생성된 Popup gui List.

    public Color m_SceneRimColor = Color.black;
    public Color m_PlayerRimColor = Color.black;

    protected bool m_IsChatNoticeView = true;
    public virtual bool IsChatNoticeView 
    {
        get { return m_IsChatNoticeView; } 
        set { m_IsChatNoticeView = value; }
    }
    /// <summary>
    /// LoadToSceneStage overwrites this from NConstantsCS.USE_ASYNC_SCENE_LOAD. The static
    /// ChangeStage reads it through sm_BaseInstance to choose async or sync loading.
    /// </summary>
    protected bool m_AsyncLoad = false;             // Async

    public bool AsyncLoad 
    {
        get { return m_AsyncLoad; }
        set { m_AsyncLoad = value; }
    }


    /// <summary>
    /// Set per scene. Start passes it to SetTopMenuGui unless it is TopMenu_None.
    /// </summary>
    public NTopMenu m_TopMenu = NTopMenu.TopMenu_None;
   
    // AddScene
    private List<string> m_LoadPathList = null;
    /// <summary>
    /// Lower-cased model tags, and the lower-cased model paths in the list above, collected without
    /// duplicates by StartInstanceAssetModelLoading. Both lists are created lazily. OnDestroy turns
    /// the tags into bundle names to unload their dependencies, then drops both lists.
    /// </summary>
    private List<string> m_LoadTagList = null;
    
    /// <summary>
    /// Countdown in seconds. Update reduces it each frame and clamps it at 0. For example, 0.5 with
    /// frames of 0.3 seconds goes to 0.2, then to -0.1, which is clamped to 0. Readers can treat
    /// any value above 0 as still waiting.
    /// </summary>
    protected float m_GlobalClickWaitTime = 0;
    public float GlobalClickWaitTime
    {
        get { return m_GlobalClickWaitTime; }
        set { m_GlobalClickWaitTime = value; }
    }

    protected bool m_ScenePresentation = false;
    public bool IsScenePresentation
    {
        get { return m_ScenePresentation; }
        set { m_ScenePresentation = value; }
    }

    /// <summary>
    /// Makes NPopupManager.PushPopup run exactly once, on this manager's first Update rather than
    /// in Start, so it runs after Start has set up music and the main GUI.
    /// </summary>
    protected bool m_InitPopup = false;

    #region Monobehaviour Callback Func.

    /// <summary>
    /// Subclasses that override Awake must call this base version. Without it m_DialogList stays
    /// null, and ExistDialogGui, PopDialog, PushDialog and OnDestroyGui would throw on their first
    /// list access.
    /// </summary>
    virtual protected void Awake()
    {
        // 싱글톤 초기화.
        sm_BaseInstance = this;

        // Popup 저장용 리스트 초기화.
        m_DialogList = new List<NGuiBase>();
    }

    //============================================================//
    // Start is called just before any of the Update methods is called the first time.
    //============================================================//
    virtual protected void Start()
    {
        // A missing session is only logged, and setup continues. With a session, a pending
        // SessionAction_ByGui is reset to None; any other action value is left as it is. Music,
        // main GUI and top menu then follow in that order, so the top menu is opened after the
        // main GUI exists.
        NSession pSession = NSession.sm_Session;

        if (pSession == null)
        {
            Debug.LogError("NManagerBase::NSession is null.");
        }
        else
        {
            if (pSession.SessionAction == NSessionAction.SessionAction_ByGui)
            {
                pSession.SessionAction = NSessionAction.SessionAction_None;
            }
        }


        // 음악 셋팅.
        this.SetMainMusic();

        // Main Gui 셋팅.
        this.SetMainGui();

        // TopMenu Gui 셋팅.
        if (m_TopMenu != NTopMenu.TopMenu_None)
        {
            this.SetTopMenuGui(m_TopMenu);
        }
    }


    /// <summary>
    /// Moves the outgoing CurrentStage into ToSceneStage before overwriting it, then pushes the new
    /// stage onto the session's stage history. Example: CurrentStage Lobby and curStage Hero give
    /// ToSceneStage Lobby and CurrentStage Hero, and Hero is pushed. Does nothing without a
    /// session.
    /// </summary>
    virtual protected void SetCurrentStage(NSceneStage curStage)
    {
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = curStage;

            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }
    }


    //============================================================//
    // Set Music
    //============================================================//
    virtual public void SetMainMusic()
    {
        // 설정된 음악 재생..
        if (m_BgmList != null && m_BgmList.Length > 0 && m_BgmList[0] != null)
        {
            // Playback is skipped silently when no audio manager instance exists, and the same
            // holds for the ambience below. Nothing is queued for later.
            if (NAudioManager.sm_Instance)
                NAudioManager.sm_Instance.PlayMusic(m_BgmList[0]);
        }

        // 설정된 앰비 재생..
        if (m_AmbList != null && m_AmbList.Length > 0 && m_AmbList[0] != null)
        {
            if (NAudioManager.sm_Instance)           
                NAudioManager.sm_Instance.PlayAmb(m_AmbList[0], 1, 1f, 1f);
        }
    }

    
    //============================================================//
    // Main Gui 셋팅.
    //============================================================//
    virtual public void SetMainGui()
    {
        // 기존에 m_MainGui 가 있다면 삭제.
        if (m_MainGui != null)
        {
            // Unity defers Object.Destroy to the end of the frame, so the old main GUI and the one
            // created below exist together until then.
            GameObject.Destroy(m_MainGui);
            m_MainGui = null;
        }

        if (m_MainGuiPrefab != null)
        {
            // The prefab overload is used here, so no asset load happens. Only the path branch
            // below goes through AssetLoader.
            m_MainGui = this.SetMainGui(m_MainGuiPrefab);
        }
        else
        {
            if (string.IsNullOrEmpty(m_MainGuiPath) == false)
            {
                m_MainGui = this.SetMainGui(m_MainGuiPath);
            }
        }
    }


    //============================================================//
    // TopMenu Gui 셋팅.
    //============================================================//
    virtual protected void SetTopMenuGui(NTopMenu topMenu)
    {
        // Shows the chosen top menu through NPanelTopMenu's static call. It has no effect on
        // m_TopMenuGui, and subclasses can override it to open a different menu.
        NPanelTopMenu.OpenTopMenu(topMenu);
    }


    /// <summary>
    /// Bundle unloading runs only when StartInstanceAssetModelLoading was called at least once,
    /// since that is the only place the tag list is created. Each tag is mapped to a bundle name
    /// first, and dependencies are unloaded per bundle. A null result from GetBundleNames skips
    /// unloading, but the lists are still cleared.
    /// </summary>
    virtual protected void OnDestroy()
    {
        // AddScene 번들 Dependencies Unload.
        if (m_LoadTagList != null)
        {
            // loadTag
            string[] bundleNameList = AssetLoader.GetBundleNames(m_LoadTagList.ToArray());
            if (bundleNameList != null)
            {
                for (int indexName = 0; indexName < bundleNameList.Length; indexName++)
                {
                    AssetLoader.UnloadBundleDependenciesAll(bundleNameList[indexName]);
                }
            }

            // list 삭제.
            m_LoadTagList.Clear();
            m_LoadTagList = null;
        }

        if (m_LoadPathList != null)
        {
            // list 삭제.
            m_LoadPathList.Clear();
            m_LoadPathList = null;
        }

        // 싱글톤 삭제.
        NManagerBase.sm_BaseInstance = null;
    }

    virtual protected void Update()
    {
        if (!m_InitPopup)
        {
            m_InitPopup = true;
            // If no popup manager exists on the first frame, PushPopup is never retried, because
            // m_InitPopup is already set.
            if (NPopupManager.sm_Instance != null)
                NPopupManager.sm_Instance.PushPopup();
        }

        if (m_GlobalClickWaitTime > 0)
        {
            // Subtracts NUtil.UnscaledDeltaTime() rather than Unity's Time.deltaTime. The result
            // can go below zero only until the clamp on the next line.
            m_GlobalClickWaitTime -= NUtil.UnscaledDeltaTime();

            if (m_GlobalClickWaitTime < 0)
                m_GlobalClickWaitTime = 0;
        }
    }
    #endregion
   
    #region Global Static ETC Func.

    public void QuitApp()
    {
        NApplication.AppQuit();
    }

    /// <summary>
    /// Reports whether a fade GUI instance currently exists. It does not check how far the fade has
    /// progressed.
    /// </summary>
    public bool IsScreenFadePresent()
    {
        if (NScreenFadeGui.sm_Instance != null)
            return true;

        return false;
    }

    #endregion


    #region Scene Change Func.

    //============================================================//
    // LoadToSceneStage
    //============================================================//
    public void LoadToSceneStage()
    {
        //초기화
        m_AsyncLoad = NConstantsCS.USE_ASYNC_SCENE_LOAD;
        // AsyncLoad is refreshed from the constant on every call. In async mode the static
        // ChangeStage is started at once with the session's ToSceneStage, which requires a
        // session. In sync mode this method only starts the fade-out; nothing in this method calls
        // ChangeStage on that path.
        if ( m_AsyncLoad )
        {
            ChangeStage(NSession.sm_Session.ToSceneStage);
        }

        // A missing UI Camera returns before the fade starts. In async mode the scene load above
        // has already been requested by then.
        if (m_UiCam == null)
        {
            m_UiCam = GameObject.Find("UI Camera");
            if (m_UiCam == null)
            {
                Debug.Log("LoadScene::not exist UI Camera.");
                return;
            }
        }
        
        // 페이드 아웃 시작.
        NScreenFadeGui.StartScreenFadeGuiOut();        
    }

    #endregion

    #region Material Textur  Chage Func.
    /// <summary>
    /// Loads the prefab synchronously and instantiates it, or logs the path when loading fails. All
    /// the work happens before the single yield, so the coroutine finishes one frame after it
    /// starts.
    /// </summary>
    public IEnumerator SpawnObjectCo(string spawnPath)
    {
        GameObject prefab = AssetLoader.LoadAsset<GameObject>(spawnPath, true, GameLoad.CachingType.Mortality_LoadStep);

        if (prefab != null)
        {
            GameObject.Instantiate(prefab);
        }
        else
        {
            Debug.Log("SpawnObjectCo:: cant find " + spawnPath);
        }

        yield return null;
    }
    #endregion


    #region Common Gui 생성 함수.

    //============================================================//
    // Main Gui 세팅. 
    //============================================================//
    virtual public GameObject SetMainGui(string mainGuiPath)
    {
        // Resolves the UI Camera the same way UI_Cam does, but goes on even when it is missing. A
        // failed asset load returns null, and SetMainGui() then stores that null in m_MainGui.
        if (m_UiCam == null)
        {
            m_UiCam = GameObject.Find("UI Camera");
            if (m_UiCam == null)
            {
                Debug.Log("not exist UI Camera.");
            }
        }

        GameObject resObj = AssetLoader.LoadAsset<GameObject>(mainGuiPath, true, GameLoad.CachingType.Mortality_LoadStep);

        if (resObj == null)
        {
            Debug.LogError("Gui res cant find " + mainGuiPath);
            return null;
        }

        // The main GUI is attached with AddChild's third argument false, while PushDialog uses
        // true for dialogs.
        return NGuiBase.AddChild(this.m_UiCam, resObj, false);
    }

    //============================================================//
    // Main Gui 세팅. 
    //============================================================//
    virtual public GameObject SetMainGui(GameObject mainGuiPrefab)
    {
        // A null prefab returns null before the camera lookup, so no "not exist" message is logged
        // in that case.
        if (mainGuiPrefab == null)
        {
            return null;
        }

        if (m_UiCam == null)
        {
            m_UiCam = GameObject.Find("UI Camera");
            if (m_UiCam == null)
            {
                Debug.Log("not exist UI Camera.");
            }
        }

        return NGuiBase.AddChild(this.m_UiCam, mainGuiPrefab, false);
    }

    //============================================================//
    // Dialog Gui 존재 여부 리턴.
    //============================================================//
    public bool ExistDialogGui()
    {
        // Counts every entry, including ones whose objects were destroyed but not yet pruned. It
        // can therefore return true until PopDialog or OnDestroyGui removes such stale entries.
        if (m_DialogList.Count > 0)
            return true;

        return false;
    }


    //============================================================//
    // 하드웨어 백키 실행 Gui 현위치로 Main씬의 Panel 닫기.
    //============================================================//
    virtual public bool PopDialog()
    {
        // Looks only at the top entry. If that entry was destroyed, it is removed and the method
        // returns false without trying the entry below. Example: [A, destroyed] first removes the
        // stale entry and returns false; the next call closes A. A live dialog is not removed
        // here; removal from the list happens in OnDestroyGui.
        if (m_DialogList.Count > 0)
        {
            NGuiBase lastDialog = m_DialogList[m_DialogList.Count - 1];

            if (lastDialog != null)
            {
                // Returns true as soon as the close event is raised. Whether the dialog actually
                // disappears depends on its own OnClick_Close handling.
                lastDialog.OnClick_Close(); // Close 시키는 이벤트 발생.
                return true;
            }
            else
            {
                // NullReference 시 리스트에서 제거.
                m_DialogList.RemoveAt(m_DialogList.Count - 1);
            }
        }

        return false;
    }


    //============================================================//
    // Destroy Gui
    //============================================================//
    virtual public void OnDestroyGui(NGuiBase guiBase)
    {
        // Destroy 되어서 null 넣금 항목 삭제..
        while (true)
        {
            // After each removal the scan restarts from index 0, because RemoveAt shifts later
            // items down. It stops only after a full pass finds no null entries. Example: [A,
            // null, null, B] takes two removing passes and one clean pass, leaving [A, B].
            bool isRemove = false;
            for (int i = 0; i < m_DialogList.Count; i++)
            {
                
                if (m_DialogList[i] == null)
                {
                    m_DialogList.RemoveAt(i);
                    isRemove = true;
                    break;
                }
            }

            if (isRemove == false)
            {
                break;
            }
        }
        
        // 리스트에서 현재 Destory하는 Gui 삭제..
        for (int i = 0; i < m_DialogList.Count; ++i)
        {
            // Only the first matching entry is removed before the loop exits. The null-pruning
            // pass above has already run, so this scan sees only live entries.
            if ( m_DialogList[i] == guiBase )
            {
                m_DialogList.Remove(guiBase);
                break;
            }
        }
    }

    //============================================================//
    // Popup Gui Load & Instantiate.
    //============================================================//
    virtual public GameObject PushDialog(GameObject parents, GameObject resObj)
    {
        // 리턴값 GameObject.

        GameObject retObj = NGuiBase.AddChild(parents, resObj, true);

        // NGuiBase 가져오기.
        if (retObj != null)
        {
            // Only instances whose root carries an NGuiBase component are tracked. Other instances
            // are still returned, but they never enter the dialog stack, so PopDialog cannot close
            // them.
            NGuiBase pGuiBase = retObj.GetComponent<NGuiBase>();

            if (pGuiBase != null)
            {
                m_DialogList.Add(pGuiBase);
            }
        }

        return retObj;        
    }


    //============================================================//
    // Popup Gui Load & Instantiate.
    //============================================================//
    virtual public GameObject PushDialog(GameObject resObj)
    {
        // Routes by the prefab's layer. Objects on the "GuiPopup" layer go under the "UI Camera
        // Popup" object; everything else goes under the UI Camera.
        if (resObj == null)
        {
            return null;
        }

        // check popup
        string layerName = LayerMask.LayerToName(resObj.layer);
        // The popup root is looked up by name on every call and is not cached. When it is missing,
        // the message is logged and the code falls through to the UI Camera.
        if (layerName.Equals("GuiPopup"))
        {
            GameObject PopupRoot = GameObject.Find("UI Camera Popup");
            if (PopupRoot == null)
            {
                Debug.Log("not exist UI Camera Popup.");
            }

            if (PopupRoot != null)
            {
                return PushDialog(PopupRoot, resObj);
            }
        }

        if (m_UiCam == null)
        {
            m_UiCam = GameObject.Find("UI Camera");
            if (m_UiCam == null)
            {
                Debug.Log("not exist UI Camera.");
            }
        }

        // If the UI Camera was not found either, the parent passed on is null.
        return PushDialog(m_UiCam, resObj);
    }

    //============================================================//
    // Gui Load & Instantiate from Gui_Common.
    //============================================================//
    virtual public GameObject CreateGui(GameObject resPrefab, GameObject parents = null, GameLoad.CachingType cachingType = GameLoad.CachingType.Mortality_LoadStep)
    {
        // Instantiates without adding to m_DialogList, so the back key (PopDialog) never closes
        // GUIs made here. With no parent given, it uses the m_UiCam field as it stands, without
        // the name lookup the other methods perform.
        if (resPrefab == null)
        {
            return null;
        }

        GameObject guiObj = null;
        if (parents != null)
            guiObj = NGuiBase.AddChild(parents, resPrefab, false);
        else
        {
            guiObj = NGuiBase.AddChild(this.m_UiCam, resPrefab, false);
        }

        return guiObj;
    }

    //============================================================//
    // Gui Load & Instantiate from Gui_Common.
    //============================================================//
    virtual public GameObject CreateGui(string resPath, GameObject parents = null, GameLoad.CachingType cachingType = GameLoad.CachingType.Mortality_LoadStep)
    {
        // Loads the prefab with the caller's caching type, then attaches it under the given parent
        // or under m_UiCam as it stands. The result is not tracked as a dialog.
        if (string.IsNullOrEmpty(resPath))
        {
            return null;
        }

        GameObject resObj = AssetLoader.LoadAsset<GameObject>(resPath, true, cachingType);
        if (resObj == null)
        {
            Debug.LogError("PushDialog::Gui res cant find " + resPath);
            return null;
        }

        GameObject guiObj = null;
        if (parents != null)
            guiObj = NGuiBase.AddChild(parents, resObj, false);
        else
        {
            guiObj = NGuiBase.AddChild(this.m_UiCam, resObj, false);
        }

        return guiObj;
    }

    //============================================================//
    // Popup Gui Load & Instantiate from Gui_Common.
    //============================================================//
    virtual public GameObject PushDialog(string resPath, GameObject parents, GameLoad.CachingType cachingType = GameLoad.CachingType.Mortality_LoadStep)
    {
        // Loads the prefab and pushes it under the explicitly given parent. This skips the
        // popup-layer routing done by PushDialog(GameObject), but the instance is still tracked in
        // the dialog list.
        if (string.IsNullOrEmpty(resPath))
        {
            return null;
        }

        GameObject resObj = AssetLoader.LoadAsset<GameObject>(resPath, true, cachingType);
        if (resObj == null)
        {
            Debug.LogError("PushDialog::Gui res cant find " + resPath);
            return null;
        }

        return PushDialog(parents, resObj);
    }

    //============================================================//
    // Popup Gui Load & Instantiate from Gui_Common.
    //============================================================//
    virtual public GameObject PushDialog(string resPath, GameLoad.CachingType cachingType = GameLoad.CachingType.Mortality_LoadStep)
    {
        // Loads the prefab with the chosen caching type, then hands it to PushDialog(GameObject),
        // which picks the popup root or the UI Camera from the prefab's layer.
        if (string.IsNullOrEmpty(resPath))
        {
            return null;
        }

        GameObject resObj = AssetLoader.LoadAsset<GameObject>(resPath, true, cachingType);
        if (resObj == null)
        {
            Debug.LogError("PushDialog::Gui res cant find " + resPath);
            return null;
        }

        return PushDialog(resObj);
    }

    #endregion


    #region Scene Change 처리 공통 함수.

    /// <summary>
    /// Two guards run first. SceneStage_None returns at once. A stage equal to the session's
    /// CurrentStage also returns: for example, CurrentStage Hero with a request for Hero loads
    /// nothing and leaves m_LastSceneName unchanged. Without a session the second guard is skipped.
    /// </summary>
    public static void ChangeStage( NSceneStage sceneStage )
    {
        // 0 이면 큰일..
        if (sceneStage == NSceneStage.SceneStage_None)
            return;

        if (NSession.sm_Session != null && ( NSession.sm_Session.CurrentStage == sceneStage ) )
            return;

        string sceneName = string.Empty;
		// isGcCollect stays false and is passed to every LoadLevel call in the switch below.
		bool isGcCollect     = false;
		bool isAsync         = false; //AsyncLoad

        // Uses Unity's implicit bool check on the object, so a destroyed manager counts as absent
        // and isAsync stays false.
        if (sm_BaseInstance)
        {
            isAsync = sm_BaseInstance.AsyncLoad;
        }

        switch (sceneStage)
        {
            case NSceneStage.SceneStage_Patch:
                {
                    sceneName = "Resources/Scenes/scenePatch";// 새로 추가;
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            // Both lobby stages go through EnterLobby, which chooses and loads its own scene. The
            // local sceneName is not updated by that call.
            case NSceneStage.SceneStage_Lobby:
            case NSceneStage.SceneStage_LobbyInvade:
                EnterLobby(sceneStage);
                break;

            case NSceneStage.SceneStage_LobbyLoading:
                {
                    // The lobby-loading scene always loads synchronously, whatever AsyncLoad says.
                    // The game-loading case below does the same.
                    isAsync = false;

                    sceneName = "Resources/Scenes/sceneLobbyLoading";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;
            case NSceneStage.SceneStage_Hero:
                {
                    sceneName = "bundle/scene/inlobby/sceneHero";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_HeroItem:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroItem";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Item:
                {
                    sceneName = "bundle/scene/inlobby/sceneItem";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemTrade:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemTrade";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Rune:
                {
                    sceneName = "bundle/scene/inlobby/sceneRune";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Shop:
                {
                    sceneName = "bundle/scene/inlobby/sceneShop";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_SummonShop:
                {
                    sceneName = "bundle/scene/inlobby/sceneSummonShop";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Detail:
                {
                    sceneName = "bundle/scene/inlobby/sceneDetail";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Enhance:
                {
                    sceneName = "bundle/scene/inlobby/sceneEnhance";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_EnhancePresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneEnhancePresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_SkillEnhance:
                {
                    sceneName = "bundle/scene/inlobby/sceneSkillEnhance";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_RandLevel:
                {
                    sceneName = "bundle/scene/inlobby/sceneRandLevel";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_RandLevelPresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneRandLevelPresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Aventure:
                {
                    sceneName = "bundle/scene/inlobby/sceneAdventure";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Guild:
                {
                    sceneName = "bundle/scene/guild/sceneGuild_001";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_GuildSendTroop:
                {
                    sceneName = "bundle/scene/guild/sceneGuildSendTroop";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_GuildBuildPresent:
                {
                    sceneName = "bundle/scene/guild/sceneGuildBuildPresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Friend:
                {
                    sceneName = "bundle/scene/inlobby/sceneFriend";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;           

            case NSceneStage.SceneStage_Books:
                {
                    sceneName = "bundle/scene/inlobby/sceneBook";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                    break;
                }

            case NSceneStage.SceneStage_BooksDetail:
                {

                    sceneName = "bundle/scene/inlobby/sceneBookDetail";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                    break;
                }
            case NSceneStage.SceneStage_PromoteDetail:
                {

                    sceneName = "bundle/scene/inlobby/sceneEvolutionDetail";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                    break;
                }

            
            case NSceneStage.SceneStage_Invade:
                {
                    sceneName = "bundle/scene/invade/sceneInvade";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Multi:
                {
                    sceneName = "bundle/scene/inlobby/sceneMulti";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Lottery:
                {
                    sceneName = "bundle/scene/inlobby/sceneLottery";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_LotterySelect:
                {
                    sceneName = "bundle/scene/inlobby/sceneLotterySelect";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemLottery:
                {
                    sceneName = "bundle/scene/inlobby/sceneLotteryItem";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_LotteryCard_10:
                {                    
                    sceneName = "bundle/scene/inlobby/sceneLotteryCard_10";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_LotteryItem_10:
                {
                    sceneName = "bundle/scene/inlobby/sceneLotteryItem_10";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            // Requesting SceneStage_Game directly only logs a message and loads nothing. It is
            // expected to be reached through SceneStage_GameLoading; SceneStage_CutScene below
            // works the same way with its loading stage.
            case NSceneStage.SceneStage_Game:
                {
                    Debug.Log("SceneStage_Game should enter by SceneStage_GameLoading");
                }
                break;

            case NSceneStage.SceneStage_GameLoading:
                {
                    // Forced synchronous, like the lobby-loading case, regardless of the async
                    // setting read above.
                    isAsync = false;

                    sceneName = "Resources/Scenes/sceneLoading";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_GameResult:
                {
                    sceneName = "Resources/Scenes/sceneGameResult";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_CutScene:
                {
                    Debug.Log("SceneStage_CutScene should enter by SceneStage_CutSceneLoading");
                }
                break;

            case NSceneStage.SceneStage_CutSceneLoading:
                {
                    sceneName = "Resources/Scenes/sceneCutSceneLoading";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Regist:
                {
                    sceneName = "bundle/scene/intitle/sceneRegist";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemCombine:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemCombine";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemCombinePresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemCombinePresnet";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemEnhance:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemEnhance";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemEnhancePresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemEnhancePresnet";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_StructCastle:
                {
                    sceneName = "Resources/Scenes/sceneStructCastle";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;


            case NSceneStage.SceneStage_Promote:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroPromotion";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_PromotePresent:
                {
                    sceneName = "bundle/scene/inlobby/scenePromotePresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemMake:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemMake";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_SealPresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroSealPresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_InfiniteSelect:
                {
                    sceneName = "bundle/scene/inlobby/sceneInfiniteSelect";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;
            // 서바이벌 선택
            case NSceneStage.SceneStage_Survival:
                {
                    sceneName = "bundle/scene/survival/sceneSurvivalSelect";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;
            // 서바이벌 덱 셋팅
            case NSceneStage.SceneStage_SurvivalDeck:
                {
                    sceneName = "bundle/scene/survival/sceneSurvivalDeck";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Challenge:
                {
                    sceneName = "bundle/scene/pvp/sceneChallenge";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                    break;
                }


            case NSceneStage.SceneStage_Dual:
                {
                    sceneName = "bundle/scene/dual/sceneDual";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                    break;
                }

            case NSceneStage.SceneStage_DualPick:
                {
                    sceneName = "bundle/scene/dual/sceneDualPick";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                    break;
                }

            case NSceneStage.SceneStage_ChallengeDeck:
                {
                    sceneName = "bundle/scene/pvp/sceneChallengeDeck";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;
            case NSceneStage.SceneStage_Quest:
              {
                sceneName = "bundle/scene/quest/sceneQuest";
                AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                break;
              }
            case NSceneStage.SceneStage_Story:
                {
                    sceneName = "bundle/scene/story/sceneStory";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_DevilCrystal:
                {
                    sceneName = "bundle/scene/inlobby/sceneDevilCrystal";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_DevilCrystalPresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneDevilCrystalPresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_DevilCrystalEnhance:
                {
                    sceneName = "bundle/scene/inlobby/sceneDevilCrystalEnhance";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_GameView:
                {
                    sceneName = "bundle/scene/inlobby/sceneGameView";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;
                
            case NSceneStage.SceneStage_GameViewLoading:
                {
                    sceneName = "Resources/Scenes/sceneGameViewLoading";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);

                }
                break;
            case NSceneStage.SceneStage_RegistLoading:
                {
                    sceneName = "Resources/Scenes/sceneRegistLoading";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;


            // 서버선택 관련해서 씬 추가
           case NSceneStage.SceneStage_SelectServer:
                {
                    sceneName = "Resources/Scenes/sceneSelectServer";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

           // 레이드 소환 씬
           case NSceneStage.SceneStage_Raid:
               {
                   sceneName = "bundle/scene/raid/sceneRaid";
                   AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                   break;
               }

           case NSceneStage.SceneStage_RaidDeck:
               {
                   sceneName = "bundle/scene/raid/sceneRaidDeck";
                   AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
               }
               break;

            case NSceneStage.SceneStage_Transcend:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroTranscend";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_TranscendPresent:
                {
                    sceneName = "bundle/scene/inlobby/sceneTranscendPresent";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Daily:
                {
                    sceneName = "bundle/scene/inlobby/sceneDailyDungeon";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Title:
                {
                    sceneName = "bundle/scene/intitle/sceneTitle";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_Compose:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroCompose";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_SpecialCompose:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroSpecialCompose";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ComposeDirection:
                {
                    sceneName = "bundle/scene/inlobby/sceneHeroComposeDirection";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_VisitHero:
                {
                    sceneName = "bundle/scene/inlobby/sceneVisitHero";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ItemBook:
                {
                    sceneName = "bundle/scene/inlobby/sceneItemBook";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_RoadTrialDeck:
                {
                    sceneName = "bundle/scene/roadTrial/sceneRoadTrialDeck";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_RoadTrial:
                {
                    sceneName = "bundle/scene/roadTrial/sceneRoadTrial";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_ShopPackage:
                {
                    sceneName = "bundle/scene/inlobby/sceneShopPackage";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;

            case NSceneStage.SceneStage_SpecialBooks:
                {
                    sceneName = "bundle/scene/inlobby/sceneSpecialBook";
                    AssetLoader.LoadLevel(sceneName, isGcCollect, isAsync);
                }
                break;


            // Any stage without a case of its own logs an error and falls back to lobby entry,
            // with the same guild-based level choice as the lobby cases.
            default:
                Debug.LogError("NManagerBase::ChangeStage::NotExitSceneStage");
                EnterLobby(sceneStage);
                break;
        }

        // Stores the path chosen by the switch for the session. EnterLobby compares against this
        // value to decide whether to reload the lobby scene or only re-initialise it.
        if ( NSession.sm_Session != null )
            NSession.sm_Session.m_LastSceneName = sceneName;
    }

    
    //============================================================//
    // ChangeStage
    //============================================================//
    public void ChangeStage(NSceneStage beforeStage, NSceneStage afterStage)
    {
        // 팝업 리스트 삭제.
        m_DialogList.Clear();

        // Dialog entries are dropped from the list without being closed, and a session is
        // required. CurrentStage and ToSceneStage are set directly, without going through
        // SetCurrentStage's history push, and LoadToSceneStage then carries out the change.
        NSession.sm_Session.CurrentStage = beforeStage;
        NSession.sm_Session.ToSceneStage = afterStage;

        this.LoadToSceneStage();
    }



    /// <summary>
    /// Picks lobby level 1 by default. Level 2 is used only for SceneStage_Lobby (not LobbyInvade)
    /// when a session exists and the guild inventory reports a guild.
    /// </summary>
    private static void EnterLobby(NSceneStage sceneStage)
    {
        string sceneName = string.Empty;

		int levelType = 1; // 기본 레벨

		// 길드 보유중 이라면 
        if ( 
			NSession.sm_Session &&
			sceneStage == NSceneStage.SceneStage_Lobby && 
			NGuildInven.sm_Instance != null && 
			NGuildInven.sm_Instance.ExistGuild )
        {
			// 길드씬 및 길드 보유중인 유저만 갈수 있는경로로 들어왔다.
			levelType = 2; // 길드용 레벨
        }

		// Example: SceneStage_Lobby with a guild gives "bundle/scene/inlobby/sceneLobbyLv2".
		// SceneStage_LobbyInvade with a guild stays at level 1 and gives
		// "bundle/scene/inlobby/sceneLobbyLv1".
		sceneName = string.Format( "bundle/scene/inlobby/sceneLobbyLv{0}", levelType );

        // 로비에서 로비로 나온거면 패스
		if (string.Equals(NSession.sm_Session.m_LastSceneName, sceneName) && NLobbyManager.sm_Instance != null)
        {
            NLobbyManager.sm_Instance.InitLobby();
            return;
        }

        // Lobby loads always pass false for the gc argument and true for async, independent of the
        // manager's AsyncLoad setting.
        AssetLoader.LoadLevel(sceneName, false, true);
    }

    #endregion



    #region Notify Func 공통.

    //============================================================//
    // 씬위치에서 텍스쳐 ImageLoad 및 Scene 변경 알림.
    //============================================================//
    public void ChangeSceneNotify(NSceneStage target)
    {
        // Returns without any effect when the target is already current; otherwise it records the
        // target as ToSceneStage before the checks below.
        if (NSession.sm_Session.CurrentStage == target)
            return;

        NSession.sm_Session.ToSceneStage = target;

        bool isBriefing = false;

        // Counts as a briefing only when the current stage is a cutscene, a stage instance exists,
        // and its try-game state is TryGameState_None.
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_CutScene 
			&& NStageInstance.sm_Instance != null
		    && NStageInstance.sm_Instance.TryGameData.m_TryGameState == NTryGameData.NTryGameState.TryGameState_None)
        {
            isBriefing = true;
        }

        // Leaving a game, or a briefing cutscene, detours through the lobby-loading scene. The
        // real target is kept in ToSubSceneStage. Example: CurrentStage Game with target Shop
        // gives ToSubSceneStage Shop and ToSceneStage LobbyLoading.
        if ( NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Game || isBriefing)
        {
            NSession.sm_Session.ToSubSceneStage = NSession.sm_Session.ToSceneStage;
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_LobbyLoading;
        }

        LoadToSceneStage();
    }

    /// <summary>
    /// Unlike ChangeSceneNotify, this has no same-stage check and no game detour. In async mode,
    /// the static ChangeStage still drops a request for the stage already current.
    /// </summary>
    public void ChangeToHero()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
        LoadToSceneStage();
    }

    //============================================================//
    // Pvp 덱.
    //============================================================//
    public void OnProcess_PvpDeckIn()
    {
		// The deck info GUI and the world spawn below both use troop 1 with index 0, while the
		// inventory GUI is refreshed from session data.
		NTroopsNo selectedTroopsNo = NTroopsNo.TroopsNo_1;	// 기본 선택 덱 고정.

		if ( NHeroDeckInfoGui.sm_Instance != null )
		{
			// 기존 덱 표기 제거.
			NHeroDeckInfoGui.sm_Instance.ClearTroopInGuiList();
			
			// 선택 덱 표기.
			NHeroDeckInfoGui.sm_Instance.SetDeckInfoGui( selectedTroopsNo, 0 ); // 기본 선택 덱값 제공.
		}


		if (NHeroDeckInvenGui.sm_Instance != null)
		{
			// 세션에 저장된 데이터 기준으로 등록 처리 하도록..
			NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession( false );
		}


		if ( NHeroManager.sm_Instance != null )
		{
			// 드레곤의 경우 1번만 소환하므로.. 1번만 처리해주면 된다.
			
			// World Hero 갱신.
			NHeroManager.sm_Instance.SetSpawnDeckList( selectedTroopsNo, 0 ); // 현재 선택된 덱을 월드에 소환
			NHeroManager.sm_Instance.SetSpawnDeckList( NTroopsNo.TroopsNo_None, 0 ); // 드레곤 소환
		}
    }


    //============================================================//
    // 병사 배치 변경.
    //============================================================//
    public void OnProcess_TroopsFormationChange()
    {
		// 3차 룬 적용으로 영웅 배치 변경은... 서버로 부터 받게된다.
    }

    //============================================================//
    // 영웅 카드 진화.
    //============================================================//
    public void OnProcess_CardTranscend()
    {
    }

    //============================================================//
    // 아이템 텍스트가 같을 경우의 로비 씬 통신 처리. 
    //============================================================//
    virtual public void OnProcess_ItemListAll()
	{
		// Each GUI is refreshed only if its instance currently exists, and each check is
		// independent of the others. The combine categories are updated before the combine data is
		// re-sorted.
		if (NPanelItemInvenGui.sm_Instance != null)
		{
			NPanelItemInvenGui.sm_Instance.UpdateItemInven();
		}

        if ( NSceneItemMakeRootGuiV3.sm_Instance != null )
        {
            NSceneItemMakeRootGuiV3.sm_Instance.UpdatePossibleCombineCategory();
            NSceneItemMakeRootGuiV3.sm_Instance.UpdateCombineDataSort(false);
        }

        if (NPeriodCardUnLockPopup.sm_Instance != null)
        {
            NPeriodCardUnLockPopup.sm_Instance.UpdateGui();
        }
	}


    virtual public void OnNotify_CameraZoom()
    {
        
    }

    public void OnNotifyOverlapEquip()
    {
        // Requires the card inventory, session and item inventory instances to exist. The card
        // comes from the session's SelectCardGuid and the item from m_SelectItemGuid. If either
        // one is missing, nothing is equipped.
        NCardInstance cardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);

        if (cardInstance == null)
            return;

        NItemInstance item = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);

        if ( item != null )
        {
            // The equip coroutine runs on the session object, so its lifetime follows the
            // session's GameObject rather than this manager.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemEquip(cardInstance.m_CardGuid, item.m_ItemGuid, false ));
        }
    }

    //============================================================//
    // 간결화된 카메라 타입에 따른 터치 시 추가 수행 내용
    //============================================================//
    virtual public void OnNotify_SimpleTap(GameObject pickedObject)
    {
    }


    //============================================================//
    // 카드 컨테이너.....
    //============================================================//
    virtual public void OnProcess_CastleTroopList()
    {
    }

    #endregion

    #region LoadedButInstantiateLater Objects
        //============================================================//
        // 다운로드 필요한 것들..필요한 예정된 시점 진입 전에 따로 Load진행 하도록 하자...
        //============================================================//
        virtual public void StartInstanceAssetModelLoading(NCardData cardData)
        {
            // Created only here, which is why OnDestroy null-checks both lists before using them.
            if (m_LoadPathList == null)
            {
                m_LoadPathList = new List<string>();
            }

            if (m_LoadTagList == null)
            {
                m_LoadTagList = new List<string>();
            }


            string modelPath = cardData.GetModelPath();
            string modelTag = cardData.GetModelName();

            // Both strings are lower-cased before the duplicate checks, so "Hero_A" and "hero_a"
            // are stored once.
            modelPath = modelPath.ToLower();
            modelTag = modelTag.ToLower();

            // 중복 tag 체크.
            if (m_LoadPathList.Find(delegate(string s) { return s == modelPath; }) == null)
            {
                // add.
                m_LoadPathList.Add(modelPath);
            }

            // List.Find returns null when no element matches, so a tag is added only when it is
            // not already present. The path check above works the same way.
            if (m_LoadTagList.Find(delegate(string s) { return s == modelTag; }) == null)
            {
                // add.
                m_LoadTagList.Add(modelTag);
            }

            // Each call loads only this card's single tag and path. The member lists exist only
            // for unloading on destroy, so requesting the same card twice starts a second load.
            List<string> tagList = new List<string>();
            List<string> loadPathList = new List<string>();

            tagList.Add(modelTag);
            loadPathList.Add(modelPath);

            // Runs on this manager, so destroying the manager stops the outer loading coroutine.
            StartCoroutine(StartInstanceAssetLoading(tagList, loadPathList));
        }

        /// <summary>
        /// Empty hook that subclasses override. OnInstanceAssetLoading calls it once, after every
        /// path in its list has been loaded.
        /// </summary>
        virtual public void OnEndInstanceAssetLoad()
        {

        }

        /// <summary>
        /// With the bundle system enabled, the download-and-load step runs first and is awaited on
        /// AssetLoader's instance. Loading the paths comes next. CurrentStep is reset to None only
        /// if this coroutine reaches its end.
        /// </summary>
        virtual protected IEnumerator StartInstanceAssetLoading(List<string> tagList, List<string> loadPathList)
        {
            if (AssetLoader.UseBundleSystem)
            {
                yield return AssetLoader.sm_Instance.StartCoroutine(
                     AssetLoader.sm_Instance.AssetDownloadAndLoad(tagList.ToArray(), tagList.ToArray(), loadPathList.ToArray(), false)
                     );
            }

            yield return AssetLoader.sm_Instance.StartCoroutine(OnInstanceAssetLoading(loadPathList));
            AssetLoader.CurrentStep = GameLoad.LoadAndDownloadStep.None;
        }

        virtual public IEnumerator OnInstanceAssetLoading(List<string> loadPathList)
        {
            // Loads the paths one at a time, waiting for each load to finish before starting the
            // next, and then calls OnEndInstanceAssetLoad.
            for (int i = 0; i < loadPathList.Count; i++)
            {
                GameObject assetObj = null;

                yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>(loadPathList[i],
                delegate(GameObject value) { assetObj = value; },
                false, true, GameLoad.CachingType.Mortality_LoadStep));
            }

            // 로드 종료 시점 함수.
            OnEndInstanceAssetLoad();
            // Yields one more frame after the end hook before the coroutine finishes.
            yield return null;
        }

        #endregion
}
