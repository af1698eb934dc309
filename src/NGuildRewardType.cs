/// <summary>
/// Three guild reward kinds numbered 0 to 2; CONTRIBUTIVENESS is the zero default.
/// </summary>
public enum NGuildRewardType
{
	CONTRIBUTIVENESS = 0,
	TAX = 1,
	ATTENDENCE = 2
}
