/// <summary> Values the game sends in its requests: CardLock is the lock flag of Process_CardLockOrUnLock (0 unlock, 1 lock). </summary>
public static class Protocol
{
	public enum CardLock : byte
	{
		UnLock = 0,
		Lock = 1,
	}
}
