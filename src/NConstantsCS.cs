using System;
using UnityEngine;

/// <summary>
/// Holds only nested static classes of static readonly fields. Each nested class has its own type
/// initializer, which runs on first use, so a field may read a value from another nested class
/// whatever their order in the file. Inside one class, fields initialize in textual order, so a
/// field must come after every field of that class it reads. Unlike const, these values are read at
/// run time, so they cannot serve as case labels or attribute arguments.
/// </summary>
public class NConstantsCS
{

    // NOTE: 동기식으로 씬을 불러옴. 원래 씬 로드 방식. (다량 스크립트 및 다량 메모리 사용시 회귀적으로 활용해볼 것)
    public static readonly bool USE_ASYNC_SCENE_LOAD = true;

    public static class GameSetting
    {
        public static readonly float DefAcceleration = 1.2f; // 기본 가속
        public static readonly float Acceleration = 1.65f; // 기본 가속
        public static readonly float AddUltiAcceleration = 2f; // 필살기쓰는동안 보정치
        public static readonly float AddWaveAcceleration = 1.0f; // 웨이브 이동시간동안 보정치
        public static readonly float AccelerationQA = 1.0f;		// 가속 보정치 QA용
        public static readonly float SkillMonopolyTime = 0.75f; // 스킬 독점시 시간
        public static readonly float MonopolyTimeScale = 0.32f; // 스킬 독점시 가속
    }

    public static class CommunicationContract
    {
        public static readonly double HEAR_BEAT_TIME = 60.0;			// 하트비트 주기 (초단위), 콜론뒤를 바꿀 필요가 있다면 상황별로 핸들러 분리해서 주기를 다르게 사용할 수 있는 구조를 만들것
        public static readonly ushort TRYSEND_MAX = 3;							// 맥스값만큼 리트라이 하고 리트라이 송신전송이 실패하면 접속을 끊는다
        public static readonly double SEND_WAIT_SEC = 1.0;							// 송신타임아웃 (콜론이전값) 	(하트비트 보낼때마다 체크함)
    }

    public static class ClientVersion
    {
        public static readonly ulong CLIENT_VERSION = 2017070701; 
    }

    public static class Restriction
    {
        public static readonly int MaxInvenItemCount = 150;
        public static readonly int MaxInvenCardCount = 150;
        public static readonly uint MaxUserLevel = 40;
        public static readonly uint MaxCardLevel = 30;
        public static readonly uint MaxCardGrade = 6;
        public static readonly uint MaxItemGrade = 6;
        public static readonly uint MaxGuildLevel = 50;
        public static readonly uint MaxGuildGateLevel = 50;
        public static readonly uint InfinityTowerPattern = 6;
        public static readonly int InfiniteTowerMaxStage = 30;
        public static readonly uint InfinityTowerDefaultSeasonDays = 14;

        // 클라 통신 패킷 암복호 사용 적용/중지 여부 (기본적으로 적용)
        public static readonly bool UsePacketEncrypt = true;
        /// <summary>
        /// The trailing note says 32 bytes. The string has 32 characters, which gives 32 bytes only
        /// under an encoding that stores one byte per character. Changing the length changes the
        /// key size.
        /// </summary>
        public static readonly string PacketEncryptKey = "PACKET_ENCRYPT_KEY_PLACEHOLDER00"; //32 bytes
        /// <summary>
        /// As with the key, the 16 characters give the 16 bytes noted only under a
        /// one-byte-per-character encoding.
        /// </summary>
        public static readonly string PacketEncryptIV = "PACKET_IV_PLCHLD"; //16 bytes
        public static readonly int MaxHonor = 1000;

        // 우편함
        public static readonly uint ReadPostCount = 30;
        public static readonly uint PostUpdateTime = 5;
        /// <summary>
        /// DateTime comparison and equality look only at ticks and ignore Kind. So this Local value
        /// equals any DateTime with the same ticks, whether its Kind is Utc or Unspecified.
        /// </summary>
        public static readonly DateTime PostMinValue = new DateTime(1900, 1, 1, 0, 0, 0, System.DateTimeKind.Local);
        public static readonly int PostMessageMax = 80;
        public static readonly uint PostMaxCnt = 100;

        public static readonly uint HeroSellCount = 15;
        public static readonly uint ItemSellCount = 15;
        public static readonly uint ItemDeCompose = 15;
        public static readonly uint HeroDecompositionCount = 15;
        public static readonly uint ItemDecompositionCount = 15;
    }

    public static class FiveDefine
    {
        public static readonly uint DropNone = 0;
        // 유저 기준 민병대수
        public static readonly byte BaseTroopNumber = 0;
        // 스테이지 드랍 아이템 최대갯수
        public static readonly uint StageDropItemMaxCount = 3;
        // 스테이지 보상 아이템 최대갯수
        public static readonly uint StageRewardItemMaxCount = 3;
        // PvP 민병대수
        public static readonly byte PvpTroopNumber = 1;
        // PvP 초기 포인트
        public static readonly int PvpInitPoint = 800;
        // 단검필요갯수
        public static readonly byte DaggerDecreaseCount = 1;
        // 깃발필요갯수
        public static readonly byte FlagDecreaseCount = 1;
        // 해골필요갯수
        public static readonly byte SkullDecreaseCount = 1;
        // 경계석필요갯수
        public static readonly byte InfiniteTowerUseLightKey = 1;
    }

    /// <summary>
    /// Timers here are written as products such as 10 * 60 = 600 and 30 * 60 = 1800, computed in
    /// int and then widened to double. A ruby purchase gives CRYSTAL_CHARGE_CNT_BY_RUBY crystals
    /// for CRYSTAL_CHARGE_NEED_RUBY rubies, so 15 rubies buy 10 crystals, or 1.5 rubies each. Every
    /// cap is below uint.MaxValue (4,294,967,295). Even two amounts at GOLD_CNT_MAX add up to
    /// 1,999,999,998, which still fits.
    /// </summary>
    public static class WealthDefine
    {
        // 골드 최대치
        public static readonly uint GOLD_CNT_MAX = 999999999;
        // 루비 최대치
        public static readonly uint RUBY_CNT_MAX = 99999;
        // 마나석 최대치
        public static readonly uint DIA_CNT_MAX = 99999;
        // 명예 최대치
        public static readonly uint HONOR_CNT_MAX = 5000;
        // 크리스탈 자동 회복 최대치
        public static readonly uint CRYSTAL_AUTO_CHARGE_CNT_MAX = 10;
        // 크리스탈 최대치
        public static readonly uint CRYSTAL_CNT_MAX = 9999;
        // 크리스탈 자동 회복 시간
        public static readonly double CRYSTAL_AUTO_CHARGE_SEC = 10 * 60; // 10분
        // 크리스탈 구매 필요 루비 개수
        public static readonly uint CRYSTAL_CHARGE_NEED_RUBY = 15; // 크리스탈 개당 15 루비
        // 크리스탈 구매로 증가 하는 크리스탈 갯수
        public static readonly uint CRYSTAL_CHARGE_CNT_BY_RUBY = 10; // 15 루비당 10 크리스탈씩 증가

        // 단검 자동 회복 최대치
        public static readonly uint DAGGER_AUTO_CHARGE_CNT_MAX = 5;
        // 단검 최대치
        public static readonly uint DAGGER_CNT_MAX = 5;
        // 단검 회복 30분
        public static readonly double DAGGER_AUTO_CHARGE_SEC = 30 * 60;

        // 단검 구매
        public static readonly uint DAGGER_CHARGE_NEED_RUBY = 30;

        // 깃발 자동 회복 최대치
        public static readonly uint GCRYSTAL_AUTO_CHARGE_CNT_MAX = 5;
        // 깃발 최대치
        public static readonly uint GCRYSTAL_CNT_MAX = 5;
        // 깃발 회복 시간
        public static readonly double GCRYSTAL_AUTO_CHARGE_SEC = 30 * 60;
        // 깃발 구매
        public static readonly uint GCRYSTAL_CHARGE_NEED_RUBY = 30;

        // 경계석 자동 회복 최대치
        public static readonly uint LIGHTKEY_AUTO_CHARGE_CNT_MAX = 5;
        // 경계석 최대치
        public static readonly uint LIGHTKEY_CNT_MAX = 5;
        // 경계석 회복 시간
        public static readonly double LIGHTKEY_AUTO_CHARGE_SEC = 30 * 60;
        // 경계석 구매
        public static readonly uint LIGHTKEY_CHARGE_NEED_RUBY = 30;

        // 해골 자동 회복 최대치
        public static readonly uint SKULL_AUTO_CHARGE_CNT_MAX = 5;
        // 해골 최대치
        public static readonly uint SKULL_CNT_MAX = 5;
        // 해골 회복 시간
        public static readonly double SKULL_AUTO_CHARGE_SEC = 30 * 60;
        // 해골 구매
        public static readonly uint SKULL_CHARGE_NEED_RUBY = 30;

        // 한정 조우 횟수
        public static readonly uint DAILY_CNT_MAX = 1;
        // 행운의 동전 최대치
        public static readonly uint FLAG_CNT_MAX = 999999999;

        // 유저 레벨업시 증가하는 크리스탈 양
        public static readonly int USER_LEVEL_UP_ADD_CRYSTAL_FACTOR = 14;
        // 포르탈 최대 갯수
        public static readonly ushort PORTAL_CNT_MAX = 5;
        // 스케일 최대치
        public static readonly uint SCALES_CNT_MAX = 999999999;
    }

    public static class CCU
    {
        public static readonly int CCU_CHECK_TIME = 3;		// 3 분마다 체크
    }

    public static class RoadTrialDefine
    {
        public static readonly int START_STAGE_INDEX = 71000;   // 용사의길 첫 스테이지 시작번호
        public static readonly uint INIT_RUBY_NUM = 500;        // 초기화시 필요 루비
        public static readonly uint SKIP_RUBY_NUM = 30;         // 스텝 스킵 필요 루비
        /// <summary>
        /// Zero here means no limit, so any bound check against this value must handle 0 separately
        /// from a real count.
        /// </summary>
        public static readonly byte MAX_INIT_COUNT = 0;          // 초기화 최대 횟수 0 = 제한없음
        public static readonly uint MATCH_GOLD_NUM = 500;       // 매칭시 필요한 골드
        public static readonly byte MAX_INIT_RUBY_COUNT = 1;
    }

    //침공 관려 변수들
    public static class InvadeDefine
    {
        /// <summary>
        /// default(uint) is 0.
        /// </summary>
        public static readonly uint WEAPON_ENHANCE_FACTOR = default(uint); //강화에 필요한 코인수 증가치
        public static readonly uint MAX_MINING_PER_DAY = 3;             // 일일 채광 회수 max
        public static readonly uint MINING_MINUTE = 60;                 // 채광시 소요시간 m단위로 
        public static readonly uint MATCH_FIND_GOLD = 500;              // 침공시 부족한 재료가 없을 때 골드로 잴료 대신할 때 
        public static readonly uint UPDATE_GOLD = 1000;                 // 재료강화나 무기강화인 골드로 대신할 때 필요한 골드
        public static readonly uint UPDATE_GOLD_BAR = 1;                // 재료강화나 무기강화인 마나석대신할 때 필요한 금괴
        public static readonly uint UPDATE_MITHRIL = 1;                 // 재료강화나 무기강화인 마나석대신할 때 필요한 미스릴

        public static readonly double GOLD_EXCHANGE = 0.05;             // 골드를 루비 교환
        public static readonly double GOLD_BAR_EXCHANGE = 5000;         // 금괴을 루비 교환
        public static readonly double MITHRIL_EXCHANGE = 5000;         // 미스릴을 루비 교환

        public static readonly uint DEFAULT_SHEILD_TIME = 3;            // 쉴드 능력으로 보호 시간 시
        public static readonly uint INVADED_SHEILD_TIME = 3;            // 쉴드 능력으로 보호 시간 시
        public static readonly uint BASE_MINING_ENHANCE_GOLD = 6000;    // 채광 강화 재료의 충족을 위한 골드 
        public static readonly uint BASE_MINING_COUNT = 50;             // 채광 강화 재료의 충족을 위한 최소 채광 회수
        public static readonly double MINING_ENHANCE_FACTOR = 0.1;      // 채광 강화에 의한 보상 증가치
        public static readonly uint MAX_MINING_ENHANCE = 20;            // MAX 강화 O1
        public static readonly double GOLD_ORE_STORAGE_FATOR = 0.1;     // 광석 창고 레벨에 의한 최대치 증감분 (레벨당 증가비율)
        public static readonly uint START_GOLD_ORE_STORAGE_MAX = 5000;  // 광석 창고 레벨1의 수용 가능한 최소 광석의 량 !O1
        public static readonly byte MAX_WEAPON_ENHANCE = 5;             // 무기 강화 최대치  !O1
        public static readonly int START_INVADE_STAGE = 91001;          // 침공 첫 스테이지 시작번호  !O1
        public static readonly uint MATCH_NEED_GOLD_ORE = 1000;         // 매칭시 타겟이 필요로하는 광석의 양 !O1
        public static readonly byte INVADE_WEAPON_MAX_LEVEL = 30;       // 무기 최대 레벨 !O1
        public static readonly byte INVADE_WEAPON_MAX_ENHANCE = 5;      // 무기 최대 강화 레벨 !O1
        public static readonly byte INVADE_WEAPON_MAX_EVOLVE = 5;       // 무기 최대 진화 레벨 !O1
		public static readonly uint INVADE_WEAPON_LEVEL_UP_RUBY    = 10;    // 무기 업그레이트 비용 10루비, 30000골드 - 강화 룰은 캐릭터와 동일 !O1
        public static readonly uint INVADE_WEAPON_LEVEL_UP_GOLD    = 30000;    // 무기 업그레이트 비용 10루비, 30000골드 - 강화 룰은 캐릭터와 동일 !O1
        public static readonly uint INVADE_WEAPON_ENHANCE_RUBY     = 100;    // 무기 특화(강화) 비용 100루비, 300000골드 !O1
        public static readonly uint INVADE_WEAPON_ENHANCE_GOLD     = 300000;    // 무기 특화(강화) 비용 100루비, 300000골드 !O1
        public static readonly uint INVADE_WEAPON_EVOLVE_RUBY      = 200;    // 무기 진화 비용 200루비, 미스릴 6 !O1
        public static readonly uint INVADE_WEAPON_EVOLVE_MITHRIL   = 6;    // 무기 진화 비용 200루비, 미스릴 6 !O1
        public static readonly int INVADE_EXCEPT_FIND_USER_CNT     = 10;    // 최근 매칭된 유저 10명 제외
        public static readonly long MAX_GET_MATCH_TAKE_CNT         = 50;    // 대전취소 유저 페널티를 위한 검색 최대값
        /// <summary>
        /// The user share and the system share add up to 1.0. For example, 1000 ore splits into 700
        /// and 300.
        /// </summary>
        public static readonly double INVADE_GOLDORE_USER          = 0.7;    // 금광석 유저 70%
        public static readonly double INVADE_GOLDORE_SYSTEM        = 0.3;    // 금광석 시스템 30%
    }

    // 약탈 패널티
    public static class InvadeStealPenalty
    {
		/// <summary>
		/// The six bands cover player levels 1 to 30 with no gap between them. The fraction rises
		/// with level, from 0.05 up to 0.95.
		/// </summary>
		public static readonly double STEAL_PENALTY_1 = 0.05; 	// 약탈 감소 5% 플레이어 레벨 1~4
		public static readonly double STEAL_PENALTY_2 = 0.1; 	// 약탈 감소 10% 플레이어 레벨 5~9
		public static readonly double STEAL_PENALTY_3 = 0.25; 	// 약탈 감소 25% 플레이어 레벨 10~14
		public static readonly double STEAL_PENALTY_4 = 0.5; 	// 약탈 감소 50% 플레이어 레벨 15~19
		public static readonly double STEAL_PENALTY_5 = 0.75; 	// 약탈 감소 75% 플레이어 레벨 20~24
		public static readonly double STEAL_PENALTY_6 = 0.95; 	// 약탈 감소 95% 플레이어 레벨 25~30

		public static readonly uint STEAL_GOLD_MAX_1 = 5000; 	// 기본 약탈 예상 약탈량 1~4
		public static readonly uint STEAL_GOLD_MAX_2 = 10000; 	// 기본 약탈 예상 약탈량 5
		public static readonly uint STEAL_GOLD_MAX_3 = 25000; 	// 기본 약탈 예상 약탈량 6
		public static readonly uint STEAL_GOLD_MAX_4 = 50000; 	// 기본 약탈 예상 약탈량 7
		public static readonly uint STEAL_GOLD_MAX_5 = 75000; 	// 기본 약탈 예상 약탈량 8
		public static readonly uint STEAL_GOLD_MAX_6 = 100000; 	// 기본 약탈 예상 약탈량 9
		public static readonly uint STEAL_GOLD_MAX_7 = 150000; 	// 기본 약탈 예상 약탈량 10
		public static readonly uint STEAL_GOLD_MAX_8 = 200000; 	// 기본 약탈 예상 약탈량 11
		public static readonly uint STEAL_GOLD_MAX_9 = 250000; 	// 기본 약탈 예상 약탈량 12
		public static readonly uint STEAL_GOLD_MAX_10 = 300000; 	// 기본 약탈 예상 약탈량 13~
		/// <summary>
		/// The array is built from the ten fields above, which must stay declared before it or
		/// every entry would be 0. Index 0 holds STEAL_GOLD_MAX_1 and index 9 holds
		/// STEAL_GOLD_MAX_10. An index outside 0 to 9 throws IndexOutOfRangeException. The
		/// uint-to-int casts keep every value, since each is far below int.MaxValue.
		/// </summary>
		public static readonly int[] MaxStealGoldByLevel = {
			(int)STEAL_GOLD_MAX_1, 
			(int)STEAL_GOLD_MAX_2, 
			(int)STEAL_GOLD_MAX_3, 
			(int)STEAL_GOLD_MAX_4, 
			(int)STEAL_GOLD_MAX_5, 
			(int)STEAL_GOLD_MAX_6, 
			(int)STEAL_GOLD_MAX_7, 
			(int)STEAL_GOLD_MAX_8, 
			(int)STEAL_GOLD_MAX_9, 
			(int)STEAL_GOLD_MAX_10};
    }

    //-- 재화 기본 변환 
    public static class BasicExchangeRate
    {
        public static readonly ushort CASH = 100;                  // 0.1달러당     O1
        public static readonly ushort GOLD = 3000;                 // 루비         O1

        /// <summary>
        /// Because RUBY is double, ONE_RUBY_TO_GOLD divides in floating point instead of integer
        /// division.
        /// </summary>
        public static readonly double RUBY = 1;                    // 루비
        public static readonly ushort HIGH_CLASS_CARD = 30;        // 3성 영웅
        public static readonly ushort HIGH_CLASS_ITEM = 20;        // 3성 유물

        public static readonly double ADVENTURE_PLAY_TIME_MINUTE = 1.5;
        /// <summary>
        /// This is initialized after GOLD and RUBY only because it follows them in the class. Moved
        /// above them, it would read both as zero, and 0 / 0.0 gives NaN. The ushort is promoted to
        /// double, so 3000 / 1.0 = 3000.0 gold per ruby. A RUBY of 0 would give positive infinity
        /// rather than throw.
        /// </summary>
        public static readonly double ONE_RUBY_TO_GOLD =  GOLD / RUBY;
    }

    //----------카드 판매 -----------------
    public static class CardSellDefine
    {
        //  variable 1 = 증가치1
        public static readonly ushort VARIABLE_1 = 4;
        //  variable 2 = 증가치2
        public static readonly ushort VARIABLE_2 = 8;
    }

    //---- 유물 판매 
    public static class ItemSellDefine
    {
        // variable 1 = 증가치1
        public static readonly ushort VARIABLE_1 = 8;
        // variable 2 = 증가치2
        public static readonly ushort VARIABLE_2 = 16;

        //variable 3 = 합성재료 골드
        public static readonly int GOLD_METERIAL = 50000;
    }

    //---- 영웅 레벨 랜덤 다이아몬드 공식
    public static class CardRandLevelDefine
    {
        // factor1 = 소모 다이아몬드 증가치
        public static readonly ushort CARD_RANDLEVEL_RUBY_FACTOR = 30;
        public static readonly short CARD_RANDLEVEL_MIN = 2;
        public static readonly short CARD_RANDLEVEL_MAX = 6;
    }

    //---- 카드 강화 
    public static class CardEnhanceDefine
    {
        public static readonly ushort MAX_CARD_ENHANCE_LEVEL = 5; // 카드 최고 강화단계    O1
		public static readonly ushort CARD_ENHANCE_POINT_FACTOR = 13; // 강화시 필요 Point 증가치
		public static readonly double CARD_ENHANCE_POINT_FACTOR_5_GRADE = 1.1; // 강화시 5성 필요 Point 증가치
		public static readonly double CARD_ENHANCE_POINT_FACTOR_6_GRADE = 1.3; // 강화시 6성 필요 Point 증가치
        public static readonly ushort CARD_ENHANCE_GOLD_FACTOR = 160;       // 강화시 필요 골드
        public static readonly ushort MAX_CARD_ENHANCE_METERIAL_CNT = 6;  // 카드강화에 사용되는 재료 갯수
    }

    //---- 게이트 강화 
    public static class GateEnhanceDefine
    {
        public static readonly ushort MAX_GATE_ENHANCE_LEVEL = 50;
        public static readonly ushort GATE_ENHANCE_POINT_FACTOR = 16;       // 강화시 필요 Point 증가치    
        public static readonly ushort GATE_CARD_ENHANCE_METERIAL_CNT = 5;  // 게이트강화에 사용되는 재료 갯수
    }

    //---- 카드 승급 
    public static class CardPromoteDefine
    {
        public static readonly ushort CARD_PROMOTE_GOLD_FACTOR = 40000;  // 카드 승급 필요 골드
    }

    //---- 초월단계 직업별 최대 레벨 정보
    public static class CardTranscendenceDefine
    {
        public static readonly ushort CARD_TRANSCENDENCE_MAX_LEVEL = 5;  // 키드 초월 가능 레벨
        public static readonly ushort CARD_TRANSCENDENCE_ADD_LEVEL = 2;  // 카드 초월시 증가되는 레벨 MAX_LEVEL * CARD_TRANSCENDENCE_ADD_LEVEL     
        public static readonly uint CARD_TRANSCENDENCE_NEED_GOLD = 200000;  // 카드 초월시 필요 초월석
    }

    public static class CardComposeDefine
    {
        public static readonly double CARD_COMPOSE_FACTOR_1 = 4.2;
        public static readonly ushort CARD_COMPOSE_FACTOR_2 = 40000; // 요건 골드 계산식
        public static readonly ushort CARD_COMPOSE_FACTOR_3 = 10000; // 요건 골드 계산식
        public static readonly byte CARD_COMPOSE_CHANCE_ID = 170;
    }

    public static class CardSpecialComposeDefine
    {
        public static readonly double CARD_SPECIAL_COMPOSE_FACTOR_1 = 1.75;
        public static readonly ushort CARD_SPECIAL_COMPOSE_FACTOR_2 = 30000;
        public static readonly ushort CARD_SPECIAL_COMPOSE_FACTOR_3 = 0;
    }
    //---- 유물 강화 
    public static class ItemEnhanceDefine
    {
        public static readonly ushort MAX_ITEM_ENHANCE_LEVEL = 5; // 최고 강화 단계    O1
		public static readonly ushort ITEM_ENHANCE_POINT_FACTOR = 6; // 강화시 필요 포인트 증가치
		public static readonly double ITEM_ENHNACE_PINT_5_GRADE_FACTOR = 1.1; // 강화시 필요 포인트 증가치 (5성)
		public static readonly double ITEM_ENHNACE_PINT_6_GRADE_FACTOR = 1.3; // 강화시 필요 포인트 증가치 (6성)
        public static readonly ushort ITEM_ENHANCE_GOLD_FACTOR = 160;   // 강화시 필요 골드 증가치      O1
        public static readonly ushort MAX_ITEM_ENHANCE_METERIAL_CNT = 6;  // 유물강화에 사용되는 재료 갯수
    }

    //---- 유물 조합
    public static class ItemCombineDefine
    {
        public static readonly uint ITEM_COMBINE_NEED_GOLD_FACTOR = 3200; // 조합시 필요 골드 증가치     O1
    }

    //---- 유물 분해 
    public static class ItemDecomposition
    {
        public static readonly uint ITEM_DECOMPOSITION_GOLD_FACTOR = 3000;  // 유물 분해시 필요한 골드 증가치       O1
        public static readonly uint ITEM_DECOMPOSITION_RUBY_FACTOR = 1;  // 유물 분해시 필요한 루비 증가치       O1

        public static readonly uint ITEM_DECOMPOSITION_D_GOLD_FACTOR = 3000; // 유물 경험치 1 ~ 2 분해
        public static readonly uint ITEM_DECOMPOSITION_D_RUBY_FACTOR = 1;  // 유물 경험치 1 ~ 2 분해
    }

    //---- 유물 -- 버프각성 
    public static class ItemBuffAwaken
    {
        //@.  버프 생성, 교체.
        public static readonly uint ITEM_BUFF_MAKE_FACTOR_GOLD = 50000; // 무기 버프 생성 비용 골드        O1
        public static readonly uint ITEM_BUFF_MAKE_FACTOR_STONE = 50;   // 무기 버프 생성 비용 마나석      O1

        public static readonly uint ITEM_BUFF_CHANGE_FACTOR_GOLD = 10000;   // 무기 버프 교체 비용 골드      O1
        public static readonly uint ITEM_BUFF_CHANGE_FACTOR_STONE = 25;     // 무기 버프 교체 비용 마나석    O1

        //@. 버프 증폭
        public static readonly uint ITEM_BUFF_AMPLIFY_LEVEL_UP_GOLD = 20000;    // 무기 버프 증폭 레벨업 비용 골드       O1
        public static readonly uint ITEM_BUFF_AMPLIFY_LEVEL_UP_STONE = 10;      // 무기 버프 증폭 레벨업 비용 마나석     O1

        public static readonly ushort ITEM_BUFF_MAX_AMPLIFY_LEVEL = 10;  // 무기 버프 증폭의 최대 레벨 값

    }

    // 룬조합
    public static class ItemRuneCombineDefine
    {
        public static readonly uint ITEM_RUNE_UPGRADE_MATERIAL_CNT = 5;
    }

    //---- 유물 -- 악마계약석 
    public static class ItemDevilCrystalDefine
    {
        public static readonly ushort DEVIL_CONTRACT_GOLD_FACTOR = 40000;      // 악마 계약시 필요한 골드          O1
        public static readonly ushort DEVIL_UNCONTRACT_DIAMOND_FACTOR = 13;   // 악마 계약 해제시 필요한 마나석   O1
    }

    //---- 스킬 
    public static class SkillDefine
    {
        public static readonly ushort MIN_CARD_GRADE = 4; // 유일 스킬이 사용가능한 최저 영웅 승급단계        O1

        public static readonly ushort MAX_SKILL_LEVEL = 10; // 스킬 최대 강화 수치 ( 기본, 유일, 악마 공통 )

        public static readonly ushort NORMAL_SKILL_ENHANCE_GOLD_FACTOR = 10000;  //기본스킬 트레이닝   골드 증가치  O1
        public static readonly ushort ULTIMATE_SKILL_ENHANCE_GOLD_FACTOR = 20000;  //유일스킬 트레이닝    골드 증가치  O1
        public static readonly ushort DEVIL_SKILL_ENHANCE_GOLD_FACTOR = 20000;  //악마스킬 트레이닝    골드 증가치  O1

        public static readonly ushort NORMAL_SKILL_ENHANCE_STONE_FACTOR = 10;  //기본스킬 트레이닝   핵석 증가치 O1
        public static readonly ushort ULTIMATE_SKILL_ENHANCE_STONE_FACTOR = 20;  //유일스킬 트레이닝    핵석 증가치 O1
        public static readonly ushort DEVIL_SKILL_ENHANCE_STONE_FACTOR = 20;  //악마스킬 트레이닝    핵석 증가치 O1
    }

    //---- 경험치  
    public static class ExpDefine
    {
        public static readonly float CARD_EXP_FACTOR = 5.5f;
        public static readonly float CARD_EXP_TRANSCENDENCE_FACTOR = 11f;
        public static readonly float CARD_EXP_GRADE_FACTOR = 1.7f;

        public static readonly short USER_EXP_FACTOR = 64;
        public static readonly short GUILD_EXP_FACTOR = 128;

        public static readonly short GUILD_GATE_EXP_FACTOR = 512;

        /// <summary>
        /// This copies Restriction.MaxCardLevel when ExpDefine first initializes, so it reads 30
        /// now.
        /// </summary>
        public static readonly uint CARD_NORMAL_MAX_LEVEL = NConstantsCS.Restriction.MaxCardLevel;  // 카드 최대 레벨
        /// <summary>
        /// The ushort operands are promoted to int before multiplying, so 5 × 2 = 10 is an int,
        /// which Convert.ToUInt32 turns into 10 extra levels.
        /// </summary>
        public static readonly uint CARD_TRANSCENDENCE_ADD_LEVEL = Convert.ToUInt32(NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_MAX_LEVEL * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL);
        public static readonly uint CARD_TRANSCENDENCE_SUBTRAC_EXP = 13900; // 초월시 차감 경험치

        /// <summary>
        /// This must stay below the two fields it adds. With the current values it is 30 + 10 = 40.
        /// </summary>
        public static readonly uint CARD_MAX_LEVEL = ExpDefine.CARD_NORMAL_MAX_LEVEL + ExpDefine.CARD_TRANSCENDENCE_ADD_LEVEL; // 초월 최대 레벨
    }

    //---- 이벤트 
    public static class RemovePeriodDefine
    {
        public static readonly short DIAMOND_FACTOR = 20;      // 이벤트 갱신 필요 마나석 -기본값             
        public static readonly int AttendenceChoiceCardLotteryPeriod = 10080;//출첵 카드 선택권
        public static readonly int ChoiceCardLotteryPeriod = 10080;  // 영웅뽑기 선택권 이벤트ID  
        public static readonly int ChoiceItemLotteryPeriod = 10080;  // 유물뽑기 선택권 이벤트ID                    
        public static readonly int CardLotteryPeriod = 10080;  // 영웅뽑기 이벤트 시간제한 이벤트ID                   
        public static readonly int ItemLotteryPeriod = 10080;  // 유물뽑기 이벤트 시간제한 이벤트ID                    
        /// <summary>
        /// -1 is a sentinel value. It is an int so it can sit beside the positive period values
        /// above.
        /// </summary>
        public static readonly int UnLimit = -1;
    }

    //---- 교환 
    public static class Exchange
    {
        //---- 루비 1개당 증가하는 골드
        public static readonly uint GOLD_PER_RUBY = 200;   // 루비 1개 증가당 증가하는 골드     O1
    }

	/**
	 @brief 장비 해제 비용
	 */
	public static class ItemUnEquip
	{
		/// <summary>
		/// The array order is the lookup order: indexes 0 to 5 match the six lines below. Inserting
		/// an entry in the middle shifts every later cost to a new index.
		/// </summary>
		public static readonly uint[] UNEQUIP_FACTOR = {
			45000,	// 무기 직당
			100000,	// 갑옷 직당
			250000,	// 장신구 직당
			350,	// 기본 무기 직당
			50,	// 무기 진화 직당
			60,	// 무기 강화 직당
		};
	}

    //---- 캠프강화 테이블
    public static class CampEnhanceDefine
    {
        public static readonly ushort VARIABLE_1 = 300;
        public static readonly ushort VARIABLE_2 = 1000;
    }

    //---- 모험모드/하드코어 기타 세팅 
    public static class AdventureDefine
    {
        public static readonly double CLEAR_GOLD_BASIC_GOLD = 650;  // 기본 획득 골드 값
        public static readonly byte MAX_CLEAR_STAR = 3;     // 최대 별 갯수
        public static readonly byte STAR_REWARD_DIVISION_FACTOR = 3;     // 별보상 나누는 단위

        public static readonly double CLEAR_GOLD_DIFFICULTY_EASY = 1;       // 이지모드 골드 비율
        public static readonly double CLEAR_GOLD_DIFFICULTY_NORMAL = 2;     // 노멀모드 골드 비율
        public static readonly double CLEAR_GOLD_DIFFICULTY_EPIC = 3;       // 에픽모드 골드 비율

        public static readonly double CARD_EXP_FACTOR_1 = 100;       // 아군 카드 획득 경험치 기본 값 - 큰 값 단위
        public static readonly ushort CARD_EXP_FACTOR_2 = 15;      // 아군 카드 획득 경험치 기본 값 - 난이도 곱하지 않는 작은 값 단위

        public static readonly double ACCOUNT_EXP_FACTOR_1 = 600;       // 계정 획득 경험치 기본 값
        public static readonly double ACCOUNT_EXP_FACTOR_LOG = 1.1;       // 계정 획득 경험치 증가치

        /// <summary>
        /// The four continue arrays in this class each hold four entries, so any index above 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static readonly uint[] CONTINUE_RUBY = { 10, 12, 14, 50, };  // 게임 이어하기 재화
        public static readonly uint[] CONTINUE_DUNGEON_RUBY = { 20, 50, 80, 110 };

        public static readonly uint[] CONTINUE_DIAMOND = { 1, 2, 2, 4 };       // 게임 이어하기 마나석
        public static readonly uint[] CONTINUE_DUNGEON_DIAMOND = { 2, 5, 8, 11 };

        /// <summary>
        /// This hex literal is 3600 in decimal.
        /// </summary>
        public static readonly uint NADVENTURE_LIMIT_TIME = 0X00000E10; // 게임 제한 시간 
        public static readonly uint AUTO_CONTINUE_GAME_PRICE = 200; // 자동 이어하기 마나석 

        public static readonly uint[] ADVENTURE_CLEARTIME = {60, 90, 90, 120, 120, 150, 90, 120};

        public static readonly uint EPIC_MONSERT_CHARGE_EASY = 5;   // 모험몬스터를 이지로 전투시 차감 갯수
        public static readonly uint EPIC_MONSERT_CHARGE_NORMAL = 2; // 모험몬스터를 노말로 전투시 차감 갯수
        public static readonly uint EPIC_MONSERT_CHARGE_EPIC = 1;   // 모험몬스터를 에픽로 전투시 차감 갯수
    }

    //---- 무한의탑 관련 데이터 
    public static class InfinityDefine
    {
        /// <summary>
        /// This is the same 30 as Restriction.InfiniteTowerMaxStage, but held in a separate field.
        /// </summary>
        public static readonly ushort MAX_FLOOR = 30; // 최대 층수 
        public static readonly byte MAX_PATTERN = 3; // 최대  무늬 사용 갯수
        public static readonly ushort CHARGE_KEY_RUBY_FACTOR = 30; // 경계석 최대갯수에서 초과 구매 과금
        public static readonly uint CONTINUE_RUBY = 30;	// 무한의탑 소탕 루비 
        public static readonly uint CONTINUE_DIAMOND = 3;	// 무한의탑 소탕 주얼 

        /// <summary>
        /// The stage-id bases across modes are 7001, 8001, 40001, 50001, 71000, 81000 and 91001. A
        /// new base must leave room for every stage of the existing ranges.
        /// </summary>
        public static readonly int START_INFI_STAGE_OFFSET = 40001;		// 무한의 계단 오프셋
        public static readonly int START_DRAGON_STAGE_OFFSET = 50001;	// 드레곤의 낙하 오프셋
    }

    //---- 퀘스트 보상  선택자의 초기값  
    public static class QuestStageRewardDefine
    {
        public static readonly byte SEL_QUEST_NONE = 0;
        public static readonly byte SEL_QUEST_REWARD_EXP = 1;
        public static readonly byte SEL_QUEST_REWARD_JEWEL = 2;
        public static readonly byte SEL_QUEST_REWARD_GOLD = 3;
        public static readonly byte SEL_QUEST_REWARD_ITEM = 4;
        public static readonly byte SEL_QUEST_REWARD_CARD = 5;
    }

    // - 퀘스트 클리어 플레그값 
    public static class QuestClear
    {
        public static readonly byte QUEST_NOT_CLEAR = 0;// 미 클리어 
        public static readonly byte QUEST_CLEAR = 1;// 클리어         
    }

    //---- 길드 확장기능 기타 공통 
    public static class GuildDefine
    {
        /// <summary>
        /// This is the same 128 as ExpDefine.GUILD_EXP_FACTOR, but held in a separate field.
        /// </summary>
        public static readonly uint GUILD_EXP_BASE_FACTOR = 128; // 길드 기본 EXP
        public static readonly int GUILD_MEMBER_GRADE_OVER_DAY = 20; // 길드원 등급 상위진입일

        public static readonly int TAX_RATIO_MAX = 10;  // 세율 최대치

        public static readonly int RANK_PAGE_MAX = 10;  // 길드랭킹 페이지 최대치
        public static readonly int RANK_COUNT_MAX_NONE_GUILD = 50;   // 길드에 가입하지 않은 사람 이 보는 길드순위 수치
        public static readonly int RANK_COUNT_MAX = 100;            // 길드원 리스트

        public static readonly int CASTLE_DEVELOP_BASE_MIN = 0;   // 성채개발 기본 최소시간
        public static readonly int DEVELOP_BASE_MIN = 0;  // 길드개발 기본 최소시간

        public static readonly int SKILL_MUL_MIN = 60;  // 길드스킬 최소시간
        public static readonly int SKILL_BASE_MIN = 300;  // 길드스킬 최소시간

        public static readonly int SKILL_MUL_GOLD = 5000;  // 길드스킬 초당비용
        public static readonly int SKILL_BASE_GOLD = 5000;  // 길드스킬 추가비용

        public static readonly int CASTLE_DEVELOP_MUL_MIN = 800;    // 성채개발 최소시간
        public static readonly int DEVELOP_MUL_MIN = 300;           // 길드개발 최소시간

        public static readonly int CASTLE_DEVELOP_MUL_GOLD = 10000; // 성채개발 초당비용
        public static readonly int CASTLE_DEVELOP_BASE_GOLD = 15000; // 성채개발 추가비용
        public static readonly int DEVELOP_MUL_GOLD = 5000; // 길드개발 초당비용
        public static readonly int DEVELOP_BASE_GOLD = 10000; // 길드개발 추가비용

        public static readonly int DEVELOP_SKILL_MUL_MIN = 60;  // 길드수련 최소시간 증가
        public static readonly int DEVELOP_SKILL_BASE_MIN = 300;  // 길드수련 최소시간 기본
        public static readonly int DEVELOP_SKILL_MUL_GOLD = 5000;  // 길드수련 초당비용
        public static readonly int DEVELOP_SKILL_BASE_GOLD = 5000;  // 길드수련 기본비용
    }

    //---- 길드 생성
    public static class GuildCreateDefine
    {
        public static readonly uint NEED_GOLD_GUILD_CREATE = 200000;  // 길드 생성 비용
    }

    //---- 길드 단체수련 기타 공통
    public static class GuildTraining
    {
        public static readonly uint NEED_FLAG_GUILD_TRAINING = 20;    // 깔발 개당 소모 최초 레벨 
        public static readonly uint TRAIN_STOP_MIN_TIME = 10; // 수련 시간 ( 분단위 )
    }

    //---- 길드 연구소 스킬
    public static class GuildSkill
    {
        public static readonly uint MAX_SKILL_LEVEL = 10; // 스킬 MAX 레벨

        /// <summary>
        /// The rate is 30000 gold or 10 rubies per minute saved, so a 10-minute cut costs 300,000
        /// gold or 100 rubies.
        /// </summary>
        public static readonly int ASSIST_MIN_PER_GOLD = 30000; // 30000 당 1분단축
        public static readonly int ASSIST_MIN_PER_RUBY = 10; // 10 당 1분단축
        public static readonly int ASSIST_ABLE_MIN = 10; // 최소 1분단축가능 비용

        // 기사단 크기 증가		길드원 본인 기준 2 ~ 20% 행동력 증가 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_AD_MUL = 1f; // ( (n*mul)+base) *1
        /// <summary>
        /// With the noted formula ((n × mul) + base) × 1, level 5 gives (5 × 1) + 2 = 7, and level
        /// 10, the MAX_SKILL_LEVEL, gives 12.
        /// </summary>
        public static readonly float ABILITY_SKILL_AD_BASE = 2f;

        // 기사단 방어 	마을방어력 2 ~ 20% 증가 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_ARMOR_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_ARMOR_BASE = 2f;

        // 기사단 모집 : 영웅모집 비용 10%[Best revise] 2 ~ 20% 감소 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_CARD_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_CARD_BASE = 2f;

        // 기사단 약탈 : 골드 획득 10%[Best revise] 2 ~ 20% 증가 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_GOLD_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_GOLD_BASE = 2f;

        // 기사단 단련 : 보유 행동력 값 2 ~ 20% 강화 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_AP_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_AP_BASE = 2f;

        // 방어력 증가		광석/채굴굴 방어력 2 ~ 20% 증가 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_RESIST_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_RESIST_BASE = 2f;

        // 공격력 증가		광석/채굴굴 능력치 2 ~ 20% 증가 / 길드 스킬 추가보정치 2 / 상위 길드스킬 사용가능한 최대 행동력 상한 +2000
        public static readonly float ABILITY_SKILL_ITEM_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_ITEM_BASE = 2f;

        // 체력 증가		광석/채굴굴 HP 2 ~ 20% 증가 / 각 길드스킬 단계갯수만큼의 추가보정치 2
        // 침공탈환몬스터 체력 증가		침공탈환몬스터 체력 20% 증가 /  상위 공격력 증가길드스킬 사용가능한 최대  상한 레벨
        public static readonly float ABILITY_SKILL_LIFE_MUL = 1f; // ( (n*mul)+base) *1
        public static readonly float ABILITY_SKILL_LIFE_BASE = 2f;

        // 채굴비율 변경 //침공탈환몬스터 피해량 20% 감소 /  상위 공격력 증가길드스킬 사용가능한 최대  상한 레벨 
        public static readonly int ABILITY_SKILL_ITEM_RATE = 2; //  상위 공격력 증가길드스킬의 적용 레벨당 10% 감소
    }
    //---- 길드 연구소 기타 공통
    public static class GuildLaboratory
    {
        public static readonly uint MAX_LABORATORY_LEVEL = 10;   // 연구소 MAX 레벨
        public static readonly uint MAX_SKILL_LEVEL = 10; // 스킬 MAX 레벨

        public static readonly uint BASE_RESEARCH_ASSIST_GOLD = 30000;   // 연구 단축 골드
        public static readonly uint BASE_RESEARCH_ASSIST_RUBY = 10;  // 연구 단축 루비
        /// <summary>
        /// The rate is 3000 gold or 1 ruby per minute, a tenth of GuildSkill's rates. The
        /// BASE_RESEARCH_ASSIST fields above still hold GuildSkill's 30000 and 10.
        /// </summary>
        public static readonly int ASSIST_MIN_PER_GOLD = 3000;
        public static readonly int ASSIST_MIN_PER_RUBY = 1;
        public static readonly int ASSIST_ABLE_MIN = 10; // 최소 1분단축가능 비용

        // 목재 생산량 증가 1 ~ 5% 증가
        public static readonly float ABILITY_CASTLE_MEMBER_MUL = 5f;
        public static readonly float ABILITY_CASTLE_MEMBER_BASE = 5f;
        // 강철 생산량 증가 1 ~ 5% 증가
        public static readonly float ABILITY_CASTLE_SUPPORT_MUL = 5f;
        public static readonly float ABILITY_CASTLE_SUPPORT_BASE = 10f;

        // 증기 생산량 증가 1 ~ 5% 증가
        public static readonly float ABILITY_CASTLE_MAX_SUPPORT_MUL = 10000f;
        public static readonly float ABILITY_CASTLE_MAX_SUPPORT_BASE = 10000f;
        // 건축물 건설, 강화, 수리시간 1% 단축 1% 단축 
        public static readonly float ABILITY_CASTLE_BUILDING_MUL = 1f;
        public static readonly float ABILITY_CASTLE_BUILDING_BASE = 1f;

        // 일일 던전 입장 확률 +1 ~ +10% 상승	
        public static readonly float ABILITY_DUNGEON_DIFFICULT_MUL = 1f;
        public static readonly float ABILITY_DUNGEON_DIFFICULT_BASE = 1f;
        // 일일 던전 성공 확률 1 ~ 10% 상승
        public static readonly float ABILITY_DUNGEON_COUNT_MUL = 3.3f;
        public static readonly float ABILITY_DUNGEON_COUNT_BASE = 1f;
        // 일일 던전 성공시 보상 획득량 1 ~ 10% 상승
        public static readonly float ABILITY_DUNGEON_USE_MUL = 1.6f;
        public static readonly float ABILITY_DUNGEON_USE_BASE = 3f;

        // 수련장 슬롯 수 1 ~ 3개 증가
        public static readonly int ABILITY_TRAINING_SLOT_MIN = 1;
        public static readonly int ABILITY_TRAINING_SLOT_MAX = 3;
        /// <summary>
        /// Per its note, the value is used as 1 − (n × 0.2). For n from ABILITY_TRAINING_SLOT_MIN 1
        /// to ABILITY_TRAINING_SLOT_MAX 3 that gives 0.8 down to 0.4. At n = 5 the result would
        /// reach 0.
        /// </summary>
        public static readonly float ABILITY_TRAINING_SLOT_SUM = 0.2f;	// 1 - (n*수치) 라서
        public static readonly float ABILITY_TRAINING_SLOT_BASE = 1f;
        // 수련장 영웅 획득 경험치 1 ~ 10% 증가
        public static readonly float ABILITY_TRAINING_EXP_MUL = 50f;
        public static readonly float ABILITY_TRAINING_EXP_BASE = 50f;
        public static readonly float ABILITY_TRAINING_EXP_MIN = 10f;

        // 상점 상품 종류 증가
        public static readonly float ABILITY_SHOP_SLOT_MUL = 0.9f;
        public static readonly float ABILITY_SHOP_SLOT_BASE = 1f;
        // 상점 1일 갱신 횟수 증가
        public static readonly float ABILITY_SHOP_COUNT_MUL = 0.9f;
        public static readonly float ABILITY_SHOP_COUNT_BASE = 1f;

        // 길드 스킬 레벨 증가
        public static readonly float ABILITY_SKILL_LEVEL_MUL = 1f;
        public static readonly float ABILITY_SKILL_LEVEL_BASE = 1f;

        // 성채 강화단계 제한 상승		
        public static readonly float ABILITY_GATE_LEVEL_MUL = 1f;
        public static readonly float ABILITY_GATE_LEVEL_BASE = 2f;
    }

    //---- 길드 레벨
    public static class GuildLevel
    {
        public static readonly uint MAX_GUILD_LEVEL = 10;        // 길드 MAX 레벨
        public static readonly uint BASE_GUILD_EXP = 2500;       // 기본 길드 경험치
    }

    //---- 길드 
    public static class GuildSetting
    {
        public static readonly int SendTroopList_Max = 10;              // 부대 보낼 목록 최대치
        public static readonly int SendTroop_Max = 3;                   // 부대 보낼 수

        public static readonly int UpgradeSendTroop_Max = 5;            // 단장은 업글 후 부대 보낼 수
        public static readonly int GuildTroopMax = 4;                   // 부대 수

        public static readonly int GuildGateMax = 4;                      // 성채 최대치
        public static readonly int RecommendRefreshTime = 30;           // 길드 추천 리스트 갱신시간

        public static readonly int SupportGoldTime = 10;
        public static readonly int SupportGoldPerTime = 1000;


        public static readonly int AutoMatchingTimeMax = 300;           // 자동매칭 최대시간

        public static readonly int WarWaitTimeMax = 300;                    // 길드전 시작 전 대기시간
        public static readonly int WarTimeMax = 600;                        // 길드전 전투시간
        public static readonly int PeaceTimeMax = 300;                  // 길드전 종료 후 휴식시간

        public static readonly int RepairCoolTimeMax = 600;         // 수리건 요청 쿨타임
        public static readonly int EngineerSendCoolTimeMax = 600;       // 상급공병 파견 쿨타임


        public static readonly int GuildMarkFrameCount = 18;                        // 길드 마크 문양 개수
        public static readonly int GuildMarkSymbolCount = 18;                       // 길드 마크 상징 개수
        public static readonly string GuildMarkFramePrefix = "GuildFrame";              // 길드마크 문양 이미지 아이디 접두사
        public static readonly string GuildMarkSymbolPrefix = "GuildSymbol";              // 길드마크 상징 이미지 아이디 접두사

        // 길드전 남은 시간 표시 제한 시간
        public static readonly double WarSimpleInfoTime_Max = 60.0;

        // 길드명 글자 수 제한
        public static readonly int Guild_Name_Length_Min = 2;
        public static readonly int Guild_Name_Length_Max = 14;

        public static readonly int Guild_Intro_Length_Max = 50;

        public static readonly int Guild_Attendence_Reward_Id = 120100;

        public static readonly int GUILD_GOLD_SEND_MAX = 100000;

        // 길드 가입신청 자동삭제 기간 (일)
        public static readonly int GuildReqExpireDay = 1;

        public static readonly int MAX_GUILD_CARD_SEND_CNT = 4;

        // 길드 전쟁 매칭시 골드
        public static readonly uint GuildGateHPFactor = 4000;
        public static readonly uint GuildWarMatchingCost = 10000;
    }

    //---- 길드 전쟁
    public static class GuildWarDefine
    {
        /// <summary>
        /// The four phases add up to 5 + 5 + 10 + 5 = 25 minutes per cycle.
        /// </summary>
        public static readonly int GUILD_WAR_MATCHING   = 5; // 매칭단계   시간 (분)    
        public static readonly int GUILD_WAR_READY      = 5; // 준비단계   시간 (분)
        public static readonly int GUILD_WAR_END        = 10; // 종료단계   시간 (분)
        public static readonly int GUILD_WAR_REST       = 5; // 휴식단계   시간 (분)

        public static readonly float GUILD_STATE_WAR_DELAYTIME = 10;      // 10초   /   WAR READY TIME
        public static readonly float GUILD_STATE_NOMAL_DELAYTIME = 60;   // 60초     /   END TIME
        public static readonly float GUILD_STATE_TOGGLE_DELAYTIME = 5;   // 5초     /   REST TIME
    }

    //---- 길드전 수리
    public static class CastleRepairDefine
    {
        /// <summary>
        /// Each grade doubles the one before it, following 10 × 2^(grade − 1). For example, grade 6
        /// is 10 × 32 = 320.
        /// </summary>
        public static readonly int CASTLE_REPAIR_POINT_GRADE_1 = 10;
        public static readonly int CASTLE_REPAIR_POINT_GRADE_2 = 20;
        public static readonly int CASTLE_REPAIR_POINT_GRADE_3 = 40;
        public static readonly int CASTLE_REPAIR_POINT_GRADE_4 = 80;
        public static readonly int CASTLE_REPAIR_POINT_GRADE_5 = 160;
        public static readonly int CASTLE_REPAIR_POINT_GRADE_6 = 320;
    }

    public static class DailyDungeon
    {
        public static readonly int START_STAGE_INDEX = 7001;
        /// <summary>
        /// These are the same four ruby values, in the same order, as DailyDungeonStartAgainRuby
        /// EASY to HELL. They are separate fields, so changing one does not change the other.
        /// </summary>
        public static readonly uint[] CONTINUE_RUBY = { 14, 46, 455, 637, };    // 이어하기 루비 !O1
        public static readonly uint[] CONTINUE_DIAMOND = { 1, 4, 31, 43 };      // 이어하기 마나석 !O1   
        public static readonly byte DAILY_MAX_START_COUNT = 3;                 // 일일 던전 하루 최대 입장 횟수 !O1
    }

    public static class DailyDungeonStartAgainRuby
    {
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_EASY = 14;   // 같은 달 다시하기 비용 루비(이지) !O1
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_NORMAL = 46;     // 같은 달 다시하기 비용 루비(노말) !O1
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_EPIC = 455;  // 같은 달 다시하기 비용 루비(에픽) !O1
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_HELL = 637;  // 같은 달 다시하기 비용 루비(헬) !O1
    }

    public static class DailyDungeonStartOtherDayRuby
    {
        /// <summary>
        /// Each entry is about 1.6 times the same difficulty in DailyDungeonStartAgainRuby, for
        /// example 455 × 1.6 = 728, and 637 × 1.6 = 1019.2 against 1020 here.
        /// </summary>
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_EASY = 23;   // 다른 달 다시하기 비용 루비(이지) !O1
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_NORMAL = 74;     // 다른 달 다시하기 비용 루비(노말) !O1
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_EPIC = 728;  // 다른 달 다시하기 비용 루비(에픽) !O1
        public static readonly uint DAILY_DUNGEON_START_AGAIN_RUBY_HELL = 1020; // 다른 달 다시하기 비용 루비(헬) !O1
    }

    public static class Trade
    {
        public static readonly uint PRODUCT_PRICE_MAX = 100000000;  // 경매장 판매 최고 루비
    }

    //---- PVP1v1
    public static class Pvp
    {
        /// <summary>
        /// A win and a loss add up to 1, as do two draws, so each match gives out 1 point in total
        /// between the two players.
        /// </summary>
        public static readonly double WIN_POINT = 1;              // 승리시 포인트
        public static readonly double DRAW_POINT = 0.5;          // 무승부시 포인트
        public static readonly double LOSE_POINT = 0;           // 패배시 포인트

        /// <summary>
        /// The value 1200 lies inside the range from MIN_MMR 800 to MAX_MMR 2650.
        /// </summary>
        public static readonly uint DEFUALT_MMR = 1200;        // 기본 mmr    !O1
        /// <summary>
        /// The value 800 equals BRONS_5_LP and FiveDefine.PvpInitPoint. The three are separate
        /// fields, so a change to one does not reach the others.
        /// </summary>
        public static readonly uint DEFUALT_LP = 800;        // 기본 lp
        public static readonly uint BRONS_5_LP = 800;        // 브론즈5 lp

        public static readonly double MMR_RANGE = 400;           // 레이팅 범위
        public static readonly double COEFFICIENT_VALUE = 10;          // 계수
        public static readonly double UNRANK_COEFFICIENT_VALUE = 40;          // 계수

        public static readonly uint MAX_LP = 9999;         // LP 최고치
        /// <summary>
        /// LP is uint, so in an unchecked context a subtraction that passes 0 wraps to a value near
        /// uint.MaxValue instead of going negative.
        /// </summary>
        public static readonly uint MIN_LP = 0;            // LP 최저치
        public static readonly uint MIN_MMR = 800;          // 최저 mmr
        public static readonly uint MAX_MMR = 2650;         // 최대 mmr

        public static readonly int PVP_SEASON_CALCULATE_HOUR = 5;       // 시즌 계산 시간

        // 신규 유저 대전 제한 횟수
        public static readonly int NewbieDuelMaxCount = 10;

        public static readonly double PVP_GAME_LIMIT_TIME = 600.0;      // 대전 제한 시간

        public static readonly ushort WIN_HONOR = 5;    // 1승시 명예
        public static readonly ushort LOSE_HONOR = 3;   // 1패시 명예

        /// <summary>
        /// The thresholds, in descending order 50, 25 and 0, separate the five gain steps below.
        /// </summary>
        public static readonly uint GAP_50 = 50;            // GAP 50
        public static readonly uint GAP_25 = 25;            // GAP 25
        public static readonly uint GAP_0 = 0;              // GAP 0

        /// <summary>
        /// At every gap step the win gain and the lose gain add up to 10 (3 + 7, 4 + 6, 5 + 5, 6 +
        /// 4, 7 + 3), so the win table and the lose table mirror each other.
        /// </summary>
        public static readonly uint WIN_GAP_LOW_50 = 3;     // 승리시  GAP 50 이하 획득 점수
        public static readonly uint WIN_GAP_LOW_25 = 4;     // 승리시  GAP 25 이하 획득 점수
        public static readonly uint WIN_GAP_0 = 5;          // 승리시  GAP 0 획득 점수
        public static readonly uint WIN_GAP_HIGH_25 = 6;    // 승리시  GAP 25 이상 획득 점수
        public static readonly uint WIN_GAP_HIGH_50 = 7;    // 승리시  GAP 50 이상 획득 점수

        public static readonly uint LOSE_GAP_LOW_50 = 7;    // 패배시  GAP 50 이하 획득 점수
        public static readonly uint LOSE_GAP_LOW_25 = 6;    // 패배시  GAP 25 이하 획득 점수
        public static readonly uint LOSE_GAP_0 = 5;         // 패배시   GAP 0 획득 점수
        public static readonly uint LOSE_GAP_HIGH_25 = 4;   // 패배시  GAP 25 이상 획득 점수
        public static readonly uint LOSE_GAP_HIGH_50 = 3;   // 패베시  GAP 50 이상 획득 점수

        public static readonly uint TIER_DOWN_LOSE_COUNT = 5;    // 티어 하락 하게 만드는 패배 횟수

        public static readonly uint GET_RANK_COUNT = 50;        // 상위 유저 가져올 수
        public static readonly long MAX_GET_MATCH_TAKE_CNT = 100; // 랭킹 이전, 다음 유저조회 검색 최대값
    }

    //---- Raid
    public static class Raid
    {
        public static readonly byte MAX_ATTACK_COUNT = 3;   // 하루 공격 가능 횟수.!O1
        public static readonly byte MAX_RANK_LIST_COUNT = 50;   // 리스트 최대 갯수
        public static readonly uint NEED_RUBY = 100;  // 하루1회 이상 도전시 도전권 사용
		public static readonly byte NEXT_RAID_TIME_MIN = 1; // 부족한 레이드 생성
		public static readonly byte NEXT_RAID_TIME_MAX = 3; // 부족한 레이드 생성
        public static readonly byte MAX_RAID_LEVEL = 50; // 레이드 최대레벨
        public static readonly byte DEFAULT_RAID_COUNT = 4; // 기본 생성되는 레이드 갯수

        public static readonly double RAID_GAME_LIMIT_TIME = 600.0;      // 대전 제한 시간
        public static readonly int START_RAID_STAGE_OFFSET = 8001;      // 황룡의 최강자 오프셋
    }

    //-채팅 메시지 정책에 대한 상수 정의
    public static class Chat
    {
        public static readonly ushort MAX_CHAT_LENGTH = 50;    // 최대 문장 길이
        public static readonly ushort BROADCAST_HERO_GRADE = 5;    // 최대 영웅 방송 승급단계
        public static readonly ushort BROADCAST_ITEM_GRADE = 5;    // 최대 유물 방송 승급단계
    }

    //-컨텐츠 잠금해제 시간 대비 설정.
    public static class ContentsLock
    {
		/// <summary>
		/// The unlock levels run from 4 to 10, all below Restriction.MaxUserLevel 40.
		/// </summary>
		public static readonly ushort infiTowerUserLevel = 4;
		public static readonly ushort storyUserLevel = 5;
		public static readonly ushort pvpUserLevel = 5;
		public static readonly ushort dailyUserLevel = 6;
		public static readonly ushort raidUserLevel = 7;
		public static readonly ushort roadTrialLevel = 8;
		public static readonly ushort invadeUserLevel = 9;
		public static readonly ushort guildCreateUserLevel = 10;
        public static readonly ushort deathTowerUserLevel = 10;
	}

    //-부대 상위계급 설정.
    public static class Troops
    {
        public static readonly ushort Base_Troop_Max = 3;           // 기본 부대 개수
        public static readonly uint Troop_Member_Max = 5;           // 부대원 최대수
        public static readonly uint Invade_Troop_Member_Max = 3;     // 길드 부대원 최대수 ( 침공에 사용 )
        public static readonly ushort maxLevel = 60;
        public static readonly ushort Formationbox_Level = 40;

		// 몹의 계급
        public static readonly int Mob_Class_Normal = 0;
		public static readonly int Mob_Class_MidBoss = 5;
		public static readonly int Mob_Class_Boss = 7;
		public static readonly int Mob_Class_Raid = 9;
    }

    //-유물 레벨에 따른 고정 수치 설정.
    public static class ItemLockLevel
    {
        public static readonly uint ITEM_LOCKLEVEL_RING = 30;   // 반지 강화 불가 단계 (Web)
        public static readonly uint ITEM_LOCKLEVEL_NECKLACE = 32;   // 목걸이 강화 불가 단계 (Web)
    }

    //-카드 승급단계에 따른 고정 수치 설정.
    public static class CardLockGrade
    {
        public static readonly int CARD_LOCK_GRADE = 5;
    }

    //-능력치에 대한 상수 정의
    public static class Ability
    {
        public static readonly float MAX_MOVE_SPEED = 5f;                // 최대 이동 속도
    }

    //-친구시스템에 대한 상수 정의
    public static class Friend
    {
        public static readonly uint RequestMaxCount    = 30;            // 친구신청 최대치
        public static readonly uint FriendMaxCount     = 100;            // 친구 최대치
        public static readonly uint FriendDeleteMaxCount = 10;          // 친구 요청 한번에 보낼수 있는 최대치 10명(w)
        public static readonly uint SendHonor          = 10;            // 선물하기 보너스 명예
        public static readonly uint SendHonorReward    = 5;             // 선물 받기 보너스 명예
        public static readonly uint RecommandFriendMaxCount = 30;       // 추천친구 리스트 최대치
        public static readonly int RecommandFriendRange      = 5;       // 유저 주변 입장
    }

    //-무한모드 상수 정의
    public static class Survival
    {
        public static readonly int MaxSuvivalWave = 30;                  // 최대 몬스터 웨이브 수
        public static readonly int SuvivalInterval = 5;                  // 몬스터 웨이브 전투후 시간 (초단위)
        public static readonly int WAVE_REWARD_FACTOR_GOLD = 500;
    }

    public static class StoryDefine
    {
        public static readonly int StageOffset = 81000;         // 스테이지 최초 시작값
    }

    //-상점 마일리지
    public static class Shop_Mileage
    {
        public static readonly uint S_Grade_Mileage = 1800;
        public static readonly uint A_Grade_Mileage = 900;
        public static readonly uint B_Grade_Mileage = 300;

        public static readonly int S_Grade_Product = 50003;
        public static readonly int A_Grade_Product = 50002;
        public static readonly int B_Grade_Product = 50001;

        public static readonly uint Save_Mileage = 3;

    }

	/**
	 @brief 전술모드 관련 데이터
	 */
	public static class DefineTactical
	{
		public static readonly float TACTICAL_TIME = 180.0f;	// 전술모드 제한 시간
	}

}
