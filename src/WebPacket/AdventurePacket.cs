using System;
using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// 모험모드 클리어
    /// </summary>
    [Serializable]
    public class AdventureClear : NetProxy<AdventureClear.Request, AdventureClear.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// ushort fields cap each kill count at 65535.
            /// </summary>
            public ushort monster_kill = 0; // 몬스터 처치
            public ushort boss_monster_kill = 0; // BOSS 몬스터 처치
            public byte star = 0;			     // 별개수
            /// <summary>
            /// Ordered lists of card identifiers; order is kept as the client sends it.
            /// </summary>
            public List<ulong> lives_deck = new List<ulong>(); // ?생존 덱 순서??
            public List<ulong> death_deck = new List<ulong>(); // ?사망 덱 순서??

            /// <summary>
            /// Created up front so the request serializes with a result object even when the caller
            /// never assigns one.
            /// </summary>
            public NetGameResult result = new NetGameResult();
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Left null until the server fills it.
            /// </summary>
            public NetGameResultInfo game_result; // 게임결과	
            public int adv_progress;	// 모험모드 진행상황(모험모드 진행, 스토리 스테이지 클리어, 모험모드 클리어)
            public int charge_point = 0; // 보유중인 충전 포인트
            /// <summary>
            /// Null when the response carries no attendance data.
            /// </summary>
            public NetAttendenceInfo attendence = null; // 출석체크 정보(attendence_info와 동일)
            public int epic_monster_charge = 0; // 영웅 충전 포인트
            /// <summary>
            /// Starts empty rather than null, so readers can iterate it without a null check.
            /// </summary>
            public List<NetCardInfo> cardInfoList = new List<NetCardInfo>();
        };
    }

    /// <summary>
    /// 모험모드 별 보상 받기
    /// </summary>
    [Serializable]
    public class AdventureStarReward : NetProxy<AdventureStarReward.Request, AdventureStarReward.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Chapter and difficulty must match the pair received from the chapter and difficulty
            /// selection.
            /// </summary>
            public uint chapter_index = 0; // 챕터밎난이도 선택에서 받은 챕터 인덱스
            public NLevelOfDifficulty difficulty; // 챕터 밎 난이도 선택에서 받은 난이도
            /// <summary>
            /// ushort keeps the count between 0 and 65535.
            /// </summary>
            public ushort star_reward_num = 0; // 지불해야할 게임재화의 수량
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Optional on the wire; stays an empty list when the server omits it.
            /// </summary>
            public List<NetRewardData> packages = new List<NetRewardData>(); // [옵션] 수령 가능한 보상 목록
        };
    };
    /// <summary>
    /// 모험모드 리워드
    /// </summary>
    [Serializable]
    public class AdventureRewards : NetProxy<AdventureRewards.Request, AdventureRewards.Response>
    {
        /// <summary>
        /// Carries only the header fields.
        /// </summary>
        public class Request : RequestPacketHeader
        {
        };

        /// <summary>
        /// All three values come back as strings, including the stage index, and need parsing
        /// before numeric use.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
            public string game_key;
            public string select_card_order;
            public string stage_index;
        };
    };

    /// <summary>
    /// Starts a normal adventure stage; the returned game_key identifies this play session.
    /// </summary>
    [Serializable]
    public class AdventureStart : NetProxy<AdventureStart.Request, AdventureStart.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public uint stage_index = 0; // 스테이지 인덱스
            public int select_troops_no;  // 선택한 부대 번호 // 일반모험I(普冒)/일반모험II(儒冒)
            /// <summary>
            /// Byte flag for consecutive play; 0 is the default.
            /// </summary>
            public byte consecutivelyPlay = 0;         // 연속플레이
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Keep this key for the session; the wave clear request sends a game_key back.
            /// </summary>
            public string game_key;  // 세션별 게임 고유키(!)
            /// <summary>
            /// Null when the server sends no drop reward; check before reading.
            /// </summary>
            public NetDropRewardInfo drop_reward_info = null; // 드랍리워드
            public NetDropRewardInfo trap_drop_reward_info = null;    // 웨이브 함정 - 드랍리워드
            public int CrystalCount = 0;    //보유중인 결정의 수
            /// <summary>
            /// uint, so the held amount can never be negative.
            /// </summary>
            public uint total_gold = 0;     //모험모드 데이터 속 보유중인 게임재화
            public int select_stage_index;  //선택된 스테이지 사용
            public int epic_monster_charge = 0; // 보유 영웅 충전수       
            public bool check = false;
            /// <summary>
            /// Empty list when the stage has no wave traps.
            /// </summary>
            public List<int> wave_trap_list = new List<int>(); // 챕터 

        };
    };

    /// <summary>
    /// Requests story info for a chapter and difficulty.
    /// </summary>
    [Serializable]
    public class AdventureStoryInfo : NetProxy<AdventureStoryInfo.Request, AdventureStoryInfo.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public uint chapterIdx;
            public NLevelOfDifficulty difficulty; // 난이도 갯수
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Null until the server supplies the story info.
            /// </summary>
            public NetStoryInfo info = null;
        };
    };


    /// <summary>
    /// Same request shape as AdventureStart, but the response has no trap rewards, gold or hero
    /// charge.
    /// </summary>
    [Serializable]
    public class AdventureStoryStart : NetProxy<AdventureStoryStart.Request, AdventureStoryStart.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public uint stage_index = 0; // 스테이지 인덱스
            public int select_troops_no;  // 선택한 부대 번호 // 일반모험I(普冒)/일반모험II(儒冒)
            public byte consecutivelyPlay = 0;         // 연속플레이
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public string game_key;  // 세션별 게임 고유키(!)
            public NetDropRewardInfo drop_reward_info = null; // 드랍리워드
            public int CrystalCount = 0;    //보유중인 결정의 수
            public int select_stage_index;  //선택된 스테이지 사용
            public bool check = false;
        };
    };

    /// <summary>
    /// Unlike AdventureClear, this request sends no death_deck.
    /// </summary>
    [Serializable]
    public class AdventureStoryClear : NetProxy<AdventureStoryClear.Request, AdventureStoryClear.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public ushort monster_kill = 0; // 몬스터 처치
            public ushort boss_monster_kill = 0; // BOSS 몬스터 처치
            public byte star = 0;			     // 별개수
            public List<ulong> lives_deck = new List<ulong>(); // ?생존 덱 순서??

            public NetGameResult result = new NetGameResult();
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public NetGameResultInfo game_result; // 게임결과	
            public int adv_progress;	// 모험모드 진행상황(모험모드 진행, 스토리 스테이지 클리어, 모험모드 클리어)
        };
    };

    /// <summary>
    /// Dungeon start sends no consecutivelyPlay flag, unlike the other start requests.
    /// </summary>
    [Serializable]
    public class AdventureDungeonStart : NetProxy<AdventureDungeonStart.Request, AdventureDungeonStart.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public uint stage_index = 0; // 스테이지 인덱스
            public int select_troops_no;  // 선택한 부대 번호 // 일반모험I(普冒)/일반모험II(儒冒)
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public string game_key;  // 세션별 게임 고유키(!)
            public NetDropRewardInfo drop_reward_info = null; // 드랍리워드
            public NetDropRewardInfo trap_drop_reward_info = null; // 웨이브 함정 - 드랍리워드
            public int CrystalCount = 0;    //보유중인 결정의 수
            /// <summary>
            /// Defaults to DateTime.MinValue when the server omits it.
            /// </summary>
            public System.DateTime CrystalLastUpdate; // 마지막 결정수가 갱신된 시간
            public int after_charge_point = 0; // 차감 후 보유중인 충전 포인트
            /// <summary>
            /// Defaults to DateTime.MinValue when the server omits it.
            /// </summary>
            public System.DateTime dungeon_open_time; // 던전 오픈 시간
            public int select_stage_index; // 선택한 스테이지 인덱스
            public bool check = false;
            public List<int> wave_trap_list = new List<int>(); // 챕터 
        };
    };
    /// <summary>
    /// 모험던전 클리어
    /// </summary>
    [Serializable]
    public class AdventureDungeonClear : NetProxy<AdventureDungeonClear.Request, AdventureDungeonClear.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public ushort monster_kill = 0; // 몬스터 처치
            public ushort boss_monster_kill = 0; // BOSS 몬스터 처치
            public List<ulong> lives_deck = new List<ulong>(); // ?생존 덱 순서??
            public List<ulong> death_deck = new List<ulong>(); // ?사망 덱 순서??
            /// <summary>
            /// Built with a default object so a result is always serialized.
            /// </summary>
            public NetGameResult result = new NetGameResult(); // 게임에 성공했는지, 실패했는지, 스테이지 클리어인지 여부??
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public NetGameResultInfo game_result; // 게임결과
            /// <summary>
            /// Empty rather than null when no card data is returned.
            /// </summary>
            public List<NetCardInfo> cardInfoList = new List<NetCardInfo>();
        };
    };
    /// <summary>
    /// 모험던전 웨이브 클리어
    /// </summary>
    [Serializable]
    public class AdventureWaveClear : NetProxy<AdventureWaveClear.Request, AdventureWaveClear.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Should be the game_key from the matching start response.
            /// </summary>
            public string game_key;  // 게임키
            public uint stage_index = 0; // 스테이지 인덱스
            /// <summary>
            /// ushort limits wave numbers to 65535.
            /// </summary>
            public ushort wave_num = 0;  // 웨이브 번호
            public List<ulong> lives_deck = new List<ulong>(); // ?생존 덱 순서??
            public List<ulong> death_deck = new List<ulong>(); // ?사망 덱 순서??
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public List<NetCardInfo> cardInfoList = new List<NetCardInfo>();
        };
    };
    /// <summary>
    /// 모험장착 결정정보
    /// </summary> 
    [Serializable]
    public class AdventureCrystalInfo : NetProxy<AdventureCrystalInfo.Request, AdventureCrystalInfo.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Signed int here, while other requests send the chapter index as uint.
            /// </summary>
            public int chapter_index;
            public NLevelOfDifficulty difficulty;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public int last_stage_index; // 최근 플레이한 스테이지 인덱스
            public int charge_point = 0; // 보유중인 충전 포인트
            public System.DateTime last_dungeon_open_time; // 던전 오픈 시간
            /// <summary>
            /// Clear stars arrive as one string of characters, as in the sample 11111000, not as a
            /// list.
            /// </summary>
            public string clear_star;       // 모험모드, 클리어한 별 목록(배열). 11111000
            /// <summary>
            /// Each flag defaults to false when the server leaves it out.
            /// </summary>
            public bool star_reward1 = false;
            public bool star_reward2 = false;
            public bool star_reward3 = false;
            public int epic_monster_charge = 0; // 영웅 충전 포인트
        };
    };
}
