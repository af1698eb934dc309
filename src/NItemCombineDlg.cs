/*
 * Shows a dialog for one item that offers two routes: combining it into something better, or going
 * to an adventure stage that drops it. Assigning ItemData while the dialog's object is active
 * starts a one-step coroutine that refreshes the item display and enables or disables the Combine
 * and Collect controls. m_CombineCondition and m_CanItemCombine are only read in this class, so
 * they have to be set before ItemData is assigned for the refresh to reflect them. Combine first
 * asks for confirmation. Confirming, or opening the collect dialog successfully, destroys this
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NItemCombineDlg : NGuiBase
{
    protected NItemData     m_ItemData;
    /// <summary>
    /// When the object is inactive the value is stored without a refresh, so the controls keep
    /// their old state until ItemData is assigned again while active.
    /// </summary>
    public NItemData ItemData
    {
        get { return m_ItemData; }
        set 
        {
            m_ItemData = value;
            if (gameObject != null && gameObject.activeSelf)
                StartCoroutine(UpdateItemCombineDlgCo());
        }
    }

    public NUpdateItemInfo          m_UpdateItemInfo = null;

    public UIButton         m_btnCombine = null;
    public UIButton         m_btnCollect = null;

    public UILabel          m_txGold = null;

    public UILabel          m_txCombineNotice = null;
    public UILabel          m_txCollectNotice = null;

    public GameObject       m_GoldPriceObj = null;

    public bool             m_CombineCondition = false;
    public bool             m_CanItemCombine = false;

    public NItemCombineData m_ItemCombineData = null;

    /// <summary>
    /// Points at the most recently awakened dialog and is cleared in OnDestroy, so callers must
    /// null-check it.
    /// </summary>
    public static NItemCombineDlg sm_Instance = null;
    void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Reached by name from the yes/no box in OnClick_Combine, so renaming it silently breaks the
    /// confirm step. The selection is stored in the inventory before the scene switch so the next
    /// stage can read it.
    /// </summary>
    public void OnChange_CombineStage()
    {
        NItemInven.sm_Instance.SelectCombineData = m_ItemCombineData;
        if (NItemCombineManager.sm_Instance != null)
            NItemCombineManager.sm_Instance.ChangeToItemCombinePresent();

        Destroy(gameObject);
    }

    public void OnClick_Combine()
    {
        NYNMessageBox.OpenMessageBox(NUtil.Localize("아이템 조합"), NUtil.Localize("아이템조합여부"), this, "OnChange_CombineStage");
    }

    public void OnClick_Collect()
    {
        string strCondition = string.Empty;

        // On failure OpenColletDlg fills strCondition with the reason, which is shown while this
        // dialog stays open; only success closes it.
        if (NCollectDlg.OpenColletDlg(m_ItemData, out strCondition) == false)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Collection_Item"), strCondition);
            return;
        }
        
        Destroy(gameObject);
    }

    private IEnumerator UpdateItemCombineDlgCo()
    {
        UpdateItemCombineDlg();

        yield break;
    }

    /// <summary>
    /// Items of grade 1 or lower get no combine option at all: notice, button, gold price and gold
    /// label are all hidden or disabled. Above grade 1 the flags decide. The Collect state is
    /// computed for every grade.
    /// </summary>
    protected virtual void UpdateItemCombineDlg()
    {
        if (m_ItemData == null)
            return;

        if (m_UpdateItemInfo)
            m_UpdateItemInfo.Item_Data = m_ItemData;

        if (m_ItemData != null && m_ItemData.m_ItemGrade > 1)
        {
            if (m_txCombineNotice)
            {
                // The notice is the explanation for a disabled button, so it is visible exactly
                // when the button below is disabled.
                if (m_CombineCondition)
                {
                    m_txCombineNotice.gameObject.SetActive(false);
                }
                else
                {
                    m_txCombineNotice.gameObject.SetActive(true);
                }
            }

            if (m_btnCombine)
            {
                if (m_CombineCondition)
                {
                    m_btnCombine.isEnabled = true;

                }
                else
                {
                    m_btnCombine.isEnabled = false;
                }
            }

            if (m_GoldPriceObj)
            {
                if (m_CanItemCombine)
                    m_GoldPriceObj.SetActive(true);
                else
                    m_GoldPriceObj.SetActive(false);
            }

            m_txGold.gameObject.SetActive(true);
        }
        else
        {
            m_txCombineNotice.gameObject.SetActive(false);
            m_btnCombine.isEnabled = false;
            m_GoldPriceObj.SetActive(false);
            m_txGold.gameObject.SetActive(false);
        }

        bool bAdventure = CanAdventureForItemData();

        if (m_btnCollect)
        {
            if (bAdventure)
                m_btnCollect.isEnabled = true;
            else
                m_btnCollect.isEnabled = false;
        }

        if (m_txCollectNotice)
        {
            if (bAdventure)
                m_txCollectNotice.gameObject.SetActive(false);
            else
                m_txCollectNotice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Walks adventure stages 1 to GetAdvStageDepthMax inclusive and returns true at the first
    /// stage with an item-inventory reward whose items include this item's index. For example, a
    /// max of 3 checks stages 1, 2 and 3; a max of 0 checks none and returns false. Stages, rewards
    /// or item arrays that are missing are skipped rather than ending the search.
    /// </summary>
    bool CanAdventureForItemData()
    {
        if (NDataManager.sm_Instance == null || NSession.sm_Session == null)
            return false;

        int nMax = NUserInstance.sm_Instance.GetAdvStageDepthMax();
        for (int i = 1; i < nMax + 1; ++i)
        {
            NStageData stageData = NDataManager.sm_Instance.FindStageData(i);

            if (stageData == null)
                continue;

            if (stageData.m_RewardData == null)
                continue;

            List<NRewardData.NRewardBase> rewardList = stageData.m_RewardData.m_Rewards.FindAll(s => s.Reposit == NRewardReposit.ItemInven);

            if (rewardList == null || rewardList.Count <= 0)
                continue;

            foreach ( NRewardData.NRewardBase rewardInfo in rewardList )
            {
                if (rewardInfo == null)
                    continue;

                NItemData[] itemDataList = rewardInfo.GetItems();

                if (itemDataList == null)
                    continue;

                if (System.Array.FindIndex(itemDataList, s => s.m_ItemIndex == m_ItemData.m_ItemIndex) >= 0)
                    return true;
            }
        }
        
        return false;
    }
}
