using UnityEngine;
using Newtonsoft.Json;

namespace WebPacket
{
    /**
     * @brief 스킬 습득/망각 요청
     */
    [System.Serializable]
    public class UserSkillLearn : NetProxy<UserSkillLearn.Request, UserSkillLearn.Response>
    {
        /// Request
        public class Request : RequestPacketHeader
        {
            /// <summary>
            /// false is never serialized, so a gold request reaches the server with this field
            /// absent.
            /// </summary>
            public bool isRuby = false; // 루비 사용 여부(true-루비 사용, false-골드 사용)
        }
        /// Response
        public class Response : ResponsePacketHeader
        {
            public uint after_ruby = 0;
        }
    } // end UserSkillLearn
}
