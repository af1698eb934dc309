using System;

/// <summary>
/// A guild skill step of the table.
/// </summary>
[Serializable]
public class NGuildSkillData
{
	public int m_GuildSkillIndex;
	public NGuildSkillType m_GuildSkillType;
	public int m_Step;
	public int m_Buff;
	public int m_ParentId;
	public int m_ParentEnhance;
}
