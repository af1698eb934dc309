/// <summary> Screen resolution option stored in the config (0 lowest); see NConfigManager.UpdateScreenResolution. </summary>
public enum ScreenResolutionOption
{
	FPR_LOW = 0,
	FPR_MIDDLE_LOW,
	FPR_MIDDLE_HIGH,
	FPR_HIGH,
}
