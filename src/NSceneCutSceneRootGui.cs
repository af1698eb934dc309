using UnityEngine;

/// <summary>
/// Root GUI while a cut scene plays: sets the pace of the talk text, shows the skip button once
/// the talk has been left alone for a while, and ends the cut scene, or for a player without a
/// nickname skips straight to registration, after asking.
/// </summary>
public class NSceneCutSceneRootGui : NSceneRootGuiBase
{
	public static NSceneCutSceneRootGui sm_Instance = null;

	// Seconds between two words of the talk text.
	public float m_TalkUpdateTime = 0.2f;

	public GameObject m_SkipButton = null;
	public float m_SkipShowTime = 3f;

	protected float m_SkipTime = 0f;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	void Update()
	{
		m_SkipTime += Time.deltaTime;
		if (m_SkipButton != null && m_SkipButton.activeSelf != (m_SkipTime >= m_SkipShowTime))
			m_SkipButton.SetActive(m_SkipTime >= m_SkipShowTime);
	}

	// The talk was clicked: the skip button waits again.
	public void ResetSkipTime()
	{
		m_SkipTime = 0f;
	}

	public void OnClick_EndCut()
	{
		NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_CutScene_Skip"), new NEventDelegate(this, "EndCut"), null);
	}

	public void OnClick_SkipResist()
	{
		NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_CutScene_Skip"), new NEventDelegate(this, "SkipResist"), null);
	}

	/// <summary>
	/// Stops the playing cut scene and lets the director hand play back as at its normal end.
	/// </summary>
	public void EndCut()
	{
		if (NCutSceneDirector.sm_Instance != null)
			NCutSceneDirector.sm_Instance.EndCut();
	}

	// The prologue is left for the nickname registration scene.
	public void SkipResist()
	{
		if (NSession.sm_Session == null || NManagerBase.sm_BaseInstance == null)
			return;

		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RegistLoading;
		NSession.sm_Session.ToSubSceneStage = NSceneStage.SceneStage_Regist;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
	}
}
