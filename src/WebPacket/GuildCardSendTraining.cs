using System;

namespace WebPacket
{
    /// <summary>
    /// Sends a card to the training ground or takes it back.
    /// </summary>
    [Serializable]
    public class GuildCardSendTraining : NetProxy<GuildCardSendTraining.Request, GuildCardSendTraining.Response>
    {
        public GuildCardSendTraining()
        {
            serverType_ = NServerType.Server_Guild;
        }

        //==========

        public class Request : RequestPacketHeader
        {
			public UInt64	cardSeq;		//연무대로 보내는 몬스터 시퀀스
			/// <summary>
			/// 0 means send and 1 means take back.
			/// </summary>
			public byte		sendType;		//연무대로 보내는 타입 0=보내기, 1=받기
        }

        public class Response : ResponsePacketHeader
        {
			public DateTime trainingEnterDate;	//연무대로 보낸 시간
			public UInt32	cardExp;	//몬스터 경험치
			/// <summary>
			/// Named userFlag, but holds the card's skill level.
			/// </summary>
			public UInt32	userFlag;	//몬스터 숙련도
        }
    }
}
