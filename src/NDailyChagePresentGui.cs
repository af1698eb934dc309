using UnityEngine;

/// <summary>
/// Day change transition of the daily dungeon screen: the world chapter transition, reporting its
/// covered state to the daily screen instead of the world map.
/// </summary>
public class NDailyChagePresentGui : NWorldChapterChangePresentGui
{
	public override void OnNotify_EndOfVisible()
	{
		if (m_Covering == false)
		{
			gameObject.SetActive(false);
			return;
		}

		if (NSceneDailyDungeonRootGui.sm_Instance != null)
			NSceneDailyDungeonRootGui.sm_Instance.OnNotify_ChapterChangePresent(true);
	}
}
