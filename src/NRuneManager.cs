/*
 * Runs the rune scene: it registers the scene stage with the session, moves to other stages,
 * prices rune upgrades and conversions by item grade, and holds the list of material runes the
 * player has picked. Add, remove and clear each change m_MaterialItems and then ask
 * NSceneRuneRootGui to refresh its panel and the inventory check marks, so the GUI follows the
 * list whenever the root GUI exists.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using GameLoad;

public class NRuneManager : NManagerBase
{
    public static NRuneManager sm_Instance = null;

    public NPlayer m_RunePlayer;
    /// <summary>
    /// Picked materials in selection order, without duplicates when filled through AddMatItem; the
    /// first entry sets the grade used by IsAddAble and by the price checks in NSceneRuneRootGui.
    /// </summary>
    [HideInInspector] public List<NItemInstance> m_MaterialItems = new List<NItemInstance>();


    //####################################################################
    //##    Price
    //####################################################################

    public static int GetRuneUpgradeNeedPrice(NItemInstance inst)
    {
        // A null item costs 0; otherwise the price is looked up from the data table by the item's
        // grade.
        int iNeedPrice = 0;

        if (inst != null)
        {
            iNeedPrice = NDataManager.GetPriceRuneCombine(
                inst.GetItemGrade()
                );
        }

        return iNeedPrice;
    }

    public static int GetRuneConversionNeedPrice(NItemInstance inst)
    {
        int iNeedPrice = 0;

        if (inst != null)
        {
            iNeedPrice = NDataManager.GetPriceRuneConversion(
                inst.GetItemGrade()
                );
        }

        return iNeedPrice;
    }

    //####################################################################
    //##    Initialize and Destroy
    //####################################################################

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        // Pushes the rune stage onto the session's stage stack, which ChangePreStage and
        // ChangeToLobby later pop.
        if (NSession.sm_Session)
        {
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Rune;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }

        // Clears the selected card GUID on every entry to the rune scene.
        NSession.sm_Session.SelectCardGuid = string.Empty;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //####################################################################
    //##    Change Scene
    //####################################################################

    public void ChangePreStage()
    {
        // Ignored while a screen fade is running, so a press during the fade pops nothing.
        if (IsScreenFadePresent()) return;

        if (NSession.sm_Session)
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    public void ChangeToLobby()
    {
        // The rune stage is popped off the stack below while the lobby stays the target.
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;

        if (NSession.sm_Session)
        {
            NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    public void EnterToGame()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;
        LoadToSceneStage();
    }

    //####################################################################
    //##    Material Items
    //####################################################################
    public void ClearMatItem()
    {
        m_MaterialItems.Clear();

        if (NSceneRuneRootGui.sm_Instance != null)
            NSceneRuneRootGui.sm_Instance.UpdateGui();

        if (NSceneRuneRootGui.sm_Instance != null)
            NSceneRuneRootGui.sm_Instance.UpdateItemSelectCheck();

    }

    public bool ExistMatItem(NItemInstance inst)
    {
        if (inst == null)
        {
            return false;
        }

        return m_MaterialItems.Contains(inst);
    }

    public bool IsAddAble(NItemInstance inst)
    {
        if (inst == null)
        {
            return false;
        }

        // Starts from the candidate's own grade, so an empty list, or one holding only nulls,
        // accepts any item; otherwise the first non-null material decides. Example: with a grade 3
        // rune listed, a grade 3 candidate is addable and a grade 4 one is not.
        int iMaterialGrade = inst.GetItemGrade();
        for (int i = 0; i < m_MaterialItems.Count; i++)
        {
            if (m_MaterialItems[i] == null)
                continue;

            iMaterialGrade = m_MaterialItems[i].GetItemGrade();
            break;
        }

        return iMaterialGrade != inst.GetItemGrade() ? false : true;
    }

    public void AddMatItem(NItemInstance inst)
    {
        if (inst == null)
        {
            return;
        }

        // Adding an item already in the list changes nothing but still refreshes the GUI.
        if(!m_MaterialItems.Contains(inst))
        {
            m_MaterialItems.Add(inst);
        }

        if (NSceneRuneRootGui.sm_Instance != null)
            NSceneRuneRootGui.sm_Instance.UpdateGui();

        if (NSceneRuneRootGui.sm_Instance != null)
            NSceneRuneRootGui.sm_Instance.UpdateItemSelectCheck();
    }

    public void RemoveMatItem(NItemInstance inst)
    {
        if (inst == null)
        {
            return;
        }

        if (m_MaterialItems.Contains(inst))
        {
            m_MaterialItems.Remove(inst);
        }

        if (NSceneRuneRootGui.sm_Instance != null)
            NSceneRuneRootGui.sm_Instance.UpdateGui();

        if (NSceneRuneRootGui.sm_Instance != null)
            NSceneRuneRootGui.sm_Instance.UpdateItemSelectCheck();
    }

    public int GetMaterialItemCount()
    {
        return m_MaterialItems.Count;
    }
}
