/*
 * Drives one quest marker on the quest world map: it shows an open or a closed look for its quest,
 * owns a floating name label, and reacts to taps on itself. Setting QuestInst redraws the marker
 * at once; with no instance set, the marker builds one from m_QuestDataIndex. A tap that hits this
 * object, and not a UI widget, zooms the camera onto the marker and asks NQuestManager to open a
 * dialog for the quest. The tap handler is added in OnEnable and removed in OnDisable and
 * OnDestroy.
 */
using UnityEngine;

public class NQuestInfoGui : MonoBehaviour {	
	public GameObject m_OpenObj;
	public GameObject m_CloseObj;
	public int m_QuestDataIndex = 0;
	protected NQuestInstance m_QuestInst = null;
	public NQuestInstance QuestInst
	{
		get { return m_QuestInst; }
		// The setter redraws straight away, so assigning null also redraws and falls back to the
		// m_QuestDataIndex lookup.
		set 
		{
			m_QuestInst = value;
			UpdateQuestInfoGui();
		}
	}

	private NQuestNameGui m_QuestNameGui = null;

	void Start () {
	}

	void OnEnable()
	{
		// The EasyTouch tap event is static and holds a delegate to this instance, so it is paired
		// with the removal on disable to stop hidden markers from getting taps.
		HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap += On_SimpleTap;	
	}

	void OnDisable()
	{
		UnsubscribeEvent();
	}
	void OnDestroy()
	{
		// Removing a delegate that is not subscribed does nothing in C#, so a second removal after
		// OnDisable is harmless.
		UnsubscribeEvent();
		
		// The label is a separate object pushed by the manager, so it is not destroyed along with
		// this marker and must be destroyed here.
		if(m_QuestNameGui != null)
		{
			GameObject.Destroy(m_QuestNameGui.gameObject);
			m_QuestNameGui = null;
		}
	}

	void UnsubscribeEvent()
	{
		HedgehogTeam.EasyTouch.EasyTouch.On_SimpleTap -= On_SimpleTap;
	}

	void Update () {
	}
	
	void On_SimpleTap( HedgehogTeam.EasyTouch.Gesture gesture )
	{
		// Every enabled marker gets every tap, so each one ignores taps that picked some other
		// object.
		if (gesture.pickedObject == null || gesture.pickedObject != gameObject)
		{
			return;
		}
		
		// A tap that lands on an NGUI widget is left to the UI, so it does not also open a quest
		// through the marker behind it.
		if(UICamera.Raycast(gesture.position))
		{
			return;
		}

		OnClick_OpenQuestStartDlg();
	}
	

	public void OnClick_OpenQuestStartDlg()
	{
		if(NQuestManager.sm_Instance == null)
		{
			return;
		}
		// While a start dialog exists, taps open nothing, so only one can be open at a time.
		if(NQuestStartDlg.sm_Instance != null)
		{
			return;
		}

		// The camera zooms whether the manager then shows the start dialog or the condition
		// dialog.
		ZoomQuestCrystal();
		NQuestManager.sm_Instance.OpenQuestStartDlg(m_QuestInst);		
	}

	public void ZoomQuestCrystal()
	{
		if(NQuestManager.sm_Instance != null && NQuestManager.sm_Instance.m_MainCamera != null)
		{
			// The camera moves to the marker position plus m_ZoomOffset and looks at the marker
			// itself.
			NQuestManager.sm_Instance.m_MainCamera.SetCameraMove( this.transform.position + NQuestManager.sm_Instance.m_ZoomOffset, this.transform.position, false);
		}
		if(NSceneQuestRootGui.sm_Instance != null && NSceneQuestRootGui.sm_Instance.m_TgZoom != null)
		{
			NSceneQuestRootGui.sm_Instance.m_TgZoom.value = false;
		}
	}

	public void UpdateQuestInfoGui()
	{
		NQuestData qData = null;
		
		// With an instance set, the data comes from it; otherwise a new instance is built from the
		// index lookup, so later calls take the first branch.
		if(m_QuestInst != null)
		{
			qData = m_QuestInst.QuestData;
		}
		else
		{
			qData = NDataManager.sm_Instance.FindQuestDataMap(m_QuestDataIndex);
			m_QuestInst = new NQuestInstance(qData);
		}
		
		// When no quest data exists, the marker shows its closed look and no name label is made.
		if(qData == null)
		{
			if(m_OpenObj != null)
			{
				m_OpenObj.SetActive(false);
			}			
			if(m_CloseObj != null)
			{
				m_CloseObj.SetActive(true);
			}
			return;
		}
		
		// Exactly one of the open and closed objects ends up active, for example open active and
		// closed inactive when the quest is open.
		bool bOpenQuest = NQuestInstance.IsQuestOpen(m_QuestInst, qData);
		if(m_OpenObj != null)
		{
			if(bOpenQuest)
			{
				m_OpenObj.SetActive(true);
			}
			else
			{
				m_OpenObj.SetActive(false);
			}
		}
		if(m_CloseObj != null)
		{
			if(bOpenQuest)
			{
				m_CloseObj.SetActive(false);
			}
			else
			{
				m_CloseObj.SetActive(true);
			}
		}

		if(NQuestManager.sm_Instance != null && NQuestManager.sm_Instance.m_QuestNamePrefab != null)
		{
			// Each call pushes a new name label; the previous one is destroyed first, and
			// m_QuestNameGui holds only the latest one, which is destroyed in OnDestroy.
			if(m_QuestNameGui != null)
			{
				GameObject.Destroy(m_QuestNameGui.gameObject);
				m_QuestNameGui = null;
			}
			GameObject objQuestName = NQuestManager.sm_Instance.PushDialog(NQuestManager.sm_Instance.m_QuestNamePrefab);
			if(objQuestName != null)
			{
				m_QuestNameGui = objQuestName.GetComponent<NQuestNameGui>();	
				if(m_QuestNameGui)
				{
					m_QuestNameGui.m_AttachObj = gameObject;
					
					if(m_QuestNameGui.m_QuestName != null)
					{
						m_QuestNameGui.m_QuestName.text = qData.GetSubjectNS();
						// Locked quests get a gray name and open ones white, matching the open and
						// closed objects.
						if(bOpenQuest)
						{
							m_QuestNameGui.m_QuestName.color = Color.white;
						}
						else
						{
							m_QuestNameGui.m_QuestName.color = Color.gray;
						}
					}
				}
			}			
		}
	}
}
