/*
 * Dialog for attacking one gate of the enemy guild's castle in a guild war. Start caches the card
 * widgets of every camp layout and asks the guild inventory for the gate's troop data, drawing at
 * once when that request returns false. UpdateGuildWarAttackDlg fills gate HP, names and the
 * defence deck, while OnChange_Troop and UpdateChangeTroopNo redraw the chosen troop's formation
 * and UpdateDeckPowerInfo rates its power. OnClick_StartGuildWarGame checks war state and gate
 * order, then sends the start request once, guarded by m_WaitForServer. The static sm_Instance
 * points at the live dialog between Awake and OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGuildWarAttackDlg : NGuiBase
{
    public static NGuildWarAttackDlg sm_Instance;

    //----------------------------------------------------------------------
    protected NGuildGate m_GuildGate;

    //----------------------------------------------------------------------
    public UnityEngine.GameObject[] m_CampDecks;
    public UIToggle[] m_TogglesDeckSelect;

    public UILabel m_txGateName;
    public UILabel m_lbCampName;
    public UILabel m_lbMyDeckTroopPower;
    public UILabel m_lbDeckTotalPower;
    public UISprite m_spPowerArrow;

    public UISlider m_SlGateHp;
    public UILabel m_txGateHp;
    public UILabel m_txGateHpDesc;

    public NGuildGateDefenceDeckGui m_GuildGateDefenceDeckGui;

    //----------------------------------------------------------------------
    protected NUpdateCardInstInfo[] m_CardInfos;
    /// <summary>
    /// Selected troop and its camp formation; both are reloaded from NCardTroopInven whenever
    /// UpdateGuildWarAttackDlg runs.
    /// </summary>
    protected NTroopsNo m_SelectTroop = NTroopsNo.TroopsNo_1;
    protected NFormationType m_SelectTroopCamp = NFormationType.FormationType_32;

    /// <summary>
    /// Opponent power that UpdateDeckPowerInfo compares the selected deck against.
    /// </summary>
    protected int m_EnemyTotalPower;
    /// <summary>
    /// Per-camp lists of card widgets, with the same index as m_CampDecks, filled once by
    /// InitCampList.
    /// </summary>
    protected List<NUpdateCardInstInfo>[] m_CampCardList;

    /// <summary>
    /// Blocks repeat start requests; it is set when a start is attempted.
    /// </summary>
    public bool m_WaitForServer = false;

    //----------------------------------------------------------------------
    public NGuildGate GuildGate
    {
        get { return m_GuildGate; }
        set { m_GuildGate = value; }
    }
    public bool WaitForServer
    {
        get { return m_WaitForServer; }
        set { m_WaitForServer = value; }
    }

    //----------------------------------------------------------------------
    protected virtual void Awake()
    {
        sm_Instance = this;
    }
    /// <summary>
    /// InitCampList must run before any troop redraw, because UpdateChangeTroopNo reads the cached
    /// lists.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        InitCampList();

        if( NGuildInven.sm_Instance != null )
        {
            UInt64 enemyGuildSeq = NGuildInven.sm_Instance.EnemyGuildSeq;
            // When the request returns false the dialog is drawn here; otherwise Start draws
            // nothing.
            if (NGuildInven.sm_Instance.Request_GuildWarCastleTroop(enemyGuildSeq, m_GuildGate) == false)
                UpdateGuildWarAttackDlg();
        }
    }

    protected virtual void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Syncs the troop choice from the inventory, ticks its toggle, then draws the enemy gate. The
    /// enemy guild comes from the war record's enemy_guild_seq, while Start and the start button
    /// use EnemyGuildSeq; 0 is used when there is no war record.
    /// </summary>
    public void UpdateGuildWarAttackDlg()
    {
        if (NCardTroopInven.sm_Instance != null)
        {
            m_SelectTroop = NCardTroopInven.sm_Instance.SelectedTroopsNo;
            m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
        }

        Init_Troop();

        //-------------------------------------
        UInt64 guildSeq = 0;
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildWarInst != null)        
            guildSeq = NGuildInven.sm_Instance.GuildWarInst.NetGuildWarInfo.enemy_guild_seq;        

        NGuildInstance guildInst = null;
        if (NGuildInven.sm_Instance != null)
            guildInst = NGuildInven.sm_Instance.Find_GuildInst(guildSeq);

        // HP text, description and bar appear only when the enemy guild and its castle are known;
        // e.g. 3000 of 12000 HP sets the bar to 0.25.
        if( guildInst != null && guildInst.GuildCastleInst != null )
        {            
            long gateCurHP = guildInst.GuildCastleInst.GetGateHP(m_GuildGate);
            long gateMaxHP = guildInst.GuildCastleInst.GetGateHPMax(m_GuildGate);

            //-------------------------------------
            if (m_txGateHp != null)
                m_txGateHp.text = string.Format( "{0}/{1}", gateCurHP, gateMaxHP );

            if( m_txGateHpDesc != null )
                m_txGateHpDesc.text = string.Format( NUtil.Localize("Fomat_Guild_Hp_Desc"), NUtil.Localize(m_GuildGate.ToString()) );

            if( m_SlGateHp != null )
                m_SlGateHp.value = gateCurHP/(float)gateMaxHP;
        }

        //-------------------------------------
        if (m_txGateName != null && guildInst != null)
            m_txGateName.text = string.Format(NUtil.Localize("Fomat_Guild_Gate_Attack"), guildInst.GuildName, NUtil.Localize(m_GuildGate.ToString()));

        //-------------------------------------
        if( m_GuildGateDefenceDeckGui != null )
            m_GuildGateDefenceDeckGui.UpdateGateDefenceDeckGui(m_GuildGate);
    }

    /// <summary>
    /// TroopNo is 1-based, and the index is TroopNo - 1 clamped to at least 0, so 0 and 1 both map
    /// to the first toggle. Only a toggle being turned on acts, so the one switched off in the same
    /// change is ignored.
    /// </summary>
    public void OnChange_Troop(int TroopNo)
    {
        int index = Mathf.Clamp(TroopNo - 1, 0, TroopNo);
        if (index < m_TogglesDeckSelect.Length && m_TogglesDeckSelect[index] != null)
        {
            if (m_TogglesDeckSelect[index].value)
            {                      
                NTroopsNo troopNo = (NTroopsNo)TroopNo;
                // None falls back to troop 1, and numbers above TroopsNo_3 are logged and dropped
                // before any state changes.
                if (troopNo == NTroopsNo.TroopsNo_None)
                    troopNo = NTroopsNo.TroopsNo_1;

                if (troopNo > NTroopsNo.TroopsNo_3)
                {
                    Debug.Log("OnChange_Troop::troopIdxs(" + TroopNo.ToString() + ") over limit.");
                    return;
                }
                    
                m_SelectTroop = troopNo;

                bool requestTroopInfo = false;
                
                if (NCardTroopInven.sm_Instance != null)
                {
                    m_SelectTroopCamp = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
                    NCardTroopInven.sm_Instance.SelectedTroopsNo = troopNo;
                    // The selected troop is written back to the shared inventory, and the
                    // formation is redrawn here only when Request_TroopsInfo returns false.
                    requestTroopInfo = NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
                    
                }
                if (requestTroopInfo == false)
                    UpdateChangeTroopNo();

                // 파워 갱신
                UpdateDeckPowerInfo();
            }
        }
    }

    /// <summary>
    /// Sums the battle ability of the selected troop's deck (0 when there is no deck array) and
    /// compares it with m_EnemyTotalPower. The resulting index sets both the label colour and the
    /// difficulty text key, e.g. index 2 gives Combat_LevelOfDifficulty_2. The arrow sprite is
    /// always hidden.
    /// </summary>
    public void UpdateDeckPowerInfo()
    {
        //-------------------------------------
        int totalTroopPower = 0;

        // Reads the inventory's selection, not m_SelectTroop; OnChange_Troop keeps the two equal.
        NTroopsNo troopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;

        NCardInstance[] value_array = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, troopsNo);
        if (value_array != null)
            totalTroopPower = NCardManager.GetTotalDeckBattleAbility(value_array);

        int diffPowerState = NUtil.ComparePowerIndex(totalTroopPower, m_EnemyTotalPower);
        Color powerColor = NUtil.PowerColor(diffPowerState);

        
        if (m_lbMyDeckTroopPower != null)
        {
            m_lbMyDeckTroopPower.text = NUtil.GetMoneyString(totalTroopPower.ToString());
            m_lbMyDeckTroopPower.color = powerColor;
        }

        if (m_spPowerArrow != null)
        {
            m_spPowerArrow.gameObject.SetActive(false);
        }

        string diffPowerString = NUtil.Localize(string.Format("Combat_LevelOfDifficulty_{0}", diffPowerState));
        if (m_lbDeckTotalPower != null)
        {
            m_lbDeckTotalPower.color = powerColor;
            m_lbDeckTotalPower.text = diffPowerString;
        }
    }

    /// <summary>
    /// Redraws the camp name and the cards of the selected troop in the camp layout matching
    /// m_SelectTroopCamp.
    /// </summary>
    public void UpdateChangeTroopNo()
    {
       // 진영 갱신
        NFormationType formationType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
        
        // 진영이 값이 NFormationType.FormationType_None이면 문제 발생 예정이여서 32 진영을 대신 띄우게하자...
        if (formationType == NFormationType.FormationType_None)
            formationType = NFormationType.FormationType_32;

        // Camp level is shown as at least 1.
        int typeLevel = NUserInstance.sm_Instance.GetCampTypeLevel(formationType);
        if (typeLevel <= 0)
            typeLevel = 1;
                
        if (m_lbCampName)
            m_lbCampName.text = string.Format("{0} Lv.{1}", NConstants.GetCampName(formationType), typeLevel);

        NCardInstance[] deckArray = null;
        if (NCardTroopInven.sm_Instance != null)
            deckArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, m_SelectTroop);

        // 셋팅된 덱을 보여주자 있으면,,,없으면 배경만 나오겠지...
        int campNumber = 0;
        if( m_CampDecks != null )
        {        
            // The camp index is the formation value minus 1, clamped to 0..4, e.g. a value of 3
            // shows m_CampDecks[2]. It uses m_SelectTroopCamp, not the local formationType, so the
            // None fallback above affects only the name.
            campNumber = Mathf.Clamp((int)m_SelectTroopCamp - 1, 0, 4);

            for (int i = 0; i < m_CampDecks.Length; i++)
            {
                if (m_CampDecks[i] == null)
                    continue;

                if (campNumber != i)
                {
                    m_CampDecks[i].SetActive(false);
                }
                else
                {        
                    m_CampDecks[i].SetActive(true);         
                    // This read misses inactive card widgets, so just below it is replaced by the
                    // list cached in InitCampList when one exists.
                    m_CardInfos = m_CampDecks[i].GetComponentsInChildren<NUpdateCardInstInfo>();
                }
            }
        }

        // 캐릭 정보 갱신
        if (m_CampCardList != null && campNumber < m_CampCardList.Length)
            m_CardInfos = m_CampCardList[campNumber].ToArray();

        // 일단 꺼주고...
        if (m_CardInfos != null)
        {
            // Every widget in the camp is cleared and hidden first, so slots the deck doesn't fill
            // stay empty.
            for (int cardSlot = 0; cardSlot < m_CardInfos.Length; ++cardSlot)
            {
                if (m_CardInfos[cardSlot] == null)
                    continue;

                m_CardInfos[cardSlot].Card_Inst = null;
                m_CardInfos[cardSlot].InitCardInfo();
                m_CardInfos[cardSlot].gameObject.SetActive(false);
            }

            // 바뀐 덱 정보 표시...
            if (deckArray != null)
            {
                for (int deckSlot = 0; deckSlot < deckArray.Length; ++deckSlot)
                {
                    if (deckArray[deckSlot] == null)
                        continue;

                    // Deck positions are 1-based, so position 3 lands in widget 2; positions of 0
                    // or less, or past the widget count, are skipped.
                    int cardSlot = deckArray[deckSlot].GetDeckSlotPos(TroopType.Troop_Base, m_SelectTroop) - 1;
                    if (cardSlot < 0)
                        continue;

                    if (cardSlot < m_CardInfos.Length && m_CardInfos[cardSlot] != null)
                    {
                        m_CardInfos[cardSlot].gameObject.SetActive(true);
                        m_CardInfos[cardSlot].Card_Inst = deckArray[deckSlot];
                    }
                }
            }
        }

        // 파워 갱신
        UpdateDeckPowerInfo();
    }
    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so each camp is switched on just
    /// long enough to collect its card widgets and then switched off; the lists keep every widget
    /// reachable later, even while hidden.
    /// </summary>
    public void InitCampList()
    {
        if(m_CampDecks != null)
        {
            m_CampCardList = new List<NUpdateCardInstInfo>[m_CampDecks.Length];

            for (int campNumber = 0; campNumber < m_CampDecks.Length; campNumber++)
            {
                NUpdateCardInstInfo[] campCardInfos = null;

                m_CampDecks[campNumber].SetActive(true);
                campCardInfos = m_CampDecks[campNumber].GetComponentsInChildren<NUpdateCardInstInfo>();
                if (campCardInfos != null)
                {
                    m_CampCardList[campNumber] = new List<NUpdateCardInstInfo>();
                    for (int i = 0; i < campCardInfos.Length; i++)
                        m_CampCardList[campNumber].Add(campCardInfos[i]);
                }                    
                m_CampDecks[campNumber].SetActive(false);
            }
        }
    }

    // 초기화
    private void Init_Troop()
    {
        // Ticks the toggle for the current troop using the same 1-based to 0-based clamp as
        // OnChange_Troop; out-of-range or null toggles are left alone.
        int index = Mathf.Clamp((int)m_SelectTroop - 1, 0, (int)m_SelectTroop);
        if(index < m_TogglesDeckSelect.Length && m_TogglesDeckSelect[index] != null)
        {
            m_TogglesDeckSelect[index].value = true;
        }
    }


    /// <summary>
    /// Checks in order that the singletons exist, the war is in progress, the target gate still
    /// stands, every lower gate is already at 0 HP, no request is pending and stage data exists.
    /// </summary>
    public void OnClick_StartGuildWarGame()
    {
        if (NCardTroopInven.sm_Instance == null)
            return;

        if (NStageInstance.sm_Instance == null)
            return;

        if (NGuildInven.sm_Instance == null)
            return;

        if( NGuildInven.sm_Instance.WarState != NGuildWarState.War )
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "전쟁 준비 기간입니다.");
            return;
        }

        // 선행 공 확인
        NGuildInstance enemyGuildInst = NGuildInven.sm_Instance.Find_GuildInst( NGuildInven.sm_Instance.EnemyGuildSeq );
        if( enemyGuildInst != null )
        {
            if (enemyGuildInst.GuildCastleInst.GetGateHP(m_GuildGate) <= 0)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format("{0}은 이미 함락되었습니다.", NUtil.Localize(m_GuildGate.ToString())));
                return;
            }

            // Gates must fall in enum order: attacking the gate with value 2 needs gates 0 and 1
            // at 0 HP, and the notice names the first one still standing. Without the enemy guild
            // record these checks are skipped.
            for (int i = 0; i < (int)m_GuildGate; ++i)
            {
                NGuildGate lowGate = (NGuildGate)i;
                if ( enemyGuildInst.GuildCastleInst.GetGateHP(lowGate) > 0 )
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format("먼저 {0}을 함락시켜야 됩니다.", NUtil.Localize(lowGate.ToString())));
                    return;
                }
            }
        }

        // 중복 클릭
        if (m_WaitForServer)
            return;

        // Set before the stage check; only the missing-stage path below clears it, so after a send
        // it stays true.
        m_WaitForServer = true;

        // 입장가능한 스테이지 정보가 없다.
        NStageData tryStageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
        if (tryStageData == null)
        {
            Debug.LogWarning("OnClick_StartGuildWarGame:: no try stage data");
            m_WaitForServer = false;
            return;
        }
        
        // The return menu and last screen are recorded, and the troop choice is copied into the
        // inventory, before the start request goes out.
        NSceneGuildRootGui.ToggleReservation = NSceneGuildRootGui.GuildMenu.GM_CASTLE;
        NGuildInven.sm_Instance.GuildLastScreen = NGuildLastScreen.GuildWar_Lobby;

        UInt64 enemyGuildSeq = NGuildInven.sm_Instance.EnemyGuildSeq;
        NCardTroopInven.sm_Instance.SelectedTroopsNo = m_SelectTroop;
        if (NStageInstance.sm_Instance.TryGameData.TryStageData != null)
        {
            NStageInstance.sm_Instance.SendStartGuildGame(enemyGuildSeq, m_GuildGate);
        }        
    }

}
