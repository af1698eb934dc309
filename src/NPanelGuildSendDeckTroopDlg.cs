/*
 * Manages a fixed row of slots for heroes sent as guild troops. Start sets the hero inventory's
 * filters and, if the troop inventory isn't dirty, refreshes that inventory and fills the slots
 * from the guild's stored troop seqs, marking the matching inventory cards as selected.
 * AddSelectCard and RemoveSelectCard fill or empty slots as the player picks cards, and a second
 * card of the same group is refused. The send button is blocked while war is ready or on;
 * otherwise it asks for confirmation and sends the seqs of all filled slots through a session
 * coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPanelGuildSendDeckTroopDlg : NGuiBase
{
    public static NPanelGuildSendDeckTroopDlg   sm_Instance;
    
    /// <summary>
    /// The slot count is this array's length; a slot counts as filled when its Card_Inst is
    /// non-null, and empty slots are hidden.
    /// </summary>
    public NUpdateCardInstInfo[]    m_CardInstInfoList;
    
    protected bool  m_Dirty_GuildSendDeck;

    void Awake() {
        sm_Instance = this;
    }

    protected override void Start() {
        base.Start();
        
        if (NHeroDeckInvenGui.sm_Instance) {
            NHeroDeckInvenGui.sm_Instance.SetPoupList(GameSort.SortTool.CardInvenMaterial);
            NHeroDeckInvenGui.sm_Instance.SetExceptMasterCard(true);
            NHeroDeckInvenGui.sm_Instance.SetExceptSendGuild(false);
            NHeroDeckInvenGui.sm_Instance.SetExceptSendTraining(true);
            NHeroDeckInvenGui.sm_Instance.SetGroupCheck(false);
            NHeroDeckInvenGui.sm_Instance.SetExceptPeriod(true);
            NHeroDeckInvenGui.sm_Instance.SetExceptionTroop(true);// 파병 가능 카드만 
            NHeroDeckInvenGui.sm_Instance.SetExceptLockCard(true);
        }
        
        // When the troop inventory is dirty neither refresh runs here, so the slots stay as laid
        // out until UpdateGuildSendDeckTroopDlg is called again.
        if (NCardTroopInven.sm_Instance.DirtyFlag == false) {
            if (NHeroDeckInvenGui.sm_Instance) {
                NHeroDeckInvenGui.sm_Instance.UpdateHeroDeckInvenBySession(false);
            }
        
            UpdateGuildSendDeckTroopDlg();
        }
    }
    
    protected override void OnDestroy() {
        base.OnDestroy();
        sm_Instance = null;
    }
    
    /// <summary>
    /// True only when every slot holds a card; a null array counts as not full, and an empty array
    /// counts as full.
    /// </summary>
    public bool IsFullTroopSend() {
        if (m_CardInstInfoList == null) {
            return false;
        }
        
        for(int i = 0; i < m_CardInstInfoList.Length; ++i) {
            if (m_CardInstInfoList[i].Card_Inst == null) {
                return false;
            }
        }
        return true;
    }
    
    // 영웅(카드) 결정
    public void OnClick_SendDeckTroop() {
        // 전쟁 중에는 파병 불가
        if (NGuildInven.sm_Instance != null) {
            // Only Ready and War block sending; any other state goes on to the confirm box.
            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || 
                NGuildInven.sm_Instance.WarState == NGuildWarState.War) {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                            NUtil.Localize("Cant_Troop_Send_In_War"));
                return;
            }
        }
        
        // Confirming calls _SendDeckTroop by name.
        NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                        NUtil.Localize("DoYouSendTroop"), this, "_SendDeckTroop", null);
    }
    
    public void _SendDeckTroop()
    {
        // Collects Card_Seq from filled slots in slot order and skips empty slots, so an empty
        // selection sends an empty array.
        List<ulong> selectCards = new List<ulong>();
        for(int i = 0; i < m_CardInstInfoList.Length; ++i) {
            if (m_CardInstInfoList[i] != null && m_CardInstInfoList[i].Card_Inst != null) {
                selectCards.Add(m_CardInstInfoList[i].Card_Inst.Card_Seq);
            }
        }
        
        if(NSession.sm_Session) {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildCardSend(selectCards.ToArray()));
        }
    }
    
    public void UpdateGuildSendDeckTroopDlg() 
    {
        if (NCardTroopInven.sm_Instance == null || NGuildInven.sm_Instance == null) {
            return;
        }
        
        // Returns without touching the slots when no troop list is held, so they keep what they
        // showed before.
        ulong[] sendTroops = NGuildInven.sm_Instance.MySendTroops;
        if (sendTroops == null)
            return;
        
        if (m_CardInstInfoList != null) {
            // Slot i shows stored troop i. Example: with three slots and two stored seqs, slots 0
            // and 1 are filled if their cards are found, and slot 2 is cleared and hidden; a seq
            // not found in the troop inventory also clears its slot.
            for(int i = 0; i < m_CardInstInfoList.Length; ++i) {
                if (sendTroops != null && sendTroops.Length > i) {
                    NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(sendTroops[i]);
                    if (cardInst != null) {
                        m_CardInstInfoList[i].gameObject.SetActive(true);
                        m_CardInstInfoList[i].Card_Inst = cardInst;
                        m_CardInstInfoList[i].SetSelected(true);
                        
                        if (NHeroDeckInvenGui.sm_Instance) {
                            // The matching card in the hero inventory is marked selected too, so
                            // both panels show the same selection.
                            NUpdateCardInstInfo target = NHeroDeckInvenGui.sm_Instance.FindCharCardGuiByGuid(cardInst.Card_Seq);
                            if (target != null) {
                                target.SetSelected(true);
                            }
                        }
                    }
                    else {
                        m_CardInstInfoList[i].Card_Inst = null;
                        m_CardInstInfoList[i].SetSelected(false);
                        m_CardInstInfoList[i].gameObject.SetActive(false);
                    }
                }
                else {
                    m_CardInstInfoList[i].Card_Inst = null;
                    m_CardInstInfoList[i].SetSelected(false);
                    m_CardInstInfoList[i].gameObject.SetActive(false);
                }
            }
        }
    }
    
    // 파병 영웅 추가
    public bool AddSelectCard(NCardInstance cardInst) {
        if (m_CardInstInfoList == null) {
            return false;
        }
        
        // The group check runs over all filled slots before any slot is filled, so a duplicate
        // group is refused even when a free slot exists; adding the same card twice is refused the
        // same way.
        for(int i = 0; i < m_CardInstInfoList.Length; ++i) {
            if (m_CardInstInfoList[i].Card_Inst != null && 
                m_CardInstInfoList[i].Card_Inst.CardData.m_CardGroup == cardInst.CardData.m_CardGroup) {
                // 같은 종류의 영웅을 파병할수 없습니다.
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
                                        "같은 종류의 영웅을 파병할수 없습니다.");
                return false;
            }
        }
        
        // Fills the first empty slot; a false result means every slot is taken, and no message is
        // shown.
        for(int i = 0; i < m_CardInstInfoList.Length; ++i) {
            if (m_CardInstInfoList[i].Card_Inst == null) {
                m_CardInstInfoList[i].gameObject.SetActive(true);
                m_CardInstInfoList[i].Card_Inst = cardInst;
                m_CardInstInfoList[i].SetSelected(true);
                return true;
            }
        }
        
        return false;
    }
    
    // 파병 영웅 제거
    public bool RemoveSelectCard(NCardInstance cardInst) {
        if (m_CardInstInfoList == null) {
            return false;
        }
        
        for(int i = 0; i < m_CardInstInfoList.Length; ++i) {
            // Matches by reference, not by seq, so only that same NCardInstance object is removed,
            // and only its first slot is cleared.
            if (m_CardInstInfoList[i].Card_Inst == cardInst) {
                m_CardInstInfoList[i].Card_Inst = null;
                m_CardInstInfoList[i].SetSelected(false);
                m_CardInstInfoList[i].InitCardInfo();
                m_CardInstInfoList[i].gameObject.SetActive(false);
                return true;
            }
        }
        
        return false;
    }
} // NPanelGuildSendDeckTroopDlg
