/*
 * Rebuilds the card list for the player being visited. UpdateHeroDeckInven reads the high/low
 * toggle and the sort popup, takes the deck cards held by NVisitInven and splits them into five
 * groups with GetCardClassifying. Each group is sorted with CardSort and its GUI entries are added
 * group by group. On the first build only, the card in the first grid slot is sent to
 * NVisitHeroManager.UpdateVisitPlayer so the scene shows it.
 */
using System.Collections.Generic;

public class NVisitHeroDeckInvenGui : NHeroDeckInvenGui
{
    /// <summary>
    /// Cleared at the end of the first UpdateHeroDeckInven, so only that build picks the first grid
    /// card.
    /// </summary>
    bool m_bFirstSort = true;

    protected override void Start()
    {
        base.Start();

        SetPoupList(GameSort.SortTool.CardInvenDefault);
    }

    public override void UpdateHeroDeckInven()
    {
        if (m_ToggleHighLow != null)
        {
            m_IsLow = m_ToggleHighLow.value;
        }

        // The popup's selected label maps to the sort type whose display string matches it. No
        // match keeps the previous sort.
        if (m_PopupSort != null && string.IsNullOrEmpty(m_PopupSort.value) == false)
        {
            int nShortIndex = -1;
            // The loop condition stops at the first match, so among sort types with the same
            // display string the earliest wins.
            for (int i = 0; m_SortTypes != null && i < m_SortTypes.Length && nShortIndex < 0; ++i)
            {
                if (GameSort.SortTool.GetSortString(m_SortTypes[i]) == m_PopupSort.value)
                    nShortIndex = i;
            }
            var prevSort = m_SelectSort;

            if (nShortIndex >= 0 &&
               m_SortTypes != null &&
               nShortIndex < m_SortTypes.Length)
            {
                var newSort = m_SortTypes[nShortIndex];
                if (prevSort != newSort)
                {
                    m_SelectSort = newSort;
                }
            }
        }
        else
        {
            // An empty or missing popup value resets to the first sort type, or to None when there
            // are no sort types.
            m_SelectSort = m_SortTypes != null && m_SortTypes.Length > 0 ? m_SortTypes[0] : GameSort.SortType.None;
        }

        // The selection is read before UnActiveChild runs and is handed by ref through every
        // AddCardGui call.
        List<ulong> EventHeroDeckCardList = SelectedObjects();
        UnActiveChild();

        List<NCardInstance> ActiveCard = new List<NCardInstance>();
        List<NCardInstance> NewCard = new List<NCardInstance>();
        List<NCardInstance> ActiveEnhancesCard = new List<NCardInstance>();
        List<NCardInstance> NewEnhancesCard = new List<NCardInstance>();
        List<NCardInstance> SpecialCard = new List<NCardInstance>();

        List<NCardInstance> DeckCardList = null;

        if (NVisitInven.sm_Instance != null) // 訪問用にインスタンスが存在する場合
        {
            DeckCardList = NVisitInven.sm_Instance.TroopDic.GetDeckCardList();
        }

        GetCardClassifying(DeckCardList, ref ActiveCard, ref NewCard, ref ActiveEnhancesCard, ref NewEnhancesCard, ref SpecialCard);
        m_bFirstNewTopSort = false;
        m_bFirstEnhanceAmpTopSort = false;

        // Groups of 0 or 1 cards skip sorting.
        if (ActiveCard.Count > 1) ActiveCard.Sort(CardSort);
        if (NewCard.Count > 1) NewCard.Sort(CardSort);
        if (ActiveEnhancesCard.Count > 1) ActiveEnhancesCard.Sort(CardSort);
        if (NewEnhancesCard.Count > 1) NewEnhancesCard.Sort(CardSort);
        if (SpecialCard.Count > 1) SpecialCard.Sort(CardSort);

        AddCardGui(ActiveCard, ref EventHeroDeckCardList);
        AddCardGui(NewCard, ref EventHeroDeckCardList);
        AddCardGui(ActiveEnhancesCard, ref EventHeroDeckCardList);
        AddCardGui(NewEnhancesCard, ref EventHeroDeckCardList);
        AddCardGui(SpecialCard, ref EventHeroDeckCardList);

        // Without a grid child or an NUpdateCardInstInfo on it, nothing is sent, but the flag is
        // still cleared below.
        if (m_bFirstSort &&
            mGrid != null &&
            mGrid.transform != null &&
            mGrid.transform.childCount > 0)
        {
            UnityEngine.Transform child = mGrid.transform.GetChild(0);
            if (child != null)
            {
                NUpdateCardInstInfo cardInfoComponent = child.GetComponent<NUpdateCardInstInfo>();
                if (cardInfoComponent != null && NVisitHeroManager.sm_Instance != null)
                {
                    NVisitHeroManager.sm_Instance.UpdateVisitPlayer(cardInfoComponent.Card_Inst);
                }
            }
        }
        m_bFirstSort = false;

        ResetPosition();
        UpdateHeroCounter();
    }
}
