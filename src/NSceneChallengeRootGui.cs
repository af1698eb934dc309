/*
 * Main challenge lobby screen. At Start it calls UpdateGuiByPvpInfo directly only when
 * Request_PvpInfo returns false. That update shows a new-season notice once per season ID,
 * refreshes the info panel and selects the first rank tab. It also starts one countdown to season
 * end, which re-requests info, and plays the tier effect once per calendar day using a date kept
 * in PlayerPrefs. Button handlers check the season state and the PvP deck before opening the ready
 * dialog, and a flag guards the season reward request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NSceneChallengeRootGui : NSceneRootGuiBase
{
	#region Constants
	#endregion

	#region Member Variable
	public static NSceneChallengeRootGui sm_Instance;
	
	public float m_WaitTierEffectTime = 0.5f;
	public GameObject m_PanelChallengeReward;
	public NChallengeInfoGui m_NChallengeInfoGui;
	public UIToggle[] m_RankToggles;
	public NChallengeRankerListGui[] m_RankerListGuis;
	public GameObject m_StartChallengeDlgPrefab;
	/// <summary>
	/// Once this is set, further season reward taps only show a notice; nothing in this class
	/// resets it.
	/// </summary>
	private bool m_ReqChallengeReward = false;
	/// <summary>
	/// Checked before a countdown is started, so a second one is not started while this holds a
	/// value.
	/// </summary>
	private IEnumerator m_RemainderCoroutine;

	/// <summary>
	/// PlayerPrefs key holding the date string of the last day the tier effect played.
	/// </summary>
	private const string N_PVP_ENTER_TIME = "N_PVP_ENTER_TIME";
	#endregion

	#region Init Functions
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
		// Every ranker list starts hidden; UpdateGuiByPvpRankingLists later refreshes only the
		// active ones.
		if(m_RankerListGuis!=null)
		{
			foreach(NChallengeRankerListGui rankerListGui in m_RankerListGuis)
			{
				if(rankerListGui==null) continue;
				rankerListGui.gameObject.SetActive(false);
			}
		}
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		if(NChallengeInven.sm_Instance != null)
		{
			if(NChallengeInven.sm_Instance.Request_PvpInfo(true) == false)
			{
				UpdateGuiByPvpInfo();
			}
		}
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
		if(NChallengeInven.sm_Instance!=null)
			NChallengeInven.sm_Instance.ClearDirtyFlag(NChallengeInven.NChallengeFlag.PvpRankHOF);
	}
	#endregion

	#region Update Function
	public void UpdateGuiByPvpInfo()
	{
		if(NChallengeInven.sm_Instance!=null)
		{
			//시즌이 바꼈는지 체크하자...
			if( NConfigManager.LastPvpSeason != NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonID.ToString() &&
				NChallengeInven.sm_Instance.m_PvpInfo.IsSeason )
			{
				// The stored season ID is updated right after the box opens, so the notice appears
				// once per new season while a season is running.
				NOkMessageBox.OpenMessageBox(NUtil.Localize("TagNewSeasonStart"), NUtil.Localize("Msg_Challenge_StartSeason") );

				NConfigManager.LastPvpSeason = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonID.ToString();
			}
		}

		if(m_NChallengeInfoGui!=null)
		{
			m_NChallengeInfoGui.UpdateGui();
		}

		if(m_RankToggles!=null && m_RankToggles.Length>0 && m_RankToggles[0]!=null)
			m_RankToggles[0].value = true;

		if(m_RemainderCoroutine==null)
		{
			m_RemainderCoroutine = UpdateNextPvpInfoCo();
			StartCoroutine(m_RemainderCoroutine);
		}

		// A missing key, or a stored date other than today, stores today's date and plays the tier
		// effect. A second visit on the same day skips it.
		if (PlayerPrefs.HasKey(N_PVP_ENTER_TIME))
		{
			string enter_time	= PlayerPrefs.GetString(N_PVP_ENTER_TIME);
			
			// DateTime.ToString and Convert.ToDateTime both use the current culture, so the stored
			// string parses back the same way.
			if (System.Convert.ToDateTime(enter_time).Date != System.DateTime.Now.Date)
			{
				PlayerPrefs.SetString(N_PVP_ENTER_TIME, System.DateTime.Now.Date.ToString());

				if (NChallengeInven.sm_Instance != null)
					StartCoroutine(NChallengeInven.sm_Instance.PlayTierEffect(this.m_WaitTierEffectTime, false));
			}
		}
		else
		{
			PlayerPrefs.SetString(N_PVP_ENTER_TIME, System.DateTime.Now.Date.ToString());
			
			if (NChallengeInven.sm_Instance != null)
				StartCoroutine(NChallengeInven.sm_Instance.PlayTierEffect(this.m_WaitTierEffectTime, false));
		}
	}

	/// <summary>
	/// Waits until season end plus SERVER_SYNC_WAIT_TIME, then re-requests PvP info. Each tick
	/// waits timeScale scaled seconds, about one real second, and subtracts 1, so 3600 s remaining
	/// plus the sync wait means that many ticks. A missing or past end time clears the PvpInfo
	/// dirty flag and stops.
	/// </summary>
	IEnumerator UpdateNextPvpInfoCo()
	{
		System.DateTime current	 	= NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
		System.DateTime end			= NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonEndTime;

		if( end == System.DateTime.MinValue || end < current )
		{
			NChallengeInven.sm_Instance.ClearDirtyFlag(NChallengeInven.NChallengeFlag.PvpInfo);
			yield break;
		}

		System.TimeSpan remaind = end - current;
		float fRemaindSec = System.Convert.ToSingle(remaind.TotalSeconds);
		fRemaindSec = fRemaindSec + NConstants.SERVER_SYNC_WAIT_TIME;

		while(fRemaindSec>0.0f)
		{
			yield return new WaitForSeconds( 1.0f*Time.timeScale );
			fRemaindSec--;
		}

		if(NChallengeInven.sm_Instance!=null)
			NChallengeInven.sm_Instance.Request_PvpInfo(true);
		// Cleared so a later UpdateGuiByPvpInfo can start a new countdown.
		m_RemainderCoroutine = null;
	}

	public void UpdateGuiByPvpRankingLists()
	{
		if(m_RankerListGuis==null)
			return;

		foreach(NChallengeRankerListGui rankerListGui in m_RankerListGuis)
		{
			if(rankerListGui==null)
				continue;
			if(rankerListGui.gameObject.activeSelf==false)
				continue;
			rankerListGui.UpdateGuiByPvpRankingLists();
		}
	}
	#endregion

	#region ETC Methods
	public void OnClick_ChangeChallengeDeck()
	{
		if(NChallengeManager.sm_Instance)
			NChallengeManager.sm_Instance.ChangeToChallengeDeck();
	}

	/// <summary>
	/// Only while no season is running, it formats the season end and m_CalculateEndTime as
	/// zero-padded hour:minute (9:05 becomes 09:05) into the localized message. Otherwise it
	/// returns an empty string.
	/// </summary>
	private string CalculateMessage()
	{
        if (NChallengeInven.sm_Instance.m_PvpInfo.IsSeason == false)
		{
			int end_hour = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonEndTime.Hour;
			int end_min = NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonEndTime.Minute;
			string str_end_hour = end_hour > 9 ? end_hour.ToString() : string.Format("0{0}", end_hour);
			string str_end_min = end_min > 9 ? end_min.ToString() : string.Format("0{0}", end_min);
			string end_time = string.Format("{0}:{1}", str_end_hour, str_end_min);

			int start_hour = NChallengeInven.sm_Instance.m_PvpInfo.m_CalculateEndTime.Hour;
			int start_min = NChallengeInven.sm_Instance.m_PvpInfo.m_CalculateEndTime.Minute;
			string str_hour = start_hour > 9 ? start_hour.ToString() : string.Format("0{0}", start_hour);
			string str_min = start_min > 9 ? start_min.ToString() : string.Format("0{0}", start_min);
			string start_time = string.Format("{0}:{1}", str_hour, str_min);

			return string.Format(NUtil.Localize("Message_Challenge_SeasonChkTime"), end_time, start_time);
		}

		return string.Empty;
	}

	/// <summary>
	/// The checks run in order. With no season running, the time message is shown; with an empty
	/// PvP troop, the player is asked to set a deck; only then is the ready dialog pushed with
	/// challenge titles.
	/// </summary>
	public void OnClick_StartChallenge()
	{
        // 2015/05/28 도전의 탑 터치 문제로 인해 PvpInfo 정보를 체크 하여 메시지를 띄우도록 처리 함.
		if(NChallengeInven.sm_Instance!=null)
		{
            if(NChallengeInven.sm_Instance.m_PvpInfo.IsSeason == false)			// start, end, calc
			{
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), CalculateMessage());
                return;
			}

			if(NCardTroopInven.sm_Instance.TroopDic.EmptyTroop(TroopType.Troop_Pvp))
			{
				// Confirming calls OnNotifyNoDeckPvpGame on this object by name.
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("NeedToSetPvpDeck"), this, "OnNotifyNoDeckPvpGame");
				return;
			}

            NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Challenge_Ready");
            NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Challenge_Mode");
            NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
		}
	}

	public void OnNotifyNoDeckPvpGame()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ChallengeDeck;
		NManagerBase.sm_BaseInstance.LoadToSceneStage();
	}

	public void OnClick_PreStage()
	{
		if(NChallengeManager.sm_Instance)
			NChallengeManager.sm_Instance.ChangeToPreStage();
	}

	public void OnClick_OpenChallengeReward()
	{
		if(NChallengeManager.sm_Instance!=null && m_PanelChallengeReward!=null)
			NChallengeManager.sm_Instance.PushDialog(m_PanelChallengeReward);
	}

	/// <summary>
	/// Reward IDs 0 and 1 only show notices. Any other value, or a missing inventory, sets the flag
	/// and sends the request.
	/// </summary>
	public void OnClick_PvpSeasonReward()
	{
		if(m_ReqChallengeReward)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challenge_0001") , null, string.Empty);
			return;
		}

		if(NChallengeInven.sm_Instance!=null && NChallengeInven.sm_Instance.m_PvpInfo!=null)
		{
			if(NChallengeInven.sm_Instance.m_PvpInfo.IsSeason == false)			// start, end, calc
			{
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), CalculateMessage());
				return;
			}

			// 보상 상태 갱신 0:보상불가능, 1:보상가능, 2:보상수령완료
			switch(NChallengeInven.sm_Instance.m_PvpInfo.m_SeasonRewardId)
			{
				case 0:
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challenge_AbsentErr") );
					return;
				case 1:
					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challenge_0001") );
					return;
			}
		}

		m_ReqChallengeReward = true;

		if(NChallengeManager.sm_Instance)
			NChallengeManager.sm_Instance.ReqPvpSeasonReward();
	}

	/// <summary>
	/// Sets the same titles as OnClick_StartChallenge but pushes the assigned prefab, with no
	/// season or deck checks.
	/// </summary>
	public void StartChallengeDlg()
	{
		NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Challenge_Ready");
		NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Challenge_Mode");
		if(m_StartChallengeDlgPrefab!=null)
			NManagerBase.sm_BaseInstance.PushDialog(m_StartChallengeDlgPrefab);
	}

	public void StartChallengeGame()
	{
        NStageInstance.sm_Instance.SendStartPvpGame();
	}

	public void OnClick_PvpSeasonJoin()
	{
	}

	public void OnClick_ContinueDlg()
	{
		if(NChallengeManager.sm_Instance)
			NChallengeManager.sm_Instance.PushDialog("bundle/gui/challenge/NChallengeGameContinueDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

	#endregion
}
