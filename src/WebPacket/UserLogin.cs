using System;
using System.Collections.Generic;

// UserLogin

namespace WebPacket
{
    /// <summary>
    /// Proxy for logging in. It returns the whole initial player state in one response.
    /// </summary>
    [System.Serializable]
    public class UserLogin : NetProxy<UserLogin.Request, UserLogin.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// client_version, push_token, market_type, country_type and language_code are all
            /// marked as required.
            /// </summary>
            public ulong client_version;   // [Not Null] version
            public byte last_troop_num;    // 마지막으로 선택한 troops_info의 no
            public string social_id;        // 페이스북 아이디
            public string push_token;       // [Not Null] 게임 푸시 토큰
            public MarketType market_type;     // [Not Null] 어떤 market에서 접속했는지
            /// <summary>
            /// Per the comment above, 97 means Korean, 98 Chinese and 99 English for all other
            /// countries.
            /// </summary>
            public CountryCode country_type;    // [Not Null] 유저의 국가 타입 - 97 : 한글(대한민국), 98 : 한문(중국), 99 : 영어(그외)
            public LanguageCode language_code;  // [Not Null] 유져의 단말에서 지원 가능한 언어코드
            public JoinPathCode join_path;
            /// <summary>
            /// The advertising id, phone number and email are personal data. Send them only where
            /// login requires them.
            /// </summary>
            public string adid; // GoogleAnalytics에서 사용되는 Device 정보. Advertising Id(구글), Identifier for Advertising(iOS)     
            public string phone_number; // 본인 핸드폰 번호
            public string email; // FB의 경우 email 정보를 보내줌
            public NetPlatformAuthInfo platformAuth;    // 250차. 플랫폼 인증 정보
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// These objects and lists start non-null, so login data can be read without null
            /// checks.
            /// </summary>
            public NetUserInfo user_info = new NetUserInfo();
            public NetStageInfo stage_info = new NetStageInfo();
            public NetCardInfo master_card = new NetCardInfo();
            public List<NetCardInfo> card_list = new List<NetCardInfo>();
            public NetTroopsDisposition troops_info = new NetTroopsDisposition();
            public UserType user_type;
            public List<NetCardSkillInfo> card_skill_list = new List<NetCardSkillInfo>();
            public NetInvadeHistory invade_history = new NetInvadeHistory();
            /// <summary>
            /// Keep this key; it is used for the later C2SAuth.
            /// </summary>
            public string session_key;     // 250차. C2SAuth에 사용할 Session Key
            public ulong guild_seq;             // 길드 시퀀스 
            /// <summary>
            /// 0 means a member and 1 means the guild leader.
            /// </summary>
            public byte guild_grade;	        // 0: 길드원, 1: 길드장
            public ushort totalCardCount;       // 소지 카드 수
            public ushort totalItemCount;       // 아이템 수량 
            public ulong raid_seq;              // [Not Null]	사용자가 수행한 레이드 일지 시퀀스
            public bool haveCompletedAchievement;   // [Not Null] 완료한 업적이 있는지 여부
            public bool haveCompletedAchievementSchool; // [Not Null] 완료한 학교 업적이 있는지 여부
            /// <summary>
            /// This list is not initialized and can be null.
            /// </summary>
            public List<NetAttendenceInfo> attendInfoList;     // 출석 정보

            /// <summary>
            /// These are URLs for webviews, supplied by the server.
            /// </summary>
            public string tradeUrl;             // 상점 webview 연결 URL 
            public string guildUrl;             // guild webview 연결 URL

            public PushRecvCode sms_alram;                // 문자 수신 여부
            public PushRecvCode push_alram;               // 푸시 수신 여부

            /// <summary>
            /// These server lists are not initialized. Pair each list with its own port field.
            /// </summary>
            public List<string> chatServer;     // 채팅 서버 리스트
            public List<string> chatGuildServer;    // 250차 추가. 길드 채팅 서버 리스트
            public int chatServerPort;              // 채팅 서버 포트
            public int chatGuildServerPort;         // 250차 추가. 길드 채팅 서버 포트
        }
    }
}
