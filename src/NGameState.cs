/// <summary>
/// The numeric order follows the flow of one battle, from begin through waves, clear or fail, and
/// rewards to end; code comparing states by number relies on that order.
/// </summary>
public enum NGameState
{
	NGameState_None = 0,
	NGameState_GameBegin = 1,
	NGameState_IntroStage = 2,
	NGameState_IntroWave = 3,
	NGameState_WaveCutScene = 4,
	NGameState_WaveClearCutScene = 5,
	NGameState_CutScene = 6,
	NGameState_BattleBegin = 7,
	NGameState_BattleEnd = 8,
	NGameState_SpawnTroop = 9,
	NGameState_GameOverWait = 10,
	NGameState_GameOver = 11,
	NGameState_GameFail = 12,
	NGameState_GameClearWait = 13,
	NGameState_GameClear = 14,
	NGameState_GameItemReward = 15,
	NGameState_GameReward = 16,
	NGameState_WaitFor = 17,
	NGameState_GameEnd = 18,
	// Other names for points in the same order: start, battle, end of battle, result and exit.
	NGameState_Ready = 1, NGameState_Start = 7, NGameState_WinLose_Title = 10, State_1010_CutScene_Intertitle = 10, NGameState_GameResult = 10, NGameState_PostGame = 15, NGameState_End = 18, NGameState_ExitGame = 18,
}
