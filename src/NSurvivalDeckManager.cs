/*
 * Manages the survival deck screen as a hero manager whose troop type is the death temple. It is
 * reachable through sm_SurvivalDeckInst from Awake until OnDestroy, and on Start it sets up the
 * spawn deck list for NTroopsNo.TroopsNo_1. Navigation goes through the session's scene stage
 * stack: entering pushes SurvivalDeck, and each change method sets ToSceneStage before calling
 * LoadToSceneStage.
 */
using UnityEngine;

public class NSurvivalDeckManager : NRtHeroManager
{
    public static NSurvivalDeckManager sm_SurvivalDeckInst = null;

    protected override void Awake()
    {
        base.Awake();

        sm_SurvivalDeckInst = this;
    }

    protected override void Start()
    {
        base.Start();
        SetSpawnDeckList( NTroopsNo.TroopsNo_1, 0 );
    }

    public override TroopType GetTroopType()
    {
        return TroopType.Troop_DeathTemple;
    }


    protected override void SetCurrentStage( NSceneStage curStage )
    {
        // Ignores curStage: the stage being left is stored as ToSceneStage, then SurvivalDeck
        // becomes current and is pushed, so a later pop can return past it.
        if( (bool)NSession.sm_Session )
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_SurvivalDeck;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_SurvivalDeckInst = null;
    }

    /// <summary>
    /// 이전 씬스테이지로 이벤트가 발생했을 때 실제 변경되어야 하는 씬스테이지를 설정하는 함수.
    /// </summary>
    public void ChangeToPreSceneStage()
    {
        // Returns without touching the stage stack or loading anything while a screen fade is
        // present.
        if (IsScreenFadePresent()) return;

        // When the previous stage is the game, the top entry is dropped and the destination is
        // forced to the adventure stage instead of whatever lies below on the stack.
        if( NSession.sm_Session.LastSceneStage() == NSceneStage.SceneStage_Game )
        {
            NSession.sm_Session.PopSceneStage();
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Aventure;
        }
        else
        {
            // In hero detail mode, back only switches the hero GUI to deck mode and returns before
            // any scene load.
            if (NSceneHeroRootGui.sm_Instance != null &&
                NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
            {
                NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck);
                return;
            }

            if( NSession.sm_Session )
            {
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
                // The popped stage becomes the destination, and the session action is reset to
                // None first; without a session ToSceneStage is left unchanged but the load below
                // still runs.
                NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
            }
        }
        LoadToSceneStage();
    }

    public void ChangeToSurvivalDeck()
    {
        // Skips the stack handling of ChangeToPreSceneStage and loads SurvivalDeck directly.
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_SurvivalDeck;
        LoadToSceneStage();
    }
    public virtual void ChangeToDetail()
    {
        if (NSession.sm_Session)
        {
            NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
            NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Detail;
        }
        LoadToSceneStage();
    }
}
