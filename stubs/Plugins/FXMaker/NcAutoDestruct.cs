// Stands in for FXMaker's NcAutoDestruct: once enabled, destroys its object after m_fLifeTime
// (read every frame, so shortening it takes effect at once) plus m_fSmoothDestroyTime, counted on
// the effect's clock. A life time of 0 or less never destroys by time.
using UnityEngine;

public class NcAutoDestruct : NcEffectBehaviour
{
	public float m_fLifeTime = 2f;
	public float m_fSmoothDestroyTime;

	private float m_fElapsed;

	private void OnEnable()
	{
		m_fElapsed = 0f;
	}

	private void Update()
	{
		m_fElapsed += GetEngineDeltaTime();
		if (m_fLifeTime > 0f && m_fElapsed >= m_fLifeTime + m_fSmoothDestroyTime)
			Destroy(gameObject);
	}
}
