/*
 * Shows one item buff option as text on a label. The coroutine stores the random amplification,
 * enhance level and amplification on the component, then uses the flag to choose normal or
 * awakened formatting. The two Update methods read those stored values, so calling them directly
 * reuses whatever the last coroutine call left, or zeros if no call was made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mathf = UnityEngine.Mathf;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Color = UnityEngine.Color;

public class NItemOptDescGui : MonoBehaviour
{
	public UILabel m_txItemOptDesc;
	
	/// <summary>
	/// These values persist between calls and feed every text lookup. They stay at zero until
	/// UpdateItemOptDescGuiCo sets them.
	/// </summary>
	float m_RandAmp;
	int m_Enhance;
	int m_Amplification;

	int m_Flag;

	public NBuffData m_BuffData { get; protected set; }

	// Use this for initialization
	protected virtual void Start()
	{
	}

	public void UpdateItemOptDescGui(NBuffData buffData)
	{
		m_BuffData = buffData;
		string bufftxt = NDataManager.sm_Instance.GetItemBuffText(buffData, m_RandAmp, m_Enhance, m_Amplification);

		// An empty result leaves the label showing its previous text rather than blanking it.
		if (bufftxt.Length > 0)
		{
			m_txItemOptDesc.text = bufftxt;
		}
	}
	
	public void UpdateAwakenItemOptDescGui(NBuffData buffData)
	{
		m_BuffData = buffData;
		// The trailing 1 selects the awakened text, matching flag 1 in the coroutine.
		string bufftxt = NDataManager.sm_Instance.GetItemBuffText(buffData, m_RandAmp, m_Enhance, m_Amplification, 1);

		if (bufftxt.Length > 0)
		{
			m_txItemOptDesc.text = bufftxt;
		}
	}
	
	private void SetBuffData(NBuffData buffInst)
	{
		m_BuffData = buffInst;
	}

	public IEnumerator UpdateItemOptDescGuiCo(NBuffData buffInst, float randAmp = 0.0f, int enhance = 0, int amplification = 0, int flag = 0)
	{
		m_BuffData = buffInst;

		m_RandAmp = randAmp;
		m_Enhance = enhance;
		m_Amplification = amplification;

		m_Flag = flag;

		// Any flag other than 0 or 1 still stores the values but updates no text.
		switch (flag)
		{
			case 0:
				UpdateItemOptDescGui(m_BuffData);
				break;

			case 1:
				UpdateAwakenItemOptDescGui(m_BuffData);
				break;
		}

		yield return null;
	}
}
