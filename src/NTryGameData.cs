using System.Collections.Generic;

/// <summary>
/// The game being tried: its stage, the play state (cutscenes or the game itself), the server's
/// game key and hack check, the wave traps, and the drops the server rolled for it (normal and
/// epic), each with a flag per drop once it has been handed to a monster.
/// </summary>
public class NTryGameData
{
	public enum NTryGameState
	{
		TryGameState_None = 0,
		TryGameState_StartCutScene,
		TryGameState_Game,
		TryGameState_ClearCutScene,
	}

	public class NDropInfo
	{
		public bool m_DropGold;
		// Set once the gold drop has been handed to a monster.
		public bool m_DropGoldFlag;
		public bool m_DropRuby;
		public int[] m_DropCardList;
		public bool[] m_DropCardFlagList;
		public int[] m_DropItemList;
		public bool[] m_DropItemFlagList;
	}

	public NStageData TryStageData = null;
	public NTryGameState m_TryGameState = NTryGameState.TryGameState_None;
	public string m_GameKey = string.Empty;
	public bool m_HackCheck = false;
	public bool m_ShowStory = false;
	// Which of the stage's scene variants is played.
	public int m_RandStageIdx = 0;
	public List<int> m_WaveTrapList = null;
	public NDropInfo m_DropInfo = new NDropInfo();
	public NDropInfo m_EpicDropInfo = new NDropInfo();

	/// <summary> Forgets the drops of the last run, so a list the server does not send again is empty. </summary>
	public void ClearDropFlag()
	{
		m_DropInfo = new NDropInfo();
		m_EpicDropInfo = new NDropInfo();
	}

	public void Clear()
	{
		TryStageData = null;
		m_TryGameState = NTryGameState.TryGameState_None;
		m_GameKey = string.Empty;
		m_HackCheck = false;
		m_ShowStory = false;
		m_RandStageIdx = 0;
		m_WaveTrapList = null;
		ClearDropFlag();
	}
}
