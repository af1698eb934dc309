using System;

/// <summary>
/// A castle defence tool: the card that stands for it at a level.
/// </summary>
[Serializable]
public class NInvadeDefenceToolData
{
	public int m_Index;
	public int m_Level;
	public int m_CardIndex;

	public NCardData CardData { get { return (NDataManager.sm_Instance != null) ? NDataManager.sm_Instance.FindCardData(m_CardIndex) : null; } }

	public int CardGroup { get { NCardData data = CardData; return (data != null) ? data.m_CardGroup : 0; } }
}
