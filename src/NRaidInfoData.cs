/// <summary>
/// A raid boss of the table and the stage it is fought in.
/// </summary>
public class NRaidInfoData
{
	public int m_Id;
	public int m_Level;
	public int m_StageIdx;
	public NAttribute m_Attribute;
	public string m_AbilityDesc;
	public string m_ExplanationDesc;

	/// The difficulty of the raid's stage; Easy when the stage is unknown.
	public NLevelOfDifficulty GetLevelOfDifficulty()
	{
		NStageData stage = (NDataManager.sm_Instance != null) ? NDataManager.sm_Instance.FindStageData(m_StageIdx) : null;
		return (stage != null) ? stage.m_LevelOfDifficulty : NLevelOfDifficulty.Easy;
	}
}
