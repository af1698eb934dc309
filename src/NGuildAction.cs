/// <summary>
/// A single guild action, Guild, numbered 1, so zero names no member.
/// </summary>
public enum NGuildAction
{
	Guild = 1
}
