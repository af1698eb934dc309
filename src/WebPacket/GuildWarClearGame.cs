using System;

namespace WebPacket
{
    /// <summary>
    /// Reports a finished gate battle using the key from GuildWarStartGame.
    /// </summary>
    [Serializable]
    public class GuildWarClearGame : NetProxy<GuildWarClearGame.Request, GuildWarClearGame.Response>
    {
        public GuildWarClearGame()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			/// <summary>
			/// Must match the key given at game start.
			/// </summary>
			public string game_key		= string.Empty;	//게임키
			/// <summary>
			/// 0 means a loss and 1 means a win; other values have no meaning here.
			/// </summary>
			public byte win;			//승패 0: 패배, 1: 승리
			public Int64 damage;		//데미지
        }

        public class Response : ResponsePacketHeader
        {
			/// <summary>
			/// Signed values, so the four gate HPs can go below zero.
			/// </summary>
			public Int64 gate1hp;	//1관문 잔여 체력
			public Int64 gate2hp;	//2관문 잔여 체력
			public Int64 gate3hp;	//3관문 잔여 체력
			public Int64 gate4hp;	//4관문 잔여 체력
			public NGuildWarState state; // 종료 상태 none(전쟁없음), wait(대기), ready(준비), start(전쟁중), rest(휴식 시간), end(종료-결과 정산중?)
        }
    }
}
