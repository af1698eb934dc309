/*
 * Runs the world map dialog for the world in m_SelectWorld. Start fills the chapter labels with
 * positions counted from 1, offsets each chapter lookup by the world's last chapter index, and
 * highlights the user's last chapter. OnClick_MoveChapter finds the highest difficulty cleared in
 * order and the furthest chapter reachable at that difficulty. It then shows a wait message or
 * asks the root GUI to switch world and chapter, and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;


public class NAdventureWorldMapDlg : NGuiBase
{
    public static NAdventureWorldMapDlg sm_Instance = null;

    public UILabel m_TxWorldName;
    public UILabel[] m_ChapterNameList;
    public GameObject[] m_ChapterFocusList;

    public NAdvStageDepth m_SelectWorld;

    protected override void Start()
    {
        base.Start();
        // Assigned in Start rather than Awake, so it stays null until the dialog's first frame.
        sm_Instance = this;

        if (m_ChapterFocusList != null)
        {
            for (int i = 0; i < m_ChapterFocusList.Length; ++i)
            {
                if (m_ChapterFocusList[i] != null)
                    m_ChapterFocusList[i].SetActive(false);
            }
        }
        
        NWorldData worldData = NDataManager.sm_Instance != null ? NDataManager.sm_Instance.FindWorldDataMap((int)m_SelectWorld) : null;

        int selectedChapter = NUserInstance.sm_Instance != null ? NUserInstance.sm_Instance.LastChapter : 1;
        // Each label at position i shows chapter i+1+lastChapterIndex. For example, with an offset
        // of 10, label 0 shows chapter 11 with the prefix "1.".
        int lastChapterIndex = NDataManager.sm_Instance != null ? NDataManager.sm_Instance.GetLastChaterIndex(m_SelectWorld) : 0;

        if( worldData == null )
        {
            return;
        }

        if (m_TxWorldName != null)
        {
            m_TxWorldName.text = worldData.GetWorldName();
        }

        if (m_ChapterNameList != null)
        {
            for (int i = 0; i < m_ChapterNameList.Length; ++i)
            {
                if (m_ChapterNameList[i] == null)
                    continue;

                NChapterData contentChpater = worldData.FindContainChapter(i + 1 + lastChapterIndex);
                if (contentChpater != null)
                {
                    m_ChapterNameList[i].text = string.Format("{0}. {1}", i + 1, NUtil.Localize(contentChpater.m_ChapterName));

                    if (contentChpater.m_ChapterIndex == selectedChapter && m_ChapterFocusList != null)
                    {
                        // For example, chapter 12 with an offset of 10 gives focus index 1. The
                        // clamp's upper bound equals Length, so the check below drops that case.
                        int focusIndex = Mathf.Clamp( contentChpater.m_ChapterIndex - (lastChapterIndex + 1) , 0, m_ChapterFocusList.Length);
                        if (focusIndex < m_ChapterFocusList.Length &&
                            m_ChapterFocusList[focusIndex] != null)
                            m_ChapterFocusList[focusIndex].SetActive(true);
                    }
                }
                else
                {
                    m_ChapterNameList[i].text = string.Format("{0}. {1}", i + 1, "no chapter");
                }
            }
        }
    }

    public void OnClick_MoveChapter(int selectedChapter)
    {
        if (NUserInstance.sm_Instance == null)
            return;

        if (NSceneAdventureRootGui.sm_Instance != null)
        {
            // Picking the current chapter of the current world returns without closing the dialog.
            if ((int)m_SelectWorld == NUserInstance.sm_Instance.LastAdvWorld &&
                selectedChapter == NUserInstance.sm_Instance.LastChapter)
                return;

            NAdvStageDepth stageDepth = m_SelectWorld;
            NLevelOfDifficulty difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
            int lastStage = NUserInstance.sm_Instance.LastAdvStage;

            int matchedChapter = 0;
            
            NLevelOfDifficulty lastLevelOfDifficulty = NLevelOfDifficulty.Easy;
            if (NUserInstance.sm_Instance != null)
            {
                // Difficulties 0 to 3 are checked in order, and the scan stops at the first one
                // not cleared. For example, if 0 and 1 are cleared but 2 is not, the result is 1
                // even if 3 is cleared. If none is cleared, it stays Easy.
                for (int i = 0; i < 4; ++i)
                {
                    if (NUserInstance.sm_Instance.IsClearAdventure(stageDepth, (NLevelOfDifficulty)i))
                    {
                        lastLevelOfDifficulty = (NLevelOfDifficulty)i;
                    }
                    else
                            break;
                }
            }

            // The remembered difficulty is capped at that level before chapters are checked
            // against it.
            if (difficulty > lastLevelOfDifficulty)
                difficulty = lastLevelOfDifficulty;

            NWorldData worldData = null;
            if (NDataManager.sm_Instance != null)
            {
                worldData = NDataManager.sm_Instance.FindWorldDataMap((int)stageDepth);
            }

            if (worldData == null)
                return;

            if (NUserInstance.sm_Instance != null && worldData.m_ChapterList != null)
            {
				for(int i = 0; i < worldData.m_ChapterList.Count; ++i)
				{
                    NChapterData chapterData = worldData.m_ChapterList[i];
                    if (chapterData == null)
                        continue;

					// The first chapter always counts as reached. After that, a chapter counts when the
					// one before it is cleared, and the first one not reached stops the search.
					if (i == 0 || NUserInstance.sm_Instance.IsClearChapter(worldData.m_ChapterList[i - 1].m_ChapterIndex, difficulty, stageDepth))
					{
						matchedChapter = chapterData.m_ChapterIndex;
					}
					else
						break;
				}
            }

            // Shows a wait message when the selected chapter is beyond the last one reached, or when
            // the world is locked and the user type is below QA.
            if (selectedChapter > matchedChapter ||
                (worldData.m_LockWorkd == true && NUserInstance.sm_Instance.m_UserType < UserType.QA))
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Wait"), null, string.Empty);
                return;
            }

            NSceneAdventureRootGui.sm_Instance.ChangeWorldChapter(difficulty, stageDepth, selectedChapter, lastStage, false);
        }

        // Reached after a successful change or when no root GUI exists, but not after the early
        // returns above.
        OnClick_Close();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
}
