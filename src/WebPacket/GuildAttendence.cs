using System;

namespace WebPacket
{
    /// <summary>
    /// Daily attendance check-in on the guild server.
    /// </summary>
    [Serializable]
    public class GuildAttendence : NetProxy<GuildAttendence.Request, GuildAttendence.Response>
    {
        public GuildAttendence()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Separate result code alongside the header.
            /// </summary>
            public int result;
			/// <summary>
			/// The three uint gains below cannot be negative.
			/// </summary>
			public uint guild_exp;		//출석으로 받은 길드 경험치
			public uint contributiveness;	//출석으로 인한 레벨 상승치
			public uint rank_point;		//출석으로 인해 올라간 도감수치
        }
    }
}
