/*
 * An empty request returns the current guild war info and its NGuildWarState. The war info object
 * has no initializer and stays null until filled.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildWarInfo : NetProxy<GuildWarInfo.Request, GuildWarInfo.Response>
    {
        public GuildWarInfo()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
			public NetGuildWarInfo netGuildWarInfo;
			public NGuildWarState war_state; // none(전쟁없음), wait(대기), ready(준비), start(전쟁중), rest(휴식 시간), end(종료-결과 정산중?)
        }
    }
}
