/// <summary>
/// Chat message kinds numbered 0 to 5, with Normal as the zero default.
/// </summary>
public enum NChatType
{
	Normal = 0,
	GainItem = 1,
	GainCard = 2,
	Guild = 3,
	Tip = 4,
	Notice = 5,
}
