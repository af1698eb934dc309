/*
 * Shows one achievement condition of an adventure package: its reward entries, a name, and a
 * get-reward control with three states. Init destroys the entries from the previous call and
 * builds new ones from the achievement's first reward data. It then picks the control state from
 * whether the current adventure package product is owned and how far the achievement has
 * progressed. Init clears the name, so SetName has to be called after it. OnClick_Get asks the
 * achievement inventory for the reward once the achievement is fully complete.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPackageAdvantureConditionGui : MonoBehaviour
{
	public UILabel m_TxName;
	
	public GameObject m_ObjGet;
	public GameObject m_ObjGetDisable;
	public UILabel m_TxGetComplete;

	public UIGrid m_GridReward;
	public NPackageRewardGui m_rewardGuiPrefab;

    /// <summary>
    /// Achievement from the last non-null Init. OnClick_Get reads it, so Init must run first.
    /// </summary>
    NAchieveData m_ArchiveData = null;

    List<NPackageRewardGui> m_rewardList = new List<NPackageRewardGui>();

	void Awake()
	{		
	}
	
	public void Init(NAchieveData archiveData)
	{
		if(m_rewardGuiPrefab != null)
		{
			m_rewardGuiPrefab.gameObject.SetActive(false);
		}

        // Earlier clones are destroyed and the list cleared on every call, so repeated Init calls
        // do not stack entries.
        for( int i = 0; i < m_rewardList.Count; ++i)
        {
            NPackageRewardGui rewardGui = m_rewardList[ i ];
            if (rewardGui != null)
            {
                Destroy(rewardGui.gameObject);
            }
        }
		m_rewardList.Clear ();
        
		// A null achievement returns right after the cleanup, leaving the earlier m_ArchiveData,
		// name and control state in place.
		if(archiveData == null)
		{
			return;
		}

		m_ArchiveData = archiveData;

        NRewardData rewardData = archiveData.GetRewardData(0);
        if (rewardData != null)
        {
            UpdateReward(rewardData);
        }

		m_GridReward.repositionNow = true;
		m_GridReward.Reposition ();

        m_TxName.text = string.Empty;

        if( m_ObjGet != null)
        {
            m_ObjGet.SetActive(true);
        }

        if (m_ObjGetDisable != null)
        {
            m_ObjGetDisable.SetActive(false);
        }

        if (m_TxGetComplete != null)
        {
            m_TxGetComplete.gameObject.SetActive(false);
        }

        SetGetButtonState(0);

        // State is 0 (disabled) when the package product is not owned. When it is owned, Complete
        // gives 1 (claimable) and Rewarded gives 2 (done). Any other state, or a missing
        // achievement instance, stays at 0.
        int progressArchiveDataIndex = NSceneShopPackageRootGui.sm_Instance.PackageAdvantureGui.Index;
        NetCashProductInfo cashProductInfo = NShopInven.sm_Instance.FindCashProductInfo(progressArchiveDataIndex);
        if (cashProductInfo != null)
        {
            NAchieveInven.AchieveInstance achieveInstance = NAchieveInven.sm_Instance.FindAchieveInstances(m_ArchiveData.m_AchieveDataIndex);
            if (achieveInstance != null)
            {
                if (achieveInstance.State == NAchieveState.Complete)
                {
                    SetGetButtonState(1);
                }
                else if (achieveInstance.State == NAchieveState.Rewarded)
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
    /// Hides all three controls, then shows one: 0 shows the disabled control, 1 the get control,
    /// and any other value the complete label.
    /// </summary>
    void SetGetButtonState(int state)
    {
        if (m_ObjGet != null)
        {
            m_ObjGet.SetActive(false);
        }

        if (m_ObjGetDisable != null)
        {
            m_ObjGetDisable.SetActive(false);
        }

        if (m_TxGetComplete != null)
        {
            m_TxGetComplete.gameObject.SetActive(false);
        }

        if (state == 0)
        {
            if (m_ObjGetDisable != null)
            {
                m_ObjGetDisable.SetActive(true);
            }
        }
        else if (state == 1)
        {
            if (m_ObjGet != null)
            {
                m_ObjGet.SetActive(true);
            }
        }
        else
        {
            if (m_TxGetComplete != null)
            {
                m_TxGetComplete.gameObject.SetActive(true);
            }
        }
    }

	void UpdateReward(NRewardData rewardData)
	{
        if (rewardData != null)
		{
            NItemData itemData = null;
            NRewardData.NRewardBase reward = null;

            // With a representative item index above zero, no reward entries are created.
            // Otherwise each reward gets one prefab clone under the grid, initialized with that
            // reward.
            if (rewardData.m_RepresentativeItemIndex > 0 && NDataManager.sm_Instance != null)
            {
                itemData = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
            }
            else
            {
                for (int i = 0; i < rewardData.m_Rewards.Count; ++i)
                {
                    reward = rewardData.m_Rewards[i];

                    GameObject go = NGuiBase.AddChild(m_GridReward.gameObject, m_rewardGuiPrefab.gameObject, false);
                    if (go != null)
                    {
                        go.SetActive(true);

                        NPackageRewardGui rewardGui = go.GetComponent<NPackageRewardGui>();
                        if (rewardGui != null)
                        {
                            rewardGui.Init(reward);
                            m_rewardList.Add(rewardGui);
                        }
                    }
                }
            }
		}
	}

    public void SetName(string name)
    {
        if (m_TxName != null)
        {
            m_TxName.text = name;
        }
    }

	public void OnClick_Get()
	{
        int achieveIndex = m_ArchiveData.m_AchieveDataIndex;
        NAchieveInven.AchieveInstance findAchieveInst = NAchieveInven.sm_Instance.FindAchieveInstances(achieveIndex);
        if (findAchieveInst != null)
        {
            // The request is sent only when IsCompleteAll is true. Otherwise the click does
            // nothing.
            if (true == findAchieveInst.IsCompleteAll && NAchieveInven.sm_Instance != null)
            {
                NAchieveInven.sm_Instance.Request_TakeAchievementReward(new NAchieveInven.AchieveInstance[] { findAchieveInst });
            }
        }
	}
}
