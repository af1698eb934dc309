/*
 * Queues and plays card characters' emotion reactions. CheckFeelEmotion filters each request by
 * card emotion data, target card group, level, HP for Fear and a per-player cooldown. It then
 * rolls the emotion's chance and either queues the request or starts a five-second cooldown for
 * that player and emotion. Update pops at most one queued emotion per frame, and only once the
 * voice clip of the previous one has run its length. DoEmotion then plays the voice, spawns an
 * icon that follows the player and applies the emotion's buff. SetFeelEmotion and FlushEmotion
 * drain the queue at once until a clip starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NCardEmotionManager : MonoBehaviour
{

	/// <summary>
	/// Queued emotion request; m_WithVoice also decides whether IsPlayingVoice counts it as
	/// speaking once it becomes current.
	/// </summary>
	public class NCardEmotion
	{
		public	NPlayer					m_Player;
		public	NCardEmotionData.NCardEmotion
										m_CardEmotion;
		public	bool					m_WithVoice;
	}

	/// <summary>
	/// Cooldown entry that blocks the same player and emotion from being checked again; m_ProcTime
	/// counts seconds elapsed, and the entry leaves after 5 seconds or once the player is
	/// destroyed.
	/// </summary>
	public class NCardEmotionCooling
	{
		public NPlayer					m_Player;
		public	NEmotion				m_Emotion;
		public	float					m_ProcTime;
	}

	public	GameObject								m_EmotionIconPrefab		= null;

	/// <summary>
	/// Fear is only considered when current HP divided by total max HP is at or below this ratio.
	/// </summary>
	[Range(0, 1)]
	public	float									m_FearRatio				= 0.1f;
	[Range(0, 1)]
	public	float									m_ConfidenceRatio		= 0.2f;

	/// <summary>
	/// First-in first-out queue of accepted emotions: PushEmotion appends and ProcEmotion takes
	/// index 0.
	/// </summary>
	protected List<NCardEmotion>					m_CardEmotionList		= null;
	/// <summary>
	/// Seconds left of the last voice clip; while above zero no queued emotion is popped.
	/// </summary>
	protected float									m_ProcTime				= 0.0f;
	/// <summary>
	/// Emotion most recently played; IsPlayingVoice compares new emotions against it so the same
	/// voice line is not restarted.
	/// </summary>
	protected NCardEmotion							m_CurCardEmotion		= null;

	protected List<NCardEmotionCooling>				m_CardEmotionCoolingList= null;


	public	static NCardEmotionManager				sm_Instance				= null;


	//--------------------------------------------------------------------------------

	protected void Awake()
	{
		// The lists are created here, so a FeelEmotion call that arrives before this Awake would
		// find them null.
		sm_Instance						= this;
		m_CardEmotionList				= new List<NCardEmotion>();
		m_CardEmotionCoolingList		= new List<NCardEmotionCooling>();
	}


	// Use this for initialization
	void Start()
	{
				
	}

	protected void OnDestroy()
	{
		// Clears the singleton so callers that check sm_Instance stop using a destroyed manager.
		sm_Instance						= null;
	}

	// Update is called once per frame
	void Update()
	{
		// bFeeled is true whenever a queued entry was popped this frame, even if DoEmotion then
		// skipped it, for instance for a non-idle player.
		bool bFeeled					= ProcEmotion();

		// Cooldowns age every frame, also while a voice clip holds back the queue.
		ProcEmotionCooling();

		if(bFeeled)
		{
			if(NHeroManager.sm_Instance)
			{
				// Tells the hero manager that an emotion fired; scenes without one skip this.
				NHeroManager.sm_Instance.SetEmotionSignal();
			}
		}
	}

	/// <summary>
	/// Returns false while the voice timer still runs. On the frame the timer reaches zero
	/// m_CurCardEmotion is kept, so IsPlayingVoice still matches the finished emotion for the entry
	/// popped on that frame; it is cleared only on a later call that finds the timer already at
	/// zero.
	/// </summary>
	private bool ProcEmotion()
	{

		if(m_ProcTime > 0.0f)
		{
			m_ProcTime					-= NUtil.UnscaledDeltaTime();
			if(m_ProcTime <= 0.0f)
			{
				m_ProcTime				= 0.0f;
			}
			else
			{
				return false;
			}
		}
		else
		{
			m_CurCardEmotion			= null;
		}

		if(m_CardEmotionList != null && m_CardEmotionList.Count > 0)
		{
			// The entry is removed even when DoEmotion rejects it, so an emotion for a busy player
			// is lost rather than retried.
			DoEmotion(m_CardEmotionList[0]);
			m_CardEmotionList.RemoveAt(0);

			return true;
		};
		return false;
	}

	/// <summary>
	/// Ages every entry by Time.deltaTime, then removes at most one entry per frame: the first
	/// whose player is gone or whose age reached 5 seconds. Entries that expire together therefore
	/// leave over consecutive frames.
	/// </summary>
	private void ProcEmotionCooling()
	{
		if(m_CardEmotionCoolingList != null)
		{
			for(int i=0; i<m_CardEmotionCoolingList.Count; ++i)
			{
				m_CardEmotionCoolingList[i].m_ProcTime		+= Time.deltaTime;
			}

			for(int i=0; i<m_CardEmotionCoolingList.Count; ++i)
			{
				// NPlayer is a Unity component, so this null test also matches a player whose
				// object was destroyed.
				if(m_CardEmotionCoolingList[i].m_Player == null || 
					m_CardEmotionCoolingList[i].m_ProcTime >= 5.0f)
				{
					m_CardEmotionCoolingList.RemoveAt(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// One player reacts to each target in turn, skipping itself; with no targets a single
	/// untargeted check runs, which skips the target card group filter.
	/// </summary>
	public void					FeelEmotion(NPlayer player, NEmotion emotion, bool force, NPlayer[] tarPlayer, bool withVoice = true)
	{
		if(tarPlayer != null && tarPlayer.Length > 0)
		{
			for(int i=0; i<tarPlayer.Length; ++i)
			{
				if(player != tarPlayer[i])
				{
					CheckFeelEmotion(player, emotion, force, tarPlayer[i], withVoice);
				}
			}
		}
		else
		{
			CheckFeelEmotion(player, emotion, force, null, withVoice);
		}
	}

	/// <summary>
	/// Each listed player reacts to one shared target, skipping the target itself; a null list does
	/// nothing, and with tarPlayer null every player runs an untargeted check.
	/// </summary>
	public 	void		FeelEmotion(NPlayer[] playerList, NEmotion emotion, bool force, NPlayer tarPlayer = null, bool withVoice = true)
	{
		if(playerList != null)
		{
			for(int i=0; i<playerList.Length; ++i)
			{
				if(playerList[i] == tarPlayer)
					continue;

				CheckFeelEmotion(playerList[i], emotion, force, tarPlayer, withVoice);
			}
		}
	}

	/// <summary>
	/// Only a request that passes every check below and wins the roll is queued; one that passes
	/// the checks but loses the roll starts a cooldown instead.
	/// </summary>
	public	void		CheckFeelEmotion(NPlayer player, NEmotion emotion, bool force, NPlayer tarPlayer = null, bool withVoice = true)
	{
		if(player == null || player.CardInst == null)
			return;

		// force fixes the roll at 1.0 instead of a random value in [0, 1]; the roll still has to
		// be at most the emotion's m_Chance.
		float chance				= (float)UnityEngine.Random.Range(0, 1.0f);
		if(force)
			chance					= 1.0f;

		if(emotion == NEmotion.Fear)
		{
			if(player != null && player.m_Ability != null)
			{
				float MaxHp			= player.m_Ability.GetTotalLifeMax();
				// Example with ratio 0.1: 50 of 1000 HP gives 0.05 and continues, while 200 of
				// 1000 gives 0.2 and ends the request.
				if(player.m_Ability.Hp / MaxHp > m_FearRatio)
					return;
			}
		}


		NCardData cardData			= player.CardInst.CardData;
		if(cardData == null)
			return;

		NCardEmotionData cardEmotionData	= null;
		if(NDataManager.sm_Instance != null)
			cardEmotionData					= NDataManager.sm_Instance.FindCardEmotionData(cardData.m_CardGroup);
		if(cardEmotionData == null)
			return;

		// The target card group filter applies only when a target with card data is given and the
		// emotion data lists target groups; otherwise any target is accepted.
		if(tarPlayer != null && tarPlayer.CardInst != null && tarPlayer.CardInst.CardData != null && 
			cardEmotionData.m_TargetCardGroupList != null &&cardEmotionData.m_TargetCardGroupList.Length > 0)
		{
			bool			bFind	= false;
			int[]			tarArry	= cardEmotionData.m_TargetCardGroupList;
			for(int i=0; i<tarArry.Length; ++i)
			{
				if(tarPlayer.CardInst.CardData.m_CardGroup == tarArry[i])
				{
					bFind			= true;
					break;
				}
			}

			if(!bFind)
				return;		
		}


		NCardEmotionData.NCardEmotion cardEmotion	= cardEmotionData.GetEmotion(emotion);
		// Emotions whose m_Level is above the player's total level are ignored; a null cardEmotion
		// falls through and nothing is queued or cooled.
		if(cardEmotion != null && cardEmotion.m_Level > player.GetTotalLevel())
			return;

		// An active cooldown for this player and emotion stops the request before the roll.
		if(cardEmotion != null && m_CardEmotionCoolingList.Count > 0)
		{
			for(int i=0; i<m_CardEmotionCoolingList.Count; ++i)
			{
				if(m_CardEmotionCoolingList[i].m_Player == player &&
					m_CardEmotionCoolingList[i].m_Emotion == cardEmotion.m_Emotion)
				{
					return;		
				}
			}

		}




		if(cardEmotion != null)
		{
			// Example with m_Chance 0.3: a roll of 0.2 queues the emotion, while a roll of 0.5, or
			// a chance of 0, adds a cooldown that blocks this player and emotion for 5 seconds.
			if(cardEmotion.m_Chance > 0.0f && chance <= cardEmotion.m_Chance)
			{
				PushEmotion(player, cardEmotion, withVoice);
			}
			else
			{
				NCardEmotionCooling	emotionCooling	= new NCardEmotionCooling();
				emotionCooling.m_Player				= player;
				emotionCooling.m_Emotion			= cardEmotion.m_Emotion;
				emotionCooling.m_ProcTime			= 0.0f;

				m_CardEmotionCoolingList.Add(emotionCooling);
			}
		}
	}

	/// <summary>
	/// Appends to the end of the queue; nothing plays until ProcEmotion reaches the entry.
	/// </summary>
	private	void		PushEmotion(NPlayer player, NCardEmotionData.NCardEmotion cardEmotion, bool withVoice)
	{
		if(player == null || cardEmotion == null)
			return;

		NCardEmotion		resEmotion	= new NCardEmotion();
		resEmotion.m_Player				= player;
		resEmotion.m_CardEmotion		= cardEmotion;
		resEmotion.m_WithVoice			= withVoice;
		m_CardEmotionList.Add(resEmotion);
	}

	private	void		DoEmotion(NCardEmotion cardEmotion)
	{
		if(
			cardEmotion == null || cardEmotion.m_Player == null || 
			cardEmotion.m_CardEmotion == null)
			return;

		// Only idle players react; the others get no voice, icon or buff.
		if(cardEmotion.m_Player.m_PlayerState != NPlayerState.NPlayerState_Idle)
			return;

		bool bTutoPlay = false;
		if(NTutorialManagerGui.sm_Instance != null)
			bTutoPlay = NTutorialManagerGui.sm_Instance.IsTutoPlaying();

		bool bCutScene = false;
		if(NCutSceneDirector.sm_Instance != null)
			bCutScene = NCutSceneDirector.sm_Instance.IsPlaying();

		// Outside BattleBegin, Challenge and PvPFriend games are treated like a running cutscene,
		// which silences the voice.
		if(NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
		{
			if(NGameManager.sm_GameManager.GetGameMode() == NGameMode.Challenge ||
				NGameManager.sm_GameManager.GetGameMode() == NGameMode.PvPFriend)
			{
				bCutScene = true;
			}
		}

		// bPlayEmotion gates only the voice; the icon and buff below still run when it is false.
		bool bPlayEmotion			= !IsPlayingVoice(cardEmotion.m_Player, cardEmotion.m_CardEmotion.m_Emotion) &&
			!bTutoPlay && !bCutScene;

		AudioClip emotionClip			= null;
		if( bPlayEmotion && 
			cardEmotion.m_WithVoice && cardEmotion.m_Player != null && cardEmotion.m_Player.ModelObjList.Count > 0)
		{
			NModelEmotion modelEmotion	= cardEmotion.m_Player.ModelObjList[0].GetComponent<NModelEmotion>();
			if (modelEmotion)
				emotionClip				= modelEmotion.GetEmotionVoiceClip(cardEmotion.m_CardEmotion.m_Emotion);

			if (emotionClip != null && NAudioManager.sm_Instance != null)
				NAudioManager.sm_Instance.Play(emotionClip, cardEmotion.m_Player.transform, gameObject.name);

			// The clip length becomes the wait before the next queued emotion, so that one starts
			// after this voice ends.
			if (emotionClip != null && cardEmotion.m_WithVoice)
				m_ProcTime				= emotionClip.length;
		}
		else
		{
			// With no voice the next queued emotion can play on the next Update, or at once inside
			// SetFeelEmotion or FlushEmotion.
			m_ProcTime					= 0.0f;
		}
			m_CurCardEmotion			= cardEmotion;

		if(m_EmotionIconPrefab != null)
		{
			// The icon shows only in game states strictly between Ready and End by enum order, and
			// not while the game GUI is hidden; with no game manager it always shows.
			bool active					= false;
			if(NGameManager.sm_GameManager != null)
			{
				NGameState gameState	= NGameState.NGameState_None;
				gameState				= NGameManager.sm_GameManager.GetGameState();
				if(gameState > NGameState.NGameState_Ready && gameState < NGameState.NGameState_End)
				{
					active				= true;
				}


				if(NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.ShowGameGui == false)
				{
					active				= false;
				}
			}
			else
			{
				active					= true;
			}

			if(active)
			{
				GameObject resIconGo		= null;
				if(NManagerBase.sm_BaseInstance != null)
					resIconGo				= NManagerBase.sm_BaseInstance.PushDialog(m_EmotionIconPrefab);

				if(resIconGo != null)
				{
					NCardEmotionIconGui guiAttach	= resIconGo.GetComponent<NCardEmotionIconGui>();
					if(guiAttach != null)
					{
						// Attaching to the player's GameObject makes NCardEmotionIconGui destroy
						// the icon once the player is gone.
						guiAttach.m_AttachObj			= cardEmotion.m_Player.gameObject;
						if(guiAttach.m_spEmotion != null)
						{
							NEmotion emo		= cardEmotion.m_CardEmotion.m_Emotion;
							if(emo != NEmotion.Default)
							{
								// The sprite name is emo_ plus the enum name, so NEmotion.Fear
								// gives emo_Fear; Default has no sprite and is hidden.
								guiAttach.m_spEmotion.spriteName	= "emo_" + emo.ToString();
							}
							else
							{
								guiAttach.m_spEmotion.enabled		= false;
							}
						}
					}
				}
			}
		}

		if(cardEmotion.m_CardEmotion.m_Buff != null)
		{
			bool			buffInserted	 = true;
			// An IdleTalk buff is skipped when no game manager exists; every other buff goes onto
			// the emotion's own player.
			if(cardEmotion.m_CardEmotion.m_Emotion == NEmotion.IdleTalk && NGameManager.sm_GameManager == null)
			{
				buffInserted				= false;
			}

			if(buffInserted)
			{
				cardEmotion.m_Player.m_Ability.AddBuffInstance(cardEmotion.m_Player, 
					null, 
					cardEmotion.m_CardEmotion.m_Buff, 
					null,
					null,
					Vector3.zero, 
					false, 
					true);
			}
		}
	}



	/// <summary>
	/// Makes the player react to teammates with a forced PartnerIn, then drains the queue at once
	/// until a voice clip is playing. The rest is left for Update, which waits for the clip.
	/// </summary>
	public	void		SetFeelEmotion(NPlayer nPlayer, bool withVoice)
	{
		if(nPlayer == null)
			return;

		if(NSession.sm_Session == null)
			return;

		NCardEmotionData cardEmotionData	= null;
		if(NDataManager.sm_Instance != null)
			cardEmotionData					= NDataManager.sm_Instance.FindCardEmotionData(nPlayer.CardInst.CardData.m_CardGroup);

		if(cardEmotionData != null)
		{
			List<NPlayer> targetPlayerList	= new List<NPlayer>();
			// In game stages teammates come from the deck manager for user-team players and from
			// the enemy manager otherwise; stages not listed add no targets.
			switch(NSession.sm_Session.CurrentStage)
			{
			case NSceneStage.SceneStage_GameView:
			case NSceneStage.SceneStage_Game:
				{
					NCardManager cardManager		= null;
					if(nPlayer.TeamFlag == NTeamFlag.User)
					{
						cardManager					= NDeckManager.sm_Instance;
					}
					else
					{
						cardManager					= NEnemyManager.sm_Instance;
					}

					if(cardManager != null && cardManager.m_PlayerList != null)
					{
						for(int i=0; i<cardManager.m_PlayerList.Count; ++i)
						{
							// Comparing Card_Seq leaves the player's own card out of the targets.
							if(cardManager.m_PlayerList[i].m_Player.CardInst.Card_Seq != nPlayer.CardInst.Card_Seq)
							{
								targetPlayerList.Add(cardManager.m_PlayerList[i].m_Player);						
							}
						}
					}
				}
				break;
			case NSceneStage.SceneStage_Hero:
				if(NHeroManager.sm_Instance != null && NHeroManager.sm_Instance.m_PlayerList != null)
				{
					for(int i=0; i<NHeroManager.sm_Instance.m_PlayerList.Length; ++i)
					{
						if(
							NHeroManager.sm_Instance.m_PlayerList[i] != null && 
							NHeroManager.sm_Instance.m_PlayerList[i].CardInst != null &&
							NHeroManager.sm_Instance.m_PlayerList[i].CardInst.Card_Seq != nPlayer.CardInst.Card_Seq)
						{
							targetPlayerList.Add(NHeroManager.sm_Instance.m_PlayerList[i]);
						}
					}
				}
				break;
			}

			if(targetPlayerList.Count > 0)
				FeelEmotion(nPlayer, NEmotion.PartnerIn, true, targetPlayerList.ToArray(), withVoice);

		}
		// Each ProcEmotion call here finds the timer at zero and pops one entry, so the loop ends
		// when the queue is empty or a voice clip sets m_ProcTime. It runs even when no emotion
		// data was found, which flushes earlier requests.
		while(m_CardEmotionList.Count > 0)
		{
			if(m_ProcTime > 0.0f)
				break;
			ProcEmotion();
		}
	}

	/// <summary>
	/// True only when the current emotion has the same player and emotion and was queued with
	/// voice.
	/// </summary>
	private	bool			IsPlayingVoice(NPlayer nPlayer, NEmotion emotion)
	{
		if(m_CurCardEmotion != null && 
			m_CurCardEmotion.m_Player == nPlayer &&
			m_CurCardEmotion.m_WithVoice == true &&
			m_CurCardEmotion.m_CardEmotion.m_Emotion == emotion)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Drains the queue the same way as SetFeelEmotion. Returns true if anything was queued on
	/// entry, even if a running clip kept every entry in place.
	/// </summary>
	public	bool		FlushEmotion()
	{
		bool flush					= false;
		while(m_CardEmotionList.Count > 0)
		{
			flush					= true;
			if(m_ProcTime > 0.0f)
				break;
			ProcEmotion();
		}

		return flush;
	}
}
