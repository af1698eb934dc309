/*
 * Holds the client's raids, keyed by raid sequence number, and a list of pending rewards.
 * AddRaidData merges each server list into m_RaidDataMap: it updates entries that already exist,
 * creates new ones and then removes keys that are missing from the list. SortRaidInfo turns the
 * map into a display list ordered by CompareProgress. m_SelectRaidSeq is the key that
 * GetRaidInstance and the callers of FindToIndex read. m_RewardList is read and then emptied by
 * NRaidResultRewardGui.UpdateRewardData.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRaidInven : MonoBehaviour
{
    public static NRaidInven sm_Instance = null;

    /// <summary>
    /// Stays false until the first AddRaidData call ends. After that, every newly created entry is
    /// flagged m_bNew, so entries from the first load are not marked new unless they match the
    /// user's last raid.
    /// </summary>
    private bool m_firstCheck = false;

    [HideInInspector]
    public Dictionary<ulong, NRaidInstance> m_RaidDataMap = null;

    [HideInInspector]
    public List<NetRewardData> m_RewardList = new List<NetRewardData>();

    [HideInInspector]
    public ulong m_SelectRaidSeq = 0;

    //------------------------------------------------------------------------------
    void Awake()
    {
        sm_Instance = this;

        m_RaidDataMap = new Dictionary<ulong, NRaidInstance>();
    }

    //------------------------------------------------------------------------------
    void Start()
    {

    }

    //------------------------------------------------------------------------------
    void OnDestroy()
    {
        sm_Instance = null;
        m_RewardList.Clear();
        m_RewardList = null;
    }

    //------------------------------------------------------------------------------
    public void Clear()
    {
        // RaidData is nulled on each instance before the map is emptied, so a caller still holding
        // an instance, for example from a SortRaidInfo list, sees no raid data.
        foreach (var v in m_RaidDataMap)
        {
            v.Value.RaidData = null;
        }

        m_RaidDataMap.Clear();
    }

    //------------------------------------------------------------------------------
    public void AddRaidData(List<NetRaidInfo> raidList)
    {
        foreach(var info in raidList)
        {
            NRaidInstance Instance = null;
            // For an existing entry only RaidData is replaced, so m_bNew and m_Time on that
            // instance carry over between updates.
            if (m_RaidDataMap.TryGetValue(info.RaidSeq, out Instance) == true)
            {
                Instance.RaidData =info;
            }
            else
            {
                Instance = new NRaidInstance();
                Instance.RaidData =info;

                if (m_firstCheck == true)
                {
                    Instance.m_bNew = true;
                }

                // A new entry is also flagged new when it is the user's last raid and ShowRaid is
                // set, even on the very first load.
                if (NUserInstance.sm_Instance &&
                    NUserInstance.sm_Instance.ShowRaid &&
                    Instance.RaidData.RaidSeq == NUserInstance.sm_Instance.LastRaid
                    )
                {
                    Instance.m_bNew = true;
                }
                m_RaidDataMap.Add(info.RaidSeq, Instance);
            }
        }

        //////////////////////////////////////////
        //공격 종료된 레이드 정보 삭제
        if (raidList.Count != m_RaidDataMap.Count)
        {
            // The keys are collected first and removed afterwards because removing from a
            // Dictionary while enumerating it throws.
            List<ulong> removeList = new List<ulong>();
            foreach (var instance in m_RaidDataMap)
            {
                bool sucess = false;
                foreach (var info in raidList)
                {
                    if (instance.Key == info.RaidSeq)
                    {
                        sucess = true;
                        break;
                    }
                }

                if (sucess == false)
                {
                    removeList.Add(instance.Key);
                }
            }

            for (int i = 0; i < removeList.Count; i++)
            {
                m_RaidDataMap.Remove(removeList[i]);
            }
        }

        m_firstCheck = true;
    }


    //------------------------------------------------------------------------------
    public NRaidInstance FindToIndex(ulong idx)
    {
        if (m_RaidDataMap != null)
            return m_RaidDataMap[idx];

        return null;
    }

    //------------------------------------------------------------------------------
    public NRaidInstance GetRaidInstance()
    {
        // Returns null when the selected sequence is not in the map, for example after AddRaidData
        // has removed a finished raid.
        if (m_RaidDataMap != null && m_RaidDataMap.ContainsKey(m_SelectRaidSeq))
        {
            return m_RaidDataMap[m_SelectRaidSeq];
        }
        return null;
    }

    //------------------------------------------------------------------------------
    public List<NRaidInstance> SortRaidInfo(int raidState)
    {
        // Works on a fresh list of the map's non-null values, so sorting and reordering never
        // touch the map itself.
        List<NRaidInstance> tempRaidList = new List<NRaidInstance>();
        foreach(var inst in m_RaidDataMap)
        {
            if (inst.Value != null)
            {
                tempRaidList.Add(inst.Value);
            }
        }

        // Sorting happens first. The block below then lifts a single raid to index 0, so that raid
        // overrides the CompareProgress order.
        tempRaidList.Sort(CompareProgress);

        #region 마지막 보상을 수령한 레이드는 맨상단으로 ( 정렬 기준 )
        if (NUserInstance.sm_Instance.ShowRaid == true)
        {
            NRaidInstance _tempData = tempRaidList.Find(s => s.RaidData.RaidSeq == NUserInstance.sm_Instance.LastRaid);
            if (_tempData != null)
            {
                tempRaidList.Remove(_tempData);
                tempRaidList.Insert(0, _tempData);
            }
        }
        #endregion

        return tempRaidList;
    }
    //------------------------------------------------------------------------------
    public int CompareProgress(NRaidInstance a, NRaidInstance b)
    {
        if (a == null) return -1;
        if (b == null) return 1;

        NRaidInfoData dataA = a.RaidInfoData();
        if (dataA == null)
            return -1;

        NRaidInfoData dataB = b.RaidInfoData();
        if (dataB == null)
            return 1;

        if (dataA.GetLevelOfDifficulty() < dataB.GetLevelOfDifficulty())
            return -1;
        else if (dataA.GetLevelOfDifficulty() > dataB.GetLevelOfDifficulty())
            return 1;

        if (a.RaidData.IsProgress == RaidProgress.Progress && b.RaidData.IsProgress != RaidProgress.Progress)
            return -1;

        if (a.RaidData.IsProgress != RaidProgress.Progress && b.RaidData.IsProgress == RaidProgress.Progress)
            return 1;

        if (a.RaidData.IsProgress == RaidProgress.Ready && b.RaidData.IsProgress != RaidProgress.Ready)
            return -1;

        if (a.RaidData.IsProgress != RaidProgress.Ready && b.RaidData.IsProgress == RaidProgress.Ready)
            return 1;

        if (a.RaidData.CanRecvReward == false && b.RaidData.CanRecvReward == true)
            return 1;

        if (a.RaidData.CanRecvReward == true && b.RaidData.CanRecvReward == false)
            return -1;

        if (a.m_Time < b.m_Time)
            return 1;
        else if (a.m_Time > b.m_Time)
            return -1;

        if (a.RaidData.RaidLevel < b.RaidData.RaidLevel)
            return 1;
        else if (a.RaidData.RaidLevel > b.RaidData.RaidLevel)
            return -1;

        return 0;
    }

    //------------------------------------------------------------------------------
    public int CompareEnd(NRaidInstance a, NRaidInstance b)
    {
        return 1;
    }
}
