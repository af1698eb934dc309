/*
 * Draws one collection row: its localized name, a claimable marker, a completed marker and a pool
 * of slot widgets. Each slot shows one required card or one required job count as met or not.
 * NCollectionDlg passes a collection record to Set, which stores it and redraws through UpdateGui,
 * and clicking the row hands the record back to NCollectionDlg as the selection. Met checks read
 * the selected base troop deck from NCardTroopInven and owned cards from NUserInstance. Once
 * NCollectionInven reports the collection as taken, every slot is drawn as met.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NCollectGroupGui : MonoBehaviour {

    private NCollectData m_Data;
    public NCollectData Data { get { return m_Data; } }
    //-------------------------
    public UITable m_NameTable;
    public UILabel m_CollectGroupName;
    public GameObject m_TakeAble;

    public NCollectObjGui[] m_CollectObject;
    public UIToggle m_TgSelected; // NGuiBase,ToggleButton with Group 연결 해제
    public GameObject m_Clear; // only card cnt

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void Set(NCollectData data)
    {
        m_Data = data;
        UpdateGui();
    }

    public void UpdateGui()
    {
        const bool bTrue = true;
        // Check
        if (m_Data == null || NDataManager.sm_Instance == null) return;

        if (m_CollectGroupName != null)
        {
            m_CollectGroupName.text = NUtil.Localize(m_Data.m_NameNS);
        }

        // Take able
        if(m_TakeAble != null)
        {
            bool bActive = (NCollectionInven.sm_Instance != null && NCollectionInven.sm_Instance.IsPossibleTake(m_Data.m_Index) == bTrue);
            m_TakeAble.SetActive(bActive);
        }

        if (m_NameTable != null)
        {
            m_NameTable.Reposition();
        }

        if(m_CollectObject == null) return;

        // Once the collection has been taken, every slot is drawn as met and the per-card and
        // per-job checks below are skipped.
        bool bOpen = (NCollectionInven.sm_Instance != null && NCollectionInven.sm_Instance.IsTake(m_Data.m_Index) == bTrue);
        // Init
        for (int i = 0; i < m_CollectObject.Length; i++)
        {
            if (m_CollectObject[i] == null) continue;
            m_CollectObject[i].gameObject.SetActive(false);
        }

        // Trop
		NCardInstance[] cards = null;
        if(NCardTroopInven.sm_Instance!= null && NCardTroopInven.sm_Instance.TroopDic != null)
        {
		    cards = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray(TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo);
        }

        for (int i = 0; i < m_Data.m_Cards.Count; i++)
        {
            NCardData cardData = NDataManager.sm_Instance.FindCardData(m_Data.m_Cards[i]);
            if (cardData == null) continue;

            NCollectObjGui go = GetEmptyCollect();
            if (go == null) continue;
            go.gameObject.SetActive(true);

            bool bOpen_Check = bOpen;
            if (bOpen == false)
            {
                // For TroopIn a card counts as met when the selected base troop deck holds a card
                // with the same index; for Collect, when the owned-card map has it. Other types
                // leave it unmet.
                switch (m_Data.m_CollectType)
                {
                    case NCollect.TroopIn:
                        if (cards != null) bOpen_Check = !(Array.Find(cards, s => s != null && s.m_CardIndex == cardData.m_CardIndex) == null);
                        break;
                    case NCollect.Collect:
                        {
                            // Exist
                            if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.ExistedCardData != null)
                                bOpen_Check = NUserInstance.sm_Instance.ExistedCardData.ContainsKey(Convert.ToUInt32(cardData.m_CardIndex));
                        }
                        break;
                }
            }
            go.UpdateGui(cardData, NJobType.None, bOpen_Check);
        }

        foreach (KeyValuePair<NJobType, int> pair in m_Data.m_Jobs)
        {
            if (pair.Key == NJobType.None || pair.Value == 0) continue;

            // iCnt counts the deck cards of this job and is spent one per slot, so with a
            // requirement of 3 and 2 such cards in the deck the first two slots show met and the
            // third unmet. Job slots of other collection types are met only once taken.
            int iCnt = 0;
            if(cards != null)
            {
		        NCardInstance[] findedArray = Array.FindAll(cards, s => s != null && s.GetJobType() == pair.Key);
                if(findedArray != null) iCnt = findedArray.Length;
            }
	        
            for (int i = 0; i < pair.Value; i++)
            {
                NCollectObjGui go = GetEmptyCollect();
                if (go == null) continue;
                go.gameObject.SetActive(true);

                bool bOpen_Check = bOpen;
                if (bOpen == false)
                {
                    if (m_Data.m_CollectType == NCollect.TroopIn)
                    {
                        // 갯수 비교해서 하나씨에빠져~
                        if (iCnt > 0)
                        {
                            --iCnt;
                            bOpen_Check = true;
                        }
                    }
                }

                go.UpdateGui(null, pair.Key, bOpen_Check);
            }
        }

        // Clear
        if(m_Clear != null)
        {
            // The completed marker follows the taken state, not whether the collection is merely
            // claimable.
            m_Clear.SetActive(bOpen);
        }
    }

    // 비어있는 객체 얻어오기
    private NCollectObjGui GetEmptyCollect()
    {
        // Returns the first non-null slot that is inactive, or null when every slot is in use.
        if(m_CollectObject == null) return null;
        for(int i = 0; i < m_CollectObject.Length ; i++)
        {
            if(m_CollectObject[i]  == null) continue;
            if(m_CollectObject[i].gameObject.activeSelf == false)
            {
                return m_CollectObject[i];
            }
        }
        return null;
    }
	public void OnClick_SelectGroup()
	{
		if(m_Data == null) return;

        if (NCollectionDlg.sm_Instance != null) NCollectionDlg.sm_Instance.SeleteCollectData(m_Data);
	}
}
