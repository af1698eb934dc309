/*
 * Scene manager for transcendence: it records the scene stage, validates a transcend request and
 * sends it. NSceneTranscendRootGui's buttons call Transcend and ChangeToPreSceneStage. Transcend
 * checks the owner and material cards, then a yes/no box calls SendPacketHeroTranscend by name.
 * That method checks gold and starts the session's transcend process. The chosen material card is
 * left in the session's m_SelectCardInstList for the result scene that follows.
 */
using UnityEngine;

public class NTranscendManager : NManagerBase
{
	public static NTranscendManager	sm_Instance			= null;

	public NTranscendManager()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		if (NSession.sm_Session)
		{
			// The stage being left is kept in ToSceneStage, then the transcend stage is made
			// current and pushed onto the session's stage stack.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Transcend;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		NSession.sm_Session.m_SelectCardInstList.Clear();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangeToPreSceneStage()
	{
		// Requests are ignored while a screen fade is running.
		if (IsScreenFadePresent() == true)
			return;
		
		if(NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}

	public void ChangeToTranscendPresent()
	{
		if (IsScreenFadePresent() == true) 
		 return;

		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_TranscendPresent;
		LoadToSceneStage();
	}

	public void Transcend()
	{
		if (NSceneTranscendRootGui.sm_Instance == null || NSceneTranscendRootGui.sm_Instance.m_OwnerCard == null || NSceneTranscendRootGui.sm_Instance.m_OwnerCard.Card_Inst == null)
		{
			return;
		}

		// Checks run in order. A card already at the absolute level limit gets message 0001, a
		// card below its own current cap gets 0002, and only after both is a material card
		// required.
		if (NSceneTranscendRootGui.sm_Instance.m_OwnerCard.Card_Inst.Level >= NConstantsCS.ExpDefine.CARD_MAX_LEVEL)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Transcend_0001"));
			return;
		}

		if (NSceneTranscendRootGui.sm_Instance.m_OwnerCard.Card_Inst.Level < NSceneTranscendRootGui.sm_Instance.m_OwnerCard.Card_Inst.MaxLevel)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Transcend_0002"));
			return;
		}

		if (NSceneTranscendRootGui.sm_Instance == null || NSceneTranscendRootGui.sm_Instance.m_MaterialCard == null || NSceneTranscendRootGui.sm_Instance.m_MaterialCard.Card_Inst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroTrans_NeedMaterialErr_Name"), NUtil.Localize("Message_HeroTrans_NeedMaterialErr"));
			return;
		}

		NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_HeroTrans_TransChk_Name"), NUtil.Localize("Message_HeroTrans_TransChk"), this, "SendPacketHeroTranscend", null);
	}

	public void SendPacketHeroTranscend()
	{
		// Checked again because this runs later, from the confirmation box or the exchange dialog.
		if (NSceneTranscendRootGui.sm_Instance == null || NSceneTranscendRootGui.sm_Instance.m_OwnerCard == null || NSceneTranscendRootGui.sm_Instance.m_OwnerCard.Card_Inst == null)
		{
			return;
		}

		if (NSceneTranscendRootGui.sm_Instance == null || NSceneTranscendRootGui.sm_Instance.m_MaterialCard == null || NSceneTranscendRootGui.sm_Instance.m_MaterialCard.Card_Inst == null)
		{
			return;
		}
		
		int goldValue = NSceneTranscendRootGui.sm_Instance.GetNeedGold();
		
		if (NUserInstance.CheckWealthBalance(WealthType.Gold, goldValue) == false)
		{
			// Without enough gold, an exchange dialog offers rubies for the amount and names this
			// method to call again, so the check repeats after an exchange.
			NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)goldValue, this, "SendPacketHeroTranscend");
			return;
		}

		// Afterwards the list holds only the material card; NTranscendPresentManager builds its
		// material model from the first entry.
		NSession.sm_Session.m_SelectCardInstList.Clear();
		NSession.sm_Session.m_SelectCardInstList.Add(NSceneTranscendRootGui.sm_Instance.m_MaterialCard.Card_Inst);
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardTranscend(NSceneTranscendRootGui.sm_Instance.m_OwnerCard.Card_Inst.m_CardGuid, NSceneTranscendRootGui.sm_Instance.m_MaterialCard.Card_Inst.m_CardGuid));
	}
}
