/*
 * Runs the item combine scene. On start it stores the stage it came from as ToSceneStage, marks
 * the current stage as item combine and pushes it on the session's stage stack. Each ChangeTo
 * method sets the session's target stage and calls LoadToSceneStage, and ChangeToPreSceneStage
 * pops the stack to go back. OnProcess_ItemListAll recomputes the frame's needed gold, and
 * OnProcess_ItemCombine shows the result dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class NItemCombineManager : NManagerBase
{
    public static NItemCombineManager sm_Instance = null;

    public GameObject       m_ResultDlg = null;

    protected override void Awake()
    {
        base.Awake();
        sm_Instance = this;
    }

    public override void OnProcess_ItemListAll()
    {
        base.OnProcess_ItemListAll();

        if(NItemCombineFrame.sm_Instance)
            NItemCombineFrame.sm_Instance.NeedGoldUpdate();
    }

    protected override void Start()
    {
        base.Start();

        if (NSession.sm_Session)
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
            NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ItemCombine;
            NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    public void ChangeToDevilCrystalEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_DevilCrystalEnhance;

        LoadToSceneStage();
    }

    public void ChangeToItemEnhance()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemEnhance;

        LoadToSceneStage();
    }

    public void ChangeToItemCombinePresent()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ItemCombinePresent;

        LoadToSceneStage();
    }

    /// <summary>
    /// Ignored while a screen fade is running, which keeps a repeated press from popping the stage
    /// stack a second time.
    /// </summary>
    public void ChangeToPreSceneStage()
    {
        if (IsScreenFadePresent())
            return;

        if (null != NSession.sm_Session)
        {
            NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
        }

        LoadToSceneStage();
    }

    public void EnterToGame()
    {
        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_GameLoading;
        LoadToSceneStage();
    }

    public void ItemCombine(NItemCombineData itemCombineData)
    {
        if (itemCombineData == null)
            return;

        if (NSession.sm_Session == null)
            return;

        NItemInven itemInven = NItemInven.sm_Instance;
        if (itemInven == null)
            return;

        Dictionary<ulong, int> itemCntMap = new Dictionary<ulong, int>();

        int nCombineCnt = 0;
    }

    public void OnProcess_ItemCombine(NItemInstance itemInst)
    {
        NItemCombineResultDlg itemCombineResultDlg = null;
        if (m_ResultDlg != null)
        {
            // The result dialog is shown only if a prefab is assigned; without one the combined
            // item is not shown.
            GameObject goParent = PushDialog(m_ResultDlg);
            itemCombineResultDlg = goParent.GetComponent<NItemCombineResultDlg>();
        }

        if (itemCombineResultDlg != null)
        {
            itemCombineResultDlg.Result(itemInst);
        }
    }

    /// <summary>
    /// Looks up the stage by chapter and slot at the user's last difficulty and stores it as the
    /// stage to try. If no deck was saved, deck 1 is chosen and saved. An empty deck stops the
    /// switch with a message; otherwise the scene changes with the collect-to-adventure action so
    /// the next stage knows why it was entered.
    /// </summary>
    public void ChangeToAventure(int chapter, int slot)
    {
        Debug.Log("ChangeToAventure");
        NStageData stageData = NDataManager.sm_Instance.FindStageData(chapter, slot, (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty);

        if (stageData != null && NStageInstance.sm_Instance != null)
            NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;

        NTroopsNo troopNo = (NTroopsNo)NConfigManager.LastDeck;
        if (troopNo == NTroopsNo.TroopsNo_None)
        {
            troopNo = NTroopsNo.TroopsNo_1;
            NConfigManager.LastDeck = (int)troopNo;
        }

        if (NCardTroopInven.sm_Instance.TroopDic.Empty(troopNo))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetDeck"));
            return;
        }

        NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Aventure;
        NSession.sm_Session.SessionAction = NSessionAction.SessionAction_CollectToAdventure;
        LoadToSceneStage();
    }
}
