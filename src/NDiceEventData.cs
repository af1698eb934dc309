/*
 * Serializable record linking a dice event id to a jump id and a reward id.
 */
using UnityEngine;

[System.Serializable]
public class NDiceEventData 
{
	public int m_Id;
	public int m_JumpId;
	public int m_RewardId;
}
