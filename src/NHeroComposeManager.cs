using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene manager for hero compose (rebirth): holds the two hero models the screen shows, checks the
/// cards and the gold, sends CardCompose (with a rebirth ticket when the player picks one) and moves
/// on to the compose direction scene when the server answers.
/// </summary>
public class NHeroComposeManager : NManagerBase
{
	public static NHeroComposeManager sm_Instance = null;

	public NPlayer m_SelectCharacter;		// 기존 캐릭터
	public NPlayer m_MaterialCharacter;		// 재료 캐릭터
	public GameObject m_FreeTicketPopup;	// 환생권 사용 선택 창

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
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_Compose;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangeToPreSceneStage()
	{
		if (IsScreenFadePresent())
			return;

		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		LoadToSceneStage();
	}

	public void ChangeToComposeDirection()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_ComposeDirection;
		LoadToSceneStage();
	}

	// With a rebirth ticket in the bag the player chooses to use it or not; otherwise a plain confirm.
	public void CardCompose()
	{
		if (GetOwnerCard() == null || GetMaterialCard() == null)
			return;

		if (m_FreeTicketPopup != null && NItemInven.sm_Instance != null && NItemInven.sm_Instance.GetNetUseMaterialsCount(NItemType.RebornTicket) > 0)
			PushDialog(m_FreeTicketPopup);
		else
			NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_Chk"), this, "SendPacketCardCompose", null);
	}

	public void SendPacketCardCompose()
	{
		SendCompose(null);
	}

	// One ticket replaces the gold cost.
	public void SendPacketCardComposeByUseTicket()
	{
		List<NetUseMaterial> tickets = NItemInven.sm_Instance != null ? NItemInven.sm_Instance.GetNetUseMaterials(NItemType.RebornTicket, 1) : null;
		if (tickets == null || tickets.Count == 0)
			return;
		SendCompose(tickets[0]);
	}

	void SendCompose(NetUseMaterial freeItem)
	{
		NCardInstance owner = GetOwnerCard();
		NCardInstance material = GetMaterialCard();
		if (owner == null || material == null || NSession.sm_Session == null)
			return;

		if (freeItem == null)
		{
			int price = NDataManager.GetPriceCardComposeGold(owner.GetCardGrade());
			if (NUserInstance.CheckWealthBalance(WealthType.Gold, price) == false)
			{
				NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)price, this, "SendPacketCardCompose");
				return;
			}
		}

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardCompose(owner.m_CardGuid, material.m_CardGuid, freeItem));
	}

	NCardInstance GetOwnerCard()
	{
		return NSceneHeroComposeGui.sm_Instance != null ? NSceneHeroComposeGui.sm_Instance.m_OwnerCard : null;
	}

	NCardInstance GetMaterialCard()
	{
		if (NSceneHeroComposeGui.sm_Instance == null || NSceneHeroComposeGui.sm_Instance.m_MaterialCard == null)
			return null;
		return NSceneHeroComposeGui.sm_Instance.m_MaterialCard.Card_Inst;
	}
}
