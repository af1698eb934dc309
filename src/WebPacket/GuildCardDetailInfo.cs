/*
 * Requests another user's card by user and card sequence and receives that card's item and skill
 * lists. The constructor targets the guild server type.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class GuildCardDetailInfo : NetProxy<GuildCardDetailInfo.Request, GuildCardDetailInfo.Response>
    {
        public GuildCardDetailInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64 user_seq; //상대방 유저 시퀀스
			public UInt64 card_seq; //몬스터 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
			/// <summary>
			/// Neither list has an initializer, so both stay null until they are populated.
			/// </summary>
			public List<NetItemInfo> items;//아이템 리스트
			public List<NetCardSkillInfo> skills; //스킬 리스트

        }
    }
}
