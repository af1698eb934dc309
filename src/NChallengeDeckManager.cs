/*
 * Scene manager for the challenge deck screen. It is reachable through a static slot while alive,
 * and at start it requests the spawn deck list for PvP troop slot 1.
 */
using UnityEngine;

public class NChallengeDeckManager : NRtHeroManager 
{
	protected override void Awake( )
	{
		base.Awake();

		sm_ChallengeDeckInst = this;
	}	

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		SetSpawnDeckList(NTroopsNo.TroopsNo_1, 0);
	}

	public override TroopType GetTroopType(){return TroopType.Troop_Pvp;}

	protected override void SetCurrentStage(NSceneStage curStage)
	{
		if(NSession.sm_Session)
		{
			// The old current stage must be saved as the destination before it is overwritten with
			// the challenge-deck stage and pushed.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ChallengeDeck;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
	}

	protected override void OnDestroy( ) 
	{
		base.OnDestroy();
		
		sm_ChallengeDeckInst = null;
	}

	public static NChallengeDeckManager sm_ChallengeDeckInst = null;	
}
