/*
 * Full-screen fade overlay kept as a single persistent instance; the static Start methods run a
 * fade on the current instance or bring in the prefab when there is none. A fade-in blends each
 * image from its full color to the same color at alpha 0, then destroys the object. A fade-out
 * blends from clear to full color, puts a touch-blocking prefab under the UI Camera, and on
 * completion loads the cut scene or changes stage unless asynchronous scene loading is on. Update
 * advances the blend with unscaled time, and m_InitEvent limits the completion work to once per
 * fade.
 */
using UnityEngine;

public class NScreenFadeGui : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared only by the instance it points to.
	/// </summary>
	public static NScreenFadeGui sm_Instance = null;
	public enum NFadeType
	{
		NFadeType_None = 0,
		NFadeType_In,
		NFadeType_Out
	};


    public GameObject m_LoadingScreen;
	public UnityEngine.UI.Image[] m_FadeImageList;		// 알파 조정 이미지 리스트
	public Color[] m_FadeColorList;						// 이미지 컬러 리스트	
	public float m_FadeSeconds = 0.3f;					// 알파 변화 시간
	private float m_FadeToPos;							// 알파 변화 시간 체크용 변화량.
	private Color[] m_FadeClearColorList;				// 알파값이 0일때 컬러 리스트
	
	protected NFadeType m_FadeType;						// 알파 변환 모드 

	[HideInInspector]
	public GameObject m_ScrrenBlock = null;				// 터치 방지 방지
	
	protected bool	m_InitEvent = false;				// 이벤트가 한 번만 호출하기 위한 변수
    

	public NFadeType FadeType { get { return m_FadeType; } }
	/// <summary>
	/// Destroys the current instance; its OnDestroy removes the screen block and clears
	/// sm_Instance.
	/// </summary>
	public static void ClearScreenFadeGuiIn()
	{
		if(sm_Instance != null )
			Destroy(sm_Instance.gameObject);
	}
	public static void StartScreenFadeGuiIn()
	{
		if(null != sm_Instance)
        {
            sm_Instance.StartScreenFadeGui(true);;
        }
        else
        {
			AssetLoader.LoadAsset<GameObject>( "Resources/Prefabs/UI/Etc/NScreenFadeGuiPreFab.prefab", true, GameLoad.CachingType.Immortality );
        }
	}

	public static void StartScreenFadeGuiOut()
	{
		if(null != sm_Instance )
        {
			sm_Instance.StartScreenFadeGui(false);
        }
        else
        {
			GameObject screenFadeGuiObject = AssetLoader.LoadAsset<GameObject>( "Resources/Prefabs/UI/Etc/NScreenFadeGuiPreFab.prefab", true, GameLoad.CachingType.Immortality );
            if(screenFadeGuiObject == null ) return;
            // Instantiating runs the new object's Awake at once, which sets sm_Instance, so the
            // blocker section below also applies to this new instance.
            GameObject TempGameObject = Instantiate( screenFadeGuiObject );
            if(null != TempGameObject)
            {
                NScreenFadeGui screenFadeGui = TempGameObject.GetComponent<NScreenFadeGui>();
                if(screenFadeGui != null)
                {
					screenFadeGui.StartScreenFadeGui(false);
                }
            }
        }

		if(null != sm_Instance )
		{
			// Any earlier blocker is destroyed first, so each instance holds at most one.
			if(sm_Instance.m_ScrrenBlock != null)
			{
				Destroy(sm_Instance.m_ScrrenBlock);
				sm_Instance.m_ScrrenBlock = null;
			}

			GameObject screenBlockObject = AssetLoader.LoadAsset<GameObject>( "Resources/Prefabs/UI/Etc/NScreenBlockGuiPrefab.prefab", true, GameLoad.CachingType.Immortality );
			GameObject UiCameraObject = GameObject.Find("UI Camera");
			if( (null != screenBlockObject) && (null != UiCameraObject ))
			{
				sm_Instance.m_ScrrenBlock = NGuiBase.AddChild(UiCameraObject.gameObject, screenBlockObject, false );
			}
		}
	}

        
    /// <summary>
    /// Restarts a fade: shows the loading screen, switches the Canvas to screen-space overlay,
    /// clears elapsed time and the once-only flag, rebuilds the clear colors and sets each image to
    /// the starting color.
    /// </summary>
    protected void StartScreenFadeGui(bool fade)
    {
        if(m_LoadingScreen != null)
            m_LoadingScreen.SetActive(true);

		Canvas lCanvas = GetComponent<Canvas>();
		if(lCanvas != null)
			lCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

		m_InitEvent = false;
		m_FadeToPos = 0.0f;
        
        if (null != m_FadeClearColorList && null != m_FadeColorList)
        {
            // Copies only up to the shorter of the two arrays.
            for (int i = 0; i < m_FadeClearColorList.Length; ++i)
            {
                if (i < m_FadeColorList.Length)
                {
                    m_FadeClearColorList[i] = m_FadeColorList[i];
                    m_FadeClearColorList[i].a = 0.0f;
                }
            }
        }

		if(fade)
        {
            m_FadeType = NFadeType.NFadeType_In;
        }
        else
        {
            m_FadeType = NFadeType.NFadeType_Out;
        }


		if(null != m_FadeImageList )
		{
    		for(int n = 0; n < m_FadeImageList.Length; ++n )
    		{
    			if(null == m_FadeImageList[n] )
    				continue;
    			m_FadeImageList[n].enabled = true;
    			// Fade-in starts opaque from m_FadeColorList, and fade-out starts transparent from
    			// the clear list.
    			if(m_FadeType == NFadeType.NFadeType_In)
    			{
    				if(null != m_FadeColorList && n < m_FadeColorList.Length )
    					m_FadeImageList[n].color = m_FadeColorList[n];
    			}
    			else
    			{
    				if(null != m_FadeClearColorList && n < m_FadeClearColorList.Length )
    					m_FadeImageList[n].color = m_FadeClearColorList[n];
    			}
    		}
		}
    }

	void Awake()
    {

		// A newer instance takes over; the old instance's GameObject is destroyed.
		if(sm_Instance != null )
        {
            Destroy(sm_Instance.gameObject);
            sm_Instance = null;
        }
		sm_Instance = this;

    	// The clear list exists only when colors are set; while it is null the update methods
    	// change no image colors.
    	if(m_FadeColorList != null && m_FadeColorList.Length > 0)
    		m_FadeClearColorList = new Color[m_FadeColorList.Length];
    	
        // The overlay survives the scene load that a fade-out triggers.
        DontDestroyOnLoad(this.gameObject);

    }

    // Use this for initialization
    void Start () 
	{
        if(m_FadeImageList != null)
        {
            for (int i = 0; i < m_FadeImageList.Length; i++)
            {
                if(m_FadeImageList[i] != null)
                    m_FadeImageList[i].gameObject.SetActive(true);
            }
        }
        if(m_LoadingScreen != null)
            m_LoadingScreen.SetActive(false);
    }

	void OnDestroy()
	{
		if(null != m_ScrrenBlock )
		{
			Destroy(m_ScrrenBlock);
			m_ScrrenBlock = null;
		}

		// Only clears the static when it still points here, so an older instance destroyed by a
		// newer one's Awake does not erase the new reference.
		if(sm_Instance == this)
			sm_Instance = null;
	}

    // Update is called once per frame
    void Update () 
	{
    	switch(m_FadeType)
    	{
    	case NFadeType.NFadeType_In:
    		UpdateFadeIn();
    		break;
    	case NFadeType.NFadeType_Out:
    		UpdateFadeOut();
    		break;
    	}
	}
	
	void LateUpdate()
	{
		// While fading, keeps the object 1 unit beyond the main camera's near clip plane, facing
		// the camera.
		if( null != Camera.main && NFadeType.NFadeType_None != m_FadeType )
		{
			transform.position = Camera.main.transform.position + 
							Camera.main.transform.forward * (Camera.main.nearClipPlane + 1f );
			transform.LookAt(Camera.main.transform);
		}
	}

    #region public virtual mothod

	// FadeIn 시 알파값 체크 하여 알파값 설정.
	void UpdateFadeIn()
	{
		
		// Progress is elapsed time / m_FadeSeconds, clamped to 0..1. With 0.3 s, after 0.15 s it
		// is 0.5, a half-faded color; a duration of 0 or less jumps to 1.
		float fSplitTime;
		if(m_FadeSeconds > 0.0f)
			fSplitTime = Mathf.Clamp(m_FadeToPos / m_FadeSeconds, 0.0f, 1.0f);
		else
			fSplitTime = 1.0f;
			
		if(null != m_FadeImageList && null != m_FadeColorList && null != m_FadeClearColorList)
		{
			// Both color lists are indexed by image index, so each needs at least as many entries
			// as m_FadeImageList.
			for( int n = 0; n < m_FadeImageList.Length; ++n )
			{
				if(null != m_FadeImageList[n])
					m_FadeImageList[n].color = Color.Lerp(m_FadeColorList[n], m_FadeClearColorList[n], fSplitTime);
			}
		}
		
		if(fSplitTime >= 1.0f )
			OnNotify_EndOfAlpha();
		
		
		// Time is added after the color is set, so the first frame shows progress 0; unscaled time
		// keeps the fade moving when Time.timeScale is 0.
		m_FadeToPos += Time.unscaledDeltaTime;
	
	}
	
	// FadeOut 시 알파값 체크 하여 알파값 설정.
	void UpdateFadeOut()
	{
		float fSplitTime;
		
		if(m_FadeSeconds > 0.0f)
			fSplitTime = Mathf.Clamp(m_FadeToPos / m_FadeSeconds, 0.0f, 1.0f);
		else
			fSplitTime = 1.0f;
			
		if(null != m_FadeImageList && null != m_FadeColorList && null != m_FadeClearColorList)
		{
			for( int n = 0; n < m_FadeImageList.Length; ++n )
			{
				if(null != m_FadeImageList[n])
					m_FadeImageList[n].color = Color.Lerp(m_FadeClearColorList[n], m_FadeColorList[n], fSplitTime);
			}
		}
		
		// A finished fade-out stays in this state and calls this every frame; m_InitEvent limits
		// the scene change to the first call.
		if(fSplitTime >= 1.0f )
			OnNotify_EndOfAlpha();
		
		
		m_FadeToPos += Time.unscaledDeltaTime;

	}
    #endregion
	
	/// <summary>
	/// Fade-in marks the object for destruction. Fade-out loads the cut scene path when a cut-scene
	/// manager exists and otherwise changes to the session's target stage, but does neither when
	/// USE_ASYNC_SCENE_LOAD is true.
	/// </summary>
	public void OnNotify_EndOfAlpha()
	{
		bool Euquals = false;
		
		if(m_InitEvent == false)
		{
			switch(m_FadeType)
	    	{
	    	case NFadeType.NFadeType_In:
				Euquals = true;
	    		break;
	    	case NFadeType.NFadeType_Out:
                if(NConstantsCS.USE_ASYNC_SCENE_LOAD == false )
                {
                    if (NCutSceneLoadingManager.sm_Instance != null)
                    {
						AssetLoader.LoadLevel(NCutSceneLoadingManager.sm_Instance.m_CutScenePath, false, false);
                    }
                    else
                    {
                        NManagerBase.ChangeStage(NSession.sm_Session.ToSceneStage);
                    }
                }
	    		break;
			}
			m_InitEvent = true;
		}

        // Runs on every call, not only the first.
        if (m_LoadingScreen != null)
            m_LoadingScreen.SetActive(false);
	
		if(Euquals)
			Destroy(gameObject);
	}

	/// <summary>
	/// True once elapsed time reaches the duration, e.g. 0.3 s of 0.3 s gives 1.0; a duration of 0
	/// or less is always done.
	/// </summary>
	public bool IsDone()
	{
		if(m_FadeSeconds <= 0.0f )
			return true;
		float pos = m_FadeToPos / m_FadeSeconds;
		if(pos >= 1.0f )
			return true;
		return false;
	}

}
