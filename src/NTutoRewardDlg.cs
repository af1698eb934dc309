/*
 * Tutorial-complete dialog: while open it hides the game's deck and battle GUI groups and restores
 * them on destroy. SetTutoData fills the title and the TutorialClear reward preview a frame later;
 * OK sends the clear request once and then closes, and closing always finishes the running
 * tutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NTutoRewardDlg : NGuiBase
{
	/// <summary>
	/// Points at the latest instance created and is cleared on destroy, so it is null whenever no
	/// dialog is alive.
	/// </summary>
	public static NTutoRewardDlg sm_Instance;

	public NUpdateItemInfo m_CurrentTutoRewardBlock;
	public UILabel m_CompleteLabel;

	public NcAutoDestruct m_CloseAutoDestruct = null;

	public NTutoData TutoData { get; set; }

	/// <summary>
	/// Set on the first successful OK, so the clear request is sent once per dialog.
	/// </summary>
	bool m_Dirty = false;

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		if (NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
			NSceneGameRootGui.sm_Instance.ShowGameDragTacticalGroup(false);
			NSceneGameRootGui.sm_Instance.ShowDeckGauge(false);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(true);
			NSceneGameRootGui.sm_Instance.ShowGameDragTacticalGroup(true);
			NSceneGameRootGui.sm_Instance.ShowDeckGauge(true);
		}

		sm_Instance = null;
	}

	public void SetTutoData(NTutoData tutoData)
	{
		this.TutoData = tutoData;

		StartCoroutine(UpdateGuiCo());
	}

	/// <summary>
	/// Waits for the end of the frame first so that any index reset made in the same frame is
	/// finished before the data is read.
	/// </summary>
	IEnumerator UpdateGuiCo()
	{
		yield return new WaitForEndOfFrame(); // 먼저 index 를을 초기화 할 때가 있음

		if (this.TutoData == null)
			yield break;

		if (m_CompleteLabel != null)
		{
			m_CompleteLabel.text = string.Format(NUtil.Localize("Format_Tuto_Complete"), this.TutoData.GetTutoNameNS());
		}

		if (m_CurrentTutoRewardBlock != null)
		{
			NItemInstance reward_inst = null;
			if (this.TutoData.m_TutoReward != null)
			{
				int reward_count = 0;
				NItemData tutoRewardItemData = null;
				// Only the first reward obtained by TutorialClear is shown; for example, an item
				// reward previews its first item, and a currency reward previews that currency's
				// item data.
				List<NRewardData.NRewardBase> tutorial_clear_rewards = this.TutoData.m_TutoReward.m_Rewards.FindAll(s => s.m_RewardObtain == NRewardWay.TutorialClear);
				if (tutorial_clear_rewards != null && tutorial_clear_rewards.Count > 0 && tutorial_clear_rewards[0] != null)
				{
					switch (tutorial_clear_rewards[0].Reposit)
					{
						case NRewardReposit.ItemInven:
							NItemData[] _itemDatas = tutorial_clear_rewards[0].GetItems();
							if (_itemDatas != null && _itemDatas.Length > 0)
								tutoRewardItemData = _itemDatas[0];
							break;
						case NRewardReposit.GoldInven:
						case NRewardReposit.RubyInven:
						case NRewardReposit.FlagInven:
						case NRewardReposit.CrystalInven:
						case NRewardReposit.DiamondInven:
						case NRewardReposit.HonorInven:
						case NRewardReposit.ScalesInven:
							tutoRewardItemData = NConstants.GetWealthData(tutorial_clear_rewards[0].Reposit);
							break;
					}

					// The count is read even when the reward type matched no case above, but it is
					// used only if item data was found.
					reward_count = tutorial_clear_rewards[0].GetCount(NRewardData.NRewardBase.CountType.None);
				}

				if (tutoRewardItemData != null)
				{
					reward_inst = new NItemInstance(tutoRewardItemData);
					reward_inst.m_ItemCount = reward_count;
				}
			}
			else if (m_CurrentTutoRewardBlock != null)
			{
				m_CurrentTutoRewardBlock.gameObject.SetActive(false);
			}

			// When the reward type matched nothing, a null instance is assigned while the block
			// stays visible; it is hidden only when the tutorial has no reward data at all.
			m_CurrentTutoRewardBlock.Item_Inst = reward_inst;
		}

		yield return null;
	}

	public void OnClick_Ok()
	{
		if (m_CloseAutoDestruct != null)
		{
			m_CloseAutoDestruct.enabled = true;
		}

		// Closes immediately after starting the request, without waiting for a reply, so the
		// tutorial ends even if the server never answers.
		if (NSession.sm_Session != null && NTutorialManagerGui.sm_Instance != null && !m_Dirty)
		{
			m_Dirty = true;

			int cur_tuto_index = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
			if (cur_tuto_index != 0)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(cur_tuto_index));
			}

			// 응답 없으면 강제로라도 튜토리얼 끝나게
			OnClick_Close();
		}
		else
		{
			// Reached on repeat clicks and when there is no session or tutorial manager; it goes
			// through the static instance, not this object.
			sm_Instance.OnRecvTutorialClear();
		}
	}

	/// <summary>
	/// Looks up the TutorialClear reward in the stage result, maps currency types to their wealth
	/// item index and other types to the reward's own index, and skips card rewards before closing.
	/// </summary>
	public void OnRecvTutorialClear()
	{
		NetRewardData tutorial_clear_reward_data = null;
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.ResultGameData != null)
		{
			NetRewardData[] reward_datas = NStageInstance.sm_Instance.ResultGameData.result_reward_datas;
			if (reward_datas != null)
				tutorial_clear_reward_data = System.Array.Find(reward_datas, s => s.RewardWay == NRewardWay.TutorialClear);
		}

		if (tutorial_clear_reward_data != null)
		{
			uint wealth_index = 0;
			switch (tutorial_clear_reward_data.RewardReposit)
			{
				case NRewardReposit.GoldInven: wealth_index = (uint)NConstants.GetWealthDataIndex(WealthType.Gold); break;
				case NRewardReposit.RubyInven: wealth_index = (uint)NConstants.GetWealthDataIndex(WealthType.Ruby); break;
				case NRewardReposit.CrystalInven: wealth_index = (uint)NConstants.GetWealthDataIndex(WealthType.Crystal); break;
				case NRewardReposit.HonorInven: wealth_index = (uint)NConstants.GetWealthDataIndex(WealthType.Honor); break;
				case NRewardReposit.ScalesInven: wealth_index = (uint)NConstants.GetWealthDataIndex(WealthType.DragonScales); break;
				default: wealth_index = tutorial_clear_reward_data.RewardIndex; break;
			}

			if (tutorial_clear_reward_data.RewardReposit != NRewardReposit.CardInven)
			{
				NItemData tuto_reward_item = NDataManager.sm_Instance.FindItemData(wealth_index);
				if (tuto_reward_item != null)
				{
					NItemInstance reward_inst = new NItemInstance(tuto_reward_item);
					reward_inst.m_ItemCount = tutorial_clear_reward_data.RewardCount;
				}
			}
		}

		OnNotify_Close();
	}

	// 닫히는 순간 강제로 끝나버림
	public override void OnClick_Close()
	{
		if (NTutorialManagerGui.sm_Instance)
		{
			NTutorialManagerGui.sm_Instance.FinishTutorial(false);
		}

		base.OnClick_Close();
	}
}
