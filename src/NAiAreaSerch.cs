/*
 * Expands this object's scale from zero to the owner's total search range over m_Duration seconds,
 * then restarts the growth. Each NPlayer whose collider enters the trigger is reported to the
 * owner's m_Ai.
 */
using UnityEngine;

public class NAiAreaSerch : MonoBehaviour
{
	public NPlayer m_Player = null;//Player infomation
	public SphereCollider m_SphereCollider = null;
	public float m_Duration;
	private float m_ProcTime = 0;

	private void Start()
	{
	}

	private void Update()
	{
		if (m_SphereCollider != null && m_Duration > 0)
		{
			m_ProcTime += Time.deltaTime;

			float searchRadius = 1.0f;

			if (m_Player != null && m_Player.m_Ability != null)
			{
				searchRadius = m_Player.m_Ability.GetTotalSearchRange(null);
			}

			float t = 0.0f;
			// With m_Duration 2 and a range of 5, at 1 second t is 0.5 and each axis is 2.5. Past
			// 2 seconds, one full-size frame shows before the growth starts over.
			if (m_ProcTime > m_Duration)
			{
				m_ProcTime = 0.0f;
				t = 1.0f;
			}
			else
			{
				t = m_ProcTime / m_Duration;
			}

			this.transform.localScale = new Vector3(searchRadius * t, searchRadius * t, searchRadius * t);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (m_Player != null && m_Player.m_Ai)
		{
			NPlayer tgtPlayer = col.GetComponent<NPlayer>();
			if (tgtPlayer != null)
			{
				m_Player.m_Ai.AreaServhNotify(tgtPlayer);
			}
		}
	}
}
