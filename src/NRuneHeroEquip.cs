/*
 * Shows a hero's equipped runes next to a troop's deck. On enable, it restores the selected card
 * from the session's SelectCardGuid and the troop number from NCardTroopInven. UpdateGui then
 * fills that troop's deck slots and the selected card's three rune slots. UpdateRuneEquipCardInfo
 * changes the selection and writes its guid back to the session, so the next enable picks the same
 * card; OnChange_TroopNo switches the troop shown.
 */
using UnityEngine;

public class NRuneHeroEquip : MonoBehaviour 
{
    public NUpdateCardInstInfo m_SelectCardInfo;
    public NTroopsNo m_TroopsNo;
    public NUpdateCardInstInfo[] m_DeckList;
    public NUpdateItemInfo[] m_EquipRuneItemInfo;
    public UIToggle[] m_PartySelectBtnGroup;

    public NUpdateAbilityInfo m_AbilityInfo;

	void OnEnable() 
	{
        if( m_SelectCardInfo != null )
        {
            // An empty guid means no card is selected, so the slot is reset instead of being
            // looked up.
            if (string.IsNullOrEmpty(NSession.sm_Session.SelectCardGuid))
            {
                m_SelectCardInfo.InitCardInfo();
            }
            else
            {
                m_SelectCardInfo.Card_Inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
            }
        }

        m_TroopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;

        if (m_PartySelectBtnGroup != null)
        {
            // OnChange_TroopNo keeps the troop number only when its toggle is on, and it refreshes
            // the GUI either way; without a toggle group, the UpdateGui below is the only refresh.
            OnChange_TroopNo((int)m_TroopsNo);
        }

        UpdateGui();
    }

    public void UpdateGui()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        UpdateTroopInfo();
        UpdateRuneItemInfo();
    }

    public void UpdateTroopInfo()
    {
        for (int deckIndex = 0; deckIndex < m_DeckList.Length; ++deckIndex)
        {
	        NUpdateCardInstInfo cardInstInfo = m_DeckList[deckIndex];
            if (cardInstInfo == null)
            {
                continue;
            }

            // Deck positions are 1-based, so array index 0 reads position 1; the lookup is always
            // on Troop_Base.
            NCardInstance card = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(TroopType.Troop_Base, m_TroopsNo, (byte)(deckIndex + 1));
            if (card != null)
            {
                cardInstInfo.Card_Inst = card;
            }
            else
            {
                cardInstInfo.InitCardInfo();
            }
        }
    }

    public void UpdateRuneItemInfo()
    {
        // Every rune slot is cleared first, so a slot stays empty when no card is selected or the
        // card wears no rune of that type.
        for (int i = 0; i < m_EquipRuneItemInfo.Length; ++i)
        {
            m_EquipRuneItemInfo[i].ClearItemInfo();
	        m_EquipRuneItemInfo[i].InitItemInfo();
        }

        if (m_SelectCardInfo != null)
        {
            NCardInstance cardInst = m_SelectCardInfo.Card_Inst;
            if (cardInst != null)
            {
                if( m_EquipRuneItemInfo.Length > 0 )
                {
                    // Slot order is fixed: 0 holds the RuneAd rune, 1 the RuneAp rune and 2 the
                    // RuneArmor rune; any further slots stay empty.
                    m_EquipRuneItemInfo[0].Item_Inst = cardInst.GetEquipItem(NItemType.RuneAd);
                }
                if (m_EquipRuneItemInfo.Length > 1)
                {
                    m_EquipRuneItemInfo[1].Item_Inst = cardInst.GetEquipItem(NItemType.RuneAp);
                }
                if (m_EquipRuneItemInfo.Length > 2)
                {
                    m_EquipRuneItemInfo[2].Item_Inst = cardInst.GetEquipItem(NItemType.RuneArmor);
                }

                if( NRuneManager.sm_Instance != null )
                {
                    // The card is rebuilt on the shared rune player, and the ability panel shows
                    // that player's resulting ability.
                    NRuneManager.sm_Instance.m_RunePlayer.BuildPlayer(cardInst, false);

                    if( m_AbilityInfo != null )
                    {
                        m_AbilityInfo.Ability = NRuneManager.sm_Instance.m_RunePlayer.m_Ability;
                    }
                }
            }
        }
    }

    public void UpdateRuneEquipCardInfo(NCardInstance cardInst)
    {
        if (m_SelectCardInfo != null)
        {
            m_SelectCardInfo.Card_Inst = cardInst;

            if (cardInst != null)
            {
                NSession.sm_Session.SelectCardGuid = cardInst.CardGuid;
            }
            else
            {
                NSession.sm_Session.SelectCardGuid = string.Empty;
            }
        }

        UpdateGui();
    }

    public void OnChange_TroopNo(int troopNo)
    {
        // Maps troop numbers to toggle indexes: troop 1 gives 0 and troop 3 gives 2, while troop 0
        // or below clamps to 0.
        int toggleIndex = Mathf.Clamp(troopNo - 1, 0, troopNo);

        if (toggleIndex < m_PartySelectBtnGroup.Length && m_PartySelectBtnGroup[toggleIndex] != null && m_PartySelectBtnGroup[toggleIndex].value)
        {
            m_TroopsNo = (NTroopsNo)troopNo;
        }

        UpdateGui();
    }
}
