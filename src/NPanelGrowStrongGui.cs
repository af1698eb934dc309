/*
 * Handles the buttons of a panel that sends the player to other scenes. Each navigation button
 * records a current stage on the session, pushes it onto the session's stage stack, and asks
 * NGameManager to change to the target stage. Nothing happens unless both NGameManager and the
 * session exist. The image button opens a separate panel showing a numbered sprite.
 */
using UnityEngine;

public class NPanelGrowStrongGui : NGuiBase
{
	protected override void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnClick_Hero()
	{
		if (null != NGameManager.sm_GameManager && null != NSession.sm_Session)
		{
			// The stage that the manager reports is made current and pushed before the change.
			NSession.sm_Session.CurrentStage = NGameManager.sm_GameManager.GetSceneStage();

			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
			NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Hero);
		}
	}

	public void OnClick_Itme()
	{
		if (null != NGameManager.sm_GameManager && null != NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NGameManager.sm_GameManager.GetSceneStage();

			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
			NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Item);
		}
	}

	public void OnClick_Shop()
	{
		if (null != NGameManager.sm_GameManager && null != NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NGameManager.sm_GameManager.GetSceneStage();

			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
			NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_SummonShop);
		}
	}

	public void OnClick_Adventure()
	{
		if (null != NGameManager.sm_GameManager && null != NSession.sm_Session)
		{
			if (null != NUserInstance.sm_Instance)
			{
				NStageData stageData = null;
				if (null != NDataManager.sm_Instance && null != NStageInstance.sm_Instance)
				{
					// Copies the world, chapter and stage index of the user's last stage into the
					// user data before switching. If that stage is not found, the old values stay.
					stageData = NDataManager.sm_Instance.FindStageData(NUserInstance.sm_Instance.LastStageIdx);
					if (null != stageData)
					{
						NUserInstance.sm_Instance.LastAdvWorld = (int)stageData.m_World;
						NUserInstance.sm_Instance.LastChapter = (int)stageData.m_Chapter;
						NUserInstance.sm_Instance.LastAdvStage = (int)stageData.m_StageIndex;
					}
				}
			}

			// Unlike the other buttons, this one pushes Lobby instead of the manager's reported
			// stage.
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Lobby;

			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
			NGameManager.sm_GameManager.ChangeSceneNotify(NSceneStage.SceneStage_Aventure);
		}
	}



	public void OnClick_OpenImgPanel(int index)
	{
		// The "0" is literal: index 3 gives "strong_03", and index 12 gives "strong_012".
		NPanelGrowStrongImgGui.Open(string.Format("strong_0{0}", index));
	}
}
