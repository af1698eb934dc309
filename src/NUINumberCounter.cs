using UnityEngine;

/// <summary>
/// A label that counts up from 0 to a number over m_Duration seconds (game speed independent),
/// drawn as m_Prefix + the number with thousands separators, in brackets when m_Bracket is set.
/// The count starts when Number is set, or when m_Number is assigned directly (as the invade results do).
/// </summary>
public class NUINumberCounter : MonoBehaviour
{
	// Assigned directly (as the invade results do), it starts the count as Number does, even for 0.
	public long m_Number
	{
		get { return m_Target; }
		set
		{
			m_Target = value;
			m_Time = 0f;
			m_Shown = -1;
			m_Counting = true;
		}
	}
	public string m_Prefix = string.Empty;
	public bool m_Bracket = false;
	public float m_Duration = 1.0f;

	private UILabel m_Label;
	private float m_Time;
	private long m_Shown = -1;
	private bool m_Counting = false;
	private long m_Target = 0;

	public UILabel Label
	{
		get
		{
			if (m_Label == null)
				m_Label = GetComponent<UILabel>();
			return m_Label;
		}
	}

	// Setting the number restarts the count from 0.
	public long Number
	{
		get { return m_Number; }
		set { m_Number = value; }
	}

	// Shows a text as it is; a count started by Number goes on over it.
	public void SetText(string text)
	{
		if (Label != null)
			Label.text = text;
	}

	void Update()
	{
		if (m_Counting == false || Label == null)
			return;

		m_Time += NUtil.UnscaledDeltaTime();
		float rate = m_Duration > 0f ? Mathf.Clamp01(m_Time / m_Duration) : 1f;
		long value = (long)(m_Number * (double)rate);
		if (value != m_Shown)
		{
			m_Shown = value;
			string number = m_Prefix + NUtil.GetMoneyString(value.ToString());
			Label.text = m_Bracket ? "(" + number + ")" : number;
		}
		if (rate >= 1f)
			m_Counting = false;
	}
}
