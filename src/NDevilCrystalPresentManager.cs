using UnityEngine;
using System.Collections;

/// <summary>
/// Presentation scene: builds the selected card's player, plays the cutscene, then goes back to the
/// previous stage.
/// </summary>
public class NDevilCrystalPresentManager : NManagerBase
{
	public static NDevilCrystalPresentManager sm_Instance = null;

	public NPlayer m_Player = null;
	private NCardInstance m_CardInstance = null;

	public GameObject m_DevilCrystalAttachObj = null;

	public CinemaDirector.Cutscene m_CutScene;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_DevilCrystalPresent;

			// Pushed so ChangeToPrep can pop it back off later.
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		UpdatePlayer();

		if (m_CutScene != null)
		{
			// cutscene과 player의 시간 차이로 zoom이 잘못 나오는 이슈로 duration기다렸다가 시작	
			StartCoroutine(DevilCrystalPresent(m_CutScene.Duration));
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	// 장착된 카드의 정보를 이용하여 플레이어(npc 포함)를 업데이트한다.
	public void UpdatePlayer()
	{
		if (NSession.sm_Session)
		{
			// 카드 정보 갱신.
			NCardInstance cardInst = null;
			if (NSession.sm_Session != null)
			{
				// Needs NCardTroopInven.sm_Instance to be set; there is no null check for it.
				cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			}
			if (cardInst != null)
			{
				// 카드교환.
				StartCoroutine(UpdateSceneDetail(cardInst));
			}
		}
	}

	/// <summary>
	/// A coroutine with no yield after setup, so all its work runs in the first step.
	/// </summary>
	public IEnumerator UpdateSceneDetail(NCardInstance cardInst)
	{
		m_CardInstance = cardInst;

		if (m_CardInstance == null)
		{
			Debug.Log("UpdateSceneDetail::CardInstance is null" );
			yield break;
		}

		if (m_Player != null)
		{
			// 플레이어 세팅module을 가진 opject는 강제로 초기화
			m_Player.BuildPlayer(m_CardInstance, false, null, false);

			// After the rebuild, Hp and Mana are filled to their maxima so the display shows a
			// full player.
			m_Player.m_Ability.Hp = m_Player.m_Ability.GetTotalLifeMax(null);
			m_Player.m_Ability.Mana = m_Player.m_Ability.GetTotalManaMax(null);
		}

		if (m_Player != null && m_Player.m_Ai != null)
		{
			// 플레이어 상태를 뽑기로 바꿔준다.
			m_Player.m_Ai.AniState_Stand((int)global::NPlayer.AniState.Stand.TalkDialog);
			m_Player.m_Ai.PlayAniState("idlestand", 0, 0.0f);
		}
	}

	public void ChangeToPrep()
	{
		// Ignored while a screen fade is running, so double triggers cannot load twice.
		if (IsScreenFadePresent())
		{
			return;
		}

		// ToSceneStage 가 이전 정보를 갖고 있어 오작동 나는 문제 수정. 편법이긴 하지만.
		if (NSession.sm_Session != null)
		{
			// Pops the stack and loads the entry on top of it.
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}

	/// <summary>
	/// Waits the given time, then leaves the scene by itself; 0 or less leaves at once.
	/// </summary>
	public IEnumerator DevilCrystalPresent(float loadUpWaitTime)
	{
		if (loadUpWaitTime > 0.0f)
		{
			yield return new WaitForSeconds(loadUpWaitTime);
		}

		ChangeToPrep();

		yield return null;
	}
}
