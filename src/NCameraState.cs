/*
 * Lists the modes the main camera's per-frame state machine can be in.
 */
using UnityEngine;

public enum NCameraState
{
	CameraState_None,
	CameraState_Idle,
	CameraState_Move,
	CameraState_Focus,
	CameraState_Chase,
	CameraState_PathChase,
	CameraState_Fit,
	CameraState_DownScene,
	CameraState_Result,
}
