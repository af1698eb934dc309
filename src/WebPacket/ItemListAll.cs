/*
 * An empty request returns the user's whole item inventory as a list that starts empty. The
 * constructor sets no guild server type.
 */
using System;
using System.Collections.Generic;

namespace WebPacket
{
    [Serializable]
    public class ItemListAll : NetProxy<ItemListAll.Request, ItemListAll.Response>
    {
        public ItemListAll()
        {
        }

        //==========

        public class Request : RequestPacketHeader
        {
        }

        public class Response : ResponsePacketHeader
        {
            public List<NetItemInfo> item_inven_list = new List<NetItemInfo>();      //아이템 리스트 전체.
        }
    }
}
