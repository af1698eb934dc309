/*
 * Drives the auto-repeat overlay for Adventure, CrystalDungeon and Challenge games. On Start it
 * waits one frame and fades in if the current mode is a repeat game. It then counts down
 * m_RepeatWaitTime seconds on m_RepeatCounter and asks the server to start the next game. SetGui
 * decides at game end whether the overlay stays up, showing a stop reason or a Challenge end
 * dialog and stopping the repeat when play may not go on. SetAlpha starts a fade and records the
 * target visibility in shared flags, and the tween callback Notify_Alpha later applies it to the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 반복에 대한 GUI처리
// - 카운팅
// - 멈추는 메세지 (소모 crystal이 undergame일 경우)
public class NContinueGui : NGuiBase
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so other code sees null once this overlay is gone.
	/// </summary>
	public static NContinueGui			sm_Instance;
	public TweenAlpha					m_alpha;
	/// <summary>
	/// Countdown length in seconds; the counter label shows only the whole part of the remaining
	/// time.
	/// </summary>
	public float						m_RepeatWaitTime;
	public UILabel						m_RepeatCounter;

	/// <summary>
	/// True while a fade started by SetAlpha is running; Yes_EndContinue ignores presses while it
	/// is set.
	/// </summary>
	bool								m_TweenAlpha;
	/// <summary>
	/// Visibility the object should take when the fade ends, applied in Notify_Alpha.
	/// </summary>
	bool								m_TweenTargetShow;

	void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start ()
	{
		base.Start();
		StartCoroutine(WaitForRepeatTime(m_RepeatWaitTime));
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	/// <summary>
	/// The overlay ends up active only when bActive is true and the current mode is a repeat game
	/// that may go on; every other path, including bActive false, leaves the object inactive.
	/// </summary>
	public void SetGui(bool bActive)
	{
		bool bInclude = false;
		string exculudeReason = string.Empty;
		if(bActive)
		{
			// 반복인가?
			NGameMode gameMode = NGameMode.None;

			if(NGameManager.sm_GameManager != null)
				gameMode = NGameManager.sm_GameManager.GetGameMode();

			bool bRepeat = false;

			if(NRepeatGameInven.sm_Instance != null)
				bRepeat = NRepeatGameInven.sm_Instance.IsRepeatGame(gameMode);

			if(bRepeat)
			{
				// IsRepeatDoneMessage gives the starting verdict and may already fill
				// exculudeReason.
				if(NRepeatGameInven.sm_Instance != null)
					bInclude = NRepeatGameInven.sm_Instance.IsRepeatDoneMessage(gameMode, out exculudeReason);

				switch(gameMode)
				{
				case NGameMode.Adventure:
				case NGameMode.CrystalDungeon:
					if(bInclude)
					{
						NStageData stageData = null;

						if(NDataManager.sm_Instance != null && NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null)
							stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;

						if(stageData != null)
						{
							// Both costs are checked against the stage about to be replayed, and a
							// crystal shortage is reported ahead of a gold shortage.
							if(!NUserInstance.CheckWealthBalance(WealthType.Crystal, (int)stageData.m_NeedCrystal))
							{
								bInclude = false;
								exculudeReason = NUtil.Localize("Message_EndlessBattle_StopOption_Crystal");
							}
							else if(!NUserInstance.CheckWealthBalance(WealthType.Gold, (int)NConstantsCS.AdventureDefine.AUTO_CONTINUE_GAME_PRICE))
							{
								bInclude = false;
								exculudeReason = NUtil.Localize("Message_EndlessBattle_StopOption_Gold");
							}
						}
					}

					// A reason from either the balance checks or IsRepeatDoneMessage is shown in a
					// notice box.
					if(!string.IsNullOrEmpty(exculudeReason))
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), exculudeReason);
					break;
				case NGameMode.Challenge:
					// Challenge also needs DaggerDecreaseCount daggers; lacking them ends the
					// repeat whatever IsRepeatDoneMessage said.
					if(!NUserInstance.CheckWealthBalance(WealthType.Dagger, NConstantsCS.FiveDefine.DaggerDecreaseCount))
						bInclude = false;

					if(!bInclude)
					{
						NChallengeContinueResultDlg gui = null;

						if(NManagerBase.sm_BaseInstance != null)
						{
							GameObject guiObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/challenge/NChallengeGameContinueEndDlgPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);

							if(guiObj != null)
								gui = guiObj.GetComponent<NChallengeContinueResultDlg>();
						}

						if(gui != null)
							gui.UpdateGui();
					}
					break;
				}

				if(!bInclude)
				{
					if(NRepeatGameInven.sm_Instance != null)
						NRepeatGameInven.sm_Instance.StopRepeatGame();
				}
			}
		}

		this.gameObject.SetActive(bInclude);
	}

	IEnumerator WaitForRepeatTime(float fRepeatTime)
	{
		yield return new WaitForEndOfFrame();

		NGameMode current_mode = NGameMode.None;
		if(NGameManager.sm_GameManager != null)
			current_mode = NGameManager.sm_GameManager.GetGameMode();

		bool isRepeat = false;
		if(NRepeatGameInven.sm_Instance != null)
			isRepeat = NRepeatGameInven.sm_Instance.IsRepeatGame(current_mode);

		SetAlpha(isRepeat);

		if(!isRepeat)
			yield break;

		yield return new WaitForSeconds(0.5f);

		float fRemaind = fRepeatTime;
		// Example: with a wait time of 3 the counter shows 3, 2, 1, 0, one per second; with 2.5 it
		// shows 2, 1, 0 and the next game starts a second after the 0.
		while (fRemaind >= 0.0f)
		{
			if(!isRepeat)
			{
				SetAlpha(false);
				yield break;
			}
			if(m_RepeatCounter != null)
				m_RepeatCounter.text = string.Format("{0}", (int)fRemaind);

			yield return new WaitForSeconds(1.0f);

			fRemaind -= 1.0f;

			// Re-polled after each second, so a repeat stopped elsewhere fades the overlay out at
			// the next tick.
			if(NRepeatGameInven.sm_Instance != null)
				isRepeat = NRepeatGameInven.sm_Instance.IsRepeatGame(current_mode);
		}

		if(!isRepeat)
			yield break;

		// Only these three modes start a new game; any other mode just fades out.
		switch(current_mode)
		{
		case NGameMode.Adventure:
		case NGameMode.CrystalDungeon:
			RepeatAdv();
			break;
		case NGameMode.Challenge:
			RepeatChallenge();
			break;
		}
		SetAlpha(false);
	}

	/// <summary>
	/// Looks the stage up again by chapter, slot and difficulty and starts it only if crystals
	/// cover its cost and the selected base troop has at least one card, using troop 1 when none is
	/// selected.
	/// </summary>
	public void RepeatAdv()
	{
		// 대상 스테이지 데이터
		NStageData stageData = null;

		if(NDataManager.sm_Instance != null && NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
			stageData = NDataManager.sm_Instance.FindStageData((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_Chapter, (int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_Slot, NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty);

		if(stageData != null && NUserInstance.CheckWealthBalance(WealthType.Crystal, (int)stageData.m_NeedCrystal))
		{
			NTroopsNo no = NCardTroopInven.sm_Instance.SelectedTroopsNo;
			if(no == NTroopsNo.Invalid)
				no = NTroopsNo.TroopsNo_1;

			List<NCardInstance> cardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Base, no);

			if(cardList != null && cardList.Count > 0)
				NStageInstance.sm_Instance.SendStartAdventureGame();
		}
	}

	public void RepeatChallenge()
	{
		// Starts a PvP game only with enough daggers and a non-empty PvP deck.
		if(NUserInstance.CheckWealthBalance(WealthType.Dagger, NConstantsCS.FiveDefine.DaggerDecreaseCount))
		{
			List<NCardInstance> cardList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_Pvp);

			if(cardList != null && cardList.Count > 0)
				NStageInstance.sm_Instance.SendStartPvpGame();
		}
	}

	public void OnClick_EndContinue()
	{
		// Only the yes answer reaches Yes_EndContinue; no is passed as null.
		NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_Adventure_OffContinue"), new NEventDelegate(this, "Yes_EndContinue"), null);
	}

	public void Yes_EndContinue()
	{
		if(m_TweenAlpha)
			return;

		if(NRepeatGameInven.sm_Instance != null)
			NRepeatGameInven.sm_Instance.StopRepeatGame();

		StopCoroutine("WaitForRepeatTime");

		SetAlpha(false);
	}

	// 알파 TweenAlpha콜백
	public void Notify_Alpha()
	{
		// Clears the busy flag and brings the object's active state in line with the fade's
		// target.
		m_TweenAlpha = false;

		if(this.gameObject.activeSelf != m_TweenTargetShow)
			this.gameObject.SetActive(m_TweenTargetShow);
	}

	/// <summary>
	/// Restarts the tween from its start: showing fades 0 to 1, hiding fades 1 to 0. With no tween
	/// assigned nothing changes, so the object keeps its current active state.
	/// </summary>
	public void SetAlpha(bool show)
	{
		if(m_alpha)
		{
			m_alpha.from = show ? .0f : 1.0f;
			m_alpha.to = show ? 1.0f : .0f;
			m_alpha.tweenFactor = .0f;
			m_alpha.enabled = true;
			m_TweenAlpha = true;

			m_TweenTargetShow = show;
		}
	}
}
