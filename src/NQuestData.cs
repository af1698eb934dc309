/*
 * Holds one quest definition, with prerequisite quests, required card groups, a stage and
 * selectable rewards, and turns its keys into localized text and a loaded atlas.
 */
using System;
using System.Collections.Generic ;
using UnityEngine;

public class NQuestData 
{
	// 후속전략시 임시로 넣은 퀘스트.
	public class NNeedQuestTalk
	{
		public Int32 m_QuestIndex ;
		public Int32 m_CutSceneId ;
		public Int32 m_CutTalkId ;
	};

	public class NSelectReward
	{
		public NItemData m_ItemData;
		public Int32 m_Count;
	}

	public int m_QuestIndex ;	// 고유 인덱스
	public int m_QuestPage ;	// 퀘스트 엔피씨
	public int[] m_NeedQuestList ; // 선행퀘스트 목록.
	public int[] m_NeedCardGroupList;

	public List<NNeedQuestTalk> m_NeedQuestTalk;

	public string m_Subject;	// 표면에 나타날 퀘스트 내용.
	public string m_Desc ;		// 풀어진 질문들.

	public string m_SpriteName ;	// 퀘스트시 나타날 캐릭터 미니 대사 스프라이트.
	public int m_AtlasID;

	public NStageData m_StageData;

	public List<NSelectReward> m_SelectRewardList;

	/// <summary>
	/// Resolves m_AtlasID to a path through the string table and loads that prefab through
	/// AssetLoader with the load-step caching type. It returns the prefab's UIAtlas component; an
	/// empty path, a failed load or a missing component gives null.
	/// </summary>
	public UIAtlas GetAtlas()
	{
		string strPath = NDataManager.sm_Instance.FindStringDataMap(m_AtlasID);
		if (string.IsNullOrEmpty(strPath))
		{
			return null;
		}
		UIAtlas atlas = null;
		GameObject ao = AssetLoader.LoadAsset<GameObject>(strPath, true, GameLoad.CachingType.Mortality_LoadStep);
		if (ao != null)
		{
			atlas = ao.GetComponent<UIAtlas>();
		}
		return atlas;
	}

	public string GetDescNs()
	{
		return NUtil.Localize(m_Desc);
	}

	public string GetSubjectNS()
	{
		return NUtil.Localize(m_Subject);
	}
} ;
