/*
 * Plays a flip-book: over m_Duration seconds it shows one entry of m_Sprites at a time, hides the
 * rest, and then loops.
 */
using UnityEngine;

public class NSequenceSpriteGui : MonoBehaviour
{
	public float 		m_Duration;
	public UISprite[]	m_Sprites;

	private float m_ToPosTime;

	void Start()
	{
		UpdateToPos();
	}

	void Update()
	{
		m_ToPosTime += Time.deltaTime;
		UpdateToPos();
	}

	void UpdateToPos()
	{
		if(m_Duration <= 0.0f)
			return;

		if(m_Sprites == null || m_Sprites.Length == 0)
			return;

		float Ratio = Mathf.Clamp(m_ToPosTime / m_Duration, 0.0f, 1.0f);
		// The index is the elapsed fraction times Length-1, truncated. With 5 sprites, a ratio of
		// 0.6 gives 2, and the last sprite shows only once the ratio reaches 1, after which the
		// time is wrapped down by whole durations.
		int toIdx = (int)( Ratio * ( m_Sprites.Length-1 ) );
		for(int i=0; i<m_Sprites.Length; ++i)
		{
			if(m_Sprites[i] == null)
				continue;

			if(i == toIdx)
			{
				m_Sprites[i].gameObject.SetActive(true);
			}
			else
			{
				m_Sprites[i].gameObject.SetActive(false);
			}
		}

		if(Ratio >= 1.0f)
		{
			while(m_ToPosTime > m_Duration)
			{
				m_ToPosTime -= m_Duration;
			}
		}
	}
}
