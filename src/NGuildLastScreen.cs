/// <summary>
/// Last guild screens with implicit numbers, from None 0 up to Guild_Member 6.
/// </summary>
public enum NGuildLastScreen
{
	None,
	GuildWar_Door,
	GuildWar_Wall,
	GuildWar_Tower,
	GuildWar_Room,
	GuildWar_Lobby,
	Guild_Member,
}
