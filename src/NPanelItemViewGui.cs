/*
 * Shows the equipment of the selected troop's deck, with one NItemInvenGui per deck slot, and
 * drives the equip flow. Troop toggles pick a troop: the panel sets it on NCardTroopInven,
 * requests its info and, when no request goes out, redraws each slot from the deck's card list.
 * TryItemEquip adds an NPanelEquipSelectGui to every slot whose card may wear the item; these are
 * destroyed on cancel, redraw or the next try. The troop selected at start is restored when the
 * panel is destroyed while moving from the item stage to the lobby.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPanelItemViewGui : MonoBehaviour
{

    /// <summary>
    /// Indexed by deck slot position minus one.
    /// </summary>
    public NItemInvenGui[] m_ItemInvens;
    public NAddScrollViewItem m_ScrollView;

    /// <summary>
    /// Troop selected when the panel started; written back in OnDestroy.
    /// </summary>
    private NTroopsNo m_RestoreTroopNo = NTroopsNo.None;
    public static NPanelItemViewGui sm_Instance = null;

    public enum ItemViewAction
    {
        ItemViewAction_None = 0,
        ItemViewAction_Equip
    }
    public ItemViewAction m_TryItemViewAction = ItemViewAction.ItemViewAction_None;

    /// <summary>
    /// Equip-choice panels currently shown. They are owned here and destroyed by
    /// ClearPanelEquipSelectGuiList.
    /// </summary>
    List<NPanelEquipSelectGui> m_PanelEquipSelectGuiList;
    public List<NPanelEquipSelectGui> PanelEquipSelectGuiList
    {
        get { return m_PanelEquipSelectGuiList; }
    }

    public UIToggle[] m_Toggles;

    private void Awake()
    {
        sm_Instance = this;
        m_PanelEquipSelectGuiList = new List<NPanelEquipSelectGui>();
    }

    protected virtual void Start()
    {
        m_RestoreTroopNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;

        // The toggle index is the troop number minus one, clamped so it never drops below 0.
        // Example: troop 2 turns on m_Toggles[1].
        int idx = (int)NCardTroopInven.sm_Instance.SelectedTroopsNo - 1;
        idx = UnityEngine.Mathf.Clamp(idx, 0, (int)NCardTroopInven.sm_Instance.SelectedTroopsNo);

        if (m_Toggles != null && idx < m_Toggles.Length && m_Toggles[idx] != null)
        {
            if(!m_Toggles[idx].value)
                m_Toggles[idx].value = true;
        }

        if(m_ScrollView != null)
            m_ScrollView.ResetPosition();
    }

    protected virtual void OnDestroy()
    {
        if (NSession.sm_Session != null)
        {
            // The troop is restored only when leaving the item stage for the lobby; other
            // transitions keep the troop chosen here.
            if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Item
               && NSession.sm_Session.ToSceneStage == NSceneStage.SceneStage_Lobby)
            {
                NCardTroopInven.sm_Instance.SelectedTroopsNo = m_RestoreTroopNo;
            }
        }

        sm_Instance = null;
    }

    public void ClearPanelEquipSelectGuiList()
    {
        for (int i = 0; i < m_PanelEquipSelectGuiList.Count; i++)
        {
            Destroy(m_PanelEquipSelectGuiList[i].gameObject);
        }

        m_PanelEquipSelectGuiList.Clear();
    }

    /// <summary>
    /// Troop toggle handler. It acts only when the toggle for TroopNo is on, so a toggle being
    /// switched off does nothing. TroopNo is 1-based, as in Start.
    /// </summary>
    public void OnChange_Troop(int TroopNo)
    {
        int idx = TroopNo - 1;
        idx = UnityEngine.Mathf.Clamp(idx, 0, TroopNo);

        if (m_Toggles != null && idx < m_Toggles.Length && m_Toggles[idx] != null)
        {
            if (m_Toggles[idx].value)
            {
                NTroopsNo aNoTroop = (NTroopsNo)TroopNo;
                // None falls back to the first troop, and numbers past the third are rejected.
                if (aNoTroop == NTroopsNo.None)
                    aNoTroop = NTroopsNo.TroopsNo_1;

                if (aNoTroop > NTroopsNo.TroopsNo_3)
                {
                    UnityEngine.Debug.Log("OnChange_Troop::troopIdxs(" + TroopNo.ToString() + ") over limit.");
                    return;
                }

                bool bReqTroopInfo = false;
                if (NCardTroopInven.sm_Instance != null)
                {
                    NCardTroopInven.sm_Instance.SelectedTroopsNo = aNoTroop;
                    bReqTroopInfo = NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
                }

                // When no request went out, the panel is redrawn now from the current troop data.
                if(!bReqTroopInfo)
                {
                    UpdateGuiByTroopsInfo();
                }
            }
        }
    }

    public void UpdateGuiByTroopsInfo()
    {
        if(NCardTroopInven.sm_Instance != null)
        {
            NCardTroopInven.sm_Instance.Request_TroopsDetailInfo(TroopType.Troop_Base);
            UpdatePanelItemView((int)NCardTroopInven.sm_Instance.SelectedTroopsNo);
        }
    }

    // 전체 갱신
    public void UpdatePanelItemView(int troopIdx)
    {
        // 장착시킬 아이템 선택 상태일수도 있으니 해당 정보는 다 지워줌
        ClearPanelEquipSelectGuiList();

        // Every slot is emptied first, so slots without a card in the new deck show nothing.
        for (int i = 0; i < m_ItemInvens.Length; ++i)
        {
            NItemInvenGui r = m_ItemInvens[i];
            if (r != null)
            {
                r.CardInst = null;
                r.ReflashItemInven();

                if(r.mCardInfo != null)
                {
                    r.mCardInfo.Card_Inst = null;
                    r.mCardInfo.UpdateByCardInst();
                }
            }
        }

        List<NCardInstance> cardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Base, (NTroopsNo)troopIdx);
        // An empty or missing deck leaves every slot cleared.
        if (cardList == null || cardList.Count == 0)
            return;

        for (int t = 0; t < cardList.Count; ++t)
        {
            NCardInstance cardInstTmp = cardList[t];
            if (cardInstTmp != null)
            {
                // Deck slot positions are 1-based, and a position of 0 or less is ignored.
                // Example: slot position 3 fills m_ItemInvens[2]; positions beyond the array are
                // ignored.
                int nSlotPos = cardInstTmp.GetDeckSlotPos(TroopType.Troop_Base, (NTroopsNo)troopIdx);
                if (nSlotPos > 0)
                {
                    int nSlotIndex = nSlotPos - 1;
                    if (nSlotIndex < m_ItemInvens.Length)
                    {
                        NItemInvenGui r = m_ItemInvens[nSlotIndex];
                        if (r != null)
                        {
                            r.CardInst = cardInstTmp;
                            r.ReflashItemInven();
                            if (r.mCardInfo != null)
                            {
                                r.mCardInfo.Card_Inst = cardInstTmp;
                            }
                        }
                    }
                }
            }
        }
    }

    public IEnumerator ReflashPanelItemViewCo()
    {
        for (int i = 0; i < m_ItemInvens.Length; ++i)
        {
            NItemInvenGui r = m_ItemInvens[i];
            if (r != null)
            {
                r.ReflashItemInven();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Offers the item to each slot whose card accepts it. If none does, a notice opens instead.
    /// </summary>
    public void TryItemEquip(NItemInstance itemInst)
    {
        ClearPanelEquipSelectGuiList();

        bool bEquip = false;
        for (int i = 0; i < m_ItemInvens.Length; ++i)
        {
            NItemInvenGui r = m_ItemInvens[i];
            if (r != null && r.CardInst != null)
            {
                if (!r.CardInst.EquipItemPermission(itemInst))
                    continue;

                NPanelEquipSelectGui psi = r.AddPanelEquipSelectGui(itemInst);
                if (psi != null)
                {
                    psi.InitInfo(r.CardInst, itemInst, 0);
                    m_PanelEquipSelectGuiList.Add(psi);
                }
                // The item counts as equippable even when no select panel could be created.
                bEquip = true;
            }
        }

        // 아이템 장착 가능 캐릭터가 없다면(해금 된 애들 중에서 장착 가능한 애들이 없다면)
        if (!bEquip)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Item_EquipErr"), null, string.Empty);
        }
    }

    public void CancleItemEquip()
    {
        ClearPanelEquipSelectGuiList();
    }

    /// <summary>
    /// Highlights only slots that hold a card, while CloseHeroSelected clears every slot.
    /// </summary>
    public void OpenHeroSelected()
    {
        int count = m_ItemInvens.Length;
        for (int i = 0; i < count; ++i)
        {
            if (m_ItemInvens[i].CardInst != null)
                m_ItemInvens[i].HeroSelected(true);
        }
    }

    public void CloseHeroSelected()
    {
        int count = m_ItemInvens.Length;
        for (int i = 0; i < count; ++i)
        {
            m_ItemInvens[i].HeroSelected(false);
        }
    }
}
