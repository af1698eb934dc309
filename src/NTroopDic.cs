/*
 * Keeps a player's card instances grouped by troop in five lists, indexed by the numeric value of
 * NTroopsNo. A card whose BaseInfo lists troop entries is added to each listed troop, so one
 * instance can sit in several lists at once; a card with no troop entries goes into the
 * TroopsNo_None list. For this reason, totals and deck lists de-duplicate by card serial where it
 * matters. Cards enter through PlacementCard, which looks up existing instances by serial and
 * hands them to TroopJoin, and leave through the Withdraw overloads, which remove by reference
 * from the troops that the card's current BaseInfo names. Deck queries keep troop members with a
 * positive slot position, and the two battle-point methods build trial decks from those queries to
 * score a pending change without touching the stored lists.
 */
using System;
using System.Collections.Generic;
using FlatBuffers;
using UnityEngine;

public class NTroopDic
{
    /// <summary>
    /// The index is an NTroopsNo cast to int, and the same NCardInstance object may appear in
    /// several lists. The field is public and can be reassigned, so most methods null-check it
    /// before use.
    /// </summary>
    public List<NCardInstance>[] m_TroopInfoList;

    public NTroopDic()
    {
        // All five lists are created up front, so methods that index a list directly rely on this
        // constructor having run.
        m_TroopInfoList = new List<NCardInstance>[5];
        for (int i = 0; i < m_TroopInfoList.Length; i++)
            m_TroopInfoList[i] = new List<NCardInstance>();
    }

    public void Clear()
    {
        if (m_TroopInfoList == null) return;
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            if (troopInfo != null) troopInfo.Clear();
        }
    }

    public void ClearNewCard()
    {
        if (m_TroopInfoList == null) return;
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            if (troopInfo == null)
                continue;

            foreach (NCardInstance card in troopInfo)
            {
                // A card held by several troops is visited once per list; clearing the flag again
                // has no further effect.
                if (card != null) card.newCard = false;
            }
        }
    }

    /// <summary>
    /// Checks every list, including TroopsNo_None, and returns at the first card still flagged new.
    /// </summary>
    public bool IsNewCardInTroopInven()
    {
        if (m_TroopInfoList == null) return false;

        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            if (troopInfo == null)
                continue;

            foreach (NCardInstance card in troopInfo)
            {
                if (card != null && card.newCard == true)
                    return true;
            }
        }

        return false;
    }

    public void ClearTroops(NTroopsNo troopsNo)
    {
        if (m_TroopInfoList == null) return;
        // Only the upper bound is checked, so troopsNo must not be negative.
        if ((int)troopsNo < m_TroopInfoList.Length && m_TroopInfoList[(int)troopsNo] != null)
            m_TroopInfoList[(int)troopsNo].Clear();
    }

    /// <summary>
    /// Setting true before PlacementCard(NetCardInfo[]) makes that call withdraw each matching
    /// known card and replace its BaseInfo from the packet. Unlike the other clear methods, this
    /// one does not skip null lists or cards.
    /// </summary>
    public void SetDirtyFlag(bool dirtyFlag)
    {
        foreach (List<NCardInstance> troopInst in m_TroopInfoList)
        {
            foreach (NCardInstance cardInst in troopInst)
            {
                cardInst.DirtyFlag = dirtyFlag;
            }
        }
    }

    // 로비 정보에 갱신(배치)
    public void PlacementCard(LobbyInfo lobbyInfo)
    {
        // An empty lobby list returns at once; otherwise only serials that are not already held
        // create an instance.
        if (lobbyInfo.LobbyCardListLength == 0)
            return;

        for (int i = 0; i < lobbyInfo.LobbyCardListLength; i++)
        {
            LobbyCardInfo netCardInfo = lobbyInfo.GetLobbyCardList(i);
            // The NCardInfo is built from the card index alone and is used only when no instance
            // with this serial exists; known cards are left as they are.
            NCardInfo cardInfo = new NCardInfo(netCardInfo.CardIndex);

            NCardInstance findedCardInst = FindCardInst(netCardInfo.CardSeq);
            if (findedCardInst == null)
            {
                findedCardInst = new NCardInstance(cardInfo);
                TroopJoin(findedCardInst);
            }
        }
    }

    public void PlacementCard(NetCardInfo cardInfo)
    {
        if (cardInfo == null) return;
        // Wraps the single card so that it takes the same path as a packet list.
        NetCardInfo[] infoArray = new NetCardInfo[1] { cardInfo };
        PlacementCard(infoArray);
    }

    // 로비 정보에 갱신(배치)
    public void PlacementCard(NetCardInfo[] card_list)
    {
        if (card_list == null)
            return;

        foreach (NetCardInfo netCardInfo in card_list)
        {
            if (netCardInfo == null)
                continue;

            // Searches every troop by serial and takes the match from the lowest-indexed list.
            NCardInstance findedCardInst = FindCardInst(netCardInfo.card_seq);
            if (findedCardInst != null)
            {
                // BaseInfo is replaced from the packet only for cards flagged dirty, after they are
                // withdrawn from the troops of the old BaseInfo. Other known cards keep their
                // current BaseInfo and only rebuild their troop data from it.
                if (findedCardInst.DirtyFlag == true)
                {
                    // Must run before BaseInfo is replaced: Withdraw decides which lists to leave
                    // from the card's troop entries, so with the new BaseInfo in place the card
                    // would stay in troops it no longer belongs to.
                    Withdraw(findedCardInst);
                    findedCardInst.BaseInfo = NCardInfo.ConverToNCardInfo(netCardInfo);
                }
                findedCardInst.UpdateTroopInfo(findedCardInst.BaseInfo);
            }
            else
            {
                // An unknown serial gets a fresh instance built from the packet, and its dirty
                // flag is not consulted.
                findedCardInst = new NCardInstance(NCardInfo.ConverToNCardInfo(netCardInfo));
            }
            // Runs for known cards too. TroopJoin skips any troop that already holds this serial,
            // so repeated placement does not duplicate, but troops a card that is not dirty has
            // left are not cleared here.
            TroopJoin(findedCardInst);
        }
    }

    public void PlacementCard(List<NetCardInfo> card_list)
    {
        if (card_list == null) return;
        // Converts to an array so that every list input goes through the array overload.
        PlacementCard(card_list.ToArray());
    }

    /// <summary>
    /// Adds the card to each in-range troop named in its BaseInfo that does not already hold its
    /// serial. For example, entries for troops 1 and 3 add it to lists 1 and 3; a second call adds
    /// nothing. If every entry is out of range, the card joins no list at all.
    /// </summary>
    public void TroopJoin(NCardInstance newCard)
    {
        if (newCard == null) return;

        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::TroopJoin::m_TroopInfoList is null.");
            return;
        }

        // Only a card with no troop entries, or a null entry list, falls through to the
        // TroopsNo_None list.
        if (newCard.BaseInfo.card_troop_info != null && newCard.BaseInfo.card_troop_info.Count > 0)
        {
            foreach (NetCardTroopInfo troopInfo in newCard.BaseInfo.card_troop_info)
            {
                if (troopInfo == null)
                    continue;

                int troopNo = (int)troopInfo.troop_no;
                // The duplicate check compares serials, not references, so a different instance
                // with the same serial is also refused.
                if (troopNo >= 0 && troopNo < m_TroopInfoList.Length &&
                    FindCardInst(troopInfo.troop_no, newCard.Card_Seq) == null)
                {
                    m_TroopInfoList[troopNo].Add(newCard);
                }
            }
        }
        else if (FindCardInst(NTroopsNo.TroopsNo_None, newCard.Card_Seq) == null)
        {
            // The same serial check keeps the TroopsNo_None list free of repeats.
            m_TroopInfoList[(int)NTroopsNo.TroopsNo_None].Add(newCard);
        }
    }

    /// <summary>
    /// Each serial is looked up first; an unknown serial yields null, which Withdraw ignores.
    /// </summary>
    public void Withdraw(List<ulong> cardSeqList)
    {
        for (int i = 0; i < cardSeqList.Count; i++)
        {
            Withdraw(FindCardInst(cardSeqList[i]));
        }
    }

    public void Withdraw(ulong card_Seq)
    {
        Withdraw(FindCardInst(card_Seq));
    }

    /// <summary>
    /// Removes the card by reference from the troops named in its current BaseInfo; it is not
    /// removed from lists that BaseInfo does not name.
    /// </summary>
    public void Withdraw(NCardInstance newCard)
    {
        if (newCard == null) return;

        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::TroopJoin::Withdraw is null.");
            return;
        }

        if (newCard.BaseInfo.card_troop_info != null && newCard.BaseInfo.card_troop_info.Count > 0)
        {
            foreach (NetCardTroopInfo troopInfo in newCard.BaseInfo.card_troop_info)
            {
                if (troopInfo == null)
                    continue;

                int troopNo = (int)troopInfo.troop_no;
                if (troopNo >= 0 && troopNo < m_TroopInfoList.Length)
                {
                    // List.Remove drops only the first occurrence, and TroopJoin's serial check
                    // keeps at most one per list.
                    m_TroopInfoList[troopNo].Remove(newCard);
                }
            }
        }
        else
        {
            m_TroopInfoList[(int)NTroopsNo.TroopsNo_None].Remove(newCard);
        }
    }

    /// <summary>
    /// Removes the card from one troop, and only if its BaseInfo names that troop; if the troop is
    /// not named, nothing is removed.
    /// </summary>
    public void Withdraw(NCardInstance newCard, NTroopsNo troopNo)
    {
        if (newCard == null) return;

        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::TroopJoin::Withdraw is null.");
            return;
        }

        if (newCard.BaseInfo.card_troop_info != null && newCard.BaseInfo.card_troop_info.Count > 0)
        {
            foreach (NetCardTroopInfo troopInfo in newCard.BaseInfo.card_troop_info)
            {
                if (troopInfo == null)
                    continue;

                if (troopNo == troopInfo.troop_no)
                {
                    int _troopNo = (int)troopInfo.troop_no;
                    if (_troopNo >= 0 && _troopNo < m_TroopInfoList.Length)
                    {
                        m_TroopInfoList[_troopNo].Remove(newCard);
                    }
                    // Stops at the first matching entry, since a troop holds the card at most
                    // once.
                    break;
                }
            }
        }
        else
        {
            // A card without troop entries is removed from TroopsNo_None whatever troopNo is
            // passed.
            m_TroopInfoList[(int)NTroopsNo.TroopsNo_None].Remove(newCard);
        }
    } 

    public void Withdraw(string cardGuid)
    {
        // The string is treated as a serial and parsed by FindCardInst(string).
        NCardInstance cardInst = FindCardInst(cardGuid);
        if (cardInst != null)
        {
            Withdraw(cardInst);
        }
    }

    /// <summary>
    /// Searches one troop only. The string is converted inside the predicate, once per card
    /// compared, so a non-numeric string throws FormatException from Convert when the list holds
    /// any card.
    /// </summary>
    public NCardInstance FindCardInst(NTroopsNo troopsNo, string cardSeq)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        // 해당 덱을 검색
        int i = (int)troopsNo;
        // Only the upper bound is checked here, as in the other single-troop lookups.
        if (i < m_TroopInfoList.Length)
        {
            return m_TroopInfoList[i].Find(delegate(NCardInstance card) { return card.BaseInfo.card_seq == Convert.ToUInt64(cardSeq); });
        }

        return null;
    }

    public NCardInstance FindCardInst(NTroopsNo troopsNo, ulong cardSeq)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        // 해당 덱을 검색
        int i = (int)troopsNo;
        if (i < m_TroopInfoList.Length)
        {
            return m_TroopInfoList[i].Find(delegate(NCardInstance card) { return card.BaseInfo.card_seq == cardSeq; });
        }

        return null;
    }

    /// <summary>
    /// Scans the lists in index order and returns the first serial match, or null when no list
    /// holds it.
    /// </summary>
    public NCardInstance FindCardInst(ulong cardSeq)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        // 부대에서 찾고
        NCardInstance cardInst = null;
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            cardInst = troopInfo.Find(delegate (NCardInstance card) { return card.BaseInfo.card_seq == cardSeq; });
            if (cardInst != null)
                return cardInst;
        }

        return cardInst;
    }

    public NCardInstance FindCardInst(string cardSeq)
    {
        // Rejects null or empty input before any conversion is tried.
        if (string.IsNullOrEmpty(cardSeq))
        {
            Debug.LogError("NTroopDic::FindCardInst() - cardSeq is null.");
            return null;
        }

        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        // 부대에서 찾고
        NCardInstance cardInst = null;
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            cardInst = troopInfo.Find(delegate(NCardInstance card) { return card.BaseInfo.card_seq == Convert.ToUInt64(cardSeq); });
            if (cardInst != null)
                break;
        }

        return cardInst;
    }

    /// <summary>
    /// Matches on the slot position the card's BaseInfo reports for this troop type and troop.
    /// Passing 0 returns a card whose slot is 0, which the deck queries below treat as not placed.
    /// </summary>
    public NCardInstance FindCardInst(TroopType troopType, NTroopsNo troopsNo, byte cardSlot)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        // 해당 덱을 검색
        int i = (int)troopsNo;
        if (i < m_TroopInfoList.Length)
        {
            return m_TroopInfoList[i].Find(delegate(NCardInstance card) { return card.BaseInfo.GetDeckSlotPos(troopType, troopsNo) == cardSlot; });
        }

        return null;
    }

    /// <summary>
    /// Returns the first card, in list order, whose card data has this index.
    /// </summary>
    public NCardInstance FindCardInst(int cardDataIdx)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        // 부대에서 찾고
        NCardInstance cardInst = null;
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            cardInst = troopInfo.Find(delegate(NCardInstance card) { return card.CardData.m_CardIndex == cardDataIdx; });
            if (cardInst != null)
                break;
        }

        return cardInst;
    }

    /// <summary>
    /// Collects every card with this data index across all lists, keeping one entry per serial, so
    /// a card held by troops 1 and 2 is returned once.
    /// </summary>
    public List<NCardInstance> FindCardInstList(int cardDataIdx)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindCardInst::m_TroopInfoList is null.");
            return null;
        }

        List<NCardInstance> retList = new List<NCardInstance>();

        // 부대에서 찾고
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            List<NCardInstance> findList = troopInfo.FindAll(delegate(NCardInstance card) { return card.CardData.m_CardIndex == cardDataIdx; });
            if (findList != null)
            {
                foreach (NCardInstance card in findList)
                {
                    bool isadd = true;
                    // The serial comparison is linear over the results so far, which de-duplicates
                    // instances shared between troops.
                    for (int i = 0; i < retList.Count; i++)
                    {
                        if (retList[i].Card_Seq == card.Card_Seq)
                        {
                            isadd = false;
                            break;
                        }
                    }
                    if (isadd == true)
                        retList.Add(card);
                }
            }
        }

        // Returns null rather than an empty list when nothing matches, so callers must check for
        // null.
        if (retList.Count > 0)
            return retList;
        else
            return null;
    }

    /// <summary>
    /// Returns the first card, in list order, whose card data belongs to this group.
    /// </summary>
    public NCardInstance FindCardInstByGroup(int cardGroup)
    {
        if (m_TroopInfoList == null)
        {
            Debug.LogError("NTroopDic::FindItemInstByGroup::m_TroopInfoList is null.");
            return null;
        }

        // 부대에서 찾고
        NCardInstance cardInst = null;
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            cardInst = troopInfo.Find(delegate(NCardInstance card) { return card.CardData.m_CardGroup == cardGroup; });
            if (cardInst != null)
                break;
        }

        return cardInst;
    }

    public NCardInstance GetCardInstAt(TroopType troopType, int at)
    {
        // The list index is the numeric value of troopType, not a troop number, and at must not be
        // negative.
        if (at < m_TroopInfoList[(int)troopType].Count)
            return m_TroopInfoList[(int)troopType][at];

        return null;
    }

    public NCardInstance[] GetDeckCardArray(TroopType troopType, NTroopsNo troopsNo)
    {
        // GetDeckCardList always returns a list, so the result is an array that may be empty.
        List<NCardInstance> deckCardList = GetDeckCardList(troopType, troopsNo);
        if (deckCardList != null)
            return deckCardList.ToArray();

        return null;
    }

    /// <summary>
    /// Returns the members of one troop that have a positive slot for this troop type. An
    /// out-of-range troop number gives an empty list.
    /// </summary>
    public List<NCardInstance> GetDeckCardList(TroopType troopType, NTroopsNo troopsNo)
    {
        List<NCardInstance> deckCardList = new List<NCardInstance>();

        if ((int)troopsNo < m_TroopInfoList.Length)
        {
            List<NCardInstance> findList = m_TroopInfoList[(int)troopsNo];

            foreach (NCardInstance cardInst in findList)
            {
                if (cardInst == null)
                    continue;

                // This overload reads the slot from BaseInfo, while the troop-type-only overload
                // asks the instance itself.
                byte deckSlotPos = cardInst.BaseInfo.GetDeckSlotPos(troopType, troopsNo);
                if (deckSlotPos > 0)
                {
                    deckCardList.Add(cardInst);
                }
            }
        }

        return deckCardList;
    }

    public NCardInstance[] GetDeckCardArray(TroopType troopType)
    {
        List<NCardInstance> deckCardList = GetDeckCardList(troopType);
        if (deckCardList != null)
            return deckCardList.ToArray();

        return null;
    }

    /// <summary>
    /// Gathers placed cards from indexes 1 to 3 with no serial de-duplication, so a card placed in
    /// both troop 1 and troop 2 appears twice.
    /// </summary>
    public List<NCardInstance> GetDeckCardList(TroopType troopType)
    {
        List<NCardInstance> deckCardList = new List<NCardInstance>();

        for (int i = 1; i < 4; i++)
        {
            List<NCardInstance> findList = m_TroopInfoList[i];
            if (findList == null || findList.Count == 0)
                continue;

            foreach (NCardInstance cardInst in findList)
            {
                if (cardInst == null)
                    continue;

                byte deckSlotPos = cardInst.GetDeckSlotPos(troopType, (NTroopsNo)i);
                if (deckSlotPos > 0)
                {
                    deckCardList.Add(cardInst);
                }
            }
        }

        return deckCardList;
    }

    /// <summary>
    /// Returns the distinct cards of indexes 1 to 3, regardless of slot, and then appends the whole
    /// TroopsNo_None list. Those appended cards skip the serial check.
    /// </summary>
    public List<NCardInstance> GetDeckCardList()
    {
        List<NCardInstance> deckCardList = new List<NCardInstance>();

        // 마지막은 TroopsNo_None.
        for (int i = 1; i < 4; i++)
        {
            List<NCardInstance> findList = m_TroopInfoList[i];
            if (findList == null || findList.Count == 0)
                continue;

            foreach (NCardInstance cardInst in findList)
            {
                if (cardInst == null)
                    continue;

                // Compares serials because the same card object is stored once per troop it
                // belongs to.
                NCardInstance findCard = deckCardList.Find(delegate(NCardInstance card) { return (card.Card_Seq == cardInst.Card_Seq); });
                if (findCard == null)
                {
                    deckCardList.Add(cardInst);
                }
            }
        }

        // Appends the live contents of the list; later changes to the returned list do not affect
        // the stored troop.
        deckCardList.AddRange(m_TroopInfoList[(int)NTroopsNo.TroopsNo_None]);
        return deckCardList;
    }

    /// <summary>
    /// Returns true only when all five lists, TroopsNo_None included, are empty.
    /// </summary>
    public bool Empty()
    {
        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            if (troopInfo.Count > 0)
                return false;
        }
        return true;
    }

    public bool Empty(NTroopsNo selectTroopNo)
    {
        int troopList = (int)selectTroopNo;
        // An out-of-range troop number counts as not empty and returns false.
        if (troopList < m_TroopInfoList.Length && m_TroopInfoList[troopList].Count == 0)
            return true;

        return false;
    }

    /// <summary>
    /// Checks indexes 1 to 4 using the single-argument slot lookup; the length check keeps the loop
    /// inside the array.
    /// </summary>
    public bool EmptyTroop(TroopType troopType)
    {
        int troopList = 1;
        for (; troopList < 5; troopList++)
        {
            if (troopList < m_TroopInfoList.Length && m_TroopInfoList[troopList].Count > 0)
            {
                List<NCardInstance> deck = m_TroopInfoList[troopList];
                foreach (NCardInstance troopInfo in deck)
                {
                    if (troopInfo == null) continue;
                    if (troopInfo.GetDeckSlotPos(troopType) != 0)
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Scores a proposed set of card moves into one troop and returns the highest deck battle
    /// ability among troops 1 to 4. For example, if troops 2 and 3 score 1200 and 900 and the
    /// changed troop 1 scores 1500, the result is 1500. Other troop types, or a null change list,
    /// return the current score of addToTroopsNo only.
    /// </summary>
    public uint GetBsetBattlePoint(List<NetTroopCardChange> troopCardChangeList, TroopType addTroopType = TroopType.Troop_Base, NTroopsNo addToTroopsNo = NTroopsNo.TroopsNo_1)
    {
        uint recharge = 0;

        if (addTroopType == TroopType.Troop_Base && troopCardChangeList != null)
        {
            for (int i = 1; i < 5; i++)
            {
                List<NCardInstance> newDeck = new List<NCardInstance>();
                newDeck.Clear();

                // The target troop is rebuilt from the change list alone, so its current members
                // are not part of the trial deck.
                if ((int)addToTroopsNo == i)
                {
                    for (int did = 0; did < troopCardChangeList.Count; did++)
                    {
                        // A source serial that is not held anywhere is skipped, not scored.
                        NCardInstance originCard = FindCardInst(troopCardChangeList[did].src_card_seq);
                        if (originCard == null) continue;

                        NCardInstance newCard = new NCardInstance(originCard);
                        // The slot is set on a new NCardInstance built from the found card, so the
                        // card held in the lists keeps its position.
                        newCard.SetDeckSlotPos(addTroopType, addToTroopsNo, troopCardChangeList[did].dest_troop_pos);
                        newDeck.Add(newCard);
                    }
                }
                else
                {
                    NCardInstance[] findList = GetDeckCardArray(addTroopType, (NTroopsNo)i);
                    if (findList != null)
                        newDeck.AddRange(findList);
                }

                // A troop that contributes no cards is skipped, so the result stays 0 when every
                // troop is empty.
                if (newDeck.Count == 0) continue;

                // The cast to uint expects a non-negative battle ability.
                uint bp = (uint)NCardManager.GetTotalDeckBattleAbility(newDeck.ToArray());
                if (recharge < bp)
                    recharge = bp;
            }
        }
        else
        {
            NCardInstance[] findList = GetDeckCardArray(addTroopType, addToTroopsNo);
            if (findList != null)
                recharge = (uint)NCardManager.GetTotalDeckBattleAbility(findList);
        }

        return recharge;
    }

    /// <summary>
    /// Previews one card move into a troop and returns the best deck battle ability among troops 1
    /// to 4. An addDestTroopPos of 0 previews removing the card from the target troop, and any
    /// other value previews placing it at that slot. Troops other than the target are scored as
    /// they stand, and the result is the larger value.
    /// </summary>
    public uint GetBsetBattlePoint(NCardInstance addCardInst = null, TroopType addTroopType = TroopType.Troop_Base, 
        NTroopsNo addToTroopsNo = NTroopsNo.TroopsNo_1, int addDestTroopPos = 0)
    {
        uint recharge = 0;
        NTroopsNo selTroopsNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;

        if (addTroopType == TroopType.Troop_Base && addCardInst != null)
        {
            for (int i = 1; i < 5; i++)
            {
                List<NCardInstance> newDeck = new List<NCardInstance>();
                NCardInstance[] findList = GetDeckCardArray(addTroopType, (NTroopsNo)i);
                if (findList != null && findList.Length > 0)
                {
                    newDeck.Clear();
                    if ((int)addToTroopsNo == i)
                    {
                        // Removal preview: the card is dropped by reference from a copy of the
                        // troop's placed cards.
                        if (addDestTroopPos == 0)
                        {
                            newDeck.AddRange(findList);
                            newDeck.Remove(addCardInst);
                        }
                        else
                        {
                            NCardInstance newCard = new NCardInstance(addCardInst);
                            // A positive prevPos means the card already sits in this troop, so the
                            // change is a move within the troop rather than a new placement.
                            byte prevPos = newCard.GetDeckSlotPos(addTroopType, addToTroopsNo);
                            newCard.SetDeckSlotPos(addTroopType, addToTroopsNo, (byte)addDestTroopPos);
                            newDeck.Add(newCard);

                            for (int j = 0; j < findList.Length; j++)
                            {
                                if (findList[j] == null) continue;

                                if (prevPos > 0)
                                {
                                    // Swap case: the card currently at the destination is copied
                                    // and moved to the moving card's old slot. For example, if the
                                    // card is at 2 and the destination 5 holds another card, the
                                    // copy lands at 5 and the other card lands at 2.
                                    if (findList[j].GetDeckSlotPos(addTroopType, addToTroopsNo) == addDestTroopPos)
                                    {
                                        NCardInstance chgCard = new NCardInstance(findList[j]);
                                        chgCard.SetDeckSlotPos(addTroopType, addToTroopsNo, prevPos);
                                        newDeck.Add(chgCard);
                                    }
                                    else if (findList[j].GetDeckSlotPos(addTroopType, addToTroopsNo) != prevPos)
                                    {
                                        // The moving card's original, still at prevPos, is left
                                        // out because its copy was already added.
                                        newDeck.Add(findList[j]);
                                    }
                                }
                                else
                                {
                                    // For a card new to this troop, the occupant of the
                                    // destination slot is replaced and left out.
                                    if (findList[j].GetDeckSlotPos(addTroopType, addToTroopsNo) != addDestTroopPos)
                                    {
                                        newDeck.Add(findList[j]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        newDeck.AddRange(findList);
                    }
                }
                else
                {
                    // An empty target troop is scored with the new card alone, and only when a
                    // destination slot is given.
                    if (addDestTroopPos != 0 && (int)addToTroopsNo == i)
                    {
                        NCardInstance newCard = new NCardInstance(addCardInst);
                        newCard.SetDeckSlotPos(addTroopType, addToTroopsNo, (byte)addDestTroopPos);
                        newDeck.Add(newCard);
                    }
                }

                // Troops that end up with no cards are not scored, so an all-empty preview returns
                // 0.
                if (newDeck.Count == 0) continue;

                uint bp = (uint)NCardManager.GetTotalDeckBattleAbility(newDeck.ToArray());
                if (recharge < bp)
                    recharge = bp;
            }
        }
        else
        {
            NCardInstance[] findList = GetDeckCardArray(addTroopType, addToTroopsNo);
            if (findList != null)
                recharge = (uint)NCardManager.GetTotalDeckBattleAbility(findList);
        }

        return recharge;
    }

    public int TroopCount(NTroopsNo selectTroopNo)
    {
        int troopList = (int)selectTroopNo;
        if (troopList < m_TroopInfoList.Length)
            return m_TroopInfoList[troopList].Count;
         
        return 0;
    }

    /// <summary>
    /// Counts distinct serials across indexes 1 to 3, so a card in troops 1 and 2 counts once.
    /// TroopsNo_None and index 4 are not included.
    /// </summary>
    public int TroopTotalCount()
    {
        List<NCardInstance> totalList = new List<NCardInstance>();
        for (int i = 1; i < 4; i++)
        {
            List<NCardInstance> findList = m_TroopInfoList[i];
            if (findList == null || findList.Count == 0)
                continue;

            foreach (NCardInstance cardInst in findList)
            {
                if (cardInst == null)
                    continue;

                NCardInstance findCard = totalList.Find(delegate(NCardInstance card) { return (card.Card_Seq == cardInst.Card_Seq); });
                if (findCard == null)
                {
                    totalList.Add(cardInst);
                }
            }
        }

        return totalList.Count;
    }

    public List<NCardInstance> TroopTotalList()
    {
        // Builds the same distinct list that TroopTotalCount counts.
        List<NCardInstance> totalList = new List<NCardInstance>();
        for (int i = 1; i < 4; i++)
        {
            List<NCardInstance> findList = m_TroopInfoList[i];
            if (findList == null || findList.Count == 0)
                continue;

            foreach (NCardInstance cardInst in findList)
            {
                if (cardInst == null)
                    continue;

                NCardInstance findCard = totalList.Find(delegate(NCardInstance card) { return (card.Card_Seq == cardInst.Card_Seq); });
                if (findCard == null)
                {
                    totalList.Add(cardInst);
                }
            }
        }

        return totalList;
    }

    public List<NCardInstance> GetTroopInfoList(NTroopsNo selectTroopNo)
    {
        int troopList = (int)selectTroopNo;
        if (troopList < m_TroopInfoList.Length)
            return m_TroopInfoList[troopList];

        return null;
    }

    public bool ExistCardGroup(NTroopsNo troopsNo, int cardGroup)
    {
        int i = (int)troopsNo;
        if (i < m_TroopInfoList.Length && m_TroopInfoList[i] != null)
        {
            // Matches any member of the troop, whether or not it has a deck slot.
            NCardInstance findCardInst = m_TroopInfoList[i].Find(delegate(NCardInstance card) { return card.CardData.m_CardGroup == cardGroup; });
            if (findCardInst != null)
                return true;
        }
        return false;
    }

    public bool ExistCardGroup(TroopType troopType, NTroopsNo troopsNo, int cardGroup)
    {
        // Unlike the overload above, only cards placed in this troop's deck are considered, and
        // the array is never null.
        NCardInstance[] deckCardInst = GetDeckCardArray(troopType, troopsNo);
        foreach (NCardInstance inst in deckCardInst)
        {
            if (inst != null &&
                inst.CardData != null &&
                inst.CardData.m_CardGroup == cardGroup)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsEquipItem(NItemInstance itemInst)
    {
        // Searches the distinct cards of indexes 1 to 3 plus the TroopsNo_None list.
        List<NCardInstance> deckCardList = GetDeckCardList();
        if (deckCardList == null)
            return false;

        foreach (NCardInstance cardInst in deckCardList)
        {
            if (cardInst != null)
            {
                // Only the equipment slot of the same item type is inspected, and a match requires
                // equal item GUIDs.
                NItemInstance equipItemInst = cardInst.GetEquipItem(itemInst.GetItemType());
                if (equipItemInst != null)
                {
                    if (itemInst.m_ItemGuid == equipItemInst.m_ItemGuid)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public NItemInstance FindItemInst(string guid)
    {
        // Returns the first equipped item with this GUID found in the deck card order, including
        // cards in TroopsNo_None.
        List<NCardInstance> deckCardList = GetDeckCardList();
        if (deckCardList == null)
            return null;

        foreach (NCardInstance cardInst in deckCardList)
        {
            if (cardInst != null)
            {
                NItemInstance itemInst = cardInst.GetEquipItemByGuid(guid);
                if (itemInst != null)
                {
                    return itemInst;
                }
            }
        }
        return null;
    }
    public NItemInstance FindItemInst(ulong guid)
    {
        // Same search as the string overload, keyed by a numeric GUID.
        List<NCardInstance> deckCardList = GetDeckCardList();
        if (deckCardList == null)
            return null;

        foreach (NCardInstance cardInst in deckCardList)
        {
            if (cardInst != null)
            {
                NItemInstance itemInst = cardInst.GetEquipItemByGuid(guid);
                if (itemInst != null)
                {
                    return itemInst;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Counts per list, not per serial, so a grade-6 card held by troops 1 and 2 adds 2 to the
    /// total.
    /// </summary>
    public int Have6GradeCard()
    {
        int have6GradeCnt = 0;

        foreach (List<NCardInstance> troopInfo in m_TroopInfoList)
        {
            foreach (NCardInstance card in troopInfo)
            {
                if (card != null && card.GetCardGrade() == 6)
                    have6GradeCnt++;
            }
        }

        return have6GradeCnt;
    }
}
