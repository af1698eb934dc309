/*
 * Shows the current wave's goal text in a frame that slides and fades in or out. Awake publishes
 * the instance through sm_Instance, and OnDestroy clears it. Setting EnableWavePurpose restarts
 * the alpha and position tweens through SetPresent; while it is enabled, Update rewrites the text
 * each frame from the stage's wave list and NEnemyManager. OnNotify_EndOfPresent deactivates the
 * frame when the goal is disabled and destroys the object once DestroyAfterPresent has flagged it.
 */
using System;
using UnityEngine;

public class NWavePurposeGui : MonoBehaviour
{
	public static NWavePurposeGui sm_Instance = null;

	public GameObject m_WavePurposeFrame;
	public UILabel m_TxPurpose;

	public Vector3 m_FromPos;
	public Vector3 m_ToPos;

	public TweenAlpha m_PresentAlpha;
	public TweenPosition m_PresentPos;

	protected bool m_EnableWavePurpose = false;
	protected bool m_WillDestroy = false;

	public bool EnableWavePurpose
	{
		get { return m_EnableWavePurpose; }
		set
		{
			// Only a real change restarts the tweens, so setting the same value again does not
			// replay the animation.
			if (m_EnableWavePurpose != value)
			{
				m_EnableWavePurpose = value;

				SetPresent(m_EnableWavePurpose);
			}
		}
	}

	void Awake()
	{
		sm_Instance = this;
	}

	void Start()
	{

	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	void Update()
	{
		if (m_EnableWavePurpose)
			UpdateWavePurpose();
	}

	void SetPresent(bool showWavePurpose)
	{
		NStageData tryStage = null;
		if (NStageInstance.sm_Instance.TryGameData.TryStageData != null)
			tryStage = NStageInstance.sm_Instance.TryGameData.TryStageData;

		// With no stage or no waves there is nothing to show, so the frame is hidden without
		// animating.
		if (tryStage == null || tryStage.m_SpawnWaveTroopList.Count == 0)
		{
			m_WavePurposeFrame.SetActive(false);
			return;
		}

		// The frame is also hidden while the boss vital gauge is up.
		if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.IsBossVitalGauge())
		{
			m_WavePurposeFrame.SetActive(false);
			return;
		}

		if (m_WavePurposeFrame != null)
			m_WavePurposeFrame.SetActive(true);

		Vector3 toPos = Vector3.zero;
		Vector3 fromPos = Vector3.zero;
		float toAlpha = 0.0f;
		float fromAlpha = 0.0f;

		// Showing fades from 0 to 1 and moves from m_FromPos to m_ToPos; hiding runs the same path
		// backwards.
		if (showWavePurpose)
		{
			fromAlpha = 0.0f;
			toAlpha = 1.0f;
			toPos = m_ToPos;
			fromPos = m_FromPos;
		}
		else
		{
			fromAlpha = 1.0f;
			toAlpha = 0.0f;
			toPos = m_FromPos;
			fromPos = m_ToPos;
		}

		if (m_PresentAlpha != null)
		{
			m_PresentAlpha.from = fromAlpha;
			m_PresentAlpha.to = toAlpha;
			// Resetting tweenFactor restarts from `from`, even if a previous tween was midway.
			m_PresentAlpha.tweenFactor = 0.0f;
			m_PresentAlpha.enabled = true;
		}

		if (m_PresentPos != null)
		{
			m_PresentPos.from = fromPos;
			m_PresentPos.to = toPos;
			m_PresentPos.tweenFactor = 0.0f;
			m_PresentPos.enabled = true;
		}
	}

	public void OnNotify_EndOfPresent()
	{
		if (!m_EnableWavePurpose && m_WavePurposeFrame != null)
			m_WavePurposeFrame.SetActive(false);

		// Only the end of a present that follows DestroyAfterPresent removes the object.
		if (m_WillDestroy)
			Destroy(gameObject);
	}

	public void UpdateWavePurpose()
	{
		// Stops once the frame is hidden or destruction is pending.
		if (m_WavePurposeFrame == null || !m_WavePurposeFrame.activeSelf || m_WillDestroy)
			return;

		if (m_TxPurpose == null)
			return;

		NStageData tryStage = null;
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
			tryStage = NStageInstance.sm_Instance.TryGameData.TryStageData;

		if (tryStage == null || tryStage.m_SpawnWaveTroopList.Count == 0)
		{
			m_WavePurposeFrame.SetActive(false);
			return;
		}

		// Get Wave state data
		int waveIndex = -1;
		int purposeValue = 0;
		if (NEnemyManager.sm_Instance != null)
		{
			// Wave Index
			waveIndex = NEnemyManager.sm_Instance.m_WaveIndex;

			// 목적 잔여 수치
			purposeValue = NEnemyManager.sm_Instance.m_PurposeValue;
		}

		// DeathTemple always reads its goal from the first wave.
		if (tryStage != null && tryStage.m_GameMode == NGameMode.DeathTemple)
			waveIndex = 0;

		if (waveIndex >= 0 && waveIndex < tryStage.m_SpawnWaveTroopList.Count && tryStage.m_SpawnWaveTroopList[waveIndex] != null)
		{
			// 목적 목표 수치
			int initPurposeValue = tryStage.m_SpawnWaveTroopList[waveIndex].m_PurposeValue;
			switch (tryStage.m_SpawnWaveTroopList[waveIndex].m_WavePurpose)
			{
				case NWavePurpose.Eliminate:
				{
					// The text is set, but the frame is hidden for this goal.
					m_TxPurpose.text = NUtil.Localize("Message_InGame_WavePurpose_0001");
					m_WavePurposeFrame.SetActive(false);
					break;
				}
				case NWavePurpose.Protect:
				{
					// Here purposeValue is a card-group id used to find the player to protect;
					// without that player, the generic goal text is shown.
					NPlayer player = NDeckManager.sm_Instance.FindPlayerByCardGroup(purposeValue);
					if (player != null && player.CardInst != null)
						m_TxPurpose.text = string.Format(NUtil.Localize("Message_InGame_WavePurpose_0002"), player.CardInst.CardData.GetCardNameNS());
					else
						m_TxPurpose.text = NUtil.Localize("Message_InGame_WavePurpose_0001");
					break;
				}
				case NWavePurpose.SurvivalTime:
				case NWavePurpose.SurvivalTimeWave10s:
				case NWavePurpose.SurvivalTimeWave5s:
				{
					m_TxPurpose.text = string.Format(NUtil.Localize("Message_InGame_WavePurpose_0003"), purposeValue);
					break;
				}
				case NWavePurpose.SurvivalWave:
				{
					// Shows the current wave number out of the target: a target of 5 with 3
					// remaining gives 3 of 5.
					m_TxPurpose.text = string.Format(NUtil.Localize("Message_InGame_WavePurpose_0004"), initPurposeValue - purposeValue + 1, initPurposeValue);
					break;
				}
				case NWavePurpose.SurvivalWave10s:
				{
					m_TxPurpose.text = string.Format(NUtil.Localize("Message_InGame_WavePurpose_0005"), initPurposeValue - purposeValue + 1, initPurposeValue);
					break;
				}
				case NWavePurpose.SurvivalWave5s:
				{
					m_TxPurpose.text = string.Format(NUtil.Localize("Message_InGame_WavePurpose_0006"), initPurposeValue - purposeValue + 1, initPurposeValue);
					break;
				}
			}
		}
	}

	public void DestroyAfterPresent()
	{
		m_WillDestroy = true;
		// Plays the hide animation; OnNotify_EndOfPresent then destroys the object.
		SetPresent(false);
	}
}
