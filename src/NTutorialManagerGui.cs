/*
 * Runs one tutorial at a time as a dialog. The static PlayTutorial closes conflicting dialogs,
 * ignores or stops a tutorial already running, creates the manager through the dialog stack when
 * there is no instance, and hands off to PlayTuto. PlayTuto loads the NTutoData, resets the time
 * scale and calls SetTutoStep, which instantiates that step's prefab under m_FrameObj. An index
 * past the last step leads to TryFinishTutorial, which either finishes directly or lets a
 * ForceRemain step close itself; FinishTutorial restores the time scale and destroys the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLoad;
using UnityEngine;

public class NTutorialManagerGui : MonoBehaviour
{
	public static NTutorialManagerGui sm_Instance;
	// Tutorial indexes as the server numbers them; below TUTORIAL_STEP_MIN_PROTOCOL are the guided steps.
	public static class E_TUTORIAL_INDEX { public const int TUTORIAL_INDEX_NONE = 0, TUTORIAL_INDEX_MOVE_SCROLL = 1, TUTORIAL_INDEX_LONG_DRAG = 10, TUTORIAL_INDEX_ADV_LEVELOFDIFFICULTY = 15,
		TUTORIAL_INDEX_DIRECT_MOVE = 20, TUTORIAL_INDEX_DIRECT_MOVE2 = 25, TUTORIAL_INDEX_INVASION = 35, TUTORIAL_INDEX_ITEM_COMBINE = 37, TUTORIAL_INDEX_GET_ITEM = 40, TUTORIAL_INDEX_COLLECTION = 45,
		TUTORIAL_INDEX_INFINITE_TOWER = 50, TUTORIAL_INDEX_PVP = 55, TUTORIAL_INDEX_DAILY = 60, TUTORIAL_INDEX_RAID = 65, TUTORIAL_INDEX_ADVENTURE_ROAD = 70, TUTORIAL_INDEX_CONVADE = 75,
		TUTORIAL_INDEX_SKILL_ENHANCE = 80, TUTORIAL_STEP_MIN_PROTOCOL = 9000; }

	public string m_TutoGameKey;
	public float m_TutoTalkUpdateTime;
	public float m_TutoTalkPageWaitTime;
	
	public AudioClip[] m_TutoTalkSoundList;
	
	public GameObject m_FrameObj;
	/// <summary>
	/// When above zero, Start plays this tutorial index once the data has loaded; PlayTutorialCo
	/// and PlayTutorial set it back to 0.
	/// </summary>
	public int m_AutoStartUpTuto;

	public TweenAlpha m_BgAlpha;
	// 튜토리얼 스킵 기능은 Gui위에만 표시 할수 있다
	public GameObject m_BtnTutoSkip; 
		
	private int m_TutoStepIndex;
	/// <summary>
	/// Unscaled seconds since the last PlayTutorial, reported by GetTutoPlayTime.
	/// </summary>
	public float m_fTutoPlayTime { get; set; }

	private NTutoData m_TutoData;
	private NTutoStepGui m_TutoStepGui;

	private NTutoRewardDlg m_TutoRewardDlg;

	[HideInInspector] public bool m_PreAutoSkill;
	[HideInInspector] public bool m_PreAcceleration;

	public int TutoStepIndex {
		get {
			return this.m_TutoStepIndex;
		}
	}

	public NTutoData TutoData {
		get {
			return this.m_TutoData;
		}
	}

	/// <summary>
	/// Returns 0, which equals TUTORIAL_INDEX_NONE, when no tutorial data is loaded.
	/// </summary>
	public int TutoIndex {
		get {
			if (this.m_TutoData != null) {
				return this.m_TutoData.m_TutoIndex;
			}

			return 0;
		}
	}

	public NTutoStepGui TutoStepGui {
		get {
			return this.m_TutoStepGui;
		}
	}
		
	void Awake()
	{
		NTutorialManagerGui.sm_Instance = this;		
	}

	// Use this for initialization
	void Start()
	{
		if(m_AutoStartUpTuto > 0)
		{
			StartCoroutine(PlayTutorialCo(m_AutoStartUpTuto, 0));
		}

		// Closes the chat window whenever a manager starts.
		if (NChatWindowGui.sm_Instance != null) {
			NChatWindowGui.sm_Instance.OnClick_Close();
		}
	}
	
	void OnDestroy()
	{
		// Clears the static only if it still points here, so a newer manager is not unset.
		if (NTutorialManagerGui.sm_Instance == this)
			NTutorialManagerGui.sm_Instance = null;
	}

	void Update()
	{
		// Unscaled, so pausing or a changed time scale does not affect the play time.
		m_fTutoPlayTime += Time.unscaledDeltaTime;

	}

	public bool IsTutoPlaying()
	{
		bool bIsPlay = false;
		// Playing means tutorial data is loaded; only DestroySelf clears it, so this stays true
		// after StopTuto.
		if(this.m_TutoData != null)
		{
			bIsPlay = true;
		}

		return bIsPlay;
	}

	public void OnClick_PreTutoElement()
	{
		if(this.m_TutoStepGui != null)
		{
			this.m_TutoStepGui.OnClick_PreTutoElement();
		}
		return ;
	}

	public void OnClick_NextTutoElement()
	{
		if(this.m_TutoStepGui != null)
		{
			this.m_TutoStepGui.OnClick_NextTutoElement();
		}
		return ;
	}

	public bool IsBattleHolding() {
		if (this.m_TutoStepGui != null) {
			return this.m_TutoStepGui.IsBattleHolding();
		}

		return false;
	}

	public static IEnumerator  PlayTutorialCo(int tutoIdx, int step)
	{
		// Waits for one frame end, then polls once per frame until NDataManager reports its load
		// complete; with no data manager the loop keeps polling.
		yield return new WaitForEndOfFrame();
		
		while (true)
		{
			if ( NDataManager.sm_Instance != null &&
			     NDataManager.sm_Instance.LoadComplete )
			{
				if (sm_Instance)
				{
					// Cleared before playing; PlayTutorial clears it again on whichever manager it
					// uses.
					sm_Instance.m_AutoStartUpTuto = 0;
				}
				PlayTutorial (tutoIdx, step);
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		yield return null;
	}

	public void StopTuto()
	{
		// Removes only the step gui; the tutorial data and step index remain.
		if(m_TutoStepGui != null)
		{
			this.m_TutoStepGui.DestroySelf();
			this.m_TutoStepGui = null;
		}
	}

	public static string GetTutorialPath(int tutoIdx, int startStep = 0)
	{
		// Requires NDataManager.sm_Instance. Here startStep is a zero-based list index; unknown
		// tutorials, a null step list, an out-of-range index or a null step all give an empty
		// string.
		NTutoData _tutoData = NDataManager.sm_Instance.FindTutoData(tutoIdx);
		if(_tutoData != null)
		{
			if(_tutoData.m_TutoStepList != null)
			{
				if(startStep < _tutoData.m_TutoStepList.Count && _tutoData.m_TutoStepList[startStep] != null)
				{
					return _tutoData.m_TutoStepList[startStep].m_GuiPath;
				}
			}
		}

		return string.Empty;
	}

	public static void PlayTutorial(int tutoIdx, int startStep = 0)
	{
		// 튜토리얼 시작시 무조건 옵션창을 닫는다
		// 튜토리얼 하다가 끝난 뒤에 다시 튜토리얼 시작하는 경우가 있으므로,
		// StopTuto 이후에 옵션창 닫기를 처리하도록 한다.
		if (NGameOptionGui.sm_Instance != null) {
			NGameOptionGui.sm_Instance.OnClick_Close();
		}
		
		// 튜토리얼 도중에 출정준비 속도설정하게 되면
		// 중첩TimeScale 버그가 발생하므로 닫아준다
		if (NGamePauseDlg.sm_Instance != null) {
			NGamePauseDlg.sm_Instance.OnClick_Close ();
		}
		
		// 영웅의 학교 강화 다이얼로그에서 튜토리얼을 진행하는 버그
		if (NAdventureSchoolDlgGui.sm_Instance != null) {
			NAdventureSchoolDlgGui.sm_Instance.OnClick_Close ();
		}
		
		if(sm_Instance != null)
		{
			if(sm_Instance.IsTutoPlaying())
			{
				// Requesting the same tutorial at the same step is ignored; startStep is converted
				// as in PlayTuto, so 0 and 1 both match index 0.
				if(sm_Instance.TutoIndex == tutoIdx && sm_Instance.TutoStepIndex == Math.Max(startStep - 1, 0))
					return ;
				
				sm_Instance.StopTuto();
			}
		}
		
		// Without the base manager nothing plays, even when an instance already exists.
		if(NManagerBase.sm_BaseInstance==null) 
			return;
		
		NTutorialManagerGui _tutoManagerGui = sm_Instance;
		if(_tutoManagerGui == null)
		{
			// 리소스가 없을 경우에도 Dialog Stack에는 추가된다.
			string sGuiPath = "bundle/gui/tutorial/NTutorialManagerGui.prefab";

			GameObject tutoManagerGuiObj = NManagerBase.sm_BaseInstance.PushDialog(sGuiPath, CachingType.Mortality_LoadStep);
			if(tutoManagerGuiObj == null)
			{
				return ;
			}
			_tutoManagerGui = tutoManagerGuiObj.GetComponent<NTutorialManagerGui>();
		}
		
		if(_tutoManagerGui != null)
		{
			// The play time restarts at 0 for every tutorial started here.
			_tutoManagerGui.m_AutoStartUpTuto = 0;
			_tutoManagerGui.m_fTutoPlayTime = 0f;
			_tutoManagerGui.PlayTuto(tutoIdx, startStep);
		}
	}

	private void PlayTuto(int tutoIdx, int startStep = 0)
	{
		NTutoData _tutoData = NDataManager.sm_Instance.FindTutoData(tutoIdx);
		if(_tutoData == null)
		{
			return ;
		}
		
		if(m_TutoStepGui != null)
		{
			this.m_TutoStepGui.DestroySelf();
			this.m_TutoStepGui = null;
		}
		
		// Forces the default acceleration for the tutorial; FinishTutorial sets it again when the
		// tutorial ends.
		NSession.TimeScale = NConstantsCS.GameSetting.DefAcceleration;
		if(NCineConfig.sm_Instance != null){
			NCineConfig.sm_Instance.ClearExplosion();
		}
		
		if(m_BtnTutoSkip != null)
		{
			// Skip is shown from index 15 (TUTORIAL_INDEX_ADV_LEVELOFDIFFICULTY) up to, but not
			// including, GetForceTutorial's value; e.g. with 40 it shows for 15 to 37 but not for
			// 10 or 40.
			this.m_BtnTutoSkip.SetActive(tutoIdx >= 15 && tutoIdx < NUserInstance.sm_Instance.GetForceTutorial());
		}
			
		m_TutoData = _tutoData;
		
		// startStep is one-based, so 1 maps to step index 0. A startStep of 0 also starts at
		// step index 0.
		m_TutoStepIndex = Math.Max(startStep - 1, 0);
		// Only a run that starts at step index 0 starts the session's Process_TutorialStart
		// coroutine.
		if(m_TutoStepIndex == 0)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialStart(tutoIdx));	// 튜토리얼 시작 알림을 보낸다.
		}
		
		SetTutoStep(m_TutoStepIndex);
	}

	void SetTutoStep(int tutoStepIndex)
	{
		// Data without steps leaves the manager as it is instead of finishing.
		if(m_TutoData == null || m_TutoData.m_TutoStepList == null || m_TutoData.m_TutoStepList.Count == 0)
		{
			return ;
		}

		// An index past the list, a negative index or a null step ends the tutorial through
		// TryFinishTutorial.
		if(tutoStepIndex < 0 || tutoStepIndex >= m_TutoData.m_TutoStepList.Count || m_TutoData.m_TutoStepList[tutoStepIndex] == null)
		{
			TryFinishTutorial();
			
			return ;
		}
		
		// The index is stored only after the checks, so a rejected index leaves the previous
		// value.
		m_TutoStepIndex = tutoStepIndex;
		
		string guiPath = m_TutoData.m_TutoStepList[tutoStepIndex].m_GuiPath;
		
		GameObject respGuiResource = AssetLoader.LoadAsset<GameObject>(guiPath, true, CachingType.Mortality_LoadStep);
		// A missing prefab only logs; coming from PlayTuto, m_TutoStepGui is null at this point
		// while the tutorial still counts as playing.
		if(respGuiResource == null)
		{
			Debug.LogError("SetTutoStep::Gui res cant find " + guiPath);
			return ;
		}
		
		GameObject respGuiObj = NGuiBase.AddChild(m_FrameObj, respGuiResource);
		if(respGuiObj == null)
		{
			return ;
		}
		
		m_TutoStepGui = respGuiObj.GetComponent<NTutoStepGui>();
		if( m_TutoStepGui != null )
		{
			if(m_TutoStepGui.m_TutoElementList != null)
			{
				// Hides every element before SetTutoElement(0) is called.
				for(int i = 0; i < m_TutoStepGui.m_TutoElementList.Length; ++i)
				{
					if(m_TutoStepGui.m_TutoElementList[i] != null)
					{
						m_TutoStepGui.m_TutoElementList[i].gameObject.SetActive(false);
					}
				}
			}
			
			m_TutoStepGui.SetTutoElement(0);
		}
	}

	public void TryFinishTutorial()
	{
		// Once the reward dialog exists, further finish requests are ignored.
		if(m_TutoRewardDlg != null)
		{
			return ;
		}
		
		// Without a live step gui the tutorial is finished directly.
		if(m_TutoStepGui == null)
		{
			FinishTutorial(false);
			return ;
		}
		// Set before either path, so the step gui has the flag during CloseTutoStepGui or
		// OnFinishTutorial.
		m_TutoStepGui.TryFinishTutorial = true;
		
		// A ForceRemain step is closed here instead of finished, and the manager stays alive.
		if(this.m_TutoStepGui.m_ForceRemain == true)
		{
			m_TutoStepGui.CloseTutoStepGui();
		}
		else
		{	
			FinishTutorial(false);
		}
	}

	public void FinishTutorial(bool force=false)
	{
		if(m_TutoStepGui != null)
		{
			// Ends the element currently shown before OnFinishTutorial is called.
			m_TutoStepGui.SetEndTutoElement(m_TutoStepGui.TutoElementIndex);
			
			m_TutoStepGui.OnFinishTutorial();
		}
		
		// In a game, the acceleration from the game options is restored when available; otherwise
		// the default is used.
		if(NGameManager.sm_GameManager != null)
		{
			if(NGameOption.sm_Instance != null)
			{
				NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
			}
			else
			{
				NSession.TimeScale = NConstantsCS.GameSetting.DefAcceleration;
			}
		}
		else
		{
			NSession.TimeScale =NConstantsCS.GameSetting.DefAcceleration;
		}
		// Without a step gui the manager is destroyed. Passing force
		// destroys the manager even for a ForceRemain step.
		if(this.m_TutoStepGui == null || this.m_TutoStepGui.m_ForceRemain == false || force == true)
		{
			// A ForceRemain step without force keeps the manager alive, though the time scale has
			// already been restored.
			DestroySelf();
		}
	}

	public void DestroySelf()
	{
		// Clearing the data makes IsTutoPlaying false and TutoIndex 0 for the rest of this frame.
		m_TutoStepIndex = 0;
		m_TutoData = null;
		// A tutorial played later in this frame (the skip's ProcessTutorial) gets a new manager.
		sm_Instance = null;
		
		// Unity destroys the object at the end of the frame, and OnDestroy then finds sm_Instance
		// already null.
		Destroy(this.gameObject);
	}

	public void PushTutoSkipDlg()
	{
		string guiPath = "bundle/gui/tutorial/NPanelSkipTutorialDlg.prefab";

		GameObject respGuiResource = AssetLoader.LoadAsset<GameObject>(guiPath, true, CachingType.Mortality_LoadStep);
		if(respGuiResource == null)
		{
			Debug.LogError("PushDialog::Gui res cant find " + guiPath);
			return ;
		}
		
		// The skip dialog is not kept, so it does not block TryFinishTutorial the way
		// m_TutoRewardDlg does.
		GameObject respGuiObj = NGuiBase.AddChild(m_FrameObj, respGuiResource);
	}

	public void PushTutoRewardDlg()
	{
		// 저장을 하기 위해 메시지를 보내는 도중에 버튼에 다시 활속화 되므로 비활성화 해준다.
		if(m_BtnTutoSkip != null)
		{
			this.m_BtnTutoSkip.SetActive(false);
		}

		string guiPath = "bundle/gui/tutorial/NTutoRewardDlg.prefab";
		
		GameObject respGuiResource = AssetLoader.LoadAsset<GameObject>(guiPath, true, CachingType.Mortality_LoadStep);
		if(respGuiResource == null)
		{
			Debug.LogError("PushDialog::Gui res cant find " + guiPath);
			return ;
		}
		
		GameObject respGuiObj = NGuiBase.AddChild(m_FrameObj, respGuiResource);
		
		// Once this is set, TryFinishTutorial returns early; m_TutoStepGui must be non-null for
		// the next call.
		m_TutoRewardDlg = respGuiObj.GetComponent<NTutoRewardDlg>();
		m_TutoRewardDlg.SetTutoData(this.m_TutoData);
		
		m_TutoStepGui.CloseTutoStepGui();
	}
	
	public void OnNotify_OnSkill(NPlayer nPlayer, NSkillData skillData)
	{
		// NPlayer가 스킬을 사용하려할 때 Pause시킨다.
		if(this.m_TutoStepGui != null)
		{
			if(this.m_TutoStepGui.m_TutoElementList != null)
			{
				// The skill notice reaches only the current element.
				NTutoElementGui tutoElementGui = this.m_TutoStepGui.GetCurrentTutoElement();
				if(tutoElementGui != null)
				{
					tutoElementGui.OnNotify_OnSkill(nPlayer, skillData);
				}
			}
		}
	}
		
	public TimeSpan GetTutoPlayTime()
	{
		// Seconds to a TimeSpan, e.g. 90.5 gives 00:01:30.5.
		return TimeSpan.FromSeconds(this.m_fTutoPlayTime);
	}

	public void OnClick_SkipTutorial()
	{
		// Only opens the skip dialog; nothing is skipped here.
		PushTutoSkipDlg();
	}
}
