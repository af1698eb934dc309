/// <summary>
/// Guild gate parts 1 to 4 after GateNone; Max, 5, is one past.
/// </summary>
public enum NGuildGate
{
	GateNone = 0,
	GateDoor = 1,
	GateWall = 2,
	GateTower = 3,
	GateRoom = 4,
	Max = 5,
}
