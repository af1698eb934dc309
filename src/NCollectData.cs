/*
 * Serializable record of one collection entry: index, category, type, name and description
 * strings, reward id, card ids and a job-to-integer map.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NCollectData
{	
	public int m_Index;
	public int m_Catergory;
	public NCollect m_CollectType;
	public string m_NameNS;
	public string m_DescNS;
	public int m_RewardID;
	public List<int> m_Cards = new List<int>();
	public Dictionary<NJobType, int> m_Jobs = new Dictionary<NJobType, int>();
}
