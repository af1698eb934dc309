/*
 * Request and reply bodies for the RoadTrialMatchInfo path: the request sends a stage index, a
 * user sequence to ban and a search flag. The reply returns gold plus another user's seq,
 * nickname, exp, skill and match count, along with formation type and level, a master card, a deck
 * list and a guild skill list.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WebPacket
{
    /*
     * @brief RoadTrialMatchInfo
     */
    [System.Serializable]
    public class RoadTrialMatchInfo : NetProxy<RoadTrialMatchInfo.Request, RoadTrialMatchInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ushort stageIndex;
            /// <summary>
            /// A 0 here or a false isSearch is left out of the JSON by BuildPacket.
            /// </summary>
            public ulong banUserSeq;
            public bool isSearch;
        }

        public class Response : ResponsePacketHeader
        {
            public uint userGold;
            public ulong user_seq;
            public string nick_name;
            public uint user_exp;
            public uint user_skill;
            public ushort match_count;

            public NFormationType fmt;
            public byte fmt_lv;
            /// <summary>
            /// These start as empty objects, so fields the reply omits are empty rather than null.
            /// </summary>
            public NetCardInfo master_card = new NetCardInfo();
            public List<NetCardInfo> pvp_deck = new List<NetCardInfo>();
            public List<NetGuildSkillSimpleInfo> rivalGuildSkillInfoList = new List<NetGuildSkillSimpleInfo>();
        }
    }    // end RoadTrialMatchInfo

} // end namespace WebPacket
