/*
 * Drives the adventure scene's root screen: chapter map, difficulty tabs, star-reward bar, epic
 * spawn gauge and event banners. Every chapter, world or difficulty change goes through
 * ChangeWorldChapter, which saves the choice on NUserInstance and starts the uncovered pass of
 * OnNotify_ChapterChangePresent. The covering pass then reads those saved values back, rebuilds
 * the map and slot overlays, places the camera, and opens any stage dialog queued by
 * m_MoveToLastStage or m_MoveFromCollect. NUserInstance's LastAdvWorld, LastChapter and
 * LastLevelOfDifficulty act as shared state, read by nearly every method here. Start either
 * resumes a stage named by the session or restores the last saved position.
 */
using System.Collections.Generic;
using UnityEngine;

public class NSceneAdventureRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Singleton handle, set in Awake and cleared in OnDestroy, so it is null before Awake and
    /// after the object is destroyed.
    /// </summary>
    public static NSceneAdventureRootGui sm_Instance = null;

	public NWorldChapterChangePresentGui m_WorldChapterChangePresentGu;
	public NCrystalChargeGui m_CrystalChargeGui;
	/// <summary>
	/// Map prefab paths, indexed by a chapter's m_Chapter minus one. An empty entry means no map is
	/// loaded for that chapter.
	/// </summary>
	public string[] m_ChapterPathList;

    /// <summary>
    /// Indexed by the integer value of NLevelOfDifficulty. UpdateLevelOfDifficulty activates only
    /// the entry whose index equals the stored difficulty, so the array order must follow the enum
    /// values.
    /// </summary>
    public GameObject[] m_DiffcultyObjList;
    /// <summary>
    /// Indexed by world value minus one. UpdateWorldInfoGui highlights only the entry for the
    /// current world.
    /// </summary>
    public GameObject[] m_LandMarkFocusList;
    public UILabel m_txLandMarkName;
    public UILabel m_txChapterName;
    public UILabel m_txChapterNo;

    public GameObject m_SlotSelectGuiPrefab;
    public GameObject m_CrystalSelectGuiPrefab;

    public GameObject m_AdventureDifficultyPrefab;
    public GameObject m_ScrollObjLeft;
    public GameObject m_ScrollObjRight;

    public UILabel m_TotalClearStar;
	public UILabel[] m_NeedStarCounts;
	public UISlider m_TotalClearStarGauge;
	/// <summary>
	/// One array per star-reward tier. The icon whose index equals the integer RewardState is shown
	/// and the rest are hidden.
	/// </summary>
	public GameObject[] m_RewardStateIcon01;
	public GameObject[] m_RewardStateIcon02;
	public GameObject[] m_RewardStateIcon03;
	public UISlider m_EpicSpawnGauge;
	public UILabel m_EpicSpawnPer;

	public GameObject m_AdvSlotEff;
	public GameObject m_AdvSlotBossEff;

    [HideInInspector]
    public GameObject m_AdvSlotEffObj;

    public NAdvWorldMap AdvWorldMap
    {
        get { return m_AdvWorldMap; }
    }
    private NAdvWorldMap m_AdvWorldMap;
    /// <summary>
    /// Selection overlays created in the covering pass and owned by this object.
    /// ClearSlotSelectGuiList destroys them, and UpdateClearStar derives the star total from how
    /// many there are.
    /// </summary>
    private List<GameObject> m_SlotSelectGuiList;

	/// <summary>
	/// Pending request to open the last-played stage. It is set by OnClick_MoveLastStage and
	/// consumed and reset in the covering pass of OnNotify_ChapterChangePresent.
	/// </summary>
	private bool m_MoveToLastStage;
	/// <summary>
	/// Stage index passed to ChangeWorldChapter. The camera focuses on it only when a
	/// move-to-last-stage or move-from-collect request is pending.
	/// </summary>
	private int m_SelectedStage;

	private bool m_MoveFromCollect;
	/// <summary>
	/// Write-only flag for another screen to set before a chapter change. It is cleared in the
	/// covering pass once the dialog is queued.
	/// </summary>
	public bool MoveFromCollect
	{
		set { m_MoveFromCollect = value; }
	}

	public GameObject m_objEventBurning;
	public GameObject m_objEventBurningList;
	public GameObject m_prefabEventBurning;
	public UIGrid m_gridEventBurning;
	protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;

        // Created here, not in Start, so the list already exists when Start triggers the first
        // chapter change.
        m_SlotSelectGuiList = new List<GameObject>();
    }

    protected override void Start()
    {
		base.Start();

        if (m_WorldChapterChangePresentGu != null)
			m_WorldChapterChangePresentGu.gameObject.SetActive(false);

        // Hides every difficulty marker. The correct one is turned on later by
        // UpdateLevelOfDifficulty during the covering pass.
        for (int i = 0; i < m_DiffcultyObjList.Length; i++ )
        {
            if (m_DiffcultyObjList[i] == null)
                continue;

            m_DiffcultyObjList[i].SetActive(false);
        }

        // CheckAdventureGameDlg returns true when it has already moved to a stage named by the
        // session. In that case the saved position is not restored.
        if (!CheckAdventureGameDlg())
        {
			// Only when a user instance exists and its world save list is null are the four
			// LastPlay values read through GetWorldSaveData. Every other case takes the else
			// branch, which uses the Last* properties.
			if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_WorldSaveDataList == null)
			{
				// This refers to the static singleton set in Awake, which is this same object
				// while it is alive.
				if (sm_Instance != null)
				{
					NLevelOfDifficulty level = (NLevelOfDifficulty)NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayDifficulty);
					NAdvStageDepth world = (NAdvStageDepth)NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayWorld);
					int selectedChapter = NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayChapter);
					int selectedStageIdx = NUserInstance.sm_Instance.GetWorldSaveData(NSaveData.LastPlayStage);
					// skipIn is true, so the first presentation at scene start runs without the
					// cover-in step.
					sm_Instance.ChangeWorldChapter(level, world, selectedChapter, selectedStageIdx, true);
				}
			}
            else
            {
				NAdvStageDepth advWorld = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
                int lastChapter = NUserInstance.sm_Instance.LastChapter;
				NLevelOfDifficulty lastLod = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
                int lastAdvStage = NUserInstance.sm_Instance.LastAdvStage;
                ChangeWorldChapter( lastLod, advWorld, lastChapter, lastAdvStage, true);

                // A pending move request from elsewhere opens the stage dialog right away.
                // Adventure stages use their chapter and slot, and crystal dungeon stages use the
                // crystal slot with difficulty -1.
                if (NUserInstance.sm_Instance.AdvMoveStage)
                {
                    NStageData moveStageData = NUserInstance.sm_Instance.AdvMoveStageData;
                    if (moveStageData.m_GameMode == NGameMode.Adventure)
                    {
                        if (NAdventureManager.sm_Instance != null)
                            NAdventureManager.sm_Instance.OpenStartAdventureGameDlg((int)moveStageData.m_Chapter, (int)moveStageData.m_Slot);
                    }
                    else if (moveStageData.m_GameMode == NGameMode.CrystalDungeon)
                    {
                        if (NAdventureManager.sm_Instance != null)
                            NAdventureManager.sm_Instance.OpenCrystalDungeonDlg((int)moveStageData.m_Chapter, (int)NSlot.CrystalSlot, -1);
                    }

                    // Cleared so the request is handled only once.
                    NUserInstance.sm_Instance.AdvMoveStage = false;
                }
                else if (NUserInstance.sm_Instance.CollectMoveStage)
                {
                    NStageData moveStageData = NUserInstance.sm_Instance.CollectMoveStageData;
                    if (NAdventureManager.sm_Instance != null && moveStageData != null)
                    {
                        if (NAdventureManager.sm_Instance != null)
                        {
                            if (moveStageData.m_GameMode == NGameMode.Adventure)
                                NAdventureManager.sm_Instance.OpenStartAdventureGameDlg((int)moveStageData.m_Chapter, (int)moveStageData.m_Slot);
                            else if (moveStageData.m_GameMode == NGameMode.CrystalDungeon)
                                NAdventureManager.sm_Instance.OpenCrystalDungeonDlg((int)moveStageData.m_Chapter, (int)NSlot.CrystalSlot, (int)moveStageData.m_LevelOfDifficulty);
                        }
                    }

                    NUserInstance.sm_Instance.CollectMoveStageData = null;
                    NUserInstance.sm_Instance.CollectMoveStage = false;
                }
            }
        }

		// Runs on both start paths, after the chapter state is set up.
		InitEventBurning();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

	/// <summary>
	/// Adds one banner under the grid for a single reward field of the event. type is the field
	/// number, 1 to 5.
	/// </summary>
	private void CreateEventBurning(NetEventInfo eventInfo, int type)
	{
		if (eventInfo == null)
			return;

		GameObject eventBurning = NGUITools.AddChild(m_gridEventBurning.gameObject, m_prefabEventBurning);
		if (eventBurning != null)
		{
			// The template object is deactivated in InitEventBurning, so each clone must be
			// switched on explicitly.
			eventBurning.SetActive(true);
			NEventBurningGui eventBurningGui = eventBurning.GetComponent<NEventBurningGui>();
			if (eventBurningGui != null)
				eventBurningGui.SetEvent(eventInfo, type);
		}
	}

	/// <summary>
	/// Shows the multiple-reward event banner only during the event's enabled hours, and fills the
	/// grid with one entry for each positive Data1 to Data5. For example, if only Data2 and Data4
	/// are positive, two entries of types 2 and 4 are created.
	/// </summary>
	private void InitEventBurning()
	{
		NetEventInfo enableEvent = NEventInven.sm_Instance.GetEnableEvent(NEventType.MultipleReward);
		if (enableEvent != null)
		{
			bool bEnable = NEventInven.sm_Instance.IsEnableHour(enableEvent);
			if (m_objEventBurning != null)
				m_objEventBurning.SetActive(bEnable);
			// The template lives in the scene as an inactive object. Only its clones made by
			// CreateEventBurning are shown.
			if (m_prefabEventBurning != null)
				m_prefabEventBurning.SetActive(false);
			if (m_gridEventBurning != null && m_prefabEventBurning != null)
			{
				if (enableEvent.Data1 > 0)
					CreateEventBurning(enableEvent, 1);
				if (enableEvent.Data2 > 0)
					CreateEventBurning(enableEvent, 2);
				if (enableEvent.Data3 > 0)
					CreateEventBurning(enableEvent, 3);
				if (enableEvent.Data4 > 0)
					CreateEventBurning(enableEvent, 4);
				if (enableEvent.Data5 > 0)
					CreateEventBurning(enableEvent, 5);
			}
		}
		else
		{
			if (m_objEventBurning != null)
				m_objEventBurning.SetActive(false);
		}
		// Reposition lays out the new children. It runs even when no event is active.
		if (m_gridEventBurning != null)
			m_gridEventBurning.Reposition();

		// The expanded banner list always starts closed. OnClick_EventBurning toggles it.
		if (m_objEventBurningList != null)
			m_objEventBurningList.SetActive(false);
	}

    /// <summary>
    /// Destroys every overlay GameObject and empties the list, so a chapter change never leaves
    /// overlays from the old map behind.
    /// </summary>
    public void ClearSlotSelectGuiList()
    {
        if (m_SlotSelectGuiList != null)
        {
            foreach (GameObject obj in m_SlotSelectGuiList)
            {
                if (obj != null)
                    GameObject.Destroy(obj);
            }
            m_SlotSelectGuiList.Clear();
        }
    }

	/// <summary>
	/// Normalises the request and saves it on NUserInstance before presenting the change. Chapter 0
	/// becomes 1, world None becomes World1, and a locked world falls back to World1. The actual
	/// map rebuild happens only when OnNotify_ChapterChangePresent is called with covering true.
	/// </summary>
	public void ChangeWorldChapter(NLevelOfDifficulty levelOfDifficulty, NAdvStageDepth selectedWorld, int selectedChapter, int selectedStageIdx, bool skipIn = false)
    {
        if (selectedChapter == 0)
            selectedChapter = 1;

		if (selectedWorld == NAdvStageDepth.None)
			selectedWorld = NAdvStageDepth.World1;

		NWorldData findWorldData = null;
		if (NDataManager.sm_Instance != null)
			findWorldData = NDataManager.sm_Instance.FindWorldDataMap((int)selectedWorld);

		if (findWorldData != null)
		{
			// When the requested world is locked, the world data is looked up again for World1, so
			// the preload below uses World1's chapter list.
			if (findWorldData.m_LockWorkd)
			{
				selectedWorld = NAdvStageDepth.World1;
				findWorldData = NDataManager.sm_Instance.FindWorldDataMap((int)selectedWorld);
			}
		}

		if (findWorldData != null)
		{
            // The comparison runs before LastAdvWorld is overwritten, so the map prefab is
            // preloaded only when the world is unchanged. Here the chapter is used as a position
            // in the world's chapter list. For example, chapter 3 reads m_ChapterList[2].
            if (NUserInstance.sm_Instance.LastAdvWorld == (int)selectedWorld)
            {
                int chapterNo = 0;
                if ((selectedChapter - 1) < findWorldData.m_ChapterList.Count)
                    chapterNo = findWorldData.m_ChapterList[selectedChapter - 1].m_Chapter;

                if ((chapterNo - 1) >= 0 && (chapterNo - 1) < m_ChapterPathList.Length)
                {
                    string chapterPath = m_ChapterPathList[chapterNo - 1];
                    if (string.IsNullOrEmpty(chapterPath) == false)
                        AssetLoader.LoadAsset<GameObject>(chapterPath, true, GameLoad.CachingType.Mortality_LoadStep);
                }
            }
		}

		// These values become the source of truth for the covering pass and for every later Update
		// call.
		NUserInstance.sm_Instance.LastLevelOfDifficulty = ((int)levelOfDifficulty);
		NUserInstance.sm_Instance.LastAdvWorld = ((int)selectedWorld);
		NUserInstance.sm_Instance.LastChapter = (selectedChapter);
		m_SelectedStage = selectedStageIdx;
		// Persists the new position before the transition starts.
		NUserInstance.sm_Instance.SendWorldSaveData();

		// covering false starts the cover animation and leaves the map as it is.
		OnNotify_ChapterChangePresent(false, skipIn);
    }

	/// <summary>
	/// Only World1 opens a world dialog here. Any other saved world does nothing.
	/// </summary>
	public void OnClick_OpenWorldMap()
	{
		if (NUserInstance.sm_Instance == null)
			return;

		NAdvStageDepth advWorld = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
		if (advWorld == NAdvStageDepth.World1)
		{
			if (NAdventureManager.sm_Instance != null)
			{
				NAdventureManager.sm_Instance.PushDialog("bundle/gui/adventure/NAdventureWorld1Dlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
				return;
			}
		}
	}

	/// <summary>
	/// Jumps to the stage stored as LastAdvStage. If that stage has no data, a fixed notification
	/// is shown and nothing else changes.
	/// </summary>
	public void OnClick_MoveLastStage()
	{
		NStageData findStageData = NDataManager.sm_Instance.FindStageData(NUserInstance.sm_Instance.LastAdvStage);
		if (findStageData == null)
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "모험한 장소가 아직 없습니다.", null, string.Empty);
			return;
		}

		// Set before any branch so that the covering pass can see it if a chapter change is
		// started below.
		m_MoveToLastStage = true;

		bool needUpdateAdvWorldMap = true;
		// A different world or chapter needs a full chapter change. The stage dialog then opens
		// from the covering pass through a delayed coroutine, not here.
		if (NUserInstance.sm_Instance.LastAdvWorld != (int)findStageData.m_World
			|| NUserInstance.sm_Instance.LastChapter != (int)findStageData.m_Chapter)
		{
			// ChangeWorldChapter also writes the stage's difficulty to LastLevelOfDifficulty.
			// After this call, the difficulty check below is always false.
			ChangeWorldChapter(findStageData.m_LevelOfDifficulty, findStageData.m_World, (int)findStageData.m_Chapter, (int)findStageData.m_StageIndex, false);
			needUpdateAdvWorldMap = false;
		}

		// Reached with differing values only when the chapter did not change. A refused difficulty
		// change, shown as a message with a false return, is not checked.
		if (NUserInstance.sm_Instance.LastLevelOfDifficulty != (int)findStageData.m_LevelOfDifficulty)
			UpdateLevelOfDifficulty(findStageData.m_LevelOfDifficulty);

		// Same chapter: the map is already built, so the dialog opens immediately and the pending
		// flag is withdrawn.
		if (needUpdateAdvWorldMap)
		{
			m_MoveToLastStage = false;

            // 마지막 모험맵으로 이동하자.
            int lastStageSlotIdx = (int)findStageData.m_StageIndex;
            int selectedSlot = -1;
            // Outside Epic, a stage index equal to the crystal slot's resolves to the crystal
            // slot. Otherwise the first stage slot with a matching StageIndex is used. If nothing
            // matches, the slot stays -1.
            if (NUserInstance.sm_Instance.LastLevelOfDifficulty != (int)NLevelOfDifficulty.Epic
                && m_AdvWorldMap.m_StageCrystalSlot != null && m_AdvWorldMap.m_StageCrystalSlot.StageIndex == lastStageSlotIdx)
            {
                selectedSlot = m_AdvWorldMap.m_StageCrystalSlot.StageSlot;
            }
			else
            {
				foreach (NStageSlot slot in m_AdvWorldMap.m_StageSlotList)
                {
                    if (slot == null)
                        continue;

                    if (lastStageSlotIdx == slot.StageIndex)
                    {
                        selectedSlot = slot.StageSlot;
                        break;
                    }
                }
            }

			NAdventureManager.sm_Instance.OpenStartAdventureGameDlg((int)findStageData.m_Chapter, selectedSlot);
		}
	}

	/// <summary>
	/// Opens the dialog for a world button. A locked world shows a coming-soon notice, and any
	/// world after World1 requires the previous world to be cleared.
	/// </summary>
	public void OnClick_World(int world)
	{
		NAdvStageDepth selectWorld = (NAdvStageDepth)world;

		NWorldData findWorldData = NDataManager.sm_Instance.FindWorldDataMap(world);
		if (findWorldData != null)
		{
			if (findWorldData.m_LockWorkd)
			{
				string localize = NUtil.Localize("Message_Common_ComingSoon");
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), localize, null, string.Empty);
                return;
			}
		}

        // selectWorld - 1 is the enum value just before the selected one.
        if (selectWorld > NAdvStageDepth.World1 && NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsClearAdventure(selectWorld - 1) == false)
        {
            string localize = NUtil.Localize("Message_Adventure_0002");
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), localize, null, string.Empty);
            return;
        }

        string worldDlgPath = string.Empty;
        // Only World1 to World3 have dialogs. Any other value leaves the path empty and the method
        // returns.
        switch(selectWorld)
        {
            case NAdvStageDepth.World1:
                worldDlgPath = "bundle/gui/adventure/NAdventureWorld1Dlg.prefab";
                break;
            case NAdvStageDepth.World2:
				worldDlgPath = "bundle/gui/adventure/NAdventureWorld2Dlg.prefab";
                break;
            case NAdvStageDepth.World3:
				worldDlgPath = "bundle/gui/adventure/NAdventureWorld3Dlg.prefab";
                break;
        }

        if (string.IsNullOrEmpty(worldDlgPath))
            return;

        // Uses Unity's object-to-bool conversion, which is false for a destroyed manager as well
        // as for null.
        if (NManagerBase.sm_BaseInstance)
            NManagerBase.sm_BaseInstance.PushDialog(worldDlgPath, GameLoad.CachingType.Mortality_LoadStep);
    }

	/// <summary>
	/// Moves by step chapters relative to LastChapter, for example -1 or +1. It is ignored while
	/// the transition cover is up. With LastChapter 1 and step -1 the target is 0, so the method
	/// returns.
	/// </summary>
	public void OnClick_MoveChapter(int step)
	{
		if (m_WorldChapterChangePresentGu != null && m_WorldChapterChangePresentGu.Covering)
			return;

		NAdvStageDepth advWorld = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
		int selectChapter = NUserInstance.sm_Instance.LastChapter + step;
		if (selectChapter <= 0)
			return;

		NAdvStageDepth nextWorld = advWorld;
		if (NDataManager.sm_Instance != null)
			nextWorld = NDataManager.sm_Instance.GetAdvStageDepth(selectChapter);
		if (nextWorld > advWorld)
		{
			// Entering a later world requires the current world to be cleared. Moving back to an
			// earlier world is never blocked.
			if (NUserInstance.sm_Instance.IsClearAdventure(advWorld) == false)
			{
				string localize = NUtil.Localize("Message_Adventure_0002");
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), localize, null, string.Empty);
                return;
			}
		}

		// Stage index 0, so the camera focus is left to the normal next-stage rule unless a move
		// flag is pending.
		ChangeWorldChapter((NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty, nextWorld, selectChapter, 0, false);
	}

    /// <summary>
    /// Chapter buttons ignore 0 and the chapter already shown, so selecting the current chapter
    /// does not replay the transition.
    /// </summary>
    public void OnClick_WorldChapter(int chapter)
    {
        if (chapter == 0)
            return;

        if (chapter == NUserInstance.sm_Instance.LastChapter)
            return;

		ChangeWorldChapter((NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty, (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld, chapter, 0, false);
    }

    /// <summary>
    /// Two-phase transition handler. covering false only starts the cover and moves the camera.
    /// covering true rebuilds everything behind the cover, then uncovers it. Both phases first
    /// destroy the existing slot overlays.
    /// </summary>
    public void OnNotify_ChapterChangePresent(bool covering, bool skipIn=false)
    {
        ClearSlotSelectGuiList();

        if (covering)
        {
			NAdvStageDepth advWorld = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
			NLevelOfDifficulty lod = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;

            int selectedChapter = NUserInstance.sm_Instance.LastChapter;
            if (selectedChapter == 0)
                selectedChapter = 1;

			UpdateWorldInfoGui((int)advWorld);
			UpdateChapterInfoGui(advWorld, selectedChapter);

			// Runs before the old map is destroyed, so its UpdateAdvWorldMap call refreshes the
			// old map. Its star count sees an empty overlay list and is recomputed at the end.
			UpdateLevelOfDifficulty(lod);

			// This guard checks selectedChapter against the path list length. The path actually
			// loaded is chosen by chapterNo below, so both values must be in range.
			if (m_ChapterPathList != null && (selectedChapter - 1) >= 0 && (selectedChapter - 1) < m_ChapterPathList.Length)
			{
				if (m_AdvWorldMap != null)
				{
					GameObject.Destroy(m_AdvWorldMap.gameObject);
					m_AdvWorldMap = null;
				}

				string chapterPath = string.Empty;
				NWorldData worldData = null;
				if (NDataManager.sm_Instance != null)
					worldData = NDataManager.sm_Instance.FindWorldDataMap((int)advWorld);
				if (worldData != null)
				{
					int chapterNo = 0;
					// selectedChapter is the chapter number, counted across worlds. The map prefab
					// is picked by that chapter's m_Chapter, 1-based, into m_ChapterPathList.
					NChapterData selectedChapterData = worldData.FindContainChapter(selectedChapter);
					if (selectedChapterData != null)
						chapterNo = selectedChapterData.m_Chapter;

					if ((chapterNo - 1) >= 0 && (chapterNo - 1) < m_ChapterPathList.Length)
						chapterPath = m_ChapterPathList[chapterNo - 1];
				}

				if (string.IsNullOrEmpty(chapterPath) == false)
				{
					GameObject advWorldMap = null;
					// The same caching type as the preload in ChangeWorldChapter, so a preloaded
					// asset can be reused here.
					GameObject findChapterMap = AssetLoader.LoadAsset<GameObject>(chapterPath, true, GameLoad.CachingType.Mortality_LoadStep);
					if (findChapterMap != null)
						advWorldMap = GameObject.Instantiate(findChapterMap);
					if (advWorldMap != null)
						m_AdvWorldMap = advWorldMap.GetComponent<NAdvWorldMap>();
				}
			}

            if (m_AdvWorldMap != null)
            {
				m_AdvWorldMap.UpdateAdvWorldMap(advWorld, lod);

				if (m_CrystalChargeGui != null)
				{
					if (lod == NLevelOfDifficulty.Epic)
					{
						m_CrystalChargeGui.gameObject.SetActive(true);
                        m_CrystalChargeGui.UpdateCrystalChargeGui(m_AdvWorldMap.m_StageCrystalSlot, selectedChapter);
					}
					else
						m_CrystalChargeGui.gameObject.SetActive(false);
				}

                if (NAdventureManager.sm_Instance != null && NAdventureManager.sm_Instance.m_MainCamera != null &&
                    NAdventureManager.sm_Instance.m_CamFrom != null && NAdventureManager.sm_Instance.m_CamTo != null)
                {
                    // Stage depth reached in adventure mode. With no pending move, the camera
                    // targets the stage after it.
                    int lastStageSlotIdx = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
                    Vector3 selectSlotPos = Vector3.zero;

                    if (m_AdvWorldMap != null && m_AdvWorldMap.m_StageSlotList != null && m_AdvWorldMap.m_StageSlotList.Length > 0)
                    {
                        int moveSlotIdx = 0;
                        if (m_MoveToLastStage == true || m_MoveFromCollect == true)
                            moveSlotIdx = m_SelectedStage;
                        else
                            moveSlotIdx = lastStageSlotIdx + 1;

						// StageIndex of the last entry in the slot list, used to tell whether
						// every stage slot has been reached.
						int lastStageIndex = 0;
						if (m_AdvWorldMap.m_StageSlotList[m_AdvWorldMap.m_StageSlotList.Length - 1] != null)
							lastStageIndex = m_AdvWorldMap.m_StageSlotList[m_AdvWorldMap.m_StageSlotList.Length - 1].StageIndex;

                        int slotId = -1;
						// Outside Epic, once the last stage slot is the reached depth, the camera
						// centres on the crystal slot and slotId stays -1, so any pending open
						// goes to the crystal dungeon.
						if (lod != NLevelOfDifficulty.Epic && lastStageIndex == lastStageSlotIdx)
                        {
							if (m_AdvWorldMap.m_StageCrystalSlot != null)
								selectSlotPos = m_AdvWorldMap.m_StageCrystalSlot.transform.position;
                        }
                        else
                        {
							foreach (NStageSlot slot in m_AdvWorldMap.m_StageSlotList)
							{
								if (slot == null)
									continue;

								if (moveSlotIdx == slot.StageIndex)
								{
									selectSlotPos = slot.transform.position;
									slotId = slot.StageSlot;
									break;
								}
							}

                            // The x position comes from the slot number, not from the slot's own
                            // transform. With 10 slots, slotId 4 and m_X_MinMax (-20, 30), the
                            // rate is 0.4 and x is -20 + 50 × 0.4 = 0.
                            if (slotId >= 0)
                            {
                                float xPosRate = slotId / (float)(m_AdvWorldMap.m_StageSlotList.Length);
                                selectSlotPos.x = m_AdvWorldMap.m_X_MinMax.x + (m_AdvWorldMap.m_X_MinMax.y - m_AdvWorldMap.m_X_MinMax.x) * xPosRate;
                            }
                            else
                            {
                                // When no slot matches moveSlotIdx, the camera falls back to the
                                // crystal slot's x.
                                selectSlotPos.x = m_AdvWorldMap.m_StageCrystalSlot.transform.position.x;
                            }
                        }
                        
                        // Pending dialogs open after a 0.6 second delay in a coroutine on the
                        // manager, so the camera move is already under way when they appear.
                        if (m_MoveToLastStage)
                        {
                            m_MoveToLastStage = false;

							if (slotId >= 0)
								NAdventureManager.sm_Instance.StartCoroutine(NAdventureManager.sm_Instance.OpenStartAdventureGameCo(0.6f, selectedChapter, slotId));
							else
								NAdventureManager.sm_Instance.StartCoroutine(NAdventureManager.sm_Instance.OpenCrystalDungeonCo(0.6f, selectedChapter, -1));
                        }
						else if (m_MoveFromCollect)
                        {
							// Unlike the last-stage path, a crystal dungeon opened from collect
							// takes its difficulty from the stage data of moveSlotIdx, and uses -1
							// when that data is missing.
							m_MoveFromCollect = false;
							if (slotId >= 0)
								NAdventureManager.sm_Instance.StartCoroutine(NAdventureManager.sm_Instance.OpenStartAdventureGameCo(0.6f, selectedChapter, slotId));
							else
							{
                                NStageData stageData = NDataManager.sm_Instance.FindStageData(moveSlotIdx);
                                NAdventureManager.sm_Instance.StartCoroutine(NAdventureManager.sm_Instance.OpenCrystalDungeonCo(0.6f, selectedChapter, stageData != null ? (int)stageData.m_LevelOfDifficulty : -1));
							}
                        }
                    }

                    Vector3 camToPos = NAdventureManager.sm_Instance.m_CamTo.transform.position;

                    // 1. 위치 계산
                    Vector3 camTarget = (NAdventureManager.sm_Instance.m_CamTo.transform.position - NAdventureManager.sm_Instance.m_CamFrom.transform.position).normalized + camToPos;

                    camToPos.x = selectSlotPos.x;
                    camTarget.x = selectSlotPos.x;

                    if (NCameraDragGui.sm_Instance != null)
                    {
                        // Drag limits are reset to the new map's horizontal range on every
                        // rebuild.
                        NCameraDragGui.sm_Instance.m_DragMoveMin.x = m_AdvWorldMap.m_X_MinMax.x;
                        NCameraDragGui.sm_Instance.m_DragMoveMax.x = m_AdvWorldMap.m_X_MinMax.y;
                    }

                    // A bound of exactly 0 is treated as unset and skips clamping. For example,
                    // with a minimum of -20, a slot x of -25 is clamped to -20.
                    if (NCameraDragGui.sm_Instance != null && NCameraDragGui.sm_Instance.m_DragMoveMin.x != 0)
                    {
                        if (camToPos.x < NCameraDragGui.sm_Instance.m_DragMoveMin.x)
                            camToPos.x = NCameraDragGui.sm_Instance.m_DragMoveMin.x;

                        if (camTarget.x < NCameraDragGui.sm_Instance.m_DragMoveMin.x)
                            camTarget.x = NCameraDragGui.sm_Instance.m_DragMoveMin.x;
                    }

                    if (NCameraDragGui.sm_Instance != null && NCameraDragGui.sm_Instance.m_DragMoveMax.x != 0)
                    {
                        if (camToPos.x > NCameraDragGui.sm_Instance.m_DragMoveMax.x)
                            camToPos.x = NCameraDragGui.sm_Instance.m_DragMoveMax.x;

                        if (camTarget.x > NCameraDragGui.sm_Instance.m_DragMoveMax.x)
                            camTarget.x = NCameraDragGui.sm_Instance.m_DragMoveMax.x;
                    }

					// The camera snaps to CamFrom at the target x with zero duration before the
					// move call, so it never animates in from the previous chapter's position.
					NAdventureManager.sm_Instance.m_MainCamera.CamPos = NAdventureManager.sm_Instance.m_CamFrom.transform.position;
					NAdventureManager.sm_Instance.m_MainCamera.CamTarPos = camTarget;

                    Vector3 camPos = NAdventureManager.sm_Instance.m_MainCamera.CamPos;
                    camPos.x = camToPos.x;
                    NAdventureManager.sm_Instance.m_MainCamera.CamPos = camPos;
                    NAdventureManager.sm_Instance.m_MainCamera.ApplyCamPosition(0.0f);

                    NAdventureManager.sm_Instance.m_MainCamera.SetCameraMove(camToPos, camTarget, false, 0.0f);
				}
			}

            if (m_WorldChapterChangePresentGu)
            {
		        // The presenter takes a zero-based chapter, one less than the chapter number.
		        m_WorldChapterChangePresentGu.m_ToChapter = selectedChapter - 1;
		        m_WorldChapterChangePresentGu.SetChapterChangePresent(false, false);
            }


            // The crystal overlay is added first, so it is element 0 of the list, before one
            // overlay for each non-null stage slot.
            if (m_AdvWorldMap != null && m_AdvWorldMap.m_StageCrystalSlot != null && m_CrystalSelectGuiPrefab != null)
			{
                GameObject crystalGo = NGuiBase.AddChild(NAdventureManager.sm_Instance.m_UiCam, m_CrystalSelectGuiPrefab, false);
				if (crystalGo != null)
				{
					NAdventureCrystalSelectGui crystalSlotSelectGui = crystalGo.GetComponent<NAdventureCrystalSelectGui>();
					if (crystalSlotSelectGui != null)
					{
						crystalSlotSelectGui.m_AttachObj = m_AdvWorldMap.m_StageCrystalSlot.gameObject;
						NStageCrystalSlot attachCrystalStageSlot = crystalSlotSelectGui.m_AttachObj.GetComponent<NStageCrystalSlot>();
                        if(attachCrystalStageSlot != null)
                        {
                            crystalSlotSelectGui.SetSlotName(attachCrystalStageSlot.ChapterIndex, attachCrystalStageSlot.StageSlot, attachCrystalStageSlot.StageIndex);
                        }
						
					}
					m_SlotSelectGuiList.Add(crystalGo);
				}
			}

            if (m_AdvWorldMap != null && m_SlotSelectGuiPrefab != null &&
			    m_AdvWorldMap != null && m_AdvWorldMap.m_StageSlotList != null)
            {
                foreach (NStageSlot slot in m_AdvWorldMap.m_StageSlotList)
                {
                    if (slot == null)
                        continue;

                    GameObject selectGo = NGuiBase.AddChild(NAdventureManager.sm_Instance.m_UiCam, m_SlotSelectGuiPrefab, false);
                    if (selectGo != null)
                    {
                        NAdventureSlotSelectGui slotSelectGui = selectGo.GetComponent<NAdventureSlotSelectGui>();
                        if (slotSelectGui != null)
                        {
                            slotSelectGui.m_AttachObj = slot.gameObject;
                            slotSelectGui.SetSlotName(slot.ChapterIndex, slot.StageSlot, slot.StageIndex);
                        }
                        
                        m_SlotSelectGuiList.Add(selectGo);
                    }
                }
            }

			// Recomputed here because the overlay list has only now been filled for the new map.
			UpdateClearStar();

			UpdateEpicSpawn();

            // 튜토리얼 1-1 단계를 위해 추가.
            if (NUserInstance.sm_Instance != null)
                NUserInstance.sm_Instance.ProcessTutorial();
        }
        else
        {
            // Starts the cover. skipIn passes through from ChangeWorldChapter, so the first
            // presentation at scene start can skip the cover-in step.
            if (m_WorldChapterChangePresentGu)
    	        m_WorldChapterChangePresentGu.SetChapterChangePresent(true, skipIn);

            // 카메라 위치 조정

            if (NAdventureManager.sm_Instance != null && NAdventureManager.sm_Instance.m_MainCamera != null
                && NAdventureManager.sm_Instance.m_CamFrom != null && NAdventureManager.sm_Instance.m_CamTo != null)
            {
                // Only the camera's y and z go back to CamFrom. The current x and the look target
                // are kept while the cover is up.
                Vector3 camPos = NAdventureManager.sm_Instance.m_CamFrom.transform.position;
                Vector3 camTarget = NAdventureManager.sm_Instance.m_MainCamera.CamTarPos;
                camPos.x = NAdventureManager.sm_Instance.m_MainCamera.transform.position.x;
                NAdventureManager.sm_Instance.m_MainCamera.SetCameraMove(camPos, camTarget, false, 0);
            }
        }
    }

	/// <summary>
	/// Sums the clear stars of every stage overlay and compares them with the chapter's maximum. It
	/// also sets the tier threshold labels and reward icons. For 9 list entries and a per-stage
	/// maximum of 3, Epic allows 8 × 3 = 24 stars and other difficulties 9 × 3 = 27.
	/// </summary>
	public void UpdateClearStar()
	{
		int totalClearStar = 0;
		for (int i = 0; i < m_SlotSelectGuiList.Count; i++)
		{
			// Entries without NAdventureSlotSelectGui add nothing to the total.
			NAdventureSlotSelectGui adv = m_SlotSelectGuiList[i].GetComponent<NAdventureSlotSelectGui>();
			if (adv != null)
			{
				if (NUserInstance.sm_Instance != null)
					totalClearStar += NUserInstance.sm_Instance.GetStageClearStar(adv.StageIndex);
			}
		}

		int totalCount = 0;
		if (NUserInstance.sm_Instance.LastLevelOfDifficulty == (int)NLevelOfDifficulty.Epic)
			totalCount = (m_SlotSelectGuiList.Count - 1);
		else
			totalCount = (m_SlotSelectGuiList.Count);
		totalCount = totalCount * NConstantsCS.AdventureDefine.MAX_CLEAR_STAR;

		if (m_TotalClearStar != null)
			m_TotalClearStar.text = string.Format("x {0}/{1}", totalClearStar, totalCount);

		if (m_TotalClearStarGauge != null)
		{
			// The ratio is clamped to 0 to 1, so a total above the maximum shows a full gauge.
			float rate = Mathf.Clamp(totalClearStar / (float)totalCount, 0.0f, 1.0f);
			m_TotalClearStarGauge.value = rate;
		}

		if (m_NeedStarCounts != null)
		{
			int divCount = 0;
			int maxStarCount = (NAdventureInven.sm_Instance != null) ? NAdventureInven.sm_Instance.GetStarMaxCount(NUserInstance.sm_Instance.LastChapter, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty) : 0;
			if (maxStarCount > 0)
			{
				// Integer division sets each tier's threshold. With a maximum of 30 and a division
				// factor of 3, the labels read 10, 20 and 30. A maximum of 0 leaves every label at
				// 0.
				divCount = maxStarCount / NConstantsCS.AdventureDefine.STAR_REWARD_DIVISION_FACTOR;
			}

			for (int i = 0; i < m_NeedStarCounts.Length; i++)
			{
				if (m_NeedStarCounts[i] == null)
					continue;

				m_NeedStarCounts[i].text = string.Format("{0}", divCount * (i + 1));
			}
		}

		// Tiers are passed to GetRewardState as one-based numbers. Only tiers 0 to 2 have icon
		// arrays, so any further tier is skipped.
		for (int i = 0; i < NConstantsCS.AdventureDefine.STAR_REWARD_DIVISION_FACTOR; i++)
		{
			GameObject[] rewardIconObjs = null;
			switch (i)
			{
			case 0:
				rewardIconObjs = m_RewardStateIcon01;
				break;
			case 1:
				rewardIconObjs = m_RewardStateIcon02;
				break;
			case 2:
				rewardIconObjs = m_RewardStateIcon03;
				break;
			}

			if (rewardIconObjs == null)
				continue;

			string szLocal = string.Empty;
			// With no inventory, every tier shows the icon for ImpossibleTake.
			NAdventureInven.RewardState rewardState = (NAdventureInven.sm_Instance != null) ? NAdventureInven.sm_Instance.GetRewardState(NUserInstance.sm_Instance.LastChapter, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty, i + 1, out szLocal) : NAdventureInven.RewardState.ImpossibleTake;
			int iDisable = (int)rewardState;
			for (int j = 0; j < rewardIconObjs.Length; j++)
			{
				if (rewardIconObjs[j] == null)
					continue;

				rewardIconObjs[j].SetActive(iDisable == j);
			}
		}
	}

	/// <summary>
	/// The charge is read as a percentage. 45 gives a gauge of 0.45 and the label "45%". 130 fills
	/// the gauge but the label shows "130%".
	/// </summary>
	public void UpdateEpicSpawn()
	{
		int epicSpawnCharge = (NAdventureInven.sm_Instance != null) ? NAdventureInven.sm_Instance.GetEpicSpawnCharge(NUserInstance.sm_Instance.LastChapter, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty) : 0;
		if (m_EpicSpawnGauge != null)
		{
			m_EpicSpawnGauge.value = Mathf.Clamp(epicSpawnCharge / 100.0f, 0.0f, 1.0f);
		}
		if (m_EpicSpawnPer != null)
		{
			m_EpicSpawnPer.text = string.Format("{0}%", epicSpawnCharge);
		}
	}

	/// <summary>
	/// Refreshes the existing map and overlays for the current world and difficulty without
	/// rebuilding them. The crystal charge panel is shown only in Epic.
	/// </summary>
	public void UpdateAdvWorldMap()
	{
		if (m_AdvWorldMap != null)
		{
			m_AdvWorldMap.UpdateAdvWorldMap((NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);

			if (m_CrystalChargeGui != null)
            {
                if (NUserInstance.sm_Instance.LastLevelOfDifficulty == (int)NLevelOfDifficulty.Epic)
                {
					m_CrystalChargeGui.gameObject.SetActive(true);
					m_CrystalChargeGui.UpdateCrystalChargeGui(m_AdvWorldMap.m_StageCrystalSlot, NUserInstance.sm_Instance.LastChapter);
				}
                else
					m_CrystalChargeGui.gameObject.SetActive(false);
            }
		}

		foreach (GameObject slotObj in m_SlotSelectGuiList)
        {
            if (slotObj == null)
                continue;

            NAdventureSlotSelectGui slotSelectGui = slotObj.GetComponent<NAdventureSlotSelectGui>();
            if (slotSelectGui == null)
                continue;

            slotSelectGui.RefreshGui();
        }

        // 총획득량 계산 갱신
        UpdateClearStar();

		UpdateEpicSpawn();
    }

	/// <summary>
	/// Unlike UpdateAdvWorldMap, this shows the crystal charge panel whatever the difficulty, using
	/// the chapter given by the caller.
	/// </summary>
	public void UpdateCrystalChargePoint(int selectedChapter)
	{
		if (m_AdvWorldMap != null)
		{
			m_AdvWorldMap.UpdateAdvWorldMap((NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);

			if (m_CrystalChargeGui != null)
			{
				m_CrystalChargeGui.gameObject.SetActive(true);
				m_CrystalChargeGui.UpdateCrystalChargeGui(m_AdvWorldMap.m_StageCrystalSlot, selectedChapter);
			}
		}
	}

    public void OnClick_ToLobby()
    {
        if (NAdventureManager.sm_Instance)
            NAdventureManager.sm_Instance.ChangeToLobby();
    }

	public void OnClick_ChangeToShop()
	{
		if (NAdventureManager.sm_Instance != null)
			NAdventureManager.sm_Instance.ChangeToShop();
	}

	public void OnClick_EventBurning()
	{
		if (m_objEventBurningList != null)
			m_objEventBurningList.SetActive(!m_objEventBurningList.activeSelf);
	}

	public void CloseEventBurning()
	{
		if (m_objEventBurningList != null)
			m_objEventBurningList.SetActive(false);
	}

    /// <summary>
    /// Handles a return from play whose session action is NextAdventure or CollectToAdventure. It
    /// switches to the tried stage's chapter and opens its start dialog. It returns false when
    /// there is no stage instance, when another action is set, or when the manager is missing.
    /// </summary>
    public bool CheckAdventureGameDlg()
    {
		NStageData findStageData = null;
		if (NStageInstance.sm_Instance != null)
		{
			switch(NSession.sm_Session.SessionAction)
			{
			case NSessionAction.SessionAction_NextAdventure:
            case NSessionAction.SessionAction_CollectToAdventure:
                if (NStageInstance.sm_Instance != null)
                    findStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
                break;
			}

			if (findStageData != null)
			{
				if (NAdventureManager.sm_Instance != null)
				{
				    // World and difficulty stay as they are. Only the chapter and stage index come
				    // from the tried stage, and skipIn uses its default of false.
				    ChangeWorldChapter(
				        (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty,
				        (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld,
				        (int)findStageData.m_Chapter,
				        (int)findStageData.m_StageIndex);
                    NAdventureManager.sm_Instance.OpenStartAdventureGameDlg((int)findStageData.m_Chapter, (int)findStageData.m_Slot);
                    // Reset so the same stage is not reopened when the scene starts again.
                    NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
                    return true;
				}
			}
		}
        return false;
    }

	/// <summary>
	/// Switches difficulty if the current world's prerequisites are met. Easy is always allowed,
	/// Normal needs Easy cleared, and Epic needs Easy and then Normal cleared. On refusal it shows
	/// a message and returns false without changing any state.
	/// </summary>
	public bool UpdateLevelOfDifficulty(NLevelOfDifficulty levelOfDifficulty)
    {
        if (m_DiffcultyObjList == null)
            return false;

        NAdvStageDepth advWorld = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
        switch (levelOfDifficulty)
        {
            case NLevelOfDifficulty.Easy:
                break;
            case NLevelOfDifficulty.Normal:
                if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsClearAdventure(advWorld, NLevelOfDifficulty.Easy) == false)
                {
                    string localize = NUtil.Localize("Message_Adventure_Solve_Easy");
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), localize, null, string.Empty);
                    return false;
                }
                break;
            case NLevelOfDifficulty.Epic:
                if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsClearAdventure(advWorld, NLevelOfDifficulty.Easy) == false)
                {
                    string localize = NUtil.Localize("Message_Adventure_Solve_Easy");
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), localize, null, string.Empty);
                    return false;
                }
                if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.IsClearAdventure(advWorld, NLevelOfDifficulty.Normal) == false)
                {
                    string localize = NUtil.Localize("Message_Adventure_Solve_Normal");
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), localize, null, string.Empty);
                    return false;
                }
                break;
        }

        // Stored before the marker loop, which compares each index with this value.
        NUserInstance.sm_Instance.LastLevelOfDifficulty = (int)levelOfDifficulty;
        
        for (int i=0;i<m_DiffcultyObjList.Length;i++)
        {
            if (m_DiffcultyObjList[i] == null )
                continue;

            if (i == NUserInstance.sm_Instance.LastLevelOfDifficulty)
            {
                m_DiffcultyObjList[i].SetActive(true);
            }
            else
            {
                m_DiffcultyObjList[i].SetActive(false);
            }
        }

        // Rebuilds the existing map and stars for the new difficulty, so no chapter transition is
        // needed.
        UpdateAdvWorldMap();

		return true;
    }

    public void OnPopupChange_LevelOfDifficulty()
    {
    }

	/// <summary>
	/// Sets the world name label and highlights the landmark for this world. World value n lights
	/// index n-1.
	/// </summary>
	private void UpdateWorldInfoGui(int advWorld)
    {
		if (m_txLandMarkName != null)
        {
			NWorldData worldData = null;
			if (NDataManager.sm_Instance != null)
				worldData = NDataManager.sm_Instance.FindWorldDataMap(advWorld);

			if (worldData != null)
	            m_txLandMarkName.text = NUtil.Localize(worldData.m_WorldName);
        }


        if (m_LandMarkFocusList != null)
        {
            for (int i = 0; i < m_LandMarkFocusList.Length; i++)
            {
                if (m_LandMarkFocusList[i] == null)
                    continue;

                if (i == (advWorld - 1))
                {
                    m_LandMarkFocusList[i].SetActive(true);
                }
                else
                {
                    m_LandMarkFocusList[i].SetActive(false);
                }
            }
        }
	}

    /// <summary>
    /// Sets the chapter number label as "N.", the chapter name, and the scroll arrows. The left
    /// arrow is hidden when chapter is at or before the world's first m_ChapterIndex, and the right
    /// arrow when it is at or after the last. For chapters 5 to 8, chapter 5 hides left and shows
    /// right.
    /// </summary>
    private void UpdateChapterInfoGui(NAdvStageDepth selectedWorld, int chapter)
    {
        if (m_txChapterNo != null)
        {
            m_txChapterNo.text = chapter.ToString() + ".";
        }

        if (m_txChapterName != null)
        {
			NChapterData chapterData = null;
			if (NDataManager.sm_Instance != null)
				chapterData = NDataManager.sm_Instance.FindChapterData(chapter);

			if (chapterData != null)
	            m_txChapterName.text = NUtil.Localize(chapterData.m_ChapterName);
        }

        if (m_ScrollObjLeft != null && m_ScrollObjRight != null && NDataManager.sm_Instance != null)
        {
			NWorldData worldData = null;
			if (NDataManager.sm_Instance != null)
				worldData = NDataManager.sm_Instance.FindWorldDataMap((int)selectedWorld);
			if (worldData == null)
            {
                m_ScrollObjLeft.SetActive(false);
                m_ScrollObjRight.SetActive(false);
                return;
            }

			// With an empty chapter list, both conditions fail and both arrows stay visible.
			if (worldData.m_ChapterList.Count > 0 && worldData.m_ChapterList[0].m_ChapterIndex >= chapter)
			{
				m_ScrollObjLeft.SetActive(false);
			}
			else
			{
				m_ScrollObjLeft.SetActive(true);
			}

			if (worldData.m_ChapterList.Count > 0 && worldData.m_ChapterList[worldData.m_ChapterList.Count - 1].m_ChapterIndex <= chapter)
			{
				m_ScrollObjRight.SetActive(false);
			}
			else
			{
				m_ScrollObjRight.SetActive(true);
			}
        }
    }

	/// <summary>
	/// Linear search over the overlays. Returns the first whose Slot equals slotId, or null.
	/// </summary>
	public NAdventureSlotSelectGui FindSlotSelectGui(int slotId)
	{
		foreach (GameObject obj in m_SlotSelectGuiList)
		{
			if (obj == null)
				continue;

			NAdventureSlotSelectGui adv = obj.GetComponent<NAdventureSlotSelectGui>();
			if (adv != null && adv.Slot == slotId)
				return adv;
		}
		return null;
	}

	/// <summary>
	/// Returns the first overlay carrying the crystal component, which is normally the first one
	/// added.
	/// </summary>
	public NAdventureCrystalSelectGui FindCrystalSlotSelectGui()
	{
		foreach (GameObject obj in m_SlotSelectGuiList)
		{
			if (obj == null)
				continue;

			NAdventureCrystalSelectGui adv = obj.GetComponent<NAdventureCrystalSelectGui>();
			if (adv != null)
				return adv;
		}
		return null;
	}

	public void OnClick_OpenAdventureDiffculy()
	{
		if (m_AdventureDifficultyPrefab != null)
		{
			NAdventureManager.sm_Instance.PushDialog(m_AdventureDifficultyPrefab);
		}
	}

	/// <summary>
	/// index is the one-based reward tier. An already-taken reward shows the message, one not yet
	/// reachable shows a preview of what it gives, and any other state starts the claim coroutine
	/// on the session.
	/// </summary>
	public void OnClick_TakeClearStarReward(int index)
	{
		if (NUserInstance.sm_Instance == null || NAdventureInven.sm_Instance == null)
			return;

		int chapter = NUserInstance.sm_Instance.LastChapter;
		NLevelOfDifficulty lod = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
		string szLocal = string.Empty;
		switch(NAdventureInven.sm_Instance.GetRewardState(chapter, lod, index, out szLocal))
		{
		case NAdventureInven.RewardState.AlreadyTake:
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), szLocal, null, string.Empty);
			break;
		case NAdventureInven.RewardState.ImpossibleTake:
			{
				// Converted to a zero-based index into the chapter's reward list. Index 0 is
				// clamped to the first entry.
				int starIndex = index - 1;
				if (starIndex < 0)
					starIndex = 0;

				NRewardData rewardData = null;
				if (NDataManager.sm_Instance != null)
				{
					NChapterData chapterData = NDataManager.sm_Instance.FindChapterData(chapter);
					if (chapterData != null)
					{
						// Epic reads the m_StarReward_Hell list. Every difficulty other than
						// Normal and Epic reads the Easy list. An index past the list end gives no
						// reward data.
						switch (lod)
						{
						case NLevelOfDifficulty.Normal:
                            rewardData = (starIndex < chapterData.m_StarReward_Normal.Count) ? NDataManager.sm_Instance.FindRewardData(chapterData.m_StarReward_Normal[starIndex]) : null;
							break;
						case NLevelOfDifficulty.Epic:
                            rewardData = (starIndex < chapterData.m_StarReward_Hell.Count) ? NDataManager.sm_Instance.FindRewardData(chapterData.m_StarReward_Hell[starIndex]) : null;
							break;
						default:
                            rewardData = (starIndex < chapterData.m_StarReward_Easy.Count) ? NDataManager.sm_Instance.FindRewardData(chapterData.m_StarReward_Easy[starIndex]) : null;
							break;
						}
					}
				}

				NItemData findItemData = null;
				int viewCount = 1;

				if (rewardData != null)
				{
					// Only the first reward entry is previewed. Item rewards show their first
					// item, and currency rewards show that currency's wealth item data.
					NRewardData.NRewardBase rewardBase = rewardData.m_Rewards[0];
					if (rewardBase != null)
					{
						switch(rewardBase.Reposit)
						{
						case NRewardReposit.ItemInven:
							NItemData[] items = rewardBase.GetItems();
							if (items != null && items.Length > 0)
								findItemData = items[0];
							break;
						case NRewardReposit.GoldInven:
						case NRewardReposit.RubyInven:
						case NRewardReposit.FlagInven:
						case NRewardReposit.CrystalInven:
						case NRewardReposit.DiamondInven:
						case NRewardReposit.HonorInven:
						case NRewardReposit.ScalesInven:
							findItemData = NConstants.GetWealthData(rewardBase.Reposit);
							break;
						}

						// Uses the minimum of the reward's count range as the displayed quantity.
						viewCount = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
					}
				}

				// With no item to preview, only the text from GetRewardState is shown.
				if (findItemData == null)
				{
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), szLocal, null, string.Empty);
				}
				else
				{
					NItemInstance instance = new NItemInstance(findItemData);
					instance.m_ItemCount = viewCount;
					NOkMessageBoxV3.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), szLocal, instance, null, string.Empty);
				}
			}
			break;
		default:
			if (NSession.sm_Session != null)
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureStarReward(chapter, lod, index));
			break;
		}
	}

	/// <summary>
	/// Shows a fixed notice only. It does nothing if either user or inventory instance is missing.
	/// </summary>
	public void OnClick_EpicSpawnGauge()
	{
		if (NUserInstance.sm_Instance == null || NAdventureInven.sm_Instance == null)
			return;
		
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_StarReward_Notice01"), null, string.Empty);
	}
}
