/*
 * Shows how many rubies skipping the tutorial would award, and on confirmation asks the session to
 * skip it. UpdateSkipTutorialDlg and OnClick_TutoSkip walk the same range of the tutorial table,
 * from the current tutorial index up to m_ClearTutoIndex inclusive. The shown total and the
 * requested reward indexes therefore cover the same entries. Start fills the label once, and the
 * dialog closes after either button.
 */
using UnityEngine;
using System.Collections.Generic;


public class NPanelSkipTutorialDlg : NGuiBase 
{
	public static NPanelSkipTutorialDlg		sm_Instance;

	public UILabel 				m_TxTutoReward;
	public int 					m_ClearTutoIndex;	// 여기까지 튜토리얼 보상 받게됨.

	protected void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		UpdateSkipTutorialDlg();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	void UpdateSkipTutorialDlg()
	{
		if (m_TxTutoReward != null)
		{
			int rewardRuby = 0;

			int curTutoIndex = NTutorialManagerGui.sm_Instance.TutoIndex;
			int clearTutoIndex = m_ClearTutoIndex;

			// 이 아래는 다이아만 계산함.
			foreach (KeyValuePair<int, NTutoData> kpt in NDataManager.sm_Instance.DATA_TUTODATA_MAP)
			{
				// The loop stops at the first entry past m_ClearTutoIndex, so any entries listed
				// after it are not visited. With current index 3 and clear index 7, entries 3
				// through 7 contribute.
				if (kpt.Value.m_TutoIndex > clearTutoIndex)
				{
					break;
				}
				if (kpt.Value.m_TutoIndex >= curTutoIndex)
				{
					// 다이아 다 모음.
					NTutoData tutoData = NDataManager.sm_Instance.FindTutoData(kpt.Value.m_TutoIndex);
					if (tutoData != null && tutoData.m_TutoReward != null)
					{
						foreach (NRewardData.NRewardBase t in tutoData.m_TutoReward.m_Rewards)
						{
							switch (t.Reposit)
							{
							case NRewardReposit.RubyInven:
								// Only rewards that go to the ruby repository are added; each one
								// adds its count of type None.
								rewardRuby += t.GetCount(NRewardData.NRewardBase.CountType.None);
								break;
							}
						}
					}
				}
			}
			m_TxTutoReward.text = string.Format("x{0}", rewardRuby);
		}
	}

	public void OnClick_TutoSkip()
	{
		if (NTutorialManagerGui.sm_Instance != null && NDataManager.sm_Instance != null)
		{
			List<uint> rewardIndexList = new List<uint>();
			int curTutoIndex = NTutorialManagerGui.sm_Instance.TutoIndex;
			int clearTutoIndex = m_ClearTutoIndex;

			foreach (KeyValuePair<int, NTutoData> kpt in NDataManager.sm_Instance.DATA_TUTODATA_MAP)
			{
				if (kpt.Value.m_TutoIndex > clearTutoIndex)
				{
					break;
				}
				if (kpt.Value.m_TutoIndex >= curTutoIndex)
				{
					// Each index in the same range is sent, for example 3, 4, 5, 6 and 7 for the
					// case above.
					rewardIndexList.Add((uint)kpt.Value.m_TutoIndex);
				}
			}

			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialSkip(rewardIndexList));
		}
		OnClick_Close();
	}

	public void OnClick_TutoGo()
	{
		// Go advances the tutorial only at tutorial index 15 on its first element; in every other
		// case it just closes.
		if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.TutoIndex == 15 &&
			NTutorialManagerGui.sm_Instance.TutoStepGui != null && NTutorialManagerGui.sm_Instance.TutoStepGui.TutoElementIndex == 0)
		{
			// 퀘스트 창으로 이동하면서 다음 튜토까지 창 닫기.
			NTutorialManagerGui.sm_Instance.OnClick_NextTutoElement();
		}

		OnClick_Close();
	}
}
