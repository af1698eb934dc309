/*
 * Shows one randomly chosen object from m_AdvList and hides the rest, choosing again at Start and
 * every m_RollingTime seconds.
 */
using UnityEngine;

public class NAdvRolling : MonoBehaviour {

	public GameObject[] m_AdvList = null;
	public float m_RollingTime = 0;
	private float m_ProcTime = 0;

	// Use this for initialization
	void Start () 
	{
		// The integer Random.Range excludes its upper bound, so the index is between 0 and Length
		// - 1.
		ShowAdv(Random.Range(0,m_AdvList.Length));
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Unscaled time keeps the rotation running when Time.timeScale is changed or set to zero.
		m_ProcTime += Time.unscaledDeltaTime;
		if(m_ProcTime >= m_RollingTime)
		{
			m_ProcTime = 0;

			ShowAdv(Random.Range(0,m_AdvList.Length));
		}
	}

	private void ShowAdv(int idx)
	{
		if (null != m_AdvList) 
		{
			for(int i = 0; i < m_AdvList.Length; i++)
			{
				// Null slots are skipped, so a pick that lands on one leaves every object hidden.
				if(null == m_AdvList[i])
				{
					continue;
				}

				if(idx == i)
				{
					m_AdvList[i].SetActive(true);
				}
				else
				{
					m_AdvList[i].SetActive(false);
				}
			}
		}
	}
}
