/*
 * Builds an automatic troop layout from a chosen deck style, such as balance, AD, AP or tanker,
 * and the camp formation. UpdateAutoDeckDlg fills m_AutoRolTypeList with one role per slot from
 * one of two tables, base or invade, and shows each role as a sprite on the active troop panel.
 * SetAutoRolTypeList can override single slots. When an auto-deck button is clicked, AutoDeckCo
 * walks the slots, asks FindBestCardInst for the highest-scoring eligible card for each slot's
 * role, and sends all slot changes to the session in one request. Awake must run before
 * UpdateAutoDeckDlg, because it allocates the role list that the other methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 자동 덱설정 Dlg
/// </summary>

public class NPanelAutoDeckDlg : NGuiBase
{
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no dialog of this type is
    /// alive.
    /// </summary>
    public static NPanelAutoDeckDlg sm_Instance = null;

    /// <summary>
    /// OnToggle_AutoDeckType casts a toggle's m_ParamA straight to this enum, so these numeric
    /// values must stay in step with the values set on the toggles.
    /// </summary>
    public enum NAutoDeckType
    {
        AutoDeck_Balans = 0,
        AutoDeck_Ad,
        AutoDeck_Ap,
        AutoDeck_Tanker,
    }
    /// <summary>
    /// Chooses which column of the role tables is used. It also changes the fill order in
    /// AutoDeckCo: tanker fills slots upward from 1, and every other style fills downward from the
    /// last slot.
    /// </summary>
    protected NAutoDeckType m_SelectAutoDeckType = NAutoDeckType.AutoDeck_Balans;

    /// <summary>
    /// The list is created here rather than at its declaration. UpdateAutoDeckDlg clears it without
    /// a null check, so it must exist before Start runs.
    /// </summary>
    void Awake()
    {
        sm_Instance = this;
        m_AutoRolTypeList = new List<NAutoRolType>();
    }

    /// <summary>
    /// Forces the hero root out of Detail mode into Deck mode, hides the busy indicator and builds
    /// the first role layout for the default balance style.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (NSceneHeroRootGui.sm_Instance != null &&
            NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
            NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck, true, false);

        if (m_CalcObj != null)
            m_CalcObj.SetActive(false);

        UpdateAutoDeckDlg();
    }

    /// <summary>
    /// Clearing the static reference lets other code see that the dialog is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Each array holds one panel per formation and is indexed by formation value minus one. This
    /// array serves normal stages; the next one serves invade stages.
    /// </summary>
    public NAutoDeckTroop[] m_AutoDeckTroopList = null;
    public NAutoDeckTroop[] m_AutoDeckInvadeTroopList = null;
    /// <summary>
    /// Switched on for the whole run of AutoDeckCo and off otherwise, so it marks that the
    /// auto-deck calculation is in progress.
    /// </summary>
    public GameObject m_CalcObj = null;
    /// <summary>
    /// Holds one role per sprite slot of the active panel, indexed by slot minus one. AutoDeckCo
    /// reads it to decide which role each slot is filled for.
    /// </summary>
    protected List<NAutoRolType> m_AutoRolTypeList = null;
    /// <summary>
    /// The troop whose deck AutoDeckCo fills; it defaults to the first troop.
    /// </summary>
    protected NTroopsNo m_SelectedTroopsNo = NTroopsNo.TroopsNo_1;
    public NTroopsNo SelectedTroopsNo
    {
        get { return m_SelectedTroopsNo; }
        set { m_SelectedTroopsNo = value; }
    }

    /// <summary>
    /// Shows the base panels when isBase is true and the invade panels otherwise. The two sets are
    /// always toggled oppositely, and null entries are skipped.
    /// </summary>
    void ShowBaseTroop(bool isBase)
    {
        if (m_AutoDeckTroopList != null)
        {
            for (int iTroop = 0; iTroop < m_AutoDeckTroopList.Length; ++iTroop)
            {
                if (m_AutoDeckTroopList[iTroop] != null)
                    m_AutoDeckTroopList[iTroop].gameObject.SetActive(isBase);
            }
        }

        if (m_AutoDeckInvadeTroopList != null)
        {
            for (int iTroop = 0; iTroop < m_AutoDeckInvadeTroopList.Length; ++iTroop)
            {
                if (m_AutoDeckInvadeTroopList[iTroop] != null)
                    m_AutoDeckInvadeTroopList[iTroop].gameObject.SetActive(!isBase);
            }
        }
    }

    /// <summary>
    /// Rebuilds the role list from scratch each time, which discards any per-slot overrides made
    /// through SetAutoRolTypeList.
    /// </summary>
    void UpdateAutoDeckDlg()
    {
        m_AutoRolTypeList.Clear();

        bool invade = false;
        if (NSession.sm_Session != null &&
            NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Invade)
            invade = true;

        NAutoDeckTroop[] compList = null;
        compList = m_AutoDeckTroopList;
        if (invade != false)
            compList = m_AutoDeckInvadeTroopList;

        ShowBaseTroop(!invade);

        NFormationType formationType = NCardTroopInven.sm_Instance.GetCampFormation();
        // The formation value minus one selects the panel, so a formation whose value is 3 picks
        // panel index 2. If the index falls outside the array, no panel is updated and the role
        // list stays empty. With an empty list, AutoDeckCo assigns nothing.
        int slotIndex = (int)(formationType - 1);
        if (slotIndex >= 0 && compList != null && slotIndex < compList.Length)
        {
            for (int iType = 0; iType < compList.Length; ++iType)
            {
                NAutoDeckTroop autoDeckTroop = compList[iType];
                if (autoDeckTroop == null) continue;

                // Only the panel matching the formation is activated, so only its slots add
                // entries to the role list. The list length then equals that panel's m_SpRol
                // length.
                autoDeckTroop.gameObject.SetActive(iType == slotIndex);
                if (autoDeckTroop.gameObject.active == true &&
                    autoDeckTroop.m_SpRol != null)
                {
                    for (int iSlot = 0; iSlot < autoDeckTroop.m_SpRol.Length; ++iSlot)
                    {
                        NAutoRolType autoRolType = NAutoRolType.rol_ad;

                        if(invade)
                        {
                            // The table methods take 1-based slot numbers, so the loop index is
                            // shifted by one.
                            autoRolType = GetAutoRolTypeForInvade(iSlot + 1);
                        }
                        else
                        {
                            autoRolType = GetAutoRolType(iSlot + 1);
                        }
                        m_AutoRolTypeList.Add(autoRolType);

                        // The sprite is looked up by the enum member's name, for example
                        // "rol_tanker". The atlas must contain sprites named exactly after the
                        // NAutoRolType members.
                        if (autoDeckTroop.m_SpRol[iSlot] != null)
                            autoDeckTroop.m_SpRol[iSlot].spriteName = autoRolType.ToString();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Gives the invade-mode role for a 1-based slot. It re-reads the camp formation on every call.
    /// A formation not listed in the table keeps the default rol_ad, and slots past the listed
    /// numbers fall into each final else branch. For example, balance with FormationType_32 gives
    /// tanker for slot 1, ad for slot 2, and ap for slot 3 and above.
    /// </summary>
    private NAutoRolType GetAutoRolTypeForInvade(int slot)
    {
        NFormationType formationType = NCardTroopInven.sm_Instance.GetCampFormation();
        NAutoRolType autoRolType = NAutoRolType.rol_ad;
        switch (m_SelectAutoDeckType)
        {
            case NAutoDeckType.AutoDeck_Balans:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 2) autoRolType = NAutoRolType.rol_ad;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 2) autoRolType = NAutoRolType.rol_melee;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_41:
                        if (slot == 1) autoRolType = NAutoRolType.rol_ad;
                        else if (slot == 2) autoRolType = NAutoRolType.rol_ad;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_14:
                        if (slot == 1) autoRolType = NAutoRolType.rol_melee;
                        else if (slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_tanker;
                        break;
                }
                break;
            case NAutoDeckType.AutoDeck_Ad:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_41:
                        autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_14:
                        autoRolType = NAutoRolType.rol_ad;
                        break;
                }
                break;
            case NAutoDeckType.AutoDeck_Ap:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_41:
                        autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_14:
                        autoRolType = NAutoRolType.rol_ap;
                        break;
                }
                break;
            case NAutoDeckType.AutoDeck_Tanker:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_melee;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 2 || slot == 3) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 4) autoRolType = NAutoRolType.rol_melee;
                        else autoRolType = NAutoRolType.rol_support;
                        break;
                    case NFormationType.FormationType_41:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_melee;
                        break;
                    case NFormationType.FormationType_14:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_melee;
                        break;
                }
                break;
        }

        return autoRolType;
    }
    /// <summary>
    /// Gives the normal-stage role for a 1-based slot, with the same defaults as the invade table.
    /// For example, tanker style with FormationType_41 maps slot 1 to tanker, slots 2 to 4 to
    /// melee, and any slot from 5 up to support.
    /// </summary>
    private NAutoRolType GetAutoRolType(int slot)
    {
        NFormationType formationType = NCardTroopInven.sm_Instance.GetCampFormation();

        NAutoRolType autoRolType = NAutoRolType.rol_ad;
        switch (m_SelectAutoDeckType)
        {
            case NAutoDeckType.AutoDeck_Balans:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 4) autoRolType = NAutoRolType.rol_support;
                        else if (slot == 3) autoRolType = NAutoRolType.rol_ad;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 3) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 2) autoRolType = NAutoRolType.rol_melee;
                        else if (slot == 4) autoRolType = NAutoRolType.rol_ad;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_41:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 2 || slot == 3) autoRolType = NAutoRolType.rol_ad;
                        else if (slot == 4) autoRolType = NAutoRolType.rol_support;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_14:
                        if (slot == 1 || slot == 4) autoRolType = NAutoRolType.rol_melee;
                        else if (slot == 2 || slot == 3) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                }
                break;
            case NAutoDeckType.AutoDeck_Ad:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 2 || slot == 3) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_41:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                    case NFormationType.FormationType_14:
                        if (slot == 1 || slot == 2 || slot == 3 || slot == 4) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ad;
                        break;
                }
                break;
            case NAutoDeckType.AutoDeck_Ap:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 2 || slot == 3) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_41:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                    case NFormationType.FormationType_14:
                        if (slot == 1 || slot == 2 || slot == 3 || slot == 4) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_ap;
                        break;
                }
                break;
            case NAutoDeckType.AutoDeck_Tanker:
                switch (formationType)
                {
                    case NFormationType.FormationType_32:
                        if (slot == 1 || slot == 2) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 3 || slot == 4) autoRolType = NAutoRolType.rol_melee;
                        else autoRolType = NAutoRolType.rol_support;
                        break;
                    case NFormationType.FormationType_23:
                        if (slot == 1 || slot == 2 || slot == 3) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 4) autoRolType = NAutoRolType.rol_melee;
                        else autoRolType = NAutoRolType.rol_support;
                        break;
                    case NFormationType.FormationType_41:
                        if (slot == 1) autoRolType = NAutoRolType.rol_tanker;
                        else if (slot == 2 || slot == 3 || slot == 4 ) autoRolType = NAutoRolType.rol_melee;
                        else autoRolType = NAutoRolType.rol_support;
                        break;
                    case NFormationType.FormationType_14:
                        if (slot == 1 || slot == 2 || slot == 3 || slot == 4) autoRolType = NAutoRolType.rol_tanker;
                        else autoRolType = NAutoRolType.rol_support;
                        break;
                }
                break;
        }

        return autoRolType;
    }
    /// <summary>
    /// The ToString names of these members double as sprite names in UpdateAutoDeckDlg and
    /// SetAutoRolTypeList, so renaming a member breaks its icon.
    /// </summary>
    public enum NAutoRolType
    {
        rol_ad = 0,
        rol_ap,
        rol_support,
        rol_tanker,
        rol_melee
    }

    /// <summary>
    /// Unity also fires this when a toggle turns off. Returning on a false value keeps only the
    /// newly selected toggle's event, so the style is not overwritten by the one being deselected.
    /// </summary>
    public void OnToggle_AutoDeckType(UIToggle tg)
    {
        if (tg == null || tg.value == false)
            return;

        NParamComp paramComp = tg.GetComponent<NParamComp>();
        if (paramComp == null) return;

        m_SelectAutoDeckType = (NAutoDeckType)paramComp.m_ParamA;

        UpdateAutoDeckDlg();
    }

    /// <summary>
    /// Opens the role dialog and passes it the clicked slot number unchanged.
    /// </summary>
    public void OnClick_OpenRolDlg(int slot)
    {
        if( NManagerBase.sm_BaseInstance != null )
        {
            GameObject obj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/hero/NPanelAutoRolDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
            if (obj != null)
            {
                NPanelAutoRolDlg panelAutoRolDlg = obj.GetComponent<NPanelAutoRolDlg>();
                if (panelAutoRolDlg != null)
                    panelAutoRolDlg.SelectSlot = slot;
            }
        }
    }

    /// <summary>
    /// Fills only the slots that have no card in the current deck.
    /// </summary>
    public void OnClick_AutoDeck()
    {
        StartCoroutine(AutoDeckCo());
    }

    /// <summary>
    /// Treats every slot as open, so current deck members compete with the rest of the pool.
    /// </summary>
    public void OnClick_AutoDeckAll()
    {
        StartCoroutine(AutoDeckCo(true));
    }
    
    /// <summary>
    /// Yields after slow steps so the busy indicator renders and the per-slot card sorting is
    /// spread over frames. The loop length is the smaller of the troop maximum and the role-list
    /// count. If the role list is shorter than the troop maximum, slots are skipped. For example,
    /// with a troop maximum of 5, four roles and a non-tanker style, the slots visited are 5, 4, 3
    /// and 2. Slot 5 finds no role at index 4 and falls back to tanker.
    /// </summary>
    IEnumerator AutoDeckCo(bool allDeck = false)
    {
        if (m_CalcObj != null)
            m_CalcObj.SetActive(true);

        yield return null;

        TroopType troopType = NSession.sm_Session.GetStageTroopType();
        NTroopsNo troopsNo = m_SelectedTroopsNo;
        bool invade = false;

        if (NSession.sm_Session != null &&
            NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Invade)
            invade = true;

        // deckList starts as the cards now in this troop and becomes the working set of picks.
        // allDeckList is the candidate pool, and FindBestCardInst re-sorts it in place on each
        // call.
        List<NCardInstance> deckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troopType, troopsNo);
        yield return null;

        List<NCardInstance> allDeckList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
        yield return null;

        if (deckList != null)
        {
            List<NetTroopCardChange> troopCardChangeList = new List<NetTroopCardChange>();

            // Emptying the working set stops FindBestCardInst from excluding current members, so
            // they can be chosen again for any slot.
            if (allDeck)
                deckList.Clear();

            int troopMax = (int)NConstantsCS.Troops.Troop_Member_Max;
            if (invade != false)
                troopMax = (int)NConstantsCS.Troops.Invade_Troop_Member_Max;
            for (int i = 0; i < troopMax; ++i)
            {
                if (i >= m_AutoRolTypeList.Count) break;

                byte slot = 0;
                // Example with a troop maximum of 5: in tanker style, i from 0 to 4 gives slots 1
                // to 5; otherwise it gives 5, 4, 3, 2 and 1.
                if (m_SelectAutoDeckType == NAutoDeckType.AutoDeck_Tanker)
                    slot = (byte)(i + 1);
                else
                    slot = (byte)(troopMax - i);

                // 네비게이터 자동파티 버그.
                if (allDeck)
                {
                    // isNewChange becomes true as soon as any card picked so far has a pending
                    // move. Once a move is pending, the server positions read through
                    // GetDeckSlotPos no longer describe the layout being built.
                    bool isNewChange = false;
                    if(deckList.Count > 0 && troopCardChangeList.Count > 0)
                    {
                        for(int ii=0; ii < deckList.Count; ++ii)
                        {
                            var cInst = deckList[ii];
                            var changed = troopCardChangeList.Find(s => s.src_card_seq == cInst.Card_Seq);
                            if(changed != null)
                            {
                                isNewChange = true;
                                break;
                            }
                        }
                    }
                    
                    // While no move is pending, a slot is skipped if a card already picked in this
                    // run sits there on the server. After the first pending move, no slot is
                    // skipped.
                    if(isNewChange == false)
                    {
                        // 변경이 아직 서버에 전달되지 않은 사항을 제외하고, 현재 슬릇에 적용이 필요 없는 배치라면 스킵 한다.
                        if (deckList.Find(s => s.GetDeckSlotPos(troopType, troopsNo) == slot) != null)
                            continue;
                    }
                }
                else
                {
                    // 해골부대 중복 문제 해결.
                    // 이제 이앞에 줄중 deckList는 서버와 동기화가 되지 않으므로, 서버와 정합성이 맞추려면 위의 코드에서 troopCardChangeList도 체크해서 한다.
                    if (deckList.Find(s => s.GetDeckSlotPos(troopType, troopsNo) == slot) != null)
                        continue;
                }
                

                // Rol_tanker is used when the slot number exceeds the role list, as in the slot 5
                // example above.
                NAutoRolType autoRolType = NAutoRolType.rol_tanker;
                if (slot - 1 < m_AutoRolTypeList.Count)
                    autoRolType = m_AutoRolTypeList[slot - 1];

                NCardInstance cardInst = FindBestCardInst(autoRolType, allDeckList, deckList, troopType, troopsNo, slot);
                if (cardInst != null)
                {
                    // The pick is added even when no move is needed, so it is excluded from later
                    // slots and counted in the final comparison against the change list.
                    deckList.Add(cardInst);

                    // 이미 배치한 카드인 경우 스킵
                    if (cardInst.GetDeckSlotPos(troopType, troopsNo) == slot)
                        continue;

                    // Only cards whose server position differs from the target slot produce a move
                    // entry.
                    NetTroopCardChange change = new NetTroopCardChange();
                    change.src_card_seq = cardInst.Card_Seq;
                    change.dest_troop_pos = slot;
                    troopCardChangeList.Add(change);
                }

                yield return null;
            }

            if (troopCardChangeList.Count > 0)
            {
                // The request must describe every card in the working set. Cards without a move
                // are added with their current server slot as destination. For example, five cards
                // with two moves gain three entries that keep those three cards where they are.
                if (troopCardChangeList.Count != deckList.Count)
                {
                    // 알아서 배치 및 제외
                    for (int i = 0; i < deckList.Count; ++i)
                    {
                        NCardInstance cardInst = deckList[i];
                        if (cardInst == null) continue;

                        if (troopCardChangeList.Find(s => s.src_card_seq == cardInst.Card_Seq) == null)
                        {
                            NetTroopCardChange change = new NetTroopCardChange();
                            change.src_card_seq = cardInst.Card_Seq;
                            change.dest_troop_pos = cardInst.GetDeckSlotPos(troopType, troopsNo);
                            troopCardChangeList.Add(change);
                        }
                    }
                }

                if (troopCardChangeList.Count > 0)
                    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TroopsCardChangeAll(troopType, troopsNo, troopCardChangeList));

                yield return null;
            }
        }

        // This runs whether or not anything was sent, including when deckList was null, so the
        // indicator is always hidden and the dialog always closes.
        if (m_CalcObj != null)
            m_CalcObj.SetActive(false);

        yield return null;

        OnClick_Close();

        yield return null;
    }

    /// <summary>
    /// Returns the highest-scoring eligible card for the role, or null when none qualifies, in
    /// which case AutoDeckCo leaves the slot unfilled. The two temporary players only give the
    /// comparer ability values to read, and they are destroyed on every exit path.
    /// </summary>
    NCardInstance FindBestCardInst(NAutoRolType autoRolType, List<NCardInstance> allDeckList, List<NCardInstance> deckList, TroopType troopType, NTroopsNo troopsNo, byte slot)
    {
        GameObject objPlayerA = NCardData.CreatePlayer();
        GameObject objPlayerB = NCardData.CreatePlayer();
        if (objPlayerA == null || objPlayerB == null)
        {
            if (objPlayerA != null) Destroy(objPlayerA);
            if (objPlayerB != null) Destroy(objPlayerB);
            return null;
        }

        NPlayer dummyPlayerA = objPlayerA.GetComponent<NPlayer>();
        NPlayer dummyPlayerB = objPlayerB.GetComponent<NPlayer>();
        if (dummyPlayerA == null || dummyPlayerB == null)
        {
            Destroy(objPlayerA);
            Destroy(objPlayerB);
            return null;
        }

        // Sort
        allDeckList.Sort(
            delegate(NCardInstance c1, NCardInstance c2)
            {
                int power1 = 0;
                int power2 = 0;

                // A card gets 2000 when its targeting type suits the role and 800 when its job
                // suits it, added to its base battle ability. For example, a melee Warrior scored
                // as a tanker gets 2800 in bonuses plus armor, resist and a tenth of its life, so
                // 5000 life adds 500.
                int bonus_type1 = 2000;
                int bonus_job1 = 800;

                dummyPlayerA.CardInst = new NCardInstance(c1);
                dummyPlayerA.m_SkillInven.BuildSkill(dummyPlayerA.CardInst);
                dummyPlayerA.m_Ability.BuildAbility(dummyPlayerA.CardInst);
                dummyPlayerA.SetTeamFlag(NTeamFlag.User);

                dummyPlayerB.CardInst = new NCardInstance(c2);
                dummyPlayerB.m_SkillInven.BuildSkill(dummyPlayerB.CardInst);
                dummyPlayerB.m_Ability.BuildAbility(dummyPlayerB.CardInst);
                dummyPlayerB.SetTeamFlag(NTeamFlag.User);

                NJobType jobId1 = c1.GetJobType();
                NJobType jobId2 = c2.GetJobType();

                // 기본 전투력
                power1 += NCardManager.GetCardBattleAbility(c1, dummyPlayerA, null, NTeamFlag.User, false);
                power2 += NCardManager.GetCardBattleAbility(c2, dummyPlayerB, null, NTeamFlag.User, false);

                NTargetingType targetingType1 = c1.CardData.GetBaseTargetingType();
                NTargetingType targetingType2 = c2.CardData.GetBaseTargetingType();

                switch (autoRolType)
                {
                    case NAutoRolType.rol_ad:
                        if (targetingType1 == NTargetingType.Projectile) power1 += bonus_type1;
                        if (jobId1 == NJobType.Hunter) power1 += bonus_job1;
                        power1 += dummyPlayerA.m_Ability.GetTotalAdMax(null);

                        if (targetingType2 == NTargetingType.Projectile) power2 += bonus_type1;
                        if (jobId2 == NJobType.Hunter) power2 += bonus_job1;
                        power2 += dummyPlayerB.m_Ability.GetTotalAdMax(null);
                        break;

                    case NAutoRolType.rol_ap:
                        if (targetingType1 == NTargetingType.Projectile) power1 += bonus_type1;
                        if (jobId1 == NJobType.Mage) power1 += bonus_job1;
                        power1 += dummyPlayerA.m_Ability.GetTotalApMax(null);

                        if (targetingType2 == NTargetingType.Projectile) power2 += bonus_type1;
                        if (jobId2 == NJobType.Mage) power2 += bonus_job1;
                        power2 += dummyPlayerB.m_Ability.GetTotalApMax(null);
                        break;

                    case NAutoRolType.rol_support:
                        if (targetingType1 == NTargetingType.Projectile) power1 += bonus_type1;
                        if (jobId1 == NJobType.Mage) power1 += bonus_job1;
                        if (jobId1 == NJobType.Mage || jobId1 == NJobType.Hunter)
                            power1 += NCardManager.GetCardSupportAbility(c1);
                        power1 += dummyPlayerA.m_Ability.GetTotalApMax(null);

                        if (targetingType2 == NTargetingType.Projectile) power2 += bonus_type1;
                        if (jobId2 == NJobType.Mage) power2 += bonus_job1;
                        if (jobId2 == NJobType.Mage || jobId2 == NJobType.Hunter)
                            power2 += NCardManager.GetCardSupportAbility(c2);
                        power2 += dummyPlayerB.m_Ability.GetTotalApMax(null); 
                        break;

                    // Life is divided by 10 so it does not outweigh armor and resist in the tank
                    // score.
                    case NAutoRolType.rol_tanker:
                        if (targetingType1 == NTargetingType.Melee || targetingType1 == NTargetingType.MeleeSpot) power1 += bonus_type1;
                        if (jobId1 == NJobType.Warrior) power1 += bonus_job1;
                        power1 += dummyPlayerA.m_Ability.GetArmorMax();
                        power1 += dummyPlayerA.m_Ability.GetTotalResistMax(null);
                        power1 += dummyPlayerA.m_Ability.GetTotalLifeMax(null) / 10;

                        if (targetingType2 == NTargetingType.Melee || targetingType2 == NTargetingType.MeleeSpot) power2 += bonus_type1;
                        if (jobId2 == NJobType.Warrior) power2 += bonus_job1;
                        power2 += dummyPlayerB.m_Ability.GetArmorMax();
                        power2 += dummyPlayerB.m_Ability.GetTotalResistMax(null);
                        power2 += dummyPlayerB.m_Ability.GetTotalLifeMax(null) / 10;
                        break;

                    case NAutoRolType.rol_melee:
                        if (targetingType1 == NTargetingType.Melee || targetingType1 == NTargetingType.MeleeSpot) power1 += bonus_type1;
                        if (jobId1 == NJobType.Warrior) power1 += bonus_job1;
                        power1 += dummyPlayerA.m_Ability.GetTotalAdMax(null);
                        power1 += dummyPlayerA.m_Ability.GetTotalApMax(null);

                        if (targetingType2 == NTargetingType.Melee || targetingType2 == NTargetingType.MeleeSpot) power2 += bonus_type1;
                        if (jobId2 == NJobType.Warrior) power2 += bonus_job1;
                        power2 += dummyPlayerB.m_Ability.GetTotalAdMax(null);
                        power2 += dummyPlayerB.m_Ability.GetTotalApMax(null);
                        break;
                }

                if (power1 < power2) return 1;
                else if (power1 == power2) return 0;

                return -1;
            }
        );

        // Search
        NCardInstance bestCardInst = null;
        // The list is sorted best first, so the first card that passes every filter is the best
        // one, and the loop stops there.
        for (int i = 0; i < allDeckList.Count; ++i)
        {
            NCardInstance cardInst = allDeckList[i];
            if (cardInst == null) continue;

            // This step skips Core-job cards, cards sent to troops or training, and cards whose
            // period has ended.
            if (cardInst.GetJobType() == NJobType.Core) continue;
            // 정지된 캐릭터라면 배제시킨다.
            if (cardInst.IsSendTroop) continue;
            if (cardInst.IsSendTraining) continue;
            if (cardInst.GetPeriodEndCheck() == true) continue;

            // Road-trial stages reject cards whose road_trial_hp_rate is zero after the cast to
            // byte.
            if(troopType == TroopType.Troop_RoadTrial && (byte)cardInst.BaseInfo.road_trial_hp_rate == 0)
                continue;

            // Rejects a card already in the working set, and then any card of the same hero group,
            // so one hero cannot fill two slots.
            if (deckList.Find(s => s.Card_Seq == cardInst.Card_Seq) != null)
                continue;

            // 동일 영웅 중복 체크
            if (deckList.Find(s => s.CardData.m_CardGroup == cardInst.CardData.m_CardGroup) != null)
                continue;

            // 모험모드일 경우 다른 팀과 중복 체크
            if (NSession.sm_Session != null &&
                NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Invade)
            {
                bool cntn = false;
                // In invade stages, a hero group already used in any other base troop is also
                // rejected. Troop numbers are taken as 1-based here, and the troop being filled is
                // ignored.
                for (int iTeam = 0; iTeam < NConstantsCS.Troops.Base_Troop_Max; ++iTeam)
                {
                    NTroopsNo t_troopsNo = (NTroopsNo)(iTeam + 1);
                    if (t_troopsNo == troopsNo)
                        continue;

                    var cardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(troopType, t_troopsNo);
                    if (cardList != null)
                    {
                        var isExist = cardList.Find(s => s.CardData.m_CardGroup == cardInst.CardData.m_CardGroup);
                        if (isExist != null) // 다른 팀에서도 사용 중인 영웅 중복 체크
                        {
                            cntn = true;
                            break;
                        }
                    }
                }

                if (cntn == true)
                    continue;
            }

            bestCardInst = cardInst;
            break;
        }

        Destroy(objPlayerA);
        Destroy(objPlayerB);
        return bestCardInst;
    }

    /// <summary>
    /// Overrides the role of one 1-based slot; numbers outside the role list are ignored. It then
    /// redraws the role sprites on whichever panel is active for the current stage. The override
    /// lasts until UpdateAutoDeckDlg rebuilds the list, for example when a style toggle changes.
    /// </summary>
    public void SetAutoRolTypeList(int slot, NAutoRolType autoRolType)
    {
        int slotIndex = slot - 1;
        if (m_AutoRolTypeList != null && slotIndex >= 0 && slotIndex < m_AutoRolTypeList.Count)
        {
            m_AutoRolTypeList[slotIndex] = autoRolType;
            for (int iType = 0; iType < m_AutoDeckTroopList.Length; ++iType)
            {
                NAutoDeckTroop autoDeckTroop = null;
                if (NSession.sm_Session != null &&
                    NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Invade)
                    autoDeckTroop = m_AutoDeckInvadeTroopList[iType];
                else
                    autoDeckTroop = m_AutoDeckTroopList[iType];
                
                if (autoDeckTroop == null) continue;

                if (autoDeckTroop.gameObject.active == true)
                {
                    for (int iSlot = 0; iSlot < autoDeckTroop.m_SpRol.Length; ++iSlot)
                    {
                        // Sprites beyond the role list keep their old images, because only indexes
                        // inside the list are redrawn.
                        if (autoDeckTroop.m_SpRol[iSlot] != null &&
                            iSlot < m_AutoRolTypeList.Count)
                            autoDeckTroop.m_SpRol[iSlot].spriteName = m_AutoRolTypeList[iSlot].ToString();
                    }
                }
            }
        }
    }
}
