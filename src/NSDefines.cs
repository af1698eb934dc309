/*
 * Declares shared enumerations for troops, scenes, session actions, touch input, stages, tiers,
 * trading, shop pages, skills and platforms; they carry no behavior, so their meaning rests on the
 * numeric values. Several pin explicit values or add aliases that share a number, and members
 * after the last explicit value keep counting from it, so reordering or inserting members changes
 * the integers that are compared, stored or sent.
 */
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// Stored as sbyte, so every member must fit in -128 to 127; None is implicitly 0 and the rest are
/// pinned to 1 to 3.
/// </summary>
public enum NTroopType : sbyte
{
	None,
	Base = 1,
	Pv = 2,
	InvadeP = 3,
}

public enum NTroopNum : sbyte
{
	None,
	Troop_1,
	Troop_2,
	Troop_3,
}

public enum NTroopSlotNum : sbyte
{
	None,
	Slot_1,
	Slot_2,
	Slot_3,
	Slot_4,
	Slot_5,
}

public enum NTroopsNo : int
{
	TroopsNo_None = 0,
	TroopsNo_1,
	TroopsNo_2,
	TroopsNo_3,
	TroopsNo_4,
	/// <summary>
	/// TroopsNo_Max is 5, one past TroopsNo_4, so it can serve as an exclusive upper bound or array
	/// length for troop numbers 0 to 4.
	/// </summary>
	TroopsNo_Max,
	/// <summary>
	/// None, Invalid and TroopsNo_0 are all aliases of 0; when names share a value, Enum.ToString
	/// and GetName may return any of them, so compare by value, not by name.
	/// </summary>
	None = TroopsNo_None,
	Invalid = TroopsNo_None,
	TroopsNo_0 = TroopsNo_None,
}

public enum NStatusResponse
{
	/// <summary>
	/// Only the unsupported case is negative, so any value of 0 or more is a permission answer.
	/// </summary>
	PLATFORM_NOT_SUPPORTED = -1,
	PERMISSION_RESPONSE_GRANTED = 0,
	PERMISSION_RESPONSE_PROVIDE_RATIONALE = 1,
	PERMISSION_RESPONSE_CAN_REQUEST = 2,
}

public enum NSceneStage : int
{
	/// <summary>
	/// Each stage takes the previous value plus one, starting at 0 here, so adding a stage anywhere
	/// but the end renumbers every later stage.
	/// </summary>
	SceneStage_None,
	SceneStage_Logo,
	SceneStage_Patch,
	SceneStage_Title,
	SceneStage_Lobby,
	SceneStage_LobbyInvade,
	SceneStage_LobbyVisit,
	SceneStage_LobbyLoading,
	SceneStage_Hero,
	SceneStage_Detail,
	SceneStage_HeroItem,
	SceneStage_Promote,
	SceneStage_PromotePresent,
	SceneStage_Enhance,
	SceneStage_EnhancePresent,
	SceneStage_RandLevel,
	SceneStage_RandLevelPresent,
	SceneStage_SkillEnhance,
	SceneStage_Compose,
	SceneStage_SpecialCompose,
	SceneStage_ComposeDirection,
	SceneStage_SealPresent,
	SceneStage_StructCastle,
	SceneStage_Item,
	SceneStage_ItemMake,
	SceneStage_ItemTrade,
	SceneStage_ItemCombine,
	SceneStage_ItemCombinePresent,
	SceneStage_ItemEnhance,
	SceneStage_ItemEnhancePresent,
	SceneStage_Rune,
	SceneStage_Guild,
	SceneStage_GuildSendTroop,
	SceneStage_GuildBuildPresent,
	SceneStage_Friend,
	SceneStage_Achieve,
	SceneStage_Books,
	SceneStage_BooksDetail,
	SceneStage_PromoteDetail,
	SceneStage_Shop,
	SceneStage_SummonShop,
	SceneStage_Aventure,
	SceneStage_AventureLoading,
	SceneStage_Game,
	SceneStage_GameLoading,
	SceneStage_GameResult,
	SceneStage_Invade,
	SceneStage_Multi,
	SceneStage_Lottery,
	SceneStage_LotterySelect,
	SceneStage_ItemLottery,
	SceneStage_LotteryCard_10,
	SceneStage_LotteryItem_10,
	SceneStage_CutScene,
	SceneStage_CutSceneLoading,
	SceneStage_InfiniteSelect,
	SceneStage_Survival,
	SceneStage_SurvivalDeck,
	SceneStage_Challenge,
	SceneStage_ChallengeDeck,
	SceneStage_BattleSelect,
	SceneStage_Temple,
	SceneStage_Story,
	SceneStage_Quest,
	SceneStage_DevilCrystal,
	SceneStage_DevilCrystalPresent,
	SceneStage_DevilCrystalEnhance,
	SceneStage_GameView,
	SceneStage_GameViewLoading,
	SceneStage_SelectServer,
	SceneStage_Dual,
	SceneStage_DualPick,
	SceneStage_Raid,
	SceneStage_RaidDeck,
	SceneStage_RegistLoading,
	SceneStage_Regist,
	SceneStage_Transcend,
	SceneStage_TranscendPresent,
	SceneStage_Daily,
	SceneStage_VisitHero,
	SceneStage_ItemBook,
	SceneStage_RoadTrial,
	SceneStage_RoadTrialDeck,
	SceneStage_ShopPackage,
	SceneStage_SpecialBooks,
}

public enum NSessionAction : int
{
	SessionAction_None,
	SessionAction_ByGui,
	SessionAction_TroopIn,
	SessionAction_TroopOut,
	SessionAction_TroopMove,
	SessionAction_SerialPurchase,
	SessionAction_RandLevel,
	SessionAction_Trans,
	SessionAction_ToGuildWar,
	SessionAction_GuildSendTroop,
	SessionAction_GuildCastleEdit,
	SessionAction_GuildWatch,
	SessionAction_BookDetail,
	SessionAction_Invade,
	SessionAction_Visit,
	SessionAction_InvadeLog,
	SessionAction_InvadeDeckEdit,
	SessionAction_ChallengeDeckEdit,
	SessionAction_NextAdventure,
	SessionAction_CollectToAdventure,
	SessionAction_HeroDetail,
	SessionAction_RaidDeckEdit,
	SessionAction_SkipTuto,
}

public enum NTouchPhase : int
{
	/// <summary>
	/// Began to Canceled take 0 to 4 in the same order as UnityEngine.TouchPhase, so an int cast
	/// between the two keeps the phase; None at 5 has no counterpart there.
	/// </summary>
	Began,
	Moved,
	Stationary,
	Ended,
	Canceled,
	None,
}

public enum NStageDepth : int
{
	Adventure,
	Infinity,
	Dragon,
	DeathTower,
	Story,
	Max,
	/// <summary>
	/// Alias of Max (5), the count of depths declared before it.
	/// </summary>
	NStageDepth_Max = Max,
}

public enum NEnhanceState : int
{
	Main,
	Sub,
	Max,
}

public enum NSkillDescType : int
{
	None,
	DAP,
	DAP_TBuf,
	DAP_SBuf,
	Def_Ad,
	Def_Ap,
	Def_Ad_Ap,
	Def_Ad_Ap_SBuf,
	Def_Ad_Ap_TBuf,
	Def_Ad_Ap_Att,
	Def_Ad_Ap_Att_SBuf,
	Def_Ad_Ap_Att_TBuf,
	Def_Ad_Ap_Att_SSec_SBuf,
	Def_Ad_Ap_Att_TSec_TBuf,
	Def_Ad_Ap_Sec_Per,
	Def_Ad_Ap_Att_SBuf_TBuf,
	Def_Ad_SM_SSec_Att,
	Def_Ad_TM_TSec_Att,
	Def_Ap_SM_SSec_Att,
	Def_Ap_TM_TSec_Att,
	Def_Ad_Ap_SM_SSec_Att,
	Def_Ad_Ap_TM_TSec_Att,
	Def_Ap_SBuf,
	Def_Ap_TBuf,
	Def_Ap_SM_SBuf,
	Def_Ap_TM_TBuf,
	SBuf,
	TBuf,
	SBuf_TBuf,
	SSec,
	TSec,
	SSec_Def,
	TSec_Def,
	SSec_SBuff,
	Max,
}

public enum TierGroup : int
{
	None,
	Brons,
	Silver,
	Gold,
	Platinum,
	Diamond,
	Champion,
	High,
	Diamond_Platinum,
}

public enum TierSprite : int
{
	None,
	tier_5,
	tier_4,
	tier_3,
	tier_2,
	tier_1,
	Max,
}

/// <summary> 계급 </summary>
public enum Tier : int
{
	None = 0,
	/// <summary>
	/// Values run 1 to 26 in groups of five, so group and sub-rank follow by arithmetic: for Gold_3
	/// = 13, (13 - 1) / 5 + 1 = 3 matches TierGroup.Gold and (13 - 1) % 5 + 1 = 3 matches
	/// TierSprite.tier_3; Champion = 26 gives group 6, TierGroup.Champion.
	/// </summary>
	Brons_5 = 1,
	Brons_4 = 2,
	Brons_3 = 3,
	Brons_2 = 4,
	Brons_1 = 5,
	Silver_5 = 6,
	Silver_4 = 7,
	Silver_3 = 8,
	Silver_2 = 9,
	Silver_1 = 10,
	Gold_5 = 11,
	Gold_4 = 12,
	Gold_3 = 13,
	Gold_2 = 14,
	Gold_1 = 15,
	Platinum_5 = 16,
	Platinum_4 = 17,
	Platinum_3 = 18,
	Platinum_2 = 19,
	Platinum_1 = 20,
	Diamond_5 = 21,
	Diamond_4 = 22,
	Diamond_3 = 23,
	Diamond_2 = 24,
	Diamond_1 = 25,
	Champion = 26,
}

public enum NSlangType : int
{
	slang,
	character,
	pvp_bot,
}

public enum NStageSlotState : int
{
	Close,
	Open,
	Try,
	OpenNew,
	Clear
}

public enum NTradeDayType : int
{
	/// <summary>
	/// Each value equals its number of days, so an int cast gives the period length; 0, which is
	/// default(NTradeDayType), names no member.
	/// </summary>
	Day_1 = 1,
	Day_3 = 3,
	Day_7 = 7,
}

/// <summary>
/// DefaultValue is metadata read through reflection or serializers; it does not change default(T),
/// which is 0, here the same member Price.
/// </summary>
[DefaultValue(NTradeFilterType.Price)]
public enum NTradeFilterType : int
{
	Price,
	ExpireDate,
}

[DefaultValue(NTradeFilterOrderType.ASC)]
public enum NTradeFilterOrderType : int
{
	ASC,
	DESC,
}

public enum NShopPage : int
{
	ShopPage_None,
	ShopPage_Package,
	ShopPage_Ticket,
	ShopPage_Jewel,
	ShopPage_Honor,
	ShopPage_Coin,
	ShopPage_Gold,
	ShopPage_CardLottery,
	ShopPage_ItemLottery,
	ShopPage_DevilLottery,
	ShopPage_Event,
	ShopPage_Guild,
	ShopPage_Special,       // 특정 파츠 출력
	ShopPage_Diamond,
	ShopPage_Raid,
	ShopPage_Achievement,
	ShopPage_Daily,
	ShopPage_Max,
}

public enum NSKillInstType : int
{
	Skill_None,
	Skill_Base1,        // 일반1
	Skill_Base2,        // 일반1
	Skill_Base3,        // 일반1
	Skill_Cri,          // 크리
	Skill_Active1,      // 스킬
	Skill_Active2,      // 스킬
	Skill_Active3,      // 스킬
	Skill_Active4,      // 스킬
	Skill_Active5,      // 스킬
	Skill_Ultimate,     // 필살기
	Skill_Devil,       // 마왕 패시브
	Skill_Leader,       // 리더 스킬
	Skill_Max,
}

public enum NBattleEffectType
{
	Cast,
	Move,
	Hit,
	Attacked,
	Heal,
	Die,
}

public enum PIMSCode : int
{
	P,
	E,
	S,
	N,
	K,
	U,
}

public enum OSCode : int
{
	None,
	iOs,
	Android,
	Tizen,
	Windows,
	Etc,
}

public enum PlatformCode : int
{
	None,
	Kakao,
	Line,
	Band,
	FaceBook,
	Guest,
	/// <summary>
	/// Guest is implicitly 5, so 6 and 7 continue the sequence; Dev (88) comes after Unknown (99),
	/// so declaration order is not numeric order.
	/// </summary>
	IOS = 6,
	AOS = 7,
	Unknown = 99,
	Dev = 88,
}
