/*
 * Runs the loading screen. It shows a status line, a download percentage and up to two progress
 * displays that follow AssetLoader's current step, along with a random loading tip and the app
 * version. Start calls Init to hide the bars and percent labels, then launches
 * UpdateDownLoadAndLoad. That coroutine reads AssetLoader once, writes the widgets, waits for the
 * end of the frame and starts a fresh copy of itself. m_IsFill chooses whether the NFillSpring
 * widgets or the UIProgressBar widgets receive the values, and Get_AdPath with SetAd lets other
 * code choose and attach an advertisement object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSceneLoadingRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy before the base teardown.
    /// </summary>
    public static NSceneLoadingRootGui sm_Instance = null;
    
    public UIProgressBar m_LoadProgress;
    public UIProgressBar m_DownLoadProgress;
    public NFillSpring m_LoadFillSpring;
	public NFillSpring m_DownLoadFillSpring;
	
    public UILabel m_LoadText;
	public UILabel m_LoadValueText;
	public UILabel m_DownLoadValueText;
    public UILabel m_TxResourceVersion;
    public UILabel m_TxLoadingTip;
    public UILabel m_TxNotice;
    /// <summary>
    /// Candidate advertisement paths; Get_AdPath picks one of them at random.
    /// </summary>
    public string[] m_AdvPathList;
    /// <summary>
    /// True only until the first pass of UpdateDownLoadAndLoad, which is the only pass that writes
    /// a loading tip.
    /// </summary>
    private bool m_bFirstUpdate = true;
    public bool m_IsFill = true;
    /// <summary>
    /// These are exclusive upper bounds for the random tip index. With 10, the level 10 tip key
    /// ends in 1 to 9; with 27, the all-level key ends in 1 to 26.
    /// </summary>
    private int m_LoadingTip_Lv10_count = 10;
    private int m_LoadingTip_Lv15_count = 10;
	private int m_LoadingTip_LvAll_count = 27;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        Init();
        StartCoroutine(UpdateDownLoadAndLoad());
    }
    
    protected override void OnDestroy()
    {
        sm_Instance = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Resets the screen to text only: the status line and notice are visible, while both percent
    /// labels and all four bars stay hidden until the coroutine's first pass decides what to show.
    /// </summary>
    private void Init()
    {
        if(m_LoadText != null)
        {
            m_LoadText.text = string.Empty;
            m_LoadText.gameObject.SetActive(true);
        }
        // 좌하단 퍼센트 레이블
        if (m_LoadValueText != null)
        {
            m_LoadValueText.text = string.Empty;
            m_LoadValueText.gameObject.SetActive(false);
        }
        // 중앙 퍼센트 레이블
        if (m_DownLoadValueText != null)
        {
            m_DownLoadValueText.text = string.Empty;
            m_DownLoadValueText.gameObject.SetActive(false);
        }
        if(m_LoadProgress != null)
        {
            m_LoadProgress.gameObject.SetActive(false);
        }
		
        if(m_LoadFillSpring != null)
        {
            m_LoadFillSpring.gameObject.SetActive(false);
        }
        
        if (m_DownLoadProgress != null)
        {
            m_DownLoadProgress.gameObject.SetActive(false);
        }
		
        if(m_DownLoadFillSpring != null)
        {
            m_DownLoadFillSpring.gameObject.SetActive(false);
        }

        if (m_TxNotice != null)
        {
            m_TxNotice.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Returns a random entry, or an empty string when the list is null or empty. Random.Range with
    /// int bounds excludes the upper bound, so with three paths the index is 0, 1 or 2.
    /// </summary>
    public string Get_AdPath()
    {
        if (m_AdvPathList != null && m_AdvPathList.Length > 0)
        {
            int nRand = Random.Range(0, m_AdvPathList.Length);
            if (nRand < m_AdvPathList.Length)
            {
                return m_AdvPathList[nRand];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Parents the given ad object under this screen through NGuiBase.AddChild; a null object is
    /// ignored.
    /// </summary>
    public void SetAd(GameObject AdObject)
    {
        if(AdObject != null)
        {
            NGuiBase.AddChild(this.gameObject, AdObject, false);
        }
    }

    /// <summary>
    /// One polling pass. The switch turns the current load step into a status string and two
    /// flag-and-value pairs: top for the file download and bottom for the overall list. A step not
    /// listed hits yield break before the restart at the end, so polling stops and the widgets keep
    /// what they last showed.
    /// </summary>
    IEnumerator UpdateDownLoadAndLoad()
    {
		string log = string.Empty;
		
		bool bTopActive = false;
		float fTopValue = 0f;
		
		bool bBottomActive = false;
		float fBottomValue = 0f;
		
		switch (AssetLoader.CurrentStep)
		{
		case GameLoad.LoadAndDownloadStep.UDW:
			log = NUtil.Localize("Tag_LoadListUp");
            break;
        case GameLoad.LoadAndDownloadStep.RegistLoad:
            log = NUtil.Localize("Tag_LoadListUp");
            break;
        case GameLoad.LoadAndDownloadStep.AssetBundleManifest:
            log = NUtil.Localize("Tag_LoadPatchCheck");
            break;
        case GameLoad.LoadAndDownloadStep.AssetBundleInfo:
			log = NUtil.Localize("Tag_LoadPatchCheck");
			break;
		case GameLoad.LoadAndDownloadStep.AssetBundleDownload:
			// With nothing to download, both flags stay false and the log stays empty for this
			// pass.
			if(AssetLoader.Max > 0)
			{
				bTopActive = true;
				bBottomActive = true;
				fTopValue = AssetLoader.DownloadValue;
				fBottomValue = AssetLoader.DownloadAndLoadListValue;
				// The percent is truncated, not rounded, so 0.876 shows as 87.
				log = string.Format(NUtil.Localize("Format_BundleDownload"), (int)(AssetLoader.DownloadAndLoadListValue * 100));
				
				// When ShowLogBundlePath is set, the localized text is replaced by the URLs joined
				// back to back with no separator.
				if (AssetLoader.ShowLogBundlePath)
				{
                    string[] arrPath = AssetLoader.DownLoadAndLoadURLs;
					if (arrPath != null && arrPath.Length > 0)
					{
						log = string.Empty;
						foreach(string sPath in arrPath)
						{
                            log += string.Format("{0}", sPath);
                        }
                    }
				}
                
			}
			break;
		case GameLoad.LoadAndDownloadStep.AssetBundleCollect:
			bTopActive = false;
			bBottomActive = true;
			fBottomValue = AssetLoader.DownloadAndLoadListValue;
			
			log = string.Format(NUtil.Localize("Format_DataCollect"), (int)(AssetLoader.DownloadAndLoadListValue * 100));

            if (AssetLoader.ShowLogBundlePath)
            {
                string[] arrPath = AssetLoader.DownLoadAndLoadURLs;
                if (arrPath != null && arrPath.Length > 0)
                {
                    log = string.Empty;
                    foreach (string sPath in arrPath)
                    {
                        log += string.Format("{0}", sPath);
                    }
                }
            }
            break;
		case GameLoad.LoadAndDownloadStep.LoadCoroutines:
			bTopActive = false;
			bBottomActive = true;
			fBottomValue = AssetLoader.DownloadAndLoadListValue;
			
			log = string.Format(NUtil.Localize("Format_BundleLoad"), (int)(AssetLoader.DownloadAndLoadListValue * 100));
			break;
		case GameLoad.LoadAndDownloadStep.PreloadObject:
		case GameLoad.LoadAndDownloadStep.PreloadSkill:
			bTopActive = false;
			bBottomActive = true;
			fBottomValue = AssetLoader.DownloadAndLoadListValue;
			
			string strKind = AssetLoader.CurrentStep == GameLoad.LoadAndDownloadStep.PreloadObject ? NUtil.Localize("Tag_MakeLoadObject") : NUtil.Localize("Tag_LoadSkill");
			// When path logging is on, this shows the last preloaded object's name instead of the
			// localized kind and percent.
			log = AssetLoader.ShowLogBundlePath ? AssetLoader.LastPreloadObject : string.Format("{0}({1}%)", strKind, (int)(AssetLoader.DownloadAndLoadListValue * 100));
			break;
		default :
			yield break;
		}
		
		if(m_LoadText != null)
		{
			m_LoadText.text = log;
		}
		
		if(m_DownLoadValueText != null)
		{
			m_DownLoadValueText.gameObject.SetActive(bTopActive);
			if(bTopActive)
			{
				// The value is clamped because DownloadValue is multiplied directly; a value of
				// 1.2 would otherwise show as 120%.
				m_DownLoadValueText.text = string.Format("{0}%", Mathf.Clamp((int)(AssetLoader.DownloadValue * 100), 0, 100));
			}
		}
        // Only one display family is driven on each pass; the other keeps whatever Init left,
        // which is hidden.
        if (m_IsFill == true)
        {
            if (m_LoadFillSpring != null)
            {
                m_LoadFillSpring.gameObject.SetActive(bBottomActive);
                m_LoadFillSpring.SetFillAmount(fBottomValue);
            }

            if (m_DownLoadFillSpring != null)
            {
                m_DownLoadFillSpring.gameObject.SetActive(bTopActive);
                m_DownLoadFillSpring.SetFillAmount(fTopValue);
            }

        }
        else
        {
            if (m_LoadProgress != null)
            {
                m_LoadProgress.gameObject.SetActive(bBottomActive);
                m_LoadProgress.value = fBottomValue;
            }

            if (m_DownLoadProgress != null)
            {
                m_DownLoadProgress.gameObject.SetActive(bTopActive);
                m_DownLoadProgress.value = fTopValue;
            }
        }
        
        
        if (m_TxNotice != null)
        {
            m_TxNotice.gameObject.SetActive(!(bBottomActive || bBottomActive));
            m_TxNotice.text = log;
        }
        // Rewritten on every pass from Application.version.
        if (m_TxResourceVersion)
        {
            m_TxResourceVersion.text = string.Format("ver {0}", Application.version);
        }
        
        if(m_TxLoadingTip != null)
        {
            m_TxLoadingTip.gameObject.SetActive(!bTopActive);

            // The indices are drawn on every pass but used only on the first.
            int nLv10 = Random.Range(1, m_LoadingTip_Lv10_count);
            int nLv15 = Random.Range(1, m_LoadingTip_Lv15_count);

            int nLvAll = Random.Range(1, m_LoadingTip_LvAll_count);
            
            if (m_bFirstUpdate == true && NUserInstance.sm_Instance != null)
            {
                string sMessage = string.Empty;
                // At level 10 or below, a player gets a general tip with 4 in 9 odds (nRand of 2,
                // 4, 6 or 8 out of 1..9) and otherwise a level 10 tip. Levels 11 to 15 get the
                // same split with level 15 tips, and above 15 always get a general tip.
                if (NUserInstance.sm_Instance.UserLevel <= 10)
                {
                    int nRand = Random.Range(1, 10);
                    if (nRand % 2 == 0)
                    {
                        sMessage = NUtil.Localize(string.Format("Message_TipAll_{0}", nLvAll));
                    }
                    else
                    {
                        sMessage = NUtil.Localize(string.Format("Message_Tip10_{0}", nLv10));
                    }
                }
                else if (NUserInstance.sm_Instance.UserLevel > 10 && NUserInstance.sm_Instance.UserLevel <= 15)
                {
                    int nRand = Random.Range(1, 10);
                    if (nRand % 2 == 0)
                    {
                        sMessage = NUtil.Localize(string.Format("Message_TipAll_{0}", nLvAll));
                    }
                    else
                    {
                        sMessage = NUtil.Localize(string.Format("Message_Tip15_{0}", nLv15));
                    }
                }
                else
                {
                    sMessage = NUtil.Localize(string.Format("Message_TipAll_{0}", nLvAll));
                }
				
				
				
				// The tip is written once and then kept for the life of this screen.
				m_TxLoadingTip.text = string.Format("{0} {1}", "Tip!", sMessage);
            }
        }
        
        // The flag is cleared even when no tip was written, so if NUserInstance is missing on the
        // first pass, the tip label never gets new text.
        m_bFirstUpdate = false;
        
        yield return new WaitForEndOfFrame();
        
        // Each pass starts a new coroutine instead of looping. The chain continues one pass per
        // frame until a step reaches the default case or the object is destroyed.
        StartCoroutine(UpdateDownLoadAndLoad());
    }
}
