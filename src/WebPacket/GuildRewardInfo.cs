using System;

namespace WebPacket
{
    /// <summary>
    /// Reads which weekly guild rewards are already claimed.
    /// </summary>
    [Serializable]
    public class GuildRewardInfo : NetProxy<GuildRewardInfo.Request, GuildRewardInfo.Response>
    {
        public GuildRewardInfo()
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
            /// Each flag is a byte: 0 means not claimed, 1 means claimed.
            /// </summary>
            public byte isGetAttendenceReward;			//주간보상 수령 여부. 0: 보상 못받음, 1: 보상 받은 상태
            public byte isGetContributivenessReward;	//출석보상 수령 여부. 0: 보상 못받음, 1: 보상 받은 상태
            public byte isTaxReward;					//세금보상 수령 여부. 0: 보상 못받음, 1: 보상 받은 상태
            
            public int ContributivenessRewardIndex;	//받을 기여도의 인덱스 (기여도1~5를 1~5로)
            /// <summary>
            /// Ten buckets: a 35% pay ratio falls in 30~39%, so index 4.
            /// </summary>
            public int TaxRewardIndex;					//받을 세금 지급비율의 인덱스 (0~9%,10~19%, ... 90~100%를 1~10로)
        }
    }
}
