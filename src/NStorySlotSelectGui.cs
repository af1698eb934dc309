/*
 * Handles the selectable label of one story stage slot. It shows the chapter and slot number
 * coloured by the last chosen difficulty, shows clear stars from the player's story info, and
 * opens the stage information dialog when the slot is clicked after passing the progress checks.
 * SetSlotName stores chapter, slot and stage index and refreshes the display, so it has to be
 * called before a click can find stage data. While enabled, it also forwards EasyTouch drag
 * gestures to NCameraDragGui so the map camera can be panned.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class NStorySlotSelectGui : NGuiAttachment
{
	public UILabel m_SlotName;
	public UISprite[] m_ClearStars;

    protected int m_Chapter;
    public int Chapter
    {
        get { return m_Chapter; }
    }

    protected int m_Slot;
    public int Slot
    {
        get { return m_Slot; }
    }

    protected int m_StageIndex;
    public int StageIndex
    {
        get { return m_StageIndex; }
    }

	protected override void Start()
	{
		base.Start();
	}

    void OnEnable()
    {
        // Subscribed here and removed in both OnDisable and OnDestroy; removing a handler that is
        // not attached leaves the event unchanged.
        EasyTouch.On_Drag += On_Drag;
        EasyTouch.On_DragStart += On_DragStart;
        EasyTouch.On_DragEnd += On_DragEnd;
    }

    void OnDisable()
    {
		UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_DragEnd -= On_DragEnd;
	}

	public override void Update()
	{
        base.Update();
	}

    public void OnClick_SelectSlot()
    {
		NStageData stagedata = NDataManager.sm_Instance.FindStageData(m_StageIndex);

        // A slot with no stage data, or no story data, shows the same notice and opens nothing.
        if (stagedata == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null);
            return;
        }
        NStoryData story_data = NDataManager.sm_Instance.FindStoryDataMap(m_StageIndex);

        if (story_data == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null);
            return;
        }

        //선행 모험 클리어 조건이 있다면
        int stage_cur_num = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);

        // Required adventure progress: when the adventure stage depth is below m_NeedAdv, the
        // notice names the chapter and slot of that required stage; if that stage has no data, the
        // click ends without a message.
        if (stage_cur_num < story_data.m_NeedAdv)
        {
            NStageData needstageData = NDataManager.sm_Instance.FindStageData(story_data.m_NeedAdv);
            if(needstageData != null)
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_BeforeAdventure"),needstageData.m_Chapter,needstageData.m_Slot), null);
            return;
        }

		int cur_stage_depth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Story) + 1;
        // Any stage index above StageOffset + 1 is refused here, so only stages up to the first
        // one past the offset can be opened.
        if (stagedata.m_StageIndex > NConstantsCS.StoryDefine.StageOffset + 1)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_NotProvideCBT"), null);
			return;
		}
        if (stagedata.m_StageIndex > NConstantsCS.StoryDefine.StageOffset + 1 && stagedata.m_StageIndex > cur_stage_depth)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0003"), null);
            return;
        }

        // The dialog is opened only when none exists yet; the camera then zooms to the attached
        // object and the zoom toggle is switched off.
        if (NStoryInfomationDlg.sm_Instance == null && NStoryManager.sm_Instance != null)
        {
            GameObject obj = NStoryManager.sm_Instance.PushDialog("bundle/gui/story/NStoryInfomationDlg.prefab",GameLoad.CachingType.Mortality_LoadStep);
			if(obj != null)
			{
				NStoryInfomationDlg dlg = obj.GetComponent<NStoryInfomationDlg>();
				if(dlg != null && NDataManager.sm_Instance != null)
				{
                    // Story data is looked up again by the same stage index to hand to the dialog.
                    dlg.StoryData = NDataManager.sm_Instance.FindStoryDataMap(m_StageIndex);
				}
			}	

			if(NStoryManager.sm_Instance != null && m_AttachObj != null)
			{
				NStoryManager.sm_Instance.CameraZoomIn(m_AttachObj.transform.position);

				if(NSceneStoryRootGui.sm_Instance != null && NSceneStoryRootGui.sm_Instance.m_TgZoom != null)			
					NSceneStoryRootGui.sm_Instance.m_TgZoom.value = false;
			}
        }
    }

	public virtual void RefreshGui()
	{
        // The label colour is an NGUI colour tag chosen by difficulty: white for Easy, yellow for
        // Normal, orange for Epic; any other value leaves the text unchanged.
        NLevelOfDifficulty level_of_difficulty = (NLevelOfDifficulty)(NUserInstance.sm_Instance.LastStoryLevelOfDifficulty);
		if (m_SlotName != null)
		{
			switch (level_of_difficulty)
			{
			case NLevelOfDifficulty.Easy:
				m_SlotName.text = string.Format("[FFFFFF]{0} - {1}", m_Chapter, m_Slot);
				break;

			case NLevelOfDifficulty.Normal:
				m_SlotName.text = string.Format("[FFFF00]{0} - {1}", m_Chapter, m_Slot);
				break;

			case NLevelOfDifficulty.Epic:
				m_SlotName.text = string.Format("[FF7F00]{0} - {1}", m_Chapter, m_Slot);
				break;
			}
		}

		bool is_clear = false;
		int star_num = 0;

        if (NStoryInven.sm_Instance != null)
		{
            // The slotN field for the current slot holds its star count, and any value above 0
            // means cleared; slots outside 1 to 10 never count as cleared.
            NetStoryInfo story_info = NStoryInven.sm_Instance.FindStoryInfo(m_Chapter, level_of_difficulty);
            if(story_info != null)
			{
				switch(m_Slot)
				{
				case 1:
                    if(story_info.slot1 > 0)
					{
						is_clear = true;
						star_num = story_info.slot1;
					}
					break;
				case 2:
                    if (story_info.slot2 > 0)
					{
						is_clear = true;
						star_num = story_info.slot2;
					}
					break;
				case 3:
                    if (story_info.slot3 > 0)
					{
						is_clear = true;
						star_num = story_info.slot3;
					}
					break;
				case 4:
                    if (story_info.slot4 > 0)
					{
						is_clear = true;
						star_num = story_info.slot4;
					}
					break;
				case 5:
                    if (story_info.slot5 > 0)
					{
						is_clear = true;
						star_num = story_info.slot5;
					}
					break;
				case 6:
                    if (story_info.slot6 > 0)
					{
						is_clear = true;
						star_num = story_info.slot6;
					}
					break;
				case 7:
                    if (story_info.slot7 > 0)
					{
						is_clear = true;
						star_num = story_info.slot7;
					}
					break;
				case 8:
                    if (story_info.slot8 > 0)
					{
						is_clear = true;
						star_num = story_info.slot8;
					}
					break;
				case 9:
                    if (story_info.slot9 > 0)
					{
						is_clear = true;
						star_num = story_info.slot9;
					}
					break;
				case 10:
                    if (story_info.slot10 > 0)
					{
						is_clear = true;
						star_num = story_info.slot10;
					}
					break;
				}
            }
		}

		if(m_ClearStars != null)
		{
			for(int i = 0; i < m_ClearStars.Length; ++i)
			{
				if(m_ClearStars[i] == null)
					continue;

				// Stars stay hidden until the slot is cleared.
				m_ClearStars[i].gameObject.SetActive(is_clear);
				if(is_clear)
				{
					// Star i is white while i + 1 is within the count, so 2 stars over three
					// sprites gives white, white, black.
					m_ClearStars[i].color = ((i + 1) <= star_num)?Color.white:Color.black;
				}
			}
		}
	}

    public void SetSlotName(int chapterIndex, int stageSlot, int stageIndex)
    {
        m_Chapter = chapterIndex;
        m_Slot = stageSlot;
        m_StageIndex = stageIndex;

		RefreshGui();
    }

    /// <summary>
    /// Drag start, move and end are passed straight to the camera drag GUI when it exists.
    /// </summary>
    void On_DragStart(Gesture gesture)
    {
		if(NCameraDragGui.sm_Instance != null)
		{
			NCameraDragGui.sm_Instance.CamMoveStart(gesture);
		}
    }

    void On_Drag(Gesture gesture)
    {
		if(NCameraDragGui.sm_Instance != null)
		{
			NCameraDragGui.sm_Instance.CamMove(gesture);
		}
    }

    void On_DragEnd(Gesture gesture)
    {
		if(NCameraDragGui.sm_Instance != null)
		{
			NCameraDragGui.sm_Instance.CamMoveEnd(gesture);
		}
    }
}
