/*
 * Shows one invasion troop: its formation name and a card widget for each hero slot and each
 * defence-tool slot. UpdateInvadeTroopGui destroys the widgets made by the previous call and reads
 * the troop's deck cards. It appends up to two defence-tool cards at deck slots 4 and 5, then
 * places a hero card or defence-tool prefab under the parent that matches each card's slot. Every
 * widget removed or added is passed to NSceneInvadeRootGui's hero deck inventory update. The click
 * handlers open the hero camp or defence-tool dialog for the troop number stored by the last
 * update.
 */
using System.Collections.Generic;
using UnityEngine;
public class NInvadeTroopGui : MonoBehaviour
{
    public GameObject[] m_DeckParentList; //    영웅 부대 슬롯 리스트
    public GameObject m_CardPrefab = null; //    카드 프리팹
    public GameObject m_DefenceToolPrefab = null; //    디펜스툴 프리팹
    public UILabel m_TxFormation = null; //    포메이션
    /// <summary>
    /// Holds the widgets made by the last update so the next update can destroy them; it is created
    /// in Awake, and an update arriving before then does nothing.
    /// </summary>
    protected List<NUpdateCardInstInfo> m_CardGuiList = null; //    카드 정보
    /// <summary>
    /// Set only by UpdateInvadeTroopGui and read by both click handlers.
    /// </summary>
    protected NTroopsNo m_TroopsNo;
    // 부대 넘버
    private void Awake()
    {
        m_CardGuiList = new List<NUpdateCardInstInfo>();
    }
    private void Start()
    {
    }
    //    포메이션 눌렀을 때
    public void OnClick_Formation()
    {
        // The troop is selected on the inventory even when NInvadeManager is missing and no dialog
        // opens.
        NCardTroopInven.sm_Instance.SelectedTroopsNo = m_TroopsNo;
        if (NInvadeManager.sm_Instance != null)
        {
            NInvadeManager.sm_Instance.PushDialog("bundle/gui/hero/NPanelHeroCamp.prefab", GameLoad.CachingType.Mortality_LoadStep);
        }
    }
    //    디펜스툴 눌렀을 때
    public void OnClick_DefenceTool()
    {
        if (NInvadeManager.sm_Instance != null)
        {
            GameObject defence_tool_obj = NInvadeManager.sm_Instance.PushDialog("bundle/gui/invade/NPanelInvadeDefenceToolDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (defence_tool_obj != null)
            {
                NPanelInvadeDefenceToolDlg deence_tool_dlg = defence_tool_obj.GetComponent<NPanelInvadeDefenceToolDlg>();
                if (deence_tool_dlg != null)
                {
                    // The troop number is handed to the dialog after PushDialog returns its
                    // object.
                    deence_tool_dlg.SelectTroopsNo = m_TroopsNo;
                }
            }
        }
    }
    public void UpdateInvadeTroopGui(NTroopDic
  troopDic, NTroopsNo troopsNo, bool matchTarget)
    {
        if (m_CardGuiList == null)
        {
            return;
        }
        m_TroopsNo = troopsNo;
        NFormationType formation = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Invade, m_TroopsNo);
        // A troop without a formation is shown as the 32 formation, so its label reads
        // CampType_32_Name.
        if (formation == NFormationType.FormationType_NONE)
        {
            formation = NFormationType.FormationType_32;
        }
        if (m_TxFormation != null)
        {
            if (formation == NFormationType.FormationType_32)
            {
                m_TxFormation.text = NUtil.Localize("CampType_32_Name");
            }
            else
            if (formation == NFormationType.FormationType_23)
            {
                m_TxFormation.text = NUtil.Localize("CampType_23_Name");
            }
            else
            if (formation == NFormationType.FormationType_41)
            {
                m_TxFormation.text = NUtil.Localize("CampType_41_Name");
            }
            else
            if (formation == NFormationType.FormationType_14)
            {
                m_TxFormation.text = NUtil.Localize("CampType_14_Name");
            }
            else
            {
                m_TxFormation.text = string.Empty;
            }
        }
        for
         (int i = 0; i < m_CardGuiList.Count; i++)
        {
            if (NSceneInvadeRootGui.sm_Instance != null)
            {
                NSceneInvadeRootGui.sm_Instance.UpdateHeroDeckInvenGui(m_CardGuiList[i].Card_Inst);
            }
            // Each old card is passed to the root GUI's inventory update before its widget is
            // destroyed.
            Destroy(m_CardGuiList[i].gameObject);
        }
        m_CardGuiList.Clear();
        List<NCardInstance> show_card_list = troopDic.GetDeckCardList(TroopType.Troop_Invade, troopsNo);
        // The defence tools are numbered 1 and 2. When matchTarget is set they come from the
        // invasion target's info, otherwise from the player's own inventory. They are placed at
        // deck slots 4 and 5, which become parent indices 3 and 4 below.
        for (int defence_tool_index = 0; defence_tool_index < 2; ++defence_tool_index)
        {
            NCardInstance defence_card_inst = null;
            if (matchTarget)
            {
                // With no invasion info found, that defence tool is not shown.
                NInvadeInfoInstance invade_info_inst = NInvadeInven.sm_Instance.FindInvadeInfo();
                if (invade_info_inst != null)
                {
                    defence_card_inst = invade_info_inst.CreateDefenceToolCardInstance(troopsNo, (byte)(defence_tool_index + 1));
                }
            }
            else
            {
                defence_card_inst = NInvadeInven.sm_Instance.CreateDefenceToolCardInstance(troopsNo, (byte)(defence_tool_index + 1));
            }
            if (defence_card_inst != null)
            {
                defence_card_inst.SetDeckSlotPos(TroopType.Troop_Invade, troopsNo, (byte)(defence_tool_index + 4));
                show_card_list.Add(defence_card_inst);
            }
        }
        for (int i = 0; i < show_card_list.Count; ++i)
        {
            NCardInstance card_inst = show_card_list[i];
            if (card_inst == null)
            {
                continue;
            }
            // Deck slots are 1-based, so hero slot 1 maps to parent index 0 and defence tool 1
            // (slot 4) to index 3; a slot of 0 or less means the card has no place and is skipped.
            int slot_pos = card_inst.GetDeckSlotPos(TroopType.Troop_Invade, troopsNo) - 1;
            if (slot_pos < 0)
            {
                continue;
            }
            GameObject deck_parent = null;
            // Slots past the end of m_DeckParentList, or with a null parent, are skipped.
            if (m_DeckParentList != null && slot_pos < m_DeckParentList.Length)
            {
                deck_parent = m_DeckParentList[slot_pos];
            }
            if (deck_parent == null)
            {
                continue;
            }
            GameObject card_child = null;
            // Indices 3 and up are the defence-tool slots set above, so they take the defence-tool
            // prefab.
            if
            (slot_pos >= 3)
            {
                if (m_DefenceToolPrefab != null)
                {
                    card_child = NGuiBase.AddChild(deck_parent, m_DefenceToolPrefab, false);
                }
            }
            else
            {
                if (m_CardPrefab != null)
                {
                    card_child = NGuiBase.AddChild(deck_parent, m_CardPrefab, false);
                }
            }
            if (card_child != null)
            {
                NUpdateCardInstInfo card_gui = card_child.GetComponent<NUpdateCardInstInfo>();
                if (card_gui != null)
                {
                    card_gui.Card_Inst = card_inst;
                    // Only widgets that have NUpdateCardInstInfo are recorded for destruction on
                    // the next update.
                    m_CardGuiList.Add(card_gui);
                    if (NSceneInvadeRootGui.sm_Instance != null)
                    {
                        NSceneInvadeRootGui.sm_Instance.UpdateHeroDeckInvenGui(card_inst);
                    }
                }
            }
        }
    }
}
