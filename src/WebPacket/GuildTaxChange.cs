/*
 * Sets the guild tax ratio as a single byte, so its values run from 0 to 255. The response carries
 * only header fields.
 */
using System;

namespace WebPacket
{
    [Serializable]
    public class GuildTaxChange : NetProxy<GuildTaxChange.Request, GuildTaxChange.Response>
    {
        public GuildTaxChange()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
            public byte tax_ratio;	//세율
        }

        public class Response : ResponsePacketHeader
        {
        }
    }
}
