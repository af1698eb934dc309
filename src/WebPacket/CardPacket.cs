/*
 * Declares the card and troop web packets. Each class binds a nested Request, derived from
 * RequestPacketHeader, and a nested Response, derived from ResponsePacketHeader, to NetProxy as
 * its two type arguments. The requests name cards by ulong sequence numbers and troops by
 * NTroopsNo plus TroopType. Many responses report balances after a charge rather than the amount
 * charged. Several responses carry no fields beyond the header.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class CardAllList : NetProxy<CardAllList.Request, CardAllList.Response>
    {
        /// <summary>
        /// The request body is empty, so only the fields inherited from RequestPacketHeader are
        /// sent.
        /// </summary>
        public class Request : RequestPacketHeader
        {
        };

        public class Response : ResponsePacketHeader
        {
            public List<NetCardInfo> card_list = new List<NetCardInfo>();
        };
    };

    [Serializable]
    public class CardInvenInfo : NetProxy<CardInvenInfo.Request, CardInvenInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
        };

        public class Response : ResponsePacketHeader
        {
            public List<NetCardInfo> card_list = new List<NetCardInfo>();
        };
    };

    [Serializable]
    public class CardDetailInfo : NetProxy<CardDetailInfo.Request, CardDetailInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Same ulong card sequence number that the compose, enhance and promote requests use
            /// to name one owned card.
            /// </summary>
            public ulong card_seq = 0; // 보유카드식별자??
        };

        public class Response : ResponsePacketHeader
        {
            public List<NetItemInfo> items = new List<NetItemInfo>();
            public List<NetCardSkillInfo> skills = new List<NetCardSkillInfo>();
        };
    };

    [Serializable]
    public class CardCompose : NetProxy<CardCompose.Request, CardCompose.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong base_card_seq = 0;     // 강화대상 식별자
            public ulong material_card_seq = 0; // 강화재료1 식별자
            /// <summary>
            /// Created with the request, so freeitem is not null unless the caller replaces it.
            /// </summary>
            public NetUseMaterial freeitem = new NetUseMaterial();
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// A resulting balance, not a cost; a client can overwrite its stored gold with this
            /// value instead of subtracting.
            /// </summary>
            public uint after_gold = 0; // 차감후 보유 게임재화
            public NetCardInfo result_card_info = new NetCardInfo(); // 합성 결과카드
        };
    };

    [Serializable]
    public class CardComposeRetry : NetProxy<CardComposeRetry.Request, CardComposeRetry.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong cardSeq = 0;
            /// <summary>
            /// Unlike the other requests, this one sends a card index next to the sequence number.
            /// </summary>
            public uint cardIndex = 0;
        };

        public class Response : ResponsePacketHeader
        {
            public uint after_diamond = 0; // 차감후 보유 프리미엄 재화
            public NetCardInfo result_card_info = new NetCardInfo(); // 합성 결과카드
        };
    };

    [Serializable]
    public class CardEnhance : NetProxy<CardEnhance.Request, CardEnhance.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong enhance_card_seq = 0; // 강화대상 식별자
            /// <summary>
            /// Starts as an empty list, so a request built without materials carries an empty list
            /// rather than null.
            /// </summary>
            public List<ulong> mat_card_seq_list = new List<ulong>(); // 재료 카드 식별자들
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Reports the target card's enhance point as the server returns it, alongside the two
            /// remaining currency balances.
            /// </summary>
            public uint enhance_point = 0; // 강화대상의 강화 포인트
            public uint after_gold = 0;    // 차감후 보유 게임재화
            public uint after_ruby = 0;    // 차감후 보유 프리미엄 재화
        };
    };

    [Serializable]
    public class CardTranscendence : NetProxy<CardTranscendence.Request, CardTranscendence.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong base_card_seq = 0; // 초월 대상 식별자
            public ulong material_card_seq = 0; // 재료 식별자(초월에 이용한 재료 카드의 식별자)
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// A byte, so the transcendence value it reports ranges from 0 to 255.
            /// </summary>
            public byte card_transcendence = 0; // 대상 카드의 초월 값
            public uint after_gold = 0;         // 차감후 보유 게임재화
            public uint after_ruby = 0;         // 차감후 보유 유료재화
        };
    };

    [Serializable]
    public class CardListSell : NetProxy<CardListSell.Request, CardListSell.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Several cards are sold in one request; an empty list is still a valid, non-null
            /// value.
            /// </summary>
            public List<ulong> card_sell_list = new List<ulong>(); // 판매 할 카드 식별자 목록
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// This is the gold held after the sale, not the sale's proceeds; subtracting the old
            /// balance gives the gain, for example 1500 after and 1200 before means 300.
            /// </summary>
            public uint total_gold = 0; // 판매 후 보유 게임재화
        };
    };

    [Serializable]
    public class CardMasterChange : NetProxy<CardMasterChange.Request, CardMasterChange.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The card being replaced and its replacement; both default to 0 until the caller sets
            /// them.
            /// </summary>
            public ulong old_card_seq = 0;
            public ulong new_card_seq = 0;
        };

        /// <summary>
        /// No body fields, so the header alone carries the reply.
        /// </summary>
        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class CardPromote : NetProxy<CardPromote.Request, CardPromote.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong card_seq = 0; // 카드식별자
            public ulong mat_card_seq = 0; // 재료 카드식별자
            /// <summary>
            /// One material entry per item used; the list is never null on a freshly built request.
            /// </summary>
            public List<NetUseMaterial> keepitem_list = new List<NetUseMaterial>(); // 각성석 아이템 목록
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Defaults to null, so code reading the response must check it before use.
            /// </summary>
            public NetCardInfo promote_card = null; // 각성 result card no -> 동일한 정보지만 각성 정보 처럼 출력하는 용도
            public uint after_gold = 0;	// 차감후 게임재화
            public uint after_ruby = 0; // 차감후 프리미엄 재화
        };
    };

    [Serializable]
    public class CardPromoteUpdate : NetProxy<CardPromoteUpdate.Request, CardPromoteUpdate.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong card_seq = 0; // 카드식별자,
            /// <summary>
            /// One list of ulong values used for the promote update.
            /// </summary>
            public List<ulong> material_items = new List<ulong>(); // 사용할 각성석 목록, 교체할 카드 식별자 -> 공유리스트
        };

        public class Response : ResponsePacketHeader
        {
            public byte after_promote = 0; // 카드의 각성 값
        };
    };

    [Serializable]
    public class CardRandLevel : NetProxy<CardRandLevel.Request, CardRandLevel.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong card_seq = 0; // 카드식별자,
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Both values are post-call totals, following the same after_ pattern as the other
            /// responses.
            /// </summary>
            public uint after_exp = 0;
            public uint after_jewel = 0;
        };
    };

    [Serializable]
    public class SkillEnhance : NetProxy<SkillEnhance.Request, SkillEnhance.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong base_card_seq = 0;
            public uint base_skill_index = 0;
            public ulong devil_item_seq = 0;
            /// <summary>
            /// Materials are listed as NetUseMaterial entries, the same type CardCompose sends as a
            /// single freeitem.
            /// </summary>
            public List<NetUseMaterial> use_material = new List<NetUseMaterial>();
        };

        public class Response : ResponsePacketHeader
        {
            public uint after_gold = 0; // 차감후 게임재화
            public uint after_ruby = 0; // 차감후 프리미엄 재화
            /// <summary>
            /// The skill level after enhancement.
            /// </summary>
            public uint after_skill_level = 0; // 강화후 스킬 레벨
            public ulong devil_item_seq = 0; // 차감후 악마의 프리즘 남은 갯수
            /// <summary>
            /// Each raise of after_skill_level also raises this point total, so the two values are
            /// read together.
            /// </summary>
            public uint after_enhance_point = 0; // after_skill_level에 의해 증가된 intensify_point
        };
    };

    [Serializable]
    public class TroopsInfo : NetProxy<TroopsInfo.Request, TroopsInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// No initializer, so both enum fields start at their zero value unless the caller sets
            /// them.
            /// </summary>
            public NTroopsNo troops_no;
            public TroopType troops_type;
        };

        public class Response : ResponsePacketHeader
        {
            public List<NetCardInfo> troop_card_list = new List<NetCardInfo>();
        }
    };

    [Serializable]
    public class TroopsIn : NetProxy<TroopsIn.Request, TroopsIn.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong card_seq = 0;           // 부대 진입 식별자번호
            /// <summary>
            /// The literal 0 converts implicitly to the NTroopsNo enum, giving that enum's zero
            /// value.
            /// </summary>
            public NTroopsNo troop_no = 0;
            /// <summary>
            /// A byte, so a position can be at most 255.
            /// </summary>
            public byte troop_pos = 0;           // 부대 내 위치
            public TroopType troop_type;       // 부대 형식
        };

        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class TroopsOut : NetProxy<TroopsOut.Request, TroopsOut.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// TroopsOut names the slot by troop and position, not by card, so the card currently
            /// at troop_pos is the one affected.
            /// </summary>
            public NTroopsNo troop_no = 0;       // 부대 식별자번호
            public byte troop_pos = 0;           // 부대 내 위치
            public TroopType troop_type;       // 부대 형식
        };

        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class TroopsCardSwap : NetProxy<TroopsCardSwap.Request, TroopsCardSwap.Response>
    {
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The swap names both cards and both positions, so the request describes both slots in
            /// full.
            /// </summary>
            public NTroopsNo troops_no;
            public ulong src_card_seq = 0;          // 교환 부대원 식별번호
            public byte src_card_pos = 0;           // 교환 부대원 부대내 위치
            public ulong dest_card_seq = 0;           // 교환 부대원 식별번호
            public byte dest_card_pos = 0;           // 교환 부대원 부대내 위치
            public TroopType troop_type;
        };

        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class TroopsCardChange : NetProxy<TroopsCardChange.Request, TroopsCardChange.Response>
    {
        public class Request : RequestPacketHeader
        {
            public ulong src_card_seq = 0;          // 교환 부대원 식별번호
            public TroopType troop_type;       // 부대 형식
            public NTroopsNo troops_no;
            public byte dest_troop_pos = 0;         // 교환 부대원 부대내 위치
            /// <summary>
            /// The client's own battle power, sent so the server receives the client's figure with
            /// the change.
            /// </summary>
            public uint battle_point = 0;				// 클라이언트의 전투력
        };

        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class TroopsCardChangeAll : NetProxy<TroopsCardChangeAll.Request, TroopsCardChangeAll.Response>
    {
        public class Request : RequestPacketHeader
        {
            public TroopType troop_type;       // 부대 형식
            public NTroopsNo troops_no;
            public uint battle_point = 0;				// 클라이언트의 전투력
            /// <summary>
            /// Carries many slot changes in one request; the NetTroopCardChange entries replace a
            /// series of TroopsCardChange calls.
            /// </summary>
            public List<NetTroopCardChange> netTroopCardChangeList = new List<NetTroopCardChange>();
        };

        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class TroopsFormationChange : NetProxy<TroopsFormationChange.Request, TroopsFormationChange.Response>
    {
        public class Request : RequestPacketHeader
        {
            public TroopType troop_type;       // 부대 형식
            public NTroopsNo troops_no;
            /// <summary>
            /// Formation type for the troop picked by troop_type and troops_no.
            /// </summary>
            public NFormationType troops_fmt;
        };

        public class Response : ResponsePacketHeader
        {
        };
    };

    [Serializable]
    public class TroopsDetailInfo : NetProxy<TroopsDetailInfo.Request, TroopsDetailInfo.Response>
    {
        public class Request : RequestPacketHeader
        {
            public NTroopsNo troops_no;
            /// <summary>
            /// Same troop key as TroopsInfo; that call returns the card list, while this one
            /// returns the equipped items and card skills.
            /// </summary>
            public TroopType troops_type;
        };

        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Both lists start empty, so a reply with no items or skills still leaves non-null
            /// lists.
            /// </summary>
            public List<NetItemInfo> equip_items = new List<NetItemInfo>();
            public List<NetCardSkillInfo> card_skills = new List<NetCardSkillInfo>();
        };
    };
}
