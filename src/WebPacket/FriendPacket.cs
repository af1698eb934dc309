using System;
using System.Collections.Generic;

namespace WebPacket
{
    /// <summary>
    /// 친구 목록
    /// </summary>
    [Serializable]
    public class FriendList : NetProxy<FriendList.Request, FriendList.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Empty list, not null, when the user has no friends.
            /// </summary>
            public List<NetFriendInfo> friend_list = new List<NetFriendInfo>();
        };
    };

    /// <summary>
    /// 친구 상태 보낸 요청 목록
    /// </summary>
    [Serializable]
    public class FriendRequestSendList : NetProxy<FriendRequestSendList.Request, FriendRequestSendList.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Same NetFriendInfo shape as the friend list, but holding requests this user sent.
            /// </summary>
            public List<NetFriendInfo> friend_list = new List<NetFriendInfo>();
        };
    };

    /// <summary>
    /// 친구 요청 받은 목록
    /// </summary>
    [Serializable]
    public class FriendRequestRecvList : NetProxy<FriendRequestRecvList.Request, FriendRequestRecvList.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Requests this user has received and not yet handled.
            /// </summary>
            public List<NetFriendInfo> friend_list = new List<NetFriendInfo>();
        };
    };

    /// <summary>
    /// 친구 초대 보내기
    /// </summary>
    [Serializable]
    public class FriendInviteSend : NetProxy<FriendInviteSend.Request, FriendInviteSend.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The target user's numeric identifier.
            /// </summary>
            public ulong friend_seq = 0; // 요청할 유저 식별자
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };

    /// <summary>
    /// 친구 초대 수락
    /// </summary>
    [Serializable]
    public class FriendInviteAccept : NetProxy<FriendInviteAccept.Request, FriendInviteAccept.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The numeric identifier of the user who sent the invite.
            /// </summary>
            public ulong friend_seq = 0; // 요청한 유저의 식별자
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };

    /// <summary>
    /// 친구 초대 거부
    /// </summary>
    [Serializable]
    public class FriendInviteReject : NetProxy<FriendInviteReject.Request, FriendInviteReject.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The numeric identifier of the user whose invite is refused.
            /// </summary>
            public ulong friend_seq = 0; // 요청한 유저의 식별자
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };

    /// <summary>
    /// 친구 초대 취소
    /// </summary>
    [Serializable]
    public class FriendInviteCancel : NetProxy<FriendInviteCancel.Request, FriendInviteCancel.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The numeric identifier of the user whose pending invite is withdrawn.
            /// </summary>
            public ulong friend_seq = 0; // 요청한 유저의 식별자
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };

    /// <summary>
    /// 친구 삭제
    /// </summary>
    [Serializable]
    public class FriendDelete : NetProxy<FriendDelete.Request, FriendDelete.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// The numeric identifier of the friend to remove.
            /// </summary>
            public ulong friend_seq = 0; // 요청한 유저의 식별자
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
        }
    };

    /// <summary>
    /// 친구 추천 목록
    /// </summary>
    [Serializable]
    public class FriendRecommendList : NetProxy<FriendRecommendList.Request, FriendRecommendList.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Filters the recommendations by the state given.
            /// </summary>
            public NFriendState request_state;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            public List<NetFriendInfo> friend_list = new List<NetFriendInfo>();
        };
    };

    /// <summary>
    /// 닉네임으로 친구 검색
    /// </summary>
    [Serializable]
    public class FriendSearch : NetProxy<FriendSearch.Request, FriendSearch.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Null unless the caller sets a nickname.
            /// </summary>
            public string friend_nickname = null;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Created up front, so the field holds an object even when the server sends no match.
            /// </summary>
            public NetFriendInfo friendInfo = new NetFriendInfo();
        };
    };

    /// <summary>
    /// 친구 명예 보내기
    /// </summary>
    [Serializable]
    public class FriendSendHonor : NetProxy<FriendSendHonor.Request, FriendSendHonor.Response>
    {
        /// <summary>
        /// Here friend_seq is a string, while invite and delete requests use ulong.
        /// </summary>
        public class Request : RequestPacketHeader
        {
            public string friend_seq = null;
        };

        public class Response : ResponsePacketHeader
        {
            public ushort myHonor = 0;
            /// <summary>
            /// DateTime.MinValue when the server omits it.
            /// </summary>
            public System.DateTime sendTime;
        };
    };

    /// <summary>
    /// 친구 대표카드 목록
    /// </summary>
    [Serializable]
    public class FriendCardInvenInfo : NetProxy<FriendCardInvenInfo.Request, FriendCardInvenInfo.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// String identifier, as in FriendSendHonor.
            /// </summary>
            public string friend_seq = null;
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// The friend's representative cards.
            /// </summary>
            public List<NetCardInfo> card_list = new List<NetCardInfo>();
        };
    };

    /// <summary>
    /// 친구 대표 카드 정보
    /// </summary>
    [Serializable]
    public class FriendCardDetailInfo : NetProxy<FriendCardDetailInfo.Request, FriendCardDetailInfo.Response>
    {
        // 요청 패킷
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// Friend identifier as a string and card identifier as ulong; both are needed to
            /// address another user's card.
            /// </summary>
            public string friend_seq = null;
            public ulong card_seq = 0; // 보유카드식별자??
        };

        // 응답 패킷
        public class Response : ResponsePacketHeader
        {
            /// <summary>
            /// Empty lists when the card has no items or skills.
            /// </summary>
            public List<NetItemInfo> items = new List<NetItemInfo>();
            public List<NetCardSkillInfo> skills = new List<NetCardSkillInfo>();
        };
    };
}
