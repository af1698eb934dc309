/// <summary>
/// A guild skill and its level, as shown for a rival.
/// </summary>
public class NetGuildSkillSimpleInfo
{
}
