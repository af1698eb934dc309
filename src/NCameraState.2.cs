/// <summary>
/// Camera states numbered 0 to 6, with CameraState_None as the zero default.
/// </summary>
public enum NCameraState
{
	CameraState_None = 0,
	CameraState_Idle = 1,
	CameraState_Move = 2,
	CameraState_Focus = 3,
	CameraState_Chase = 4,
	CameraState_PathChase = 5,
	CameraState_Fit = 6,
}
