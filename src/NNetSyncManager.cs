/*
 * Exposes the live component through a static field set in Awake and cleared in OnDestroy; sending
 * does nothing, receiving returns null.
 */
using UnityEngine;

public class NSyncPacket
{
}

public class NNetSyncManager : MonoBehaviour
{
	public static NNetSyncManager sm_Instance = null;

	private void Awake()
	{
		sm_Instance = this;
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		sm_Instance = null;
	}

	public void SendSyncPacket(NSyncPacket syncPacket)
	{
		return;
	}

	public NSyncPacket RecvSyncPacket()
	{
		return null;
	}
}
