using System;
using System.Collections.Generic;

/// <summary>
/// A daily dungeon: the weekday it opens and its stages by difficulty.
/// </summary>
public class NDailyDungeonData
{
	public int id;
	public string nameNs;
	public DayOfWeek DayOfWeek;
	public List<NDailyDungeonStageData> stageData = new List<NDailyDungeonStageData>();

	/// Reads a weekday by name or number; anything else is Sunday.
	public DayOfWeek StrToDayOfWeekType(string str)
	{
		DayOfWeek day;
		return Enum.TryParse(str, true, out day) ? day : DayOfWeek.Sunday;
	}
}
