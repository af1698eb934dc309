/*
 * Does nothing per element, and every advance returns true. Its work happens when the tutorial
 * finishes: it looks up stage m_StageIdx and, if found, sets the next scene to game loading,
 * stores the stage as the attempted game, marks the attempt as in game, and sends the start
 * request that matches the stage's mode.
 */
using UnityEngine;

public class NTutoEle_ToBattleEvent1 : NTutoElementGui
{
	/// <summary>
	/// Stage key passed to NDataManager.FindStageData when the tutorial finishes.
	/// </summary>
	public int m_StageIdx;

	public NTutoEle_ToBattleEvent1()
	{
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);
	}

	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
		NStageData kStageData = NDataManager.sm_Instance.FindStageData(m_StageIdx);
		// An unknown stage index leaves the session and stage instance unchanged.
		if ( kStageData != null )
		{
			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;		
			NStageInstance.sm_Instance.TryGameData.TryStageData = kStageData;						
			NStageInstance.sm_Instance.TryGameData.m_TryGameState = NTryGameData.NTryGameState.TryGameState_Game;
		
		
			// Only Adventure and Event modes send a start request; for any other mode the scene
			// and try data are set but nothing is sent.
			if ( kStageData.m_GameMode == NGameMode.Adventure )
			{
				NStageInstance.sm_Instance.SendStartAdventureGame();
			}
			else if( kStageData.m_GameMode == NGameMode.Event )
			{
				NStageInstance.sm_Instance.SendStartEventGame() ;
			}
		}
	}

	public override void OnFinishTalk()
	{

	}

	public override bool DoNextTutoElement()
	{
		return true;
	}
}
