/// <summary>
/// Game outcomes numbered 0 to 6; NONE is 0, the value a fresh field holds.
/// </summary>
public enum NGameResult
{
	NONE = 0,
	CLEAR = 1,
	FAIL = 2,
	EXIT = 3,
	WIN = 4,
	LOSE = 5,
	DRAW = 6,
}
