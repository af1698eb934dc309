/*
 * Start records the stage it came from and pushes the trade stage onto the session's stage stack;
 * ChangePreStage pops it to go back, but does nothing while a screen fade is showing. Each dialog
 * opener pushes its prefab and hands its arguments to the dialog unchanged.
 */
using UnityEngine;

/// <summary>
/// Scene manager for the item trade market: opens the register and profit dialogs with what the
/// screen and the server give them, and goes back to the previous stage.
/// </summary>
public class NItemTradeManager : NManagerBase
{
	public static NItemTradeManager sm_Instance = null;

	public GameObject m_RegisterInfoDlgPrefab = null;
	public GameObject m_ProfitRewardDlgPrefab = null;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ItemTrade;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangePreStage()
	{
		if (IsScreenFadePresent())
			return;

		// The popped stage becomes the target that LoadToSceneStage loads.
		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		LoadToSceneStage();
	}

	public void OpenItemTradeRegisterInfoDlg(NUpdateItemInfo selectTradeItemInfo, int tradePrice, NTradeDayType tradeDayType)
	{
		// Only one register dialog can be open at a time; the profit dialog below has no such
		// guard, so each call pushes another one.
		if (m_RegisterInfoDlgPrefab == null || NPanelItemTradeRegisterInfoDlg.sm_Instance != null)
			return;

		GameObject obj = PushDialog(m_RegisterInfoDlgPrefab);
		NPanelItemTradeRegisterInfoDlg dlg = obj != null ? obj.GetComponent<NPanelItemTradeRegisterInfoDlg>() : null;
		if (dlg != null)
			dlg.UpdatePanelTradeRegisterInfoDlg(selectTradeItemInfo, tradePrice, tradeDayType);
	}

	public void OpenItemTradeProfitDlg(uint oldGold, uint newGold, uint tradeGold, uint taxGold, uint getGold)
	{
		if (m_ProfitRewardDlgPrefab == null)
			return;

		GameObject obj = PushDialog(m_ProfitRewardDlgPrefab);
		NPanelItemTradeProfitRewardDlg dlg = obj != null ? obj.GetComponent<NPanelItemTradeProfitRewardDlg>() : null;
		// The five gold amounts pass through as given; nothing is computed here.
		if (dlg != null)
			dlg.UpdateItemTradeProfitReward(oldGold, newGold, tradeGold, taxGold, getGold);
	}
}
