/*
 * Assigns a formation number, held as a byte, to one castle gate. The guild server's response
 * carries nothing beyond the header.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildTroopsFormationChange : NetProxy<GuildTroopsFormationChange.Request, GuildTroopsFormationChange.Response>
    {
        public GuildTroopsFormationChange()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public NGuildGate gate; 	//관문
			public byte troops_fmt;		//진형번호
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}
