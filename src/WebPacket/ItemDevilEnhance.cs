
namespace WebPacket
{
    /// <summary>
    /// Client-side proxy for enhancing one item by consuming another. Both sequences identify items
    /// the player owns.
    /// </summary>
    [System.Serializable]
    public class ItemDevilEnhance : NetProxy<ItemDevilEnhance.Request, ItemDevilEnhance.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong base_item_seq;        // [Not NULL] 기본 아이템 시퀀스
            public ulong material_item_seq;    // [Not NULL] 재료 아이템 시퀀스
        }

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// These are absolute balances after the enhance, not deltas, so the client can
            /// overwrite its stored values.
            /// </summary>
            public uint after_gold;            // 강화 후 소지 골드
            public uint after_ruby;            // 강화 후 루비
            public uint item_enhance_point;    // 강화 후 아이템 강화 점수
        }
    }
}
