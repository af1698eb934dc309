/*
 * Typewriter text box that reveals a line of words one at a time on unscaled time, optionally with
 * a random typing sound per word. When a line is fully shown it waits a page delay, increments its
 * line index and asks the current page of its owning step for the next voice and label, which
 * arrive back through SetTalkWordList. Closing fades the frame out; the fade's finish reports to
 * the step and destroys the frame.
 */
using UnityEngine;

public class NTutoTalkFrameGui : MonoBehaviour
{
	public TweenAlpha m_TalkFrameAlpha;
	public UILabel m_txTalkBalloon;
	public UILabel m_txTalkName;
	public GameObject m_BtnObj;
	public TweenPosition m_TwPos;

	protected int m_TalkIndex = 0;
	int m_TalkPos = 0;
	string[] m_TalkWordList = null;
	float m_UpdateTime = 0f;
	float m_UpdatePageWaitTime = 0f;
	bool m_TextSound = false;

	NTutoStepGui m_TutoStepGui = null;

	bool m_InitTalkBasePos = false;
	Vector3 m_TalkBasePos = Vector3.zero;

	public NTutoStepGui TutoStepGui
	{
		get { return m_TutoStepGui; }
		set { m_TutoStepGui = value; }
	}

	void Start ()
	{

	}

	void Update ()
	{
		UpdateTalkWord(Time.unscaledDeltaTime);
	}

	void UpdateTalkWord(float dt)
	{
		float pageWaitTime = 1f;
		if (NTutorialManagerGui.sm_Instance != null)
			pageWaitTime = NTutorialManagerGui.sm_Instance.m_TutoTalkPageWaitTime;

		// The page wait is reduced by unscaled time and clamped between zero and the current page
		// wait time; no words advance until it reaches zero.
		if (m_UpdatePageWaitTime > 0f)
		{
			m_UpdatePageWaitTime = Mathf.Clamp(m_UpdatePageWaitTime - Time.unscaledDeltaTime, 0f, pageWaitTime);
			return;
		}

		if (m_TalkWordList != null)
		{
			float wordUpdateTime = 0.2f;

			if (NTutorialManagerGui.sm_Instance != null)
				wordUpdateTime = NTutorialManagerGui.sm_Instance.m_TutoTalkUpdateTime;

			m_UpdateTime += dt;

			//word update
			if (m_UpdateTime < wordUpdateTime)
				return;
			m_UpdateTime = 0f;

			// One extra tick after the last word moves to the next line, so the finished line
			// stays on screen for at least one word interval plus the page wait.
			if (m_TalkPos < m_TalkWordList.Length)
			{
				++m_TalkPos;

				string set_str = string.Empty;
				// The text is rebuilt from the start each tick; after three words with "Hi there
				// friend" it reads "Hi there friend ", with a trailing space.
				for (int i = 0; i < m_TalkPos; ++i)
				{
					set_str += m_TalkWordList[i];
					set_str += " ";
				}

				if (m_txTalkBalloon != null)
				{
					m_txTalkBalloon.text = set_str;
				}

				if (m_TextSound)
				{
					if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.m_TutoTalkSoundList != null && NTutorialManagerGui.sm_Instance.m_TutoTalkSoundList.Length > 0)
					{
						int random_idx = Random.Range(0, NTutorialManagerGui.sm_Instance.m_TutoTalkSoundList.Length);
						if (NTutorialManagerGui.sm_Instance.m_TutoTalkSoundList[random_idx] != null)
						{
							NAudioManager.sm_Instance.Play(
								NTutorialManagerGui.sm_Instance.m_TutoTalkSoundList[random_idx], Vector3.zero, name);
						}
					}
				}
			}
			else
			{
				// Clearing the list before the page callbacks matters: if the page has no next
				// line, nothing else is typed and the index stays advanced.
				m_TalkWordList = null;
				m_TalkPos = 0;
				++m_TalkIndex;

				m_UpdateTime = 0f;
				m_UpdatePageWaitTime = pageWaitTime;

				if (m_TutoStepGui != null) // 대사 변경을 알림
				{
					NTutoElementGui nTutoElementGui = m_TutoStepGui.GetCurrentTutoElement();
					if (nTutoElementGui != null)
					{
						nTutoElementGui.UpdateTutoVoiceList(m_TalkIndex);
						nTutoElementGui.UpdateTutoLabelList(m_TalkIndex);
					}
				}
			}
		}
	}

	/// <summary>
	/// Restarts the reveal at word 0 but keeps the line index and any page wait still running.
	/// </summary>
	public void SetTalkWordList(string[] talkWordList, bool textSound)
	{
		m_TalkPos = 0;
		m_UpdateTime = 0f;
		m_TalkWordList = talkWordList;
		m_TextSound = textSound;

		// A null or empty word list counts as a finished talk, and the page's OnFinishTalk is
		// called right away.
		if (m_TalkWordList == null || (m_TalkWordList != null && m_TalkWordList.Length == 0))
		{
			// 텍스트가 없으면 이걸로 알림
			if (m_TutoStepGui != null)
			{
				NTutoElementGui nTutoElementGui = m_TutoStepGui.GetCurrentTutoElement();
				if (nTutoElementGui != null)
				{
					nTutoElementGui.OnFinishTalk();
				}
			}
		}
	}

	public void SetTalkName(string talkName)
	{
		if (m_txTalkName != null)
		{
			m_txTalkName.text = talkName;
		}
	}

	public void ShowTalkBtn(bool show)
	{
		if (m_BtnObj != null)
		{
			m_BtnObj.SetActive(show);
		}
	}

	public void OnNotify_TalkFrameAlpha()
	{
		if (m_TutoStepGui != null)
		{
			m_TutoStepGui.OnNotify_TalkFrameAlpha();
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// With no fade tween the frame reports and destroys itself at once; otherwise the tween is
	/// expected to call OnNotify_TalkFrameAlpha when it ends.
	/// </summary>
	public void CloseTalkFrameGu()
	{
		if (m_TalkFrameAlpha != null)
		{
			m_TalkFrameAlpha.from = 1f;
			m_TalkFrameAlpha.to = 0f;
			m_TalkFrameAlpha.tweenFactor = 0f;
			m_TalkFrameAlpha.enabled = true;
		}
		else
		{
			OnNotify_TalkFrameAlpha();
		}
	}

	/// <summary>
	/// Records the frame's resting position on the first click, then every click replays a small
	/// nudge from 5 units left and down back to that spot before forwarding the click to the step.
	/// </summary>
	public virtual void OnClick_NextTutoElement()
	{
		if (m_TwPos != null)
		{
			// 이 코드, 시작 전에 원래 위치로 이동시키기 위한 것
			if (m_TwPos != null && !m_InitTalkBasePos)
			{
				m_InitTalkBasePos = true;
				m_TalkBasePos = m_TwPos.transform.localPosition;
			}

			m_TwPos.from = m_TalkBasePos + new Vector3(-5f, -5f, 0f);
			m_TwPos.to = m_TalkBasePos;
			m_TwPos.tweenFactor = 0f;
			m_TwPos.enabled = true;
		}

		if (m_TutoStepGui != null)
		{
			m_TutoStepGui.OnClick_NextTutoElement();
		}
	}
}
