/*
 * Caches quest instances for each quest page, with one instance in this object. A page is
 * requested once through Process_QuestPage, which marks it pending and starts the session's load
 * coroutine. When data arrives, SetQuestPage builds the page from the server records plus every
 * defined quest the server did not send, then recomputes the locks. Lookups search one page or all
 * pages by BaseInfo.quest_index, and Clear resets both the cache and the pending marks.
 */
using UnityEngine;
using System.Collections.Generic;

public class NQuestInven : MonoBehaviour {	
	public static NQuestInven sm_Instance = null;
	
	/// <summary>
	/// Holds page number to instance list; a key being present means the page is loaded.
	/// </summary>
	protected Dictionary<int, List<NQuestInstance>> m_QuestInstMap = null;	
	/// <summary>
	/// Holds the pages already requested; entries are never removed when a page loads, only by
	/// Clear.
	/// </summary>
	protected List<int> m_Dirty_QuestPage = new List<int>();
	
	void Awake()
	{
		sm_Instance = this;
		
		m_QuestInstMap = new Dictionary<int, List<NQuestInstance>>();
	}

	void Start () {		
	}
	
	void OnDestroy()
	{
		sm_Instance = null;
	}

	public void Clear()
	{		
		m_QuestInstMap.Clear();
		m_Dirty_QuestPage.Clear();
	}

	void Update () {	
	}
		
	public bool Process_QuestPage(int questPage)
	{
		// Loaded or already requested pages are not requested again; true is returned whenever the
		// page is newly marked, even with no session.
		if(m_QuestInstMap.ContainsKey(questPage) == true)
			return false;
		
		if(m_Dirty_QuestPage.Contains(questPage) == false)
		{
		m_Dirty_QuestPage.Add (questPage);
			if(NSession.sm_Session != null)
			{
				StartCoroutine(NSession.sm_Session.Process_QuestPage(questPage));
			}
			return true;
		}		
		return false;
	}
	
	public bool ExistQuestPage(int pageIdx)
	{
		return m_QuestInstMap.ContainsKey(pageIdx);
	}
	
	public void SetQuestPage(int questPage, List<NetQuestInfo> questList)
	{
		List<NQuestData> tempList = NDataManager.sm_Instance.GetQuestDataList(questPage);
		List<NQuestInstance> newList = new List<NQuestInstance>();
				
		if(questList != null) {
			for(int i = 0 ; i < questList.Count ; ++i)
			{
				NetQuestInfo data = questList[i];
				if(data == null)
				{
					continue;
				}
				
				// Every non-null server record becomes an instance, whether or not a definition
				// matches it.
				NQuestInstance qInst = new NQuestInstance(data);
				newList.Add(qInst);
				
				// Matched definitions are struck off; for example, with definitions 1, 2 and 3 and
				// server records 1 and 3, only 2 is left for the loop below.
				NQuestData qData = tempList.Find((NQuestData questData) =>{
					return questData.m_QuestIndex == data.quest_index;
				});
				if(qData != null)
				{
					tempList.Remove(qData);
				}
			}
		}
		
		foreach(NQuestData questdata in tempList)
		{
			NQuestInstance unknownQuest = new NQuestInstance(questdata);
			// Copies the index into the record so FindQuestInst, which matches on
			// BaseInfo.quest_index, can find this placeholder.
			unknownQuest.BaseInfo.quest_index = questdata.m_QuestIndex;
			newList.Add(unknownQuest);
		}
		
		// The page must be in the map before the lock pass, since ComputeQuestLock finds needed
		// quests through FindQuestInst on this page.
		m_QuestInstMap[questPage] = newList;		
		UpdateQuestCondition(questPage);
	}
	
	public void AddQuestInst(int questPage, NQuestInstance questInst)
	{		
		// An instance whose index already exists on the page is ignored, so repeated adds are
		// skipped.
		NQuestInstance find = FindQuestInst(questPage, questInst.QuestIndex);
		if(find == null)
		{
			List<NQuestInstance> questInstList = null;
			if(m_QuestInstMap.ContainsKey(questPage) == true)
			{
				questInstList = m_QuestInstMap[questPage];
			}
			else
			{
				questInstList = new List<NQuestInstance>();
				m_QuestInstMap[questPage] = questInstList;
			}
			questInstList.Add(questInst);
		}
	}
		
	public void UpdateQuestCondition(int questPage)
	{
		if(m_QuestInstMap.ContainsKey(questPage) == false)
		{
			return;
		}
		List<NQuestInstance> questInstList = m_QuestInstMap[questPage];
		if(questInstList == null)
		{
			return ;
		}
		foreach(NQuestInstance qInst in questInstList)
		{
			qInst.ComputeQuestLock();
		}
	}
	
	/// <summary>
	/// Returns the first match in dictionary enumeration order when the same index appears on more
	/// than one page.
	/// </summary>
	public NQuestInstance FindQuestInst(int questDataIndex)
	{
		foreach(KeyValuePair<int, List<NQuestInstance>> keyPair in m_QuestInstMap)
		{
			NQuestInstance findInst = keyPair.Value.Find( (NQuestInstance quest) => {
				return quest.BaseInfo.quest_index == questDataIndex;
			} );
			if(findInst != null)
			{
				return findInst;
			}
		}
		return null;
	}
	
	public NQuestInstance FindQuestInst(int questpage, int questDataIndex)
	{
		if(m_QuestInstMap.ContainsKey(questpage) == false)
		{
			return null;
		}
		NQuestInstance findInst = m_QuestInstMap[questpage].Find( (NQuestInstance quest) => {
			return quest.BaseInfo.quest_index == questDataIndex;
		} );
		return findInst;		
	}
	
	public bool IsQuestDone(int questDataIndex)
	{
		NQuestInstance qInst = FindQuestInst(questDataIndex);
		if(qInst == null)
		{
			return false;
		}
		return qInst.QuestDone;
	}
	
	public int GetQuestTalkId(int questDataIndex, int cutSceneId, int cutStep)
	{
		NQuestInstance qInst = FindQuestInst(questDataIndex );
		if(qInst != null && qInst.BaseInfo.quest_select_list != null)
		{
			foreach(NetQuestSelectElement qEle in qInst.BaseInfo.quest_select_list)
			{
				if(qEle == null)
					continue;
				
				if(qEle.talk_scene == cutSceneId && qEle.talk_step == cutStep)
				{
					return qEle.talk_index;
				}
			}
		}
		// Returns -1 when the quest, its list or a matching scene and step is missing.
		return -1;
	}
}
