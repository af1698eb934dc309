/*
 * Defines four consecutive RMI IDs, 3001 to 3004, as constants for the Nettention Proud library,
 * and also collects them in RmiIDList in that order.
 */
namespace ChatC2S
{
    internal class Common
    {
        public const Nettention.Proud.RmiID RequestLogon = (Nettention.Proud.RmiID)3001;
        public const Nettention.Proud.RmiID RequestChannelChange = (Nettention.Proud.RmiID)3002;
        public const Nettention.Proud.RmiID RequestChat = (Nettention.Proud.RmiID)3003;
        public const Nettention.Proud.RmiID RequestNotice = (Nettention.Proud.RmiID)3004;
        /// <summary>
        /// The array is static and writable, so its elements can change at runtime even though each
        /// ID is a constant.
        /// </summary>
        public static Nettention.Proud.RmiID[] RmiIDList = new Nettention.Proud.RmiID[] { RequestLogon, RequestChannelChange, RequestChat, RequestNotice };
    }
}
