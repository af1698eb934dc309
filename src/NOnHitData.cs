/*
 * Serializable on-hit record; reading m_OnHitBuff looks the buff id up through the data manager
 * singleton on every read.
 */
using System;
using UnityEngine;

[System.Serializable]
public class NOnHitData
{
	public int m_OnHitIndex;
	public int m_Mecanim;
	public int m_OnHitBuffId;
	public float m_StopableBaseChance;
	
	public NBuffData m_OnHitBuff
	{
		get{ return NDataManager.sm_Instance.FindBuffData(m_OnHitBuffId); }
	}
}
