/*
 * Gives names to the integer result codes that report how an operation ended, as one int-backed
 * enum with an explicit value on every member. Zero means success and has three names. 1 to 4 and
 * 521 to 522 are small codes. Every other member is a six-digit number: its leading digits pick an
 * area, and its last two or three digits count the individual codes inside it. Values rise in
 * declaration order, so reading top to bottom also walks the numeric ranges.
 */
#region using


#endregion


/// <summary>
/// No base type is given, so the underlying type is int, and the largest value, 470214, fits
/// easily. Members are plain constants, so any int can be cast to this type, including numbers with
/// no member such as (WebResultCode)999; that cast neither fails nor finds a name. Enum.IsDefined
/// tells whether a received number is one of these. A member added without an explicit value gets
/// the previous value plus one, so write the number out.
/// </summary>
public enum WebResultCode
{
    /// <summary>
    /// Zero is the default value of the enum, so a newly declared field or array element of this
    /// type reads as OK until something assigns it. A success test that compares against OK,
    /// SUCCESS or NONE accepts exactly this one value; every other member is nonzero.
    /// </summary>
    OK = 0,  // 성공
    /// <summary>
    /// SUCCESS and NONE are aliases, not separate values. All three compare equal, and a switch
    /// cannot list two of them as separate case labels because they are the same constant. Turning
    /// 0 back into a name may give any of the three, so logs and string comparisons should not
    /// depend on which name appears.
    /// </summary>
    SUCCESS = OK,
    NONE = OK,
    /// <summary>
    /// Codes 1 through 4 are the only single-digit failures, so a test such as value &gt; 0
    /// &amp;&amp; value &lt; 10 picks out just these four. All four slots are taken, so the next
    /// free small value is 5.
    /// </summary>
    PacketError = 1,
    PacketBuildException = 2,
    TEMP = 3,
    NO_DATA = 4,
     
    /// <summary>
    /// 521 and 522 are the only three-digit members. They sit between the small codes and the
    /// 100001 block, so a test such as code &gt;= 100000 passes them over, while code != OK catches
    /// them.
    /// </summary>
    PREV_REQUEST_NOT_COMPLETE = 521, // 이전 요청이 아직 진행중입니다.
    PREV_REQUEST_FAIL_REDIS = 522,              // Redis 에서 처리중입니다. 

    /// <summary>
    /// The 1000xx block runs from 100001 to 100011 without gaps, and its next free value is 100012.
    /// Its first member uses a RET_ prefix rather than ERROR_. The enum treats it like any other
    /// nonzero member, so nothing here sets it apart from the codes around it.
    /// </summary>
    RET_COMMAND_RELOGIN                             = 100001,
    ERROR_DB_PO                                     = 100002,
    ERROR_DB_RS_NULL                                = 100003,
    ERROR_DB_SETTING                                = 100004,
    ERROR_REDIS_REMOVE                              = 100005,
    ERROR_REDIS_UPDATE                              = 100006,
    ERROR_REDIS_UPDATE_USER_INFO                    = 100007,
    ERROR_REDIS_UPDATE_SESSION_INFO                 = 100008,
    ERROR_WRONG_COMMAND                             = 100009,
    ERROR_DB_ZERO_ROW                               = 100010,
    ERROR_REDIS_NOT_FOUND                           = 100011,
    
    /// <summary>
    /// From here on, the first digit groups broad areas: 2xxxxx, 3xxxxx and 4xxxxx. Within 200xxx
    /// the hundreds digit separates sub-groups, so 200001 and 200002 stand alone in 2000xx, and the
    /// next run starts at 200101.
    /// </summary>
    ERROR_CLIENT_VERSION                            = 200001,
    ERROR_SHARDING_ERROR                            = 200002,
    
    // 유저관련 에러리턴코드
    ERROR_GLOBAL_REGIST_FAIL                        = 200101,
    /// <summary>
    /// The 2001xx sub-group is one sequence from 200101 to 200107, even across the blank line
    /// before the two select codes and the token code, so the next free value is 200108.
    /// </summary>
    ERROR_GAME_REGIST_FAIL                          = 200102,
    ERROR_NEW_USER_PROVIDE_DATA_NULL                = 200103,
    ERROR_USER_REGIST_FAIL                          = 200104,
    
    ERROR_GAMEDB_SEL_USER_FAIL                      = 200105,
    ERROR_ACCOUNTDB_SEL_USER_FAIL                   = 200106,
    ERROR_PLATFORM_ACCESS_TOKEN                     = 200107,
    
    /// <summary>
    /// Nickname codes take 2002xx, from 200201 to 200211. The hundreds digit marks the sub-group:
    /// for ERROR_NICK_DUPLICATE, 200204 / 100 = 2002, the same quotient as every other member
    /// through ERROR_NICK_UPDATE_FRIEND.
    /// </summary>
    ERROR_NICKLOGIN_FAIL_1                          = 200201,
    ERROR_NICK_SP                                   = 200202,
    ERROR_NICK_REDIS_REGIST                         = 200203,
    ERROR_NICK_DUPLICATE                            = 200204,
    ERROR_NICK_IS_SLANG                             = 200205,
    ERROR_NICK_LENGTH                               = 200206,
    ERROR_NICK_UPDATE_ACCOUNT                       = 200207,
    ERROR_NICK_UPDATE_GAME                          = 200208,
    ERROR_NICK_UPDATE_PVP                           = 200209,
    ERROR_NICK_UPDATE_DEATH_TEMPLE                  = 200210,
    ERROR_NICK_UPDATE_FRIEND                        = 200211,

    /// <summary>
    /// The 2003xx, 2004xx and 2005xx sub-groups follow the same pattern and end at 200305, 200405
    /// and 200501. Each has room for more entries before the next hundred.
    /// </summary>
    ERROR_SESSION_KEY_FAIL                          = 200301,
    ERROR_SESSION_KEY_FAIL2                         = 200302,
    ERROR_SESSION_KEY_EXPIRE                        = 200303,
    ERROR_SESSION_LOCK                              = 200304,
    ERROR_INVAILD_COOKIE                            = 200305,
    
    ERROR_BLOCK_ACCOUNT                             = 200401,
    ERROR_LEAVE_ACCOUNT                             = 200402,
    ERROR_ACCOUNT_RESTORE                           = 200403,
    ERROR_ACCOUNT_LINK_ALREADY_OTHER                = 200404,
    ERROR_ACCOUNT_LINK_ALREADY_PLATFORM             = 200405,
    
    ERROR_PIM_ENCRYPT                               = 200501,

    
    // 재화 - 부족할때
    ERROR_NOT_ENOUGH_GOLD                           = 210001,
    ERROR_NOT_ENOUGH_RUBY                           = 210002,
    ERROR_NOT_ENOUGH_CRYSTAL                        = 210003,
    ERROR_NOT_ENOUGH_DAGGER                         = 210004,
    ERROR_NOT_ENOUGH_FLAG                           = 210005,
    ERROR_NOT_ENOUGH_DIAMOND                        = 210006,
    ERROR_NOT_ENOUGH_MEDAL                          = 210007,
    ERROR_NOT_ENOUGH_LIGHTKEY                       = 210008,
    ERROR_NOT_ENOUGH_PORTAL                         = 210009,
    ERROR_NOT_ENOUGH_SKULL                          = 210010,
    ERROR_NOT_ENOUGH_DAILYDUNGEON                   = 210011,
    ERROR_NOT_ENOUGH_HONOR                          = 210012,
    ERROR_NOT_ENOUGH_MATERIAL                       = 210013,
    ERROR_NOT_ENOUGH_USER_LEVEL                     = 210014,
    ERROR_NOT_ENOUGH_MILEAGE                        = 210015,
    ERROR_NOT_ENOUGH_GOLD_ORE                       = 210016,

    // 보관 개수 - 부족할때
    ERROR_NOT_ENOUGH_WEALTH_INVENTORY               = 210017,
    ERROR_NOT_ENOUGH_ITEM_INVENTORY                 = 210018,
    ERROR_NOT_ENOUGH_CARD_INVENTORY                 = 210019,
    
    /// <summary>
    /// The 2100xx run counts up from 210001 to 210031 without restarting at a new hundred, even
    /// where a new heading begins, as with the inventory limits at 210017. Members here differ only
    /// in their last two digits, so a new code would take 210032.
    /// </summary>
    ERROR_WRONG_REPOSIT                             = 210020,
    ERROR_WRONG_MATERIAL_INFO                       = 210021,
    
    ERROR_CARD_IS_LOCK                              = 210022,
    ERROR_ITEM_IS_LOCK                              = 210023,
    
    ERROR_CARD_IS_PERIOD                            = 210024,
    ERROR_ITEM_IS_PERIOD                            = 210025,
    
    ERROR_WRONG_REWARD_XML_DATA                     = 210026,
    
    ERROR_WRONG_XML_DATA                            = 210027,

    ERROR_ITEM_IS_EQUIPPED                          = 210028,

    ERROR_CARD_IS_TROOP                             = 210029,
    ERROR_CARD_IS_TRAINING                          = 210030,

    /// <summary>
    /// 210031 closes the 2100xx run. The next member jumps to 300001, which leaves 210032 to 299999
    /// without members.
    /// </summary>
    ERROR_TUTORIAL_CLEAR_ZERO                       = 210031,

    // 카드조합 - 300000
    ERROR_CARD_COMPOSE_PACKET                       = 300001,
    /// <summary>
    /// Card codes run from 300001 to 300011, and the next group starts at 300021. Here the tens
    /// digit, not the hundreds digit, divides the two groups. That leaves only 300012 to 300020
    /// free, so card codes needing more than nine extra slots would run into the next group.
    /// </summary>
    ERROR_COMPOSE_INVALID_MASTER_CARD               = 300002,
    ERROR_CARD_COMPOSE_NOT_EXSITS_BASE_CARD         = 300003,
    ERROR_CARD_COMPOSE_NOT_EXSITS_MATERIAL_CARD     = 300004, 
    ERROR_CARD_COMPOSE_SELECT_CARD                  = 300005,
    ERROR_COMPOSE_INVALID_CARD                      = 300006,
    ERROR_COMPOSE_SELECT_FAIL                       = 300007,
    ERROR_COMPOSE_RETRY_WRONG_COMMAND               = 300008,
    ERROR_COMPOSE_RETRY_WRONG_PATH                  = 300009,
    ERROR_CARD_COMPOSE_NOT_FREE_ITEM                = 300010,
    ERROR_CARD_COMPOSE_FREE_ITEM_TYPE               = 300011,

    // 특수 조합 - 300020
    ERROR_SPECIAL_REBIRTH_PACKET                    = 300021,
    /// <summary>
    /// The 30002x group takes seven values, 300021 to 300027. Like the group before it, it shares
    /// value / 100 = 3000, so the hundreds quotient alone cannot tell these two groups apart.
    /// </summary>
    ERROR_SPECIAL_REBIRTH_INVALID_MASTER_CARD       = 300022,
    ERROR_SPECIAL_REBIRTH_SELECT_CARD               = 300023,
    ERROR_SPECIAL_REBIRTH_SELECT_ITEM               = 300024,
    ERROR_SPECIAL_REBIRTH_WRONG_TARGET              = 300025,
    ERROR_SPECIAL_REBIRTH_WRONG_MATERIAL            = 300026,
    ERROR_SPECIAL_REBIRTH_NOT_ENOUGH_REBIRTH_ITEM   = 300027,

    // 카드강화 - 300100
    ERROR_ENHANCE_NONE_DATA                         = 300101,
    /// <summary>
    /// From 3001xx onward each feature mostly takes its own hundred: 300101–300106, 300201–300203,
    /// 300301–300302 and so on. The feature can be read by dividing by 100: 300405 / 100 = 3004,
    /// the same as every other member from 300401 to 300411.
    /// </summary>
    ERROR_ENHANCE_INVALID_CARD                      = 300102,
    ERROR_ENHANCE_INVALID_MASTER_CARD               = 300103,
    ERROR_ENHANCE_INVALID_ENHANCE                   = 300104,
    ERROR_ENHANCE_INVALID_POINT                     = 300105,
    ERROR_ENHANCE_MATERIAL_CARD_SEQ_NONE            = 300106,

    // 카드판매 - 300200
    ERROR_SELL_INVALID_CARD                         = 300201,
    ERROR_SELL_INVALID_MASTER_CARD                  = 300202,
    ERROR_SELL_INVALID_GOLD                         = 300203,

    // 대장카드
    ERROR_MASTER_CHECK                              = 300301,
    ERROR_MASTER_CHANGE_FAIL                        = 300302,

    // 카드승급 - 300400
    ERROR_PROMOTE_NONE_DATA                         = 300401,
    ERROR_PROMOTE_INVALID_CARD                      = 300402,
    ERROR_PROMOTE_INVALID_GOLD                      = 300403,
    ERROR_PROMOTE_NOT_CORE_CARD                     = 300404,
    ERROR_PROMOTE_CARD_LOCK                         = 300405,
    ERROR_PROMOTE_INVALID_CARD_NOT_EXIST            = 300406,
    ERROR_PROMOTE_INVALID_CARD_MAX_GRADE            = 300407,
    ERROR_PROMOTE_INVALID_CARD_NOT_ENOUGH_LEVEL     = 300408,
    ERROR_PROMOTE_INVALID_CARD_NOT_ENOUGH_ENHANCE   = 300409,
    ERROR_PROMOTE_INVALID_CARD_NOT_SAME_GRADE       = 300410,
    ERROR_PROMOTE_INVALID_CARD_NOT_SAME_ATTRIBUTE   = 300411,

    // 임시
    ERROR_RANDOM_LEVEL_MAX                          = 300501,

    // 카드초월 300600
    ERROR_CARD_TRANSCENDENCE_PACKET                 = 300601,
    ERROR_CARD_TRANSCENDENCE_SELECT_CARD            = 300602,
    ERROR_CARD_TRANSCENDENCE_NOT_EXSITS_BASE_CARD   = 300603,
    ERROR_CARD_TRANSCENDENCE_NOT_EXSITS_MATERIAL_CARD = 300604,
    ERROR_CARD_TRANSCENDENCE_CONDITION              = 300605,
    ERROR_CARD_TRANSCENDENCE_MAX_TRANSCENDENCE      = 300606,
    ERROR_CARD_TRANSCENDENCE_XML_CARD_DATA          = 300607,
    ERROR_CARD_TRANSCENDENCE_DB_1                   = 300608,
    ERROR_CARD_TRANSCENDENCE_DB_2                   = 300609,

    // 부대 카드 교체
    ERROR_TROOP_FORMATION_CHANGE_FAIL               = 300701,
    /// <summary>
    /// Troop codes take 300701 to 300707. The formation member at 300701 has a different name
    /// pattern from the six card-change members, but all seven share the quotient 3007.
    /// </summary>
    ERROR_TROOP_CARD_CHANGE_SEL_DB                  = 300702,
    ERROR_TROOP_CARD_CHANGE_SEL_PORESULT            = 300703,
    ERROR_TROOP_CARD_CHANGE_CARD_SEQ                = 300704,
    ERROR_TROOP_CARD_CHANGE_CARD_INDEX              = 300705,
    ERROR_TROOP_CARD_CHANGE_UPD_DB                  = 300706,
    ERROR_TROOP_CARD_CHANGE_UPD_PORESULT            = 300707,

    // 무한의 탑
    ERROR_INFINITY_TOWER_DATA_ERROR                 = 300801,
    ERROR_INFINITY_TOWER_LAST_STAGE                 = 300802,
    ERROR_INFINITY_TOWER_NEXT_RESET_TIME            = 300803,

    // 조각 조합
    ERROR_ITEM_COMBINE_NOT_EXISTS_XML_DATA          = 300901,
    ERROR_ITEM_COMBINE_ITEM_EQUIP                   = 300902,
    ERROR_ITEM_COMBINE_ITEM_TRADE                   = 300903,
    ERROR_ITEM_COMBINE_CHECK_MATERIAL_ITEM          = 300904,
    ERROR_ITEM_COMBINE_DB                           = 300905,
    ERROR_ITEM_COMBINE_MATERIAL_SEQ                 = 300906,
    ERROR_ITEM_COMBINE_LOTTERY                      = 300907,

    // 마검 장착/해제
    ERROR_ITEM_DEVIL_EQUIP                          = 301001,
    ERROR_ITEM_DEVIL_TRADE                          = 301002,
    ERROR_ITEM_DEVIL_IS_LOCK                        = 301003,
    ERROR_ITEM_DEVIL_ALREADY_EQUIP                  = 301004,
    ERROR_ITEM_DEVIL_ITEM_XML_DATA                  = 301005,
    ERROR_ITEM_DEVIL_DB                             = 301006,
    ERROR_ITEM_DEVIL_EMPTY                          = 301007,
    ERROR_ITEM_DEVIL_SKILL_DB                       = 301008,

    // 조각 강화 경험치
    ERROR_ITEM_ENHANCE_POINT_MATERIAL_CNT           = 301101,
    ERROR_ITEM_ENHANCE_POINT_BASE_ITEM_MATERIAL     = 301102,
    ERROR_ITEM_ENHANCE_POINT_ITEM_XML_DATA          = 301103,
    ERROR_ITEM_ENHANCE_POINT_DB                     = 301104,
    ERROR_ITEM_ENHANCE_POINT_ITEM_LOCK              = 301105,
    ERROR_ITEM_ENHANCE_POINT_DB_BASE_ITEM           = 301106,


    // 장비 착용 해제
    ERROR_ITEM_EQUIP_SEL_DB                         = 301201,
    ERROR_ITEM_EQUIP_DB                             = 301202,
    ERROR_ITEM_EQUIP_TRADE                          = 301203,
    ERROR_ITEM_UNEQUIP_DB                           = 301204,
    ERROR_ITEM_EQUIPED_ITEM                         = 301205,

    // 아이템 판매
    ERROR_ITEM_LIST_SELL_MATERIAL_CNT               = 301301,
    /// <summary>
    /// Sell and decompose codes share the 3013xx hundred. Sell uses 301301 to 301304, and decompose
    /// continues at 301305 to 301308. So value / 100 cannot separate the two, and a new sell code
    /// cannot take 301305.
    /// </summary>
    ERROR_ITEM_LIST_SELL_MATERIAL_DB_CNT            = 301302,
    ERROR_ITEM_LIST_SELL_ITEM_XML_DATA              = 301303,
    ERROR_ITEM_LIST_SELL_DB                         = 301304,

    // 아이템 분해
    ERROR_ITEM_DECOMPOSE_MATERIAL_CNT               = 301305,
    ERROR_ITEM_DECOMPOSE_MATERIAL_DB_CNT            = 301306,
    ERROR_ITEM_DECOMPOSE_ITEM_RES_DATA              = 301307,
    ERROR_ITEM_DECOMPOSE_ITEM_DECOMPOSE_RES_DATA    = 301308,

    // 상점
    ERROR_SHOP_SHOP_XML_DATA                        = 301401,
    /// <summary>
    /// The 3014xx range is the longest sub-group in the 3xxxxx area, running from 301401 to 301423.
    /// The discount members continue the same count at 301419 instead of starting a new hundred, so
    /// the next free value here is 301424.
    /// </summary>
    ERROR_SHOP_NOT_ENOUGH_WEALTH                    = 301402,
    ERROR_SHOP_MAX_BUY_COUNT                        = 301403,
    ERROR_SHOP_WRONG_BUY_CONDITION                  = 301404,
    ERROR_SHOP_NOT_SELLING                          = 301405,
    ERROR_SHOP_CHECK_PAYLOAD_STEP1                  = 301406,
    ERROR_SHOP_CHECK_PAYLOAD_STEP2                  = 301407,
    ERROR_SHOP_CONSUME_PRODUCT                      = 301408,
    ERROR_SHOP_TOKEN                                = 301409,
    ERROR_SHOP_RESTRICT_USER_LEVEL                  = 301410,
    ERROR_SHOP_BUY_CNT                              = 301411,
    ERROR_SHOP_RECEIPT_KEY                          = 301412,
    ERROR_SHOP_NOT_PURCHASE                         = 301413,
    ERROR_SHOP_ATTENDENCE_XML_DATA                  = 301414,
    ERROR_SHOP_ATTENDENCE_START_WITH                = 301415,
    ERROR_SHOP_IOS_VERIFYRECEIPT_FAIL               = 301416,
    ERROR_SHOP_IOS_RECEIPT_KEY                      = 301417,
    ERROR_SHOP_IOS_PACKAGENAME                      = 301418,
    // 할인 상품.
    ERROR_SHOP_DISCOUNT                             = 301419,
    ERROR_SHOP_DISCOUNT_DATA                        = 301420,
    ERROR_SHOP_DISCOUNT_TIMEOVER                    = 301421,
    ERROR_SHOP_PURCHASE_TIME                        = 301422,
    ERROR_SHOP_OVERLAP_RECEIPT                      = 301423,
    
    // 스테이지/던전 
    ERROR_STAGE_DATA_ERROR                          = 301501,
    /// <summary>
    /// Stage codes occupy 301501 to 301507. A crystal shortage code sits at 301503 inside this
    /// sub-group, away from the 2100xx shortage codes, so a range search over 2100xx for shortages
    /// will not return it.
    /// </summary>
    ERROR_STAGE_CLEAR_INDEX_CHECK_ERROR             = 301502,
    ERROR_NOT_ENOUGH_CRYSTAL_CHARGE_POINT           = 301503,
    ERROR_DUNGEON_DB_ERROR                          = 301504,
    ERROR_GAME_MODE_NOT_MATCH                       = 301505,
    ERRPR_STAR_REWARD                               = 301506, 
    ERROR_ALREADY_STAR_REWARD                       = 301507,

    // 보급 장치
    ERROR_FREE_CHARGE_1                             = 301601,

    // 스테이지 완료
    ERROR_STAGE_CLEAR_GAME_KEY_NOT_MATCH            = 301701,
    /// <summary>
    /// Stage-completion codes use 301701 to 301704. They are separated from the stage range by
    /// 3016xx, which holds a single member at 301601.
    /// </summary>
    ERROR_STAGE_CLEAR_LIVE_CARD                     = 301702,
    ERROR_STAGE_CLEAR_DB                            = 301703,
    ERROR_STAGE_CLEAR_WAVE_NOT_MATCH                = 301704,

    // 스킬 레벨업
    ERROR_SKILL_ENHANCE_SKILL_XML_DATA              = 301801,
    ERROR_SKILL_ENHANCE_NOT_EXISTS_BASE_CARD        = 301802,
    ERROR_SKILL_ENHANCE_CHECK_SKILL                 = 301803,
    ERROR_SKILL_ENHANCE_SKILL_LEVEL                 = 301804,
    ERROR_SKILL_ENHANCE_GAME_DB                     = 301805,
    ERROR_SKILL_ENHANCE_CARD_LEVEL_IS_ZERO          = 301806,
    ERROR_SKILL_ENHANCE_CARD_LEVEL                  = 301807,

    // 진형 레벨업
    ERROR_FORMATION_ENHANCE_DB                      = 301901,
    ERROR_FORMATION_ENHANCE_MAX_LEVEL               = 301902,
    ERROR_FORMATION_ENHANCE_WRONG_TYPE              = 301903,

    // 튜토리얼
    ERROR_TUTORIAL_DATA                             = 302001,
    ERROR_TURORIAL_CLEAR_ALREADY                    = 302002,
    ERROR_TUTORIAL_CLEAR_NOT_START                  = 302003,

    // 우편함
    ERROR_POST_IS_NOT_LOTTERY                       = 302101,
    /// <summary>
    /// Post codes run from 302101 to 302110 in one sequence. With ten members the last two digits
    /// have reached 10, and the next free value is 302111.
    /// </summary>
    ERROR_POST_IS_NOT_EXIST                         = 302102,
    ERROR_POST_CAN_NOT_RECEIVE                      = 302103,
    ERROR_POST_NOT_FOUND_FRIEND                     = 302104,
    ERROR_POST_CAN_NOT_SEND_SELF                    = 302105,
    ERROR_POST_TEXT_TOO_LONG                        = 302106,
    ERROR_POST_TEXT_INCLUDE_SLANG                   = 302107,
    ERROR_POST_LETTER_MAX                           = 302108,
    ERROR_POST_MAX                                  = 302109,
    ERROR_POST_XML_DATA_ERROR                       = 302110,

    // 장비 증폭
    ERROR_ITEM_AMPLIFY_NOT_EXISTS_TARGET            = 302201,
    ERROR_ITEM_AMPLIFY_WRONG_XML_DATA               = 302202,
    ERROR_ITEM_AMPLIFY_NOT_ENOUGH_PROTECT           = 302203,
    ERROR_ITEM_AMPLIFY_WRONG_TARGET                 = 302204,

    // 일일 던전
    ERROR_DAILY_DUNGEON_NOT_DIFFICULTY_TYPE_1       = 302301,
    /// <summary>
    /// The daily dungeon codes take 302301 to 302306. The paired _1 and _2 members are distinct
    /// values one apart, so code that matches one will not match the other.
    /// </summary>
    ERROR_DAILY_DUNGEON_NOT_DIFFICULTY_TYPE_2       = 302302,
    ERROR_DAILY_DUNGEON_NOT_CLEAR                   = 302303,
    ERROR_DAILY_DUNGEON_DB_1                        = 302304,
    ERROR_DAILY_DUNGEON_DB_2                        = 302305,
    ERROR_DAILY_DUNGEON_MAX_START                   = 302306,

    // 출석 체크
    ERROR_ATTENDENCE_ALREADY_REWARDED               = 302401,
    ERROR_ATTENDENCE_SEND_POST                      = 302402,
    ERROR_ATTENDENCE_UPDATE                         = 302403,
    ERROR_ATTENDENCE_DB_UPDATE                      = 302404,
    ERROR_ATTENDENCE_HAVE_NOT_REWARD                = 302405,
    ERROR_ATTENDENCE_XML_DATA                       = 302406,
    ERROR_ATTENDENCE_INDEX                          = 302407,
    ERROR_ATTENDENCE_BONUS_CNT                      = 302408,

    // 영구 카드 해제
    ERROR_REMOVE_PERIOD_NOT_FOUND_TAGET             = 302501,
    ERROR_REMOVE_PERIOD_WRONG_TARGET                = 302502,
    ERROR_REMOVE_PERIOD_NOT_ENOUGH_TICKET           = 302503,
    ERROR_REMOVE_PERIOD_NOT_MATCH_TICKET            = 302504,

    // 업적
    ERROR_ACHIEVEMENT_NOT_COMPLETE                  = 302601,
    ERROR_ACHIEVEMENT_WRONG_INDEX                   = 302602,
    ERROR_ACHIEVEMENT_FORCE_COMPLETE                = 302603,
    ERROR_ACHIEVEMENT_CAN_NOT_REWARD                = 302604,
    ERROR_ACHIEVEMENT_NOT_FOUND                     = 302605,
    ERROR_ACHIEVEMENT_NOT_EXIST_REWARD              = 302606,

    // 도감
    ERROR_COLLECTION_NO_TYPE                        = 302701,
    ERROR_COLLECTION_CHECK_FAIL                     = 302702,
    ERROR_COLLECTION_REWARD_ZERO                    = 302703,
    ERROR_COLLECTION_REWARD_DB_ERROR                = 302704,
    ERROR_COLLECTION_REWARD_DUPLICATE               = 302705,

    // 치트키
    ERROR_CHEAT_NO_PERMISSION                       = 302801,
    ERROR_CHEAT_DB                                  = 302802,

    // 친구방문
    ERROR_VISIT_NOT_FIND_USER                       = 302901,

    // 카드 비정규직 해제
    ERROR_UNLOCK_IS_MASTER_CARD                     = 302902,
    /// <summary>
    /// Three headings share the 3029xx hundred: the visit code at 302901, the codes from 302902 to
    /// 302906, and two more at 302907 and 302908. A new code in any of these groups has to take
    /// 302909 or higher, and value / 100 = 3029 cannot tell the groups apart.
    /// </summary>
    ERROR_UNLOCK_IS_SEND_TROOPS                     = 302903,
    ERROR_UNLOCK_IS_SEND_TRAINING                   = 302904,
    ERROR_UNLOCK_UNEMPLOYED_CARD                    = 302905,
    ERROR_UNLOCK_UPDATE_FAIL                        = 302906,
    
    // 보물함 
    ERROR_FTTDB_GETLIST                             = 302907,
    ERROR_FTTDB_UPDATE                              = 302908,

    /// <summary>
    /// After 302908 the numbering skips 3030xx entirely. 303101–303102 and 303201–303202 are the
    /// last two sub-groups of the 3xxxxx area, so 303203 onward is free.
    /// </summary>
    ERROR_BOXEXTEND_MAX_ITEM                        = 303101,
    ERROR_BOXEXTEND_MAX_CARD                        = 303102,

    ERROR_COUPON_LENGTH                             = 303201,
    ERROR_COUPON_TIMEOUT                            = 303202,
    
    // 마켓
    ERROR_MARKET_REGISTER_ERROR_DB_1                = 400101,
    /// <summary>
    /// The 4xxxxx area starts here. Within 4001xx to 4007xx the hundreds digit follows the name:
    /// 4001 register, 4002 cancel, 4003 and 4004 the two list codes, 4005 buy, 4006 profit and 4007
    /// expire. Numbered DB suffixes line up with the last digit, for example
    /// ERROR_MARKET_REGISTER_ERROR_DB_1 = 400101 through _DB_6 = 400106.
    /// </summary>
    ERROR_MARKET_REGISTER_ERROR_DB_2                = 400102,
    ERROR_MARKET_REGISTER_ERROR_DB_3                = 400103,
    ERROR_MARKET_REGISTER_ERROR_DB_4                = 400104,
    ERROR_MARKET_REGISTER_ERROR_DB_5                = 400105,
    ERROR_MARKET_REGISTER_ERROR_DB_6                = 400106,
    ERROR_MARKET_REGISTER_TRADE_DISABLE             = 400107,
    ERROR_MARKET_REGISTER_TRADE_COUNT               = 400108,
    ERROR_MARKET_REGISTER_ITEM_MAX_COUNT            = 400109,
    ERROR_MARKET_REGISTER_RES_ITEM_INFO             = 400110,
    ERROR_MARKET_REGISTER_MAX_PRODUCT_CNT           = 400111,
    ERROR_MARKET_REGISTER_NOT_ENOUGH_GOLD           = 400112,
    ERROR_MARKET_REGISTER_PRODUCT_PRICE_MAX_GOLD    = 400113,
    ERROR_MARKET_REGISTER_REDIS                     = 400114,
    ERROR_MARKET_REGISTER_ITEM_TRADE_CATEGORY       = 400115,
    ERROR_MARKET_CANCLE_REDIS_GET_DATA              = 400201,
    ERROR_MARKET_CANCLE_REDIS_DATA_USER_SEQ         = 400202,
    ERROR_MARKET_CANCLE_RES_ITEM_DATA               = 400203,
    ERROR_MARKET_CANCLE_REDIS_REMOVE_DATA           = 400204,
    ERROR_MARKET_CANCLE_DB_1                        = 400205,
    ERROR_MARKET_CANCLE_DB_2                        = 400206,
    ERROR_MARKET_CANCLE_DB_3                        = 400207,
    ERROR_MARKET_CANCLE_DB_4                        = 400208,
    ERROR_MARKET_PRODUCT_LIST_GET                   = 400301,
    ERROR_MARKET_MY_PRODUCT_LIST_GET                = 400401,
    ERROR_MARKET_BUY_NOT_EXISTS_REDIS_DATA          = 400501,
    ERROR_MARKET_BUY_RES_ITEM_INFO                  = 400502,
    ERROR_MARKET_BUY_REDIS_REMOVE_DATA              = 400503,
    ERROR_MARKET_BUY_DB_1                           = 400504,
    ERROR_MARKET_BUY_DB_2                           = 400505,
    ERROR_MARKET_BUY_DB_3                           = 400506,
    ERROR_MARKET_BUY_DB_4                           = 400507,
    ERROR_MARKET_BUY_DB_NOT_ENOUGH_GOLD             = 400508,
    ERROR_MARKET_BUY_DB_POST                        = 400509,
    ERROR_MARKET_PROFIT_DB_1                        = 400601,
    ERROR_MARKET_PROFIT_DB_2                        = 400602,
    ERROR_MARKET_PROFIT_DB_3                        = 400603,
    ERROR_MARKET_PROFIT_DB_4                        = 400604,
    ERROR_MARKET_PROFIT_NOT_SALES                   = 400605,
    ERROR_MARKET_EXPIRE_PRODUCT_DB_1                = 400701,
    ERROR_MARKET_EXPIRE_PRODUCT_DB_2                = 400702,
    ERROR_MARKET_EXPIRE_PRODUCT_DB_3                = 400703,
    ERROR_MARKET_EXPIRE_PRODUCT_DB_4                = 400704,
    ERROR_MARKET_EXPIRE_PRODUCT_DB_5                = 400705,
    ERROR_MARKET_EXPIRE_NOT_EXPIRE                  = 400706,

    // pvp 
    ERROR_PVP_INFO_NONE_DATA                        = 410101,
    /// <summary>
    /// The pvp codes use 410101 to 410701, with the hundreds digit as the sub-group. The same
    /// thousand continues at 4108xx under the next heading, so 410xxx holds two features.
    /// </summary>
    ERROR_PVP_INFO_SEASON_ID                        = 410102,
    ERROR_PVP_START_NOT_MACHING                     = 410201,
    ERROR_PVP_START_NO_SEASON_DATA                  = 410202,
    ERROR_PVP_START_NONE_DATA                       = 410203,
    ERROR_PVP_START_SEASON_JOIN                     = 410204,
    ERROR_PVP_START_DB_1                            = 410205,
    ERROR_PVP_START_DB_2                            = 410206,
    ERROR_PVP_START_TROOP_CARD                      = 410207,
    ERROR_PVP_CLEAR_UPDATE_FAIL                     = 410301,
    ERROR_PVP_CLEAR_SEASON_ID                       = 410302,
    ERROR_PVP_SEASON_REWARD_NOT_EXISTS              = 410401,
    ERROR_PVP_SEASON_REWARD_ZERO                    = 410402,
    ERROR_PVP_SEASON_REWARD_DB                      = 410403,
    ERROR_PVP_SEASON_CALCULATE                      = 410404,
    ERROR_PVP_SEASON_REGISTER                       = 410501,
    ERROR_PVP_SEASON_NOT_PERIOD                     = 410502,
    ERROR_PVP_SEASON_UNREGISTER                     = 410601,
    ERROR_PVP_TIER_RANK                             = 410701,
    
    // 죽음의 신전 
    ERROR_DEATH_TEMPLE_REWARD_SEASON                = 410801,
    /// <summary>
    /// Death temple codes continue inside the 410xxx thousand at 410801 to 410809, right after the
    /// pvp sub-groups. A new pvp sub-group therefore cannot take 4108xx.
    /// </summary>
    ERROR_DEATH_TEMPLE_REWARD_ZERO                  = 410802,
    ERROR_DEATH_TEMPLE_REWARD_POST                  = 410803,
    ERROR_DEATH_TEMPLE_START_NO_SEASON              = 410804,
    ERROR_DEATH_TEMPLE_START_STAGE_DATA             = 410805,
    ERROR_DEATH_TEMPLE_START_GAME_MODE              = 410806,
    ERROR_DEATH_TEMPLE_CLEAR_NO_SEASON              = 410807,
    ERROR_DEATH_TEMPLE_CLEAR_GAME_KEY               = 410808,
    ERROR_DEATH_TEMPLE_CLEAR_WAVE                   = 410809,

    // 레이드 
    ERROR_RAID_GAME_START_RAID_INFO                 = 420101,
    /// <summary>
    /// Raid codes move to the 420 thousand and split by hundreds into 4201xx, 4202xx and 4203xx.
    /// 420306 is the highest of them.
    /// </summary>
    ERROR_RAID_GAME_START_RAID_END                  = 420102,
    ERROR_RAID_GAME_START_RAID_READEY               = 420103,
    ERROR_RAID_GAME_START_DB                        = 420104,
    ERROR_RAID_GAME_START_ATTACK_CNT                = 420105,
    ERROR_RAID_GAME_CLEAR_PROGRESS_RAID_INFO        = 420201,
    ERROR_RAID_GAME_CLEAR_GAME_KEY                  = 420202,
    ERROR_RAID_REWARD_RAID_INFO                     = 420301,
    ERROR_RAID_REWARD_NOT_END_RAID_1                = 420302,
    ERROR_RAID_REWARD_NO_ATTACK                     = 420303,
    ERROR_RAID_REWARD_ALREADY_RECV_REWARD           = 420304,
    ERROR_RAID_REWARD_POST                          = 420305,
    ERROR_RAID_REWARD_ID_ZERO                       = 420306,

    // 침략전
    ERROR_INVADE_MATCHING_FAIL                      = 430101,
    /// <summary>
    /// The 430xxx thousand is split by hundreds from 4301xx to 4309xx. 4309xx is split again by the
    /// tens digit: 430901 alone, 430911 to 430917, and 430921 to 430922. New codes in the last two
    /// runs continue at 430918 or 430923.
    /// </summary>
    ERROR_INVADE_SEASON_INFO                        = 430102,
    ERROR_INVADE_SEASON_NOT_PERIOD                  = 430103,
    ERROR_INVADE_START_MYRANK_NONE                  = 430104,
    ERROR_INVADE_MATCHING_FAIL2                     = 430105,
    /// <summary>
    /// Two members of this thousand, 430106 and 430801, use the RET_ prefix. In number they are
    /// ordinary nonzero members, and a comparison against OK treats them like the ERROR_ members
    /// around them.
    /// </summary>
    RET_INVADE_MATCHING_NOT_FOUND                   = 430106,
    ERROR_INVADE_NOT_FOUND_PROGRESS                 = 430107,
    ERROR_INVADE_INFO_ERROR                         = 430201,
    ERROR_INVADE_INFO_NONE_DATA                     = 430202,
    ERROR_INVADE_INFO_CANT_UPDATE                   = 430203,
    ERROR_INVADE_INFO_FLAG_CHARGE                   = 430204,
    ERROR_INVADE_FIND_MATCH_ENOUGH_GOLD             = 430301,
    ERROR_INVADE_START_ERROR                        = 430401,
    ERROR_INVADE_FIND_USER                          = 430402,
    ERROR_INVADE_START_REDIS                        = 430403,
    ERROR_INVADE_SHEILD_DT                          = 430404,
    ERROR_INVADE_CLEAR_ERROR                        = 430501,
    ERROR_INVADE_CLEAR_NONE_DATA                    = 430502,
    ERROR_INVADE_CLEAR_GAME_KEY                     = 430503,
    ERROR_INVADE_RANKING_INFO                       = 430601,
    ERROR_INVADE_BATTLE_LOG                         = 430701,
    RET_INVADE_REVENGE_SHIELD_TIME                  = 430801,
    ERROR_INVADE_REVENGE_UPDATE                     = 430802,
    ERROR_INVADE_MINE_MAX                           = 430901,
    ERROR_INVADE_WEAPON_INDEX                       = 430911,
    ERROR_INVADE_WEAPON_ENHANCE                     = 430912,
    ERROR_INVADE_WEAPON_ENHANCE_TYPE                = 430913,
    ERROR_INVADE_WEAPON_MAX_LEVEL                   = 430914,
    ERROR_INVADE_WEAPON_MAX_ENHANCE                 = 430915,
    ERROR_INVADE_WEAPON_MAX_EVOLVE                  = 430916,
    ERROR_INVADE_WEAPON_NOT_ENOUTH_MITHRIL          = 430917,
    ERROR_INVADE_RESOURCE_EXTRACTION_GOLD_ORE       = 430921,
    ERROR_INVADE_RESOURCE_EXTRACTION_MINING_CNT     = 430922,

    // 길드
    ERROR_GUILD_SEQ                                 = 440101,
    /// <summary>
    /// Guild codes start at 440101. The 4401xx hundred holds two runs split at the fifties, 440101
    /// to 440105 and 440151 to 440152, so a test of value / 100 == 4401 matches both.
    /// </summary>
    ERROR_GUILD_PERMISSION                          = 440102,
    ERROR_GUILD_LEAVE                               = 440103,
    ERROR_GUILD_SUB_MASTER_MAX                      = 440104,
    ERROR_GUILD_GRADE_CHANGE_DATE_OVER              = 440105,

    ERROR_GUILD_WAR_GAME_STATE                      = 440151,
    ERROR_GUILD_WAR_GAME_GATE_HP                    = 440152,

    ERROR_GUILD_CREATE_GUILD_SEQ                    = 440801,
    ERROR_GUILD_CREATE_DUPLICATE_GUILD_NAME         = 440802,
    ERROR_GUILD_CREATE_ALREADY_GUILD                = 440803,
    ERROR_GUILD_CREATE_GUILD_NAME_LENGTH            = 440804,
    ERROR_GUILD_CREATE_GUILD_NAME_IS_SLANG          = 440805,
    ERROR_GUILD_CREATE_GUILD_INTRO_IS_SLANG         = 440806,
    ERROR_GUILD_NOTICE_IS_SLANG                     = 440807,
    ERROR_GUILD_INTRO_LENGTH                        = 440808,
    ERROR_GUILD_NOTICE_LENGTH                       = 440809,



    /// <summary>
    /// The hundreds 4409xx and 4410xx hold no members, and neither do 4415xx or 4417xx through
    /// 4420xx. The gaps between guild sub-groups are therefore uneven.
    /// </summary>
    ERROR_GUILD_CLOSURE_GUILD_WAR_STATE             = 441101,
    ERROR_GUILD_CLOSURE_GUILD_MEMBER_NOT_ONE        = 441102,

    ERROR_GUILD_INFO_EDIT_GUILD_SEQ                 = 441201,

    ERROR_GUILD_JOIN_PUBLIC_GUILD_SEQ_NOT_ZERO      = 441301,
    ERROR_GUILD_JOIN_PUBLIC_NOT_PUBLIC              = 441302,
    ERROR_GUILD_JOIN_PUBLIC_CONDITION_LEVEL         = 441303,
    ERROR_GUILD_JOIN_PUBLIC_CONDITION_BATTLEPOINT   = 441304,
    ERROR_GUILD_JOIN_PUBLIC_MEMBER_CNT              = 441305,

    ERROR_GUILD_JOIN_REQ_ACCEPT_EXISTS              = 441401,
    ERROR_GUILD_JOIN_REQ_ACCEPT_MAX_COUNT           = 441402,
    ERROR_GUILD_JOIN_REQ_ACCEPT_USER_CANCEL         = 441403,

    ERROR_GUILD_JOIN_REQ_ALREADY_GUILD_SEQ          = 441601,
    ERROR_GUILD_JOIN_REQ_GUILD_REQ_MAX              = 441602,
    ERROR_GUILD_JOIN_REQ_USER_REQ_MAX               = 441603,
    ERROR_GUILD_JOIN_REQ_ALREADY_REQ                = 441604,
    ERROR_GUILD_JOIN_REQ_PUBLIC                     = 441605,
    ERROR_GUILD_JOIN_REQ_CONDITION_LEVEL            = 441606,
    ERROR_GUILD_JOIN_REQ_CONDITION_BATTLEPOINT      = 441607, 
    ERROR_GUILD_JOIN_REQ_DEPORTATION                = 441608,

    ERROR_GUILD_SECEDE_GUILD_SEQ                    = 442101,
    ERROR_GUILD_SECEDE_GUILD_GRADE                  = 442102,
    /// <summary>
    /// 442103 sits in the 4421xx hundred right after the two secede codes, even though its name
    /// lacks their GUILD_SECEDE prefix. A new secede code would have to take 442104.
    /// </summary>
    ERROR_CASTLE_TROOP_IN_CARD_INFO                 = 442103,

    ERROR_GUILD_SUPPORT_GOLD_SUPPORT_TIME           = 443201,

    ERROR_GUILD_TAX_CHANGE_TAX_RATIO                = 443501,

    /// <summary>
    /// The 4435xx hundred holds three runs: 443501 alone, then 443551 and 443552, then 443553. It
    /// is split at the fifties, as in 4401xx.
    /// </summary>
    ERROR_GUILD_FORMATION_ENHANCE_TYPE              = 443551,
    ERROR_GUILD_FORMATION_ENHANCE_LEVEL             = 443552,

    ERROR_GUILD_SCHEDULE_CALCULATE                  = 443553,
    ERROR_GUILD_ATTENDENCE_REWARD_BUILD_POST        = 443601,
    ERROR_GUILD_ATTENDENCE_REWARD_POST              = 443602,

    /// <summary>
    /// 4436xx is one count through three sets: 443601–443602, 443603–443608 and 443609–443614. The
    /// last two sets repeat the same six name tails in the same order, so each tax member equals
    /// its counterpart plus 6; for example, ERROR_GUILD_TAX_REWARD_POST 443614 = 443608 + 6.
    /// </summary>
    ERROR_GUILD_CONTRIBUTIVENESS_REWARD             = 443603,
    ERROR_GUILD_CONTRIBUTIVENESS_REWARD_REDIS       = 443604,
    ERROR_GUILD_CONTRIBUTIVENESS_REWARD_DB_UPDATE   = 443605,
    ERROR_GUILD_CONTRIBUTIVENESS_REWARD_NO_REWARD   = 443606,
    ERROR_GUILD_CONTRIBUTIVENESS_REWARD_BUILD_POST  = 443607,
    ERROR_GUILD_CONTRIBUTIVENESS_REWARD_POST        = 443608,

    ERROR_GUILD_TAX_REWARD                          = 443609,
    ERROR_GUILD_TAX_REWARD_REDIS                    = 443610,
    ERROR_GUILD_TAX_REWARD_DB_UPDATE                = 443611,
    ERROR_GUILD_TAX_REWARD_NO_REWARD                = 443612,
    ERROR_GUILD_TAX_REWARD_BUILD_POST               = 443613,
    ERROR_GUILD_TAX_REWARD_POST                     = 443614,

    ERROR_GUILD_GOLD_SEND_NOT_ENOUGHT_GOLD          = 443701,
    ERROR_GUILD_GOLD_SEND_NOT_GUILD_MEMBER          = 443702,
    ERROR_GUILD_GOLD_SEND_CNT                       = 443703,

    ERROR_GUILD_MATCHING_STATE                      = 443801,

    ERROR_GUILD_WAR_CLEAR_GAME_KEY                  = 443901,
    ERROR_GUILD_WAR_CLEAR_PROGRESS                  = 443902,

    ERROR_GUILD_WAR_REWARD_ZERO                     = 444001,
    ERROR_GUILD_WAR_REWARD_POST                     = 444002,

    /// <summary>
    /// Each remaining guild sub-group from 4437xx to 4443xx starts at 01 within its hundred and
    /// stays below 10. 444305 is the last guild value.
    /// </summary>
    ERROR_GUILD_SKILL_NO_RESEARCH_PRE_SKILL         = 444101,
    ERROR_GUILD_SKILL_MAX_LEVEL                     = 444102,
    ERROR_GUILD_SKILL_NOT_ENOUGH_SKILL_LEVEL        = 444103,
    ERROR_GUILD_SKILL_RESEARCH_STATE_NOT_ZERO       = 444104,

    ERROR_GUILD_TRAINING_IS_FULL                    = 444201,
    ERROR_GUILD_TRAINING_LEVEL_ZERO                 = 444202,
    ERROR_GUILD_TRAINING_CARD_MAX_LEVEL             = 444203,

    ERROR_GUILD_LAB_IS_RESEARCHING                  = 444301,
    ERROR_GUILD_LAB_MAX_LEVEL                       = 444302, 
    ERROR_GUILD_LAB_ASSIST_WEALTH_IS_NONE           = 444303,
    ERROR_GUILD_LAB_NOT_ENOUGH_CASTLE_LEVEL         = 444304,
    ERROR_GUILD_LAB_RESEARCH_STATE_NOT_ZERO         = 444305,  



    // 스토리

    ERROR_QUEST_PAGE_REDIS_USER_INFO                = 450101,

    /// <summary>
    /// Quest codes take the 450xxx thousand. 4501xx has one member, and 4502xx, 4503xx and 4504xx
    /// follow the clear, start and talk names in that order.
    /// </summary>
    ERROR_QUEST_STAGE_CLEAR_REDIS_USER_INFO         = 450201,
    ERROR_QUEST_STAGE_CLEAR_GAME_KEY                = 450202,
    ERROR_QUEST_STAGE_CLEAR_REDIS_USER_UPDATE       = 450203,
    ERROR_QUEST_STAGE_CLEAR_TROOPS_CARD_CNT         = 450204,
    ERROR_QUEST_STAGE_CLEAR_TROOPS_LIVE_CARD        = 450205,
    ERROR_QUEST_STAGE_CLEAR_QUEST_XML_DATA          = 450206,
    ERROR_QUEST_STAGE_CLEAR_REWARD                  = 450207,
    ERROR_QUEST_STAGE_CLEAR_DB                      = 450208,

    ERROR_QUEST_STAGE_START_REDIS_USER_INFO         = 450301,
    ERROR_QUEST_STAGE_START_TROOP_CARD_CNT          = 450302,
    ERROR_QUEST_STAGE_START_QUEST_XML_DATA          = 450303,
    ERROR_QUEST_STAGE_START_QUEST_NEED_CARD         = 450304,
    ERROR_QUEST_STAGE_START_REDIS_USER_UPDATE       = 450305,
    ERROR_QUEST_STAGE_START_QUEST_NEED_QUEST        = 450306,

    /// <summary>
    /// 450307 continues the 4503xx count right after 450306. It shares value / 100 = 4503 with the
    /// start codes even though its name lacks START, so the next 4503xx code would be 450308.
    /// </summary>
    ERROR_QUEST_REWARD                              = 450307,

    ERROR_QUEST_TALK_REDIS_USER_INFO                = 450401,
    ERROR_QUEST_TALK_GAME_KEY                       = 450402,
    ERROR_QUEST_TALK_QUEST_INDEX                    = 450403,
    ERROR_QUEST_TALK_DB                             = 450404,
    ERROR_QUEST_TALK_SELECT_ALREADY_DONE            = 450405, 
    ERROR_QUEST_TALK_SELECT_DUPLICATE               = 450406,

    // 친구
    ERROR_FRIEND_MY_FRIEND_LIST_MAX                 = 460101,
    /// <summary>
    /// Friend codes form one run from 460101 to 460116 in the 4601xx hundred, broken up only by
    /// blank lines, so the next free value is 460117.
    /// </summary>
    ERROR_FRIEND_MY_REQUEST_SEND_LIST_MAX           = 460102,
    ERROR_FRIEND_MY_REQUEST_RECV_LIST_MAX           = 460103,
    ERROR_FRIEND_TARGET_FRIEND_LIST_MAX             = 460104,
    ERROR_FRIEND_TARGET_REQUEST_SEND_LIST_MAX       = 460105,
    ERROR_FRIEND_TARGET_REQUEST_RECV_LIST_MAX       = 460106,

    ERROR_FRIEND_DELETE_COUNT_MAX                   = 460107,

    ERROR_FRIEND_NOT_FOUND_REDIS                    = 460108,
    ERROR_FRIEND_NOT_FOUND                          = 460109,
    ERROR_FRIEND_SEND_TIME                          = 460110,
    ERROR_FRIEND_INVITE_SAME_SEQ                    = 460111,
    ERROR_FRIEND_SEARCH_FRIEND                      = 460112,
    ERROR_FRIEND_SEARCH_RECV                        = 460113,
    ERROR_FRIEND_SEARCH_SEND                        = 460114,
    ERROR_FRIEND_ALEADY_FRIEND                      = 460115,
    ERROR_FRIEND_ALEADY_INVITE_SEND                 = 460116,

    // 도전자의 길 470100
    ERROR_ROAD_TRIAL_IS_REWARD                      = 470101,
    /// <summary>
    /// The 470xxx thousand holds two features, one per hundred: 470101 to 470106 in 4701xx and
    /// 470201 to 470214 in 4702xx.
    /// </summary>
    ERROR_ROAD_TRIAL_IS_DEFEAT                      = 470102,
    ERROR_ROAD_TRIAL_REWARD_ZERO                    = 470103,
    ERROR_ROAD_TRIAL_INIT_OVER                      = 470104,
    ERROR_ROAD_TRIAL_REWARD_EXIST                   = 470105,
    ERROR_ROAD_TRIAL_INFO_DATA                      = 470106,

    // 이벤트 470200
    ERROR_EVENT_REWARD_ZERO                         = 470201,
    ERROR_EVENT_REWARD_POST                         = 470202,
    ERROR_EVENT_CLEAR_CHECK_FAIL                    = 470203,
    ERROR_EVENT_PROCESS_LOGIC_EMPTY                 = 470204,
    ERROR_EVENT_CLEAR_LOGIC_EMPTY                   = 470205,
    ERROR_EVENT_STEP_CLEAR                          = 470206,
    ERROR_EVENT_STEP                                = 470207,
    ERROR_EVENT_CLEAR_TIME                          = 470208,
    ERROR_EVENT_DICE_COUNT                          = 470209,
    ERROR_EVENT_PURCHASE_OVER_COUNT                 = 470210,
    ERROR_EVENT_PURCHASE_STEP                       = 470211,
    ERROR_EVENT_INFO                                = 470212,
    ERROR_EVENT_ROULETTE_COUMT                      = 470213,
    /// <summary>
    /// 470214 is the highest value in the enum, and the next free value in 4702xx is 470215. A
    /// trailing comma follows this member, so a new line can be added below it without editing this
    /// one.
    /// </summary>
    ERROR_EVENT_ROULETTE_MAX_LEVEL                  = 470214,

}
