using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Preview of the rewards covered by a skip. It sums the stages from the current clear point up to
/// the selected gate.
/// </summary>
public class NPanelRoadTrialSkipRewardDlg : NAddScrollViewItem
{
	public GameObject				m_ItemInfoPrefab;

	public NRewardWay[]				m_RewardWayTags;
	public NRewardReposit[]			m_RewardRepositTags;

	protected override void Start()
	{
		base.Start();

		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null)
		{
			UpdateRoadTrialRewardDlg();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void UpdateRoadTrialRewardDlg()
	{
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

		// No stages lie between the clear point and the gate, so the list stays empty.
		if (NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex >= NSceneRoadTrialRootGui.sm_Instance.Gate)
		{
			yield break;
		}

		// With stageClearIndex 2 and Gate 5, the range covers START_STAGE_INDEX + 2 through + 4,
		// which is three stages.
		int firstIndex = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX + NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
		int lastIndex = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX + NSceneRoadTrialRootGui.sm_Instance.Gate;

		List<NRewardData.RewardInfo> rewardList = new List<NRewardData.RewardInfo>();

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
				if (info.reposit == NRewardReposit.CardInven)
				{
					rewardList.Add(info);
				}
				else
				{
					bool bExist = false;
					for (int j = 0; j < rewardList.Count; j++)
					{
						NRewardData.RewardInfo rewardinfo = rewardList[j];

						// Non-card rewards with the same reposit and index are merged by adding
						// their min counts, and the copy is stored back.
						if (info.reposit == rewardinfo.reposit && info.index == rewardinfo.index)
						{
							bExist = true;
							rewardinfo.min += info.min;
							rewardList[j] = rewardinfo;
							break;
						}
					}

					if (bExist == false)
					{
						rewardList.Add(info);
					}
				}
			}
		}

		NRewardData.RewardInfo[] rInfo = rewardList.ToArray();
		// Cards are moved to the front. The sort is not stable, so the order of the other rewards
		// is not guaranteed.
		Array.Sort(rInfo, delegate (NRewardData.RewardInfo r1, NRewardData.RewardInfo r2) { bool c1 = r1.reposit == NRewardReposit.CardInven; bool c2 = r2.reposit == NRewardReposit.CardInven; if (c1 == c2) return 0; else if (c1) return -1; else return 1; });

		foreach (NRewardData.RewardInfo info in rInfo)
		{
			if (info.reposit == NRewardReposit.CardInven)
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
}
