/*
 * Each time the object is enabled, it shows a card picked at random from m_CardIndexs, looked up
 * at the end of the frame into the inherited Card_Data; an empty or missing list looks up index 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameLoad;

public class NRandCardViewGui : NUpdateCardInstInfo
{
	public int[] m_CardIndexs;

	protected int m_RandCardIndex = 0;

	void OnEnable()
	{
		RandCard();
	}

	public void RandCard()
	{
		m_RandCardIndex = 0;
		if(m_CardIndexs != null && m_CardIndexs.Length > 0)
		{
			int idx = Random.Range(0, m_CardIndexs.Length);
			m_RandCardIndex = m_CardIndexs[ idx ];
		}

		StartCoroutine( UpdateRandCo() );
	}

	public IEnumerator UpdateRandCo()
	{
		yield return new WaitForEndOfFrame();

		if(NDataManager.sm_Instance != null)
			Card_Data = NDataManager.sm_Instance.FindCardData( m_RandCardIndex );
	}
}
