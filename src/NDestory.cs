/*
 * Destroys its GameObject once accumulated time reaches m_LifeTime. With m_RealTime set it counts
 * unscaled time, so pausing or slowing time does not delay it.
 */
using UnityEngine;

public class NDestory : MonoBehaviour
{
	public bool m_RealTime = false;
	public float m_LifeTime;
	protected float m_ProcTime = 0f;
	
	public float ProcTime {
		get {
			return m_ProcTime;
		}
		set {
			m_ProcTime = value;
		}
	}
	
	// Use this for initialization
	void Start()
	{
	}
    
	// Update is called once per frame
	void Update()
	{
		if(m_RealTime == true)
		{
			m_ProcTime += Time.unscaledDeltaTime;
		}
		else
		{
			m_ProcTime += Time.deltaTime;
		}
		if( m_ProcTime >= m_LifeTime )
		{
			Destroy ( this.gameObject );
		}
	}
}
