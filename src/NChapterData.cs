/*
 * Describes one chapter: its world, its number, per-difficulty star reward lists and up to four
 * stage lists.
 */
using System;
using System.Collections.Generic ;

public class NChapterData
{
	public Int32 m_ChapterIndex ;

	public NAdvStageDepth m_World ;	
	public Int32 m_Chapter ;

	public string m_ChapterName ;

	public List <Int32> m_StarReward_Easy = new List<Int32> () ;
	public List <Int32> m_StarReward_Normal = new List<Int32> () ;
	public List <Int32> m_StarReward_Hell = new List<Int32> () ;

	/// <summary>
	/// The four slots start null, so GetStagetList returns null for an unfilled slot as well as for
	/// an index of 4 or more.
	/// </summary>
	public List <NStageData>[] m_StageList = new List<NStageData>[4];

	public List<NStageData> GetStagetList(int index)
	{
		// condition에 의해 각 Stage의 위치가 변하면서 Sub Page를 선택하기 위해 index를 추가.
		if (m_StageList != null && index < m_StageList.Length)
		{
			return m_StageList[index];
		}
		return null;
	}

} ;
