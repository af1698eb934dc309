/*
 * Describes one stage: its obscured index, cost and clear rewards, up to five scene-path string
 * ids, chapter and slot, difficulty, game mode, up to three spawn waves and up to five override
 * decks. The reward and cut-scene properties look up their ids through the NDataManager singleton
 * on every read. The list properties rebuild a fresh list from the numbered fields each time.
 * Naming helpers combine localized chapter, difficulty and mode-specific text, and
 * GetDeckTroopType maps the game mode to a troop type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class NStageData
{
	public ObscuredInt m_StageIndex;
	public ObscuredInt m_NeedCrystal;
	public ObscuredInt m_InvadeEpicStage;
	public ObscuredInt m_InvadeStage;
	public ObscuredInt m_ClearEXP;		
	public ObscuredInt m_ClearUserEXP;
	public ObscuredInt m_ClearGold;
	public ObscuredInt m_ClearJewel;
	/// <summary>
	/// Scene path string ids; values of 0 or below count as empty, and m_StageScenePathList skips
	/// them.
	/// </summary>
	public ObscuredInt m_StageScenePath0;
	public ObscuredInt m_StageScenePath1;
	public ObscuredInt m_StageScenePath2;
	public ObscuredInt m_StageScenePath3;
	public ObscuredInt m_StageScenePath4;
	public NAdvStageDepth m_World;
	public ObscuredInt m_Chapter;
	public ObscuredInt m_Slot;
	public NLevelOfDifficulty m_LevelOfDifficulty;
	public ObscuredInt m_RewardDataId;
	public ObscuredInt m_StartCutSceneId;
	public ObscuredInt m_WaveClearCutSceneId;

	public ObscuredInt m_StageLevel;
	public ObscuredInt m_SkillLevel;
	public ObscuredInt m_StagePower;
	
	public NGameMode m_GameMode;
	
	public NSpawnTroopData m_SpawnWaveTroop0;
	public NSpawnTroopData m_SpawnWaveTroop1;
	public NSpawnTroopData m_SpawnWaveTroop2;
	
	public NOverrideDeck m_OverrideDeck0;
	public NOverrideDeck m_OverrideDeck1;
	public NOverrideDeck m_OverrideDeck2;
	public NOverrideDeck m_OverrideDeck3;
	public NOverrideDeck m_OverrideDeck4;
	
	/// <summary>
	/// Looked up through NDataManager.sm_Instance on every read and never cached, so the singleton
	/// must exist before this property is accessed.
	/// </summary>
	public NRewardData m_RewardData
	{
		get {
			return NDataManager.sm_Instance.FindRewardData((int)m_RewardDataId);
		}
	}
	
	public NCutSceneData m_StartCutScene
	{
		get { return NDataManager.sm_Instance.FindCutSceneData((int)m_StartCutSceneId); }
	}
	
	public NCutSceneData m_WaveClearCutScene
	{
		get { return NDataManager.sm_Instance.FindCutSceneData((int)m_WaveClearCutSceneId); }
	}

	/// <summary>
	/// Builds a new list on every read, skipping null decks but keeping slot order. List index i is
	/// therefore not always m_OverrideDeck{i}: with only decks 0 and 2 set, index 1 holds deck 2.
	/// </summary>
	public List<NOverrideDeck> m_OverrideDeckIdxList {
		get { 
			List<NOverrideDeck> overideDecList = new List<NOverrideDeck>();
			if (m_OverrideDeck0 != null)
				overideDecList.Add( m_OverrideDeck0);
			if (m_OverrideDeck1 != null)
				overideDecList.Add( m_OverrideDeck1);
			if (m_OverrideDeck2 != null)
				overideDecList.Add( m_OverrideDeck2);
			if (m_OverrideDeck3 != null)
				overideDecList.Add( m_OverrideDeck3);
			if (m_OverrideDeck4 != null)
				overideDecList.Add( m_OverrideDeck4);
			return overideDecList;
		} 
	}

	/// <summary>
	/// Built like the deck list: the non-null waves in order, rebuilt on every read.
	/// </summary>
	public List<NSpawnTroopData> m_SpawnWaveTroopList
	{
		get { 
			List<NSpawnTroopData> spawnWaveTroopList = new List<NSpawnTroopData>();
			if (m_SpawnWaveTroop0 != null)
				spawnWaveTroopList.Add(m_SpawnWaveTroop0);
			if (m_SpawnWaveTroop1 != null)
				spawnWaveTroopList.Add(m_SpawnWaveTroop1);
			if (m_SpawnWaveTroop2 != null)
				spawnWaveTroopList.Add(m_SpawnWaveTroop2);
			return spawnWaveTroopList;
		} 
	}
	
	/// <summary>
	/// Keeps only ids above zero, in field order; with only paths 0 and 3 set, the result has two
	/// elements and path 3 sits at index 1.
	/// </summary>
	public List<int> m_StageScenePathList
	{
		get { 
			List<int> stageScenePathList = new List<int>();
			if (m_StageScenePath0 > 0)
				stageScenePathList.Add( m_StageScenePath0);
			if (m_StageScenePath1 > 0)
				stageScenePathList.Add( m_StageScenePath1);
			if (m_StageScenePath2 > 0)
				stageScenePathList.Add( m_StageScenePath2);
			if (m_StageScenePath3 > 0)
				stageScenePathList.Add( m_StageScenePath3);
			if (m_StageScenePath4 > 0)
				stageScenePathList.Add( m_StageScenePath4);
			return stageScenePathList;
		} 
	}
	
	/// <summary>
	/// Uses the same Enum.Parse fallback as the product parsers and returns NGameMode.None on
	/// failure; it reads no instance state.
	/// </summary>
	public NGameMode	StrToGameMode( string str)
	{
		NUtil.StrTrim( str, ' ');
		
		NGameMode nGameMode = NGameMode.None;
		try {
		nGameMode = (NGameMode)Enum.Parse ( typeof( NGameMode), str);
		} catch( Exception ) {
			Debug.LogErrorFormat("StrToGameMode Error, Can not find {0}", str);
			return NGameMode.None;
		}
		return nGameMode;
	}

	/// <summary>
	/// idx indexes the compacted m_StageScenePathList, not the numbered fields, so idx 1 may
	/// resolve to m_StageScenePath3. An idx at or past the count gives an empty string, while a
	/// missing NDataManager gives null.
	/// </summary>
	public string GetStageScenePath ( int idx)
	{
		if ( null == m_StageScenePathList || idx >= m_StageScenePathList.Count )
			return string.Empty;

		string path = null;
		if( null != NDataManager.sm_Instance)
			path = NDataManager.sm_Instance.FindStringDataMap( m_StageScenePathList[idx]);

		return path;
	}
	
	/// <summary>
	/// Reduces the resolved path to its file name without extension, so "Scenes/Stage01.unity"
	/// gives "Stage01"; a null or empty path is returned unchanged.
	/// </summary>
	public string GetLoadType( int idx )
	{
		if( null == m_StageScenePathList || idx >= m_StageScenePathList.Count )
			return string.Empty;

		string path = GetStageScenePath( idx);
		
		if( string.IsNullOrEmpty( path) == false)
			path = System.IO.Path.GetFileNameWithoutExtension(path);
		
		return path;
	}
	
	/// <summary>
	/// Returns an empty string when the chapter id has no entry; otherwise it returns the chapter's
	/// name key, localized.
	/// </summary>
	public string GetChapterName()
	{
		NChapterData chapterData = NDataManager.sm_Instance.FindChapterData((int)m_Chapter);
		if (chapterData != null)
			return NUtil.Localize( chapterData.m_ChapterName );
		return string.Empty;
	}

	/// <summary>
	/// The flag changes only the Epic case, choosing the Hard label over the Epic one; a difficulty
	/// outside the four cases gives an empty string.
	/// </summary>
	public string GetLevelOfDifficultyName( bool levelOfDifficulty = false )
	{
		string nameString = string.Empty;
		switch (m_LevelOfDifficulty) {

		case NLevelOfDifficulty.Easy:
			nameString = NUtil.Localize( "Label_Difficulty_Easy_Color" );
			break;
		case NLevelOfDifficulty.Normal:
			nameString = NUtil.Localize( "Label_Difficulty_Normal_Color" );
			break;
		case NLevelOfDifficulty.Epic:
			if( levelOfDifficulty == true )
				nameString = NUtil.Localize( "Label_Difficulty_Hard_Color" );
			else
				nameString = NUtil.Localize( "Label_Difficulty_Epic_Color" );

			break;
		case NLevelOfDifficulty.Hell:
			nameString = NUtil.Localize( "Label_Difficulty_Hell_Color" );
			break;
		}

		return nameString;
	}

	/// <summary>
	/// Crystal and daily dungeons show Epic stages with the Hard label; every other mode shows the
	/// Epic label.
	/// </summary>
	public string GetLevelOfDifficultyName( NGameMode gameMode )
	{
		bool differName = false;
		switch( gameMode ) {
		case NGameMode.CrystalDungeon:
		case NGameMode.DailyDungeon:
			differName = true;
			break;
		}

		return GetLevelOfDifficultyName(differName );
	}
		
	/// <summary>
	/// The layout depends on m_GameMode. For example, an Adventure stage in chapter 2, slot 5 gives
	/// the chapter name, the difficulty label in brackets, then "2-5".
	/// </summary>
	public string GetStageName()
	{
		string name = string.Empty;
		
		switch (m_GameMode) {		
		case NGameMode.Adventure:
			name = string.Format ("{0}[{1}]{2}-{3}", GetChapterName (), GetLevelOfDifficultyName (), m_Chapter, m_Slot);
			break;
		case NGameMode.CrystalDungeon:
			name = string.Format ("{0} {1}[{2}]", GetChapterName (), NUtil.Localize ("Message_EpicDungeon"), GetLevelOfDifficultyName (true));
			break;
		
		case NGameMode.DailyDungeon:
			DayOfWeek day = DayOfWeek.Monday;
			// The weekday comes from the stage being tried in NStageInstance, not from this
			// object. Each block of four indices maps to one day: START_STAGE_INDEX + 9 gives 9 /
			// 4 = 2, which is Wednesday. Any offset outside 0 to 27 leaves the default, Monday.
			switch (((int)NStageInstance.sm_Instance.TryGameData.TryStageData.m_StageIndex - NConstantsCS.DailyDungeon.START_STAGE_INDEX) / 4) {
			case 0: 
				day = DayOfWeek.Monday;
				break;
			case 1:
				day = DayOfWeek.Tuesday;
				break;
			case 2:
				day = DayOfWeek.Wednesday;
				break;
			case 3:
				day = DayOfWeek.Thursday;
				break;
			case 4:
				day = DayOfWeek.Friday;
				break;
			case 5:
				day = DayOfWeek.Saturday;
				break;
			case 6:
				day = DayOfWeek.Sunday;
				break;
			}
			// The label key is built from the difficulty's name, with Epic renamed to Hard, so
			// Normal gives "Label_Difficulty_Normal_Color".
			string stageDifficulty = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty.ToString();
			if(NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty == NLevelOfDifficulty.Epic)
				stageDifficulty = "Hard";
			string buffDifficulty = NUtil.Localize("Label_Difficulty_" + stageDifficulty + "_Color");
			name = string.Format("{0}-{1}", NUtil.Localize("Chapter" + day.ToString()), buffDifficulty);
			
			break;
		case NGameMode.Infinity:
			// The localized format string receives m_Slot as its only argument, so the displayed
			// number is the slot.
			name = string.Format (NUtil.Localize ("Fomat_Infi_AngelTower_Floor"), m_Slot);
			break;
		case NGameMode.Dragon:
			name = string.Format (NUtil.Localize ("Fomat_Infi_DragonTower_Floor"), m_Slot);
			break;
		case NGameMode.Story:
			// The key is m_World and m_Chapter joined by an underscore.
			name = NUtil.Localize(m_World+"_"+m_Chapter);
			break;
		default:
			name = GetChapterName ();
			break;
		}
		
		return name;
	}

	/// <summary>
	/// Returns true as soon as any spawn wave with a troop list finds a card of playerClass; with
	/// no waves, the result is false.
	/// </summary>
	public bool ExistPlayerClass( int playerClass)
	{
		if (m_SpawnWaveTroopList == null)
			return false;

		for( int i = 0; i < m_SpawnWaveTroopList.Count; ++i )
		{
			if( m_SpawnWaveTroopList[i].m_TroopList != null && m_SpawnWaveTroopList[i].FindCardDataByClass(playerClass) != null )
				return true;
		}

		return false;
	}

	#region CheckEpic
	/// <summary>
	/// Inclusive range: 3000 and 4000 count as epic, while 2999 and 4001 do not.
	/// </summary>
	public bool	CheckEpic ()
	{
		if ((int)m_StageIndex >= 3000 && (int)m_StageIndex <= 4000)
			return true;
		
		return false;
	}
	#endregion

	#region GetPlayerDeckType
	/// <summary>
	/// GameView and any mode not listed give TroopType.None.
	/// </summary>
	public TroopType	GetDeckTroopType()
	{
		TroopType type = TroopType.None;
		
		switch (m_GameMode) {
		case NGameMode.Adventure:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.CrystalDungeon:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.Invade:
			type = TroopType.Troop_Invade;
			break;
		case NGameMode.Infinity:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.Dragon:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.GuildWar:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.DeathTemple:
			type = TroopType.Troop_DeathTemple;
			break;
		case NGameMode.RoadTrial:
			type = TroopType.Troop_RoadTrial;
			break;
		case NGameMode.Challenge:
			type = TroopType.Troop_Pvp;
			break;
		case NGameMode.Quest:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.GameView:
			type = TroopType.None;
			break;
		case NGameMode.DailyDungeon:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.Event:
			type = TroopType.Troop_Base;
			break;
		case NGameMode.Raid:
			type = TroopType.Troop_Raid;
			break;
		case NGameMode.PvPFriend:
			type = TroopType.Troop_Pvp;
			break;
		case NGameMode.Story:
			type = TroopType.Troop_Base;
			break;

		}

		return type;
	}
	#endregion
}
