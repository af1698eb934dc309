/// <summary>
/// A changed card skill.
/// </summary>
public class NetCardSkillInfo
{
	public ulong card_seq;
	public uint skill_index;
	public byte skill_level;
}
