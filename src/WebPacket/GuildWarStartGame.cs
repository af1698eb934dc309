using System;

namespace WebPacket
{
    /// <summary>
    /// Starts one battle against an enemy gate.
    /// </summary>
    [Serializable]
    public class GuildWarStartGame : NetProxy<GuildWarStartGame.Request, GuildWarStartGame.Response>
    {
        public GuildWarStartGame()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public UInt64 enemy_guild_seq;	//상대 길드 시퀀스
			/// <summary>
			/// One of gate1 to gate4.
			/// </summary>
			public NGuildGate gate;			//공격 문	gate1 ~ gate4
        }

        public class Response : ResponsePacketHeader
        {
			/// <summary>
			/// Sent back in GuildWarClearGame to close this battle.
			/// </summary>
			public string game_key;    //게임키
			public UInt32 po_flag;	//현재 pooh 스테이지 ID
			public bool check;//보내줄 몬스터 군대중 체크된 몬스터
        }
    }
}
