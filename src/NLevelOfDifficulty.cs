/// <summary>
/// Difficulties numbered 0 to 3; Hard is another name for Epic, and both are 2.
/// </summary>
public enum NLevelOfDifficulty
{
	Easy = 0,
	Normal = 1,
	Epic = 2,
	Hard = Epic,
	Hell = 3,
	Max = 4
}
