/*
 * Drives the enhance presentation scene: on Start it records the enhance-present stage on the
 * session stack and plays the first cutscene. BuildPlayers fills the main player from the
 * session's selected card and one material player per selected material card. SetNextEffect is a
 * coroutine that plays the effects for one material index and waits for the owner effect to
 * finish. ChangeToPreStage withdraws the material cards and loads the stage popped from the
 * session stack. sm_Instance points at the live manager between Awake and OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CinemaDirector;

public class NEnhancePresentManager : NManagerBase
{
	public static NEnhancePresentManager sm_Instance = null;

	public NPlayer m_MainPlayer;
	public NPlayer[] m_MatPlayers;

	public float m_DirectDelayTime = 0.5f; 

	public float m_MatPlayersRadius;

	public GameObject m_DirectMat;
	public GameObject m_DirectOwner;

	public Cutscene[] m_CutScenes;

	public NMainCamera m_MainCamera;

	public GameObject m_CamPosFrom;
	public GameObject m_CamPosTo;
	public GameObject m_CamTarFrom;
	public GameObject m_CamTarTo;

	protected override void Awake()
	{
		base.Awake();

		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// Without a session no stage is recorded, but the first cutscene still plays.
		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_EnhancePresent;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		PlayCinema();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	/// <summary>
	/// Returns false only when m_MatPlayers is null; the main player is skipped silently if its
	/// card is not found. Each built player starts at full life and mana in the idle stand
	/// animation.
	/// </summary>
	public bool BuildPlayers()
	{
		if (m_MainPlayer != null)
		{
			NCardInstance MainCardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			if (MainCardInst != null)
			{
				m_MainPlayer.BuildPlayer(MainCardInst);

				m_MainPlayer.m_Ability.Hp = m_MainPlayer.m_Ability.GetTotalLifeMax();
				m_MainPlayer.m_Ability.Mana = m_MainPlayer.m_Ability.GetTotalManaMax();

				if (m_MainPlayer.m_Ai != null)
				{
					m_MainPlayer.m_Ai.AniState_Stand(1);
					m_MainPlayer.m_Ai.PlayAniState("idlestand", 0, 0.0f);
				}
			}
		}

		if (m_MatPlayers == null)
			return false;

		int FinalBuildCount = 0;
		int MatCount = NSession.sm_Session.m_SelectCardInstList.Count;

		for (int i=0; i<m_MatPlayers.Length; ++i)
		{
			if(m_MatPlayers[i] == null)
				continue;
		
			// Slot i is shown only while i is below the selected material count, so with 3
			// materials and 6 slots, slots 3 to 5 are hidden; materials past the slot array are
			// never built. A null list entry leaves its slot visible but unbuilt.
			var IsBulding = (i < MatCount);
			m_MatPlayers[i].gameObject.SetActive(IsBulding);

			if (IsBulding == false)
				continue;

			if (NSession.sm_Session.m_SelectCardInstList[i] == null)
				continue;

			m_MatPlayers[i].BuildPlayer(NSession.sm_Session.m_SelectCardInstList[i]);

			m_MatPlayers[i].m_Ability.Hp	= m_MatPlayers[i].m_Ability.GetTotalLifeMax();
			m_MatPlayers[i].m_Ability.Mana	= m_MatPlayers[i].m_Ability.GetTotalManaMax();

			if (m_MatPlayers[i].m_Ai != null)
			{
				m_MatPlayers[i].m_Ai.AniState_Stand(1);
				m_MatPlayers[i].m_Ai.PlayAniState("idlestand", 0, 0.0f);
			}

			FinalBuildCount++;
		}

		return true;
	}

	public IEnumerator SetNextEffect(int index)
	{
		// An index past the selected material list ends the coroutine at once with no wait.
		int nMatCount = NSession.sm_Session.m_SelectCardInstList.Count;

		if (index >= nMatCount)
			yield break;

		if (index < m_MatPlayers.Length && m_MatPlayers[index] != null && m_MatPlayers[index].m_CineHandle != null && m_DirectMat != null)
		{
			var DirectMat = m_MatPlayers[index].m_CineHandle.PlayCine(m_DirectMat, new Vector3(1.0f, 1.0f, 1.0f));
			if (DirectMat != null) DirectMat.transform.position += m_MatPlayers[index].GetViewPosition();

			m_MatPlayers[index].SetFlash(new Color(5.0f, 2.5f, 2.5f), 0.2f);
			m_MatPlayers[index].SetFadeModel( true, 0.5f);
		}

		// The wait is 0.1 seconds plus the owner cutscene's Duration, so a 2.0 second cutscene
		// gives 2.1 seconds; without an owner effect it stays 0.1.
		float waitDuration = 0.1f;

		if (m_MainPlayer != null && m_MainPlayer.m_CineHandle != null && m_DirectOwner != null)
		{
			var DirectOwner = m_MainPlayer.m_CineHandle.PlayCine(m_DirectOwner, new Vector3(1.0f, 1.0f, 1.0f));
			if (DirectOwner != null)
			{
				DirectOwner.transform.position += m_MainPlayer.GetViewPosition();
				Cutscene cutscene = DirectOwner.GetComponent<Cutscene>();
				if (cutscene != null)
				{
					waitDuration += cutscene.Duration;
				}
			}
		}

		yield return new WaitForSeconds(waitDuration);

		yield break;
	}

	public void PlayCinema(int index = 0)
	{
		if (m_CutScenes != null && m_CutScenes.Length > index && m_CutScenes[index] != null)
		{
			m_CutScenes[index].Play();
		}
	}

	public void ChangeToPreStage()
	{
		// Does nothing while a screen fade is present, so no card is withdrawn and no stage is
		// loaded during a fade.
		if (IsScreenFadePresent() == true)
		{
			return;
		}

        // Material cards are withdrawn from the troop dictionary before the previous stage is
        // loaded.
        this.Process_RemoveMatCard();

		NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		LoadToSceneStage();
	}

    private void Process_RemoveMatCard()
    {
        foreach (NCardInstance iter in NSession.sm_Session.m_SelectCardInstList)
        {
            NCardTroopInven.sm_Instance.TroopDic.Withdraw( iter.CardGuid );
        }
    }
}
