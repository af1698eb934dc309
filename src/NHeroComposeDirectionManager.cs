using System.Collections;
using UnityEngine;

/// <summary>
/// Scene manager of the compose result: plays the direction, then shows the hero the server gave
/// (NSession.SelectCardGuid). The player may pay diamonds to compose again (CardComposeRetry), which
/// replays the direction, or go back.
/// </summary>
public class NHeroComposeDirectionManager : NManagerBase
{
	public static NHeroComposeDirectionManager sm_Instance = null;

	public NPlayer m_MainPlayer;
	public CinemaDirector.Cutscene m_CutScene;
	public GameObject m_BtnRetry;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();
		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_ComposeDirection;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}
		PlayDirection();
	}

	void PlayDirection()
	{
		if (m_BtnRetry != null)
			m_BtnRetry.SetActive(false);
		StartCoroutine(ComposePresent(m_CutScene != null ? m_CutScene.Duration : 3f));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	IEnumerator ComposePresent(float waitTime)
	{
		if (waitTime > 0f)
			yield return new WaitForSeconds(waitTime);

		NCardInstance card = GetResultCard();
		if (m_MainPlayer != null && card != null)
		{
			m_MainPlayer.BuildPlayer(card);
			if (m_MainPlayer.m_Ai != null)
			{
				m_MainPlayer.m_Ai.AniState_Stand();
				m_MainPlayer.m_Ai.PlayAniState("idlestand", 0, 0f);
			}
		}
		// A retry is offered once, after a normal compose (direction type 0).
		if (m_BtnRetry != null)
			m_BtnRetry.SetActive(card != null && NCardTroopInven.sm_Instance.m_CardComposeDiretionType == 0);
	}

	NCardInstance GetResultCard()
	{
		if (NSession.sm_Session == null || NCardTroopInven.sm_Instance == null)
			return null;
		return NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
	}

	public void OnClick_Retry()
	{
		NYNMessageBox.OpenMessageBox(NUtil.Localize("Message_Reborn_Name"), NUtil.Localize("Message_Reborn_Chk"), this, "SendPacketCardComposeRetry");
	}

	public void SendPacketCardComposeRetry()
	{
		NCardInstance card = GetResultCard();
		if (card == null)
			return;

		int price = NDataManager.GetPriceComposeRetry();
		if (NUserInstance.CheckWealthBalance(WealthType.Diamond, price) == false)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_NotEnoughtDiamondCount"), null, string.Empty);
			return;
		}
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardComposeRetry(card));
	}

	// The server answered the retry: the direction plays again here for the new hero
	// (ChangeStage does not reload the stage it is on).
	public void ChangeToCardComposeReTry()
	{
		if (m_CutScene != null)
			m_CutScene.Play();
		PlayDirection();
	}

	// Back to the compose screen the player came from.
	public void ChangeToPreSceneStage()
	{
		if (IsScreenFadePresent())
			return;

		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		LoadToSceneStage();
	}
}
