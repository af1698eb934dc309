/*
 * Plays the transcendence result scene. It registers the stage, builds models of the transcended
 * card and the material card, and fades the material out. Once the cutscene time has passed, it
 * updates the result GUI and shows a completion notice. The owner card is found through the
 * session's SelectCardGuid, and the material through the first entry of m_SelectCardInstList.
 * ChangeToPreStage withdraws that material from the troop inventory before leaving.
 */
using UnityEngine;
using System.Collections;
public class NTranscendPresentManager : NManagerBase
{
	public static NTranscendPresentManager	sm_Instance	= null;

	public NPlayer 							m_MainPlayer;
	public NPlayer							m_MatPlayers;
	public CinemaDirector.Cutscene 			m_CutScene;

	public NTranscendPresentManager()
	{
	}	

	protected override void Awake()
	{
		base.Awake();
		
		sm_Instance = this;
	}
	protected override void Start () 
	{
		base.Start();

		if (NSession.sm_Session)
		{
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_TranscendPresent;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		if (m_MainPlayer != null)
		{
			NCardInstance cardInst = null;
			if(NCardTroopInven.sm_Instance != null)
			{
				cardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
			}

			if (cardInst != null)
			{
				m_MainPlayer.BuildPlayer(cardInst);
				if(m_MainPlayer.m_Ai != null)
				{
					m_MainPlayer.m_Ai.AniState_Stand(1);
					m_MainPlayer.m_Ai.PlayAniState("idlestand", 0, 0);
				}	
			}
		}

		// The material model is built only when the session holds a selected card, and it gets a
		// flash effect before it fades.
		if (m_MatPlayers != null && NSession.sm_Session != null && NSession.sm_Session.m_SelectCardInstList.Count > 0) 
		{
			m_MatPlayers.BuildPlayer(NSession.sm_Session.m_SelectCardInstList[0]);
			if(m_MatPlayers.m_Ai != null)
			{
				m_MatPlayers.m_Ai.AniState_Stand(1);
				m_MatPlayers.m_Ai.PlayAniState("idlestand", 0, 0);
				m_MatPlayers.SetFlash(new Color(5f,2.5f,2.5f),0.5f);
			}
		}

		// Without a cutscene, the result appears after 3 seconds. The material fade is requested
		// after 0.6 seconds, and both coroutines run side by side.
		float fTime = 3f;
		if (m_CutScene != null)
		{
			fTime = m_CutScene.Duration;
		}
		StartCoroutine(FadeOutMatPlayerCo(0.6f));
		StartCoroutine(TranscendPresent(fTime));
	}	

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}	

	public void ChangeToPreStage()
	{
		if (IsScreenFadePresent())
			return;
	
		// Material cards are withdrawn from the troop inventory and the list is cleared before the
		// stage is popped. HeroDetail is set as the session action for the next scene.
		Process_RemoveMatCard();

		if (NSession.sm_Session != null)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
			NSession.sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;
		}
		LoadToSceneStage();
	}

	public IEnumerator FadeOutMatPlayerCo(float waitTime)
	{
		// A zero or negative wait skips the delay.
		if(waitTime > 0)
			yield return new WaitForSeconds(waitTime);

		if(m_MatPlayers != null)
		{
			m_MatPlayers.SetFadeModel(true,0.6f);
		}
		yield return null;
	}

	public IEnumerator TranscendPresent(float loadUpWaitTime)
	{
		if(loadUpWaitTime > 0)
			yield return new WaitForSeconds(loadUpWaitTime);
		if (NSceneTranscendPresentRootGui.sm_Instance != null)
		{
			NSceneTranscendPresentRootGui.sm_Instance.UpdateTranscendPresentRootGuiForCard(m_MainPlayer);
		}
		NNotice.OpenNotice(NUtil.Localize("Message_Transcend_Complete"));
		yield return null;
	}

	void Process_RemoveMatCard()
	{
		if (NSession.sm_Session != null)
		{
			foreach(NCardInstance t in NSession.sm_Session.m_SelectCardInstList)
			{
				NCardTroopInven.sm_Instance.TroopDic.Withdraw(t.CardGuid);
			}
			NSession.sm_Session.m_SelectCardInstList.Clear();
		}
	}
}
