/*
 * Fills a UIGrid with one entry per card for a set of card kinds, taking inactive entries from a
 * hidden container. Both UpdateGui overloads sort the kinds ascending and sort each kind's cards
 * by m_InitGrade in the direction NGameBooksRootGui.HighLow selects. They then parent each entry
 * to the grid, mark whether the user owns the card, and record kinds and entries in m_Kinds and
 * m_Lists; the two differ only in how the title is built. UpdateGrade reorders card data across
 * those same entries in place, and UpdateChild refreshes only ownership on active entries.
 * Ownership is a key lookup of the card index in NUserInstance.ExistedCardData.
 */
using UnityEngine;
using System;

public class NBookCardGroupGui : MonoBehaviour
{
    public UIGrid m_UIGrid;
    public GameObject m_Child;

    public UILabel m_TitleLabel;

    /// <summary>
    /// Kinds shown, in ascending order, as set by the last UpdateGui; UpdateGrade walks them again.
    /// </summary>
    public System.Collections.Generic.List<int> m_Kinds = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Entries in display order; UpdateGrade rewrites them by position, so it relies on this list
    /// matching the kinds and cards UpdateGui used.
    /// </summary>
    public System.Collections.Generic.List<NUpdateCardInstInfo> m_Lists = new System.Collections.Generic.List<NUpdateCardInstInfo>();

	void Start()
	{
	}

    /// <summary>
    /// Re-sorts each kind's cards, for instance after HighLow flips, and writes them into the
    /// existing entries in the same slot order, without taking or releasing any entries; cards
    /// beyond m_Lists.Count are skipped.
    /// </summary>
    public void UpdateGrade()
    {
        int childIdx = 0;
        for (int i = 0; i < m_Kinds.Count; ++i)
        {
            NCardData[] card_data = NDataManager.sm_Instance.FindCardDatasByKind(m_Kinds[i]);
            if (card_data == null)
                continue;

            // Grades 3, 5, 1 become 5, 3, 1 when HighLow is true and 1, 3, 5 otherwise; equal
            // grades may land in any order because Array.Sort is not stable.
            if (card_data != null && card_data.Length > 1)
                Array.Sort(card_data, delegate(NCardData ac, NCardData bc)
                {
                    if (ac.m_InitGrade > bc.m_InitGrade)
						return NGameBooksRootGui.HighLow ? -1 : 1;
                    else if (ac.m_InitGrade < bc.m_InitGrade)
						return NGameBooksRootGui.HighLow ? 1 : -1;

                    return 0;
                });

            for (int j = 0; j < card_data.Length; ++j)
            {
                if (card_data[j] == null)
                    continue;

                // childIdx advances only for non-null cards, matching UpdateGui's count so each
                // card maps back to the slot it had.
                if (childIdx >= m_Lists.Count)
                    continue;

                NUpdateCardInstInfo uii = m_Lists[childIdx];
                if (uii != null)
                {
                    uii.Card_Data = card_data[j];
                    uii.transform.name = string.Format("card ({0})", childIdx);

                    if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
                    {
                        bool isExist = false;

                        // An unowned card is still shown, flagged as not existing; the flag is
                        // left untouched when the user instance or its card table is missing.
                        if (NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(uii.Card_Data.m_CardIndex)))
                            isExist = true;

                        uii.SetExistCard(isExist);
                    }
                }

                ++childIdx;
            }
        }
    }

    public void UpdateChild()
    {
        // Only ownership is refreshed; card data and order stay as they are, e.g. after the user
        // gains a card.
        NUpdateCardInstInfo[] uii = GetComponentsInChildren<NUpdateCardInstInfo>();
        if (uii == null)
            return;

        foreach (NUpdateCardInstInfo it in uii)
        {
            if (it == null)
                continue;

            if (!it.gameObject.activeSelf)
                continue;

            if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
            {
                bool isExist = false;

                if (NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(it.Card_Data.m_CardIndex)))
                    isExist = true;

                it.SetExistCard(isExist);
            }
        }
    }

    public void UpdateGui(Transform hide_container, int[] card_kinds, NGameBooksRootGui.SortJob sort_type)
    {
        string txtTitle = NGameBooksRootGui.GetJobString(sort_type);
        string strElemental = NGameBooksRootGui.GetElementalString();
        string title = txtTitle;
        // The title becomes "<job> - <elemental>" when an elemental string exists, otherwise the
        // job text alone.
        if (!string.IsNullOrEmpty(strElemental))
            title = string.Format("{0} - {1}", txtTitle, strElemental);

        if (m_TitleLabel != null)
            m_TitleLabel.text = title;

        //Unactive all
        NGuiBase.UnActiveChildAll(hide_container, m_UIGrid.transform);

        m_Kinds.Clear();
        m_Lists.Clear();

        if (m_UIGrid == null)
            return;

        if (card_kinds == null || 0 >= card_kinds.Length)
            return;

        if (NDataManager.sm_Instance == null)
            return;

        // Array.Sort sorts in place, so the caller's card_kinds array also comes back in ascending
        // order.
        if (card_kinds.Length > 1)
            Array.Sort(card_kinds, delegate(int ac, int bc)
            {
                if (ac > bc)
                    return 1;
                else if (ac < bc)
                    return -1;

                return 0;
            });

        m_Kinds.AddRange(card_kinds);

        int cardIdx = 0;
        for (int i = 0; i < m_Kinds.Count; ++i)
        {
            NCardData[] card_data = NDataManager.sm_Instance.FindCardDatasByKind(m_Kinds[i]);
            if (card_data == null)
                continue;

            if (card_data != null && card_data.Length > 1)
                Array.Sort(card_data, delegate(NCardData ac, NCardData bc)
                {
                    if (ac.m_InitGrade > bc.m_InitGrade)
						return NGameBooksRootGui.HighLow ? -1 : 1;
                    else if (ac.m_InitGrade < bc.m_InitGrade)
						return NGameBooksRootGui.HighLow ? 1 : -1;

                    return 0;
                });

            for (int j = 0; j < card_data.Length; ++j)
            {
                if (card_data[j] == null)
                    continue;

                // A null entry or a missing component skips the card without advancing cardIdx, so
                // names stay consecutive and m_Lists holds only placed entries.
                GameObject go = NGuiBase.GetUnActiveChild<NUpdateCardInstInfo>(hide_container, m_Child);
                if (go == null)
                    continue;

                NUpdateCardInstInfo uii = go.GetComponent<NUpdateCardInstInfo>();
                if (uii == null)
                    continue;

                // Parented to the grid so the Reposition call below lays it out; the number in the
                // name follows insertion order.
                uii.transform.parent = m_UIGrid.transform;
                uii.Card_Data = card_data[j];
                uii.transform.name = string.Format("{0}card", cardIdx++);

                if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
                {
                    bool isExist = false;

                    if (NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(card_data[j].m_CardIndex)))
                        isExist = true;

                    uii.SetExistCard(isExist);
                }

                m_Lists.Add(uii);
            }
        }

        m_UIGrid.Reposition();
    }

    /// <summary>
    /// Same as the SortJob overload, except the title is used verbatim.
    /// </summary>
    public void UpdateGui(Transform hide_container, int[] card_kinds, string txtTitle)
    {
        if (m_TitleLabel != null)
            m_TitleLabel.text = txtTitle;

        //Unactive all
        NGuiBase.UnActiveChildAll(hide_container, m_UIGrid.transform);

        m_Kinds.Clear();
        m_Lists.Clear();

        if (m_UIGrid == null)
            return;

        if (card_kinds == null || 0 >= card_kinds.Length)
            return;

        if (NDataManager.sm_Instance == null)
            return;

        if (card_kinds.Length > 1)
            Array.Sort(card_kinds, delegate(int ac, int bc)
            {
                if (ac > bc)
                    return 1;
                else if (ac < bc)
                    return -1;

                return 0; 
            });

        m_Kinds.AddRange(card_kinds);

        int cardIdx = 0;
        for (int i = 0; i < m_Kinds.Count; ++i)
        {
            NCardData[] card_data = NDataManager.sm_Instance.FindCardDatasByKind(m_Kinds[i]);
            if (card_data == null)
                continue;

            if (card_data != null && card_data.Length > 1)
                Array.Sort(card_data, delegate(NCardData ac, NCardData bc)
                {
                    if (ac.m_InitGrade > bc.m_InitGrade)
						return NGameBooksRootGui.HighLow ? -1 : 1;
                    else if (ac.m_InitGrade < bc.m_InitGrade)
						return NGameBooksRootGui.HighLow ? 1 : -1;

                    return 0;
                });

            for (int j = 0; j < card_data.Length; ++j)
            {
                if (card_data[j] == null)
                    continue;

                GameObject go = NGuiBase.GetUnActiveChild<NUpdateCardInstInfo>(hide_container, m_Child);
                if (go == null)
                    continue;

                NUpdateCardInstInfo uii = go.GetComponent<NUpdateCardInstInfo>();
                if (uii == null)
                    continue;

                uii.transform.parent = m_UIGrid.transform;
                uii.Card_Data = card_data[j];
                uii.transform.name = string.Format("{0}card", cardIdx++);

                if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
                {
                    bool isExist = false;

                    if (NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(card_data[j].m_CardIndex)))
                        isExist = true;

                    uii.SetExistCard(isExist);
                }

                m_Lists.Add(uii);
            }
        }

        m_UIGrid.Reposition();
    }
}
