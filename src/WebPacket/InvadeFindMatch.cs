/*
 * Declares the payloads for a call whose request adds nothing to its header and whose response
 * describes one opponent. That description has three formation types with four level bytes, a
 * master card, a card deck, weapons, weapon troops and guild skills, plus name, experience, guild
 * and resource counts.
 */
using System.Collections.Generic;

// InvadeFindMatch

namespace WebPacket
{
    [System.Serializable]
    public class InvadeFindMatch : NetProxy<InvadeFindMatch.Request, InvadeFindMatch.Response>
    {
        public class Request : RequestPacketHeader
        {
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
            public NetCardInfo master_card = new NetCardInfo();
            /// <summary>
            /// Collections start empty rather than null, so code reading a new response can loop
            /// over them without a null check.
            /// </summary>
            public List<NetCardInfo> invade_deck = new List<NetCardInfo>();
            public uint user_skill;
            public string nick_name;
            public uint userExp;
            public string guild_name;
            public uint gold_ore;
            public uint po_gold;
            public byte po_search_cnt;
            public List<NetInvadeWeapon> weaponList = new List<NetInvadeWeapon>();
            public List<NetInvadeWeaponTroop> weaponTroopList = new List<NetInvadeWeaponTroop>();
            public List<NetGuildSkillSimpleInfo> rivalGuildSkillInfoList = new List<NetGuildSkillSimpleInfo>();
        }
    }
}
