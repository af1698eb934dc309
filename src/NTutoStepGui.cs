/*
 * Runs one tutorial step as an ordered list of pages, showing one page at a time with its talk
 * frame, 3D character and background. SetTutoElement ends the old page, begins the new one and
 * swaps presentation objects only when a setting changes or the page is the first. Next and back
 * clicks are throttled by a half-second lock and go through NextTutoElement, which either moves by
 * addStep or, past the last page, ends the page and asks the tutorial manager to finish. The talk
 * frame and character this step spawns are closed here, and a fading frame reports back to finish
 * the tutorial.
 */
using UnityEngine;

public class NTutoStepGui : MonoBehaviour
{
	public NTutoElementGui[] m_TutoElementList = null;
	public GameObject[] m_TalkFrameList = null;
	public GameObject[] m_Live3DList = null;
	public bool m_ForceRemain = false;

	/// <summary>
	/// Current page; it can be left pointing past the list end, so every read bounds-checks it.
	/// </summary>
	int m_TutoElementIndex = 0;
	protected int m_LastTalkFrameIndex;
	protected int m_TalkFrameIndex;
	protected int m_Live3DIndex;
	protected bool m_ShowBg;

	protected bool m_TryFinishTutorial = false;

	NTutoLive3DGui m_TutoLive3DGui = null;
	NTutoTalkFrameGui m_TutoTalkFrameGui = null;
	/// <summary>
	/// Seconds left before another click is accepted; Update counts it down on unscaled time, so a
	/// paused game still unlocks.
	/// </summary>
	protected float m_ClickLockTime = 0f;

	public int TutoElementIndex { get { return m_TutoElementIndex; } }
	public int TalkFrameIndex { get { return m_TalkFrameIndex; } }
	public int Live3DIndex { get { return m_Live3DIndex; } }
	public bool ShowBg { get { return m_ShowBg; } }
	public bool TryFinishTutorial { get { return m_TryFinishTutorial; } set { m_TryFinishTutorial = value; } }
	public NTutoTalkFrameGui TutoTalkFrameGui { get { return m_TutoTalkFrameGui; } }

	void Start ()
	{
	
	}

	void Update ()
	{
		if (m_ClickLockTime > 0)
		{
			m_ClickLockTime -= Time.unscaledDeltaTime;
			if (m_ClickLockTime < 0)
			{
				m_ClickLockTime = 0;
			}
		}
	}

	public NTutoElementGui GetCurrentTutoElement()
	{
		if (m_TutoElementList != null && m_TutoElementIndex < m_TutoElementList.Length)
		{
			return m_TutoElementList[m_TutoElementIndex];
		}

		return null;
	}

	/// <summary>
	/// The old page is ended only when the index changes, so calling this with the current index
	/// begins that page again without deactivating it.
	/// </summary>
	public void SetTutoElement(int tutoElement)
	{
		if (m_TutoElementList == null)
			return;

		int currTutoElement = m_TutoElementIndex;

		m_TutoElementIndex = tutoElement;

		// Only a change of page ends the page that was showing.
		if (m_TutoElementIndex != currTutoElement)
		{
			SetEndTutoElement(currTutoElement);
		}

		if (m_TutoElementIndex < m_TutoElementList.Length && m_TutoElementList[m_TutoElementIndex] != null)
		{
			m_TutoElementList[m_TutoElementIndex].gameObject.SetActive(true);
			m_TutoElementList[m_TutoElementIndex].BeginTutoElement(this);

			// 중복 보여주기 방지
			if (m_Live3DIndex != m_TutoElementList[m_TutoElementIndex].m_ShowLive3D || m_TutoElementIndex == 0)
				this.ShowLive3D(m_TutoElementList[m_TutoElementIndex].m_ShowLive3D);

			if (m_TalkFrameIndex != m_TutoElementList[m_TutoElementIndex].m_ShowTalkFrame || m_TutoElementIndex == 0)
				this.ShowTalkFrame(m_TutoElementList[m_TutoElementIndex].m_ShowTalkFrame);

			if (m_ShowBg != m_TutoElementList[m_TutoElementIndex].m_ShowBg || m_TutoElementIndex == 0)
				this.ShowBack(m_TutoElementList[m_TutoElementIndex].m_ShowBg);

			if (m_TutoTalkFrameGui != null)
				m_TutoTalkFrameGui.ShowTalkBtn(m_TutoElementList[m_TutoElementIndex].m_ShowBtn);

			m_TutoElementList[m_TutoElementIndex].UpdateTutoVoiceList(0);
			m_TutoElementList[m_TutoElementIndex].UpdateTutoLabelList(0);
			if (m_TutoTalkFrameGui != null && m_TutoElementList[m_TutoElementIndex].m_CardLabelList != null && m_TutoElementList[m_TutoElementIndex].m_CardLabelList.Length > 0)
				m_TutoTalkFrameGui.SetTalkName(NUtil.Localize(m_TutoElementList[m_TutoElementIndex].m_CardLabelList[0]));
		}
	}

	public void SetEndTutoElement(int tutoElement)
	{
		if (m_TutoElementList == null)
			return;

		if (tutoElement < m_TutoElementList.Length && m_TutoElementList[tutoElement] != null)
		{
			m_TutoElementList[tutoElement].EndTutoElement();
			m_TutoElementList[tutoElement].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns true on every path; callers cannot learn from it whether the page moved.
	/// </summary>
	public bool NextTutoElement(int addStep = 1)
	{
		if (m_TutoElementList == null)
		{
			if (NTutorialManagerGui.sm_Instance != null)
			{
				NTutorialManagerGui.sm_Instance.TryFinishTutorial(); // 현재 튜토 step 끝났음을 알림
			}
			return true;
		}

		// With three pages at index 2 and addStep 1, nextStepIndex is 3, which ends the step; at
		// index 0 with addStep -1 it is -1, which runs the page's back hook but moves nowhere.
		int nextStepIndex = m_TutoElementIndex + addStep;
		if (nextStepIndex >= m_TutoElementList.Length)
		{
			if (m_TutoElementIndex < m_TutoElementList.Length && m_TutoElementList[m_TutoElementIndex] != null)
			{
				// Past the end the hook's result is ignored; it runs only for its side effects
				// before the step finishes.
				if (addStep > 0)
					m_TutoElementList[m_TutoElementIndex].DoNextTutoElement();
				else
					m_TutoElementList[m_TutoElementIndex].DoPreTutoElement();
			}

			SetEndTutoElement(m_TutoElementIndex);

			if (NTutorialManagerGui.sm_Instance != null)
			{
				NTutorialManagerGui.sm_Instance.TryFinishTutorial(); // 현재 튜토 step 끝났으니 다음으로 넘기는 처리
			}
		}
		else
		{
			bool doNextTuto = true;
			if (m_TutoElementList[m_TutoElementIndex] != null)
			{
				if (addStep > 0)
					doNextTuto = m_TutoElementList[m_TutoElementIndex].DoNextTutoElement();
				else
					doNextTuto = m_TutoElementList[m_TutoElementIndex].DoPreTutoElement();
			}

			if (NTutorialManagerGui.sm_Instance != null)
			{
				NGuiBase.BringForward(NTutorialManagerGui.sm_Instance.gameObject);
			}

			// A page can veto the move by returning false from its hook, and a negative target
			// also stops the move.
			if (doNextTuto && nextStepIndex >= 0)
			{
				SetTutoElement(nextStepIndex);
			}
			else
			{
				return true;
			}

			// Recorded only after a move actually happens.
			m_LastTalkFrameIndex = m_TalkFrameIndex;
		}

		return true;
	}

	public void DestroySelf()
	{
		Destroy(gameObject);
	}

	public bool IsBattleHolding()
	{
		if (m_TutoElementList == null)
			return false;

		if (m_TutoElementIndex < m_TutoElementList.Length && m_TutoElementList[m_TutoElementIndex] != null)
		{
			return m_TutoElementList[m_TutoElementIndex].IsBattleHolding();
		}

		return false;
	}

	/// <summary>
	/// Only the last page receives the finish notice.
	/// </summary>
	public virtual void OnFinishTutorial()
	{
		int checkIndex = m_TutoElementList.Length - 1;
		if (checkIndex < m_TutoElementList.Length && m_TutoElementList[checkIndex] != null)
		{
			m_TutoElementList[checkIndex].OnFinishTutorial();
		}
	}

	public virtual void OnClick_NextTutoElement()
	{
		if (m_ClickLockTime > 0)
			return;

		m_ClickLockTime = 0.5f;

		NextTutoElement(1);
	}

	public virtual void OnClick_PreTutoElement()
	{
		if (m_ClickLockTime > 0)
			return;

		m_ClickLockTime = 0.5f;

		NextTutoElement(-1);
	}

	public virtual void OnNotify_TalkFrameAlpha()
	{
		if (m_TryFinishTutorial)
		{
			NTutorialManagerGui.sm_Instance.FinishTutorial(false);
		}
	}

	/// <summary>
	/// Starts the background fade from the sprite's current alpha, so a reversal mid-fade has no
	/// jump; without a sprite it assumes the opposite end.
	/// </summary>
	public void ShowBack(bool show)
	{
		m_ShowBg = show;
		if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.m_BgAlpha != null)
		{
			UISprite bgSprite = NTutorialManagerGui.sm_Instance.m_BgAlpha.GetComponent<UISprite>();
			if (bgSprite != null)
			{
				NTutorialManagerGui.sm_Instance.m_BgAlpha.from = bgSprite.color.a;
			}
			else
			{
				NTutorialManagerGui.sm_Instance.m_BgAlpha.from = show ? 0f : 1f;
			}
			NTutorialManagerGui.sm_Instance.m_BgAlpha.to = show ? 1f : 0f;
			NTutorialManagerGui.sm_Instance.m_BgAlpha.tweenFactor = 0f;
			NTutorialManagerGui.sm_Instance.m_BgAlpha.enabled = true;
		}
	}

	/// <summary>
	/// A negative index closes the current character; an index past the list or an empty slot
	/// leaves the current one showing.
	/// </summary>
	public void ShowLive3D(int idx)
	{
		m_Live3DIndex = idx;
		if (m_Live3DIndex < 0)
		{
			if (m_TutoLive3DGui != null)
			{
				m_TutoLive3DGui.CloseLive3DGui();
				m_TutoLive3DGui = null;
			}
			return;
		}

		GameObject resObj = null;
		if (m_Live3DList != null && idx < m_Live3DList.Length)
		{
			resObj = m_Live3DList[idx];
		}

		if (resObj == null)
			return;

		if (m_TutoLive3DGui != null)
		{
			m_TutoLive3DGui.CloseLive3DGui();
			m_TutoLive3DGui = null;
		}

		// Spawns the prefab under this step; a spawned object without the character component is
		// destroyed so no untracked object remains.
		GameObject go = NGuiBase.AddChild(gameObject, resObj, true);
		if (go == null)
			return;

		m_TutoLive3DGui = go.GetComponent<NTutoLive3DGui>();
		if (m_TutoLive3DGui == null)
		{
			UnityEngine.Object.Destroy(go);
			return;
		}
	}

	/// <summary>
	/// Same rules as ShowLive3D; the new frame is also told which step owns it, so it can fetch the
	/// current page and forward clicks.
	/// </summary>
	public void ShowTalkFrame(int idx)
	{
		m_TalkFrameIndex = idx;
		if (m_TalkFrameIndex < 0)
		{
			if (m_TutoTalkFrameGui != null)
			{
				m_TutoTalkFrameGui.CloseTalkFrameGu();
				m_TutoTalkFrameGui = null;
			}
			return;
		}

		GameObject go = null;
		if (m_TalkFrameList != null && idx < m_TalkFrameList.Length)
		{
			go = m_TalkFrameList[idx];
		}

		if (go == null)
			return;

		if (m_TutoTalkFrameGui != null)
		{
			m_TutoTalkFrameGui.CloseTalkFrameGu();
			m_TutoTalkFrameGui = null;
		}

		GameObject addgo = NGuiBase.AddChild(gameObject, go, true);
		if (addgo == null)
			return;

		m_TutoTalkFrameGui = addgo.GetComponent<NTutoTalkFrameGui>();
		if (m_TutoTalkFrameGui == null)
		{
			UnityEngine.Object.Destroy(addgo);
			return;
		}

		m_TutoTalkFrameGui.TutoStepGui = this;
	}

	/// <summary>
	/// The references are not cleared here; the character destroys itself after its fade and the
	/// frame destroys itself once its fade reports back.
	/// </summary>
	public void CloseTutoStepGui()
	{
		if (m_TutoLive3DGui != null)
		{
			m_TutoLive3DGui.CloseLive3DGui();
		}

		if (m_TutoTalkFrameGui != null)
		{
			m_TutoTalkFrameGui.CloseTalkFrameGu();
		}
	}
}
