/*
 * Drives the 2D GUI widget for one stage slot: its lock, unlock or clear marker, monster overlays,
 * occupation label and slider, and the chain of connector segments. UpdateStageSlotGui works out a
 * state from the chapter and slot progress, may replace it with a monster state from temple
 * occupation data, then calls UpdateStageSlotGuiState to switch child objects to match. In
 * State_UnLockNew, Update reveals the connectors one per wait interval and then moves the state to
 * State_UnLock. The two click handlers use the stored chapter and stage index to open the
 * adventure start dialog or the crystal dungeon dialog.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class NStageSlotGui : MonoBehaviour
{
	public enum NStageSlotGuiState
	{
		State_Lock = 0,
		State_UnLock,
		State_UnLockNew,
		State_Clear,
		State_Monster,
		State_EpicMonster,
	}
	/// <summary>
	/// Starts as State_Lock, the enum's zero value. Update reads it each frame and also changes it
	/// when the connector animation ends.
	/// </summary>
	private NStageSlotGuiState m_StageSlotGuiState;

	public GameObject m_SlotLock;
	public GameObject m_SlotUnLock;
	public GameObject m_SlotClear;

	public GameObject[] m_ConnectList;
	public GameObject[] m_ConnectFlashList;
	public AudioClip m_FlashSound;
	public AudioClip m_SlotUnLockSound;

	public GameObject m_Monster;
	public GameObject m_EpicMonster;

	public UILabel	m_Occupation;
	public UISlider m_OccupationSlider;

	/// <summary>
	/// Index of the next connector segment to light. Update uses it for both connector lists.
	/// </summary>
	private int m_ConnectIdx;
	private float m_ConnectProcTime;
	/// <summary>
	/// Seconds between connector segments during the State_UnLockNew animation.
	/// </summary>
	public float m_ConnectWaitTime;

	private int m_ChapterIndex;
	private int m_StageIndex;

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Runs only in State_UnLockNew. UpdateStageSlotGuiState sets m_ConnectProcTime to the wait
	/// time, so the first segment lights on the first frame. Example: with 3 segments and a wait of
	/// 0.2, segments light at about 0, 0.2 and 0.4 seconds.
	/// </summary>
	void Update() {
		if(m_ConnectList != null && m_StageSlotGuiState == NStageSlotGuiState.State_UnLockNew)
		{
			m_ConnectProcTime += Time.deltaTime;
			// m_ConnectProcTime is reset after each wait, so one segment lights per wait.
			if(m_ConnectProcTime < m_ConnectWaitTime)
			{
				return;
			}
			m_ConnectProcTime = 0.0f;
			
			if(m_ConnectIdx < m_ConnectList.Length)
			{
				if(m_ConnectList[m_ConnectIdx] != null)
				{
					m_ConnectList[m_ConnectIdx].SetActive(true);
				}
			}
			
			// Restarting the alpha and scale tweens from factor 0 replays the flash on each
			// segment as it appears.
			if(m_ConnectIdx < m_ConnectFlashList.Length)
			{
				if(m_ConnectFlashList[m_ConnectIdx] != null)
				{
					m_ConnectFlashList[m_ConnectIdx].SetActive(true);
					TweenAlpha ta = m_ConnectFlashList[m_ConnectIdx].GetComponent<TweenAlpha>();
					if(ta != null)
					{
						ta.tweenFactor = 0.0f;
						ta.enabled = true;
					}
					TweenScale ts = m_ConnectFlashList[m_ConnectIdx].GetComponent<TweenScale>();
					if(ts != null)
					{
						ts.tweenFactor = 0.0f;
						ts.enabled = true;
					}
				}
			}
			
			m_ConnectIdx++;
			// Switching to State_UnLock ends the animation without calling
			// UpdateStageSlotGuiState, so the lit segments and flashes stay as they are.
			if(m_ConnectIdx >= m_ConnectList.Length)
			{
				m_StageSlotGuiState = NStageSlotGuiState.State_UnLock;
			}
		}
	}

	/// <summary>
	/// m_StageIndex is the 1-based slot number. The state rules follow NStageSlot: the slot equal
	/// to nextSlot is new or unlocked, earlier slots are cleared, earlier chapters are cleared, and
	/// later chapters are locked. In the next chapter, a slot past nextSlot matches no branch, so
	/// its state stays as it was.
	/// </summary>
	public void UpdateStageSlotGui(int chapter, int slotIdx, int nextChapter, int nextSlot, int lastClearSlot)
	{
		m_ChapterIndex = chapter;
		m_StageIndex = slotIdx + 1;

		if(chapter == nextChapter)
		{
			if(slotIdx+1 == nextSlot)
			{
				if(slotIdx+1 == lastClearSlot)
				{
					m_StageSlotGuiState = NStageSlotGuiState.State_UnLockNew;
				}
				else
				{
					m_StageSlotGuiState = NStageSlotGuiState.State_UnLock;
				}
			}
			else if(slotIdx < nextSlot)
			{
				m_StageSlotGuiState = NStageSlotGuiState.State_Clear;
			}
		}
		else if(chapter < nextChapter)
		{
			m_StageSlotGuiState = NStageSlotGuiState.State_Clear;
		}
		else if(chapter > nextChapter)
		{
			m_StageSlotGuiState = NStageSlotGuiState.State_Lock;
		}

		// An attacked stage replaces the progress state. Occupation 0 gives State_EpicMonster and
		// any other value gives State_Monster. The occupation value is used even when the stage is
		// not attacked.
		int occupation = 0;
		if(NTempleInven.sm_Instance != null)
		{
			NStageOccupationNet soi = NTempleInven.sm_Instance.GetStageOccupationInfo(slotIdx+1);
			if(soi != null)
			{
				if(soi.attacked == true)
				{
					if(soi.occupation == 0.0f)
					{
						m_StageSlotGuiState = NStageSlotGuiState.State_EpicMonster;
					}
					else
					{
						m_StageSlotGuiState = NStageSlotGuiState.State_Monster;
					}
				}
				occupation = soi.occupation;
			}
		}

		if(m_Occupation != null)
		{
			m_Occupation.text = "" + occupation +"%";
		}
		if(m_OccupationSlider != null)
		{
			float sliderValue = 0.0f;
			// Maps a percentage to the slider range, so 45 gives 0.45. Zero or a negative value
			// gives 0.
			if(occupation > 0)
			{
				sliderValue = occupation/100.0f;
			}
			m_OccupationSlider.value = sliderValue;
		}

		// Applies the state to the child objects. This runs after the occupation override, so a
		// monster state wins over the progress state.
		UpdateStageSlotGuiState();
	}

	private void ShowConnectList(bool show)
	{
		if(m_ConnectList != null)
		{
			foreach(GameObject obj in m_ConnectList)
			{
				if(obj != null)
				{
					obj.SetActive(show);
				}
			}
		}
	}

	private void ShowConnectFlashList(bool show)
	{
		if(m_ConnectFlashList != null)
		{
			foreach(GameObject obj in m_ConnectFlashList)
			{
				if(obj != null)
				{
					obj.SetActive(show);
				}
			}
		}
	}

	private void UpdateStageSlotGuiState()
	{
		switch(m_StageSlotGuiState)
		{
		// Lock hides everything, including the occupation widgets and all connector segments.
		case NStageSlotGuiState.State_Lock:
		{
			if(m_SlotLock != null)
			{
				m_SlotLock.gameObject.SetActive(true);
			}
			if(m_SlotUnLock != null)
			{
				m_SlotUnLock.gameObject.SetActive(false);    
			}
			if(m_SlotClear != null)
			{
				m_SlotClear.gameObject.SetActive(false);    
			}
			if(m_Monster != null)
			{
				m_Monster.gameObject.SetActive(false);
			}
			if(m_EpicMonster != null)
			{
				m_EpicMonster.gameObject.SetActive(false);
			}
			if(m_Occupation != null)
			{
				m_Occupation.gameObject.SetActive(false);
			}
			if(m_OccupationSlider != null)
			{
				m_OccupationSlider.gameObject.SetActive(false);
			}


			ShowConnectList(false);
			ShowConnectFlashList(false);
		}
		break;
			
		case NStageSlotGuiState.State_UnLock:
		{
			if(m_SlotLock != null)
			{
				m_SlotLock.gameObject.SetActive(false);
			}
			if(m_SlotUnLock != null)
			{
				m_SlotUnLock.gameObject.SetActive(true);    
			}
			if(m_SlotClear != null)
			{
				m_SlotClear.gameObject.SetActive(false);    
			}
			if(m_Monster != null)
			{
				m_Monster.gameObject.SetActive(false);
			}
			if(m_EpicMonster != null)
			{
				m_EpicMonster.gameObject.SetActive(false);
			}			
			if(m_Occupation != null)
			{
				m_Occupation.gameObject.SetActive(true);
			}
			if(m_OccupationSlider != null)
			{
				m_OccupationSlider.gameObject.SetActive(true);
			}


			ShowConnectList(true);
			ShowConnectFlashList(false);
		}
		break;

		case NStageSlotGuiState.State_UnLockNew:
		{
			if(m_SlotLock != null)
			{
				m_SlotLock.gameObject.SetActive(false);
			}
			if(m_SlotUnLock != null)
			{
				m_SlotUnLock.gameObject.SetActive(true);    
			}
			if(m_SlotClear != null)
			{
				m_SlotClear.gameObject.SetActive(false);    
			}
			if(m_Monster != null)
			{
				m_Monster.gameObject.SetActive(false);
			}
			if(m_EpicMonster != null)
			{
				m_EpicMonster.gameObject.SetActive(false);
			}
			if(m_Occupation != null)
			{
				m_Occupation.gameObject.SetActive(true);
			}
			if(m_OccupationSlider != null)
			{
				m_OccupationSlider.gameObject.SetActive(true);
			}

			// Resets the animation that Update runs. The connectors are hidden here because Update
			// turns them on again one at a time.
			m_ConnectIdx = 0;
			m_ConnectProcTime = m_ConnectWaitTime;

			ShowConnectList(false);
			ShowConnectFlashList(false);
		}
		break;

		// State_Clear, State_Monster and State_EpicMonster all show the clear marker and the full
		// connector chain. The two monster states also show their own overlay.
		case NStageSlotGuiState.State_Clear:
		{
			if(m_SlotLock != null)
			{
				m_SlotLock.gameObject.SetActive(false);
			}
			if(m_SlotUnLock != null)
			{
				m_SlotUnLock.gameObject.SetActive(false);    
			}
			if(m_SlotClear != null)
			{
				m_SlotClear.gameObject.SetActive(true);    
			}
			if(m_Monster != null)
			{
				m_Monster.gameObject.SetActive(false);
			}
			if(m_EpicMonster != null)
			{
				m_EpicMonster.gameObject.SetActive(false);
			}
			if(m_Occupation != null)
			{
				m_Occupation.gameObject.SetActive(true);
			}
			if(m_OccupationSlider != null)
			{
				m_OccupationSlider.gameObject.SetActive(true);
			}

			ShowConnectList(true);
			ShowConnectFlashList(false);
		}
		break;

		case NStageSlotGuiState.State_Monster:
		{
			if(m_SlotLock != null)
			{
				m_SlotLock.gameObject.SetActive(false);
			}
			if(m_SlotUnLock != null)
			{
				m_SlotUnLock.gameObject.SetActive(false);    
			}
			if(m_SlotClear != null)
			{
				m_SlotClear.gameObject.SetActive(true);    
			}
			if(m_Monster != null)
			{
				m_Monster.gameObject.SetActive(true);
			}
			if(m_EpicMonster != null)
			{
				m_EpicMonster.gameObject.SetActive(false);
			}
			if(m_Occupation != null)
			{
				m_Occupation.gameObject.SetActive(true);
			}
			if(m_OccupationSlider != null)
			{
				m_OccupationSlider.gameObject.SetActive(true);
			}


			ShowConnectList(true);
			ShowConnectFlashList(false);
		}
		break;
		
		case NStageSlotGuiState.State_EpicMonster:
		{
			if(m_SlotLock != null)
			{
				m_SlotLock.gameObject.SetActive(false);
			}
			if(m_SlotUnLock != null)
			{
				m_SlotUnLock.gameObject.SetActive(false);    
			}
			if(m_SlotClear != null)
			{
				m_SlotClear.gameObject.SetActive(true);    
			}
			if(m_Monster != null)
			{
				m_Monster.gameObject.SetActive(false);
			}
			if(m_EpicMonster != null)
			{
				m_EpicMonster.gameObject.SetActive(true);
			}
			if(m_Occupation != null)
			{
				m_Occupation.gameObject.SetActive(true);
			}
			if(m_OccupationSlider != null)
			{
				m_OccupationSlider.gameObject.SetActive(true);
			}
			
			
			ShowConnectList(true);
			ShowConnectFlashList(false);
		}
		break;
		}
	}

	/// <summary>
	/// Looks the stage up by chapter, stage index and difficulty, with no world argument, and shows
	/// a notice if no stage is found.
	/// </summary>
	public void OnClick_OpenAventureGameDlg()
	{
		NStageData stageData = NDataManager.sm_Instance.FindStageData(m_ChapterIndex, m_StageIndex, 
		                                                              (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
		if(stageData == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
			                             NUtil.Localize("Message_Adventure_0001"),
			                             null, string.Empty);
			return;
		}

		int stageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
		// Refuses a stage more than one past the reached adventure depth. For example, with a
		// depth of 4, stage index 5 opens and stage index 6 shows the notice.
		if((int)stageData.m_StageIndex > (stageDepth + 1))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
			                             NUtil.Localize("Message_Adventure_0003"),
			                             null, string.Empty);
			return;
		}

		if(NAdventureManager.sm_Instance)
		{
			NAdventureManager.sm_Instance.OpenStartAdventureGameDlg(m_ChapterIndex, m_StageIndex);
		}
	}

	public void OnClick_OpenTempleDlg()
	{
		if(NAdventureManager.sm_Instance)
		{
			NAdventureManager.sm_Instance.OpenCrystalDungeonDlg(m_ChapterIndex, 9, -1);
		}
	}
}
