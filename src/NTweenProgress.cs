using UnityEngine;

/// <summary>
/// Progress bar that runs from one level's progress to another's over a set time, filling and
/// wrapping once per level passed (the reward screen's user exp bar). m_Label_Progress shows the
/// percent, or "Max" at the top level.
/// </summary>
public class NTweenProgress : MonoBehaviour
{
	public UIProgressBar m_ProgressBar;
	public UILabel m_Label_Progress;

	protected float m_From;
	protected float m_To;
	protected int m_MaxLevel;
	protected float m_Duration;
	protected float m_Time;
	protected bool m_Playing = false;

	public float Value
	{
		get { return m_ProgressBar != null ? m_ProgressBar.value : 0f; }
		set { if (m_ProgressBar != null) m_ProgressBar.value = value; }
	}

	/// <summary>
	/// Positions count whole levels plus the progress inside one, so going from level 3 at 0.5 to
	/// level 5 at 0.25 passes 1.75 levels.
	/// </summary>
	public void Set(int fromLevel, int toLevel, int maxLevel, float fromProgress, float toProgress, float duration)
	{
		m_From = fromLevel + fromProgress;
		m_To = toLevel + toProgress;
		m_MaxLevel = maxLevel;
		m_Duration = duration;
		m_Time = 0f;
		m_Playing = true;
		Show(m_From);
	}

	void Update()
	{
		if (!m_Playing) return;

		m_Time += Time.deltaTime;
		float t = m_Duration > 0f ? Mathf.Clamp01(m_Time / m_Duration) : 1f;
		Show(Mathf.Lerp(m_From, m_To, t));
		if (t >= 1f) m_Playing = false;
	}

	void Show(float pos)
	{
		int level = Mathf.FloorToInt(pos);
		if (level >= m_MaxLevel)
		{
			Value = 1f;
			if (m_Label_Progress != null) m_Label_Progress.text = "Max";
			return;
		}

		float progress = pos - level;
		Value = progress;
		if (m_Label_Progress != null) m_Label_Progress.text = ((int)(progress * 10000f) / 100f).ToString() + "%";
	}
}
