/*
 * Scene manager for the road-trial deck screen: it keeps itself in a static instance from Awake to
 * OnDestroy, starts by spawning the deck list of troop 1, and reports its troops as road-trial
 * troops.
 */
using UnityEngine;

public class NRoadTrialDeckManager : NRtHeroManager
{
    public static NRoadTrialDeckManager sm_RoadTrialDeckInst = null;

    override protected void Awake()
    {
        base.Awake();

        sm_RoadTrialDeckInst = this;
    }
	// Use this for initialization
    override protected void Start()
    {
        base.Start();

        SetSpawnDeckList( NTroopsNo.TroopsNo_1, 0 );
	}

    /// <summary>
    /// Saves the stage being left as ToSceneStage, then switches the session to the road-trial deck
    /// stage and pushes it on the stage stack; without a session nothing changes.
    /// </summary>
    protected override void SetCurrentStage(NSceneStage curStage)
    {
        if( NSession.sm_Session )
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;

            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_RoadTrialDeck;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_RoadTrialDeckInst = null;
    }

    public override TroopType GetTroopType()
    {
        return TroopType.Troop_RoadTrial;
    }
}
