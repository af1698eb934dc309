/// <summary> Frame rate option stored in the config. </summary>
public enum FrameOption
{
	FPS_15 = 0,
	FPS_30,
	FPS_60,
}
