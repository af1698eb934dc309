/*
 * Fades the alpha of this object's SpriteRenderer, and of its children's when m_Recursive is set,
 * from m_fFrom to m_fTo after m_fDelayTime. Each renderer keeps the colour it had at Start apart
 * from alpha.
 */
using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>
public class NSpriteTweenAlpha : MonoBehaviour
{
	public float m_fDelayTime;
	public float m_fDurationTime = 0.6f;
	public float m_fFrom = 1f;
	public float m_fTo;
	public bool m_Recursive = true;

	#region private members ====================================================
	private System.Collections.Generic.List<SpriteRenderer>	m_RendererList;
	private float 											m_ProcTime;
	private float 											m_StartTime;
	private Color[]											m_BaseColorList;
	#endregion

	#region mono bebavior function ============================================
	// Use this for initialization
	void Start ()
	{
		m_RendererList = new System.Collections.Generic.List<SpriteRenderer>();

		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if(sr) m_RendererList.Add( sr );

		if (m_Recursive)
		{
			SpriteRenderer[] list = GetComponentsInChildren<SpriteRenderer>();
			foreach(SpriteRenderer spr in list)
			{
				if(spr != null)
					m_RendererList.Add( spr );
			}
		}

		if(m_RendererList.Count > 0)
		{
			m_BaseColorList = new Color[m_RendererList.Count];
			
			for (int i=0; i<m_RendererList.Count; ++i)
			{
				m_BaseColorList[i] = m_RendererList[i].color;
			}
		}

		m_StartTime = Time.time;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!enabled) return;
		if(m_RendererList == null)
			return;

		// m_ProcTime is updated at the end of Update, so each frame uses the time measured on the
		// previous frame, and the first frame sees 0.
		if(m_ProcTime >= m_fDelayTime)
		{
			float ratio = 0.0f;
			if(m_fDurationTime > 0)
			{
				// With delay 0.5, duration 0.6 and 0.8 seconds elapsed, the ratio is 0.5, so the
				// alpha is halfway between m_fFrom and m_fTo; a duration of zero or less jumps
				// straight to m_fTo.
				ratio = Mathf.Clamp( (m_ProcTime-m_fDelayTime)/m_fDurationTime, 0, 1f );
			}
			else
			{
				ratio = 1.0f;
			}

			float alpha = m_fFrom * (1f - ratio) + m_fTo * ratio;
			for (int i = 0; i < m_RendererList.Count; ++i)
			{
				SpriteRenderer spr = m_RendererList[i];
				if(spr == null)
					continue;

				Color cc = Color.white;
				if(m_BaseColorList != null && i < m_BaseColorList.Length)
					cc = m_BaseColorList[i];
				
				cc.a = alpha;
				spr.color = cc;
			}

			// Reaching the target disables the component, which stops Update. Re-enabling does not
			// replay the fade, because the start time is never reset.
			if (ratio >= 1f) enabled = false;
		}

		m_ProcTime = Time.time - m_StartTime;
	}
	#endregion
}
