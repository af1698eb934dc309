using System;

/// <summary>
/// A guild dungeon of the table.
/// </summary>
[Serializable]
public class NGuildDungeonData
{
	public int m_GuildDungeonIndex;
	public int m_NeedGold;
	public NAttribute m_Attribute;
	public int m_AtlasIndex;
	public string m_SpriteName;
	public int m_StageIndex0;
	public int m_StageIndex1;
	public int m_StageIndex2;
	public int m_StageIndex3;
}
