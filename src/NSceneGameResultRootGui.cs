/*
 * Drives the game result screen. At Start it shows or hides the lobby and repeat buttons from the
 * current stage data, mirrors the repeat option in m_SpRepeat, and starts coroutines for the
 * repeat countdown, the reward info and the star grade. The countdown calls GameRepeat when it
 * runs out, unless the repeat option is switched off first. The buttons hand lobby and next-stage
 * requests to NSceneGameResultManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSceneGameResultRootGui : NSceneRootGuiBase
{
	public static NSceneGameResultRootGui sm_Instance = null;

	public UIButton m_btnNext = null;
	public UIButton m_btnLobby = null;
	public UISprite m_SpRepeat = null;
	public GameObject m_BtnRepeat = null;
	public UILabel m_TxCount = null;
	public UIGrid m_StarGradeGrid = null;
	public GameObject m_StarGradeGuiPrefab = null;

	public NAddScrollViewItem m_ItemRewardViewItem = null;
	public NCardBattleRewardGui[] m_CardBattleRewardGuiList = null;
	public GameObject m_UserLevelUpObj = null;
	public NUINumberCounter m_AddUserExp = null;
	public NUINumberCounter m_AddGold = null;
	public NUINumberCounter m_TexGold = null;
	public NUINumberCounter m_ResultGold = null;
	public UISlider m_UserExpSlider = null;

	public float m_AutoNextTime = 5.0f;
	
	public NSceneGameResultRootGui()
	{

	}

	protected override void Awake ()
	{
		base.Awake ();
		NSceneGameResultRootGui.sm_Instance = this;

	}

	protected virtual void OnDestroy()
	{
		base.OnDestroy ();
		NSceneGameResultRootGui.sm_Instance = null;
	}

	protected override void Start ()
	{
		base.Start ();

		NStageData stagedata = null;
		if (null != NStageInstance.sm_Instance) {
			stagedata = NStageInstance.sm_Instance.TryGameData.TryStageData;
		}
		
		if (null != stagedata) {
			if (null != m_btnLobby) 		
			{
				// Stages with a wave-clear cut scene hide the lobby button.
				if( null != stagedata.m_WaveClearCutScene )
				{
					m_btnLobby.gameObject.SetActive(false);
				}
				else
				{
					m_btnLobby.gameObject.SetActive(true);
				}
			}
		}

		if (null != NStageInstance.sm_Instance && null != NStageInstance.sm_Instance.TryGameData) {
			// Infinity mode hides the repeat button.
			if( NGameMode.Infinity == NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode )
			{
				if( null != m_BtnRepeat )
				{
					m_BtnRepeat.SetActive(false);
				}
			}
		}

		UpdateRepeatToggle();
		base.StartCoroutine(this.RepeatCountCo());
		base.StartCoroutine(this.UpdateUserRewardInfoCo(2.0f));
		// Shows three stars, starting one second after Start.
		base.StartCoroutine(this.UpdateGameClearGreadeCo(1.0f, 3));
		UpdateRewardCardInfo();
		ApplyGameResult();
	}

	public void OnClick_Repeat()
	{
		// With auto repeat off, repeating asks for confirmation first; with it on, the game
		// repeats at once.
		if (NGameOption.sm_Instance.GameRepeat == false) {
			NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_InGame_Repeat"), new NEventDelegate (this, "GameRepeat"), null);
		} else {
			this.GameRepeat ();
		}
	}

	public void OnSetRepeat()
	{
		if (NGameOption.sm_Instance != null) {
			// Flips the option. The m_SpRepeat sprite is refreshed only by UpdateRepeatToggle.
			NGameOption.sm_Instance.GameRepeat = (NGameOption.sm_Instance.GameRepeat == false);
		}
	}

	private void UpdateRepeatToggle()
	{
		bool isRepeat = false;
		if ( NGameOption.sm_Instance != null ) {
			isRepeat = NGameOption.sm_Instance.GameRepeat;
		}
		if (m_SpRepeat) {
			m_SpRepeat.gameObject.SetActive (isRepeat);
		}
	}
		
	private void ApplyGameResult()
	{}

	private void UpdateRewardCardInfo()
	{}

	private IEnumerator RepeatCountCo()
	{
		if (null != m_TxCount)
		{
			m_TxCount.text = string.Empty;
		}
		if (null == NSession.sm_Session)
		{
			yield break;
		}

		if (NGameOption.sm_Instance.GameRepeat == false) {
			yield break;
		}

		// Shows whole seconds counting down. With m_AutoNextTime 5 it shows 5, 4, 3, 2, 1; with
		// 2.5 it shows 2, 1, 0, and then calls GameRepeat.
		float fTime = m_AutoNextTime;
		while (fTime > 0)
		{
			int nTime = (int)fTime;
			if (null != m_TxCount)
			{
				m_TxCount.text = nTime.ToString();
			}
			fTime -= 1;
			yield return new WaitForSeconds(1.0f);

			// Checked after each wait, so turning repeat off stops the countdown within about a
			// second.
			if (NGameOption.sm_Instance.GameRepeat == false) {
				yield break;
			}
		}
		GameRepeat();
	}

	private IEnumerator UpdateUserRewardInfoCo(float waitTime)
	{
		if (null != m_UserLevelUpObj)
		{
			m_UserLevelUpObj.SetActive(false);
		}

		if (null != m_UserExpSlider)
		{
			m_UserExpSlider.value = 0;
		}

		if (waitTime > 0.0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
	}

	private IEnumerator UpdateGameClearGreadeCo(float waitTime, int grade)
	{
		if (null == m_StarGradeGrid)
		{
			yield break;
		}

		if (null == m_StarGradeGuiPrefab)
		{
			yield break;
		}

		if (waitTime > 0.0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		// One star appears every half second after the first wait. With waitTime 1 and grade 3,
		// the stars appear at 1.0, 1.5 and 2.0 seconds.
		float gradeWaitTime = 0.5f;
		for (int i = 0; i < grade; ++i)
		{
			AddChild(m_StarGradeGrid.gameObject, m_StarGradeGuiPrefab, false);
			m_StarGradeGrid.Reposition();
			yield return new WaitForSeconds(gradeWaitTime);
		}
	}

	public void OnClick_ChangeToLobby()
	{
		if (null != NSceneGameResultManager.sm_Instance) {
			NSceneGameResultManager.sm_Instance.ChangeToLobby();
		}
	}

	public void OnClick_NextStage()
	{
		if (null != NSceneGameResultManager.sm_Instance) {
			// The next-stage button returns to the stage popped from the session through
			// ChangePreStage.
			NSceneGameResultManager.sm_Instance.ChangePreStage();
		}

	}

	public void GameRepeat()
	{}
}
