/*
 * Sends one history sequence number and gets back an opponent description. It has the same fields
 * as InvadeFindMatch's response except po_gold and po_search_cnt, with user_skill placed after
 * gold_ore.
 */
using System.Collections.Generic;

// InvadeRevenge

namespace WebPacket
{
    [System.Serializable]
    public class InvadeRevenge : NetProxy<InvadeRevenge.Request, InvadeRevenge.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong history_seq;   // user_invade_history 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            public NFormationType fmt_1;
            public NFormationType fmt_2;
            public NFormationType fmt_3;
            public byte fmt_32_level;
            public byte fmt_23_level;
            public byte fmt_41_level;
            public byte fmt_14_level;
            /// <summary>
            /// master_card and every list start as fresh instances, so none of them is null on a
            /// newly built response.
            /// </summary>
            public NetCardInfo master_card = new NetCardInfo();
            public List<NetCardInfo> invade_deck = new List<NetCardInfo>();
            public string nick_name;
            public uint userExp;
            public string guild_name;
            public uint gold_ore;
            public uint user_skill;
            public List<NetInvadeWeapon> weaponList = new List<NetInvadeWeapon>();
            public List<NetInvadeWeaponTroop> weaponTroopList = new List<NetInvadeWeaponTroop>();
            public List<NetGuildSkillSimpleInfo> rivalGuildSkillInfoList = new List<NetGuildSkillSimpleInfo>();
        }
    }
}
