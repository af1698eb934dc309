using UnityEngine;

/// <summary>
/// Damage or heal number over a hit target: follows it from the UI camera, rises for its life
/// time and then removes itself. Hits landing while it is young are added to it by NGameManager.
/// </summary>
public class NGameDamageGui : MonoBehaviour
{
	public UILabel m_TxDamage = null;
	public GameObject m_AttachObj = null;
	public Vector3 m_Offset = Vector3.zero;

	public float m_LifeTime = 1f;
	public float m_RiseSpeed = 0.5f;

	protected float m_ProcTime = 0f;
	protected int m_Damage = 0;

	public float ProcTime { get { return m_ProcTime; } }

	public NVitalDealType VitalDealType { get; set; }

	public int Damage
	{
		get { return m_Damage; }
		set
		{
			m_Damage = value;
			if (m_TxDamage != null)
				m_TxDamage.text = value.ToString();
		}
	}

	void Update()
	{
		m_ProcTime += Time.deltaTime;
		if (m_ProcTime >= m_LifeTime || m_AttachObj == null)
		{
			Destroy(gameObject);
			return;
		}

		Camera camRender = NGUITools.FindCameraForLayer(m_AttachObj.layer);
		Camera camView = NGUITools.FindCameraForLayer(gameObject.layer);
		if (camRender == null || camView == null)
			return;

		Vector3 posRender = m_AttachObj.transform.position + m_Offset + Vector3.up * (m_RiseSpeed * m_ProcTime);
		Vector3 posView = camView.ViewportToWorldPoint(camRender.WorldToViewportPoint(posRender));
		posView.z = 0f;
		transform.position = posView;
	}
}
