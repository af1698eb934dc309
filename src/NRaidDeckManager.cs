/*
 * Runs the raid deck-setup scene as a variant of NRtHeroManager. Awake registers a static instance
 * after the base setup, and Start loads the troop chosen in NCardTroopInven into the spawn deck.
 * The troop type reported is the raid troop. Entering the scene records the previous stage as the
 * return target and pushes the raid-deck stage onto the session's stage stack.
 */
using UnityEngine;

public class NRaidDeckManager : NRtHeroManager
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; kept separate from any base-class instance field.
    /// </summary>
    public static NRaidDeckManager  sm_RaidDeckInst = null;


    //==========================================================================================
    //
    //==========================================================================================
    protected override void Awake()
    {
        // The base Awake runs before the static is assigned, so the base initialization is
        // finished before other code can reach this instance.
        base.Awake();
        sm_RaidDeckInst = this;
    }

    //==========================================================================================
    //
    //==========================================================================================
    protected override void Start()
    {
        base.Start();

        // Without a troop inventory no deck is loaded and the spawn list is left as the base class
        // set it.
        if (NCardTroopInven.sm_Instance)
        {
            SetSpawnDeckList(NCardTroopInven.sm_Instance.SelectedTroopsNo, 0);
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    public override TroopType GetTroopType()
    {
        // Overriding the troop type makes the base manager's troop handling work with raid troops.
        return TroopType.Troop_Raid;
    }

    //==========================================================================================
    //
    //==========================================================================================
    protected override void SetCurrentStage(NSceneStage curStage)
    {
        if (NSession.sm_Session != null)
        {
            // The current stage must be saved as the destination before it is overwritten,
            // otherwise the stage to return to would be lost.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_RaidDeck;
            // The new current stage is pushed onto the session's stage stack.
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }
    }

    //==========================================================================================
    //
    //==========================================================================================
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the static keeps other code from reaching a destroyed manager.
        sm_RaidDeckInst = null;
    }


}
