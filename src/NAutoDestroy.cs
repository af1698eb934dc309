using UnityEngine;

/// <summary>
/// Destroys its object after m_LifeTime seconds; 0 or less keeps it forever.
/// </summary>
public class NAutoDestroy : MonoBehaviour
{
	// 오브젝트 자동 삭제 시간(단위: 초).
	public float m_LifeTime = 0;

	// 진행 경과 시간.
	private float m_ProcTime = 0;

	// Use this for initialization
	private void Start()
	{
		m_ProcTime = 0.0f;
	}

	// Update is called once per frame
	private void Update()
	{
		if (m_LifeTime > 0.0f)
		{
			m_ProcTime += Time.deltaTime;
			if (m_ProcTime >= m_LifeTime)
			{
				Destroy(gameObject);

				// Destroy takes effect at frame end, so Update can run again; zeroing stops a
				// second call.
				m_LifeTime = 0.0f;	// destroy된 후 또 들어옴.
			}
		}
	}
}
