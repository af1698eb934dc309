/*
 * Shows one stage row of the collect list: its name, one difficulty marker, and a cover over a
 * stage the player cannot try yet. UpdateGui stores the stage and works out the tryable state with
 * the same rule as NCollectDlg.IsTryStage. OnClick_Select reports this row as selected to the open
 * NCollectDlg, and OnClick_OpenDropItem opens the drop-item dialog for the stage.
 */
using UnityEngine;

public class NCollectStageObjGui : MonoBehaviour
{
    public GameObject [] m_LevelOfDifficultys;
    public UILabel m_StageName;
    public GameObject m_Cover;

    /// <summary>
    /// Set by UpdateGui and read by NCollectDlg when moving to the selected stage.
    /// </summary>
    public NStageData m_StageData { get; protected set; }
    // Use this for initialization
    void Start()
    {

    }
    public void UpdateGui(NStageData stage_data)
    {
        m_StageData = stage_data;

        bool isTry = false;
        NLevelOfDifficulty levelOfDifficulty = NLevelOfDifficulty.Easy;

        string stagename = string.Empty;

        if (m_StageData != null)
        {
            stagename = m_StageData.GetStageName();

            NLevelOfDifficulty advlevelOfDifficulty = NLevelOfDifficulty.Easy;
            int advLastStageDepth = 0;

            if (NUserInstance.sm_Instance != null)
            {
                advlevelOfDifficulty = NUserInstance.sm_Instance.GetLevelOfDifficulty(NStageDepth.Adventure);
                advLastStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
            }

            // For a null stage the name stays empty, the difficulty stays Easy and the cover is
            // shown.
            switch (m_StageData.m_GameMode)
            {
                case NGameMode.Adventure:
                    isTry = m_StageData.m_StageIndex <= (advLastStageDepth + 1);
                    levelOfDifficulty = m_StageData.m_LevelOfDifficulty;
                    break;
                case NGameMode.CrystalDungeon:
                    {
                        NStageData advCurStageData = null;

                        if (NDataManager.sm_Instance != null)
                        {
                            advCurStageData = NDataManager.sm_Instance.FindStageData(advLastStageDepth);
                        }

                        isTry = false;

                        if (advCurStageData != null)
                        {
                            isTry = false;

                            if (stage_data.m_Chapter < advCurStageData.m_Chapter
                                || (stage_data.m_Chapter == advCurStageData.m_Chapter
                                && advCurStageData.m_Slot >= 9))
                            {
                                isTry = true;
                            }
                        }

                        // Crystal rows always show the Epic marker, matching the Epic difficulty
                        // used when moving to them.
                        levelOfDifficulty = NLevelOfDifficulty.Epic;
                    }
                    break;
            }
            

        }

        

        if (m_LevelOfDifficultys != null)
        {
            // Only the marker whose array index equals the enum value is shown; an enum value past
            // the array's end hides every marker.
            int difficulty = (int)levelOfDifficulty;

            for (int i = 0; i < m_LevelOfDifficultys.Length; i++)
            {
                if (m_LevelOfDifficultys[i] == null)
                    continue;

                m_LevelOfDifficultys[i].SetActive(difficulty == i);
            }

        }


        if (m_StageName != null)
        {
            m_StageName.text = stagename;
        }

        if (m_Cover != null)
        {
            m_Cover.SetActive(!isTry);
        }

    }

    public void OnClick_Select()
    {
        if (NCollectDlg.sm_Instance == null)
        {
            return;
        }

        NCollectDlg.sm_Instance.SelectedStage(this);
    }

    public void OnClick_Cover()
    {

    }

    public void OnClick_OpenDropItem()
    {
        if (NManagerBase.sm_BaseInstance != null)
        {
            // Opens the drop-item dialog for this row's stage.
            GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/adventure/NAdventureDropItemDlgGuiPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);

            NAdventureDropItemDlgGui pDropItemGui = obj.GetComponent<NAdventureDropItemDlgGui>();

            if (pDropItemGui != null)
            {
                pDropItemGui.SetDropItem(m_StageData, false); //드랍 아이템으로 드랍 아이템 설정
            }
        }
    }
}
