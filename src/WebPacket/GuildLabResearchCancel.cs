/*
 * Cancels research in one lab type on the guild server. The response carries nothing about the
 * lab's new state.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildLabResearchCancel : NetProxy<GuildLabResearchCancel.Request, GuildLabResearchCancel.Response>
    {
        public GuildLabResearchCancel()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public NGuildLaboratory labType; 	//실험실 종류
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}
