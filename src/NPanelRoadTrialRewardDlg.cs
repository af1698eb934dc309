using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Dialog listing the road trial stage rewards waiting to be claimed. sm_Instance holds the live
/// panel and is cleared again in OnDestroy.
/// </summary>
public class NPanelRoadTrialRewardDlg : NAddScrollViewItem
{
	public UISprite 				m_SpBtnReward;
	public GameObject				m_BtnClose;
	public GameObject				m_BtnLobby;
	public UILabel					m_TxHelp;
	public GameObject				m_ItemInfoPrefab;

	public NRewardWay[]				m_RewardWayTags;
	public NRewardReposit[]			m_RewardRepositTags;

	bool							m_IsReward = false;

	/// <summary>
	/// When true, the list sums rewards from the first stage up to the last cleared one; when false
	/// it shows only the stage after the last cleared one.
	/// </summary>
	protected bool					m_Accumulate = true;	//누적인지 여부

	List<NRewardData.RewardInfo> 	m_RewardList = new List<NRewardData.RewardInfo>();

	public static NPanelRoadTrialRewardDlg		sm_Instance = null;

	public bool Accumulate
	{
		get { return m_Accumulate; }
		set { m_Accumulate = value; }
	}

	public bool IsReward
	{
		set { m_IsReward = value; }
	}

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null &&
			!NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
		{
			UpdateRoadTrialRewardDlg();

			// The mailbox list is refreshed only when the claim flag was set and the post data is
			// marked dirty, so the full-mailbox check in UpdateReward works from current counts.
			if (m_IsReward && NPostInven.sm_Instance != null && NPostInven.sm_Instance.PostDirty)
			{
				NPostInven.sm_Instance.Request_GetPostList(false);
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	public void UpdateRoadTrialRewardDlg()
	{		
		// Any earlier fill is stopped first so that two coroutines never add items to the same
		// grid.
		StopCoroutine("UpdateRoadTrialItemCo");
		StartCoroutine(UpdateRoadTrialItemCo());
	}

	IEnumerator UpdateRoadTrialItemCo()
	{
		ClearScrollView();

		if (NRoadTrialInven.sm_Instance == null || NRoadTrialInven.sm_Instance.RoadTrialInfo == null ||
			NDataManager.sm_Instance == null)
		{
			yield break;
		}

		if (m_SpBtnReward != null)
		{
			bool bReward = GetRewardAble();
			if (bReward)
				m_SpBtnReward.alpha = 1f;
			else
				m_SpBtnReward.alpha = 0.5f;
		}

		// With stageClearIndex 3, the single stage shown is START_STAGE_INDEX + 3. In accumulate
		// mode the range is START_STAGE_INDEX to START_STAGE_INDEX + 2, and zero cleared stages
		// gives an empty range.
		int firstIndex = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX + NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
		int lastIndex = firstIndex + 1;

		if (m_Accumulate)
		{
			firstIndex = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX;
			lastIndex = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX + NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
		}

		m_RewardList.Clear();

		for (int i = firstIndex; i < lastIndex; i++)
		{
			NStageData stageData = NDataManager.sm_Instance.FindStageData(i);
			if (stageData == null)
			{
				continue;
			}

			NRewardData rewardData = stageData.m_RewardData;
			if (rewardData == null)
			{
				continue;
			}

			NRewardData.RewardInfo[] rewardInfos = rewardData.GetRewards(m_RewardWayTags, m_RewardRepositTags);
			if (rewardInfos == null)
			{
				// A null reward array skips this stage; the other stages are still summed.
				continue;
			}

			// 보상 누적
			foreach (NRewardData.RewardInfo info in rewardInfos)
			{
				// Cards are kept one entry per reward. Other rewards with the same reposit and
				// index are merged by adding min, so 2 gold plus 3 gold becomes one entry of 5.
				if(info.reposit == NRewardReposit.CardInven)
				{
					m_RewardList.Add(info);
				}
				else
				{
					bool bExist = false;
					for (int j = 0; j < m_RewardList.Count; j++)
					{
						NRewardData.RewardInfo rewardinfo = m_RewardList[j];

						if (info.reposit == rewardinfo.reposit && info.index == rewardinfo.index)
						{
							bExist = true;
							rewardinfo.min += info.min;
							// RewardInfo is written back after the change, because the list hands
							// out a copy when it is a struct.
							m_RewardList[j] = rewardinfo;
							break;
						}
					}

					if (bExist == false)
					{
						m_RewardList.Add(info);
					}
				}
			}		
		}

		// UpdateReward runs after m_RewardList is rebuilt, so the mailbox check counts the current
		// reward list.
		UpdateReward();

		NRewardData.RewardInfo[] rInfo = m_RewardList.ToArray();
		// Sorts cards to the front. Array.Sort is not stable, so the order among other entries is
		// not kept.
		Array.Sort(rInfo, delegate (NRewardData.RewardInfo r1, NRewardData.RewardInfo r2) { bool c1 = r1.reposit == NRewardReposit.CardInven; bool c2 = r2.reposit == NRewardReposit.CardInven; if (c1 == c2) return 0; else if (c1) return -1; else return 1; });

		foreach (NRewardData.RewardInfo info in rInfo)
		{
			if(info.reposit == NRewardReposit.CardInven)
			{
				NCardData cardData = NDataManager.sm_Instance.FindCardData(info.index);
				if (cardData == null)
				{
					continue;
				}

				GameObject goItem = AddItemSelf();
				if (goItem != null)
				{
					NUpdateCardInstInfo updateCardInstInfo = goItem.GetComponent<NUpdateCardInstInfo>();
					if (updateCardInstInfo != null)
					{
						updateCardInstInfo.Card_Data = cardData;
					}
				}
			}
			else
			{
				NItemData itemData = NDataManager.sm_Instance.FindItemData(info.index);
				if (itemData == null)
				{
					continue;
				}

				NItemInstance itemInst = new NItemInstance(itemData);
				itemInst.m_ItemCount = info.min;

				// Hidden item widgets are reused before a new one is made from m_ItemInfoPrefab.
				GameObject goItem = GetUnActiveChild<NUpdateItemInfo>(mGrid.transform);
				if (goItem == null)
				{
					goItem = NGuiBase.AddChild(mGrid.gameObject, m_ItemInfoPrefab, false);
				}

				if (goItem != null)
				{
					NUpdateItemInfo updateItemInfo = goItem.GetComponent<NUpdateItemInfo>();
					if (updateItemInfo != null)
					{
						updateItemInfo.Item_Inst = itemInst;
					}
				}
			}
		}
		ResetPosition();
	}

	void UpdateReward()
	{
		bool bReward = true;

		// Claiming is blocked once the current mail plus the reward entries would reach
		// PostMaxCnt. In that case only the lobby button is shown.
		if (NPostInven.sm_Instance.PostMap.Count + m_RewardList.Count >= NConstantsCS.Restriction.PostMaxCnt)
		{
			bReward = false;
		}

		if (bReward)
		{
			if (m_SpBtnReward != null)
			{
				m_SpBtnReward.gameObject.SetActive(true);
			}

			if (m_BtnClose != null)
			{
				// While the claim flag is set, the close button stays hidden so the panel can only
				// be left by claiming.
				m_BtnClose.SetActive(!m_IsReward);
			}

			if (m_BtnLobby != null)
			{
				m_BtnLobby.SetActive(false);
			}

			if (m_TxHelp != null)
			{
				m_TxHelp.text = NUtil.Localize("Label_RoadTrial_Reward_Help_Get");
			}
		}
		else
		{
			if (m_SpBtnReward != null)
			{
				m_SpBtnReward.gameObject.SetActive(false);
			}

			if (m_BtnClose != null)
			{
				m_BtnClose.SetActive(false);
			}

			if (m_BtnLobby != null)
			{
				m_BtnLobby.SetActive(true);
			}

			if (m_TxHelp != null)
			{
				string strHelp = m_TxHelp.text = NUtil.Localize("Label_RoadTrial_Reward_Help_FullInven");
				m_TxHelp.text = strHelp;
			}
		}
	}

	/// <summary>
	/// Rewards cannot be claimed when they have already been claimed or when no stage has been
	/// cleared.
	/// </summary>
	bool GetRewardAble()
	{
		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null &&
			NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
		{
			return false;
		}

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null &&
			NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex == 0)
		{
			return false;
		}

		return true;
	}

	public void OnClick_GetReward()
	{
		if (NRoadTrialInven.sm_Instance == null)
		{
			return;
		}

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null &&
			NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
		{
			NOkMessageBox.OpenMessageBox(
								NUtil.Localize("Label_Common_Notify"),
								NUtil.Localize("Label_RoadTrial_Already_Reward"),
								null, string.Empty);

			return;
		}

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null &&
			NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex == 0)
		{
			NOkMessageBox.OpenMessageBox(
								NUtil.Localize("Label_Common_Notify"),
								NUtil.Localize("Label_RoadTrial_NotContinue"),
								null, string.Empty);

			return;
		}

		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialReward());
		}

		// The dialog closes right after the claim request starts and does not wait for the server
		// reply.
		base.OnClick_Close();
	}

	public void OnClick_Lobby()
	{
		OnNotify_Close();

		if (NRoadTrialManager.sm_Instance != null)
		{
			NRoadTrialManager.sm_Instance.ChangeToPreStage();
		}
	}

	/// <summary>
	/// Closing also claims the rewards, under the same checks as the claim button.
	/// </summary>
	public override void OnClick_Close()
	{
		if (NRoadTrialInven.sm_Instance == null)
		{
			return;
		}

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null && 
			NRoadTrialInven.sm_Instance.RoadTrialInfo.isReward)
		{
			NOkMessageBox.OpenMessageBox(
								NUtil.Localize("Label_Common_Notify"),
								NUtil.Localize("Label_RoadTrial_Already_Reward"),
								null, string.Empty);

			return;
		}

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null &&
			NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex == 0)
		{
			NOkMessageBox.OpenMessageBox(
								NUtil.Localize("Label_Common_Notify"),
								NUtil.Localize("Label_RoadTrial_NotContinue"),
								null, string.Empty);

			return;
		}	

		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_RoadTrialReward());
		}

		base.OnClick_Close();
	}
}
