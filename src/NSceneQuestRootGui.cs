/*
 * Root GUI of the quest scene: it publishes itself through sm_Instance between Awake and OnDestroy
 * and forwards back, quest-page and zoom-reset input to NQuestManager.
 */
using UnityEngine;

public class NSceneQuestRootGui : NSceneRootGuiBase
{
    public static NSceneQuestRootGui sm_Instance = null;

    public UIToggle[] m_QuestToggleList;

    public UIToggle m_TgZoom;

    protected override void Awake()
    {
        base.Awake();
        
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy( );

        sm_Instance = null;
    }

    public void OnClick_PreStage()
    {
        if (null != NQuestManager.sm_Instance)
        {
            NQuestManager.sm_Instance.ChangeToPreStage();
        }
    }

    public void OnToggleChange_QuestPage(int param)
    {
        // Param is the 1-based page number: page 2 checks toggle 1 and inits quest page 2 only if
        // that toggle is on.
        int index = param - 1;
        if (null != m_QuestToggleList && 0 <= index && index < m_QuestToggleList.Length && null != m_QuestToggleList[index])
	    {
            if (m_QuestToggleList[index].value && null != NQuestManager.sm_Instance)
            {
                NQuestManager.sm_Instance.InitQuest(param);
            }		 
	    }
    }

    public void OnToggleChange_ResetZoom()
    {
        // The zoom reset is ignored while a tutorial is playing, and otherwise acts only when the
        // zoom toggle is on.
        if (null != NTutorialManagerGui.sm_Instance && NTutorialManagerGui.sm_Instance.IsTutoPlaying()) {
            return;
        }

        
        if (null != m_TgZoom && m_TgZoom.value)
        {
            if (null != NQuestManager.sm_Instance)
            {
                NQuestManager.sm_Instance.ZoomOut();
            }
        }
    }

}
