/*
 * Finds the Adventure and crystal dungeon stages whose clear or drop rewards hold a given card or
 * item. It sorts them so stages the player can already try come first, and shows them as a
 * selectable list in a pushed dialog. OpenColletDlg checks its input and calls OpenDlg, which
 * scans the stage table, sorts the matches, pushes the prefab and passes the array to UpdateGui on
 * the new instance kept in sm_Instance. UpdateGui fills the grid with NCollectStageObjGui rows and
 * preselects the first tryable one, and rows report clicks back through sm_Instance.SelectedStage.
 * OnClick_Move then takes the player to the selected stage and closes the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NCollectDlg : NGuiBase
{
    /// <summary>
    /// Set by OpenDlg to the dialog it pushes and cleared by Close; stage rows use it to report
    /// their clicks.
    /// </summary>
    public static NCollectDlg sm_Instance = null;
    public UILabel m_TitleLabel;
    public Transform m_UnActivePool;
    public UIScrollView m_ScrollView;
    public UIGrid m_Grid;
    public GameObject m_Prefab;
    public GameObject m_SelectedMark;

    /// <summary>
    /// The currently highlighted row. UpdateGui picks a default only while this is still null, and
    /// OnClick_Move reads its stage.
    /// </summary>
    NCollectStageObjGui m_LastSelect;

    /// <summary>
    /// A null card_data returns false with a localized message; otherwise the result and message
    /// come from OpenDlg searching card inventory rewards.
    /// </summary>
    public static bool OpenColletDlg(NCardData card_data, out string message)
    {
        message = string.Empty;

        if (null == card_data)
        {
            message = NUtil.Localize("Message_Hero_SellNoneHeroErr");

            return false;
        }

        return OpenDlg(card_data.m_CardIndex, NRewardReposit.CardInven, out message);

    }

    public static bool OpenColletDlg(NItemData item_data, out string message)
    {
        // Any dialog that is already open is destroyed before the new search runs.
        Close();

        message = string.Empty;

        if (null == item_data)
        {
            message = NUtil.Localize("Message_Item_NoneItemErr");

            return false;
        }

        return OpenDlg(item_data.m_ItemIndex, NRewardReposit.ItemInven, out message);
    }

    /// <summary>
    /// Returns false with a repository-specific message when no stage matches; otherwise returns
    /// true once it has tried to push the dialog, whether or not the prefab loads.
    /// </summary>
    static bool OpenDlg(int index, NRewardReposit reposit, out string message)
    {
        message = string.Empty;

        // Rewards are asked for from both the clear way and the drop way, limited to the one
        // repository being searched.
        NRewardWay way = NRewardWay.Clear | NRewardWay.Drop;
        NRewardReposit[] repositorys = { reposit};

        List<NStageData> find_stages = new List<NStageData>();

        if (NDataManager.sm_Instance != null)
        {
            Dictionary<int, NStageData> Stages = NDataManager.sm_Instance.DATA_STAGE_MAP;

            foreach (KeyValuePair<int, NStageData> kv in Stages)
            {
                // Only Adventure and CrystalDungeon stages pass this filter, so the sort below
                // only ever compares these two modes.
                if (kv.Value.m_GameMode != NGameMode.Adventure && kv.Value.m_GameMode != NGameMode.CrystalDungeon)
                    continue;

                NRewardData.RewardInfo [] rewards = kv.Value.m_RewardData.GetRewards(way, repositorys);

                // A null reward array means the stage gives nothing for this way and repository.
                if (rewards == null)
                    continue;

                // A stage matches when any of its rewards carries the requested card or item
                // index.
                int findIndex = Array.FindIndex(rewards, (s) => { return s.index == index; });

                if (findIndex < 0)
                    continue;

                // Stages in a chapter above 7 are left out even when they match.
                if (kv.Value.m_Chapter > 7)
                    continue;

                find_stages.Add(kv.Value);
            }
        }
        
        // This branch is also reached when NDataManager has no instance, because the list then
        // stays empty.
        if (find_stages.Count <= 0)
        {
            // The message depends on the repository; a repository other than these two leaves
            // message empty.
            if (reposit == NRewardReposit.ItemInven)
            {
                message = NUtil.Localize("Message_Collection_Item_TakePointErr");
            }
            else if (reposit == NRewardReposit.CardInven)
            {
                message = NUtil.Localize("Message_Collection_Card_TakePointErr");
            }

            return false;
        }

        // Tryable stages sort before untryable ones. Within a group, Adventure stages compare by
        // difficulty, then chapter, then slot, and crystal stages by chapter, then difficulty,
        // then slot. Mixed modes use the rule further down, and stage index breaks any remaining
        // tie.
        find_stages.Sort(delegate(NStageData s1, NStageData s2)
        {
            // A null entry compares equal to everything.
            if (s1 != null && s2 != null)
            {
                bool Istry1 = IsTryStage(s1);
                bool Istry2 = IsTryStage(s2);

                if (Istry1 && !Istry2)
                {
                    return -1;
                }
                else if (!Istry1 && Istry2)
                {
                    return 1;
                }
                else
                {
                    if (s1.m_GameMode == s2.m_GameMode)
                    {
                        // Crystal stages compare difficulty only inside one chapter, so across
                        // chapters the chapter comparison below decides.
                        if (s1.m_GameMode == NGameMode.CrystalDungeon)
                        {
                            if (s1.m_Chapter == s2.m_Chapter)
                            {
                                if (s1.m_LevelOfDifficulty < s2.m_LevelOfDifficulty)
                                {
                                    return -1;
                                }
                                else if (s1.m_LevelOfDifficulty > s2.m_LevelOfDifficulty)
                                {
                                    return 1;
                                }
                            }
                        }
                        else
                        {
                            if (s1.m_LevelOfDifficulty < s2.m_LevelOfDifficulty)
                            {
                                return -1;
                            }
                            else if (s1.m_LevelOfDifficulty > s2.m_LevelOfDifficulty)
                            {
                                return 1;
                            }
                        }

                        if (s1.m_Chapter < s2.m_Chapter)
                        {
                            return -1;
                        }
                        else if (s1.m_Chapter > s2.m_Chapter)
                        {
                            return 1;
                        }

                        if (s1.m_Slot < s2.m_Slot)
                        {
                            return -1;
                        }
                        else if (s1.m_Slot > s2.m_Slot)
                        {
                            return 1;
                        }
                    }
                    else
                    {
                        // An Adventure stage below Epic always goes before a crystal stage.
                        // Otherwise the lower chapter goes first, and a chapter tie also puts the
                        // Adventure stage first. Example: an Epic Adventure stage in chapter 3
                        // against a crystal stage in chapter 2 returns 1, so the crystal stage
                        // comes first.
                        if (s1.m_GameMode == NGameMode.Adventure && s2.m_GameMode == NGameMode.CrystalDungeon)
                        {
							if (s1.m_LevelOfDifficulty < NLevelOfDifficulty.Epic)
                                return -1;
							else if (s1.m_Chapter < s2.m_Chapter)
                                return -1;
                            else if (s1.m_Chapter > s2.m_Chapter)
                                return 1;
                            else
                                return -1;
                        }
                        else if (s1.m_GameMode == NGameMode.CrystalDungeon && s2.m_GameMode == NGameMode.Adventure)
                        {
							// This mirrors the case above with the operands swapped, so both call
							// orders give opposite signs.
							if (s2.m_LevelOfDifficulty < NLevelOfDifficulty.Epic)
                                return 1;
							else if (s1.m_Chapter < s2.m_Chapter)
                                return -1;
                            else if (s1.m_Chapter > s2.m_Chapter)
                                return 1;
                            else
                                return 1;
                        }
                    }
                    

                    // Reached only for stages of the same mode that are equal in difficulty,
                    // chapter and slot.
                    if (s1.m_StageIndex < s2.m_StageIndex)
                    {
                        return -1;
                    }
                    else if (s1.m_StageIndex > s2.m_StageIndex)
                    {
                        return 1;
                    }
                }
            }

            return 0;
        }
        );

        // If the push succeeds, the prefab's NCollectDlg becomes sm_Instance and receives the
        // sorted array; the item flag picks the title.
        GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/etc/NCollectDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

        if (obj != null)
        {
            sm_Instance = obj.GetComponent<NCollectDlg>();

            if (sm_Instance != null)
            {
                sm_Instance.UpdateGui(find_stages.ToArray(), reposit == NRewardReposit.ItemInven);
            }

        }

        return true;
    }

    /// <summary>
    /// Decides whether the player can already enter a stage, using the user's adventure stage
    /// depth, which is 0 when there is no user instance. Null data gives false.
    /// </summary>
    static bool IsTryStage(NStageData data)
    {
        bool ret = false;

        if (data != null)
        {
            int advLastStageDepth = 0;

            if (NUserInstance.sm_Instance != null)
            {
                advLastStageDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
            }
            

            switch (data.m_GameMode)
            {
                case NGameMode.Adventure:
                    // An Adventure stage is open up to one index past the depth: with a depth of
                    // 12, stage indices up to 13 return true.
                    ret = data.m_StageIndex <= (advLastStageDepth + 1);
                    break;
                case NGameMode.CrystalDungeon:
                {
                    NStageData advCurStageData = null;

                    if (NDataManager.sm_Instance != null)
                    {
                        // The depth value itself is the key for looking up the current adventure
                        // stage; if no stage is found, the crystal stage counts as closed.
                        advCurStageData = NDataManager.sm_Instance.FindStageData(advLastStageDepth);
                    }

                    ret = false;

                    if (advCurStageData != null)
                    {
                        ret = false;

                        // A crystal stage is open in any chapter before the current adventure
                        // chapter. In that same chapter it opens only once the current adventure
                        // stage is in slot 9 or later.
                        if (data.m_Chapter < advCurStageData.m_Chapter
                            || (data.m_Chapter == advCurStageData.m_Chapter
                            && advCurStageData.m_Slot >= 9))
                        {
                            ret = true;
                        }
                    }
                }
                break;
            }
        }

        return ret;
    }

    // Use this for initialization
    protected void Awake()
    {
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Destroys the open dialog's object if there is one, and clears sm_Instance either way.
    /// </summary>
    public static void Close()
    {
        if (sm_Instance != null)
        {
            Destroy(sm_Instance.gameObject);
        }

        sm_Instance = null;
    }

    /// <summary>
    /// Sets the title from IsItem, rebuilds the grid rows from find_stages, then resets the scroll
    /// position.
    /// </summary>
    public void UpdateGui(NStageData [] find_stages, bool IsItem)
    {
        if (m_TitleLabel != null)
        {
            m_TitleLabel.text = NUtil.Localize(IsItem ? "Message_Collection_Item" : "Message_Collection_Card");
        }

        NCollectStageObjGui TryGui = null;

        if (m_Grid != null && m_UnActivePool != null)
        {
            NGuiBase.UnActiveChildAll(m_UnActivePool, m_Grid.transform);

            if (m_Prefab != null && find_stages != null)
            {
                foreach (NStageData data in find_stages)
                {
                    if (null == data)
                        continue;

                    NCollectStageObjGui objGui = null;

                    // Each row is taken from m_UnActivePool, with m_Prefab as the template, then
                    // activated and moved under the grid.
                    GameObject obj = GetUnActiveChild<NCollectStageObjGui>(m_UnActivePool, m_Prefab);

                    if (obj != null)
                    {
                        objGui = obj.GetComponent<NCollectStageObjGui>();

                        obj.SetActive(true);

                        obj.transform.parent = m_Grid.transform;
                        // Lets the NGUI widgets under the row pick up their new parent after the
                        // reparent.
                        NGUITools.MarkParentAsChanged(obj);
                    }

                    if (objGui != null)
                    {
                        objGui.UpdateGui(data);

                        // The input is sorted tryable-first, so this keeps the first tryable row
                        // in list order.
                        if (TryGui == null && IsTryStage(data))
                            TryGui = objGui;
                    }
                 
                }
            }

            // The grid layout is redone once all rows are attached.
            m_Grid.Reposition();
        }


        if (m_ScrollView != null)
        {
            m_ScrollView.ResetPosition();
        }

        // A default is chosen only when nothing is selected yet; with no tryable row TryGui is
        // null and the mark is hidden.
        if (m_LastSelect == null)
        {
            SelectedStage(TryGui);
        }

    }

    /// <summary>
    /// The selection mark is reparented under the chosen row with an identity local transform, so
    /// it overlays that row. A null gui clears the selection and hides the mark.
    /// </summary>
    public void SelectedStage(NCollectStageObjGui gui)
    {
        m_LastSelect = gui;

        if (m_LastSelect != null)
        {
            m_SelectedMark.transform.parent = m_LastSelect.transform;
            m_SelectedMark.transform.localPosition = Vector3.zero;
            m_SelectedMark.transform.localRotation = Quaternion.identity;
            m_SelectedMark.transform.localScale = Vector3.one;        
        }

        if (m_SelectedMark != null)
        {
            m_SelectedMark.SetActive(m_LastSelect != null);
        }
    }

    /// <summary>
    /// With no selected stage, or a selected stage that cannot be tried yet, only a notice is shown
    /// and the dialog stays open.
    /// </summary>
    public void OnClick_Move()
    {
        if (m_LastSelect == null || m_LastSelect.m_StageData == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("DoNotFindCollectPlace"));

            return;
        }

        NStageData stage_data = m_LastSelect.m_StageData;


        bool istry = IsTryStage(stage_data);

        if (!istry)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("DoNotFindCollectPlace"));
            return;
        }

        // Crystal stages always travel at Epic difficulty, while Adventure difficulty is clamped
        // into the Easy to Epic range.
        int difficulty = (stage_data.m_GameMode == NGameMode.CrystalDungeon) ? (int)NLevelOfDifficulty.Epic : Mathf.Clamp((int)stage_data.m_LevelOfDifficulty, (int)NLevelOfDifficulty.Easy, (int)NLevelOfDifficulty.Epic);
        // The world step is fixed at 1 for every move.
        int step = 1;
        int chapter = (int)stage_data.m_Chapter;

        // Inside the adventure scene the move happens in place; from any other scene the target is
        // stored and the scene is changed.
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Aventure)
        {
            // When difficulty, world and chapter match the user's last values, the start dialogs
            // are only refreshed or opened. Otherwise the scene root switches to the target world
            // and chapter.
            if (difficulty == NUserInstance.sm_Instance.LastLevelOfDifficulty 
                && step == NUserInstance.sm_Instance.LastAdvWorld
                && chapter == NUserInstance.sm_Instance.LastChapter)
            {
                if (NAdventureManager.sm_Instance != null)
                {
                    if (stage_data.m_GameMode == NGameMode.Adventure)
                    {
                        if (NStartCrystalDungeonDlg.sm_Instance != null)   //크리스탈 던전이 띄워져 있으면
                        { 
                            NStartCrystalDungeonDlg.sm_Instance.OnClick_Close();    //종료 시킨다
                        }

                        if (NStartAdventureGameDlg.sm_Instance != null)
                        {
                            if (NStageInstance.sm_Instance != null)
                            {
                                // The open dialog is given the target stage before it refreshes.
                                NStageInstance.sm_Instance.TryGameData.TryStageData = stage_data;
                            }

                            NStartAdventureGameDlg.sm_Instance.UpdateGui();                            

                        }
                        else
                        {
                            NAdventureManager.sm_Instance.OpenStartAdventureGameDlg(stage_data.m_Chapter, stage_data.m_Slot);
                        }
                    }
                    else if (stage_data.m_GameMode == NGameMode.CrystalDungeon)
                    {                        

                        if (NStartAdventureGameDlg.sm_Instance != null)   //어드벤처 던전이 띄워져 있으면
                        {
                            NStartAdventureGameDlg.sm_Instance.OnClick_Close();    //종료 시킨다
                        }

                        if (NStartCrystalDungeonDlg.sm_Instance != null)
                        {
                            if (NStageInstance.sm_Instance != null)
                            {
                                // The chapter is stored on the stage instance, then the step
                                // toggle is set from the stage difficulty.
                                NStageInstance.sm_Instance.TryCrystalChapter = chapter;
                            }

                            NStartCrystalDungeonDlg.sm_Instance.SetToggle_CrystalStep((int)stage_data.m_LevelOfDifficulty);
                        }
                        else
                        {
                            // The crystal dialog opens for this chapter with slot 9, at the
                            // stage's difficulty.
                            NAdventureManager.sm_Instance.OpenCrystalDungeonDlg(stage_data.m_Chapter, 9, (int)stage_data.m_LevelOfDifficulty);
                        }
                    }
                }
            }
            else
            {
                if (NSceneAdventureRootGui.sm_Instance != null)
                {                    
                    if (NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui != null)   //아이템 결과 정보가 띄워져 있으면
                    { 
                        NPanelItemInfoDlgGui.sm_NPanelItemInfoDlgGui.OnClick_Close();    //종료 시킨다
                    }
                    
                    if (NStartAdventureGameDlg.sm_Instance != null)   //어드벤처 던전이 띄워져 있으면
                    {
                        NStartAdventureGameDlg.sm_Instance.OnClick_Close();    //종료 시킨다
                    }

                    // Marks on the root GUI that this chapter change comes from the collect
                    // dialog.
                    NSceneAdventureRootGui.sm_Instance.MoveFromCollect = true;

                    NSceneAdventureRootGui.sm_Instance.ChangeWorldChapter((NLevelOfDifficulty)difficulty, (NAdvStageDepth)step, chapter, stage_data.m_StageIndex, false);
                }
            }
        }
        else
        {
            // The target values and the CollectMoveStage flag are stored on NUserInstance before
            // the scene change is requested.
            NUserInstance.sm_Instance.LastLevelOfDifficulty = difficulty;
            NUserInstance.sm_Instance.LastAdvWorld = step;
            NUserInstance.sm_Instance.LastChapter = chapter;
            NUserInstance.sm_Instance.CollectMoveStageData = stage_data;
            NUserInstance.sm_Instance.CollectMoveStage = true;

            if (NSession.sm_Session != null)
            {
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_ByGui;
            }

            if (NManagerBase.sm_BaseInstance != null)
            {
                NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_Aventure);
            }
        }
        

        // Every path that passes both checks above ends by closing the dialog.
        OnClick_Close();
    }

}
