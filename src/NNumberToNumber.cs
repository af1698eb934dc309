/*
 * Counts a UILabel from m_Current up or down to Target over m_CountDuration seconds, after an
 * m_CountWait delay, and formats each value with NUtil.GetMoneyString plus an optional prefix or
 * postfix and optional parentheses. Setting Target resets the timer and works out a per-second
 * rate. Update then adds a step each frame until the duration has passed, and the last step lands
 * on Target. With a zero duration nothing animates, and Start draws the current value once.
 */
using UnityEngine;

public class NNumberToNumber : MonoBehaviour 
{
	float m_ProcTime = 0;
	int m_Targer = 0;
	float m_Vel = 0;

	bool m_Proc = true;

	public UILabel m_Label;

	public AudioClip m_AudioClip;

	public int m_Current = 0;
	public float m_CountDuration = 0.0f;
	public float m_CountWait = 0.0f;
	public string m_Prefix = null;
	public string m_Postfix = null;			//	후위처리
	public bool m_Bracket = false;

	bool m_PlaySound = true;
	//-----------------------------------------------
	public int Target
	{
		get
		{
			return m_Targer;
		}

		set
		{
			m_Targer = value;
			m_ProcTime = 0.0f;
			m_Proc = true;
			// The rate starts from the current value, so m_Current must already hold the start
			// value. Example: m_Current 0, Target 1000 and a duration of 2 give 500 per second.
			m_Vel = (m_Targer - m_Current) / m_CountDuration;
		}

	}//public int Target
	//-----------------------------------------------
	void Start () 
	{
		if (m_Label == null)
			m_Label = GetComponent<UILabel>();

		// A zero duration is drawn only here; any positive duration is drawn by Update each frame.
		if (m_CountDuration == 0.0f)
		{
			if (m_Bracket == true)
			{
				// Prefix wins over postfix, so only one of them is ever shown.
				if (!string.IsNullOrEmpty(m_Prefix))
					SetText(string.Format("({0}{1})", m_Prefix, NUtil.GetMoneyString(m_Current.ToString())));
				else if(!string.IsNullOrEmpty(m_Postfix))
					SetText(string.Format("({0}{1})",  NUtil.GetMoneyString(m_Current.ToString()), m_Postfix));
				else
					SetText(string.Format("({0})",  NUtil.GetMoneyString(m_Current.ToString())));

			}
			else
			{
				if (!string.IsNullOrEmpty(m_Prefix))
					SetText(string.Format("{0}{1}", m_Prefix, NUtil.GetMoneyString(m_Current.ToString())));
				else if(!string.IsNullOrEmpty(m_Postfix))
					SetText(string.Format("{0}{1}", NUtil.GetMoneyString(m_Current.ToString()), m_Postfix));
				else
					SetText(string.Format("{0}", NUtil.GetMoneyString(m_Current.ToString())));
			}

		}

	}
	//-----------------------------------------------
	void Update () 
	{
		if (m_Proc == true && m_CountDuration > 0.0f)
		{
			m_ProcTime += Time.deltaTime;

			if (m_ProcTime >= m_CountWait)
			{
				float ctime = m_ProcTime - m_CountWait;

				// The step is rounded up each frame: at 500 per second and a 0.016 s frame it is
				// 8. A falling count rounds toward zero.
				int vel = Mathf.CeilToInt(m_Vel * Time.deltaTime);

				// Past the duration, the step becomes the remaining difference, so the label ends
				// exactly on Target and the animation stops.
				if (ctime / m_CountDuration > 1.0f)
				{
					m_Proc = false;
					vel = (Target - m_Current);
				}

				m_Current += vel;

				if (m_Bracket == true)
				{
					if (!string.IsNullOrEmpty(m_Prefix))
						SetText(string.Format("({0}{1})", m_Prefix, NUtil.GetMoneyString(m_Current.ToString())));
					else if (!string.IsNullOrEmpty(m_Postfix))
						SetText(string.Format("({0}{1})", NUtil.GetMoneyString(m_Current.ToString()), m_Postfix));
					else
						SetText(string.Format("({0})", NUtil.GetMoneyString(m_Current.ToString())));

				}
				else
				{
					if (!string.IsNullOrEmpty(m_Prefix))
						SetText(string.Format("{0}{1}", m_Prefix, NUtil.GetMoneyString(m_Current.ToString())));
					else if (!string.IsNullOrEmpty(m_Postfix))
						SetText(string.Format("{0}{1}", NUtil.GetMoneyString(m_Current.ToString()), m_Postfix));
					else
						SetText(string.Format("{0}", NUtil.GetMoneyString(m_Current.ToString())));
				}

				// The clip plays on the first animated frame only, and only once per component,
				// because the flag is never set back.
				if (m_PlaySound == true)
				{
					m_PlaySound = false;
					if (m_AudioClip != null && NAudioManager.sm_Instance != null)
					{
						NAudioManager.sm_Instance.Play(m_AudioClip, this.transform, name);
					}
				}


			}
		}

	}
	//-----------------------------------------------
	public void Stop()
	{
		this.m_Proc = false;
	}
	//-----------------------------------------------
	public void SetText(string text)
	{
		if (m_Label != null)
			m_Label.text = text;
	}
	//-----------------------------------------------
}
