/*
 * Represents one chapter on the story world map. It holds the chapter's slots and the open and
 * closed materials they use, and computes the player's next playable chapter and slot from the
 * story stage depth. UpdateStoryWorldMap first removes the previous slot effect. It then works out
 * those values and whether the given adventure depth and difficulty are cleared, and updates every
 * non-null slot with them. FindStorySlot returns the first slot whose stage index matches, or
 * null.
 */
using UnityEngine;

public class NStoryWorldMap : MonoBehaviour
{
    public NStorySlot[] m_StorySlotList;
    public int m_Chapter;
	public Material m_OpenMaterial;
	public Material m_OpenTrMaterial;
	public Material m_CloseMaterial;
	public Material m_CloseTrMaterial;

    int m_NextSlot;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public NStorySlot FindStorySlot(int stageIdx)
    {
        for (int i = 0; i < m_StorySlotList.Length; ++i)
        {
            if (m_StorySlotList[i] != null)
            {
                if (m_StorySlotList[i].StageIndex == stageIdx)
                {
                    return m_StorySlotList[i];
                }
            }
        }

        return null;
    }

	public void UpdateStoryWorldMap(NAdvStageDepth advStageDepth, NLevelOfDifficulty levelOfDifficulty)
    {
        if (m_StorySlotList == null)
            return;
		if(NSceneStoryRootGui.sm_Instance != null && NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj != null)
		{
			Destroy(NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj);
			NSceneStoryRootGui.sm_Instance.m_StorySlotEffObj = null;
		}

        int next_slot = 0;
        int next_chapter = 0;
        // The next stage to play is one past the story depth; its data supplies next_slot and
        // next_chapter, which stay 0 when no stage data is found.
        int cur_stage_depth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Story) + 1;

        NStageData stageData = null;
		if(NDataManager.sm_Instance != null)
		{
            stageData = NDataManager.sm_Instance.FindStageData(cur_stage_depth);
		}
		if(stageData != null)
        {
            next_slot = stageData.m_Slot;
            next_chapter = stageData.m_Chapter;
        }
		bool clearLevelOfDifficulty = false;
		if(NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsClearAdventure(advStageDepth, levelOfDifficulty))
		{
			clearLevelOfDifficulty = true;
		}

        // Earlier chapters and a cleared difficulty treat every slot as reached, so next_slot
        // becomes the slot count.
        if (m_Chapter < next_chapter || clearLevelOfDifficulty)
        {
            m_NextSlot = m_StorySlotList.Length;
            next_slot = m_StorySlotList.Length;
        }
        else if (m_Chapter == next_chapter)
        {
            m_NextSlot = next_slot;
        }
        else
        {
            // A later chapter has no reached slot.
            m_NextSlot = 0;
        }

        int lastClearStage = NStageInstance.sm_Instance.LastClearStage;

        for (int idx = 0; idx < m_StorySlotList.Length; ++idx)
        {
            NStorySlot allSlotInfo = m_StorySlotList[idx];
            if (allSlotInfo == null)
                continue;

            allSlotInfo.UpdateStageSlot(this, idx, next_chapter, next_slot, lastClearStage, clearLevelOfDifficulty);
        }
    }
}
