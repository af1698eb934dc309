/*
 * Scene manager for the devil-crystal enhance stage. It registers itself as the static instance on
 * Awake and pushes its stage onto the session's stage stack on Start. One frame later it resolves
 * the selected item, or failing that the selected card, and asks the enhance root GUI to redraw.
 * ChangeToPrep pops that stack to go back to the stage that was pushed before.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NDevilCrystalEnhanceManager : NManagerBase
{
    public static NDevilCrystalEnhanceManager sm_Instance = null;
    public NPlayer m_Player = null;

    [HideInInspector]
    public NCardInstance m_CardInstance;
    [HideInInspector]
    public NItemInstance m_ItemInstance;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        if ( NSession.sm_Session )
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_DevilCrystalEnhance;
            NSession.sm_Session.PushSceneStage( NSession.sm_Session.CurrentStage );
        }

        StartCoroutine(UpdatePlayer());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    private IEnumerator UpdatePlayer()
    {
        // Waiting for the end of the frame means objects started in this frame have run their
        // Start before the lookups below.
        yield return new WaitForEndOfFrame();

        if(NItemInven.sm_Instance != null)
        {
            m_ItemInstance = NItemInven.sm_Instance.FindItemInst(NSession.sm_Session.m_SelectItemGuid);
        }

        // The card guid is read only when the item guid found nothing; otherwise an empty guid is
        // passed to FindCardInst.
        string card_guid = string.Empty;
        if (m_ItemInstance == null)
        {
            card_guid = (NSession.sm_Session != null)? NSession.sm_Session.SelectCardGuid : string.Empty;
        }

        if (NSession.sm_Session != null && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
        {
            m_CardInstance = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(card_guid);
        }

        if (m_CardInstance != null)
        {
            // When a card resolves, its equipped devil crystal replaces any item found by guid,
            // and the player is rebuilt from the card with HP and mana set to their totals.
            m_ItemInstance = m_CardInstance.GetEquipItem( NItemType.DevilCrystal );
            if ( m_Player != null ) 
            {
                m_Player.BuildPlayer( m_CardInstance );
                m_Player.m_Ability.Hp = m_Player.m_Ability.GetTotalLifeMax( null );
                m_Player.m_Ability.Mana = m_Player.m_Ability.GetTotalManaMax( null );
            }
        }

        if ( NSceneDevilCrystalEnhanceRootGui.sm_Instance != null )
        {
            NSceneDevilCrystalEnhanceRootGui.sm_Instance.UpdateGui();
        }
    }

    public void ChangeToPrep()
    {
        // Returning during a screen fade keeps repeated calls from popping the stage stack more
        // than once.
        if ( IsScreenFadePresent() )
        {
            return;
        }

        if ( NSession.sm_Session != null )
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }
        LoadToSceneStage();
    }
}
