/*
 * Runs a hero-book screen: the selected book tab (sm_LastSelected) plus a job filter and an
 * elemental filter choose card kinds from that book's data, sort them into one list per SortJob,
 * and lay out one pooled NBookCardGroupGui for each non-empty list inside a UITable. The tab,
 * filters, sort direction and scroll value are static, so a later instance of the screen reopens
 * where the last one left off. Start pushes that saved state into the toggles and popups while
 * m_InitFlag blocks the change callbacks, then clears the flag and builds the list once. After
 * that, tab, popup and toggle callbacks update the static state and rebuild. A relationship toggle
 * cross-fades between the card list and a per-tab relationship prefab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity can store it in inspector fields; it pairs a popup position with a title
/// id and a title key string, and the key defaults to empty rather than null.
/// </summary>
[Serializable]
public class NBookTitleIndexValue
{
    public int m_PopupIndex;
    public int m_TitleID;
    public string m_TitleNSKey = string.Empty;
}

public class NGameBooksRootGui : NSceneRootGuiBase
{
    // singleton
    public static NGameBooksRootGui sm_Instance;

    /// <summary>
    /// Records which view is showing; UpdateRelationship sets it when it swaps between the card
    /// list and the relationship view.
    /// </summary>
    public enum NBookMode
    {
        Books      = 0,
        Relations,
    }

    /// <summary>
    /// Each value is also an index into m_Kinds and a position in the job popup's items, so the
    /// order must match the popup list. AllJob means no filter and Max is the count. Names are
    /// matched against cardData.m_JobType.ToString(), so they must be spelled like the card job
    /// types.
    /// </summary>
    public enum SortJob
    {
        AllJob,
        King,
        Executor,
        Warrior,
        Mage,
        Hunter,
        Epic,
        Core,
        Max,
    }

    /// <summary>
    /// Used like SortJob: AllElemental means no filter, values are popup item positions, and names
    /// are matched against cardData.m_Attribute.ToString().
    /// </summary>
    public enum SortElemental
    {
        AllElemental,
        Fire,
        Water,
        Wind,
        Earth,
        Dark,
        Light,
        Super,
        Max,
    }

    // instance
    private static SortJob sm_SortJob = SortJob.AllJob;

    public static SortJob     SortJobT
    {
        get { return sm_SortJob; }
        protected set { sm_SortJob = value; }
    }

    public static SortElemental sm_SortElem = SortElemental.AllElemental;

    public static SortElemental SortElem
    {
        get { return sm_SortElem; }
        protected set { sm_SortElem = value; }
    }

    /// <summary>
    /// Sort direction shown by the high/low toggle; changes reach the card groups through
    /// UpdateGrade, not through a rebuild.
    /// </summary>
    public static bool m_HighLow = true;
    public static bool HighLow
    {
        get { return m_HighLow; }
        protected set { m_HighLow = value; }
    }

    /// <summary>
    /// Index of the selected book tab, where -1 means none yet; RefreshKinds reads book id index +
    /// 1. It is static so it outlives this instance.
    /// </summary>
    private static int sm_LastSelected   = -1;
    /// <summary>
    /// Scrollbar value saved in OnDestroy; UpdateGuiByChange applies it once and then zeroes it.
    /// </summary>
    private static float sm_LastScrollVertical = 0.0f;
    /// <summary>
    /// True until the end of Start. Every callback and rebuild returns early while it is set, so
    /// widget events raised during setup cause no rebuild.
    /// </summary>
    protected bool m_InitFlag = true;

    public UIToggle[] m_Toggles;
    /// <summary>
    /// Tab index treated as the core tab. It picks the second set of sort widgets, resets filters
    /// and hides the relationship button.
    /// </summary>
    public int m_CoreToggleIndex;

    // sorting
    public UIScrollView m_UIScrollView;
    public UITable      m_UITable;
    public GameObject   m_Child;
    public Transform    m_HideGroup;
    public Transform    m_HideCard;
    public GameObject   m_NotExistHero;

    public UIToggle[]    m_ToggleHighLow;
    public UIPopupList[] m_PopupJob;
    public UIPopupList[] m_PopupElem;
    
    public GameObject[]  m_EditorVisible;

    public bool IsCoreToggle
    {
        get
        {
            return m_CoreToggleIndex == sm_LastSelected;
        }
    }

    /// <summary>
    /// Returns 1 on the core tab and 0 otherwise. It indexes m_PopupJob, m_PopupElem and
    /// m_ToggleHighLow, so those arrays need two entries if the core tab is used.
    /// </summary>
    public int SortGuiIndex
    {
        get
        {
            return IsCoreToggle ? 1 : 0;
        }
    }

    // relationship
    public TweenAlpha   m_AlphaCardDlg;
    public TweenAlpha   m_AlphaRelationDlgObj;
    
    public UIScrollView m_SV_Relationship;
    public UILabel      m_lbRelationship;
    public TweenScale   m_TS_Relationship;

    /// <summary>
    /// Relationship prefab asset paths, indexed by tab index.
    /// </summary>
    public string[]     m_RelationshipPathList;
    /// <summary>
    /// Starts at -1 so the first ShowRelationship call always loads.
    /// </summary>
    protected int       m_RelationshipIdx = -1;

    /// <summary>
    /// One list of card kinds per SortJob value (Max lists), refilled by RefreshKinds on every
    /// rebuild.
    /// </summary>
    List<int>[]         m_Kinds;
    /// <summary>
    /// Set only by OnClick_PrepStage. It tells OnDestroy to reset the saved state instead of
    /// keeping the scroll position.
    /// </summary>
    bool                m_ExistBooks;

    protected GameObject m_RelationshipGuiObj = null;
    public GameObject    m_RelationshipBtnObj;

    protected NBookMode m_BookMode = NBookMode.Books;

    protected override void Awake()
    {
        base.Awake();

        // singleton
        sm_Instance = this;
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        SetEditorGui();

        // A first visit opens tab 0.
        if (sm_LastSelected < 0)
            sm_LastSelected = 0;

        // Runs while m_InitFlag is still true, so the localizer Init calls happen and popup Set
        // calls cannot trigger rebuilds.
        InitSortGui();

        // If this raises OnChange_Toggle, that call returns early because of m_InitFlag.
        if (m_Toggles != null && sm_LastSelected < m_Toggles.Length && m_Toggles[sm_LastSelected] != null)
            m_Toggles[sm_LastSelected].value = true;

        // The flag must be cleared before UpdateGuiByChange, which does nothing while it is set.
        m_InitFlag = false;
        UpdateGuiByChange();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // singleton
        sm_Instance = null;

        // Leaving through the prep stage discards the tab, scroll and filters. Any other exit
        // keeps them and saves the current scroll value.
        if (m_ExistBooks)
        {
            sm_LastSelected = -1;
            sm_LastScrollVertical = 0.0f;
            SortJobT = SortJob.AllJob;
            SortElem = SortElemental.AllElemental;
        }
        else if (m_UIScrollView != null && m_UIScrollView.verticalScrollBar != null)
            sm_LastScrollVertical = m_UIScrollView.verticalScrollBar.value;
    }

    /// <summary>
    /// Shows m_EditorVisible objects only in the editor or for users whose type is QA or above;
    /// otherwise it hides them.
    /// </summary>
    void SetEditorGui()
    {
        if (m_EditorVisible == null)
            return;

        // editor
        bool isVisible   = false;

        if (Application.isEditor == true)
            isVisible = true;

        if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.m_UserType >= UserType.QA)
            isVisible = true;

        for (int i = 0  ; i < m_EditorVisible.Length ; ++i)
        {
            GameObject go = m_EditorVisible[i];

            if (go == null)
                continue;

            go.SetActive(isVisible);
        }
    }

    void InitSortGui()
    {
        // Only the widget set for the current tab kind is synced; the other set keeps whatever it
        // last showed.
        int index = SortGuiIndex;

        if (m_PopupJob != null)
        {
            // The popup localizers are initialised only during Start.
            if (m_InitFlag)
            {
                foreach (var popup in m_PopupJob)
                {
                    if (popup == null)
                        continue;

                    NGUIPopupListI2Localize I2 = popup.GetComponent<NGUIPopupListI2Localize>();
                    if (I2 != null)
                        I2.Init();
                }
            }

            if (m_PopupJob[index] != null)
            {
                string s = string.Empty;
                int nSelectedIndex = (int)sm_SortJob;

                // The enum value is the item position, e.g. sm_SortJob = Mage (4) selects
                // items[4]. An index outside the list leaves the popup as it was.
                if (m_PopupJob[index].items.Count > nSelectedIndex && nSelectedIndex >= 0)
                    s = m_PopupJob[index].items[nSelectedIndex];

                if (string.IsNullOrEmpty(s) == false)
                    m_PopupJob[index].Set(s, true);
            }
        }

        if (m_PopupElem != null)
        {
            if (m_InitFlag)
            {
                foreach (var popup in m_PopupElem)
                {
                    if (popup == null)
                        continue;

                    NGUIPopupListI2Localize I2 = popup.GetComponent<NGUIPopupListI2Localize>();
                    if (I2 != null)
                        I2.Init();
                }
            }

            if (m_PopupElem[index] != null)
            {
                string s = string.Empty;
                int nSelectedIndex = (int)sm_SortElem;

                if (m_PopupElem[index].items.Count > nSelectedIndex && nSelectedIndex >= 0)
                    s = m_PopupElem[index].items[nSelectedIndex];

                if (string.IsNullOrEmpty(s) == false)
                    m_PopupElem[index].Set(s, true);
            }
        }

        if (m_ToggleHighLow != null && m_ToggleHighLow[index] != null)
            m_ToggleHighLow[index].value = HighLow;
    }
    
    /// <summary>
    /// Rebuilds m_Kinds for the current tab and filters. Existing lists are cleared and reused. If
    /// the data manager or the book (id = tab + 1, e.g. tab 0 → book 1) is missing, every list
    /// stays empty and the screen shows the no-hero object.
    /// </summary>
    void RefreshKinds()
    {
        if (m_Kinds == null)
            m_Kinds = new List<int>[(int)SortJob.Max];
        for (int i = 0 ; i < (int)SortJob.Max ; ++i)
        {
            if (m_Kinds[i] == null)
                m_Kinds[i] = new List<int>();
            m_Kinds[i].Clear();
        }

        if (NDataManager.sm_Instance == null)
            return;

        NBookInfoData bookInfo = NDataManager.sm_Instance.FindBookInfoData(sm_LastSelected + 1);
        if (bookInfo == null)
            return;

        // sorting
        switch (sm_SortJob)
        {
            // King, Executor and Epic come from dedicated lists on the book and are copied whole.
            case SortJob.King:
                if (bookInfo.m_King.Count > 0)
                    m_Kinds[(int)sm_SortJob].AddRange(bookInfo.m_King);
                break;

            case SortJob.Executor:
                if (bookInfo.m_Executor.Count > 0)
                    m_Kinds[(int)sm_SortJob].AddRange(bookInfo.m_Executor);
                break;

            case SortJob.Epic:
                if (bookInfo.m_Epic.Count > 0)
                    m_Kinds[(int)sm_SortJob].AddRange(bookInfo.m_Epic);
                break;

            // These jobs are filtered out of the book's normal list by matching the enum name to
            // the card's job type name, skipping kinds already added.
            case SortJob.Warrior:
            case SortJob.Mage:
            case SortJob.Hunter:
            case SortJob.Core:
                {
                    foreach (var kind in bookInfo.m_Normal)
                    {
                        NCardData cardData = NDataManager.sm_Instance.FindCardDataByKind(kind);
                        if (cardData == null)
                            continue;

                        string jobStr   = sm_SortJob.ToString();
                        string typeStr  = cardData.m_JobType.ToString();

                        if (string.Equals(jobStr, typeStr) == false)
                            continue;

                        if (m_Kinds[(int)sm_SortJob].Contains(kind) == false)
                            m_Kinds[(int)sm_SortJob].Add(kind);
                    }
                }
                break;

            // AllJob: fills every group. Each normal kind goes to the first job from Warrior
            // upward whose name matches its job type, and no further, so a kind lands in one group
            // at most.
            default:
                {
                    if (bookInfo.m_King.Count > 0)
                        m_Kinds[(int)SortJob.King].AddRange(bookInfo.m_King);

                    if (bookInfo.m_Executor.Count > 0)
                        m_Kinds[(int)SortJob.Executor].AddRange(bookInfo.m_Executor);

                    if (bookInfo.m_Epic.Count > 0)
                        m_Kinds[(int)SortJob.Epic].AddRange(bookInfo.m_Epic);

                    foreach (var kind in bookInfo.m_Normal)
                    {
                        NCardData cardData = NDataManager.sm_Instance.FindCardDataByKind(kind);
                        if (cardData == null)
                            continue;

                        for (SortJob job = SortJob.Warrior; job < SortJob.Max; ++job)
                        {
                            string jobStr   = job.ToString();
                            string typeStr  = cardData.m_JobType.ToString();

                            if (string.Equals(jobStr, typeStr) == false)
                                continue;

                            if (m_Kinds[(int)job].Contains(kind) == false)
                                m_Kinds[(int)job].Add(kind);
                            break;
                        }
                    }
                }
                break;
        }

        // The elemental filter runs after the job grouping. It removes any kind whose card data is
        // missing or whose attribute name differs. j advances only when a kind is kept, because
        // RemoveAt shifts the rest down: in [a, b, c], removing b at j = 1 puts c at index 1,
        // which is checked next.
        if (sm_SortElem == SortElemental.AllElemental)
            return;

        // sorting
        for (int i = 0 ; i < (int)SortJob.Max ; ++i)
        {
            int j = 0;
            while (j < m_Kinds[i].Count)
            {
                int kind = m_Kinds[i][j];
                NCardData cardData = NDataManager.sm_Instance.FindCardDataByKind(kind);
                if (cardData == null)
                {
                    m_Kinds[i].RemoveAt(j);
                    continue;
                }

                string jobStr   = sm_SortElem.ToString();
                string typeStr  = cardData.m_Attribute.ToString();

                if (string.Equals(jobStr, typeStr) == false)
                {
                    m_Kinds[i].RemoveAt(j);
                    continue;
                }

                ++j;
            }
        }
    }

    /// <summary>
    /// Refreshes the contents of the active card groups in place, without rebuilding m_Kinds or the
    /// layout.
    /// </summary>
    public void UpdateGuiBySession()
    {
        if (m_InitFlag)
            return;

        if (m_UITable == null)
            return;

        var childs = m_UITable.GetComponentsInChildren<NBookCardGroupGui>();
        if (childs == null)
            return;

        foreach (var child in childs)
        {
            if (child == null)
                continue;

            if (child.gameObject.activeSelf == false)
                continue;

            child.UpdateChild();
        }
    }

    /// <summary>
    /// Like UpdateGuiBySession, but it only calls UpdateGrade, so a direction change re-sorts
    /// grades without regrouping.
    /// </summary>
    public void UpdateGuiHighLow()
    {
        if (m_InitFlag)
            return;

        var childs = m_UITable.GetComponentsInChildren<NBookCardGroupGui>();
        if (childs == null)
            return;

        foreach (var child in childs)
        {
            if (child == null)
                continue;

            if (child.gameObject.activeSelf == false)
                continue;

            child.UpdateGrade();
        }
    }

    /// <summary>
    /// Full rebuild: it returns every group to the hide pool, recomputes m_Kinds, and takes one
    /// pooled group per non-empty SortJob list in enum order.
    /// </summary>
    public void UpdateGuiByChange()
    {
        if (m_InitFlag)
            return;

        if (m_UITable == null || m_HideGroup == null)
            return;
        // All pooled groups return to m_HideGroup first, so groups emptied by a filter change
        // disappear.
        NGuiBase.UnActiveChildAll(m_HideGroup, m_UITable.transform);

        RefreshKinds();
        bool hasChild = false;
        for (int i = 0 ; i < (int)SortJob.Max ; ++i)
        {
            if (m_Kinds[i].Count <= 0)
                continue;

            hasChild = true;

            GameObject go = NGuiBase.GetUnActiveChild<NBookCardGroupGui>(m_HideGroup, m_Child);
            if (go == null)
                continue;

            go.SetActive(true);
            go.transform.parent = m_UITable.transform;
            // The name encodes the SortJob index, e.g. Mage gives "4CardGroup".
            go.name = string.Format("{0}CardGroup", i);

            NBookCardGroupGui bookCardGroupGui = go.GetComponent<NBookCardGroupGui>();
            if (bookCardGroupGui == null)
                continue;

            bookCardGroupGui.UpdateGui(m_HideCard, m_Kinds[i].ToArray(), (SortJob)i);
        }
        // The no-hero notice shows only when every list came back empty.
        if (m_NotExistHero != null)
            m_NotExistHero.SetActive(hasChild == false);
        m_UITable.Reposition();
        if (m_UIScrollView != null)
        {
            // The view resets to the top first, then the saved scroll value is applied. Zeroing it
            // means later rebuilds, such as a filter change, start at the top.
            m_UIScrollView.ResetPosition();
            if (m_UIScrollView.verticalScrollBar != null)
                m_UIScrollView.verticalScrollBar.value = sm_LastScrollVertical;
            sm_LastScrollVertical = 0.0f;
        }
    }

    /// <summary>
    /// Returns the localized category label for a group header; AllJob and Max give an empty
    /// string.
    /// </summary>
    public static string GetJobString(SortJob type)
    {
        switch (type)
        {
            case SortJob.King:      return NUtil.Localize("Label_Book_Category_King");
            case SortJob.Executor:  return NUtil.Localize("Label_Book_Category_Executor");
            case SortJob.Epic:      return NUtil.Localize("Label_Book_Category_Epic");
            case SortJob.Warrior:   return NUtil.Localize("Label_Book_Category_Warrior");
            case SortJob.Mage:      return NUtil.Localize("Label_Book_Category_Wizard");
            case SortJob.Hunter:    return NUtil.Localize("Label_Book_Category_Hunter");
            case SortJob.Core:      return NUtil.Localize("Label_Book_Category_Core");
        }

        return string.Empty;
    }

    /// <summary>
    /// Reads the static SortElem rather than a parameter; AllElemental and Max give an empty
    /// string.
    /// </summary>
    public static string GetElementalString()
    {
        switch (SortElem)
        {
            case SortElemental.Fire:    return NUtil.Localize("Label_Elemental_Fire");
            case SortElemental.Water:   return NUtil.Localize("Label_Elemental_Water");
            case SortElemental.Wind:    return NUtil.Localize("Label_Elemental_Wind");
            case SortElemental.Earth:   return NUtil.Localize("Label_Elemental_Earth");
            case SortElemental.Dark:    return NUtil.Localize("Label_Elemental_Dark");
            case SortElemental.Light:   return NUtil.Localize("Label_Elemental_Light");
            case SortElemental.Super:   return NUtil.Localize("Label_Elemental_Super");
        }

        return string.Empty;
    }

    /// <summary>
    /// Turns the selected popup text back into a SortJob by its position in items, and rebuilds
    /// only when the job actually changed.
    /// </summary>
    public void OnChange_Job()
    {
        if (m_InitFlag)
            return;

        if (m_PopupJob != null && string.IsNullOrEmpty(m_PopupJob[SortGuiIndex].value) == false)
        {
            SortJob job = (SortJob)m_PopupJob[SortGuiIndex].items.IndexOf(m_PopupJob[SortGuiIndex].value);
            if (job != sm_SortJob)
            {
                sm_SortJob = job;
                UpdateGuiByChange();
            }
        }
    }

    /// <summary>
    /// Same as OnChange_Job, for the elemental popup.
    /// </summary>
    public void OnChange_Elem()
    {
        if (m_InitFlag)
            return;

        if (m_PopupElem != null && string.IsNullOrEmpty(m_PopupElem[SortGuiIndex].value) == false)
        {
            SortElemental elem = (SortElemental)m_PopupElem[SortGuiIndex].items.IndexOf(m_PopupElem[SortGuiIndex].value);
            if (elem != sm_SortElem)
            {
                sm_SortElem = elem;
                UpdateGuiByChange();
            }
        }
    }

    /// <summary>
    /// Copies the toggle state into HighLow and regrades only; m_Kinds is left as is.
    /// </summary>
    public void OnChange_HighLow()
    {
        if (m_InitFlag)
            return;

        if (m_ToggleHighLow != null && m_ToggleHighLow[SortGuiIndex].value != HighLow)
        {
            HighLow = m_ToggleHighLow[SortGuiIndex].value;
            UpdateGuiHighLow();
        }
    }

    /// <summary>
    /// Acts only when a different tab is switched on; the event from the tab being switched off is
    /// ignored.
    /// </summary>
    public void OnChange_Toggle(int index)
    {
        if (m_InitFlag)
            return;

        if (m_Toggles              != null       && 
            index                  <  m_Toggles.Length   &&
            m_Toggles[index]       != null       && 
            m_Toggles[index].value == true       &&
            sm_LastSelected        != index)
        {
            // The relationship toggle is read before the switch, so an open relationship view
            // stays open on the new tab.
            bool isR = false;
            UIToggle tg = null;
            if (m_RelationshipBtnObj != null)
            {
                tg = m_RelationshipBtnObj.GetComponent<UIToggle>();
            }
            if (tg != null)
            {
                isR = tg.value;
            }

            sm_LastSelected = index;
            // The core tab clears both filters, re-syncs its own widget set and always returns to
            // the card view.
            if (IsCoreToggle)
            {
                SortJobT = SortJob.AllJob;
                SortElem = SortElemental.AllElemental;
                InitSortGui();
                isR = false;
            }
            // The list is rebuilt for the new tab before the relationship view is updated, and the
            // relationship button is hidden only on the core tab.
            UpdateGuiByChange();
            UpdateRelationship(isR);
            if (IsCoreToggle)
            {
                m_RelationshipBtnObj.gameObject.SetActive(false);
            }
            else
            {
                m_RelationshipBtnObj.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Marks a deliberate exit so OnDestroy resets the saved tab, scroll and filters, then asks the
    /// books manager to change stage.
    /// </summary>
    public void OnClick_PrepStage()
    {
        m_ExistBooks = true;

        if (NGameBooksManager.sm_Instance)
            NGameBooksManager.sm_Instance.ChangeToPreSceneStage();
    }

    /// <summary>
    /// Jumps straight to a tab index with cleared filters, without going through m_Toggles.
    /// </summary>
    public void OnClick_EditorGroup(int index)
    {
        if (m_InitFlag)
            return;

        sm_LastSelected = index;
        SortJobT = SortJob.AllJob;
        SortElem = SortElemental.AllElemental;
        InitSortGui();
        UpdateGuiByChange();
    }

    public void OnToggle_Relationship(UIToggle tg)
    {
        if (tg != null)
        {
            UpdateRelationship(tg.value);
        }
    }

    /// <summary>
    /// True fades the card list out and the relationship view in, then loads the prefab for the
    /// first tab toggle that is on (0 if none). False sets Books mode and reverses the fades. Each
    /// branch swaps the label to a different localized key.
    /// </summary>
    public void UpdateRelationship(bool isRelationship)
    {
        if (isRelationship == true)
        {
            ShowAlphaCardDlg(false);
            ShowRelationDlgObj(true);

            int idx = 0;
            if (m_Toggles != null)
            {
                for (int i = 0; i < m_Toggles.Length; ++i)
                {
                    if (m_Toggles[i].value == true)
                    {
                        idx = i;
                        break;
                    }
                }
            }
            m_BookMode = NBookMode.Relations;
            ShowRelationship(idx);
            if (m_lbRelationship != null)
            {
                m_lbRelationship.text = NUtil.Localize("Label_HeroBook");
            }
        }
        else
        {
            m_BookMode = NBookMode.Books;

            ShowAlphaCardDlg(true);
            ShowRelationDlgObj(false);

            if (m_lbRelationship != null)
            {
                m_lbRelationship.text = NUtil.Localize("Label_HeroRelations");
            }
        }
    }

    /// <summary>
    /// The fade starts from the sprite's current alpha, so a reversal in mid-fade continues without
    /// a jump. Without a sprite it starts from the opposite end. Setting tweenFactor to 0 and
    /// enabling the tween restarts it.
    /// </summary>
    private void ShowAlphaCardDlg(bool show)
    {
        if (m_AlphaCardDlg == null)
            return;

        var sprite = m_AlphaCardDlg.GetComponent<UISprite>();
        if (sprite != null)
        {
            m_AlphaCardDlg.from = sprite.alpha;
        }
        else
        {
            m_AlphaCardDlg.from = show ? 0f : 1f;
        }
        m_AlphaCardDlg.to = show ? 1f : 0f;
        m_AlphaCardDlg.tweenFactor = 0.0f;
        m_AlphaCardDlg.enabled = true;
    }

    /// <summary>
    /// Same fade logic as ShowAlphaCardDlg, for the relationship view.
    /// </summary>
    private void ShowRelationDlgObj(bool show)
    {
        if (m_AlphaRelationDlgObj == null)
            return;

        var sprite = m_AlphaRelationDlgObj.GetComponent<UISprite>();
        if (sprite != null)
        {
            m_AlphaRelationDlgObj.from = sprite.alpha;
        }
        else
        {
            m_AlphaRelationDlgObj.from = show ? 0f : 1f;
        }
        m_AlphaRelationDlgObj.to = show ? 1f : 0f;
        m_AlphaRelationDlgObj.tweenFactor = 0.0f;
        m_AlphaRelationDlgObj.enabled = true;
    }

    private void ShowRelationship(int relationshipIdx)
    {
        // Reselecting the same index keeps the current instance. The index is stored before the
        // bounds check, so an out-of-range index is also remembered.
        if (m_RelationshipIdx == relationshipIdx)
            return;
        m_RelationshipIdx = relationshipIdx;

        // Only one relationship instance exists at a time; the previous one is destroyed before
        // the next is loaded.
        if (m_RelationshipGuiObj != null)
        {
            GameObject.Destroy(m_RelationshipGuiObj);
            m_RelationshipGuiObj = null;
        }

        if (m_RelationshipPathList == null || relationshipIdx >= m_RelationshipPathList.Length)
            return;
        GameObject guiObj = AssetLoader.LoadAsset<GameObject>(m_RelationshipPathList[m_RelationshipIdx], true, GameLoad.CachingType.Mortality_LoadStep);
        if (guiObj == null || m_SV_Relationship == null)
            return;

        // The instance is parented under the scroll view. Its drag component is pointed at that
        // scroll view so dragging scrolls it, and then the view is placed at a fixed local offset.
        m_RelationshipGuiObj = NGuiBase.AddChild(m_SV_Relationship.gameObject, guiObj, false);
        UIDragScrollView dragScrollView = m_RelationshipGuiObj.GetComponent<UIDragScrollView>();
        if (dragScrollView != null)
        {
            dragScrollView.scrollView = m_SV_Relationship;
        }
        m_SV_Relationship.transform.localPosition = new Vector3(0, -225, 0);
    }

}
