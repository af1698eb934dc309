/// <summary>
/// Emotion triggers numbered 0 to 6; Default is another name for None, value 0.
/// </summary>
public enum NEmotion
{
	None = 0,
	IdleTalk = 1,
	PartnerDie = 2,
	PartnerIn = 3,
	ClearWave = 4,
	Go = 5,
	Fear = 6,
	Max = 7,
	Default = None,
}
