using System;

/// <summary>
/// One stage of a daily dungeon at one difficulty.
/// </summary>
public class NDailyDungeonStageData
{
	public NLevelOfDifficulty difficulty;
	public int stageId;

	/// Reads a difficulty by name or number; anything else is Easy.
	public static NLevelOfDifficulty StrToNDifficultyType(string str)
	{
		NLevelOfDifficulty level;
		return Enum.TryParse(str, true, out level) ? level : NLevelOfDifficulty.Easy;
	}
}
