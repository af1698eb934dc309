using System;
using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// 길드 입장 대기
    /// </summary>
    [Serializable]
    public class GuildAcceptWait : NetProxy<GuildAcceptWait.Request, GuildAcceptWait.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        };
    };
    /// <summary>
    /// 길드 성문 복구
    /// </summary>
    [Serializable]
    public class GuildCastleGateRepair : NetProxy<GuildCastleGateRepair.Request, GuildCastleGateRepair.Response>
    {
        // 생성자
        public GuildCastleGateRepair()
        {
            // Routes this request to the guild server instead of the default; each guild packet
            // with a constructor sets this.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Every field comes back as a string, including HP and gold, so parse before doing
            /// math.
            /// </summary>
            public string guild_guid;          //길드 식별자
            public string castle;              //길드 성 정보
            public string castle_gate;         //길드 성문  정보
            /// <summary>
            /// Four gates, numbered 0 to 3, each with a max and current HP pair.
            /// </summary>
            public string castle_gate_0_max_hp;      //길드 성문 HP
            public string castle_gate_1_max_hp;      //길드 성문 HP           
            public string castle_gate_2_max_hp;      //길드 성문 HP
            public string castle_gate_3_max_hp;     //길드 성문 HP

            public string castle_gate_0_current_hp;  //길드 성문 현재 HP
            public string castle_gate_1_current_hp;  //길드 성문 현재 HP
            public string castle_gate_2_current_hp;  //길드 성문 현재 HP
            public string castle_gate_3_current_hp;  //길드 성문 현재 HP

            public string gate_upgrade_time;   //길드 성문 수리남은시간
            public string gold;                //남은 금액

            /// <summary>
            /// Expected to hold four indexes, one per gate.
            /// </summary>
            public List<string> card_list = new List<string>(); //인덱스 4개,
        };
    };

    /// <summary>
    /// 길드 성문 업그레이드
    /// </summary>
    [Serializable]
    public class GuildCastleGateUpgrade : NetProxy<GuildCastleGateUpgrade.Request, GuildCastleGateUpgrade.Response>
    {
        /// <summary>
        /// Sets the guild server as the target, the same as the other guild packets.
        /// </summary>
        public GuildCastleGateUpgrade()
        {
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public string guild_guid;            //길드 식별자
            public string castle;                //길드 성 정보
            public string castle_gate;           //길드 성문  정보

            /// <summary>
            /// Upgrade responses return guild coin where repair returns gold.
            /// </summary>
            public string coin;                  //길드 코인

            public string castle_gate_0_max_hp;  //길드 성문 HP
            public string castle_gate_1_max_hp;  //길드 성문 HP
            public string castle_gate_2_max_hp;  //길드 성문 HP
            public string castle_gate_3_max_hp;  //길드 성문 HP

            public string castle_gate_0_current_hp;  //길드 성문 현재 HP
            public string castle_gate_1_current_hp;  //길드 성문 현재 HP
            public string castle_gate_2_current_hp;  //길드 성문 현재 HP
            public string castle_gate_3_current_hp;  //길드 성문 현재 HP

            public string gate_upgrade_time;     //길드 성문 수리 남은시간

            public List<string> card_list = new List<string>(); //인덱스 4개,
        };
    };

    /// <summary>
    /// 길드 명함
    /// </summary>
    [Serializable]
    public class GuildCastleStruct : NetProxy<GuildCastleStruct.Request, GuildCastleStruct.Response>
    {
        // 생성자
        public GuildCastleStruct()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public string material_card_guid;	// 명합지-재료 카드 식별자
            public string castle_point;		// 주둔군-포인트
        };
    };

    [Serializable]
    public class GuildWarSimpleInfo : NetProxy<GuildWarSimpleInfo.Request, GuildWarSimpleInfo.Response>
    {
        // 생성자
        public GuildWarSimpleInfo()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public string guild_war_other_guild_seq;	// 길드 사이트
            /// <summary>
            /// byte state code; 0 is the default.
            /// </summary>
            public byte guild_war_state = 0;				// 술래 공성 참여 상태 정보
            /// <summary>
            /// Both times are DateTime.MinValue when left out of the response.
            /// </summary>
            public System.DateTime guild_war_state_time;
            public System.DateTime guild_war_time;			// 추석 이벤트 남은 시간
        };
    };

    /// <summary>
    /// 길드 생성
    /// </summary>
    [Serializable]
    public class GuildCreate : NetProxy<GuildCreate.Request, GuildCreate.Response>
    {
        // 생성자
        public GuildCreate()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// byte flag for auto-join; 0 is the default.
            /// </summary>
            public byte guild_autoreg = 0; // 길드 자동 가입 여부
            public string guild_name = null; // 길드 이름
            public string guild_intro = null; // 길드 소개
            public byte guild_mark_layer1 = 0; // 길드 문장
            public byte guild_mark_layer2 = 0; // 길드 문장
            public uint conditionUserLevel = 0;
            public uint conditionBattlePoint = 0;
            /// <summary>
            /// The server compares this with its own battle power figure.
            /// </summary>
            public uint battlePoint = 0; //길드 요구 전투력(클라이언트 계산 전투력과 비교)
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public ulong guild_seq = 0;
            /// <summary>
            /// Signed int here, while card packets return gold as uint.
            /// </summary>
            public int after_gold = 0; // 차감 후 게임재화
        };
    };
    /// <summary>
    /// 길드 이름 중복확인
    /// </summary>
    [Serializable]
    public class GuildNameCheck : NetProxy<GuildNameCheck.Request, GuildNameCheck.Response>
    {
        // 생성자
        public GuildNameCheck()
        {
            // Routes the request to the guild server; the result shows only in the header.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public string guild_name = null;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };
    /// <summary>
    /// 길드 해산
    /// </summary>
    [Serializable]
    public class GuildClosure : NetProxy<GuildClosure.Request, GuildClosure.Response>
    {
        // 생성자
        public GuildClosure()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };
    /// <summary>
    /// 길드 상세 정보 변경
    /// </summary>
    [Serializable]
    public class GuildInfoEdit : NetProxy<GuildInfoEdit.Request, GuildInfoEdit.Response>
    {
        // 생성자
        public GuildInfoEdit()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public string guild_notice = null;
            public string guild_intro = null;
            public byte guild_autoreg = 0; // 길드 자동 가입 여부
            public byte guild_taxratio = 0;
            public uint conditionUserLevel = 0;
            public uint conditionBattlePoint = 0;
            /// <summary>
            /// The three bool flags mark which groups of fields this edit applies.
            /// </summary>
            public bool isJoinCondition = false;     //가입조건
            public bool isNotice = false;     
            public bool isGold = false;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        };
    };
    /// <summary>
    /// 길드 부관장 권한 변경
    /// </summary>
    [Serializable]
    public class GuildSubMasterPermissionEdit : NetProxy<GuildSubMasterPermissionEdit.Request, GuildSubMasterPermissionEdit.Response>
    {
        // 생성자
        public GuildSubMasterPermissionEdit()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Sent as a default permission object unless the caller fills it in.
            /// </summary>
            public NetGuildPermission permission = new NetGuildPermission();
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        };
    };
    /// <summary>
    /// 길드 부관장 권한 조회
    /// </summary>
    [Serializable]
    public class GuildSubMasterPermission : NetProxy<GuildSubMasterPermission.Request, GuildSubMasterPermission.Response>
    {
        // 생성자
        public GuildSubMasterPermission()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Null when the server sends no permission data.
            /// </summary>
            public NetGuildPermission permission = null;
        };
    };
    /// <summary>
    /// 길드 정보 상세
    /// </summary>
    [Serializable]
    public class GuildInfo : NetProxy<GuildInfo.Request, GuildInfo.Response>
    {
        // 생성자
        public GuildInfo()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            public ulong guild_seq = 0;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Null until the server fills it.
            /// </summary>
            public NetGuildInfo guild_info = null;
        };
    };
    /// <summary>
    /// 길드 멤버 내정보 상세
    /// </summary>
    [Serializable]
    public class GuildMyInfoUpdate : NetProxy<GuildMyInfoUpdate.Request, GuildMyInfoUpdate.Response>
    {
        // 생성자
        public GuildMyInfoUpdate()
        {
            // Routes the request to the guild server.
            this.serverType_ = NServerType.Server_Guild;
        }

        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public ulong guild_seq = 0;
            /// <summary>
            /// byte grade code; the values follow the list in the existing comment.
            /// </summary>
            public byte grade = 0; // 1 길드장, 2 부길드장, 3 에이스 4 뉴비 5 일반 6 길드원
        };
    };
}
