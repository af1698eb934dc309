/*
 * Declares enumerations for rewards, rankings, seasons, stages, raids, currencies, request
 * methods, mail, products and push settings. The [Flags] enums give each member its own bit so
 * values can be combined and tested with bitwise operators, while the rest are ordinal lists whose
 * integers follow declaration order unless pinned. DefaultValue attributes only annotate a
 * preferred value; default(T) stays 0.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary> 보상 종류 </summary>
[Flags]
[DefaultValue(NRewardWay.None)]
public enum NRewardWay : int
{
    None = 0,

    /// <summary>
    /// One bit per way, so a reward can carry several: Clear | Drop is 1 + 4 = 5, and (way &amp;
    /// NRewardWay.Drop) != 0 tests a single bit; None (0) never passes such a test.
    /// </summary>
    Clear           = 1 << 0,
    First           = 1 << 1,
    Drop            = 1 << 2,
    Event           = 1 << 3,
    QuestTalk       = 1 << 4,
    Post            = 1 << 5,
    TutorialClear   = 1 << 6,
    Push            = 1 << 7,
    QuestSelect     = 1 << 8,
    Market          = 1 << 9,
    Shop            = 1 << 10,
    ShopBonus       = 1 << 11,
    Gimmick         = 1 << 12,  // 거점 전용 보상 표지
    Bonus           = 1 << 13,  // 보너스 보상
	EpicDrop        = 1 << 14,  // 세트아이템 드랍
	Decomposition	= 1 << 15,	// 영혼석
	Mine			= 1 << 16,
}

/// <summary> 보상 종류 </summary>
[DefaultValue(NRewardReposit.None)]
public enum NRewardReposit : int
{
    None = 0,
    CardInven = 1,
    ItemInven = 2,
    GoldInven = 3,
    RubyInven = 4,
    FlagInven = 5,
    CrystalInven = 6,
    DiamondInven = 7,
    HonorInven = 8,
    AccountExpInven = 9,
    CardExpInven = 10,
    ItemInvenFromTrade = 11,
    DaggerInven = 12,
    LightKeyInven = 13,
    PortalInven = 14,
    SkullInven = 15,
    MileageInven = 16,
    ScalesInven = 17,
    /// <summary>
    /// Max is 18, one past ScalesInven.
    /// </summary>
    Max,
}


/// <summary> 보상 결과 </summary>
[Flags]
public enum NRewardResult : int
{
    None = 0x0,
    Obtain = 0x1,
    Error = 0x2,
    DataError = 0x4,
}

public enum RankingsType : int
{
    /// <summary>
    /// None at -1 makes Tier start at 0, so Tier to HOF are 0 to 3 and Max (4) counts them.
    /// </summary>
    None = -1,
    Tier,           // 계급별
    High,           // 관문별 (점수)
    Friend,         // 친구 점수
    HOF,            // 명예의전당
    Max,
}

[DefaultValue(SeasonRotation.Day)]
public enum SeasonRotation : int
{
    Day = 0,
    Week = 1,
    Month = 2,
    Year = 3,
}

public enum SeasonScheduleState : int
{
    Season,
    Calculate,
    EndCalculate
}

[DefaultValue(SeasonScheduleWay.None)]
public enum SeasonScheduleWay : int
{
    None,
    Auto,
    Manual,
}

public enum StageType : int
{
    None = 0,
    Adventure = 1,
    Invade = 2,
    Pvp = 3,
    GuildWar = 4,
    InfinityTower = 5,
    InfinityGoldTower = 6,
    DeathTemple = 7,
    Laid = 8,
    Epic = 9,
    Battle = 10,
    Quest = 11,
}

[DefaultValue(RaidProgress.Ready)]
public enum RaidProgress : int
{
    Ready,
    Progress,
    End
}

[DefaultValue(RaidScheduleType.Auto)]
public enum RaidScheduleType : int
{
    Auto,
    Manual
}

/// <summary> 재화 종류 </summary>
public enum WealthType : int
{
    None = 0,
    Gold = 1,
    Ruby = 2,
    Crystal = 3,
    Dagger = 4,
    Gcrystal = 5,
    Diamond = 6,
    LightKey = 7,
    Portal = 8,
    Skull = 9,
    Honor = 10,
    Flag = 11,
    Stone = 12,
    RedKey = 13,
    DragonScales = 14,
    IronOre = 15,			// 제련 철광석
    PlacerGold = 16,		// 제련 사금
    GuildGold = 17,		// 길드 후원 재화
}

public enum ERequest_Method
{
    UNSPECIFIED = 0,
    GET = 1,
    POST = 2,
    DELETE = 3,
}

public enum PlatformType
{
    KaKao = 0,
    Facebook,
    band,
    google,
}

public enum POST_GROUP : int
{
    GIFT,
    STAMINA,
    HONOR,
    LOTTERY,
    LETTER,
    MAX,
    /// <summary>
    /// COUNT aliases MAX, which is 5, the number of groups from GIFT to LETTER, so it fits as an
    /// array length.
    /// </summary>
    COUNT = MAX,
}

[DefaultValue( NPostSender.Post_Sender_Ravi )]
public enum NPostSender : int
{
    Post_Sender_Ravi = 1,
    Post_Sender_Knight = 2,
    Post_Sender_GM1 = 3,
    Post_Sender_GM2 = 4,
    Post_Sender_GM3 = 5,
    Post_Sender_GM4 = 6,
    Post_Sender_GM5 = 7,
}

[DefaultValue( NPostType.None )]
public enum NPostType : int
{
    /// <summary>
    /// Members are numbered by position from None = 0, so new post types belong at the end to keep
    /// existing values unchanged.
    /// </summary>
    None,
    Event,
    Attendance,
    PvpSeason,
    PvpTier,
    Dual,
    Invade,
    RaidJoin,
    RaidClear,
    Guildwar,
    Castlewar,
    Tutorial,
    Market,
    Maintenance1,
    Maintenance2,
    Maintenance3,
    Maintenance4,
    Achievement,
    Shop,
    UserLevelup,
    CardMaxLevelFirst,
    CardMaxLevel,
    Survey,
    Friend,
    GuildAttendence,
    GuildGold,
    DeathTemple,
    Tax,
    Contributiveness,
    RoadTrial,
    Collection,
    CashShop,		        // 선물상자에서 바로 구매
    Attendance7Package,     // 7일 출석 결제 보상
    AttendanceDailyrRubyPackage, // 일일 루비 출석 결제 보상
    AttendanceDailyGoldPackage,     // 일일 골드 출석 결제 보상
	GuildSecede,	// 길드 탈퇴
	GuildDeportation,	// 길드 추방
	Attendance7PackageEvent,	// 출석 7일+ 이벤트
}

[DefaultValue( NProductType.Normal )]
public enum NProductType : int
{
    Normal,                 //! 일반 1회 상품
    Series,                 //! 단차 상품
    LimitCountMonth,        //! 월드 제한 상품(횟수)
    LimitCountWeek,         //! 주 제한 상품(횟수)
    LimitCountDay,          //! 일 제한 상품(횟수)
    LimitCountAccount,      //! 계정당 1회 상품
    CoolTimeFirstBuy,       //! 첫 구매 이후 쿨타임상품
    CoolTimeMaxBuy,         //! 최대 치까지 구매 후 쿨타임상품
	Cash,					//! 캐쉬 상품
	CashNormal,				//! 일반 상품
}

[Flags]
[DefaultValue( NTutorialState.Invalid )]
public enum NTutorialState : int
{
    /// <summary>
    /// TutorialStart and TutorialClear are separate bits that can be set together; the DefaultValue
    /// Invalid (0x4000) differs from default(T), which is None.
    /// </summary>
    None = 0x0,
    TutorialStart = 0x2,
    TutorialClear = 0x4,
    Invalid = 0x04000
}

public enum NSellingState : int
{
    None,
    Selling,
    ApproachingSoldOut,
    SoldOut,
    Ready,
    Max,
    SellingState_None = None,
}

public enum UniWebViewTransitionEdge
{
    None,
    Top,
    Left,
    Bottom,
    Right
}

public enum UniWebViewOrientation
{
    Portrait,
    LandScape
}

[DefaultValue( PushRecvCode.Allow )]
public enum PushRecvCode : int
{
    /// <summary>
    /// Not marked [Flags], yet Allow (3) equals OnlyNight (1) | OnlyDay (2), so masking with 1 or 2
    /// tells whether each period is allowed; Refuse is 0 and so also default(T).
    /// </summary>
    Refuse = 0,
    OnlyNight = 1,
    OnlyDay = 2,
    Allow = 3,
}
