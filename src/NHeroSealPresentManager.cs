/*
 * Runs the seal presentation scene. Start records SealPresent as the current stage, pushes it onto
 * the session's stack and sets Hero as the next target, then builds m_Player from the card whose
 * guid the session stored. A coroutine then spawns the seal effect prefab at the player's
 * position; SealPresentEnd hides the player, and ChangeToHero loads the hero stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NHeroSealPresentManager : NManagerBase
{

	public static NHeroSealPresentManager	sm_Instance = null;

	public NPlayer	m_Player			= null;
	public string	m_SealPreFabEffPath;
	
	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if(NSession.sm_Session)
		{

			NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_SealPresent;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		UpdatePlayerList();

		StartCoroutine(SealPresentBegin());
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	public void ChangeToHero()
	{
		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_Hero;
		
		LoadToSceneStage();
	}

	public void UpdatePlayerList()
	{
		if(m_Player != null)
		{
			NCardInstance cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			if(cardInst != null)
			{
				m_Player.BuildPlayer(cardInst, false, null);
				// The preview hero starts at full life and mana.
				m_Player.m_Ability.Hp = m_Player.m_Ability.GetTotalLifeMax();
				m_Player.m_Ability.Mana = m_Player.m_Ability.GetTotalManaMax();

				if(m_Player.m_Ai != null)
				{
					m_Player.m_Ai.AniState_Stand(1);
					m_Player.m_Ai.PlayAniState("idlestand");
				}
			}
		}
	}

	public IEnumerator SealPresentBegin()
	{
		// The stand state is set again after the frame ends, after the BuildPlayer call in Start.
		yield return new WaitForEndOfFrame();
		if(m_Player != null && m_Player.m_Ai != null)
		{
			m_Player.m_Ai.AniState_Stand(1);
		}

		// 실제 케릭이 나오면 이팩트가 죄우 방향이 틀려지게 된다.
		GameObject resMtrlObj = AssetLoader.LoadAsset<GameObject>(m_SealPreFabEffPath, true, GameLoad.CachingType.Mortality_LoadStep);
		if(resMtrlObj != null)
		{
			if(resMtrlObj != null && m_Player != null)
			{
				// The effect is placed at the player's position, but it is not parented to
				// anything and this code keeps no reference to it.
				GameObject effCard = GameObject.Instantiate(resMtrlObj);
				effCard.transform.position = m_Player.transform.position;
			}
		}
		else
			Debug.Log("NHeroSealPresentManager::SealPresentBegin find " + m_SealPreFabEffPath);

		yield return null;
	}

	public void SealPresentEnd()
	{
		if(m_Player != null)
		{
			m_Player.gameObject.SetActive(false);
		}
	}
}
