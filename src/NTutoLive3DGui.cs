/*
 * A 3D tutorial character that starts fully transparent and, on close, fades out through its
 * shader parameter and then destroys itself after the fade duration, or destroys itself
 * immediately if it has no fade.
 */
using UnityEngine;

public class NTutoLive3DGui : MonoBehaviour
{
	public NcShaderParam m_AlphaShaderParam;

	bool m_Life = false;
	float m_LifeTime = 0f;

	void Awake()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			if (rend != null && rend.material != null)
			{
				// Touching material creates a per-renderer copy, so the zero alpha applies only to
				// this character.
				rend.material.color = new Color(1, 1, 1, 0);
			}
		}
	}

	void Start()
	{
	}

	void Update()
	{
		if (m_Life)
		{
			m_LifeTime -= Time.unscaledDeltaTime;
			if (m_LifeTime <= 0)
			{
				m_Life = false;
				Destroy(gameObject);
			}
		}
	}

	public void CloseLive3DGui()
	{
		if (m_AlphaShaderParam != null)
		{
			m_AlphaShaderParam.m_fFrom = 1f;
			m_AlphaShaderParam.m_fTo = 0f;
			m_AlphaShaderParam.enabled = true;

			m_Life = true;
			m_LifeTime = m_AlphaShaderParam.m_fDurationTime;
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
