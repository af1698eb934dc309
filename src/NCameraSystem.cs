/*
 * Orbit camera built on NMainCamera: it overrides the per-frame steps that keep distance and
 * angles in step with positions, ease the child camera's pan, apply zoom and turn drag input into
 * a decaying rotation. Zoom and drag both skip work while the camera is idle or a path animator
 * plays in target orientation mode. The steps share state through fields: zoom input in
 * m_AddZoomDist, drag input in m_DragAngles, and a camera position kept relative to m_CamTarPos.
 */
using UnityEngine;

public class NCameraSystem : NMainCamera
{
	//====================================================================================
	// Unity Life Cycle Method
	//====================================================================================

		/// <summary>
		/// Start this instance.
		/// </summary>
		protected override void Start()
		{
			base.Start();
		}

	//====================================================================================
	// NMainCamera Method Overriding
	//====================================================================================

		/// <summary>
		/// Updates the distance rotate.
		/// </summary>
		protected override void UpdateDistRotate()
		{
			// Distance is taken from the camera–target gap and the angles from the transform,
			// wrapped by NUtil.WrapAngle, so later drags continue from the current orientation.
			m_LerpDistance = m_Distance = ( m_CamTarPos - m_CamPos ).magnitude;
			Vector3 angle = transform.eulerAngles;
			m_RotationAxis.x = NUtil.WrapAngle( angle.x );
			m_RotationAxis.y = NUtil.WrapAngle( angle.y );
		}

		/// <summary>
		/// Updates the auto distance pan.
		/// </summary>
		protected override void UpdateAutoDistancePan()
		{
			if( m_Camera == null )
				return;


			if( m_AutoDistancePan == true )
			{
				float distance = ( m_CamPos - m_CamTarPos ).magnitude;
				// Pan is a linear blend from m_MinPan to m_MaxPan by distance / m_ZoomDistMax.
				// Example: distance 5 with maximum 10 gives the point halfway between.
				float distPer = distance / m_ZoomDistMax;
				m_ToPanPosition = m_MinPan + ( m_MaxPan - m_MinPan ) * ( distPer );
			}
		}

		/// <summary>
		/// Updates the pan.
		/// </summary>
		protected override void UpdatePan()
		{
			if( m_Camera == null )
				return;

			Vector2 panPos = new Vector2();
			panPos.x = m_Camera.transform.localPosition.x;
			panPos.y = m_Camera.transform.localPosition.y;

			// Stops once within 0.001; otherwise each frame covers a fraction 2 × unscaled delta
			// time of the remaining gap (10% at 0.05 s) and keeps local z.
			if( NUtil.EqualVec( panPos, m_ToPanPosition, 0.001f ) == true )
				return;

			panPos = Vector2.Lerp( panPos, m_ToPanPosition, 2.0f * Time.unscaledDeltaTime );
			m_Camera.transform.localPosition = new Vector3( panPos.x, panPos.y, m_Camera.transform.localPosition.z );

		}

		/// <summary>
		/// Updates the zoom.
		/// </summary>
		protected override void Update_Zoom()
		{
			// && binds tighter than ||, so this reads (animator playing in target mode) or idle;
			// either case drops pending zoom and snaps the eased distance.
			if( m_CamPathAnimator != null && m_CamPathAnimator.isPlaying == true && m_CamPathAnimator.orientationMode == CameraPathAnimator.orientationModes.target ||
				m_CameraState == NCameraState.CameraState_Idle )
			{
				m_LerpDistance = m_Distance;
				m_AddZoomDist = 0.0f;
				return;
			}

			if( NUtil.EqualFloat( m_Distance, m_LerpDistance, 0.001f ) == true && m_AddZoomDist == 0.0f )
				return;

			// Distance is clamped to the zoom range. The lerp factor is 100 × delta time, and
			// Mathf.Lerp caps it at 1, so frames of 0.01 s or longer jump straight to the target;
			// at 0.005 s it goes halfway.
			m_Distance = Mathf.Clamp( m_Distance + m_AddZoomDist, m_ZoomDistMin, m_ZoomDistMax );
			m_LerpDistance = Mathf.Lerp( m_LerpDistance, m_Distance, 100.0f * Time.unscaledDeltaTime );

			// The camera sits m_LerpDistance behind the target along the current rotation's
			// forward axis.
			m_CamPos = ( transform.rotation * new Vector3( 0.0f, 0.0f, -m_LerpDistance ) + m_CamTarPos );
			if( m_CameraState == NCameraState.CameraState_Move ) m_CamMoveBeginPos = m_CamPos;
				
			//받아야 할 것들
			//1, 메인게임.
			//2. 진영선택.
			if( NManagerBase.sm_BaseInstance != null )
			{
				NManagerBase.sm_BaseInstance.OnNotify_CameraZoom();
			}
			
			// Both inputs are cleared, so drag angles still pending when zoom runs are dropped.
			m_AddZoomDist = 0.0f;
			m_DragAngles = Vector2.zero;
		}

		/// <summary>
		/// Updates the camera drag.
		/// </summary>
		protected override void UpdateCameraDrag()
		{
			if( m_CamPathAnimator != null && m_CamPathAnimator.isPlaying == true && m_CamPathAnimator.orientationMode == CameraPathAnimator.orientationModes.target ||
				m_CameraState == NCameraState.CameraState_Idle )
			{
				m_DragAngles = Vector2.zero;
				m_DragVel = Vector2.zero;
				return;
			}

			// Drag input is added into the velocity and used up; the velocity carries the motion
			// on after the finger stops.
			m_DragVel.x += m_DragAngles.x;
			m_DragVel.y += m_DragAngles.y;

			m_DragAngles = Vector2.zero;

			if( NUtil.IsVecZero( m_DragVel, 0.001f ) == true )
				return;

			// Horizontal drag changes yaw; vertical drag changes pitch with the sign reversed.
			m_RotationAxis.x -= m_DragVel.y;
			m_RotationAxis.y += m_DragVel.x;

			// Velocity decays toward zero by a factor of 10 × delta time per frame; at 0.02 s, 80%
			// is left.
			m_DragVel.x = Mathf.Lerp( m_DragVel.x, 0.0f, Time.unscaledDeltaTime * 10.0f );
			m_DragVel.y = Mathf.Lerp( m_DragVel.y, 0.0f, Time.unscaledDeltaTime * 10.0f );
			
			//Lock Camera Status
			Quaternion original = Quaternion.LookRotation( m_BaseViewDirection * -1.0f );
			// Limits are offsets from the angles of the base view (m_BaseViewDirection reversed).
			// Example: base yaw 90 and m_LimitYaw (−30, 30) clamp yaw to 60..120.
			float minLimit;
			float maxLimit;

			//Yaw Limits
			minLimit = m_LimitYaw.x + NUtil.WrapAngle( (original.eulerAngles.y) );
			maxLimit = m_LimitYaw.y + NUtil.WrapAngle( (original.eulerAngles.y) ); 
			// Both configured limits being zero is taken to mean no limit on that axis.
			if( m_LimitYaw.x != 0.0f || m_LimitYaw.y != 0.0f )
				m_RotationAxis.y = Mathf.Clamp( m_RotationAxis.y, minLimit, maxLimit );

			//Pitch Limits
			minLimit = m_LimitPitch.x + NUtil.WrapAngle( (original.eulerAngles.x) );
			maxLimit = m_LimitPitch.y + NUtil.WrapAngle( (original.eulerAngles.x) );
			if( m_LimitPitch.x != 0.0f || m_LimitPitch.y != 0.0f )
				m_RotationAxis.x = Mathf.Clamp( m_RotationAxis.x, minLimit, maxLimit );
			
			// Roll is always zero; position is rebuilt from the target at the eased distance and
			// copied back to m_CamPos.
			Quaternion qQuat = Quaternion.Euler( m_RotationAxis.x, m_RotationAxis.y, 0.0f );
			transform.rotation = qQuat;
			transform.position = qQuat * new Vector3( 0.0f, 0.0f, -m_LerpDistance ) + m_CamTarPos;

			m_CamPos = transform.position;
			if( m_CameraState == NCameraState.CameraState_Move ) m_CamMoveBeginPos = m_CamPos;
		}
}
