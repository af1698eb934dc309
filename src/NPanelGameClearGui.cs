/*
 * Shows the stage-clear panel: one second after Start it reveals up to grade stars, half a second
 * apart, where grade comes from the stage instance for the current mode and stage difficulty.
 * Closing enables each assigned auto-destruct component before the base close runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NPanelGameClearGui : NGuiBase
{
	public static NPanelGameClearGui sm_Instance	= null;

	public GameObject[]				m_StarList;
	public NcAutoDestruct[]			m_AutoDestructList;

	public NPanelGameClearGui()
	{
	}

	private void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		StartCoroutine(GameClearGradeView(1.0f));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	/// <summary>
	/// Wait time is 0, so the coroutine destroys the panel's object without delay.
	/// </summary>
	public void EndOfPresent()
	{
		float wait_time = 0.0f;

		StartCoroutine(EndOfPresentCo(wait_time));
	}

	IEnumerator EndOfPresentCo(float waitTime)
	{
		if(waitTime > 0.0f)
		{
			yield return new WaitForSeconds(waitTime);
		}

		Destroy(gameObject);

		yield return null;
	}

	IEnumerator GameClearGradeView(float waitTime)
	{
		if(waitTime > 0.0f)
			yield return new WaitForSeconds(waitTime);

		NGameMode current_mode = NGameMode.None;
		if(NGameManager.sm_GameManager != null)
		{
			current_mode = NGameManager.sm_GameManager.GetGameMode();
		}

		int grade = 0;
		NLevelOfDifficulty level_of_difficulty = NLevelOfDifficulty.Easy;
		if(NStageInstance.sm_Instance != null)
		{
			if(NStageInstance.sm_Instance.TryGameData != null &&
			   NStageInstance.sm_Instance.TryGameData.TryStageData != null)
			{
				level_of_difficulty = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty;
			}
			
			// Without a stage instance grade stays 0 and no star is shown; difficulty falls back
			// to Easy when stage data is missing.
			grade = NStageInstance.sm_Instance.CalculationGameClear(current_mode, level_of_difficulty);
		}

		float grade_wait_time = 0.5f;
		// A grade above the star count still waits 0.5 seconds per step but shows nothing extra.
		for(int i = 0; i < grade; ++i)
		{
			if(i < m_StarList.Length &&
			   m_StarList[i] != null)
			{
				m_StarList[i].SetActive(true);
			}

			yield return new WaitForSeconds(grade_wait_time);
		}

		yield return null;
	}

	public override void OnClick_Close()
	{
		foreach(NcAutoDestruct autoDestruct in m_AutoDestructList)
		{
			if(null != autoDestruct)
			{
				autoDestruct.enabled = true;
			}
		}
		base.OnClick_Close();
	}
}
