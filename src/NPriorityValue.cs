/// <summary> Skill priority values (NSkillData.m_SkillPriority): None is no priority. </summary>
public static class NPriorityValue
{
	public const int None = 0;
}
