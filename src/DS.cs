/// <summary>
/// Declares integer-coded enumerations that other code uses for account states, chat results,
/// regions, stores, equipment, achievements, adventure stages, AI states, skills and buff text
/// formats. The enums hold no logic, only named values. Several of them give one number more than
/// one name. Several end in a Max member that sits one past their highest distinct code. Because
/// casts from int are unchecked, a value read from data may match no member, so code that switches
/// on these enums needs a default branch.
/// </summary>
public enum AccountStateCode
{
	N = 0,  
	P = 1,  
	E = 2,  
	U = 3,  
	S = 4  
}
public enum ChatResultCode
{
	OK = 0,  
	/// <summary>
	/// RESULT_SUCCESS shares the value 0 with OK, so the two names compare equal and cannot both
	/// appear as switch case labels.
	/// </summary>
	RESULT_SUCCESS = OK,
	PacketError = 1,  
	PacketBuildException = 2,  
	TEMP = 3,  
	ERROR_ROOM_USER_MAX = 1001,  
	/// <summary>
	/// Takes its value implicitly from the member before it, so it is 1001 + 1 = 1002.
	/// </summary>
	ERROR_ROOM_ID_INVALID,  
	RET_COMMAND_RELOGIN = 100001  
}
public enum CountryCode
{
	KR = 0,  
	US = 1,  
	CN = 2,  
	JP = 3,  
	HK = 4,  
	AU = 5,  
	TW = 6,  
	ZZ = 7  
}
public enum Coupon_platformCode
{
	forKakao = 1,  
	withNaver = 2,  
	Facebook = 3,  
	OneAccount = 4,  
	GameCenter = 5,  
	GooglePlay = 6,  
	/// <summary>
	/// None is 99 rather than 0, so an uninitialized Coupon_platformCode (0) does not equal None
	/// and matches no member.
	/// </summary>
	None = 99  
}
public enum Currency_Code
{
	USD = 1,  
	KRW = 2,  
	JPY = 3  
}
public enum DBPublisher
{
	None = 0,  
	/// <summary>
	/// The leading underscores are needed because a C# identifier cannot start with a digit.
	/// </summary>
	_433 = 1,  
	_Torvotia = 2,  
	_ServerTeam = 3  
}
/// <summary>
/// DefaultValue is metadata read through reflection and does not change default(EquipSlot); here
/// both happen to be EquipSlot_None (0).
/// </summary>
[System.ComponentModel.DefaultValue(EquipSlot.EquipSlot_None)]
public enum EquipSlot
{
	EquipSlot_None = 0,  
	EquipSlot_Weapon = 1,  
	EquipSlot_Armor = 2,  
	EquipSlot_Gloves = 3,  
	EquipSlot_Shose = 4,  
	EquipSlot_Ring = 5,  
	EquipSlot_Necklace = 6,  
	EquipSlot_DevilCrystal = 7,  
	EquipSlot_RuneAd = 8,  
	EquipSlot_RuneAp = 9,  
	EquipSlot_RuneArmor = 10  
}
public enum EventProvideType
{
	EVENT_PROVIDE_ONCE = 0,  
	EVENT_PROVIDE_DAILY = 1  
}
public enum EventSeriveType
{
	EVENT_SERVICE_EVENT = 0,  
	EVENT_SERVICE_PUSH = 1,  
	EVNET_SERVICE_COUPON = 2  
}
public enum FriendListType
{
	GameFriend = 0,  
	RequestRecv = 1,  
	RequestSend = 2,  
	Recommend = 3,  
	/// <summary>
	/// Max equals the number of list types before it (0 to 3), so it can bound loops over the types
	/// or size arrays indexed by them.
	/// </summary>
	Max = 4  
}
public enum GameEvent
{
	GachaRebuyDiscount = 1,  
	RubyFirstbuy = 2,  
	LimitPackage = 3,  
	StepBuy = 4,  
	ChargeBobus = 5,  
	IngameMultiBonus = 6,  
	ExchangeItem = 7,  
	ConnectTime = 8  
}
public enum HaveItem
{
	UnEquip = 0,  
	Equip = 1  
}
public enum IngameMultiBonusType
{
	AdventureCardExp = 1,  
	AdventureItemDrop = 2,  
	AdventureGoldDrop = 3,  
	PvpHonor = 4,  
	DailyDungeonReward = 5  
}
public enum InvadeWinLose
{
	Win = 1,  
	Lose = 2  
}
/// <summary>
/// The attribute names Normal (1), but an uninitialized JoinPathCode still holds 0, which has no
/// member here, because the attribute is only metadata.
/// </summary>
[System.ComponentModel.DefaultValue(JoinPathCode.Normal)]
public enum JoinPathCode
{
	Normal = 1,  
	KakaoInvite = 2,  
	Event = 3,  
	PPI = 4,  
	CPI = 5  
}
public enum LanguageCode
{
	/// <summary>
	/// Numbering starts at 2, so an unset LanguageCode (0) or the value 1 matches no member.
	/// </summary>
	ko = 2,  
	en = 3,  
	vi = 4,  
	id = 5,  
	zh_cn = 6,  
	zh_tw = 7,  
	ja = 8,  
	fr = 9,  
	de = 10,  
	it = 11,  
	pt = 12,  
	tr = 13,  
	es = 14,  
	th = 15  
}
public enum MakeItemSort
{
	None = 0,  
	Grade = 1,  
	Attack = 2,  
	Magic = 3,  
	Defence = 4,  
	Regist = 5,  
	Life = 6,  
	Mana = 7,  
	Critical = 8,  
	DevilCristal = 9,  
	HeroItem = 10,  
	Max = 11  
}
public enum MarketType
{
	None = 0,  
	Dev = 1,  
	/// <summary>
	/// The values are not contiguous: 2 to 10 and 17 are unused, so casting an arbitrary int can
	/// yield an unnamed MarketType.
	/// </summary>
	AppStore = 11,  
	AndroidMarket = 12,  
	TStore = 13,  
	Olleh = 14,  
	OZ = 15,  
	Samsung = 16,  
	NStore = 18,  
	Etc = 99  
}
public enum NAccount1st
{
	TroopChange = 0,  
	Post = 1,  
	Event = 2,  
	Shop = 3,  
	SummonShop = 4,  
	AchievementShop = 5,  
	CardDetail = 6,  
	Adventure = 7,  
	Book = 8,  
	SpecialBook = 9,  
	ItemBook = 10,  
	Collection = 11  
}
public enum NAchieveDetailType
{
	None = 0,  
	Hero_Get = 1,  
	Hero_Get_Grade = 2,  
	Hero_Enhance = 3,  
	Hero_Transcend = 4,  
	Hero_Promote = 5,  
	Hero_Promote_Grade = 6,  
	Hero_SystemFirstMaxLevel = 7,  
	Hero_SystemMaxLevel = 8,  
	Hero_MaxLevel = 9,  
	Hero_Get_Lottery = 10,  
	Deck_Strength = 11,  
	Skill_Enhance = 12,  
	Item_Get = 13,  
	Item_Equip = 14,  
	Item_Enhance = 15,  
	Item_Combine = 16,  
	Item_DevilContract = 17,  
	Item_Amplify = 18,  
	Item_RunEnhance = 19,  
	Item_Get_Lottery = 20,  
	Item_Combine_Grade = 21,  
	Item_BuffAttach = 22,  
	Adven_StageClear = 23,  
	Adven_PerfectChapterClear_Easy = 24,  
	Adven_PerfectChapterClear_Normal = 25,  
	Adven_PerfectChapterClear_Epic = 26,  
	Adven_MobKill = 27,  
	Adven_BossKill = 28,  
	Adven_GoldGet = 29,  
	Adven_Fail_Difficulty = 30,  
	Epic_StageClear = 31,  
	Infi_StageClear = 32,  
	Dragon_StageClear = 33,  
	Pvp_Complete = 34,  
	Pvp_Win = 35,  
	Invade_Complete = 36,  
	Invade_GoldSteal = 37,  
	Daily_StageClear = 38,  
	Account_Interlock = 39,  
	Account_LevelUp = 40,  
	Account_First = 41,  
	Achieve_Clear = 42,  
	Shop_Buy = 43,  
	Login_Daily = 44,  
	Survey = 45,  
	Hero_Enhance_Grade = 46,  
	Hero_Compose = 47,  
	Hero_Compose_Special = 48,  
	Troop_Arrange = 49,  
	Troop_Enhance = 50,  
	Troop_Change = 51,  
	Raid_StageClear = 52,  
	Guild_Join = 53,  
	Guild_Send_Troop = 54,  
	Item_Decomposition = 55,  
	Hero_Enhance_Job = 56,  
	Hero_MaxLevel_Job = 57,  
	DeathTemple_Clear = 58,  
	Trial_Road = 59,  
	Guild_Training = 60,  
	Troop_Death = 61  
}
public enum NAchieveMethod
{
	None = 0,  
	Count = 1,  
	Condition = 2,  
	ConditionCount = 3  
}
public enum NAchieveRewardWay
{
	None = 0,  
	Direct = 1,  
	Post = 2  
}
public enum NAchieveState
{
	None = 0,  
	Complete = 1,  
	Rewarded = 2,
	/// <summary>
	/// All three aliases equal Complete (1), so a switch may list only one of the four names, and
	/// ToString on the value may return any of them.
	/// </summary>
	Reward_Wait = Complete,
	Achieved = Complete,
	Completed = Complete
}
public enum NAchieveType
{
	None = 0,  
	Normal = 1,  
	Daily = 2,  
	DailyAll = 3,  
	Weekly = 4,  
	WeeklyAll = 5,  
	Monthly = 6,  
	Adventure = 7,  
	Event = 8,  
	System = 9,  
	Event_Mission = 10,  
	Beginning = 11,  
	Intermediate = 12,  
	High = 13,  
	Professional = 14,  
	School = 15,  
	AdventurePackage = 16,  
	LevelPackage = 17,  
	/// <summary>
	/// Max is 18, one past the last distinct value; the aliases after it reuse earlier values and
	/// do not extend the range.
	/// </summary>
	Max = 18,
	Evolution = Normal,
	Rookie = Event_Mission,
	Professional_Get = Professional
}
[System.ComponentModel.DefaultValue(NAdvStageDepth.None)]
public enum NAdvStageDepth
{
	None = 0,  
	World1 = 1,  
	World2 = 2,  
	World3 = 3,  
	AdvMax = 4,  
	WorldNameEpic = 5,  
	WorldNameRaid = 6,  
	WorldNameDaily = 7,  
	WorldNameInfinity = 8,  
	WorldNameDragon = 9,  
	WorldNameEvent = 10,  
	WorldNameBattleTest = 11,  
	WorldStory1 = 12,  
	WorldStoryMax = 13,  
	Max = 14,
	/// <summary>
	/// These aliases reuse Max (14), AdvMax (4) and WorldStory1 (12), so comparisons against either
	/// name of a pair see the same number.
	/// </summary>
	NAdvStageDepth_Max = Max,
	NAdvStageDepth_Normal10 = AdvMax,
	NAdvStageDepth_DragonBalley = WorldStory1
}
public enum NAdventureWorld
{
	Adv_World0 = 0,  
	Adv_World1 = 1,  
	Adv_World2 = 2,  
	Adv_World3 = 3,  
	Max = 4  
}
public enum NAiState
{
	AiState_None = 0,  
	AiState_Move = 1,  
	AiState_Attack = 2,  
	AiState_AttackMove = 3,  
	AiState_Hold = 4,  
	AiState_Skill = 5,  
	AiState_Sync = 6,  
	AiState_Mecanim = 7,  
	/// <summary>
	/// AiState_Max is 8, one past the last state, and NAiState_None is a second name for 0.
	/// </summary>
	AiState_Max = 8,
	NAiState_None = AiState_None
}
public enum NApplyType
{
	None = 0,  
	Enemy = 1,  
	EnemyAll = 2,  
	EnemyDeath = 3,  
	EnemyDeathAny = 4,  
	Team = 5,  
	TeamAll = 6,  
	TeamDeath = 7,  
	TeamDeathAny = 8,  
	Self = 9,  
	All = 10,  
	AllExcept = 11,  
	Max = 12  
}
public enum NAttribute
{
	None = 0,  
	Fire = 1,  
	Water = 2,  
	Wind = 3,  
	Earth = 4,  
	Dark = 5,  
	Light = 6,  
	Super = 7,  
	/// <summary>
	/// Max (8) is one past Super, and None (0) sits below the seven real attributes, so loops over
	/// attributes run from 1 to Max - 1.
	/// </summary>
	Max = 8  
}
public enum NAutoSkillFlag
{
	None = 0,  
	AS_Close = 1,  
	AS_CloseRand = 2,  
	AS_Center = 3,  
	AS_Random = 4,  
	AS_AfterBase = 5,  
	AS_Revive = 6,  
	AS_Evade = 7,  
	AS_Heal = 8,  
	AS_Tanker = 9,  
	AS_Ad = 10,  
	AS_AdCenter = 11,  
	AS_Ap = 12,  
	AS_ApCenter = 13,  
	AS_OnHit = 14,  
	AS_HalfDeath = 15,  
	AS_SelfAlmostDeath = 16,  
	AS_Purification = 17,  
	AS_DeSpel = 18  
}
public enum NBroadcastChatWay
{
	None = 0,  
	Adventrue = 1,  
	Shop = 2,  
	ShopTen = 3,  
	LotteryItem = 4,  
	SelectItem = 5,  
	MakeItem = 6,  
	Evolution = 7,  
	Compose = 8,  
	SpecialCompose = 9,  
	Make = 10,
	/// <summary>
	/// Single and Multi reuse Shop (2) and ShopTen (3), so a value parsed from "Single" is
	/// indistinguishable from Shop.
	/// </summary>
	Single = Shop,
	Multi = ShopTen
}
public enum NBuffDescType
{
	None = 0,  
	Val = 1,  
	Val_Time = 2,  
	Val_Per = 3,  
	Val_Max = 4,  
	Val_Per_Time = 5,  
	Val_Time_Per = 6,  
	Val_Time_Per_ATime = 7,  
	Per = 8,  
	Per_Time = 9,  
	Per_Max = 10,  
	Per_Time_Val = 11,  
	Per_Ol = 12,  
	Time_Per_Ol = 13,  
	Sec_Per = 14,  
	Time = 15,  
	Time_ATime = 16,  
	Time_Val = 17,  
	Time_Val_Per = 18,  
	Time_Val_Per_Ol = 19,  
	Time_Max = 20,  
	Time_Max_Per = 21,  
	Time_Per = 22,  
	Time_Per_ATime = 23,  
	Time_Val_ATime = 24,  
	Time_Val_Per_ATime = 25,  
	Time_Con = 26,  
	Time_Per_Val = 27,  
	Time_Per_Max = 28,  
	Time_Per_Val_Max = 29,  
	Time_Val_Per_Max = 30,  
	Time_Per_Val_Ol = 31,  
	Time_Ol = 32,  
	MobRaidMarker = 33,  
	MobWarriorMarker = 34,  
	MobHunterMarker = 35,  
	MobMageMarker = 36,  
	MobBossMarker = 37,  
	MobMidBossMarker = 38,  
	/// <summary>
	/// Max (39) is not the last member, because values 40 to 47 follow; a check against Max alone
	/// does not cover every member.
	/// </summary>
	Max = 39,  
	Max_Time = 40,  
	Con_Time_Max = 41,  
	Con_Time_Per = 42,  
	Con_Time_Val = 43,  
	Con_Time_Val_Per = 44,  
	Con_ATime_Val_Per = 45,  
	Con_Time_Val_Max = 46,  
	Con_Time_Per_Max = 47  
}
