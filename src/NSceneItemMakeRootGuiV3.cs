/*
 * Drives the item-combine screen. Category, filter and grade toggles and a grade popup choose
 * which recipes from a snapshot of the data manager's combine map appear in the list. A history
 * stack of recipe indices decides which recipe the detail or tree panel shows. The selection state
 * (page, filter, grade, sort ability and selected recipe) lives on NItemInven.sm_Instance: this
 * class writes it, rebuilds from it, and resets it in OnDestroy when no session action is pending.
 * A combine send clears SendDirty and starts a session coroutine. When OnStart_Direct is called
 * with the result, Update counts down the cutscene and then opens the result dialog and re-enables
 * sending.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using CinemaDirector;

public class NSceneItemMakeRootGuiV3 : NSceneRootGuiBase
{
    /// <summary>
    /// Assigned in Awake and set back to null in OnDestroy.
    /// </summary>
    public static NSceneItemMakeRootGuiV3 sm_Instance;

    /// <summary>
    /// Indexed by category bucket: 0 weapon, 1 armor, gloves or shoes, 2 ring or necklace, 3
    /// anything else. UpdatePossibleCombineCategory switches these on.
    /// </summary>
    public UnityEngine.GameObject[] m_NewMarks = null;

    public UIToggle[] m_tgCategory = null;
    public UIToggle[] m_tgFilter = null;
    public UIToggle[] m_tgGrade = null;
    public UIPopupList m_Sort = null;
    [HideInInspector]
    protected bool m_bGuiUpdate = false;

    public NItemCombineListGui m_ListGui = null;
    public NItemCombineObject m_Detail = null;
    public NItemCombineFrame m_TreeView = null;
    public GameObject m_NoneData = null;
    public UIButton m_CombineButton = null;
    public UILabel m_CombineGold = null;
    public UIButton m_PrepButton = null;

    public Cutscene m_DirectCutscene = null;
    public GameObject m_DirectObj = null;
    public NItemCombineResultDlg m_ResultDlg = null;

    [HideInInspector]
    public MakeItemSort[] WeapoinSort = new MakeItemSort[] { MakeItemSort.Grade, MakeItemSort.Attack, MakeItemSort.Magic, MakeItemSort.Critical };
    [HideInInspector]
    public MakeItemSort[] AmorSort = new MakeItemSort[] { MakeItemSort.Grade, MakeItemSort.Defence, MakeItemSort.Regist, MakeItemSort.Life };
    [HideInInspector]
    public MakeItemSort[] AccessoriesSort = new MakeItemSort[] { MakeItemSort.Grade, MakeItemSort.Attack, MakeItemSort.Magic, MakeItemSort.Defence, MakeItemSort.Regist, MakeItemSort.Life, MakeItemSort.Mana, MakeItemSort.Critical };
    [HideInInspector]
    public MakeItemSort[] EtcSort = new MakeItemSort[] { MakeItemSort.Grade, MakeItemSort.DevilCristal, MakeItemSort.HeroItem };
    /// <summary>
    /// Its order must match the order of m_SortName and the popup items. InitPoupList appends in
    /// this order, and UpdateCombineDataSort maps a popup position back through GradeSort[find], so
    /// position 2 gives Legend. Rare is not listed, so its case in InitPoupList is never reached.
    /// </summary>
    [HideInInspector]
    public NCombineGrade[] GradeSort = new NCombineGrade[] { NCombineGrade.All, NCombineGrade.Myth, NCombineGrade.Legend, NCombineGrade.Hero };

    [HideInInspector]
    private List<string> m_WeapoinSortName = new List<string>();
    [HideInInspector]
    private List<string> m_AmorSortName = new List<string>();
    [HideInInspector]
    private List<string> m_AccessoriesSortName = new List<string>();
    [HideInInspector]
    private List<string> m_EtcSortName = new List<string>();
    /// <summary>
    /// Filled by InitPoupList in parallel with the popup's items. SetPopupList indexes it by the
    /// position of the current grade in GradeSort.
    /// </summary>
    [HideInInspector]
    private List<string> m_SortName = new List<string>();

    /// <summary>
    /// A stack of m_ItemCombineIndex values, with the top one on screen. PushHistory skips a value
    /// equal to the current top, and the three change handlers and a first SetCombineData clear it.
    /// </summary>
    [HideInInspector]
    public List<int> m_History = new List<int>();
    /// <summary>
    /// Set to true only by SetTreeView(0). It chooses between m_TreeView and m_Detail in
    /// UpdateCombineDetail.
    /// </summary>
    private bool isTreeVeiw = false;

    private enum DirectStep
    {
        None,
        Start,
        End
    }

    /// <summary>
    /// Set to false when a combine request is handed to the session, and set back to true only in
    /// OnEnd_Direct. While it is false, SendCombine does nothing.
    /// </summary>
    private bool m_SendDirty = true;

    public GameObject[] gradeNewMark;

    /// <summary>
    /// Resolves the top of m_History through the data manager; it returns null when the history is
    /// empty or no data manager exists.
    /// </summary>
    private NItemCombineData LastCombineData
    {
        get
        {
            NItemCombineData ret = null;
            if (NDataManager.sm_Instance != null)
            {
                if (m_History.Count > 0)
                {
                    ret = NDataManager.sm_Instance.FindItemCombineDataMap(m_History[m_History.Count - 1]);
                }
            }
            return ret;
        }
    }
    /// <summary>
    /// A snapshot of the combine map values taken in Start. Later changes to the map do not reach
    /// the list filter.
    /// </summary>
    private NItemCombineData[] Datas { get; set; }
    private NItemInstance CombinedResultInst { get; set; }

    private DirectStep Step { get; set; }
    /// <summary>
    /// Counts down in seconds from the cutscene's Duration while Step is Start.
    /// </summary>
    private float DirectDuration { get; set; }

    public bool SendDirty 
    { 
        get 
        { 
            return m_SendDirty; 
        }
        set 
        { 
            m_SendDirty = value; 
        }
    }

	protected override void Awake() 
	{
		base.Awake();
		sm_Instance = this;
	}
	
	protected override void Start() 
	{
		base.Start();

        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.SetTryItemDetailGuid(string.Empty, 0);
        }

        if(NDataManager.sm_Instance != null)
        {
            // If no data manager exists, Datas stays null and UpdateCombineDataSort returns before
            // filtering.
            Datas = NDataManager.sm_Instance.DATA_ITEMCOMBINE_MAP.Values.ToArray();
        }

        CombinedResultInst = null;
        Step = DirectStep.None;
        DirectDuration = 0.0f;

        // Must run before UpdateTab, because SetPopupList looks names up in m_SortName, which is
        // filled here.
        InitPoupList();
        
        if(gradeNewMark != null)
        {
            for(int i = 0; i < gradeNewMark.Length; i++)
            {
                if(gradeNewMark[i] != null)
                {
                    gradeNewMark[i].SetActive(false);
                }
            }
        }
        if(NItemInven.sm_Instance != null)
        {
            // The grade resets to All each time the screen starts, so SetPopupList selects the All
            // entry at position 0.
            NItemInven.sm_Instance.TryCombineGrade = NCombineGrade.All;
        }
        
        if(m_DirectObj != null)
        {
            m_DirectObj.SetActive(false);
        }

        UpdateTab();

        // 마지막에 peek한 데이터가 있으면, 해당 데이터로 갱신
        NItemCombineData lastComData = NItemInven.sm_Instance.SelectCombineData;
        if(lastComData == null)
        {
            lastComData = NItemInven.sm_Instance.GetFirstCombinePossibleData();
        }
        // Passing true clears the history, so the screen opens with exactly this recipe on the
        // stack, or with nothing if both lookups return null.
        SetCombineData(lastComData, true);
    }

    public void UpdateTab()
    {
        // The stored page is the default tab. A selected or first possible recipe overrides it by
        // item type; for example, a Necklace recipe gives tab 2. The chosen recipe is also written
        // back as SelectCombineData.
        int tcInex = (int)NItemInven.sm_Instance.TryCombinePage;
        int filUndex = (int)NItemInven.sm_Instance.TryCombineFilter;
        // 마지막에 peek한 데이터가 있으면, 해당 데이터로 갱신
        NItemCombineData lastComData = NItemInven.sm_Instance.SelectCombineData;

        if (lastComData == null)
        {
            lastComData = NItemInven.sm_Instance.GetFirstCombinePossibleData();
        }

        if (lastComData != null && lastComData.m_ItemData != null)
        {
            NItemInven.sm_Instance.SelectCombineData = lastComData;

            switch (lastComData.m_ItemData.m_ItemType)
            {
                case NItemType.Weapon:
                    tcInex = 0;                                         // 무기
                    break;
                case NItemType.Armor:
                case NItemType.Gloves:
                case NItemType.Shose:
                    tcInex = 1;                                         // 방어구
                    break;
                case NItemType.Ring:
                case NItemType.Necklace:
                    tcInex = 2;                                   // 악세서리
                    break;
                default:
                    tcInex = 3;                                                // 기타
                    break;
            }
        }

        // The category toggle is switched on only if the index is in range. The filter toggle and
        // popup are set only inside that same check.
        if (m_tgCategory != null && tcInex < m_tgCategory.Length && m_tgCategory[tcInex] != null)
        {
            m_tgCategory[tcInex].value = true;
            if (m_tgFilter != null && filUndex < m_tgFilter.Length && m_tgFilter[filUndex] != null)
            {
                m_tgFilter[filUndex].value = true;
            }

            SetPopupList(NItemInven.sm_Instance.TryCombinePage);
        }
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;

        if (NSession.sm_Session != null && NItemInven.sm_Instance != null)
        {
            // The selection is reset only when no session action is pending; otherwise page,
            // filter, grade and recipe survive for the next time the screen opens.
            if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_None)
            {
                NItemInven.sm_Instance.SelectCombineData = null;
                NItemInven.sm_Instance.TryCombinePage = NCombineCategory.Weapons;
                NItemInven.sm_Instance.TryCombineFilter = NCombineFilter.All;
                NItemInven.sm_Instance.TryCombineGrade = NCombineGrade.All;
            }
        }
	}
	
	protected void Update()
	{
        OnProcess_Direct();
	}

    public void SetTreeView(int tree_view)
    {
        // A value of 0 selects the tree panel and any other value selects the detail panel. The
        // top recipe is then redrawn in the chosen panel.
        isTreeVeiw = tree_view == 0;
        RefreshLastCombineData();
    }

    public void RefreshLastCombineData()
    {
        NItemCombineData lastData = LastCombineData;
        if (lastData != null)
        {
            UpdateCombineDetail(lastData, true);
        }
    }

    public void SetCombineData(int CombineDataindex)
    {
        // Index 0 is treated as no recipe and ignored.
        if(CombineDataindex == 0)
        {           
            return;
        }
        NItemCombineData combine = null;
        if (NDataManager.sm_Instance != null)
        {
            combine = NDataManager.sm_Instance.FindItemCombineDataMap(CombineDataindex);
        }
        if (combine != null)
        {
            // Pushes without clearing, so the previous recipe stays reachable through PopHistory.
            SetCombineData(combine, false);
        }
    }

    public void SetCombineData(NItemCombineData combine, bool isFirst = false)
    {
        if (isFirst)
        {
            ClearHistory();
        }
        PushHistory(combine);
    }

    private void UpdateCombineDetail(NItemCombineData combine, bool refresh = false)
    {
        int duration = 0;
        bool combin_gold_satisfied = false;
        if (NItemInven.sm_Instance != null && combine != null)
        {
            NItemInven.sm_Instance.SelectCombineData = combine;
            Dictionary<ulong, int> combineItems = new Dictionary<ulong, int>();
            // CombineCheck_I_G fills duration, which is then shown as the gold amount and compared
            // with the user's Gold. The gold check only runs when the item check passed.
            combin_gold_satisfied = combine.CombineCheck_I_G(NItemInven.sm_Instance.m_ItemMap, ref combineItems, ref duration, false);
        }

        if (NUserInstance.sm_Instance != null && combin_gold_satisfied)
        {
            combin_gold_satisfied = NUserInstance.sm_Instance.Gold >= duration;
        }

        if (m_CombineButton != null)
        {
            m_CombineButton.gameObject.SetActive(combine != null);
        }

        if (m_CombineGold != null)
        {
            m_CombineGold.text = NUtil.GetMoneyString(duration.ToString());
        }

        if (m_PrepButton != null)
        {
            // The back button is shown only when there is a recipe below the top to return to,
            // that is, when the count is above 1.
            m_PrepButton.gameObject.SetActive(m_History.Count > 1);
        }

        if (m_NoneData != null)
        {
            m_NoneData.SetActive(combine == null);
        }

        if (m_Detail != null)
        {
            // For a non-null recipe exactly one of the detail and tree panels is shown; for null,
            // both are hidden and m_NoneData is shown.
            bool enable = combine != null && !isTreeVeiw;
            m_Detail.gameObject.SetActive(enable);
            // UpdateGui runs only after SetActive has made the panel active, so a hidden panel is
            // not refreshed.
            if (m_Detail.gameObject.activeSelf)
                m_Detail.UpdateGui(combine, refresh);
        }
        if (m_TreeView != null)
        {
            bool enable = combine != null && isTreeVeiw;
            m_TreeView.gameObject.SetActive(enable);
            if (m_TreeView.gameObject.activeSelf)
                m_TreeView.UpdateItemCombine(combine, refresh);
        }
    }

    private void PushHistory(NItemCombineData combine)
    {
        if (combine != null)
        {
            // For example, with history [101, 205], pushing 205 changes nothing, while pushing 101
            // gives [101, 205, 101] and redraws.
            if (m_History.Count > 0 && m_History[m_History.Count - 1] == combine.m_ItemCombineIndex)
            {
                // 이전과 다른 데이터만 입력한다.
                return;
            }
            if (NItemInven.sm_Instance && combine != null)
            {
                NItemInven.sm_Instance.SelectCombineData = combine;
            }
            m_History.Add(combine.m_ItemCombineIndex);
            UpdateCombineDetail(combine, true);
        }
    }

    /// <summary>
    /// Drops the top entry and shows the new top. With [101, 205] it shows 101; with [101] the
    /// history empties, null is passed, and the none-data panel appears.
    /// </summary>
    public void PopHistory()
    {
        NItemCombineData combine = null;
        if (m_History.Count > 0)
        {
            int index = m_History.Count - 1;
            m_History.RemoveAt(index);
            if (m_History.Count > 0)
            {
                index = m_History.Count - 1;
                if (NDataManager.sm_Instance != null)
                {
                    combine = NDataManager.sm_Instance.FindItemCombineDataMap(m_History[index]);
                }
            }
        }
        UpdateCombineDetail(combine, true);
    }

    private void ClearHistory()
    {
        m_History.Clear();
    }

    public void OnClick_PrepStage()
    {
        if (NItemMakeManager.sm_Instance != null)
        {
            NItemMakeManager.sm_Instance.ChangeToPreSceneStage();
        }
    }

    public void OnClick_Combine()
    {
        SendCombine();
    }

    public void SendCombine()
    {
        // The SendDirty guard keeps a second request from starting while one is in flight or its
        // cutscene is playing.
        if (NItemInven.sm_Instance == null || !SendDirty)
        {
            return;
        }

        List<ulong> combineItems = null;
        int combineIndex = 0;
        int combineDuration = 0;
        // CombineCheck works from the inventory's own selection and fills the recipe index, the
        // item list and the gold cost.
        bool combineSatisfied = NItemInven.sm_Instance.CombineCheck(ref combineIndex, ref combineItems, ref combineDuration);
        if (!combineSatisfied)
        {
            return;
        }

        if (!NUserInstance.CheckWealthBalance(WealthType.Gold, combineDuration))
        {
            // When gold is short, the exchange dialog opens with the cost cast to UInt32, this
            // object and the method name SendCombine, and nothing is sent.
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (UInt32)combineDuration, this, "SendCombine", null, string.Empty);
            return;
        }

        if (NSession.sm_Session != null)
        {
            // Cleared before the coroutine starts. If there is no session, nothing is sent and the
            // flag stays true.
            SendDirty = false;
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemCombine(combineIndex, combineItems));
        }
    }

    /// <summary>
    /// Without a cutscene the result dialog opens at once and sending is re-enabled in the same
    /// call.
    /// </summary>
    public void OnStart_Direct(NItemInstance itemInst)
    {
        CombinedResultInst = itemInst;

        if (m_DirectCutscene == null)
        {
            OnEnd_Direct();
            return;
        }
        DirectDuration = m_DirectCutscene.Duration;
        // Stop before Play restarts the cutscene from the beginning even if it was already
        // running.
        m_DirectCutscene.Stop();
        m_DirectCutscene.Play();

        Step = DirectStep.Start;
    }

    private void OnProcess_Direct()
    {
        if (Step == DirectStep.None || Step == DirectStep.End)
        {
            return;
        }

        // The end needs both the timer at or below zero and the cutscene's RunningTime back at 0.
        // For example, a 3.0 second Duration at 60 frames per second needs about 180 frames before
        // the time part passes.
        DirectDuration -= Time.deltaTime;
        if (DirectDuration <= 0.0f && m_DirectCutscene != null && m_DirectCutscene.RunningTime == 0.0f)
        {
            Step = DirectStep.End;
        }

        if (Step == DirectStep.End)
        {
            OnEnd_Direct();
        }
    }

    private void OnEnd_Direct()
    {
        // The result is shown before the stored instance is cleared. Resetting SendDirty
        // afterwards allows the next combine.
        Open_ItemCombineResult(CombinedResultInst);
        CombinedResultInst = null;

        Step = DirectStep.None;
        DirectDuration = 0.0f;

        SendDirty = true;

        if (m_DirectCutscene != null)
        {
            m_DirectCutscene.Stop();
        }
    }

    public void Open_ItemCombineResult(NItemInstance itemInst)
    {
        NItemCombineResultDlg itemCombineResult = null;
        if (NManagerBase.sm_BaseInstance != null &&
            m_ResultDlg != null)
        {
            // PushDialog returns the dialog's GameObject, and the result component is taken from
            // it; if there is no manager or prefab, no dialog is shown.
            GameObject go = NManagerBase.sm_BaseInstance.PushDialog(m_ResultDlg.gameObject);
            itemCombineResult = go.GetComponent<NItemCombineResultDlg>();
        }
        if (itemCombineResult != null)
        {
            itemCombineResult.Result(itemInst);
        }
    }

    public NItemCombineObject FindItemCombineObject(int combineId)
    {
        if (m_ListGui != null)
        {
            return m_ListGui.FindItemCombineObject(combineId);
        }

        return null;
    }

    public void OnChange_Category(int index)
    {
        NCombineCategory old = NItemInven.sm_Instance.TryCombinePage;
        // Only toggle-on events for a new category do anything, so the matching toggle-off event
        // is ignored. Clearing the history, storing the page, setting the popup, rebuilding the
        // list and then re-pushing the selection happen in that order, so the history restarts
        // from the kept selection. The marks are refreshed in every case.
        if (m_tgCategory != null && index < m_tgCategory.Length && m_tgCategory[index].value)
        {
            NCombineCategory cur = (NCombineCategory)index;
            if (old != cur)
            {
                ClearHistory();
                NItemInven.sm_Instance.TryCombinePage = cur;
                SetPopupList(cur);
                UpdateCombineDataSort(true);
                if (NItemInven.sm_Instance.SelectCombineData != null)
                {
                    SetCombineData(NItemInven.sm_Instance.SelectCombineData, false);
                }
                else
                {
                    UpdateCombineDetail(null, true);
                }
            }
        }
        UpdatePossibleCombineCategory();
    }

    public void OnChange_Grade(int index)
    {
        NCombineGrade old = NItemInven.sm_Instance.TryCombineGrade;
        // Works like OnChange_Category but for grade, and it does not touch the popup.
        if (m_tgGrade != null && index < m_tgGrade.Length && m_tgGrade[index].value)
        {
            NCombineGrade cur = (NCombineGrade)index;
            if (old != cur)
            {
                ClearHistory();
                NItemInven.sm_Instance.TryCombineGrade = cur;
                UpdateCombineDataSort(true);
                if (NItemInven.sm_Instance.SelectCombineData != null)
                {
                    SetCombineData(NItemInven.sm_Instance.SelectCombineData, false);
                }
                else
                {
                    UpdateCombineDetail(null, true);
                }
            }
        }
        UpdatePossibleCombineCategory();
    }

    public void OnChage_Filter(int index)
    {
        NCombineFilter old = NItemInven.sm_Instance.TryCombineFilter;
        // Changing the filter rebuilds the list but keeps the history and the recipe currently
        // shown.
        if (m_tgFilter != null && index < m_tgFilter.Length && m_tgFilter[index].value)
        {
            NCombineFilter cur = (NCombineFilter)index;
            if (old != cur)
            {
                NItemInven.sm_Instance.TryCombineFilter = cur;
                UpdateCombineDataSort(true);
            }
        }
        UpdatePossibleCombineCategory();
    }

    public void UpdatePossibleCombineCategory()
    {
        // All marks are switched off first, so a category whose possible recipes are gone loses
        // its mark.
        if (m_NewMarks != null)
        {
            for (int i = 0; i < m_NewMarks.Length; i++)
            {
                if (m_NewMarks[i] != null)
                {
                    m_NewMarks[i].SetActive(false);
                }
            }

            List<NItemInven.NItemCombineNotify> combines = null;
            if (NItemInven.sm_Instance != null)
            {
                combines = NItemInven.sm_Instance.ItemCombinePossibleList;
            }

            bool[] find = new bool[4];

            if (combines != null && NDataManager.sm_Instance != null)
            {
                for (int i = 0; i < combines.Count; i++)
                {
                    if (combines[i] == null || combines[i].m_ItemCombine == null)
                        continue;

                    NItemData data = combines[i].m_ItemCombine.m_ItemData;
                    if (data == null)
                        continue;

                    // Uses the same type-to-bucket mapping as UpdateTab, so every item type lands
                    // in one of the buckets 0 to 3.
                    int index = -1;
                    switch(data.m_ItemType)
                    {
                        case NItemType.Weapon:
                            index = 0;                                          // 무기
                            break;
                        case NItemType.Armor:
                        case NItemType.Gloves:
                        case NItemType.Shose:
                            index = 1;                                          // 방어구
                            break;
                        case NItemType.Ring:
                        case NItemType.Necklace:
                            index = 2;                                          // 악세서리
                            break;
                        default:
                            index = 3;                                          // 기타
                            break;
                    }
                    if (index >= 0 && m_NewMarks[index] != null)
                    {
                        m_NewMarks[index].SetActive(true);              // new mark ON
                    }
                }
            }
        }
    }

    public void InitPoupList()
    {
        if (m_Sort == null)
        {
            return;
        }

        // Entries are appended in GradeSort order and empty strings are skipped. With All, Myth,
        // Legend and Hero, that gives four entries at positions 0 to 3, matching GradeSort.
        for (int i = 0; i < GradeSort.Length; i++)
        {
            NCombineGrade grade = GradeSort[i];
            string str = string.Empty;
            switch (grade)
            {
                case NCombineGrade.All:
                    {
                        str = NUtil.Localize("Item_Type_All");
                        break;
                    }
                case NCombineGrade.Myth:
                    {
                        str = NUtil.Localize("Label_Item_Grade_6");
                        break;
                    }
                case NCombineGrade.Legend:
                    {
                        str = NUtil.Localize("Label_Item_Grade_5");
                        break;
                    }
                case NCombineGrade.Hero:
                    {
                        str = NUtil.Localize("Label_Item_Grade_4");
                        break;
                    }
                case NCombineGrade.Rare:
                    {
                        str = NUtil.Localize("Label_Item_Grade_3");
                        break;
                    }
            }
            if (string.IsNullOrEmpty(str))
            {
                continue;
            }

            m_SortName.Add(str);
            m_Sort.AddItem(str);
        }
    }

    public void SetPopupList(NCombineCategory category)
    {
        if (m_Sort == null)
        {
            return;
        }

        // 등급셋
        if (m_SortName != null)
        {
            NCombineGrade sort = NCombineGrade.All;
            if (NItemInven.sm_Instance != null)
            {
                sort = NItemInven.sm_Instance.TryCombineGrade;
            }

            // The position of the current grade in GradeSort is also its position in m_SortName
            // when no name was skipped.
            int find = Array.FindIndex(GradeSort, s => s == sort);
            if (find >= 0 && find < m_SortName.Count)
            {
                SetSortAbility(m_SortName[find]);
            }
        }

        switch (category)
        {
            case NCombineCategory.Weapons:
                {
                    if (WeapoinSort != null)
                    {
                        // Each category sets the sort ability to the first element of its array.
                        SetSortAbility(WeapoinSort[0]);
                    }
                    break;
                }
            case NCombineCategory.Armors:
                {
                    if (AmorSort != null)
                    {
                        SetSortAbility(AmorSort[0]);
                    }
                    break;
                }
            case NCombineCategory.Accessory:
                {
                    if (AccessoriesSort != null)
                    {
                        SetSortAbility(AccessoriesSort[0]);
                    }
                    break;
                }
            case NCombineCategory.Etc:
                {
                    if (EtcSort != null)
                    {
                        SetSortAbility(EtcSort[0]);
                    }
                    break;
                }
        }
    }
    public void SetSortAbility(string sortAbility)
    {
        // The popup is set only if it already contains that exact string.
        if (m_Sort != null &&
            m_Sort.items.Find(s => s.Equals(sortAbility)) != null)
        {
            m_Sort.Set(sortAbility, true);
        }
    }
    public void SetSortAbility(MakeItemSort sort)
    {
        if (NItemInven.sm_Instance != null)
        {
            if (NItemInven.sm_Instance.TryCombineAbility != sort)
            {
                NItemInven.sm_Instance.TryCombineAbility = sort;
            }
        }
    }

    public void UpdateCombineDataSort(bool refresh = false)
    {
        if (NItemInven.sm_Instance == null)
        {
            return;
        }
        // When the inventory is dirty, a full item list reload starts and the list is not rebuilt
        // on this call.
        if (NItemInven.sm_Instance.Dirty)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemListAll());
            return;
        }

        if (m_Sort != null && !string.IsNullOrEmpty(m_Sort.value))
        {
            // The popup's current text is mapped back to a grade through its position. If that
            // grade differs from the stored one, the history and selection are dropped and the
            // detail panel is shown empty.
            int find = m_Sort.items.IndexOf(m_Sort.value);
            NCombineGrade grade = NItemInven.sm_Instance.TryCombineGrade;
            if (find >= 0 && GradeSort != null && find < GradeSort.Length)
            {
                NCombineGrade cur = GradeSort[find];
                if (grade != cur)
                {
                    ClearHistory();
                    NItemInven.sm_Instance.SelectCombineData = null;
                    NItemInven.sm_Instance.TryCombineGrade = cur;
                    UpdateCombineDetail(null, true);
                }
            }
        }

        if (Datas == null)
        {
            return;
        }

        // Only HBoxLottery and DBoxLottery recipes match the Etc page. Other types fall outside
        // every case, so unlike the bucket used by UpdateTab they never appear in the list. For
        // example, a Ring recipe is listed only when the page is Accessory.
        NItemCombineData[] resultsort = Array.FindAll<NItemCombineData>(Datas, s => 
        {
            bool match = false;
            if (s.m_ItemData != null)
            {
                switch (s.m_ItemData.m_ItemType)
                {
                    case NItemType.Weapon:
                        match = NItemInven.sm_Instance.TryCombinePage == NCombineCategory.Weapons;                    // 무기
                        break;
                    case NItemType.Armor:
                    case NItemType.Gloves:
                    case NItemType.Shose:
                        match = NItemInven.sm_Instance.TryCombinePage == NCombineCategory.Armors;                    // 방어구
                        break;
                    case NItemType.Ring:
                    case NItemType.Necklace:
                        match = NItemInven.sm_Instance.TryCombinePage == NCombineCategory.Accessory;                    // 악세서리
                        break;
                    case NItemType.HBoxLottery:
                    case NItemType.DBoxLottery:
                        match = NItemInven.sm_Instance.TryCombinePage == NCombineCategory.Etc;                    // 기타
                        break;
                }
            }
            if (!match)
            {
                return false;
            }
            return true; });

        List<NItemCombineData> searchDatas = new List<NItemCombineData>();
        // Any category with at least one recipe is filtered into the list.
        if (resultsort != null && resultsort.Length > 0)
        {
            // combineItems is reused and cleared for each recipe. combineGold is overwritten on
            // each call and is not read here.
            Dictionary<ulong, int> combineItems = new Dictionary<ulong, int>();
            int combineGold = 0;
            switch (NItemInven.sm_Instance.TryCombineFilter)
            {
                case NCombineFilter.Possible:
                    {
                        foreach (NItemCombineData combine in resultsort)
                        {
                            if (combine == null || combine.m_ItemData == null)
                            {
                                continue;
                            }

                            combineItems.Clear();
                            // 해당 조합을 통해 item 생산이 가능한지 여부
                            if (combine.CombineCheck_I_G(NItemInven.sm_Instance.m_ItemMap, ref combineItems, ref combineGold, false))
                            {
                                searchDatas.Add(combine);
                            }
                        }
                        break;
                    }
                case NCombineFilter.Possesion:
                    {
                        foreach (NItemCombineData combine in resultsort)
                        {
                            if (combine == null || combine.m_ItemData == null)
                            {
                                continue;
                            }

                            combineItems.Clear();
                            // 소지 여부 - 해당 조합에 필요한 item이 최소 1개 이상 소지하고 있을 경우.
                            if (combine.CombinePossesion(NItemInven.sm_Instance.m_ItemMap, ref combineItems))
                            {
                                searchDatas.Add(combine);
                            }
                        }
                        break;
                    }
                default:
                    {
                        foreach (NItemCombineData combine in resultsort)
                        {
                            if (combine == null || combine.m_ItemData == null)
                            {
                                continue;
                            }

                            searchDatas.Add(combine);
                        }
                        break;
                    }
            }
        }

        // The list is always refreshed, even with an empty array, which clears the old entries.
        if (m_ListGui != null && searchDatas != null)
        {
            m_ListGui.UpdateGui(searchDatas.ToArray(), refresh);
        }
    }

    public bool IsPresentCut()
    {
        // Reports whether the combine cutscene is currently playing.
        if (m_DirectCutscene != null && m_DirectCutscene.IsPlaying)
        {
            return true;
        }
        return false;
    }


}
