/*
 * Sets up automatic repeat of the current adventure stage. Start shows the continue cost and the
 * stage's crystal requirement. OnClick_OnContinue checks the gold balance, then StartRpeatGame
 * gives the repeat inventory a repeat-count stop option plus optional per-card max-level and
 * defeat stop options. It then takes the troop from the start-game dialog and sends the start
 * request for crystal dungeon or adventure mode.
 */
using UnityEngine;

public class NAdventureGameContinueDlg : NGuiBase {
	public UILabel	m_lbGoldValue;
	public UIToggle	m_HeroMax;
	public UIToggle	m_BattleFail;
	public UILabel	m_lbCrystalNum;
	
	protected override void Start() {
		base.Start();
		
		// 속행 골드
		if( m_lbGoldValue && NConstants.sm_Instance ) {
			int nGoldValue = NConstants.sm_Instance.GetAdventureCost();
			if( 0 == nGoldValue ) {
				m_lbGoldValue.text = NUtil.Localize( "Message_AdventureContinue_Gold_Free" );
			}
			else {
				// "{0:#,###}" groups thousands, so 12500 shows as "12,500"; zero is handled above
				// because this format prints nothing for it.
				m_lbGoldValue.text = string.Format( "{0:#,###}", nGoldValue );
			}
		}

		// 필요 수정
		if( NStageInstance.sm_Instance && NStageInstance.sm_Instance.TryGameData != null ) {
			m_lbCrystalNum.text = NStageInstance.sm_Instance.TryGameData.TryStageData.m_NeedCrystal.ToString();
		}
	}

	public void Check_HeroMax() {
		if( null == NUserInstance.sm_Instance ) {
			return;
		}
	}
	
	public void Check_BattleFail() {
		if( null == NUserInstance.sm_Instance ) {
			return;
		}
	}
	
	public void OnClick_OnContinue() {
		if( !NUserInstance.CheckWealthBalance( WealthType.Gold, (int)NConstantsCS.AdventureDefine.AUTO_CONTINUE_GAME_PRICE, 1 ) ) {
			return;
		}
		
		StartRpeatGame();
	}

	public void StartRpeatGame() {
		if( null == NCardTroopInven.sm_Instance || null == NStageInstance.sm_Instance ) {
			return;
		}

		if( null == NRepeatGameInven.sm_Instance ) {
			return;
		}

		if( null != NRepeatGameInven.sm_Instance ) {
			NRepeatGameInven.sm_Instance.EnableSkipWealthDlg = true;
		}

		NRepeatGameInven.sm_Instance.SetRepeatGame( NGameMode.Adventure );
		// The repeat-count limit is always added; the hero and defeat options depend on their
		// toggles.
		NRepeatGameInven.sm_Instance.AddStopOption( NRepeatGameInven.RepeatStopOption.StopOption.RepeatCount, NConstants.ADVENTURE_REPEAT_COUNT_MAX, 0, string.Empty );
		if( ( null != m_HeroMax ) && m_HeroMax.value ) {
			NCardInstance[] TcardArray = null;
			if( null != NCardTroopInven.sm_Instance && null != NCardTroopInven.sm_Instance.TroopDic ) {
				TcardArray = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardArray( TroopType.Troop_Base, NCardTroopInven.sm_Instance.SelectedTroopsNo );
			}
			if( null != TcardArray ) {
				for( int i = 0; i < TcardArray.Length; i++ ) {
					if( null == TcardArray[i] ) {
						continue;
					}
					// Only cards that can still level get a stop option, each with the experience
					// for its max level at its grade, its current experience and its GUID.
					if( false == TcardArray[i].IsPossibleLevelUp ) {
						continue;
					}
					int TExp = NDataManager.GetCardLevelExp( TcardArray[i].MaxLevel, TcardArray[i].GetCardGrade() );
					NRepeatGameInven.sm_Instance.AddStopOption( NRepeatGameInven.RepeatStopOption.StopOption.HeroMaxLevel, TExp, TcardArray[i].m_CardExp, TcardArray[i].CardGuid );
				}
			}
		}
		if( ( null != m_BattleFail ) && m_BattleFail.value ) {
			NRepeatGameInven.sm_Instance.AddStopOption( NRepeatGameInven.RepeatStopOption.StopOption.Defeat, NConstants.ADVENTURE_REPEAT_FAILED_COUNT, 0, string.Empty );
		}

		NStageData stageData = NStageInstance.sm_Instance.TryGameData.TryStageData;
		if( null == stageData ) {
			Debug.LogWarning( "OnClick_StartAdventureGame:: no try stage data" );
			return;
		}
		// The troop number is read from the start-game dialog, so
		// NStartAdventureGameDlg.sm_Instance must exist when this runs.
		NCardTroopInven.sm_Instance.SelectedTroopsNo = NStartAdventureGameDlg.sm_Instance.GetSelectTroopNum();

		if( null != NStageInstance.sm_Instance ) {
			if( null != NStageInstance.sm_Instance.TryGameData ) {
				NStageInstance.sm_Instance.TryGameData.TryStageData = stageData;
				NStageInstance.sm_Instance.TryCrystalChapter = (int)stageData.m_Chapter;
			}
		}

		if( null != NStageInstance.sm_Instance.TryGameData.TryStageData ) {
			// The stage's game mode decides whether the crystal dungeon or the adventure start
			// request is sent.
			if( NGameMode.CrystalDungeon == NStageInstance.sm_Instance.TryGameData.TryStageData.m_GameMode ) {
				NStageInstance.sm_Instance.SendStartCrystalDungeonGame();
			}
			else {
				NStageInstance.sm_Instance.SendStartAdventureGame();
			}
		}
	}
}
