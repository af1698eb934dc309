/*
 * Runs the registration scene. It marks the session's current stage, applies the scene rim colour
 * to the stage prop, and decides where to go once registration is done. EnterLobby pushes the
 * lobby stage, then either starts a configured quest or stage game directly or falls back to a
 * plain lobby scene change. GotoTitleCo returns to the title scene after an optional delay and is
 * started by the registration dialog's close handler.
 */
using UnityEngine;
using System.Collections;

public class NRegistManager : NManagerBase
{
	public static NRegistManager sm_Instance = null;

	public int m_StartupStageIndex = 0;
	public int m_StartupQuestIndex = 0;

	public GameObject m_StageProb = null;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if (NSession.sm_Session)
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Regist;

        //Rim color setting
        if (m_StageProb != null)
        {
            Renderer[] _renderers = m_StageProb.GetComponentsInChildren<Renderer>();
            foreach (Renderer _ren in _renderers)
            {
                if (_ren == null)
                    continue;

                // Only materials that expose _RimColor get m_SceneRimColor; reading .material
                // gives each renderer its own material instance.
                if (_ren.material != null && _ren.material.HasProperty("_RimColor") == true)
                {
                    _ren.material.SetColor("_RimColor", m_SceneRimColor);
                }
            }
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void EnterLobby()
	{
		NSession.sm_Session.PushSceneStage(NSceneStage.SceneStage_Lobby);

		// A quest index takes priority; the stage index is checked only when the quest index is
		// zero or less.
		if(m_StartupQuestIndex > 0)
		{
			NQuestData questData = NDataManager.sm_Instance.FindQuestDataMap(m_StartupQuestIndex);
			if(questData != null)
			{
				// Returning here skips ChangeSceneNotify and leaves the scene change to the game
				// start path; if the quest lookup fails, the code falls through to the plain lobby
				// change.
				NStageInstance.sm_Instance.SendStartQuestGame();
				return;
			}
		}
		else if(m_StartupStageIndex > 0)
		{
			NStageData stageData = NDataManager.sm_Instance.FindStageData(m_StartupStageIndex);
			if(stageData != null)
			{
				NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;

				if(stageData.m_GameMode == NGameMode.Adventure)
				{
					NStageInstance.sm_Instance.SendStartAdventureGame();
				}
				else if(stageData.m_GameMode == NGameMode.Event)
				{
					NStageInstance.sm_Instance.SendStartEventGame();
				}
				// Returns even when the stage mode is neither Adventure nor Event, so in that case
				// no game starts and no scene change is made here.
				return;
			}
		}

		ChangeSceneNotify(NSceneStage.SceneStage_Lobby);
	}

	//타이틀로...	//NSceneRegistRootGui
	public IEnumerator GotoTitleCo(float waitTime)
	{
		// A zero or negative wait changes the scene right away, with no frame delay.
		if(waitTime > 0f)
			yield return new WaitForSeconds(waitTime);

		ChangeSceneNotify(NSceneStage.SceneStage_Title);

		yield return null;
	}
}
