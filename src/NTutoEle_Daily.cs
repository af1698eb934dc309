/*
 * Links the tutorial's daily-dungeon objects to their data and settles the reward at the last
 * element. Start gives object i the i-th entry of the data manager's daily dungeon list. Only
 * element 4 acts when advanced, either showing the reward dialog or starting the clear coroutine.
 */
using UnityEngine;


public class NTutoEle_Daily : NTutoElementGui
{
	public NDailyObjectGui[] m_DailyObjectList;


	protected override void Start()
	{
		base.Start();

		if (m_DailyObjectList != null)
		{
			// Entries beyond the array length are skipped. With 5 entries and 3 objects, objects 0
			// to 2 get entries 0 to 2.
			for (int i = 0; i < NDataManager.sm_Instance.DATA_DAILY_DUNGEON_LIST.Count; i++)
			{
				NDailyDungeonData	data	= NDataManager.sm_Instance.DATA_DAILY_DUNGEON_LIST[i];
				if (m_DailyObjectList != null && m_DailyObjectList.Length > i)
				{
					m_DailyObjectList[i].DungeonData	= data;
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			break;
		}
	}

	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
	}

	public override void OnFinishTalk()
	{
	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case  0 :
			break;

		case  1 :
			break;

		case  2 :
			break;

		case  3 :
			break;

			// 보상 처리
		case  4 :
			// A configured reward opens the reward dialog; otherwise a nonzero tutorial index
			// starts the session's tutorial-clear coroutine.
			if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int		tutoIndex	= NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if (tutoIndex != 0)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(tutoIndex));
				}
			}
			break;
		}

		return	true;
	}
}
