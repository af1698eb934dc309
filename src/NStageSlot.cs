/*
 * Shows one stage slot on the 3D adventure map and opens that stage's start dialog when the player
 * taps it. UpdateStageSlot must run first: it stores the chapter and 1-based slot number, then
 * works out the slot's state from the player's progress and sets the crystal objects and materials
 * to match. Tap events arrive from EasyTouch while the component is enabled. A tap that also hits
 * a UI collider is dropped unless that collider's tag is in the pass-through list.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class NStageSlot : MonoBehaviour
{
	/// <summary>
	/// Set only by UpdateStageSlot and used only to pick the visuals there; the tap handler does
	/// not read it, so a tap reaches the start dialog whatever the state.
	/// </summary>
	private NStageSlotState m_StageSlotState;

	public GameObject m_OpenCrystal;
	public GameObject m_CloseCrystal;
	public Renderer[] m_CrystalRdList;
	public Renderer[] m_CrystalTrRdList;
	/// <summary>
	/// Tags of UI colliders that let a tap through to this slot. When the list is null or empty,
	/// any UI hit blocks the tap instead.
	/// </summary>
	public string[] m_ThroughGuiTagList;

	private int m_ChapterIndex;
	/// <summary>
	/// 1-based slot number (slotIdx + 1), passed as-is to OpenStartAdventureGameDlg and
	/// FindStageData.
	/// </summary>
	private int m_StageSlot;
	private int m_StageIndex;

	public int ChapterIndex {
		get {return m_ChapterIndex;}
	}

	public int StageSlot {
		get { return m_StageSlot; }
	}

	public int StageIndex {
		get { return m_StageIndex; }
	}

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Paired with UnsubscribeEvent in OnDisable and OnDestroy, so a disabled slot gets no taps and
	/// re-enabling does not add the handler twice.
	/// </summary>
	void OnEnable() {
		EasyTouch.On_SimpleTap += On_SimpleTap;
	}

	void OnDisable() {
		UnsubscribeEvent();
	}  

	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent() {
		EasyTouch.On_SimpleTap -= On_SimpleTap;
	}

	/// <summary>
	/// Every enabled slot gets every tap, so each slot first drops taps whose picked object is some
	/// other object.
	/// </summary>
	void On_SimpleTap(Gesture gesture) {
		if(gesture.pickedObject == null  ||
		   gesture.pickedObject != this.gameObject)
		{
			return;
		}

		// True means the tap is taken as landing on UI and is dropped.
		bool bRetCheck = false;
		if(m_ThroughGuiTagList != null &&
		   m_ThroughGuiTagList.Length > 0)
		{
			UICamera.Raycast(gesture.position);
			if(UICamera.lastHit.collider != null)
			{
				GameObject targetObj = UICamera.lastHit.collider.gameObject;
				if(targetObj != null)
				{
					bool tagFlag = false;
					foreach(var tag in m_ThroughGuiTagList)
					{
						if(targetObj.tag == tag)
						{
							tagFlag = true;
							break;
						}
					}
					
					// For example, with the list holding one tag, a UI hit on a collider with that
					// tag passes through, and a hit on any other collider blocks the tap.
					if(tagFlag == false)
					{
						bRetCheck = true;
					}
					else
					{
						bRetCheck = false;
					}
				}
			}
		}
		else
		{
			// With no pass-through tags, any UI raycast hit blocks the tap.
			bool retFlag = UICamera.Raycast(gesture.position);
			if(retFlag == true)
			{
				bRetCheck = true;
			}
		}
		
		if(bRetCheck == true)
		{
			return;
		}

		if(NAdventureManager.sm_Instance != null)
		{
			NAdventureManager.sm_Instance.OpenStartAdventureGameDlg(m_ChapterIndex, m_StageSlot);
		}
	}

	public void UpdateStageSlot(NAdvWorldMap advWorldMap, int slotIdx, int nextChapter, int nextSlot,
	                            int lastClearSlot, bool clearLevelOfDifficulty)
	{
		m_ChapterIndex = advWorldMap.m_Chapter;
		m_StageSlot = slotIdx + 1;

		if(NDataManager.sm_Instance)
		{
			// If no stage data is found, m_StageIndex keeps whatever value it had before.
			NStageData stageData = NDataManager.sm_Instance.FindStageData(NUserInstance.sm_Instance.LastAdvWorld,
			                                                              m_ChapterIndex, m_StageSlot,
			                                                              (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
			if(stageData != null)
			{
				m_StageIndex = (int)stageData.m_StageIndex;
			}
		}

		// A cleared difficulty opens every slot. Otherwise the slot is compared with the next
		// chapter and slot. Example with nextChapter 2 and nextSlot 3 in chapter 2: slotIdx 2
		// gives Try, or OpenNew when lastClearSlot is also 3; slotIdx 0 or 1 gives Clear; slotIdx
		// 3 and above gives Close. Earlier chapters give Open and later ones Close.
		if(clearLevelOfDifficulty == true)
		{
			m_StageSlotState = NStageSlotState.Open;
		}
		else
		{
			if(advWorldMap.m_Chapter == nextChapter)
			{
				if(slotIdx+1 == nextSlot)
				{
					if(slotIdx+1 == lastClearSlot)
					{
						m_StageSlotState = NStageSlotState.OpenNew;
					}
					else
					{
						m_StageSlotState = NStageSlotState.Try;
					}
				}
				else if(slotIdx < nextSlot)
				{
					m_StageSlotState = NStageSlotState.Clear;
				}
				else
				{
					m_StageSlotState = NStageSlotState.Close;
				}
			}
			else if(advWorldMap.m_Chapter < nextChapter)
			{
				m_StageSlotState = NStageSlotState.Open;
			}
			else if(advWorldMap.m_Chapter > nextChapter)
			{
				m_StageSlotState = NStageSlotState.Close;
			}
		}

		switch(m_StageSlotState)
		{
		case NStageSlotState.Close:
		{
			if(m_OpenCrystal != null)
			{
				m_OpenCrystal.SetActive(false);
			}
			if(m_CloseCrystal != null)
			{
				m_CloseCrystal.SetActive(true);
			}
			if(m_CrystalRdList != null &&
			   advWorldMap.m_CloseMaterial != null)
			{
				foreach(Renderer rd in m_CrystalRdList)
				{
					rd.material = advWorldMap.m_CloseMaterial;
				}
			}
			if(m_CrystalTrRdList != null &&
			   advWorldMap.m_CloseTrMaterial != null)
			{
				foreach(Renderer rd in m_CrystalTrRdList)
				{
					rd.material = advWorldMap.m_CloseTrMaterial;
				}
			}
		}
		break;

		case NStageSlotState.Open:
		{
			if(m_OpenCrystal != null)
			{
				m_OpenCrystal.SetActive(true);
			}
			if(m_CloseCrystal != null)
			{
				m_CloseCrystal.SetActive(false);
			}
			if(m_CrystalRdList != null &&
			   advWorldMap.m_OpenMaterial != null)
			{
				foreach(Renderer rd in m_CrystalRdList)
				{
					rd.material = advWorldMap.m_OpenMaterial;
				}
			}
			if(m_CrystalTrRdList != null &&
			   advWorldMap.m_OpenTrMaterial != null)
			{
				foreach(Renderer rd in m_CrystalTrRdList)
				{
					rd.material = advWorldMap.m_OpenTrMaterial;
				}
			}
		}
		break;

		case NStageSlotState.Try:
		{
			if(m_OpenCrystal != null)
			{
				m_OpenCrystal.SetActive(true);
			}
			if(m_CloseCrystal != null)
			{
				m_CloseCrystal.SetActive(false);
			}
			if(m_CrystalRdList != null &&
			   advWorldMap.m_OpenMaterial != null)
			{
				foreach(Renderer rd in m_CrystalRdList)
				{
					rd.material = advWorldMap.m_OpenMaterial;
				}
			}
			if(m_CrystalTrRdList != null &&
			   advWorldMap.m_OpenTrMaterial != null)
			{
				foreach(Renderer rd in m_CrystalTrRdList)
				{
					rd.material = advWorldMap.m_OpenTrMaterial;
				}
			}

			// Only Try spawns the slot effect. It is parented to this slot at its local origin,
			// and the new instance replaces the reference held in m_AdvSlotEffObj.
			if(NSceneAdventureRootGui.sm_Instance != null &&
			   NSceneAdventureRootGui.sm_Instance.m_AdvSlotEff != null)
			{
				NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj = Instantiate(NSceneAdventureRootGui.sm_Instance.m_AdvSlotEff);
				if(NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj != null)
				{
					NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj.transform.parent = transform;
					NSceneAdventureRootGui.sm_Instance.m_AdvSlotEffObj.transform.localPosition = Vector3.zero;
				}
			}
		}
		break;

		// OpenNew shows the closed crystal and Clear shows the open one. Neither case changes
		// renderer materials, so the slot keeps the materials it already had.
		case NStageSlotState.OpenNew:
		{
			if(m_OpenCrystal != null)
			{
				m_OpenCrystal.SetActive(false);
			}
			if(m_CloseCrystal != null)
			{
				m_CloseCrystal.SetActive(true);
			}
		}
		break;

		case NStageSlotState.Clear:
		{
			if(m_OpenCrystal != null)
			{
				m_OpenCrystal.SetActive(true);
			}
			if(m_CloseCrystal != null)
			{
				m_CloseCrystal.SetActive(false);
			}
		}
		break;
		}

	}
}
