/*
 * Triggers a single shake on the main camera system, with the configured duration, falloff,
 * frequency and amplitude, once elapsed frame time reaches the delay.
 */
using UnityEngine;

public class NMainCameraShaker : MonoBehaviour 
{
	public Vector3	m_CamShakeAmplitude = Vector3.zero;
	public Vector3	m_CamShakeFrequency = Vector3.zero;	
	public float	m_CamShakeDelayTime;
	public float	m_CamShakeDuration;
	public float	m_CamShakeFalloff;	
	bool			m_CamShakeFlag		= true;
	float			m_ProcTime			= 0.0f;

	// Use this for initialization
	void Start() 
	{
		
	}
	
	// Update is called once per frame
	void Update() 
	{
		float deltaTime = Time.deltaTime;

		// Time is added after the check, so a delay of 0 fires on the first frame; if no camera is
		// found then, the shake is not retried.
		if (m_ProcTime >= m_CamShakeDelayTime && m_CamShakeFlag == true)
		{
			m_CamShakeFlag = false;
			NMainCamera kMainCamera = NUtil.GetMainCameraSystem();			
			if (kMainCamera != null)
			{					
				kMainCamera.AddCameraShake(m_CamShakeDuration, m_CamShakeFalloff, m_CamShakeFrequency, m_CamShakeAmplitude);			
			}
		}
		
		m_ProcTime += deltaTime;
	}
}
