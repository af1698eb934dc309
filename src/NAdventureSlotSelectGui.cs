/*
 * Drives one stage slot on the adventure map. SetSlotName stores the chapter, slot and stage index
 * and redraws the slot. RefreshGui colours the "chapter - slot" label by the last difficulty. It
 * shows clear stars only for stages within the user's adventure depth and lights as many as the
 * stage's clear-star count. A click opens the start dialog through the adventure manager. While
 * enabled, the slot listens to EasyTouch events, closing the root GUI's event burning on a touch
 * and passing drags to the camera-drag GUI.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class NAdventureSlotSelectGui : NGuiAttachment
{
    public UILabel m_SlotName;
    public UISprite[] m_ClearStars;

    protected int m_Chapter = 0;
    protected int m_Slot = 0;
    protected int m_StageIndex = 0;

    public int Chapter { get { return m_Chapter;} }
    public int Slot { get { return m_Slot; } }
    public int StageIndex { get { return m_StageIndex; } }
	protected override void Start()
    {
		base.Start();
    }

    void OnEnable()
    {
		// These are static events, so the handlers must be removed in OnDisable and OnDestroy or a
		// disabled slot would keep receiving touches. Removing a handler that is not subscribed
		// does nothing, so running both is harmless.
		HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart += On_TouchStart;
		HedgehogTeam.EasyTouch.EasyTouch.On_Drag += On_Drag;
		HedgehogTeam.EasyTouch.EasyTouch.On_DragStart += On_DragStart;
		HedgehogTeam.EasyTouch.EasyTouch.On_DragEnd += On_DragEnd;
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
		HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart -= On_TouchStart;
		HedgehogTeam.EasyTouch.EasyTouch.On_Drag -= On_Drag;
		HedgehogTeam.EasyTouch.EasyTouch.On_DragStart -= On_DragStart;
		HedgehogTeam.EasyTouch.EasyTouch.On_DragEnd -= On_DragEnd;
	}
    public override void Update()
    {
		base.Update();
    }

    public void OnClick_SelectSlot()
    {
        if (NAdventureManager.sm_Instance != null)
        {
			NAdventureManager.sm_Instance.OpenStartAdventureGameDlg( m_Chapter, m_Slot );
        }
    }


    public virtual void RefreshGui()
    {
        NLevelOfDifficulty difficult = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;

        if (m_SlotName != null)
        {
            // Any difficulty other than these three leaves the label text as it was.
            switch (difficult)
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

		bool enterStage = false;
		if (NDataManager.sm_Instance != null && NUserInstance.sm_Instance != null)
		{
			NStageData stageData = NDataManager.sm_Instance.FindStageData(m_Chapter, m_Slot, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
			if (stageData != null)
			{
				// The stage index found here replaces the one given to SetSlotName. If no data is
				// found, the given index stays and is used for the star lookup.
				m_StageIndex = stageData.m_StageIndex;

				int adventureDepth = NUserInstance.sm_Instance.GetStageDepth( NStageDepth.Adventure );
				// A stage counts as entered only at or below the depth, so stage depth+1 can be
				// opened but shows no stars.
				if (stageData.m_StageIndex <= adventureDepth)
				{
					enterStage = true;
				}
			}
		}

        int clearStar = 0;
        if (NUserInstance.sm_Instance != null)
        {
            clearStar = NUserInstance.sm_Instance.GetStageClearStar( m_StageIndex );
        }

        if (m_ClearStars != null)
        {
            for(int i = 0; i < m_ClearStars.Length; ++i)
            {
                if (m_ClearStars[i] == null)
                    continue;

                m_ClearStars[i].gameObject.SetActive( enterStage );

                if (enterStage)
                {
                    // For example, with a clear-star count of 2 and three sprites, stars 0 and 1
                    // turn white and star 2 turns black.
                    if (i + 1 <= clearStar)
                        m_ClearStars[i].color = Color.white;
                    else
                        m_ClearStars[i].color = Color.black;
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
	
	void On_TouchStart(Gesture gesture) 
	{
		if(NSceneAdventureRootGui.sm_Instance != null)
			NSceneAdventureRootGui.sm_Instance.CloseEventBurning();
	}
	
	void On_DragStart(Gesture gesture)
	{
		if( NCameraDragGui.sm_Instance != null )
			NCameraDragGui.sm_Instance.CamMoveStart( gesture );
	}

	void On_Drag(Gesture gesture)
	{
		if( NCameraDragGui.sm_Instance != null )
			NCameraDragGui.sm_Instance.CamMove( gesture );
	}

	void On_DragEnd(Gesture gesture)
	{
		if( NCameraDragGui.sm_Instance != null )
			NCameraDragGui.sm_Instance.CamMoveEnd( gesture );
	}
}
