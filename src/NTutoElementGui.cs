using System;
using UnityEngine;

public class NTutoElementGui : MonoBehaviour
{
	public string[] m_TutoLabelList;
	public string[] m_CardLabelList;
	public AudioClip[] m_VoiceList;

	/// <summary>
	/// Index into the step's 3D character prefabs and talk frame prefabs; a negative value makes
	/// the step close the one that is showing.
	/// </summary>
	public int m_ShowLive3D;
	public int m_ShowTalkFrame;
	public bool m_ShowBg = true;
	public bool m_ShowBtn = true;
	public GameObject m_BtnNextObj;

	protected NTutoStepGui m_TutoStepGui;
	protected AudioSource m_PlayAudio;

	public NTutoStepGui TutoStepGui { get { return m_TutoStepGui; } }

	protected virtual void Start()
	{

	}

	protected virtual void Update()
	{

	}

	void OnDestroy()
	{
		DestroyVoice();
	}

	/// <summary>
	/// Destroys the spawned audio object rather than only stopping it, so at most one voice from
	/// this page exists at a time.
	/// </summary>
	void DestroyVoice()
	{
		if (m_PlayAudio != null && m_PlayAudio.gameObject != null)
		{
			UnityEngine.Object.Destroy(m_PlayAudio.gameObject);
		}

		m_PlayAudio = null;
	}

	/// <summary>
	/// The parent step must be stored here before UpdateTutoLabelList runs, because that method
	/// reads the step's talk frame without a null check.
	/// </summary>
	public virtual void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		m_TutoStepGui = prentTutoStepGui;

		if (m_VoiceList != null)
		{
			for (int i = 0; i < m_VoiceList.Length; i++)
			{
				AudioClip audioClip = m_VoiceList[i];
				if (audioClip == null)
					continue;

				if (audioClip.loadState == AudioDataLoadState.Unloaded)
				{
					audioClip.LoadAudioData();

					for (float _time = 0f; _time < 5f; _time += Time.unscaledDeltaTime)
					{
						if (audioClip.loadState == AudioDataLoadState.Loaded)
						{
							break;
						}
					}
				}
			}
		}

		// A page with no dialogue lines reports its talk as finished at once, so subclasses
		// waiting on OnFinishTalk still advance.
		if (m_TutoLabelList == null || m_TutoLabelList.Length == 0)
		{
			this.OnFinishTalk();
			return;
		}
	}

	/// <summary>
	/// Uses the raw key as the text when localization returns nothing, and splits on single spaces
	/// for word-by-word display; typing sounds are enabled only when no voice is playing for this
	/// line.
	/// </summary>
	public void UpdateTutoLabelList(int talkIndex)
	{
		if (m_TutoLabelList != null && talkIndex < m_TutoLabelList.Length)
		{
			// 공백 구분자
			string localizeStr = NUtil.Localize(m_TutoLabelList[talkIndex]);
			if (string.IsNullOrEmpty(localizeStr))
			{
				if (m_TutoStepGui.TutoTalkFrameGui != null)
					m_TutoStepGui.TutoTalkFrameGui.SetTalkWordList(m_TutoLabelList[talkIndex].Split(' '), m_PlayAudio == null);
			}
			else
			{
				if (m_TutoStepGui.TutoTalkFrameGui != null)
					m_TutoStepGui.TutoTalkFrameGui.SetTalkWordList(localizeStr.Split(' '), m_PlayAudio == null);
			}
		}
	}

	/// <summary>
	/// An index past the clip list leaves the previous voice playing; otherwise the old voice is
	/// destroyed before the new clip starts.
	/// </summary>
	public void UpdateTutoVoiceList(int talkIndex)
	{
		if (m_VoiceList != null && talkIndex < m_VoiceList.Length)
		{
			DestroyVoice();

			AudioClip audioClip = m_VoiceList[talkIndex];
			if (audioClip != null && NAudioManager.sm_Instance != null)
				m_PlayAudio = NAudioManager.sm_Instance.Play(audioClip, Vector3.zero, 1f, "TutoVoice-" + talkIndex);

		}
	}

	public virtual void EndTutoElement()
	{
		DestroyVoice();
	}

	public virtual void OnFinishTutorial()
	{
		
	}

    public virtual void OnFinishTalk()
    {

    }

    /// <summary>
    /// Next is ignored until every non-null voice clip reports Loaded, so a click during loading
    /// does nothing.
    /// </summary>
    public virtual void OnClick_NextTutoElement()
	{
		if (m_VoiceList != null)
		{
			for (int i = 0; i < m_VoiceList.Length; i++)
			{
				AudioClip audioClip = m_VoiceList[i];
				if (audioClip == null)
					continue;

				if (audioClip.loadState != AudioDataLoadState.Loaded)
				{
					return;
				}
			}
		}

		if (m_TutoStepGui != null)
			m_TutoStepGui.OnClick_NextTutoElement();
	}

	public virtual void OnClick_PreTutoElement()
	{
		if (m_TutoStepGui != null)
			m_TutoStepGui.OnClick_PreTutoElement();
	}

	public virtual bool DoNextTutoElement() { return true; }
	public virtual bool DoPreTutoElement() { return true; }

	public virtual void TryPreTutoElement() { }

	protected int GetTutorialStep()
	{
		if (NTutorialManagerGui.sm_Instance)
			return NTutorialManagerGui.sm_Instance.TutoStepIndex;
		else
			return 0;
	}

	protected int GetTutorElementIndex()
	{
		if (m_TutoStepGui != null)
			return m_TutoStepGui.TutoElementIndex;
		else
			return 0;
	}

	public virtual bool IsBattleHolding() { return true; }

	public virtual void OnNotify_OnSkill(NPlayer nPlayer, NSkillData skillData) { }

	public virtual void OnCollision_Enter(Collider col) { }
}
