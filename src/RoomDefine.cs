/// <summary> Chat room constants: every community server carries MAX_ROOM channels. </summary>
public static class RoomDefine
{
	public const int MAX_ROOM = 100;
}
