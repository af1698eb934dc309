/*
 * Root GUI of the raid lobby screen. Start places a card icon under each slot widget, keeps the
 * icons' NUpdateCardInstInfo components and hides them. It fills them from the raid troop right
 * away only when Request_TroopsInfo returns false. The start button checks the selected raid's
 * progress and, for a raid in progress, requires a raid deck and asks for confirmation at the
 * scales cap before pushing the ready dialog. StartRaidGame resolves the raid's stage data and
 * hands it to NStageInstance.
 */
using UnityEngine;
using System.Collections.Generic;

public class NSceneRaidRootGui : NGuiBase
{
    public static NSceneRaidRootGui sm_Instance = null;

    public GameObject m_objIcon;
    public GameObject[] m_wgtIcon;
    public GameObject m_StartGameReadyDlgPrefab = null;


    /// <summary>
    /// Kept in m_wgtIcon order, skipping icons that have no component. UpdateRaidCardInfo maps
    /// index i to deck slot i+1.
    /// </summary>
    public List<NUpdateCardInstInfo> m_RaidCardInfo = new List<NUpdateCardInstInfo>();

    //------------------------------------------------------------------------------
    public void Awake()
    {
        sm_Instance = this;
    }

    //------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();

        if (m_wgtIcon != null && m_objIcon)
        {
            for (int i = 0; i < m_wgtIcon.Length; i++)
            {
                GameObject raidDeck = NGuiBase.AddChild(m_wgtIcon[i], m_objIcon, false);
                if (raidDeck != null)
                {
                    NUpdateCardInstInfo rCardInfo = raidDeck.GetComponent<NUpdateCardInstInfo>();
                    if (rCardInfo != null)
                    {
                        m_RaidCardInfo.Add(rCardInfo);
                    }
                    // Every icon starts hidden and is shown only when UpdateRaidCardInfo finds a
                    // card for its slot.
                    raidDeck.SetActive(false);
                }
            }
        }

        if(NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Raid) == false)
        {
            UpdateRaidCardInfo();
        }
    }

    //------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    //------------------------------------------------------------------------------
    public void OnClick_PreStage()
    {
        if(NRaidManager.sm_Instance)
        {
            NRaidManager.sm_Instance.ChangeToPreStage();
        }
    }
    //------------------------------------------------------------------------------
    public void OnClick_StartRaidGame()
    {
        if (NRaidInven.sm_Instance != null)
        {
            NRaidInstance Instance = NRaidInven.sm_Instance.FindToIndex(NRaidInven.sm_Instance.m_SelectRaidSeq);
            if (Instance.RaidData != null)
            {
                switch (Instance.RaidData.IsProgress)
                {
                    case RaidProgress.Ready:
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Raid"), NUtil.Localize("Message_Raid_State_Ready"), null, string.Empty);
                        break;
                    case RaidProgress.Progress:
                        // The message box calls OnClick_ChangeRaidDeck by name on this object, so
                        // renaming that method breaks the button.
                        if (NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_Raid) == true )
                        {
                            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetRaidDeck"), this, "OnClick_ChangeRaidDeck");

                        }
                        else
                        {
                            // At or above the scales cap, the yes/no box runs
                            // OpenDlg_StartRaidGame by name on confirmation. Below the cap the
                            // dialog opens directly.
                            if (NUserInstance.sm_Instance.Scales >= NConstantsCS.WealthDefine.SCALES_CNT_MAX)
                            {
                                NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Raid"), NUtil.Localize("Message_Raid_Max_Scales"), this, "OpenDlg_StartRaidGame", null, string.Empty);
                            }
                            else
                            {
                                OpenDlg_StartRaidGame();
                            }
                        }
                        break;
                    case RaidProgress.End:
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Raid"), NUtil.Localize("Message_Raid_State_End"), null, string.Empty);
                        break;
                }
            }
        }
    }

    public void OpenDlg_StartRaidGame()
    {
        // The static title fields are set before the dialog is pushed, so they are in place when
        // the dialog is created.
        NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Raid_Ready");
        NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Raid"); 
        if (m_StartGameReadyDlgPrefab != null)
            NManagerBase.sm_BaseInstance.PushDialog(m_StartGameReadyDlgPrefab);
    }

    //------------------------------------------------------------------------------
    public void StartRaidGame()
    {
        NRaidInstance instance = NRaidInven.sm_Instance.FindToIndex(NRaidInven.sm_Instance.m_SelectRaidSeq);

        if (instance != null)
        {
            NRaidInfoData recvData = null;
            // The raid info is found by RaidIdx cast to int. When the key is missing, no game is
            // started and a message box is shown instead.
            if (NDataManager.sm_Instance != null && NDataManager.sm_Instance.DATA_RAIDINFO_MAP != null
                && NDataManager.sm_Instance.DATA_RAIDINFO_MAP.ContainsKey((int)instance.RaidData.RaidIdx))
            {
                recvData = NDataManager.sm_Instance.DATA_RAIDINFO_MAP[(int)instance.RaidData.RaidIdx];
            }

            if (recvData != null)
            {
                // The stage data is stored on TryGameData before the start request is sent.
                NStageInstance.sm_Instance.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(recvData.m_StageIdx);
                NStageInstance.sm_Instance.SendStartRaidGame();
            }
            else
            {
                NOkMessageBox.OpenMessageBox("알림", "레이드 데이타가 존재 하지 않습니다.", null, string.Empty);
            }
        }
    }

    public void UpdateRaidCardInfo()
    {
        if ( NCardTroopInven.sm_Instance == null || NCardTroopInven.sm_Instance.TroopDic == null )
        {
            return;
        }

        // Only deck number 1 of the raid troop is shown.
        List<NCardInstance> raidCards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Raid, NTroopsNo.TroopsNo_1);

        if (raidCards != null && m_RaidCardInfo != null)
        {
            for (int i = 0; i < m_RaidCardInfo.Count; i++)
            {
                // Deck slots are counted from 1, so icon 0 shows the card whose slot position is
                // 1.
                int target_slot = i + 1;
                NCardInstance Instance = raidCards.Find(s => s.GetDeckSlotPos(TroopType.Troop_Raid, NTroopsNo.TroopsNo_1) == target_slot);
                // An icon whose slot has no card keeps its current state; it is not hidden again
                // here.
                if (Instance != null)
                {
                    m_RaidCardInfo[i].gameObject.SetActive(true);
                    m_RaidCardInfo[i].Card_Inst = Instance;
                }
            }
        }
    }

    //------------------------------------------------------------------------------
    public void OnClick_ChangeRaidDeck()
    {
        if (NRaidManager.sm_Instance)
        {
            NRaidManager.sm_Instance.ChangeToRaidDeck();
        }
    }
}
