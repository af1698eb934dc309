using UnityEngine;

/// <summary>
/// An account skill of the table, bought with m_ActivePrice from m_RequestLevel on.
/// </summary>
public class NAccountSkillData
{
	public int m_Index;
	public string m_NameNs;
	public int m_ActivePrice;
	public int m_RequestLevel;
	public string m_Desc;
	public string m_IconName;
	public int m_IconAtlasIndex;
	public int m_BuffIndex;

	public string NameNS { get { return NUtil.Localize(m_NameNs); } }

	/// The description's {0} is the value of the skill's buff.
	public string GetSkillDesc()
	{
		string desc = NUtil.Localize(m_Desc);
		NBuffData buffData = NDataManager.sm_Instance != null ? NDataManager.sm_Instance.FindBuffData(m_BuffIndex) : null;
		return buffData != null ? string.Format(desc, (float)buffData.m_BuffValue) : desc;
	}

	/// Null when the data manager is missing or the atlas prefab has no UIAtlas.
	public UIAtlas GetItemAtlas()
	{
		if (NDataManager.sm_Instance == null)
			return null;
		string path = NDataManager.sm_Instance.FindStringDataMap(m_IconAtlasIndex);
		GameObject atlasObject = AssetLoader.LoadAsset<GameObject>(path, true, GameLoad.CachingType.Mortality_LoadStep);
		return (atlasObject != null) ? atlasObject.GetComponent<UIAtlas>() : null;
	}
}
