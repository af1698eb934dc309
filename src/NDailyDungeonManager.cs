using UnityEngine;

/// <summary>
/// Scene manager for the daily dungeon: keeps the chosen day and difficulty, asks the server for the
/// free-start flag and today's run count on entering, and opens the start dialog.
/// </summary>
public class NDailyDungeonManager : NManagerBase
{
	public static NDailyDungeonManager sm_Instance = null;

	/// <summary> The day and difficulty picked on the screen, read back by the start dialog and the start request. </summary>
	public class NDailySendData
	{
		public NDailyDungeonData m_selectDaily;
		public NLevelOfDifficulty m_Difficulty;

		// The stage of the chosen difficulty; with no exact match the first one, so callers can report the mismatch.
		public NDailyDungeonStageData GetStageData()
		{
			if (m_selectDaily == null || m_selectDaily.stageData == null || m_selectDaily.stageData.Count == 0)
				return null;
			foreach (NDailyDungeonStageData data in m_selectDaily.stageData)
			{
				if (data.difficulty == m_Difficulty)
					return data;
			}
			return m_selectDaily.stageData[0];
		}
	}

	public NDailySendData SendData = new NDailySendData();

	public bool CanFreeStart { get; private set; }
	public int PlayCount { get; set; }

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		if (NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Daily;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_DailyDungeonInfo());
		}
		base.Start();

		if (NPopupManager.sm_Instance != null)
			NPopupManager.sm_Instance.PushPopup();

		if (NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.ProcessTutorial();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	// The server's answer on whether today's free run is still open; the screen locks the days while it is,
	// and picks today's dungeon unless a day was already chosen (the popup back from a run).
	public void RemainTimer(bool canFreeStart)
	{
		CanFreeStart = canFreeStart;
		if (NSceneDailyDungeonRootGui.sm_Instance == null)
			return;
		if (SendData.m_selectDaily == null)
			NSceneDailyDungeonRootGui.sm_Instance.Init_DailyObject();
		else
			NSceneDailyDungeonRootGui.sm_Instance.UpdateDailyObject();
	}

	public void OpenStartDailyGameDlg(NStageData stageData)
	{
		if (NStartDailyGameDlg.sm_Instance || stageData == null)
			return;

		NStartDailyGameDlg.sm_TryStageData = stageData;
		if (NStageInstance.sm_Instance != null)
			NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;

		PushDialog(NConstants.NStartDailyGameDlgPreFab_Path);
	}

	public void ChangeToLobby()
	{
		if (IsScreenFadePresent())
			return;

		NSceneStage prevStage = NSession.sm_Session.PopSceneStage();
		NSession.sm_Session.ToSceneStage = prevStage != NSceneStage.SceneStage_Game ? prevStage : NSceneStage.SceneStage_Lobby;
		LoadToSceneStage();
	}
}
