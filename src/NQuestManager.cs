/*
 * Runs the quest map scene. On start it records the stage it came from, marks the session as being
 * in the quest stage, and pushes that stage so ChangeToPreStage can pop back. OpenQuestPage turns
 * a page number counted from 1 into a world-map prefab path, asks NQuestInven for the page data,
 * swaps in the new map and binds each marker to its quest instance. Opening a quest shows either
 * the start dialog or the condition dialog, depending on IsQuestOpen. The remaining methods move
 * the camera and switch scenes through LoadToSceneStage.
 */
using UnityEngine;

public class NQuestManager : NManagerBase {
	public static NQuestManager sm_Instance = null;
	
	public GameObject m_QuestStartDlgPrefab;
	
	public GameObject m_QuestConditionDlgPrefab;
	public GameObject m_QuestNamePrefab;
	

	public NMainCamera m_MainCamera;
	public Vector3 m_ZoomOffset;
	/// <summary>
	/// A value of 0 means no page is shown yet; pages are counted from 1.
	/// </summary>
	protected int m_SelectedQuestPage = 0;	
	public int SelectedQuestPage
	{
		get{ return m_SelectedQuestPage;}
	}
	public string[] m_WorldPathList;

	/// <summary>
	/// Holds the map object in the scene; it is destroyed and replaced on each page change.
	/// </summary>
	[HideInInspector] public NQuestWorldMap m_QuestWorldMap;
	
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start() {
		base.Start();
		
		if(NSession.sm_Session != null)
		{
			// The stage in use before entering is saved in ToSceneStage, then the quest stage is
			// set and pushed onto the session's stage stack.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;			
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Quest;			
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		// The index is fixed at 0, so the first quest toggle is switched on when the root GUI and
		// that toggle exist.
		int toInitIdx = 0;
		if(NSceneQuestRootGui.sm_Instance != null && 
			NSceneQuestRootGui.sm_Instance.m_QuestToggleList != null && 
			toInitIdx >= 0 && toInitIdx < NSceneQuestRootGui.sm_Instance.m_QuestToggleList.Length && 
			NSceneQuestRootGui.sm_Instance.m_QuestToggleList[toInitIdx] != null)
		{
			NSceneQuestRootGui.sm_Instance.m_QuestToggleList[toInitIdx].value = true;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;	
	}
	
	public void InitQuest(int page)
	{
		int toInitPage = page;
		// Page 0 is treated as page 1, the same as in OpenQuestPage.
		if(toInitPage == 0)
		{
			toInitPage = 1;
		}
		
		OpenQuestPage(toInitPage);
	}
	
	public void UpdateQuestState()
	{
		if(m_QuestWorldMap.m_QuestInfoList != null)
		{		
			foreach(NQuestInfoGui qInfo in m_QuestWorldMap.m_QuestInfoList)
			{
				if(qInfo == null) continue;
				
				// Each marker rereads its lock state, for example after quest data has changed.
				qInfo.UpdateQuestInfoGui();
			}
		}		
	}

	public void ChangeToPreStage()
	{
		if(IsScreenFadePresent() == true)
			return;
		
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;
		if(NSession.sm_Session != null)
		{
			// When a session exists, the popped stage overrides the lobby default set just above.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}
		LoadToSceneStage();
	}

	public void ChangeToHero()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
		LoadToSceneStage();
	}

	public void ChangeToDetail()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_BooksDetail;
		LoadToSceneStage();
	}

	public void OpenQuestStartDlg(NQuestInstance questInst)
	{
		if(questInst == null)
		{
			return;
		}
		
		// Open quests get the start dialog bound to the instance; locked ones get the condition
		// dialog.
		bool bOpenQuest = NQuestInstance.IsQuestOpen(questInst, questInst.QuestData);
		if(bOpenQuest == true)
		{
			if(m_QuestStartDlgPrefab != null)
			{
				GameObject objQuestStart = PushDialog(m_QuestStartDlgPrefab);
				NQuestStartDlg  questDlg = objQuestStart.GetComponent<NQuestStartDlg>();
				if(questDlg != null)
  				{
					questDlg.QuestInst = questInst;
  				}                                  		
  			}
  		}
		else
		{
			if(m_QuestConditionDlgPrefab != null)
			{
				GameObject objQuestCondition = PushDialog(m_QuestConditionDlgPrefab);
				NQuestConditionDlg  condDlg = objQuestCondition.GetComponent<NQuestConditionDlg>();
				if(condDlg != null)
				{
					condDlg.QuestInst = questInst;
				}
			}
		}
	}


	void ClearQuestWorldMap()
	{
		if(m_QuestWorldMap != null)
		{
			GameObject.Destroy(m_QuestWorldMap.gameObject);
			m_QuestWorldMap = null;
		}		
	}

	public void OpenQuestPage(int page)
	{
		if(m_WorldPathList == null)
		{
			return;
		}
		
		int toOpenPage = page;
		if(toOpenPage == 0)
		{
			toOpenPage = 1;
		}

		if(NQuestInven.sm_Instance != null)
		{
			// The request runs before the same-page check, so reopening the current page still
			// asks for data; Process_QuestPage ignores pages that are loaded or pending.
			NQuestInven.sm_Instance.Process_QuestPage(toOpenPage);
		}
		
		if(m_SelectedQuestPage == toOpenPage)
		{
			return;
		}
		
		// Page 3 maps to path index 2; a path past the end or a null path returns early with the
		// selection unchanged.
		int useIdx = toOpenPage - 1;
		if(useIdx >= m_WorldPathList.Length || m_WorldPathList[useIdx] == null)
		{
			return;
		}		
		m_SelectedQuestPage = toOpenPage;
		
		// The old map is destroyed before the new prefab loads, so two maps never coexist.
		ClearQuestWorldMap();
		
		GameObject prefab = AssetLoader.LoadAsset<GameObject>(m_WorldPathList[useIdx] , true, GameLoad.CachingType.Mortality_LoadStep);
		if(prefab == null)
		{
			Debug.Log("OpenQuestPage cant path: " + m_WorldPathList[useIdx]);
			return;
		}
		
		GameObject obj = Instantiate(prefab);
		
		if(obj != null)
		{
			m_QuestWorldMap = obj.GetComponent<NQuestWorldMap>();
			if(m_QuestWorldMap == null)
			{
				// A prefab with no NQuestWorldMap is thrown away, and m_QuestWorldMap stays null.
				Destroy(obj);
				return;
			}
			
			// init quest info
			foreach(NQuestInfoGui qInfoGui in m_QuestWorldMap.m_QuestInfoList)
			{
				if(NQuestInven.sm_Instance != null)
				{
	                // If the page data has not arrived yet, this lookup gives null and the setter
	                // falls back to building an instance from m_QuestDataIndex.
	                qInfoGui.QuestInst = NQuestInven.sm_Instance.FindQuestInst(toOpenPage, qInfoGui.m_QuestDataIndex);	
				}
			}
		}		
	}
		
	public void ZoomOut()
	{
		if(m_MainCamera != null &&
			m_QuestWorldMap != null && m_QuestWorldMap.m_CamPos != null && m_QuestWorldMap.m_CamTar != null)
		{
			// The camera moves to the map's m_CamPos and looks at m_CamTar.
			m_MainCamera.SetCameraMove( m_QuestWorldMap.m_CamPos.transform.position, m_QuestWorldMap.m_CamTar.transform.position, false);
		}
	}
	
	public void ZoomIn(int questIdx)
	{
		if(m_MainCamera != null &&
			m_QuestWorldMap != null && m_QuestWorldMap.m_QuestInfoList != null)
		{
			foreach(NQuestInfoGui qInfoGui in m_QuestWorldMap.m_QuestInfoList)
			{
				if(qInfoGui == null) continue;
				
				// Only the first marker with a matching index is used.
				if(questIdx == qInfoGui.m_QuestDataIndex)
				{
					m_MainCamera.SetCameraMove( qInfoGui.transform.position + this.m_ZoomOffset, qInfoGui.transform.position, false);
					break;
				}
			}
		}
	}
}
