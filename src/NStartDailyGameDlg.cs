using UnityEngine;

/// <summary>
/// Start dialog of a daily dungeon stage: shows the stage and the chosen deck's camp, lets the player
/// switch deck, and starts the run through NStageInstance.
/// </summary>
public class NStartDailyGameDlg : NGuiBase
{
	public static NStartDailyGameDlg sm_Instance = null;
	// The stage the dialog is opened for, set before it is pushed.
	public static NStageData sm_TryStageData = null;

	public UILabel m_StageName = null;
	public UILabel m_lbCampName = null;
	public UIToggle[] m_TogglesDeckSelect;

	protected NTroopsNo m_SelectTroop = NTroopsNo.TroopsNo_1;

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.SelectedTroopsNo != NTroopsNo.TroopsNo_None)
			m_SelectTroop = NCardTroopInven.sm_Instance.SelectedTroopsNo;

		int troopIdx = (int)m_SelectTroop - 1;
		if (m_TogglesDeckSelect != null && troopIdx >= 0 && troopIdx < m_TogglesDeckSelect.Length && m_TogglesDeckSelect[troopIdx] != null)
			m_TogglesDeckSelect[troopIdx].value = true;

		// A daily stage has no chapter: the title is the chosen day's dungeon name.
		if (m_StageName != null && sm_TryStageData != null && NDailyDungeonManager.sm_Instance != null && NDailyDungeonManager.sm_Instance.SendData.m_selectDaily != null)
			m_StageName.text = string.Format("{0} [{1}]", NUtil.Localize(NDailyDungeonManager.sm_Instance.SendData.m_selectDaily.nameNs), sm_TryStageData.GetLevelOfDifficultyName(false));
		UpdateChangeTroopNo();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void OnChange_Troop(int troopNo)
	{
		if (troopNo < (int)NTroopsNo.TroopsNo_1 || troopNo > (int)NTroopsNo.TroopsNo_3)
			return;
		// A deck toggle calls this both when it comes on and when it goes off: only the one that came on picks.
		if (UIToggle.current != null && UIToggle.current.value == false)
			return;

		m_SelectTroop = (NTroopsNo)troopNo;
		bool requestInfo = false;
		if (NCardTroopInven.sm_Instance != null)
		{
			NCardTroopInven.sm_Instance.SelectedTroopsNo = m_SelectTroop;
			requestInfo = NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_Base);
		}
		if (requestInfo == false)
			UpdateChangeTroopNo();
	}

	// Shows the camp and level of the selected deck; called again when the troop info arrives.
	public void UpdateChangeTroopNo()
	{
		if (NCardTroopInven.sm_Instance == null || NUserInstance.sm_Instance == null)
			return;

		NFormationType campType = NCardTroopInven.sm_Instance.GetCampFormation(TroopType.Troop_Base, m_SelectTroop);
		if (campType == NFormationType.FormationType_None)
			campType = NFormationType.FormationType_32;

		int campLevel = Mathf.Max(1, NUserInstance.sm_Instance.GetCampTypeLevel(campType));
		if (m_lbCampName)
			m_lbCampName.text = string.Format("{0} Lv.{1}", NConstants.GetCampName(campType), campLevel);
	}

	public void OnClick_StartDailyGame()
	{
		if (sm_TryStageData == null || NStageInstance.sm_Instance == null || NCardTroopInven.sm_Instance == null)
			return;

		NCardTroopInven.sm_Instance.SelectedTroopsNo = m_SelectTroop;
		NStageInstance.sm_Instance.TryGameData.TryStageData = sm_TryStageData;
		NStageInstance.sm_Instance.SendStartDailyDungeonGame();
	}
}
