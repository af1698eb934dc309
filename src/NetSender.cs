/*
 * Queues binary packets and posts them one at a time over HTTP from a Unity coroutine. Send wraps
 * each payload in an FBSender with its URL and callback and enqueues it. UpdateCoSend loops
 * forever, takes one packet every half second, posts it with custom headers and passes the
 * response bytes to that packet's callback. The queue is static, so every caller shares one
 * first-in, first-out order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class NetSender
{
	static Queue<ISender> _sendList = new Queue<ISender>();
	public static void Send(string packetName, byte[] sendData, System.Action<byte[]> recvAction)
	{
		// An empty payload is dropped without a message, so its callback is never invoked.
		if (sendData.Length == 0) {
			return;
		}

		var sendPacket = new FBSender();
		sendPacket.PacketName = packetName;
		sendPacket.SendData = sendData;
		sendPacket.RecvHandler = recvAction;
		// The server base and packet name are joined directly, with no separator added.
		sendPacket.HostUrl = string.Format("{0}{1}", NSession.sm_Session.SelectGameServer, packetName);

		_sendList.Enqueue(sendPacket);
		
	}

    public static IEnumerator UpdateCoSend()
    {
        while (true)
        {
            // At most one packet goes out per half-second tick, plus the request's own time, so
            // three queued packets take at least 1.5 seconds.
            yield return new WaitForSeconds(0.5f);
            if (_sendList.Count > 0)
            {

                // Queued items that are not FBSender come out as null here; they are logged and
                // skipped.
                FBSender sendData = _sendList.Dequeue() as FBSender;
                if (sendData == null)
                {
                    Debug.LogError("net send data is null");
                    continue;
                }

                byte[] postContentData = sendData.SendData;

                Dictionary<string, string> header = new Dictionary<string, string>();
                header.Add("Content-Type", "application/x-www-form-urlencoded;charset=UTF-8");
                header.Add("Content-Length", postContentData.Length.ToString());
                header.Add("PACKNAME", sendData.PacketName);
                header.Add("PACKTYPE", NPacketType.FlattBuffer.ToString());
                header.Add("SSKEY", "1123");

                WWW request = new WWW(sendData.HostUrl, postContentData, header);
                yield return request;

                try
                {
                    if (!string.IsNullOrEmpty(request.error))
                    {
                        Debug.LogError(string.Format("{0} error :  {1}", sendData.PacketName, request.error));
                        request.Dispose();
                        request = null;
                        // On error the callback is not called. The continue still runs the finally
                        // block, which skips a second Dispose because request is now null.
                        continue;
                    }

                    byte[] _response_bytes = request.bytes;

                    sendData.RecvHandler.Invoke(_response_bytes);
                }
                catch (Exception _e)
                {
                    // A callback that throws, or is null, is logged here, so the loop keeps
                    // running.
                    Debug.LogException(_e);
                }
                finally
                {
                    if (request != null)
                    {
                        request.Dispose();
                    }
                    request = null;
                }

            }

        }

    }
}
