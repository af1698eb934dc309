/*
 * Runs the adventure scene. On start it records the stage it came from as the session's target,
 * marks adventure as the current stage, pushes it on the session's stage stack and resets the time
 * scale to 1. Most ChangeTo methods just set the session's target stage and call LoadToSceneStage.
 * ChangeToLobby first pops the stage stack so it can go back to the stage it came from. The dialog
 * openers look up stage data for the user's last difficulty, refuse stages too far past the user's
 * adventure depth, store the choice on the stage instance and push a dialog prefab, and the
 * coroutines run those openers after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NAdventureManager : NManagerBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so callers elsewhere must check it for null.
    /// </summary>
    public static NAdventureManager sm_Instance = null;

    public GameObject m_StartAdventureGamePrefab = null;
    public GameObject m_CrystalDungeonGuiPrefab = null;
    public NMainCamera m_MainCamera;
    public GameObject m_CamFrom;
    public GameObject m_CamTo;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    protected override void Start()
    {
        if (NSession.sm_Session)
        {
            // ToSceneStage must take the old CurrentStage before the next line overwrites it;
            // otherwise adventure would be recorded as the stage the scene came from.
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Aventure;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }
        base.Start();

        if (NPopupManager.sm_Instance != null)
            NPopupManager.sm_Instance.PushPopup();
        
		NSession.TimeScale = 1f;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    protected override void Update()
    {
        base.Update();
    }

    public void ChangeToInfiniteSelect()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_InfiniteSelect;
        LoadToSceneStage();
    }

    public void ChangeToSurvivalSelect()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Survival;
        LoadToSceneStage();
    }

    public void ChangeToDetail()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_BooksDetail;
        LoadToSceneStage();
    }

    public void ChangeToLobby()
    {
        // Ignoring the request while a fade is present keeps a repeated tap from popping the stage
        // stack a second time.
        if (IsScreenFadePresent())
            return;

        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Lobby;

        // The popped stage replaces the lobby target unless it is the game stage, so leaving after
        // a game still goes to the lobby.
        NSceneStage prevStage = NSession.sm_Session.PopSceneStage();
        if (NSession.sm_Session != null && prevStage != NSceneStage.SceneStage_Game)
            NSession.sm_Session.ToSceneStage = prevStage;
        
        LoadToSceneStage();
    }
 
    public virtual void OpenStartAdventureGameDlg( int chpater, int slot )
    {
		// Only one start dialog can be open at a time.
		if (NStartAdventureGameDlg.sm_Instance)
			return;

        NStageData stageData = NDataManager.sm_Instance.FindStageData(chpater, slot, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
        if (stageData == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize( "Message_Adventure_0001"), null, string.Empty);
            return;
        }

        int adventureDepth = NUserInstance.sm_Instance.GetStageDepth( NStageDepth.Adventure );
        // For example, with an adventure depth of 5, stage index 6 opens and index 7 is refused,
        // so only the next unplayed stage past the depth is allowed.
        if( stageData.m_StageIndex > adventureDepth + 1 )
        {
            // With AdvMoveStage set and slot 10, the refusal is silent and no message box appears.
            if (NUserInstance.sm_Instance.AdvMoveStage == true && slot == 10)
                return;

            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize( "Message_Adventure_0003"), null, string.Empty);
            return;
        }

		if (NStageInstance.sm_Instance != null)
		{
			// The chosen stage is stored before the dialog is pushed, so the dialog finds it
			// already set.
			NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;
		}

        if (m_StartAdventureGamePrefab != null)
        {
            PushDialog( m_StartAdventureGamePrefab );
        }
    }

    public void OpenStartCrystalDungeonDlg( int selectedStep )
    {
    }

    public virtual void OpenCrystalDungeonDlg(int chpater, int slot, int difficulty = -1)
    {
        NStageData stageData = NDataManager.sm_Instance.FindStageData(chpater, slot, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);
        if (stageData == null)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Adventure_0001"), null, string.Empty);
            return;
        }

        int adventureDepth = NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
        // Applies the same depth rule as the adventure dialog, but skips it while a tutorial GUI
        // exists, and the message names the chapter.
        if (stageData.m_StageIndex > adventureDepth + 1 &&
            NTutorialManagerGui.sm_Instance == null)
        {
            NOkMessageBox.OpenMessageBox(
            NUtil.Localize("Message_EpicDungeon_ConditionErr_Name"),
            String.Format(NUtil.Localize("Message_EpicDungeon_ConditionErr"), chpater),
            null, string.Empty);
            return;
        }

        if (NStageInstance.sm_Instance != null)
        {
            NStageInstance.sm_Instance.TryCrystalChapter = chpater;
        }

        if (m_CrystalDungeonGuiPrefab != null)
        {
            var obj = PushDialog(m_CrystalDungeonGuiPrefab);
            // The default of -1 leaves the dialog's step unchanged, and any other value goes to
            // Change_CrystalStep.
            if (difficulty != -1 && obj != null)
            {
                var dlg = obj.GetComponent<NStartCrystalDungeonDlg>();
                if (dlg != null)
                    dlg.Change_CrystalStep(difficulty);
            }
        }
    }

    public void ChangeToShop()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Shop;
        LoadToSceneStage();
    }

    public void ChangeToHero()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
        LoadToSceneStage();
    }

    public void ChangeToItem()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Item;
        LoadToSceneStage();
    }

    public void ChangeToInfinity()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_InfiniteSelect;
        LoadToSceneStage();
    }

    public void ChangeToRune()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Rune;
        LoadToSceneStage();
    }

    public void ChangeToItemMake()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemMake;
        LoadToSceneStage();
    }

    public void ChangeToTemple()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Temple;
        LoadToSceneStage();
    }

    public IEnumerator OpenStartAdventureGameCo(float waitTime, int chapter, int slotId)
    {
        // A zero or negative wait opens the dialog in the same frame the coroutine starts.
        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);

        // The call goes through sm_Instance, so nothing opens if the manager was destroyed during
        // the wait.
        if (sm_Instance != null)
            sm_Instance.OpenStartAdventureGameDlg(chapter, slotId);

        yield return null;
    }

    public IEnumerator OpenCrystalDungeonCo(float waitTime, int chapter, int diff = -1)
    {
        if (waitTime > 0)
            yield return new WaitForSeconds(waitTime);

        // The crystal dungeon always looks its stage up in slot 9 of the chapter.
        if (sm_Instance != null)
            sm_Instance.OpenCrystalDungeonDlg(chapter, 9, diff);

        yield return null;
    }
}
