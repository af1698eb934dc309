using UnityEngine;

/// <summary>
/// Scene manager for item enhance: checks the chosen item, the materials and the gold, and sends
/// ItemEnhancePoint; the screen shows the result when the server answers.
/// </summary>
public class NItemEnhanceManager : NManagerBase
{
	public static NItemEnhanceManager sm_Instance = null;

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
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ItemEnhance;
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

		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		LoadToSceneStage();
	}

	public void ItemEnhance()
	{
		NSceneItemEnhanceRootGui gui = NSceneItemEnhanceRootGui.sm_Instance;
		if (gui == null || gui.m_EnhanceProcess || NSession.sm_Session == null)
			return;

		NItemInstance owner = gui.GetOwnerItemInst();
		NItemInstance[] materials = gui.GetMatItemInsts();
		if (owner == null || materials.Length == 0)
			return;

		// Short of gold, the exchange dialog calls this again after the exchange.
		int needGold = gui.GetNeedGold();
		if (NUserInstance.CheckWealthBalance(WealthType.Gold, needGold) == false)
		{
			NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)needGold, this, "ItemEnhance");
			return;
		}

		gui.m_EnhanceProcess = true;
		NSession.sm_Session.m_SelectItemGuid = owner.m_ItemGuid;
		NSession.sm_Session.m_SelectItemInstList.Clear();
		NSession.sm_Session.m_SelectItemInstList.AddRange(materials);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_ItemEnhancePoint());
	}
}
