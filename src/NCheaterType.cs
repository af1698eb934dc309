/// <summary>
/// Eight cheat-detection kinds numbered 0 to 7; with no None member, a zeroed value reads as
/// ObscuredCheaterDetected.
/// </summary>
public enum NCheaterType
{
	ObscuredCheaterDetected = 0,
	SpeedHackCheaterDetected = 1,
	HeartBitHackCheaterDetected = 2,
	InjectionCheaterDetected = 3,
	ObscuredPrefsCheaterDetected = 4,
	AntiCheaterDisableDetected = 5,
	CompareMd5 = 6,
	NotMd5Cheack = 7,
}
