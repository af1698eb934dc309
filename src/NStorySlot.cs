/*
 * Drives one stage slot on the story world map. Given the map, its slot position and the player's
 * progress, it records the chapter, the 1-based slot number and the stage index, picks a slot
 * state, and shows the matching crystal object and materials. NStoryWorldMap calls UpdateStageSlot
 * for each non-null slot it holds, passing the next chapter and slot to play, the last cleared
 * stage, and whether the difficulty is fully cleared. The Try state also spawns the slot effect
 * under this slot and stores it on the story root GUI, which the world map destroys before its
 * next update.
 */
using UnityEngine;

public class NStorySlot : MonoBehaviour
{
	public Renderer[]			m_CrystalRdList;
	public Renderer[]			m_CrystalTrRdList;
	public GameObject			m_OpenCrystal;
	public GameObject			m_CloseCrystal;
	
	protected NStageSlotState	m_StageSlotState;
	protected int				m_ChapterIndex;
    protected int				m_StageSlot;
    protected int				m_StageIndex;

    public int ChapterIndex
    {
        get { return m_ChapterIndex; }
    }

    public int StageIndex
    {
        get { return m_StageIndex; }
    }

    public int StageSlot
    {
        get { return m_StageSlot; }
    }

    void Start()
    {
		
    }

    public void UpdateStageSlot(NStoryWorldMap advWorldMap, int slotIdx, int nextChapter, int nextSlot, int lastClearSlot, bool clearLevelOfDifficulty)
    {
        m_ChapterIndex = advWorldMap.m_Chapter;
        // Stored 1-based, so array index 0 is slot 1.
        m_StageSlot = slotIdx + 1;

		if (NDataManager.sm_Instance)
		{
            // Looks the stage up in the last played story world and difficulty; if none is found,
            // m_StageIndex keeps its previous value.
            NStageData stagedata = NDataManager.sm_Instance.FindStageData(NUserInstance.sm_Instance.LastStoryWorld, m_ChapterIndex, m_StageSlot,(NLevelOfDifficulty)NUserInstance.sm_Instance.LastStoryLevelOfDifficulty);
			if (stagedata != null)
			{
				m_StageIndex = (int)stagedata.m_StageIndex;
			}
		}

        // A fully cleared difficulty opens every slot regardless of progress.
        if(clearLevelOfDifficulty)
        {
            m_StageSlotState = NStageSlotState.Open;
        }
        else
        {
			// Example with nextSlot 3 in this chapter: slots 1 and 2 become Clear, slot 3 becomes
			// Try (or OpenNew when it equals lastClearSlot), and slots 4 and up become Close.
			if(advWorldMap.m_Chapter == nextChapter)
			{
                if((slotIdx + 1) == nextSlot)
				{
					if((slotIdx + 1) == lastClearSlot)
                        m_StageSlotState = NStageSlotState.OpenNew;
					else
                        m_StageSlotState = NStageSlotState.Try;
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
				// Every slot of an earlier chapter is Open; slots of a later chapter are Close.
				m_StageSlotState = NStageSlotState.Open;
			}
			else if(advWorldMap.m_Chapter > nextChapter)
			{
				m_StageSlotState = NStageSlotState.Close;
			}
        }

		// Close and Open differ in which crystal is active and which of the map's material pairs
		// is applied. Try looks like Open and adds the effect. OpenNew and Clear only toggle the
		// crystals and keep the current materials.
		switch(m_StageSlotState)
		{
		case NStageSlotState.Close:
            {
                if (m_OpenCrystal != null)
				    m_OpenCrystal.SetActive(false);
                if (m_CloseCrystal != null)
                    m_CloseCrystal.SetActive(true);
                if (m_CrystalRdList != null && advWorldMap.m_CloseMaterial != null)
                {
                    foreach (Renderer rd in m_CrystalRdList)
                    {
                        rd.material = advWorldMap.m_CloseMaterial;
                    }
                }
				if(m_CrystalTrRdList != null && advWorldMap.m_CloseTrMaterial != null)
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
                if (m_OpenCrystal != null)
                    m_OpenCrystal.SetActive(true);
                if (m_CloseCrystal != null)
                    m_CloseCrystal.SetActive(false);
				if(m_CrystalRdList != null && advWorldMap.m_OpenMaterial != null)
				{
					foreach(Renderer rd in m_CrystalRdList)
					{
						rd.material = advWorldMap.m_OpenMaterial;
					}
				}
				if(m_CrystalTrRdList != null && advWorldMap.m_OpenTrMaterial != null)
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
                if (m_OpenCrystal != null)
                    m_OpenCrystal.SetActive(true);
                if (m_CloseCrystal != null)
                    m_CloseCrystal.SetActive(false);
				if(m_CrystalRdList != null && advWorldMap.m_OpenMaterial != null)
				{
					foreach(Renderer rd in m_CrystalRdList)
					{
						rd.material = advWorldMap.m_OpenMaterial;
					}
				}
				if(m_CrystalTrRdList != null && advWorldMap.m_OpenTrMaterial != null)
				{
					foreach(Renderer rd in m_CrystalTrRdList)
					{
						rd.material = advWorldMap.m_OpenTrMaterial;
					}
				}

                if (NSceneStoryRootGui.sm_Instance != null && NSceneStoryRootGui.sm_Instance.m_StorySlotEff != null)
                {
                    // The root GUI keeps a single effect reference, so each Try slot overwrites
                    // what an earlier one stored.
                    NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj = Instantiate(NSceneStoryRootGui.sm_Instance.m_StorySlotEff);
                    if (NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj != null)
                    {
                        NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj.transform.parent = transform;
                        NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj.transform.localPosition = Vector3.zero;
                    }
                }
            }
			break;
        case NStageSlotState.OpenNew:
            {
                if (m_OpenCrystal != null)
                    m_OpenCrystal.SetActive(false);
                if (m_CloseCrystal != null)
				    m_CloseCrystal.SetActive(true);
			}  
			break;
        case NStageSlotState.Clear:
			{
                if (m_OpenCrystal != null)
                    m_OpenCrystal.SetActive(true);
                if (m_CloseCrystal != null)
				    m_CloseCrystal.SetActive(false);	
			}
			break;
		}
    }
}
