/*
 * Game modes numbered 0 to 16, with Max at 17 as one past the last; the DefaultValue attribute
 * records None for tools that read it by reflection.
 */
using System.ComponentModel;

[DefaultValue(NGameMode.None)]
public enum NGameMode
{
	None = 0,
	Adventure = 1,
	CrystalDungeon = 2,
	Invade = 3,
	Infinity = 4,
	Dragon = 5,
	GuildWar = 6,
	DeathTemple = 7,
	Challenge = 8,
	Quest = 9,
	GameView = 10,
	DailyDungeon = 11,
	Event = 12,
	Raid = 13,
	PvPFriend = 14,
	Story = 15,
	RoadTrial = 16,
	Max = 17,
}
