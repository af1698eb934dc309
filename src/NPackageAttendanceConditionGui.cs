/*
 * Drives one reward row whose get control is shown in one of three ways by SetGetButtonState: a
 * disabled marker, a get button or completion text. A row is set up in one of two ways.
 * UpdateGui(index, step) sets it up for an attendance step: it shows the day, builds the reward
 * icons and checks the user's attendance info. Init(archiveData) sets it up for an achievement: it
 * builds icons from the first reward and reads the achievement state, but only if the package held
 * by the advantage panel has a cash product entry. The parameterless UpdateGui repeats the
 * attendance check using the stored step, and OnClick_Get sends the check for the info found last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NPackageAttendanceConditionGui : MonoBehaviour
{
    public UILabel m_TxName = null;
    public GameObject m_ObjGet = null;
    public GameObject m_ObjGetDisable = null;
    public UILabel m_TxGetComplete = null;

    public UIGrid m_GridReward = null;
    public NPackageRewardGui m_rewardGuiPrefab = null;
    List<NPackageRewardGui> m_rewardList = new List<NPackageRewardGui>();

    private NAchieveData m_ArchiveData = null;

    private int m_Index = 0;

    /// <summary>
    /// These are stored by UpdateGui(uint, step) so the parameterless overload can refresh the row.
    /// They stay unset for rows set up through Init, and for those rows the refresh does nothing.
    /// </summary>
    private uint m_AttendanceIndex;
    private NAttendanceData.NAttendanceStepData m_AttendanceStepData;

    private void Awake()
    {

    }

    /// <summary>
    /// The row starts at state 0 and changes only when the user has info for this attendance index
    /// and has reached this step's day. It becomes state 2 if the check list holds this index and
    /// day; otherwise it becomes state 1 if the day equals Attendence and today's reward is not yet
    /// taken. Example: with Day 3, Attendence 3, TodayRewarded false and no check entries, day 3
    /// gets state 1, while days 2 and 4 stay at 0.
    /// </summary>
    private void UpdateRewardRuby(uint AttendanceIndex, NAttendanceData.NAttendanceStepData stepData)
    {
        SetGetButtonState(0);
        // The info found here is kept for OnClick_Get; it is null when the user has none for this
        // index.
        m_NetAttendenceInfo = NUserInstance.sm_Instance.FindAttendenceInfo(AttendanceIndex);
        if (m_NetAttendenceInfo != null && stepData.m_Day <= m_NetAttendenceInfo.Day)
        {
            bool GetComplete = false;
            foreach (var item in NUserInstance.sm_Instance.m_AttendenceCheckList)
            {
                if (AttendanceIndex == item.AttendenceIndex)
                {
                    GetComplete = false;
                    if (stepData.m_Day == item.Day)
                    {
                        GetComplete = true;
                        SetGetButtonState(2);
                        break;
                    }
                }
            }

            if ( (!GetComplete) && (stepData.m_Day == m_NetAttendenceInfo.Attendence) )
            {
                if (m_NetAttendenceInfo.TodayRewarded == false )
                {
                    SetGetButtonState(1);
                }
            }
        }
    }

    public void UpdateGui()
    {
        if( m_AttendanceStepData != null )
        {
            UpdateRewardRuby(m_AttendanceIndex, m_AttendanceStepData);
        }
    }

    public void UpdateGui(uint AttendanceIndex, NAttendanceData.NAttendanceStepData stepData)
    {
        // For attendance rows m_Index holds the step's day number.
        m_Index = stepData.m_Day;
        m_AttendanceIndex = AttendanceIndex;
        m_AttendanceStepData = stepData;

        // The label shows the day number followed by a fixed suffix.
        if (m_TxName != null)
            m_TxName.text = string.Format("{0}일차", m_AttendanceStepData.m_Day);

        NRewardData rewardData = stepData.m_RewardData;
        if (rewardData != null)
        {
            UpdateReward(rewardData);
        }

        // The grid is repositioned after the icons are added so the new children are laid out.
        m_GridReward.repositionNow = true;
        m_GridReward.Reposition();

        UpdateRewardRuby(AttendanceIndex, stepData);
    }

    public void Init(NAchieveData archiveData)
    {
        if (m_rewardGuiPrefab != null)
            m_rewardGuiPrefab.gameObject.SetActive(false);

        // Icons from an earlier Init are destroyed before new ones are built, so a reused row does
        // not collect icons.
        for (int i = 0; i < m_rewardList.Count; i++)
        {
            NPackageRewardGui reward = m_rewardList[i];
            if (reward != null)
                Destroy(reward.gameObject);
        }

        m_rewardList.Clear();

        if (archiveData == null)
            return;

        m_ArchiveData = archiveData;

        // Only the reward at position 0 of the achievement is shown.
        NRewardData rewardData = archiveData.GetRewardData(0);
        if (rewardData != null)
        {
            UpdateReward(rewardData);
        }

        m_GridReward.repositionNow = true;
        m_GridReward.Reposition();

        m_TxName.text = string.Empty;

        if (m_ObjGet != null)
            m_ObjGet.SetActive(true);
        if (m_ObjGetDisable != null)
            m_ObjGetDisable.SetActive(false);
        if (m_TxGetComplete != null)
            m_TxGetComplete.gameObject.SetActive(false);

        SetGetButtonState(0);

        // This chain needs NPackageAdvantureGui.Init to have registered its panel on the root
        // scene first.
        int packageIndex = NSceneShopPackageRootGui.sm_Instance.PackageAdvantureGui.Index;
        NetCashProductInfo netCashProduct = NShopInven.sm_Instance.FindCashProductInfo(packageIndex);
        // Without a cash product entry the row stays at state 0. With one, a Complete achievement
        // gives state 1 and a Rewarded one gives state 2; any other state, or a missing instance,
        // leaves state 0.
        if (netCashProduct != null)
        {
            NAchieveInven.AchieveInstance inst = NAchieveInven.sm_Instance.FindAchieveInstances(m_ArchiveData.m_AchieveDataIndex);
            if (inst != null)
            {
                if (inst.State == NAchieveState.Complete)
                {
                    SetGetButtonState(1);
                }
                else if (inst.State == NAchieveState.Rewarded)
                {
                    SetGetButtonState(2);
                }
            }
        }
        else
        {
            SetGetButtonState(0);
        }
    }

    /// <summary>
    /// All three elements are hidden first so only the chosen one is shown: 0 shows the disabled
    /// marker, 1 the get button and any other value the completion text.
    /// </summary>
    private void SetGetButtonState(int state)
    {
        if (m_ObjGet != null)
            m_ObjGet.SetActive(false);
        if (m_ObjGetDisable != null)
            m_ObjGetDisable.SetActive(false);
        if (m_TxGetComplete != null)
            m_TxGetComplete.gameObject.SetActive(false);

        switch (state)
        {
            case 0:
                {
                    if (m_ObjGetDisable != null)
                        m_ObjGetDisable.SetActive(true);
                }
                break;
            case 1:
                {
                    if (m_ObjGet != null)
                        m_ObjGet.SetActive(true);
                }
                break;
            default:
                {
                    if (m_TxGetComplete != null)
                        m_TxGetComplete.gameObject.SetActive(true);
                }
                break;
        }
    }

    private void UpdateReward(NRewardData rewardData)
    {
        if (rewardData != null)
        {
            // 대표 보상
            NItemData item = null;

            // When a representative item index is set, that item is looked up and no icons are
            // built from m_Rewards. Otherwise one icon per reward entry is created from the prefab
            // under the grid and kept in m_rewardList for later removal.
            if (rewardData.m_RepresentativeItemIndex > 0 && NDataManager.sm_Instance != null)
            {
                item = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
            }
            else
            {
                for (int j = 0; j < rewardData.m_Rewards.Count; j++)                // 보상 리스트.
                {
                    NRewardData.NRewardBase reward = rewardData.m_Rewards[j];

                    GameObject go = NGuiBase.AddChild(m_GridReward.gameObject, m_rewardGuiPrefab.gameObject, false);
                    if (go != null)
                    {
                        go.SetActive(true);

                        NPackageRewardGui gui = go.GetComponent<NPackageRewardGui>();
                        if (gui != null)
                        {
                            gui.Init(reward);
                            m_rewardList.Add(gui);
                        }
                    }
                }
            }
        }
    }

    NetAttendenceInfo m_NetAttendenceInfo = null;

    public void OnClick_Get()
    {
        // This does nothing until an attendance check has found info for this row's index; the
        // session coroutine runs on this component.
        if (m_NetAttendenceInfo != null)
            StartCoroutine(NSession.sm_Session.Process_AttendenceCheck(m_NetAttendenceInfo.AttendenceIndex));
    }
}
