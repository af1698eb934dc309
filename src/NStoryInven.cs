using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Story progress per chapter and difficulty (the stars of each slot), as the server last sent it.
/// Missing entries are asked for with AdventureStoryInfo.
/// </summary>
public class NStoryInven : MonoBehaviour
{
	public static NStoryInven sm_Instance = null;

	private Dictionary<int, NetStoryInfo> m_StoryInfoMap = new Dictionary<int, NetStoryInfo>();
	private int m_RequestKey = -1;		// 응답을 기다리는 챕터/난이도

	void Awake()
	{
		sm_Instance = this;
	}

	void OnDestroy()
	{
		sm_Instance = null;
	}

	static int MakeKey(int chapter, NLevelOfDifficulty difficulty)
	{
		return chapter * 100 + (int)difficulty;
	}

	public void Clear()
	{
		m_StoryInfoMap.Clear();
		m_RequestKey = -1;
	}

	public NetStoryInfo FindStoryInfo(int chapter, NLevelOfDifficulty difficulty)
	{
		NetStoryInfo info = null;
		m_StoryInfoMap.TryGetValue(MakeKey(chapter, difficulty), out info);
		return info;
	}

	// Asks for the user's current story chapter and difficulty unless they are held. True while the answer is awaited.
	public bool Request_AdventureStoryInfo()
	{
		if (NUserInstance.sm_Instance == null || NSession.sm_Session == null)
			return false;

		int chapter = NUserInstance.sm_Instance.LastStoryChapter;
		NLevelOfDifficulty difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastStoryLevelOfDifficulty;
		int key = MakeKey(chapter, difficulty);
		if (m_StoryInfoMap.ContainsKey(key))
			return false;

		m_RequestKey = key;
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureStoryInfo(chapter, difficulty));
		return true;
	}

	// The answer to the last request; it replaces what was held for that chapter and difficulty.
	public void AddStoryInfoDirty(NetStoryInfo info)
	{
		if (m_RequestKey < 0 || info == null)
			return;
		m_StoryInfoMap[m_RequestKey] = info;
		m_RequestKey = -1;
	}
}
