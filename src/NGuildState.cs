/// <summary>
/// Guild states numbered 0 to 2, with NGuildState_None as the zero default.
/// </summary>
public enum NGuildState
{
	NGuildState_None = 0,
	NGuildState_DeclBattle = 1,
	NGuildState_Battle = 2
}
