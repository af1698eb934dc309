/*
 * Joins a server quest record (NetQuestInfo) with its static definition (NQuestData) and works out
 * whether the quest is unlocked. A quest unlocks when each positive needed-quest index names a
 * done quest on the same page in NQuestInven, and each needed card group is held by one of troops
 * 1 to 3. ComputeQuestLock stores that result in QuestLock, while IsQuestOpen checks again live
 * and counts a done quest as open. Dialogue choices are kept in two places: server choices inside
 * BaseInfo.quest_select_list, and a local talk history in a private list that is never written
 * into BaseInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class NQuestInstance
{
	/// <summary>
	/// QuestDone and the selection list read and write through this record, so replacing BaseInfo
	/// replaces both.
	/// </summary>
	protected NetQuestInfo _baseInfo = null;	
	public NQuestInstance() : this(new NetQuestInfo())
	{
	}

	protected readonly NQuestData _questData;
	/// <summary>
	/// Starts locked; only a ComputeQuestLock pass in which every check succeeds clears it.
	/// </summary>
	protected bool m_QuestLock = true;

	public NQuestInstance(NetQuestInfo baseInfo)
	{
		_baseInfo = baseInfo;
		
		this._questData = NDataManager.sm_Instance.FindQuestDataMap(baseInfo.quest_index);
		// A missing definition is kept as null and logged; QuestIndex then returns 0.
		if(this._questData == null)
		{
			Debug.Log("NQuestInstance::QuestData cant find::QuestIndex:: " + baseInfo.quest_index.ToString());
		}
	}
	public NQuestInstance(NQuestData questData)
	{
		// quest_index is left unset here; NQuestInven.SetQuestPage sets it afterward, because
		// lookups match on BaseInfo.quest_index.
		_baseInfo = new NetQuestInfo();
		this._questData = questData;
	}
	public NetQuestInfo BaseInfo
	{
		get{
			return _baseInfo;
		}
		set
		{
			_baseInfo = value;
		}
	}
	
	public NQuestData QuestData
	{
		get{ return _questData; }
	}

	public bool QuestLock{
		get { return m_QuestLock; }
	}
	public bool QuestDone{
		get { return _baseInfo.quest_done; }
		set{ _baseInfo.quest_done = value; }
	}
	/// <summary>
	/// Read from the definition, not from BaseInfo, so it can differ from BaseInfo.quest_index.
	/// </summary>
	public int QuestIndex
	{
		get{ 
			if(_questData != null)
			{
				return _questData.m_QuestIndex;
			}
			return 0;
		}
	}
	public void ComputeQuestLock()
	{
		// Reset to locked first, so every early return below leaves the quest locked.
		m_QuestLock = true;
		if(_questData == null)
		{
			return;
		}
		
		if(_questData.m_NeedQuestList != null)
		{
			foreach(int needQ in _questData.m_NeedQuestList)
			{
				if(needQ <= 0)
					continue;
				
				// Needed quests are looked up only on this quest's own page.
				NQuestInstance needQuest = NQuestInven.sm_Instance.FindQuestInst(_questData.m_QuestPage, needQ);
				if( (needQuest == null) || (needQuest.QuestDone == false) )
				{
					return ;
				}
			}		
		}
		
		if(_questData.m_NeedCardGroupList != null)
		{
			foreach(int cardGid in _questData.m_NeedCardGroupList)
			{
				bool bContains = false;
				// The group counts as held if any of troops 1 to 3 holds it; for example, a group
				// held only by troop 3 is found when i is 3.
				for(int i = 1 ; i <= 3 ; ++i)
				{
					if(NCardTroopInven.sm_Instance.TroopDic.ExistCardGroup( (NTroopsNo)i, cardGid) == true)
					{
						bContains = true;
						break;
					}					
				}
				if(bContains == false)
				{
					return ;
				}
			}
		}
		// Reached only when every check passes; null or empty need lists unlock the quest.
		m_QuestLock = false;
	}
	
	public static bool QuestTry()
	{
		return false;
	}
	
	/// <summary>
	/// A done quest is always open. Otherwise the same rules as ComputeQuestLock apply, but
	/// evaluated live; zero or negative needed-quest entries are skipped as empty slots.
	/// </summary>
	public static bool IsQuestOpen(NQuestInstance questInst, NQuestData questData)
	{
		if(questInst != null)
		{
			if(questInst.QuestDone)
			{
				return true;
			}
		}
		// With null data both flags stay true, so the quest counts as open.
		bool open1 = true;
		bool open2 = true;
		
		if(questData != null)
		{
			if(questData.m_NeedQuestList != null)
			{
				foreach(int needQ in questData.m_NeedQuestList)
				{
					if(needQ <= 0)
						continue;
					NQuestInstance needQuest = null;
					// Without the inventory, needQuest stays null, so any positive needed quest
					// closes the quest.
					if(NQuestInven.sm_Instance)
					{
						needQuest = NQuestInven.sm_Instance.FindQuestInst(questData.m_QuestPage, needQ);
					}
					
					if( (needQuest == null) || (needQuest.QuestDone == false) )
					{
						open1 = false;
						break;
					} 								
				}
			}
			
			if(questData.m_NeedCardGroupList != null)
			{
				foreach(int cardGid in questData.m_NeedCardGroupList)
				{
					bool bContains = false;
					for(int i = 1 ; i <= 3 ; ++i)
					{
						if(NCardTroopInven.sm_Instance.TroopDic.ExistCardGroup( (NTroopsNo)i, cardGid) == true)
						{
							bContains = true;
							break;
						}					
					}
					if(bContains == false)
					{
						open2 = false;
						break;
					}
				}
			}
		}
		
		if(open1 == true && open2 == true)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first element with this scene and step, or null when there is no list.
	/// </summary>
	public  NetQuestSelectElement FindQuestSelectElement(int cutSceneId, int saveTalkId)
	{
		if(BaseInfo.quest_select_list != null)
		{
			return BaseInfo.quest_select_list.Find( (NetQuestSelectElement selected) =>
			{
				return selected.talk_scene == cutSceneId && selected.talk_step == saveTalkId;
			} );
		}
		return null;
	}
	
	public  void AddQuestSelectElement(int cutSceneId, int talkStep, int talkSlot)
	{
		// Works as an upsert keyed on scene and step: adding (5,2,0) and then (5,2,1) leaves one
		// element whose talk_index is 1.
		NetQuestSelectElement qSelect = FindQuestSelectElement(cutSceneId, talkStep);
		if(qSelect == null)
		{
			qSelect = new NetQuestSelectElement();
			if(BaseInfo.quest_select_list == null)
			{
				BaseInfo.quest_select_list = new List<NetQuestSelectElement>();
			}
			BaseInfo.quest_select_list.Add(qSelect);
		}
		if(qSelect != null)
		{
			qSelect.talk_scene = cutSceneId;
			qSelect.talk_step = talkStep;
			qSelect.talk_index = talkSlot;
		}
	}
	
	/// <summary>
	/// Created on first add and kept only in memory, apart from the server record.
	/// </summary>
	private List<NetQuestSelectElement> m_LocalTalkList = null;
	public NetQuestSelectElement FindLocalTalk(int sceneId, int talkStep, int talkSlot)
	{	if(m_LocalTalkList == null)
		{
			return null;
		}
		return m_LocalTalkList.Find( (NetQuestSelectElement qTalk) =>
		{
			return qTalk.talk_scene == sceneId && qTalk.talk_step == talkStep && qTalk.talk_index == talkSlot;
		} );
	}
	public NetQuestSelectElement FindLocalTalk(int sceneId, int talkStep)
	{	if(m_LocalTalkList == null)
		{
			return null;
		}
		return m_LocalTalkList.Find( (NetQuestSelectElement qTalk) =>
		{
			return qTalk.talk_scene == sceneId && qTalk.talk_step == talkStep;
		} );
	}

	public void AddLocalTalk(int cutSceneId, int cutStep, int talkSlot)
	{
		if(m_LocalTalkList == null)
		{
			m_LocalTalkList = new List<NetQuestSelectElement>();
		}
		// Keyed on all three values, so (5,2,0) and (5,2,1) are both stored; the two-argument
		// FindLocalTalk returns whichever was added first.
		if(FindLocalTalk(cutSceneId, cutStep, talkSlot) == null)
		{
			NetQuestSelectElement newTalk = new NetQuestSelectElement();
			newTalk.talk_scene = cutSceneId;
			newTalk.talk_step = cutStep;
			newTalk.talk_index = talkSlot;
			m_LocalTalkList.Add(newTalk);
		}
	}
}
