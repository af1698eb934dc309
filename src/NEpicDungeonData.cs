using System.Collections.Generic;

/// <summary>
/// An epic dungeon chapter: one stage for each difficulty.
/// </summary>
public class NEpicDungeonData
{
	public class NEpicDungeonDataInfo
	{
		public NLevelOfDifficulty m_LevelOfDifficulty;
		public int m_StageIndex;
	}

	public int m_Index;
	public List<NEpicDungeonDataInfo> m_DungeonDataList = new List<NEpicDungeonDataInfo>();

	/// The stage of the first entry at that difficulty; null if none or no data manager.
	public NStageData GetEpicStageData(NLevelOfDifficulty levelOfDifficulty)
	{
		if (NDataManager.sm_Instance == null)
			return null;
		NEpicDungeonDataInfo info = m_DungeonDataList.Find(s => s.m_LevelOfDifficulty == levelOfDifficulty);
		return (info != null) ? NDataManager.sm_Instance.FindStageData(info.m_StageIndex) : null;
	}
}
