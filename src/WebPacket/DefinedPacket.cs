/*
 * Declares the request and response message shapes that the client exchanges with the game
 * servers. Each outer class derives from NetProxy and pairs a nested Request, built on
 * RequestPacketHeader, with a nested Response, built on ResponsePacketHeader, so shared header
 * fields come from those bases. The classes hold only data. The one piece of logic is in the
 * constructors of every Trade-prefixed proxy, which set the inherited serverType_ to
 * NServerType.Server_Trade; the other proxies leave that field as the base class sets it.
 * Collection and object fields that have an initializer start filled on a new instance, while
 * those without one stay null until assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// 모험 시작
    /// </summary>
    [Serializable]
    public class InvadeStart : NetProxy<InvadeStart.Request, InvadeStart.Response>
    {
        /// <summary>
        /// No fields are declared here, so the start call sends only what RequestPacketHeader
        /// carries.
        /// </summary>
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// The key arrives as a string, and GameContinue.Request also declares a game_key
            /// string, so a value received here has a matching field to be sent back in.
            /// </summary>
            public string game_key;
            // 포탈 정보 갱신
            public bool check;

            // 탐색 횟수
            public byte po_search_cnt;
        }
    }

    /// <summary>
    /// 모험 협곡 강화
    /// </summary>
    [Serializable]
    public class InvadeMineEnhance : NetProxy<InvadeMineEnhance.Request, InvadeMineEnhance.Response>
    {
        /// <summary>
        /// The count is a byte, so one request can ask for at most 255 steps. An int cast into it
        /// above 255 wraps silently in C#'s default unchecked context: for example, 300 becomes 44.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            // 강화 횟수
            public byte enhance_num;
        }

        /// <summary>
        /// Both returned values are unsigned, so the gold value cannot be negative and the enhance
        /// level stays within 0 to 255.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 재화변화
            public uint po_gold;

            // 변화된 강화 레벨
            public byte po_mine_enhance;
        }
    }

    /// <summary>
    /// Enhances one weapon identified by weapon_index, with enhance_type choosing the kind of
    /// upgrade and matList listing the materials to spend.
    /// </summary>
    [Serializable]
    public class InvadeWeaponEnhance : NetProxy<InvadeWeaponEnhance.Request, InvadeWeaponEnhance.Response>
    {
        /// <summary>
        /// matList starts as an empty list on each new request, so a caller that adds nothing still
        /// holds an empty collection rather than null.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            // 무기 강화 대상
            public uint weapon_index;

            // 강화 타입, 0: 일반강화 1:진화, 2: 일괄강화
            public byte enhance_type;

            // 강화 횟수
            public byte enhance_num;
            
            /// <summary>
            /// Unlike ItemDeCombine.isRuby, this flag is a byte rather than a bool, so callers
            /// assign it a number, not true or false. RaidGameStart.isRuby is declared the same
            /// way.
            /// </summary>
            public byte is_ruby;

            // 기본 강화 재료
            public List<NetUseMaterial> matList = new List<NetUseMaterial>();
        }

        /// <summary>
        /// The response reports both currencies as uint and three levels as bytes, so each reported
        /// level ranges from 0 to 255.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 재화변화
            public uint po_ruby;
            public uint po_gold;

            // 변화 레벨
            public byte po_lv;
            public byte po_weapon_enhance;
            public byte po_evolve;
        }
    }

    /// <summary>
    /// Moves a weapon into a troop slot: the request names the weapon, the troop and the slot, and
    /// the response has no fields beyond its header.
    /// </summary>
    [Serializable]
    public class InvadeWeaponTroopChange : NetProxy<InvadeWeaponTroopChange.Request, InvadeWeaponTroopChange.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// This has the same uint type as weapon_index in InvadeWeaponEnhance.Request, so one
            /// stored index value fits both requests.
            /// </summary>
            public uint weapon_index;

            // 부대 번호
            public byte troop_num;

            // 슬롯
            public byte troop_slot;
        }

        public class Response : ResponsePacketHeader
        {
            
        }
    }

    /// <summary>
    /// In this heartbeat exchange the request carries only its header and the response returns a
    /// server timestamp.
    /// </summary>
    [Serializable]
    public class HeartBeat : NetProxy<HeartBeat.Request, HeartBeat.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// server_time is a DateTime, so how its Kind and time zone survive the round trip
            /// depends on the serializer in use, not on this class.
            /// </summary>
            public DateTime server_time;
        }
    }

    
    /// <summary>
    /// 카드 도감 리스트
    /// </summary>
    [Serializable]
    public class CardLibrary : NetProxy<CardLibrary.Request, CardLibrary.Response>
    {
        /// <summary>
        /// Asks for a slice of the card library. For example, with total_count reported as 150, and
        /// if start_index is a zero-based position, a start_index of 0 and a request_count of 50
        /// would cover the first 50 entries, and three calls starting at 0, 50 and 100 would cover
        /// all of them.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            // 가져오기 시작 번호
            public uint start_index;
            // 가져오기 카운트
            public uint request_count;
        }

        /// <summary>
        /// total_count is a signed int while start_index is a uint. C# promotes both to long when
        /// they are mixed in arithmetic, so assigning such a result back to either field needs an
        /// explicit cast.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 전체 카드 수(ex: 150가지)
            public int total_count;
            // 가져오기 시작번호
            public uint start_index;

            /// <summary>
            /// A freshly constructed response holds an empty card_list rather than null.
            /// </summary>
            public List<NCardLIbraryInfo> card_list = new List<NCardLIbraryInfo>();
        }
    }

    /// <summary>
    /// Sends a formation type and an enhance count, and the response returns the resulting
    /// formation level and gold.
    /// </summary>
    [Serializable]
    public class FormationEnhance : NetProxy<FormationEnhance.Request, FormationEnhance.Response>
    {
        public class Request : RequestPacketHeader
        {
            //진영 종류
            public NFormationType formationType;
            /// <summary>
            /// EnhanceCount is a uint, wider than the byte counts used by the Invade enhance
            /// requests, so it is not capped at 255.
            /// </summary>
            public uint EnhanceCount;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// The level is a ushort, so it can hold values from 0 to 65535, and afterGold is
            /// unsigned.
            /// </summary>
            public ushort formationEnhanceLevel;
            public uint afterGold;
        }
    }

    /// <summary>
    /// 업적 보상 받기
    /// </summary>
    [Serializable]
    public class TakeAchievementReward : NetProxy<TakeAchievementReward.Request, TakeAchievementReward.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint achievementIndex;
        }

        /// <summary>
        /// The response carries both a raw string and structured reward packages. rewardedIndexList
        /// uses the same uint type as the request's achievementIndex, so returned entries compare
        /// directly with it.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 결과값을 쪼개어 UI 에 뿌려줘야한다.
            public string rawData;
            public List<NetRewardData> packages = new List<NetRewardData>();
            public List<uint> rewardedIndexList = new List<uint>();
        }
    }


    /// <summary>
    /// Both Request and Response declare no fields, so this exchange relies entirely on what the
    /// header base classes carry.
    /// </summary>
    [Serializable]
    public class AchievementList : NetProxy<AchievementList.Request, AchievementList.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
        }
    }

    [Serializable]
    public class AchievementUpdate : NetProxy<AchievementUpdate.Request, AchievementUpdate.Response>
    {
        /// <summary>
        /// Selects an achievement detail type and a difficulty level, and the response adds nothing
        /// to its header.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public NAchieveDetailType type;
            public NLevelOfDifficulty diff;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }


    /// <summary>
    /// Takes one achievement id and returns only the header. Here the field is named achievementId,
    /// where TakeAchievementReward uses achievementIndex, though both are uint.
    /// </summary>
    [Serializable]
    public class AchievementForceComplete : NetProxy<AchievementForceComplete.Request, AchievementForceComplete.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint achievementId;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }






    /// <summary>
    /// Every trade proxy in this file follows the same pattern: the constructor selects the trade
    /// server, and the nested types carry the call's fields.
    /// </summary>
    [Serializable]
    public class TradeProductRegister : NetProxy<TradeProductRegister.Request, TradeProductRegister.Response>
    {
        public TradeProductRegister()
        {
            // Assigning serverType_ in the constructor means every new instance targets
            // Server_Trade before any request is built. Without this line the instance keeps
            // whatever value the base class provides.
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            // 판매 아이템
            public ulong item_seq;
            // 판매 가격
            public uint product_price;
            // 판매 일 수
            public NTradeDayType sales_day;
        }

        /// <summary>
        /// product_seq is a ulong, the same type that the cancel, buy, profit and expire requests
        /// take, so the value returned here can be passed to them directly.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 시퀀스
            public ulong product_seq;

            // 판매 후 아이템
            public uint after_gold;
        }
    }

    /// <summary>
    /// Lists the caller's own products. The request adds no fields, and productList starts empty on
    /// a new response.
    /// </summary>
    [Serializable]
    public class TradeProductMyList : NetProxy<TradeProductMyList.Request, TradeProductMyList.Response>
    {
        public TradeProductMyList()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {

            public List<NetTradeProductInfo> productList = new List<NetTradeProductInfo>();
        }
    }

    /// <summary>
    /// Cancels one listing identified by product_seq, and the response adds no fields.
    /// </summary>
    [Serializable]
    public class TradeProductCancle : NetProxy<TradeProductCancle.Request, TradeProductCancle.Response>
    {
        public TradeProductCancle()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            // 무효화 시킬 거래 아이템 번호
            public ulong product_seq;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }

    /// <summary>
    /// Browses listings by category, grade, filter type and order, bounded by min and max. The
    /// response pairs a count with the returned productList.
    /// </summary>
    [Serializable]
    public class TradeProductList : NetProxy<TradeProductList.Request, TradeProductList.Response>
    {
        public TradeProductList()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            public NItemTradeCategory itemTradeCategory;
            public NItemGrade itemGrade;
            public NTradeFilterType tradeFilterType;
            public NTradeFilterOrderType tradeFilterOrderType;
            /// <summary>
            /// min and max are signed ints, so negative bounds can be represented, and this class
            /// applies no checks of its own to them.
            /// </summary>
            public int min;
            public int max;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// count is a separate field from productList, so the class itself does not keep it in
            /// step with productList.Count.
            /// </summary>
            public uint count;
            public List<NetTradeProductInfo> productList = new List<NetTradeProductInfo>();
        }
    }

    /// <summary>
    /// Has the same shape as TradeProductList, except that a single ItemIndex replaces the category
    /// and grade filters. The mixed casing of TradeFilterType and tradeFilterOrderType is what a
    /// name-keyed serializer will see.
    /// </summary>
    [Serializable]
    public class TradeProductSearch : NetProxy<TradeProductSearch.Request, TradeProductSearch.Response>
    {
        public TradeProductSearch()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            public uint ItemIndex;
            public NTradeFilterType TradeFilterType;
            public NTradeFilterOrderType tradeFilterOrderType;
            public int min;
            public int max;
        }

        public class Response : ResponsePacketHeader
        {
            public uint count;
            public List<NetTradeProductInfo> productList = new List<NetTradeProductInfo>();
        }
    }

    /// <summary>
    /// Buys one listing by product_seq and returns the remaining gold as after_gold.
    /// </summary>
    [Serializable]
    public class TradeProductBuy : NetProxy<TradeProductBuy.Request, TradeProductBuy.Response>
    {
        public TradeProductBuy()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            // 구매할 거래 번호
            public ulong product_seq;
        }

        public class Response : ResponsePacketHeader
        {
            // 구매 후 금액
            public uint after_gold;
        }
    }

    /// <summary>
    /// The response splits the settlement into getGold and tax, both uint, so neither value can be
    /// negative.
    /// </summary>
    [Serializable]
    public class TradeProductProfit : NetProxy<TradeProductProfit.Request, TradeProductProfit.Response>
    {
        public TradeProductProfit()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 정산할 거래 번호, 하나만 정산을 한다.
            public ulong product_seq;
        }

        public class Response : ResponsePacketHeader
        {
            ///////////////////////////////////////////
            // 획득한 재화
            public uint getGold;

            // 거래 수수료
            public uint tax;
        }
    }

    /// <summary>
    /// Retrieves an expired listing by its ulong product_seq, and the response carries nothing
    /// beyond its header.
    /// </summary>
    [Serializable]
    public class TradeProductGetExpireProduct : NetProxy<TradeProductGetExpireProduct.Request, TradeProductGetExpireProduct.Response>
    {
        public TradeProductGetExpireProduct()
        {
            serverType_ = NServerType.Server_Trade;
        }
        public class Request : RequestPacketHeader
        {
            // 무인판매대 아이템 시퀀스
            public ulong product_seq;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }

    /// <summary>
    /// 아이템 각성
    /// </summary>
    [Serializable]
    public class ItemAwaken : NetProxy<ItemAwaken.Request, ItemAwaken.Response>
    {
        /// <summary>
        /// Identifies the item by its ulong sequence and sends the materials to consume.
        /// use_material starts empty on a new request.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public ulong ItemSeq;
            public List<NetUseMaterial> use_material = new List<NetUseMaterial>();
        }

        /// <summary>
        /// ResultItem is created with the response, so it is non-null on a new instance. StoneCount
        /// is a signed int while Gold is a uint.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 결과물 아이템
            public NetItemInfo ResultItem = new NetItemInfo();

            // 변화한 재화 비용
            public uint Gold;

            // 변화후 각성석 수
            public int StoneCount;

        }
    }

    /// <summary>
    /// 아이템 증폭
    /// </summary>
    [Serializable]
    public class ItemAmplify : NetProxy<ItemAmplify.Request, ItemAmplify.Response>
    {
        /// <summary>
        /// Sends two separate material lists, use_material and use_protect, each starting empty,
        /// which keeps the two kinds of material apart in the request.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public ulong ItemSeq;
            public List<NetUseMaterial> use_material = new List<NetUseMaterial>();
            public List<NetUseMaterial> use_protect = new List<NetUseMaterial>();
        }

        /// <summary>
        /// IsSucc and failType are returned side by side. result_item_amp_level is a byte, so the
        /// reported level ranges from 0 to 255.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            public byte result_item_amp_level;
            public bool IsSucc;
            public byte failType;

            // 변화한 재화 비용
            public uint Gold;

        }
    }

    /// <summary>
    /// 아이템 옵션 변경
    /// </summary>
    [Serializable]
    public class ItemBuffChange : NetProxy<ItemBuffChange.Request, ItemBuffChange.Response>
    {
        /// <summary>
        /// Uses the same request shape as ItemAwaken: one ulong item sequence plus a material list
        /// that starts empty.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public ulong ItemSeq;
            public List<NetUseMaterial> use_material = new List<NetUseMaterial>();
        }

        /// <summary>
        /// The field order differs from ItemAwaken.Response, but the types match: Gold is a uint,
        /// ResultItem is pre-created, and StoneCount is an int.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            public uint Gold;

            // 결과물 아이템
            public NetItemInfo ResultItem = new NetItemInfo();

            // 변화한 재화 비용
            public int StoneCount;

        }
    }

    /// <summary>
    /// Fetches attendance state. The request has no fields, and the response lists entries in
    /// attendInfoList, which is empty on a new response.
    /// </summary>
    [Serializable]
    public class AttendenceUpdate : NetProxy<AttendenceUpdate.Request, AttendenceUpdate.Response>
    {
        public class Request : RequestPacketHeader
        {
            
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetAttendenceInfo> attendInfoList = new List<NetAttendenceInfo>();
        }
    }

    /// <summary>
    /// Checks in on one attendance board named by attendence_index. The response returns that
    /// board's info together with reward packages, and both are created with the response.
    /// </summary>
    [Serializable]
    public class AttendenceCheck : NetProxy<AttendenceCheck.Request, AttendenceCheck.Response>
    {
        public class Request : RequestPacketHeader
        {
            // 출석판 이벤트 번호
            public uint attendence_index;
        }

        public class Response : ResponsePacketHeader
        {
            // 출석판 이벤트 번호
            public NetAttendenceInfo attendenceInfo = new NetAttendenceInfo();
            public List<NetRewardData> packages = new List<NetRewardData>();
        }
    }

    [Serializable]
    public class AttendenceBonusCheck : NetProxy<AttendenceBonusCheck.Request, AttendenceBonusCheck.Response>
    {
        public class Request : RequestPacketHeader
        {
            // 출석판 이벤트 번호
            public uint attendence_index;
        }

        /// <summary>
        /// po_remain_cnt is a byte, so the remaining count ranges from 0 to 255, and packages
        /// starts empty.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 남은 선택 카운트 갯수
            public byte po_remain_cnt;

            public List<NetRewardData> packages = new List<NetRewardData>();
        }
    }

    [Serializable]
    public class AttendenceCheckList : NetProxy<AttendenceCheckList.Request, AttendenceCheckList.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// attendence_index_list has no initializer, so it is null on a new request. Calling
            /// Add on it before assigning a list throws a NullReferenceException.
            /// </summary>
            public List<uint> attendence_index_list;
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetAttendenceCheckInfo> check_list = new List<NetAttendenceCheckInfo>();
        }
    }

    /// <summary>
    /// Takes one attendance index and returns that board's info in attendInfo, which is created
    /// with the response.
    /// </summary>
    [Serializable]
    public class AttendenceTestNextDay : NetProxy<AttendenceTestNextDay.Request, AttendenceTestNextDay.Response>
    {
        public class Request : RequestPacketHeader
        {
            // 출석판 이벤트 번호
            public uint attendence_index;
        }

        public class Response : ResponsePacketHeader
        {
            // 출석판 이벤트 번호
            public NetAttendenceInfo attendInfo = new NetAttendenceInfo();
        }
    }

    /// <summary>
    /// 일일 던전 전투
    /// </summary>
    [Serializable]
    public class DailyDungeonInfo : NetProxy<DailyDungeonInfo.Request, DailyDungeonInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        /// <summary>
        /// CanFreeStart and DailyStartCount come back together. DailyStartCount is a byte in the
        /// range 0 to 255.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// 출전 가능 횟수
            /// </summary>
            public bool CanFreeStart;
            public byte DailyStartCount;
        }
    }


    /// <summary>
    /// The request combines a stage index, a System.DayOfWeek value, a difficulty and a roster
    /// number. DayOfWeek numbers Sunday as 0 through Saturday as 6, so a serializer that writes
    /// enums as numbers sends those values.
    /// </summary>
    public class DailyDungeonStart : NetProxy<DailyDungeonStart.Request, DailyDungeonStart.Response>
    {
        public class Request : RequestPacketHeader
        {
            // 일일 던전 번호
            public uint StageIndex;

            // 요일 정보
            public System.DayOfWeek dayOfWeek;

            // 난이도
            public NLevelOfDifficulty difficultyType;

            // 선택 출전 로스터 번호
            public int select_troops_no;
        }

        /// <summary>
        /// GameKey is PascalCase here, while InvadeStart and RaidGameStart use game_key, so a
        /// name-keyed serializer treats them as different fields.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// 배틀 시작을 위한 게임 키
            /// </summary>
            public string GameKey;

            public DateTime PortalUpdateTime;

            // 포탈 정보 갱신
            public bool check;
        }
    }

    /// <summary>
    /// 일일 던전 전투
    /// </summary>
    public class DailyDungeonClear : NetProxy<DailyDungeonClear.Request, DailyDungeonClear.Response>
    {
        /// <summary>
        /// The request's NetGameResult is created with it, so callers fill its fields on the
        /// existing object.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public NetGameResult result = new NetGameResult();
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// game_result has no initializer and is null on a new response until filled. AfterRuby
            /// is a uint.
            /// </summary>
            public NetGameResultInfo game_result;

            /// <summary>
            /// 마소
            /// </summary>
            public uint AfterRuby;

        }
    }

    /// <summary>
    /// 기간 아이템 기간 삭제
    /// </summary>
    [Serializable]
    public class RemovePeriodOfItem : NetProxy<RemovePeriodOfItem.Request, RemovePeriodOfItem.Response>
    {
        /// <summary>
        /// UseTicket and use_material travel in the same request. The response returns the diamond
        /// and ticket counts along with the resulting item, which is created up front.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// 대상 카드의 고유 시퀀스
            /// </summary>
            public ulong ItemSeq;

            /// <summary>
            /// 티켓 사용여부
            /// </summary>
            public bool UseTicket;

            // 기본 강화 재료
            public List<NetUseMaterial> use_material = new List<NetUseMaterial>();
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// 마소
            /// </summary>
            public uint DiamondCount;
            /// <summary>
            /// 강화 아이템 개수
            /// </summary>
            public uint TicketCount;

            /// <summary>
            /// 강화된 아이템 정보
            /// </summary>
            public NetItemInfo ResultItemInfo = new NetItemInfo();
        }
    }

    /// <summary>
    /// 기간 카드 기간 삭제
    /// </summary>
    [Serializable]
    public class RemovePeriodOfCard : NetProxy<RemovePeriodOfCard.Request, RemovePeriodOfCard.Response>
    {
        /// <summary>
        /// Mirrors RemovePeriodOfItem, with a card sequence in place of an item sequence and a
        /// NetCardInfo in place of a NetItemInfo.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// 대상 카드의 고유 시퀀스
            /// </summary>
            public ulong CardSeq;
            /// <summary>
            /// 티켓 사용여부
            /// </summary>
            public bool UseTicket;

            // 기본 강화 재료
            public List<NetUseMaterial> use_material = new List<NetUseMaterial>();
        }

        public class Response : ResponsePacketHeader
        {
            // 결과 정보
            // 강화한 카드 정보
            public uint DiamondCount;
            public uint TicketCount;
            /// <summary>
            /// ResultCardInfo is created with the response, so it is non-null on a new instance.
            /// </summary>
            public NetCardInfo ResultCardInfo = new NetCardInfo();
        }
    }

    /// <summary>
    /// 카드 잠금, 해지
    /// </summary>
    [Serializable]
    public class CardLockOrUnLock : NetProxy<CardLockOrUnLock.Request, CardLockOrUnLock.Response>
    {
        /// <summary>
        /// One request serves both directions: IsLock set to true or false selects which for the
        /// card named by CardSeq, and the response adds nothing.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            /// <summary>
            /// 대상 카드의 고유 시퀀스
            /// </summary>
            public ulong CardSeq;

            ///////////////////////////////////////////
            // 잠금 여부
            public bool IsLock;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }

    /// <summary>
    /// 아이템 잠금, 해지
    /// </summary>
    [Serializable]
    public class ItemLockOrUnLock : NetProxy<ItemLockOrUnLock.Request, ItemLockOrUnLock.Response>
    {
        /// <summary>
        /// Follows the same pattern as CardLockOrUnLock, with the item's ulong sequence in place of
        /// the card's.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            public ulong ItemSeq;

            ///////////////////////////////////////////
            // 잠금 여부
            public bool IsLock;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }



    /// <summary>
    /// 아이템 잠금, 해지
    /// </summary>
    [Serializable]
    public class ItemUnLockForUse : NetProxy<ItemUnLockForUse.Request, ItemUnLockForUse.Response>
    {
        /// <summary>
        /// Sends only the item sequence, with no lock flag, unlike ItemLockOrUnLock.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            public ulong ItemSeq;


        }

        public class Response : ResponsePacketHeader
        {

        }
    }

    /// <summary>
    /// Takes several items at once in ItemSeqList, along with a bool isRuby, and returns gold, ruby
    /// and reward packages.
    /// </summary>
    [Serializable]
    public class ItemDeCombine : NetProxy<ItemDeCombine.Request, ItemDeCombine.Response>
    {
        public class Request : RequestPacketHeader
        {
            public bool isRuby;
            /// <summary>
            /// ItemSeqList has no initializer and is null on a new request, so a list must be
            /// assigned before sequences are added.
            /// </summary>
            public List<ulong> ItemSeqList;
        }

        public class Response : ResponsePacketHeader
        {
            ///////////////////////////////////////////
            // 획득한 재화
            public uint po_gold;
            public uint po_ruby;

            /// <summary>
            /// 획득한 아이템들 리스트
            /// </summary>
            public List<NetRewardData> packages = new List<NetRewardData>();
        }
    }

    /// <summary>
    /// 카드 잠금, 해지
    /// </summary>
    [Serializable]
    public class CardUnLockForUse : NetProxy<CardUnLockForUse.Request, CardUnLockForUse.Response>
    {
        /// <summary>
        /// Sends only the card's ulong sequence, with no lock flag, unlike CardLockOrUnLock.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            /// <summary>
            /// 대상 카드의 고유 시퀀스
            /// </summary>
            public ulong CardSeq;

        }

        public class Response : ResponsePacketHeader
        {

        }
    }


    /// <summary>
    /// Names a target card index and three material lists. None of the three lists has an
    /// initializer, so each is null on a new request until assigned.
    /// </summary>
    [Serializable]
    public class CardSpecialRebirth : NetProxy<CardSpecialRebirth.Request, CardSpecialRebirth.Response>
    {
        public class Request : RequestPacketHeader
        {
            public uint targetCardIndex;
            public List<ulong> matCardSeqList;
            public List<ulong> matItemSeqList;
            public List<NetUseMaterial> rebirthItemList;
        }
        public class Response : ResponsePacketHeader
        {
            public uint po_gold;
            /// <summary>
            /// resultCardInfo is created with the response, and po_gold is a uint.
            /// </summary>
            public NetCardInfo resultCardInfo = new NetCardInfo();
        }
    }

    /// <summary>
    /// 로그아웃
    /// </summary>
    [Serializable]
    public class Logout : NetProxy<Logout.Request, Logout.Response>
    {
        /// <summary>
        /// Sends the login account type as a PlatformCode, and the response adds nothing.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            /// <summary>
            /// 타겟 로그인 계정 타입
            /// </summary>
            public PlatformCode TargetLoginType;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }


    /// <summary>
    /// 게임 종료
    /// </summary>
    [Serializable]
    public class LeaveGame : NetProxy<LeaveGame.Request, LeaveGame.Response>
    {
        /// <summary>
        /// Reports platform, OS, market and push token, and the response adds nothing. push_token
        /// is a string that stays null unless set.
        /// </summary>
        public class Request : RequestPacketHeader
        {

            ///////////////////////////////////////////
            // 입력 정보

            /// <summary>
            /// 플랫폼 종류
            /// </summary>
            public PlatformCode platform_type;

            /// <summary>
            /// 운영체제
            /// </summary>
            public OSCode os_type;

            /// <summary>
            /// 마켓 종류
            /// </summary>
            public MarketType market_type;

            /// <summary>
            /// 접속한 기기의 푸시 받기 위한 token
            /// </summary>
            public string push_token;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }


    /// <summary>
    /// 현재 연동한 플랫폼 리턴
    /// </summary>
    [Serializable]
    public class GetLinkedPlatform : NetProxy<GetLinkedPlatform.Request, GetLinkedPlatform.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        /// <summary>
        /// A new response holds an empty platformList rather than null.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            public List<PlatformCode> platformList = new List<PlatformCode>();
        }
    }


    /// <summary>
    /// 계정 연동
    /// </summary>
    [Serializable]
    public class AccountRestore : NetProxy<AccountRestore.Request, AccountRestore.Response>
    {
        /// <summary>
        /// Carries the same four request fields as AccountLink: a ulong client version, a push
        /// token, a social id and a NetPlatformAuthInfo. This response, however, adds nothing to
        /// its header.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            // 클라 체크용 버전
            public ulong client_version;

            /// <summary>
            /// 접속한 기기의 푸시 받기 위한 token
            /// </summary>
            public string push_token;

            // 불러올 소셜 아이디
            public string social_id;

            /// <summary>
            /// platformAuth has no initializer, so it is null on a new request until assigned.
            /// </summary>
            public NetPlatformAuthInfo platformAuth;
        }

        public class Response : ResponsePacketHeader
        {
            
        }
    }


    /// <summary>
    /// 계정 연동
    /// </summary>
    [Serializable]
    public class AccountLink : NetProxy<AccountLink.Request, AccountLink.Response>
    {
        public class Request : RequestPacketHeader
        {
            ///////////////////////////////////////////
            // 입력 정보

            // 클라 체크용 버전
            public ulong client_version;

            /// <summary>
            /// 접속한 기기의 푸시 받기 위한 token
            /// </summary>
            public string push_token;

            // 연동할 소셜 아이디
            public string social_id;

            public NetPlatformAuthInfo platformAuth;
        }

        /// <summary>
        /// Returns nick_name as a string and user_level as a uint.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 닉네임
            public string nick_name;
            // 유저 레벨
            public uint user_level;

        }
    }

    /// <summary>
    /// 최초 접속 이벤트
    /// </summary>
    [Serializable]
    public class Account1st : NetProxy<Account1st.Request, Account1st.Response>
    {
        /// <summary>
        /// Sends a single NAccount1st action type, and the response adds no fields.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public NAccount1st actionType;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }


    /// <summary>
    /// 치트 명령
    /// </summary>
    [Serializable]
    public class zCheat : NetProxy<zCheat.Request, zCheat.Response>
    {
        /// <summary>
        /// Sends a free-form command string and receives the server's reply as a string in result.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public string CheatString;
        }

        public class Response : ResponsePacketHeader
        {
            public string result;
        }
    }

    /// <summary>
    /// 레이드 정보
    /// </summary>
    [Serializable]
    public class RaidInfo : NetProxy<RaidInfo.Request, RaidInfo.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        /// <summary>
        /// raidList starts empty on a new response.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            public List<NetRaidInfo> raidList = new List<NetRaidInfo>();
        }
    }

    /// <summary>
    /// 레이드 상세 정보
    /// </summary>
    [Serializable]
    public class RaidDetailInfo : NetProxy<RaidDetailInfo.Request, RaidDetailInfo.Response>
    {
        /// <summary>
        /// RaidSeq is a ulong, the same key type used by RaidRank, RaidGameStart and RaidReward, so
        /// one stored value serves every raid call.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public ulong RaidSeq;
        }

        public class Response : ResponsePacketHeader
        {
            public NetRaidDetailInfo info = new NetRaidDetailInfo();
        }
    }

    /// <summary>
    /// 레이드 전체 랭킹
    /// </summary>
    [Serializable]
    public class RaidRank : NetProxy<RaidRank.Request, RaidRank.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong RaidSeq;
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// raidRankList has no initializer and is null on a new response until filled, so code
            /// reading it must allow for null.
            /// </summary>
            public List<RaidRankingInfo> raidRankList;
        }
    }

    /// <summary>
    /// 전투 시작
    /// </summary>
    [Serializable]
    public class RaidGameStart : NetProxy<RaidGameStart.Request, RaidGameStart.Response>
    {
        /// <summary>
        /// The request sends a byte isRuby and the response returns a byte isUseRuby, alongside the
        /// game_key string and the check flag.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public ulong RaidSeq;
            public int select_troops_no;
            public byte isRuby;
        }

        public class Response : ResponsePacketHeader
        {
            public string game_key;
            public byte isUseRuby;

            // 포탈 정보 갱신
            public bool check;
        }
    }

    /// <summary>
    /// 게임 종료
    /// </summary>
    [Serializable]
    public class RaidGameClear : NetProxy<RaidGameClear.Request, RaidGameClear.Response>
    {
        /// <summary>
        /// damage is a uint, while the response's remaind_hp is a ulong, so remaind_hp can hold
        /// values beyond the 4294967295 ceiling of the uint damage fields.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// 게임 종료시 HP와 모든 로그
            /// </summary>
            public uint damage;
            public NetGameResult result = new NetGameResult();
        }

        public class Response : ResponsePacketHeader
        {
            public ulong remaind_hp;
            public uint totalDamage;
            /// <summary>
            /// attackCount is a byte, so it ranges from 0 to 255.
            /// </summary>
            public byte attackCount;
            /// <summary>
            /// reward_data_list has no initializer, unlike the packages lists elsewhere in this
            /// file, so it is null on a new response.
            /// </summary>
            public List<NetRewardData> reward_data_list;
            public uint po_ruby;
        }
    }

    /// <summary>
    /// 레이드 보상 수령
    /// </summary>
    [Serializable]
    public class RaidReward : NetProxy<RaidReward.Request, RaidReward.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong RaidSeq;
        }

        /// <summary>
        /// The response declares no fields, so only the header comes back for a reward claim on
        /// RaidSeq.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
        }
    }

    /// <summary>
    /// 오늘의 이벤트 목록
    /// </summary>
    [Serializable]
    public class NotifyDisplay : NetProxy<NotifyDisplay.Request, NotifyDisplay.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// display has no initializer here, whereas EventDisplay.Response creates its
            /// NetEventDisplayData up front, so this one is null on a new response.
            /// </summary>
            public NetEventDisplayData display;

            public List<NetEventInfo> eventInfoList = new List<NetEventInfo>();

            /// <summary>
            /// post_seq is a ulong, and raid_seq below uses the same ulong type as RaidSeq in the
            /// raid requests.
            /// </summary>
            public ulong post_seq;

            /// <summary>
            /// Three DateTime values come back together, and their Kind after deserialization
            /// depends on the serializer.
            /// </summary>
            public DateTime friend_datetime;
            public DateTime relation_req_reg_date;
            public DateTime relation_recv_reg_date;

            public ulong raid_seq;
            public bool is_road_trail_reward;
        }
    }

    [Serializable]
    public class EventDisplay : NetProxy<EventDisplay.Request, EventDisplay.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            public NetEventDisplayData display = new NetEventDisplayData();
        }
    }


    /// <summary>
    /// 이벤트 스테이지 시작
    /// </summary>
    public class EventStageStart : NetProxy<EventStageStart.Request, EventStageStart.Response>
    {
        /// <summary>
        /// Sends a stage index and a roster number. In the response, game_key, the two drop reward
        /// infos and wave_trap_list have no initializers, so all four start null on a new response.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            // 이벤트 번호
            public uint stage_index;

            /// <summary>
            /// 로스터 번호
            /// </summary>
            public int select_troops_no;
        }

        public class Response : ResponsePacketHeader
        {
            public string game_key;
            public NetDropRewardInfo drop_reward_info;
            public NetDropRewardInfo trap_drop_reward_info;
            public List<int> wave_trap_list;
        }
    }

    /// <summary>
    /// 이벤트 스테이지 결과
    /// </summary>
    [Serializable]
    public class EventStageClear : NetProxy<EventStageClear.Request, EventStageClear.Response>
    {
        /// <summary>
        /// lives_deck and death_deck are ulong lists with no initializer, so they are null on a new
        /// request, while result is created with it.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            // acc외 배치되지 않은 카드 시퀀스, 생존개수
            public List<ulong> lives_deck;

            // 사멸개수 글로벌 및 이벤트 스테이지에 전부
            public List<ulong> death_deck;

            public NetGameResult result = new NetGameResult();
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// game_result is null on a new response, while cardInfoList starts empty.
            /// </summary>
            public NetGameResultInfo game_result;
            public List<NetCardInfo> cardInfoList = new List<NetCardInfo>();
        }
    }

    /// <summary>
    /// 이벤트 리스트 정보 요청
    /// </summary>
    [Serializable]
    public class EventInfoList : NetProxy<EventInfoList.Request, EventInfoList.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// netEventInfoList starts empty on a new response.
            /// </summary>
            public List<NetEventInfo>  netEventInfoList = new List<NetEventInfo>();
        }
    }

    /// <summary>
    /// 이벤트 클리어
    /// 튜토리얼 3장
    /// 전사한 교황
    /// 이벤트 도장깨기
    /// </summary>
    [Serializable]
    public class EventClear : NetProxy<EventClear.Request, EventClear.Response>
    {
        /// <summary>
        /// eventType and eventNum pick the event, and clearStep reports progress. On a new request
        /// both ints are 0 and eventType holds its enum's zero value.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public NEventType eventType;
            public int eventNum;

            /// <summary>
            /// 튜토리얼 큐시트의 단축키에 해당하는 걸보낸다.(현재 몇단계)
            /// </summary>
            public int clearStep;
        }

        public class Response : ResponsePacketHeader
        {
            public NetEventInfo netEventInfo = new NetEventInfo();
        }
    }

    /// <summary>
    /// 주사위 던지기
    /// </summary>
    [Serializable]
    public class EventThrowDice : NetProxy<EventThrowDice.Request, EventThrowDice.Response>
    {
        /// <summary>
        /// Has the same shape as EventRoulette: an empty request and a response whose NetEventInfo
        /// is created with it.
        /// </summary>
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            public NetEventInfo netEventInfo = new NetEventInfo();
        }
    }

    /// <summary>
    /// 룰렛 돌리기
    /// </summary>
    [Serializable]
    public class EventRoulette : NetProxy<EventRoulette.Request, EventRoulette.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            public NetEventInfo netEventInfo = new NetEventInfo();
        }
    }


    /// <summary>
    /// The request carries only its header, and the seed comes back as a string.
    /// </summary>
    [Serializable]
    public class RequestSeed : NetProxy<RequestSeed.Request, RequestSeed.Response>
    {
        public class Request : RequestPacketHeader
        {

        }

        public class Response : ResponsePacketHeader
        {
            public string seed;
        }
    }

    /// <summary>
    /// 다이아 라뷰로 컨티뉴
    /// </summary>
    [Serializable]
    public class GameContinue : NetProxy<GameContinue.Request, GameContinue.Response>
    {
        /// <summary>
        /// gameMode, wealthType, game_key and stage_index together identify the continue. The
        /// response always has both ruby and diamond fields as uint, whatever wealthType was sent.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public NGameMode gameMode;

            public WealthType wealthType;

            public string game_key;

            public uint stage_index;
        }

        public class Response : ResponsePacketHeader
        {
            public uint ruby;
            public uint diamond;
        }
    }

    /// <summary>
    /// 친구 요청
    /// </summary>
    [Serializable]
    public class Visit : NetProxy<Visit.Request, Visit.Response>
    {
        /// <summary>
        /// user_seq is a string here, unlike the ulong sequences used elsewhere in this file.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// 전투 상대방의 시퀀스 번호
            /// </summary>
            public string user_seq;
            /// <summary>
            /// 전투 상대방의 닉네임
            /// </summary>
            public string nickname;

            ///////////////////////////////////////////////////////
            // 부대 지정
            public TroopType troop_type;
        }

        /// <summary>
        /// The response bundles the other user's cards, items and friend info, all three created
        /// with it, while user_exp and card_index are uint.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            // 친구의 유저 경험치
            // 방문 시 지불할 에너지
            public uint user_exp;
            public uint card_index;

            public List<NetCardInfo> CardList = new List<NetCardInfo>();
            public List<NetItemInfo> ItemList = new List<NetItemInfo>();
            public NetFriendInfo friendInfo = new NetFriendInfo();
        }
    }

    /// <summary>
    /// 친선 대전
    /// </summary>
    [Serializable]
    public class FriendlyMatch : NetProxy<FriendlyMatch.Request, FriendlyMatch.Response>
    {
        /// <summary>
        /// These request fields match Visit.Request exactly: a string user_seq, a nickname and a
        /// TroopType.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// 전투 상대방의 시퀀스 번호
            /// </summary>
            public string user_seq;
            /// <summary>
            /// 전투 상대방의 닉네임
            /// </summary>
            public string nickname;

            ///////////////////////////////////////////////////////
            // 부대 지정
            public TroopType troop_type;
        }

        /// <summary>
        /// Extends Visit's card, item and friend data with the formation type, fmt_lv as a byte
        /// from 0 to 255, rivalUserSkill, a master card and guild skills. Every reference field
        /// here is created with the response.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// 대전 상대방의 진영 정보
            /// </summary>
            public NFormationType fmt;
            /// <summary>
            /// 대전 상대방의 진영 레벨
            /// </summary>
            public byte fmt_lv;

            public uint rivalUserSkill;

            public List<NetCardInfo> CardList = new List<NetCardInfo>();
            public List<NetItemInfo> ItemList = new List<NetItemInfo>();
            public NetFriendInfo friendInfo = new NetFriendInfo();
            public NetCardInfo master_card = new NetCardInfo();

            // 길드 스킬 정보
            public List<NetGuildSkillSimpleInfo> rivalGuildSkillInfoList = new List<NetGuildSkillSimpleInfo>();
        }
    }

    /// <summary>
    /// PUSH 옵션 설정
    /// </summary>
    [Serializable]
    public class PushOption : NetProxy<PushOption.Request, PushOption.Response>
    {
        /// <summary>
        /// push and sms each take a PushRecvCode, and the response adds nothing.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public PushRecvCode push;
            public PushRecvCode sms;
        }

        public class Response : ResponsePacketHeader
        {

        }
    }

    /// <summary>
    ///챗서버 주소
    /// </summary>
    [Serializable]
    public class ChatServer : NetProxy<ChatServer.Request, ChatServer.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public string ServerIp;
            /// <summary>
            /// Port is a ushort, covering the full TCP port range 0 to 65535, and ServerIp is a
            /// string.
            /// </summary>
            public ushort Port;
        }
    }

    /// <summary>
    /// 튜토리얼 목록 보내주기
    /// </summary>
    [Serializable]
    public class TutorialList : NetProxy<TutorialList.Request, TutorialList.Response>
    {
        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// tutolist starts empty on a new response.
            /// </summary>
            public List<NetTutorialInfo> tutolist = new List<NetTutorialInfo>();
        }
    }

    /// <summary>
    /// 튜토리얼 스킵 설정
    /// </summary>
    [Serializable]
    public class TutorialSkip : NetProxy<TutorialSkip.Request, TutorialSkip.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// skip_tuto_list has no initializer and is null on a new request until a list is
            /// assigned.
            /// </summary>
            public List<uint> skip_tuto_list;
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}
