/*
 * Holds which collections the player has taken and decides how complete each collection is and
 * whether it can be claimed, using the selected base troop deck or the owned-card map.
 * ProgressValue drives the dialog's sort order. IsPossibleTake drives the claim button and the
 * new-reward flag set by UpdateNewCollection. The Dirty flag, set on Start and by Clear, makes the
 * next RequestCollectInfo start the info request on the session once, and RecvCollectionClear
 * records a claimed key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NCollectionInven : MonoBehaviour
{
    // Static ------------------------------------------------
    public static NCollectionInven sm_Instance = null;
    // -------------------------------------------------------
    public static float ProgressValue(NCollectData data)
    {
        if(data == null) return 0.0f;
        if(sm_Instance == null) return 0.0f;

        // 수락~
        if(sm_Instance.IsTake(data.m_Index)) return -1.0f;

        int iEquipCnt = 0;
        int iNeedCnt = 0;

        switch(data.m_CollectType)
        {
            case NCollect.TroopIn:
                {
                    // A missing troop inventory or an empty deck counts as no progress.
                    if (NCardTroopInven.sm_Instance == null || NCardTroopInven.sm_Instance.TroopDic == null) return 0.0f;
		            NCardInstance[] cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
                    if(cards == null || cards.Length <= 0) return 0.0f;

                    for(int i = 0; i < data.m_Cards.Count; i++)
                    {
                        if(0 >= data.m_Cards[i]) continue;
                        iNeedCnt++;

                        if (Array.Find(cards, s => s != null && s.m_CardIndex == data.m_Cards[i]) != null)
                        {
                            iEquipCnt++;
                        }
                    }

                    foreach(KeyValuePair<NJobType, int> pair in data.m_Jobs)
                    {
                        if(pair.Key == NJobType.None || pair.Value == 0) continue;
                        iNeedCnt += pair.Value;

                        NCardInstance[] findedArray = Array.FindAll(cards, s => s != null && s.GetJobType() == pair.Key);
                        if(findedArray == null) continue;
                        // Extra cards of a job beyond its requirement don't raise progress past
                        // that entry's share.
                        iEquipCnt += (pair.Value <= findedArray.Length) ? pair.Value : findedArray.Length;
                    }
                }
                break;
            case NCollect.Collect:
                {
                    if(NUserInstance.sm_Instance == null || NUserInstance.sm_Instance.ExistedCardData == null) return 0.0f;

                    for(int i = 0; i < data.m_Cards.Count; i++)
                    {
                        if(0 >= data.m_Cards[i]) continue;
                        iNeedCnt++;

                        if(NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(data.m_Cards[i])))
                        {
                            iEquipCnt++;
                        }
                    }
                }
                break;
        }

        return Mathf.Clamp(iEquipCnt / (float)iNeedCnt, 0.0f, 1.0f);
    }

    // Save
    protected bool m_Dirty = false;
    /// <summary>
    /// Set on Start and by Clear. RequestCollectInfo clears it when it fires, so the info request
    /// goes out once per invalidation.
    /// </summary>
    public bool Dirty
    {
        get { return m_Dirty; }
        set { m_Dirty = value; }
    }
    /// <summary>
    /// Keys of taken collections, stored unsigned. IsTake converts the int index before looking it
    /// up, and both IsTake and RecvCollectionClear handle a null list.
    /// </summary>
    [HideInInspector]
    public List<uint> m_TakeList;
    public bool m_NewReward = false; // 보상이 있을경우

    // Init------------------------------------------------
    void Awake()
    {
        // singleton by instance
        sm_Instance = this;
    }

    void Start()
    {
        m_Dirty = true;
    }

    void OnDestroy()
    {
        // singleton
        sm_Instance = null;
    }

    // Refresh
    public void Clear()
    {
        m_Dirty = true;
    }

    // Check
    public bool IsTake(int index)
    {
        // With no taken list, nothing counts as taken.
        if(m_TakeList == null) return false;

	    uint uiIndex = Convert.ToUInt32(index);
        return m_TakeList.Contains(uiIndex);
    }
    /// <summary>
    /// A collection is claimable when it isn't taken, its record exists and its type's rule is met.
    /// Any other collection type is never claimable.
    /// </summary>
    public bool IsPossibleTake(int index)
    {
        if(IsTake(index)) return false;

        NCollectData collect_data = null;
        if (NDataManager.sm_Instance != null)
        {
            collect_data = NDataManager.sm_Instance.FindCollectData(index);
        }
        if(collect_data == null) return false;

        bool active = false;

        switch(collect_data.m_CollectType)
        {
            case NCollect.TroopIn:
                {
		            NCardInstance[] cards = null;
                    if(NCardTroopInven.sm_Instance!= null && NCardTroopInven.sm_Instance.TroopDic != null)
                    {
		                cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
                    }

                    bool bForCard = false;
                    bool bForJob = false;

                    // For TroopIn, every card id above 0 must be in the selected base deck, and
                    // each job entry needs at least its count of deck cards of that job; a
                    // collection with no jobs passes the job check. With no deck, neither check
                    // passes.
                    if(cards != null)
                    {
                        bForCard = true;
                        for(int i = 0; i < collect_data.m_Cards.Count; i++)
                        {
                            if(0 >= collect_data.m_Cards[i]) continue;
                            if (Array.Find(cards, s => s != null && s.m_CardIndex == collect_data.m_Cards[i]) == null)
                            {
                                bForCard = false;
                                break;
                            }
                            bForCard = true;
                        }

                        bForJob = (collect_data.m_Jobs.Count > 0) ? false : true;
                        foreach(KeyValuePair<NJobType, int> pair in collect_data.m_Jobs)
                        {
                            if(pair.Key == NJobType.None || pair.Value == 0) continue;

                            int iCnt = 0;
                            NCardInstance[] findedArray = Array.FindAll(cards, s => s != null && s.GetJobType() == pair.Key);
                            if(findedArray != null) iCnt =  findedArray.Length;

                            if(iCnt < pair.Value)
                            {
                                bForJob = false;
                                break;
                            }

                            bForJob = true;
                        }
                    }

                    active = bForCard && (bForJob == true);
                }
                break;
            case NCollect.Collect:
                {
                    // Exist
                    if(NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
                    {
                        // Every listed card must be owned. An empty list leaves active false, and
                        // as in ProgressValue, ids of 0 or less are skipped.
                        for(int i = 0; i < collect_data.m_Cards.Count; i++)
                        {
                            if(0 >= collect_data.m_Cards[i]) continue;
                            if(NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(collect_data.m_Cards[i])) == false)
                            {
                                active = false;
                                break;
                            }
                            active = true;
                        }
                    }
                }
                break;
        }

        return active;
    }

    // Comm ----------------------------------------------
    public bool RequestCollectInfo(bool bForce = false)
    {
        // Returns true whenever the flag was set or bForce is given, even with no session to send
        // on, and the caller then stops drawing.
        if(Dirty || bForce)
        {
            Dirty = false;

		    if(NSession.sm_Session != null)
		    {
			    NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CollectionInfo());
		    }

            return true;
        }

        return false;
    }

    // Recv
    public void RecvCollectionClear(uint key)
    {
        // take
        if(m_TakeList == null) m_TakeList = new List<uint>();
        // Duplicate keys are ignored, so each collection appears once.
        if(m_TakeList.Contains(key))
        {
            return;
        }

        m_TakeList.Add(key);
    }

    // NewReward Check
    public void UpdateNewCollection()
    {
        if (NDataManager.sm_Instance == null) return;

        // 새로운 콜렉션 체크
        bool bCollect_Exist = false;
        // Find Map
        if (NDataManager.sm_Instance != null)
        {
            Dictionary<int, NCollectData> collect_list = NDataManager.sm_Instance.DATA_COLLECT_MAP;
            // Stops at the first claimable collection. m_NewReward is true when any exists and
            // false otherwise.
            foreach (KeyValuePair<int, NCollectData> item in collect_list)
            {
                if(item.Value == null) continue;
                if(IsPossibleTake(item.Key) == false) continue;
                bCollect_Exist = true;
                break;
            }
        }
        m_NewReward = bCollect_Exist;
    }
}
