/*
 * Sends one flag for paying with ruby and receives a game key, stamina with its update time, and a
 * rival's identity, cards, formation, points and guild skills.
 */
using System.Collections.Generic;

// PvpStartGame

namespace WebPacket
{
    [System.Serializable]
    public class PvpStartGame : NetProxy<PvpStartGame.Request, PvpStartGame.Response>
    {
        public class Request : RequestPacketHeader
        {
            public bool useRuby;
        }

        public class Response : ResponsePacketHeader
        {
            public string game_key;
            public uint pvp_stamina;
            public System.DateTime pvp_stamina_update_time;
            public ulong user_seq;
            public string nick_name;
            /// <summary>
            /// master_card, pvp_deck and rivalGuildSkillInfoList start as fresh instances, while
            /// the strings stay null until assigned.
            /// </summary>
            public NetCardInfo master_card = new NetCardInfo();
            public List<NetCardInfo> pvp_deck = new List<NetCardInfo>();
            public uint user_exp;
            public uint user_skill;
            public uint pvp_point;
            public NFormationType fmt;
            public byte fmt_lv;
            public bool check;
            public List<NetGuildSkillSimpleInfo> rivalGuildSkillInfoList = new List<NetGuildSkillSimpleInfo>();
        }
    }
}
