/*
 * Request and reply bodies for the InvenBoxExtend path: the request sends an item sequence and
 * item type, and the reply returns two inventory maximum counts, which default to 0.
 */
using System;
using UnityEngine;

namespace WebPacket
{
	[System.Serializable]
	public class InvenBoxExtend : NetProxy<InvenBoxExtend.Request, InvenBoxExtend.Response>
	{
		public class Request : RequestPacketHeader
		{
			public ulong ItemSeq;
			public NItemType itemType;
		}
		public class Response : ResponsePacketHeader
		{
            public uint item_inven_max_count = 0;
            public uint card_inven_max_count = 0;
        }
	}
}
