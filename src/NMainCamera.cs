/*
 * Drives a camera rig through a small state machine: each LateUpdate runs the update for the
 * current NCameraState, which writes a desired eye position (m_CamPos) and look-at point
 * (m_CamTarPos), then ApplyCamPosition moves the transform and a target transform toward them and
 * aims the rig. The Set* methods switch state and seed begin and destination points and durations.
 * When a timed move finishes, SetCameraNone starts whatever m_NextCameraState holds. Chase modes
 * frame the bounds of a list of GameObjects, optionally guided by a CameraPath, and queued shake
 * effects offset the target each frame. Instances register themselves in a static list for their
 * lifetime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class NMainCamera : MonoBehaviour
{
	/// <summary>
	/// State that SetCameraNone switches into once a timed Move or Focus ends; most Set* methods
	/// reset it to Idle.
	/// </summary>
	protected NCameraState m_NextCameraState;
	public NCameraState m_CameraState;

	/// <summary>
	/// Units per second; SetCameraMove and SetCameraFocus divide distance by this plus
	/// m_AddCameraSpeed to get durations.
	/// </summary>
	public float m_CameraSpeed = 5f;
	/// <summary>
	/// Rate multiplied by unscaled delta time for the per-frame Lerp in ApplyCamPosition and the
	/// chase modes; zero or less makes ApplyCamPosition snap.
	/// </summary>
	public float m_CamInterpolate = 1f;

	/// <summary>
	/// Desired eye position, written by the state updates and applied to transform.position by
	/// ApplyCamPosition.
	/// </summary>
	protected Vector3 m_CamPos;
	public NCameraState NextCameraState
	{
		get{ return m_NextCameraState; }
		set{ m_NextCameraState = value; }
	}

	public NCameraState CameraState
	{
		get{ return m_CameraState; }
		set{ m_CameraState = value; }
	}

	public Vector3 CamPos
	{
		get{ return m_CamPos; }
		set{ m_CamPos = value; }
	}
	/// <summary>
	/// Desired look-at point, applied to the target transform by ApplyCamPosition.
	/// </summary>
	protected Vector3 m_CamTarPos;
	public Vector3 CamTarPos
	{
		get{ return m_CamTarPos; }
		set{ m_CamTarPos = value; }
	}

	/// <summary>
	/// Endpoints of the current Move or Focus transition, captured by SetCameraMove and
	/// SetCameraFocus.
	/// </summary>
	protected Vector3 m_CamMoveDestPos = Vector3.zero;
	protected Vector3 m_CamTarMoveDestPos = Vector3.zero;
	public Vector3 CamMoveDestPos { get{ return m_CamMoveDestPos; } }
	public Vector3 CamTarMoveDestPos { get{ return m_CamTarMoveDestPos; } }
	protected Vector3 m_CamMoveBeginPos = Vector3.zero;
	protected Vector3 m_CamTarMoveBeginPos = Vector3.zero;
	public Vector3 CamMoveBeginPos { get{ return m_CamMoveBeginPos; } }
	public Vector3 CamTarMoveBeginPos { get{ return m_CamTarMoveBeginPos; } }

	/// <summary>
	/// Extra speed added to m_CameraSpeed for durations; cleared by SetCameraIdle and
	/// SetCameraNone.
	/// </summary>
	[HideInInspector]	public float m_AddCameraSpeed;

	public Vector2 m_LimitYaw;
	public Vector2 m_LimitPitch;
	/// <summary>
	/// Accumulated drag input from OnDrag; zeroed when SetCameraMove starts.
	/// </summary>
	protected Vector2 m_DragAngles = Vector2.zero;
	public float m_DragMomentumAmount = 10f;

	public Camera m_Camera;

	/// <summary>
	/// Elapsed unscaled time and total duration of the eye leg of a Move or Focus; a duration of
	/// zero makes the leg complete at once.
	/// </summary>
	protected float m_ProcTime = 0f;
	protected float m_IdleDuration = 0f;

	/// <summary>
	/// Elapsed time and duration of the look-at leg, timed separately so the two legs can end at
	/// different moments.
	/// </summary>
	protected float m_TarProcTime = 0f;
	protected float m_TarDuration = 0f;

	protected float m_LerpDistance;
	/// <summary>
	/// Set to m_ZoomDistMax in Start; ValidCamTarget places a new helper target this far ahead.
	/// </summary>
	protected float m_Distance;
	public float Distance{ get{ return m_Distance; } }
	/// <summary>
	/// Unit vector from look-at point toward the eye, first set in Start; the property setter
	/// normalizes whatever is assigned.
	/// </summary>
	protected Vector3 m_BaseViewDirection;
	public Vector3 BaseViewDirection{ get{ return m_BaseViewDirection; }
		set{ m_BaseViewDirection = value; m_BaseViewDirection.Normalize();} }

	public float m_ZoomDistMin = 1f;
	public float m_ZoomDistMax = 50f;
	protected float m_AddZoomDist;

	/// <summary>
	/// Transform that ApplyCamPosition moves to m_CamTarPos and the rig looks at; either assigned
	/// through SetCamTarget or created as m_CamTargetObj.
	/// </summary>
	[SerializeField]	protected Transform m_CamTarget;
	/// <summary>
	/// Helper GameObject created by ValidCamTarget; this component destroys it when replacing it
	/// and in OnDestroy.
	/// </summary>
	protected GameObject m_CamTargetObj;
	public Transform CamTarget{ get{ return m_CamTarget; } }
	/// <summary>
	/// Update_Chase scales this by half the bounds height; the path modes add it unscaled.
	/// </summary>
	public Vector3 m_ChaseTarOffset = new Vector3(0f, 0.0f, 0f);
	/// <summary>
	/// Objects whose combined bounds the chase and fit modes frame; null entries are filtered when
	/// adding.
	/// </summary>
	protected List<GameObject> m_ChaseList;
	public List<GameObject> ChaseList{ get{ return m_ChaseList; } }

	protected CameraPath m_CamPath;
	public CameraPath CamPath
	{
		get{ return m_CamPath; }
		set{ m_CamPath = value; }
	}
	protected CameraPathAnimator m_CamPathAnimator;

	/// <summary>
	/// Flags set by SetCameraChase: whether Update_Chase also moves the eye, and whether it places
	/// the eye by the camera path.
	/// </summary>
	protected bool m_CamEyeChase;
	public bool CamEyeChase { get{ return m_CamEyeChase; } }
	protected bool m_CamEyeConstrainX;
	public bool CamEyeConstrainX { get{ return m_CamEyeConstrainX; } }

	/// <summary>
	/// Percentage of the vertical field of view subtracted from the framing angle in
	/// GetChaseDistance; positive values push the camera farther back.
	/// </summary>
	[Range(-100.0f, 100f)]
	public float m_ScreenSafeArea;

	/// <summary>
	/// Every live NMainCamera, added in Awake and removed in OnDestroy; reset to null when the last
	/// one is removed.
	/// </summary>
	public static	List<NMainCamera>	sm_GlobalMainCameraList = null;
	protected Vector3 m_RotationAxis;
	protected Vector2 m_DragVel;
	/// <summary>
	/// Seconds a Focus state holds at its destination before moving back to the begin points.
	/// </summary>
	protected float m_FocusHoldTime;

	protected Vector2 m_MinPan;
	protected Vector2 m_MaxPan;
	protected Vector2 m_ToPanPosition;
	protected bool m_AutoDistancePan;

	/// <summary>
	/// Active shake effects, created on the first AddCameraShake and pruned each frame once
	/// finished.
	/// </summary>
	private List<NMainCameraEffect> m_MainCameraEffectList;
	/// <summary>
	/// Focal length for a DepthOfField component that ApplyGraphicOption adds; it adds one only
	/// when this is positive.
	/// </summary>
	public float m_DOF_Dist = 0f;
	public float m_DOF_Size;
	public float m_DOF_Aperture;
	private DepthOfField m_DOF;

	/// <summary>
	/// Registers this instance in the shared list, creating the list on first use.
	/// </summary>
	void Awake()
	{
		if(sm_GlobalMainCameraList == null)
		{
			sm_GlobalMainCameraList = new List<NMainCamera>();
		}
		if(sm_GlobalMainCameraList != null)
		{
			sm_GlobalMainCameraList.Add(this);
		}
	}
	/// <summary>
	/// Resolves m_Camera from children first, then this object, then starts at maximum zoom
	/// distance with the look-at point that far along transform.forward. Example: at the origin
	/// facing +Z with m_ZoomDistMax 50, m_CamTarPos is (0,0,50) and m_BaseViewDirection is
	/// (0,0,-1).
	/// </summary>
	protected virtual void Start()
	{
		if(m_Camera == null)
		{
			m_Camera = GetComponentInChildren<Camera>();
			if(m_Camera == null)
			{
				m_Camera = GetComponent<Camera>();
			}
		}
		m_LerpDistance = m_Distance = m_ZoomDistMax;

		m_CamPos = transform.position;
		m_CamTarPos = m_CamPos + transform.forward * m_Distance;
		m_BaseViewDirection = (m_CamPos - m_CamTarPos).normalized;

		ApplyGraphicOption();
		MatchMainCamera();

		UpdateDistRotate();
	}

	#region light & posteffect
	/// <summary>
	/// Syncs the post effects on m_Camera with NConfigManager flags. Bloom and color components are
	/// only toggled if already present; SSAO and depth of field are added on demand when their
	/// option is on and NShaderConstants supplies the shaders, then toggled. Calling it again after
	/// an option change re-enables or disables existing components without adding duplicates, since
	/// each add requires the component to be absent.
	/// </summary>
	public	void	ApplyGraphicOption()
	{
		if(m_Camera == null)	return;

		NMobileBloom a = m_Camera.GetComponent<NMobileBloom>();
		if(a != null)
		{
			a.enabled = NConfigManager.OnBloom;
		}

		AmplifyColorEffect ac = m_Camera.GetComponent<AmplifyColorEffect>();
		if(ac != null)
		{
			ac.enabled = NConfigManager.OnColorCollect;
		}

		ScreenSpaceAmbientOcclusion s = m_Camera.GetComponent<ScreenSpaceAmbientOcclusion>();
		if(NConfigManager.OnSSAO && s == null && NShaderConstants.sm_Instance != null &&
			NShaderConstants.sm_Instance.m_SSAO_Shader != null && NShaderConstants.sm_Instance.m_SSAO_RandomVectors != null)
		{
			s = m_Camera.gameObject.AddComponent<ScreenSpaceAmbientOcclusion>();
			s.m_Radius = 0.3f;
			s.m_SampleCount = ScreenSpaceAmbientOcclusion.SSAOSamples.Low;
			s.m_OcclusionIntensity = 1.2f;
			s.m_Blur = 2;
			s.m_Downsampling = 1;
			s.m_OcclusionAttenuation = 1f;
			s.m_MinZ = 0.01f;
			s.m_SSAOShader = NShaderConstants.sm_Instance.m_SSAO_Shader;
			s.m_RandomTexture = NShaderConstants.sm_Instance.m_SSAO_RandomVectors;
		}
		if(s != null)
		{
			s.enabled = NConfigManager.OnSSAO;
		}

		// Re-fetched on every call so ValidCamTarget and Update_None see the current component.
		m_DOF = m_Camera.GetComponent<DepthOfField>();
		if(m_DOF_Dist > 0f
			&& NConfigManager.OnDof && m_DOF == null && NShaderConstants.sm_Instance != null &&
			NShaderConstants.sm_Instance.m_DOF_Shader != null)
		{
			m_DOF = m_Camera.gameObject.AddComponent<DepthOfField>();
			m_DOF.dofHdrShader = NShaderConstants.sm_Instance.m_DOF_Shader;
			m_DOF.focalLength = m_DOF_Dist;
			m_DOF.focalSize = m_DOF_Size;
			m_DOF.aperture = m_DOF_Aperture;
			m_DOF.maxBlurSize = 3.5f;
			m_DOF.blurType = DepthOfField.BlurType.DiscBlur;
			m_DOF.blurSampleCount = DepthOfField.BlurSampleCount.Low;
			m_DOF.foregroundOverlap = 1f;
			m_DOF.highResolution = false;
			m_DOF.nearBlur = false;
		}
		if(m_DOF != null)
		{
			m_DOF.enabled = NConfigManager.OnDof;
		}
	}

	/// <summary>
	/// Copies bloom and color components from the scene's main camera onto this one when they are
	/// different cameras and the matching option is on.
	/// </summary>
	void	MatchMainCamera()
	{
		Camera m = NUtil.GetMainCamera();
		if(NConfigManager.OnBloom && m != null && m != m_Camera)
		{
			NUtil.CopyComponent(m .gameObject.GetComponent<NMobileBloom>(), m_Camera.gameObject);
		}
		if(NConfigManager.OnColorCollect && m != null && m != m_Camera)
		{
			NUtil.CopyComponent(m .gameObject.GetComponent<AmplifyColorEffect>(), m_Camera.gameObject);
		}
	}
	#endregion

	/// <summary>
	/// Destroys the helper target this component created and unregisters from the global list; a
	/// target given through SetCamTarget is left alone because m_CamTargetObj is null then.
	/// </summary>
	protected void OnDestroy()
	{
		if(m_ChaseList != null)
		{
			m_ChaseList = null;
		}
		if(m_CamTargetObj != null)
		{
			GameObject.Destroy(m_CamTargetObj);
			m_CamTargetObj = null;
			m_CamTarget = null;
		}
		if(sm_GlobalMainCameraList != null)
		{
			sm_GlobalMainCameraList.Remove(this);
			if(sm_GlobalMainCameraList.Count <= 0)
			{
				sm_GlobalMainCameraList = null;
			}
		}
	}

	/// <summary>
	/// Sets the camera aspect to the configured width over height, e.g. 1920 by 1080 gives about
	/// 1.78; skipped without a camera or session.
	/// </summary>
	private void SetDeviceScreenAspect()
	{
		if(m_Camera == null || NSession.sm_Session == null)	return;

		float rightToleranceRatio = NConfigManager.m_CurrentWidth /
			(float)NConfigManager.m_CurrentHeight;

		m_Camera.aspect = rightToleranceRatio;
	}

	/// <summary>
	/// Replaces the chase list contents, reusing the existing list instance and skipping null
	/// entries.
	/// </summary>
	public void SetChaseList(List<GameObject> chaseList)
	{
		if(m_ChaseList != null)
		{
			m_ChaseList.Clear();
		}
		else
		{
			m_ChaseList = new List<GameObject>();
		}

		foreach(GameObject obj in chaseList)
		{
			if(obj == null)	continue;
			m_ChaseList.Add(obj);
		}
	}
	/// <summary>
	/// Appends entries not already present, comparing by reference with a linear scan over the
	/// current list; null entries are skipped.
	/// </summary>
	public void AddChaseList(List<GameObject> chaseList)
	{
		if(m_ChaseList == null)
		{
			m_ChaseList = new List<GameObject>();
		}
		for(int i=0;i<chaseList.Count;i++)
		{
			GameObject obj = chaseList[i];
			if(obj == null)	continue;

			bool	overlap = false;
			for(int j=0;j<m_ChaseList.Count;j++)
			{
				if(m_ChaseList[j] == obj)
				{
					overlap = true;
					break;
				}
			}

			if(!overlap)
				m_ChaseList.Add(obj);
		}
	}
	/// <summary>
	/// Adds one object unless null or already present; the chase list must already exist, as
	/// SetChaseList or AddChaseList create it.
	/// </summary>
	public void AddChaseObj(GameObject obj)
	{
		if(obj == null)	return;

		foreach(GameObject gameObj in m_ChaseList)
		{
			if(gameObj == obj)	return;
		}
		m_ChaseList.Add(obj);
	}
	/// <summary>
	/// Removes one object; like AddChaseObj it expects the chase list to exist.
	/// </summary>
	public	void	RemoveChaseObj(GameObject obj)
	{
		if(obj == null)	return;

		m_ChaseList.Remove(obj);
	}

	/// <summary>
	/// Ensures a look-at transform exists whenever the camera is outside None: with no target it
	/// discards any old helper and creates a new one m_Distance ahead of the rig. It then points
	/// depth-of-field focus at the target when DOF is enabled. Each Set* method calls this before
	/// reading m_CamTarget.
	/// </summary>
	public void ValidCamTarget()
	{
		if(m_CameraState != NCameraState.CameraState_None && m_CamTarget == null)
		{
			if(m_CamTargetObj != null)
			{
				GameObject.Destroy(m_CamTargetObj);
			}
			m_CamTargetObj = new GameObject(name + " Target");
			m_CamTarget = m_CamTargetObj.transform;
			// The chained assignment also resets m_CamTarPos so the desired point matches the new
			// helper.
			m_CamTarget.position = m_CamTarPos = transform.position + transform.forward * m_Distance;
		}
		if(m_CamTarget != null && m_DOF != null && m_DOF.enabled)
		{
			m_DOF.focalTransform = m_CamTarget;
		}
	}

	/// <summary>
	/// Order matters: the state update writes the desired points, Update_Zoom runs,
	/// ApplyCamPosition moves the transform toward them (skipped in None, which leaves the
	/// transform as other code sets it), and only then do rotation, drag, pan and shake hooks act
	/// on the updated pose. Running in LateUpdate means all Update calls for the frame, such as
	/// those moving chased objects, have already happened.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if(m_Camera == null || m_Camera.isActiveAndEnabled == false)
			return;

		float camInterpolate = m_CamInterpolate;
		switch(m_CameraState)
		{
		case NCameraState.CameraState_None:
			{
				Update_None();
			}
			break;
		case NCameraState.CameraState_Idle:
			{
				Update_Idle();
			}
			break;
		case NCameraState.CameraState_Focus:
			{
				Update_Focus();
			}
			break;
		case NCameraState.CameraState_Move:
			{
				Update_Move();
			}
			break;
		case NCameraState.CameraState_Chase:
			{
				Update_Chase();
			}
			break;
		case NCameraState.CameraState_PathChase:
			{
				// With no animator, or one that follows a transform, the rig chases along the path
				// itself; otherwise the animator moves the transform, so the desired points are
				// copied from it, FOV is read from the nearest path point, and interpolation is
				// zero so ApplyCamPosition snaps to the animator's pose.
				if(m_CamPathAnimator == null || m_CamPathAnimator.orientationMode == CameraPathAnimator.orientationModes.followTransform)
				{
					LateUpdate_PathChase(m_CamInterpolate, Time.deltaTime);
				}
				else
				{
					m_CamPos = transform.position;
					m_CamTarPos = transform.position + transform.forward;
					if(m_Camera != null && m_CamPath != null)
					{
						int numIteratToTest = 3;
						float result = m_CamPath.GetNearestPoint(m_CamPos, false, numIteratToTest);
						// A nearest-point result of exactly zero leaves FOV unchanged.
						if(result > 0f)
						{
							m_Camera.fov = m_CamPath.GetPathFOV(result);
						}	
					}
					camInterpolate = 0f;
				}

				// Here m_ProcTime counts down; the clamp's upper bound is its own value, so it
				// only decreases until it reaches zero.
				if(m_ProcTime > 0f)
				{
					float curTime = NUtil.UnscaledDeltaTime();
					m_ProcTime = Mathf.Clamp(m_ProcTime - curTime, 0f, m_ProcTime);
				}
			}
			break;
		}

		Update_Zoom();

		if(m_CameraState != NCameraState.CameraState_None)
		{
			ApplyCamPosition(camInterpolate);
		}
		UpdateDistRotate();
		UpdateCameraDrag();
		UpdatePan();
		UpdateAutoDistancePan();
		UpdateCameraEffect();
	}

	protected virtual void UpdatePan()
	{
	}

	protected virtual void UpdateAutoDistancePan()
	{
	}

	#region camera state
	protected virtual void Update_None()
	{
		// In None, focal length tracks the distance from the camera to the forward player, e.g. a
		// player 12 units away gives 12.
		if(NDeckManager.sm_Instance != null && m_DOF != null && m_DOF.enabled)
		{
			NPlayer targetPlayer = NDeckManager.sm_Instance.GetForwardPlayer();
			if(targetPlayer != null)
			{
				m_DOF.focalLength = (targetPlayer.transform.position - transform.position).magnitude;
			}
		}

		// While a path animation plays, the target is kept half the zoom range ahead of the
		// camera, e.g. (50-1)/2 = 24.5 units with the defaults.
		if(m_CamPathAnimator != null && m_CamPathAnimator.isPlaying && m_CamTargetObj != null)
		{
			m_CamTarget.position = m_CamTarPos = transform.position + transform.forward * (m_ZoomDistMax - m_ZoomDistMin) / 2f;
		}
 
	}

	protected virtual void Update_Idle()
	{
	}

	/// <summary>
	/// Advances both legs of a move on unscaled time, running each component through
	/// NgMath.easeOutQuart from begin to destination by that leg's own ratio. When both ratios
	/// reach 1 it calls SetCameraNone, which either starts m_NextCameraState or enters None.
	/// </summary>
	private	void	Update_Move()
	{
		float curTime = NUtil.UnscaledDeltaTime();
		m_ProcTime += curTime;
		m_TarProcTime += curTime;
		float ratio = 1f;
		if(m_IdleDuration > 0f)
		{
			ratio = Mathf.Clamp(m_ProcTime / m_IdleDuration, 0f, 1f);
		}
		float tarRatio = 1f;
		if(m_TarDuration > 0f)
		{
			tarRatio = Mathf.Clamp(m_TarProcTime / m_TarDuration, 0f, 1f);
		}

		m_CamPos.x = NgMath.easeOutQuart(m_CamMoveBeginPos.x	, m_CamMoveDestPos.x	, ratio);
		m_CamPos.y = NgMath.easeOutQuart(m_CamMoveBeginPos.y	, m_CamMoveDestPos.y	, ratio);
		m_CamPos.z = NgMath.easeOutQuart(m_CamMoveBeginPos.z	, m_CamMoveDestPos.z	, ratio);

		m_CamTarPos.x = NgMath.easeOutQuart(m_CamTarMoveBeginPos.x	, m_CamTarMoveDestPos.x	, tarRatio);
		m_CamTarPos.y = NgMath.easeOutQuart(m_CamTarMoveBeginPos.y	, m_CamTarMoveDestPos.y	, tarRatio);
		m_CamTarPos.z = NgMath.easeOutQuart(m_CamTarMoveBeginPos.z	, m_CamTarMoveDestPos.z	, tarRatio);

		if(ratio >= 1f && tarRatio >= 1f)
		{
			SetCameraNone ();
		}
	}

	/// <summary>
	/// Drives only the look-at point, with NgMath.spring, and leaves the eye where SetCameraFocus
	/// put it; m_ProcTime still times the eye leg, so the hold waits for the longer leg. After both
	/// finish, m_FocusHoldTime counts down, then a Move back to the begin points starts with the
	/// previously queued next state restored.
	/// </summary>
	private	void	Update_Focus()
	{
		float curTime = NUtil.UnscaledDeltaTime();
		m_ProcTime += curTime;
		m_TarProcTime += curTime;
		float ratio = 1f;
		if(m_IdleDuration > 0f)
		{
			ratio = Mathf.Clamp(m_ProcTime / m_IdleDuration, 0f, 1f);
		}
		float tarRatio = 1f;
		if(m_TarDuration > 0f)
		{
			tarRatio = Mathf.Clamp(m_TarProcTime / m_TarDuration, 0f, 1f);
		}

		m_CamTarPos.x = NgMath.spring(m_CamTarMoveBeginPos.x	, m_CamTarMoveDestPos.x	, tarRatio);
		m_CamTarPos.y = NgMath.spring(m_CamTarMoveBeginPos.y	, m_CamTarMoveDestPos.y	, tarRatio);
		m_CamTarPos.z = NgMath.spring(m_CamTarMoveBeginPos.z	, m_CamTarMoveDestPos.z	, tarRatio);

		if(ratio >= 1f && tarRatio >= 1f)
		{
			if(m_FocusHoldTime > 0d)
			{
				m_FocusHoldTime = Mathf.Clamp(m_FocusHoldTime - curTime, 0f, m_FocusHoldTime);
				return;
			}
			// Saved first because SetCameraMove resets m_NextCameraState to Idle.
			NCameraState cameraState = m_NextCameraState;

			SetCameraMove(m_CamMoveBeginPos, m_CamTarMoveBeginPos);
			SetNextCameraState(cameraState);
		}
	}

	protected virtual void UpdateDistRotate()
	{
	}
	#endregion

	protected virtual void Update_Zoom()
	{
	}

	/// <summary>
	/// Frames the chase list's bounds: the look-at point moves toward the bounds center at rate
	/// m_CamInterpolate, and with eye chase on the eye moves at a quarter of that rate to sit
	/// GetChaseDistance away along its current direction. With the constrain flag and a path, the
	/// eye instead approaches a point along the direction from the target to its nearest path
	/// point.
	/// </summary>
	public void Update_Chase()
	{
		float curTime = NUtil.UnscaledDeltaTime();
		Bounds currentBounds = GetElementsBounds(m_ChaseList);
		// Example: bounds 2 units tall with offset (0,1,0) raise the aim point by 1 unit.
		Vector3 chaseOffset = currentBounds.size.y / 2 * m_ChaseTarOffset;
		Vector3 camToTarDir = currentBounds.center + chaseOffset;
		float chaseDistance = GetChaseDistance(currentBounds);

		float interpol = m_CamInterpolate;

		m_CamTarPos = Vector3.Lerp(m_CamTarPos, camToTarDir, interpol * curTime);
		// Taken after the target has moved this frame.
		Vector3 dirToEye = (m_CamPos - m_CamTarPos).normalized;
		if(m_CamEyeChase)
		{
			m_CamPos = Vector3.Lerp(m_CamPos, m_CamTarPos + dirToEye * chaseDistance, interpol / 4 * curTime);
		}

		if(m_CamEyeConstrainX && m_CamPath != null)
		{
			Vector3 pathPos = GetPathPos(m_CamTarPos);
			Vector3 dirToEye1 = pathPos - m_CamTarPos;
			dirToEye1.Normalize();
			m_CamPos = Vector3.Lerp(m_CamPos, m_CamTarPos + dirToEye1 * chaseDistance, interpol / 4 * curTime);
		}
	}

	/// <summary>
	/// Nearest point on an active path to pos, passing 3 as the iteration count; without an active
	/// path it returns the current eye position.
	/// </summary>
	public Vector3 GetPathPos(Vector3 pos)
	{
		if(m_CamPath != null && m_CamPath.isActiveAndEnabled)
		{
			int numIteratToTest = 3;
			float result = m_CamPath.GetNearestPoint(pos, false, numIteratToTest);
			return m_CamPath.GetPathPosition(result);
		}
		else
		{
			return m_CamPos;
		}
	}

	/// <summary>
	/// Path direction at the point nearest pos; without an active path it returns the current
	/// eye-to-target direction.
	/// </summary>
	public Vector3 GetPathDir(Vector3 pos)
	{
		if(m_CamPath != null && m_CamPath.isActiveAndEnabled)
		{
			int numIteratToTest = 3;
			float result = m_CamPath.GetNearestPoint(pos, false, numIteratToTest);
			return m_CamPath.GetPathDirection(result);
		}
		else
		{
			return (m_CamTarPos - m_CamPos).normalized;
		}
	}

	/// <summary>
	/// Distance at which the bounds' half-diagonal fits the narrower of the vertical and horizontal
	/// FOV, less the safe-area percentage. Example: 60° vertical at aspect 16:9 gives about 91.5°
	/// horizontal, so 60° is used; with safe area 0 and a 4-unit half-diagonal the distance is 4 /
	/// sin 30° = 8, then clamped to the zoom range.
	/// </summary>
	public float GetChaseDistance(Bounds currentBounds)
	{
		float camToTarSize = currentBounds.size.magnitude / 2;
		float radfov = m_Camera.fieldOfView * Mathf.Deg2Rad / 2; 
		float horizontalFov = 2f * Mathf.Atan(Mathf.Tan(radfov) * m_Camera.aspect) * Mathf.Rad2Deg;
		float chasefov = Mathf.Min(m_Camera.fieldOfView, horizontalFov);
		// Example: safe area 10 at 60° removes 6°, leaving 54°.
		chasefov -= m_ScreenSafeArea / 100f * m_Camera.fieldOfView;
		float chaseDistance = camToTarSize / Mathf.Sin(chasefov * Mathf.Deg2Rad / 2);
		chaseDistance = Mathf.Max(m_ZoomDistMin, Mathf.Min(chaseDistance, m_ZoomDistMax));

		return chaseDistance;
	}

	/// <summary>
	/// Aims past the chase bounds center along the path's direction there, by a fifth of the larger
	/// horizontal extent, then moves the eye toward the path point nearest that aim point at rate
	/// interpol times dt and takes FOV from the path there. Example: bounds 10 wide and 4 deep push
	/// the aim point 2 units along the path.
	/// </summary>
	public void LateUpdate_PathChase(float interpol, float dt)
	{
		if(m_CamPath == null)	return;

		Bounds currentBounds = GetElementsBounds(m_ChaseList);
		Vector3 camToTarDir = currentBounds.center + m_ChaseTarOffset;

		int numIteratToTest = 3;
		float result = m_CamPath.GetNearestPoint(camToTarDir, false, numIteratToTest);
		Vector3	tarPathDir = m_CamPath.GetPathDirection(result);

		float dirScale = Mathf.Max(currentBounds.size.x, currentBounds.size.z) * 0.2f;
		m_CamTarPos = currentBounds.center + m_ChaseTarOffset + tarPathDir.normalized * dirScale;

		result = m_CamPath.GetNearestPoint(m_CamTarPos, false, numIteratToTest);
		m_CamPos = Vector3.Lerp(m_CamPos, m_CamPath.GetPathPosition(result), interpol * dt);

		m_Camera.fov = m_CamPath.GetPathFOV(result);
	}

	#region camera method
	/// <summary>
	/// Enters Idle with Idle queued; with matchTm the desired points are resynced to the current
	/// transforms so the next ApplyCamPosition keeps the rig where it is.
	/// </summary>
	public void SetCameraIdle(bool matchTm = false)
	{
		m_CameraState = NCameraState.CameraState_Idle;
		m_NextCameraState = NCameraState.CameraState_Idle;
		m_AddCameraSpeed = 0f;

		ValidCamTarget();

		if(matchTm)
		{
			m_CamPos = transform.position;
			if(m_CamTarget != null)
			{
				m_CamTarPos = m_CamTarget.position;
			}
		}
	}

	/// <summary>
	/// Called when a timed transition finishes: if a next state is queued it runs that state's
	/// setup and returns, and most of those queue Idle next. Queued states without a case here, and
	/// None itself, enter None, which stops any path animation and clears DOF focus.
	/// </summary>
	public void SetCameraNone()
	{
		m_AddCameraSpeed = 0f;
		if(m_NextCameraState != NCameraState.CameraState_None)
		{
			switch(m_NextCameraState)
			{
			case NCameraState.CameraState_Chase:
				{
					SetCameraChase(m_CamEyeChase, m_CamEyeConstrainX);
				}
				return;
			case NCameraState.CameraState_PathChase:
				{
					SetCameraPathChase(m_CamPath, false);
				}
				return;
			case NCameraState.CameraState_Idle:
				{
					SetCameraIdle();
				}
				return;
			case NCameraState.CameraState_Move:
				{
					SetCameraMove(m_CamMoveDestPos, m_CamTarMoveDestPos);
				}
				return;
			case NCameraState.CameraState_Fit:
				{
					// Cleared first: if SetCameraFit returns early on an empty list, the next call
					// falls through to None instead of retrying the fit.
					m_NextCameraState = NCameraState.CameraState_None;
					SetCameraFit(m_ChaseList, 0f, m_CamPos - m_CamTarPos, m_CamTarPos);
				}
				return;
			}
		}

		m_CameraState = NCameraState.CameraState_None;
		if(m_CamPathAnimator != null)
		{
			m_CamPathAnimator.Stop();
		}

		if(m_DOF != null)
		{
			m_DOF.focalTransform = null;
		}
	}

	/// <summary>
	/// Starts a Move whose eye ends GetChaseDistance from lookAt along camDir, so the optionally
	/// expanded bounds of chaseList fit the view. Example: camDir (0,1,-1) normalizes to about
	/// (0,0.71,-0.71); at distance 8 from the origin the eye goes to about (0,5.66,-5.66). Null or
	/// empty lists are ignored.
	/// </summary>
	public	void	SetCameraFit(List<GameObject> chaseList, float expand, Vector3 camDir, Vector3 lookAt)
	{
		if(chaseList == null || chaseList.Count == 0)	return;
		camDir.Normalize();
		SetChaseList(chaseList);

		Bounds currentBounds = GetElementsBounds(chaseList);
		if(expand > 0f)	currentBounds.Expand(expand); 
		float chaseDistance = GetChaseDistance(currentBounds);

		SetCameraMove(camDir * chaseDistance + lookAt, lookAt);
	}
	
	/// <summary>
	/// Starts an interpolated move from the live transform and target positions, each leg lasting
	/// its distance over total speed, e.g. 20 units at speed 5 takes 4 seconds. Drag state is
	/// cleared and a playing path animation stopped. With matchTm the helper target is recreated
	/// ahead of the current transform and the desired points resynced; the begin points captured
	/// earlier are kept.
	/// </summary>
	public void SetCameraMove(Vector3 camPos, Vector3 camTarPos, bool matchTm = false, float toFov = 0f)
	{
		m_CameraState = NCameraState.CameraState_Move;
		m_NextCameraState = NCameraState.CameraState_Idle;

		ValidCamTarget();

		// Begin points come from the live transforms, not the desired points, so a move started
		// mid-interpolation begins where the rig actually is.
		m_CamMoveBeginPos = m_CamPos = transform.position;
		if(m_CamTarget != null)
		{
			m_CamTarMoveBeginPos = m_CamTarPos = m_CamTarget.position;
		}
		else
		{
			m_CamTarMoveBeginPos = m_CamTarPos;
		}
		m_CamMoveDestPos = camPos;
		m_CamTarMoveDestPos = camTarPos;
		m_ProcTime = 0f;
		m_TarProcTime = 0f;

		m_DragAngles = Vector3.zero;
		m_DragVel = Vector3.zero;

		m_IdleDuration = (m_CamMoveDestPos - m_CamMoveBeginPos).magnitude / (m_CameraSpeed + m_AddCameraSpeed);
		m_TarDuration = (m_CamTarMoveDestPos - m_CamTarMoveBeginPos).magnitude / (m_CameraSpeed + m_AddCameraSpeed);

		if(m_CamPathAnimator != null && m_CamPathAnimator.isPlaying)
		{
			m_CamPathAnimator.Stop();
		}

		if(matchTm)
		{
			if(m_CamTargetObj != null)
			{
				GameObject.Destroy(m_CamTargetObj);
				m_CamTargetObj = null;
				m_CamTarget = null;
			}
			ValidCamTarget();

			m_CamPos = transform.position;
			if(m_CamTarget != null)
			{
				m_CamTarPos = m_CamTarget.position;
			}
		}
	}

	/// <summary>
	/// Like SetCameraMove but enters Focus with a hold time; it does not stop path animation or
	/// clear drag state.
	/// </summary>
	public	void	SetCameraFocus(Vector3 camPos, Vector3 camTarPos, float holdTime)
	{
		m_CameraState = NCameraState.CameraState_Focus;
		m_NextCameraState = NCameraState.CameraState_Idle;

		ValidCamTarget();

		m_CamMoveBeginPos = m_CamPos = transform.position;
		if(m_CamTarget != null)
		{
			m_CamTarMoveBeginPos = m_CamTarPos = m_CamTarget.position;
		}
		else
		{
			m_CamTarMoveBeginPos = m_CamTarPos;
		}
		m_CamMoveDestPos = camPos;
		m_CamTarMoveDestPos = camTarPos;
		m_ProcTime = 0f;
		m_TarProcTime = 0f;
		m_FocusHoldTime = holdTime;

		m_IdleDuration = (m_CamMoveDestPos - m_CamMoveBeginPos).magnitude / (m_CameraSpeed + m_AddCameraSpeed);
		m_TarDuration = (m_CamTarMoveDestPos - m_CamTarMoveBeginPos).magnitude / (m_CameraSpeed + m_AddCameraSpeed);
	}
	
	/// <summary>
	/// Writes the desired points and the transforms together so ApplyCamPosition has nothing to
	/// interpolate; FOV changes only when toFov is positive, and the queued next state is left
	/// unchanged.
	/// </summary>
	public void SetCameraDirectMove(Vector3 camPos, Vector3 camTarPos, float toFov = 0f)
	{
		m_CameraState = NCameraState.CameraState_Idle;

		ValidCamTarget();

		if(m_CamPathAnimator != null && m_CamPathAnimator.isPlaying)
		{
			m_CamPathAnimator.Stop();
		}

		m_CamPos = camPos;
		m_CamTarPos = camTarPos;

		transform.position = camPos;
		if(m_CamTarget != null)
		{
			m_CamTarget.position = camTarPos;
		}
		if(m_Camera != null && toFov > 0f)
		{
			m_Camera.fov = toFov;
		}
	}

	/// <summary>
	/// Stores an extra zoom distance in m_AddZoomDist; ignored while in None or while a
	/// custom-orientation path animation plays.
	/// </summary>
	public	void	SetCameraZoom(float addZoomDist)
	{
		if((m_CamPathAnimator != null && m_CamPathAnimator.isPlaying && m_CamPathAnimator.orientationMode == CameraPathAnimator.orientationModes.custom) || m_CameraState == NCameraState.CameraState_None)
			return;

		m_AddZoomDist = addZoomDist;
	}

	/// <summary>
	/// Records the pan target; with interpol false it is applied at once to the camera's local x
	/// and y, keeping its local z.
	/// </summary>
	public	void	SetCameraPan(Vector2 pan, bool interpol = true)
	{
		m_ToPanPosition = pan;
		if(interpol == false && m_Camera != null)
		{
			m_Camera.transform.localPosition = new Vector3(m_ToPanPosition.x, m_ToPanPosition.y, m_Camera.transform.localPosition.z);
		}
	}
	public	void	SetCameraAutoPan(bool autoDistancePan, Vector2 minPan, Vector2 maxPan)
	{
		m_AutoDistancePan = autoDistancePan;
		m_MinPan = minPan;
		m_MaxPan = maxPan;
	}

	/// <summary>
	/// Enters Chase with Idle queued; with matchTransform the desired points are resynced to the
	/// current transforms.
	/// </summary>
	public void SetCameraChase(bool camEyeChase, bool constrainX = false, bool matchTransform = false)
	{
		m_CamEyeChase = camEyeChase;
		m_CamEyeConstrainX = constrainX;

		m_CameraState = NCameraState.CameraState_Chase;
		m_NextCameraState = NCameraState.CameraState_Idle;
		ValidCamTarget();

		if(matchTransform)
		{
			m_CamPos = transform.position;
			if(m_CamTarget != null)
			{
				m_CamTarPos = m_CamTarget.position;
			}
		}
	}
	public	void	SetNextCameraState(NCameraState cameraState)
	{
		m_NextCameraState = cameraState;
	}

	/// <summary>
	/// Only caches the path's animator; m_CamPath itself is set by SetCameraPathChase.
	/// </summary>
	public	void	SetCameraPath(CameraPath camPath)
	{
		if(camPath == null)	return;

		m_CamPathAnimator = camPath.GetComponent<CameraPathAnimator>();
	}
	/// <summary>
	/// A null path clears path and animator without changing state, and a path without a
	/// CameraPathAnimator is ignored. With initPos it runs one path-chase step with interpol times
	/// dt equal to 1, which makes the Lerp land on the path point, then snaps the rig there.
	/// </summary>
	public void SetCameraPathChase(CameraPath camPath, bool initPos)
	{
		if(camPath == null)
		{
			m_CamPath = null;
			m_CamPathAnimator = null;
			return;
		}

		m_CamPathAnimator = camPath.GetComponent<CameraPathAnimator>();
		if(m_CamPathAnimator == null)	return;
		m_CameraState = NCameraState.CameraState_PathChase;
		m_NextCameraState = NCameraState.CameraState_Idle;
		m_CamPath = camPath;

		ValidCamTarget();

		if(initPos)
		{
			LateUpdate_PathChase(1f, 1f);
			ApplyCamPosition(0);
		}
	}
	#endregion

	#region camera effect
	/// <summary>
	/// Base for additive camera effects: UpdateCameraEffect receives unscaled delta time and leaves
	/// its offset in m_Pos, and UpdateCameraEffect on the camera removes the effect once m_ProcTime
	/// reaches m_Duration.
	/// </summary>
	public	class	NMainCameraEffect
	{
		public	virtual void	UpdateCameraEffect(float dt)
		{
		}

		public	float	m_ProcTime;
		public	float	m_Duration;
		public	Vector3	m_Pos;
	}

	/// <summary>
	/// Per-axis sine shake whose amplitude decays as 1/(1+ratio·falloff)²; e.g. falloff 3 halfway
	/// through gives 1/2.5² = 0.16 of the start amplitude.
	/// </summary>
	public	class	NMainCameraShake : NMainCameraEffect
	{
		public	Vector3	m_Freq;
		public	Vector3	m_StartAmp;
		public	Vector3 m_Amp;
		public	Vector3 m_TimeOffset;
		public	float	m_Falloff;

		public	override void	UpdateCameraEffect(float dt)
		{
			float ratio = 0f;
			if(m_Duration > 0f)
			{
				ratio = Mathf.Clamp(m_ProcTime / m_Duration, 0f, 1f);	
			}
			float modifier = 1 + ratio * m_Falloff;
			modifier = 1 / (modifier * modifier);

			m_Amp = m_StartAmp * modifier;

			Vector3 pos;
			// Each axis uses its own random phase offset so the axes do not move in step.
			pos.x = m_Amp.x * Mathf.Sin(Mathf.PI * 2 * (m_TimeOffset.x + m_ProcTime) * m_Freq.x);
			pos.y = m_Amp.y * Mathf.Sin(Mathf.PI * 2 * (m_TimeOffset.y + m_ProcTime) * m_Freq.y);
			pos.z = m_Amp.z * Mathf.Sin(Mathf.PI * 2 * (m_TimeOffset.z + m_ProcTime) * m_Freq.z);
			m_Pos = pos;

			// Time advances after sampling, so the first frame samples at time zero.
			m_ProcTime += dt;
		}
	}
	
	/// <summary>
	/// Queues a shake with a random phase in [-1,1] per axis; ValidCamTarget runs first because the
	/// shake offsets the target transform.
	/// </summary>
	public	void	AddCameraShake(float duration, float falloff, Vector3 frequency, Vector3 amplitude)
	{
		ValidCamTarget();

		NMainCameraShake eff = new NMainCameraShake();
		eff.m_ProcTime = 0f;
		eff.m_Duration = duration;
		eff.m_Pos = Vector3.zero;
		eff.m_Freq = frequency;
		eff.m_StartAmp = amplitude;
		eff.m_Falloff = falloff;
		eff.m_Amp = Vector3.zero;
		eff.m_TimeOffset.x = UnityEngine.Random.Range(-1f, 1f);
		eff.m_TimeOffset.y = UnityEngine.Random.Range(-1f, 1f);
		eff.m_TimeOffset.z = UnityEngine.Random.Range(-1f, 1f);

		if(m_MainCameraEffectList == null)
		{
			m_MainCameraEffectList = new List<NMainCameraEffect>();
		}

		m_MainCameraEffectList.Add(eff);
	}

	public	void	ClearCameraEff()
	{
	 	if(m_MainCameraEffectList != null)
		{
			m_MainCameraEffectList.Clear();
		}
	}
	/// <summary>
	/// Sums the offsets of all effects and divides by the list count when more than one is queued,
	/// so stacked shakes are averaged rather than added; the result shifts the target and rotation
	/// is refreshed. Finished effects are collected first and removed in a second pass, so the list
	/// is not changed while it is iterated.
	/// </summary>
	private void UpdateCameraEffect()
	{
		if(m_MainCameraEffectList == null)	return;
		if(m_MainCameraEffectList.Count == 0)	return;

		float curTime = NUtil.UnscaledDeltaTime();

		Vector3 modDir = Vector3.zero;
		for(int i=0;i<m_MainCameraEffectList.Count;i++)
		{
			NMainCameraEffect eff = m_MainCameraEffectList[i];
			if(eff == null)	continue;

			eff.UpdateCameraEffect(curTime);
			modDir += eff.m_Pos;
		}

		if(m_MainCameraEffectList.Count > 1)
		{
			modDir /= m_MainCameraEffectList.Count;
		}

		if(m_CamTarget != null)
		{
			m_CamTarget.position += modDir;
			m_CamTarPos = m_CamTarget.position;
		}
		else
		{
			m_CamTarPos += modDir;
		}
		UpdateDistRotate();

		if(m_MainCameraEffectList.Count > 0)
		{
			List<NMainCameraEffect> invalidList = new List<NMainCameraEffect>();
			for(int i=0;i<m_MainCameraEffectList.Count;i++)
			{
				NMainCameraEffect eff = m_MainCameraEffectList[i];
				if(eff == null)	continue;
				if(eff.m_ProcTime >= eff.m_Duration)
				{
					invalidList.Add(eff);
				}
			}

			for(int i=0;i<invalidList.Count;i++)
			{
				m_MainCameraEffectList.Remove(invalidList[i]);
			}

			invalidList = null;
		}
	}
	#endregion

	#region drag
	/// <summary>
	/// Lerping toward itself plus the scaled delta with factor 0.67 adds 67% of delta·0.01·momentum
	/// per call; e.g. delta (10,0) at momentum 10 adds (0.67,0).
	/// </summary>
	public void OnDrag(Vector2 delta)
    {
        Vector2 angles = delta;
        m_DragAngles = Vector2.Lerp(m_DragAngles, m_DragAngles + angles * (0.01f * m_DragMomentumAmount), 0.67f);
    }

	/// <summary>
	/// Yaw in degrees of the eye-to-target direction, the base view direction reversed, passed
	/// through NUtil.WrapAngle.
	/// </summary>
	public	float	GetBaseViewDirectionYaw()
	{
		return NUtil.WrapAngle(Quaternion.LookRotation(m_BaseViewDirection* -1f).eulerAngles.y);
	}
	protected virtual void UpdateCameraDrag()
	{
	}
	#endregion

	/// <summary>
	/// Shrinks the viewport rect by the offset on one side per axis (positive trims the far edge,
	/// negative the near edge), then scales the projection by the inverse rect size and shifts it,
	/// so the smaller rect shows a crop at full-screen scale instead of a squeezed whole. Example:
	/// x offset 0.25 gives width 0.75, x scale 1/0.75 and shift about -0.33.
	/// </summary>
	public	static	void	SetViewportOffset(Vector3 viewportOffset, Camera cam)
	{
		Rect rect = new Rect(0f, 0f, 1f, 1f);
		Vector2	scale = Vector2.one;
		if(viewportOffset.y >= 0f)
		{
			rect.height = 1f - viewportOffset.y;
			scale.y = 1f;
		}
		else
		{
			rect.y = -viewportOffset.y;
			rect.height = 1f + viewportOffset.y;
			scale.y = -1f;
		}

		if(viewportOffset.x >= 0f)
		{
			rect.width = 1f - viewportOffset.x;
			scale.x = 1f;
		}
		else
		{
			rect.x = -viewportOffset.x;
			rect.width = 1f + viewportOffset.x;
			scale.x = -1f;
		}

		// Keeps the 1/width and 1/height divisions finite when an offset is ±1.
		if(rect.width == 0f)	rect.width = 0.001f;
		if(rect.height == 0f)	rect.height = 0.001f;

		// The base projection is captured at the full rect, so a new offset does not compound a
		// previous one.
		cam.rect = new Rect(0f, 0f, 1f, 1f);
		cam.ResetProjectionMatrix();
		Matrix4x4 tmp1 = cam.projectionMatrix;

		cam.rect = rect;

		Matrix4x4 tmp2 = Matrix4x4.TRS(new Vector3(scale.x * (-1f / rect.width + 1f), scale.y * (-1f / rect.height + 1f), 0),
			Quaternion.identity, new Vector3(1f/rect.width, 1f/rect.height, 1f));
		cam.projectionMatrix = tmp2 * tmp1;
	}


	/// <summary>
	/// Union of per-object boxes: players contribute GetSize(), other objects a 0.1 cube, each
	/// raised by half its height to sit on the object's pivot; disabled players are skipped during
	/// the intro wave. With no usable entries it returns a unit box at the origin. Example: 0.1
	/// cubes at (0,0,0) and (4,0,0) give center (2,0.05,0) and size (4.1,0.1,0.1).
	/// </summary>
	public	Bounds	GetElementsBounds(List<GameObject> chaseList)
	{
		Bounds chaseBounds = new Bounds(Vector3.zero, Vector3.one);
		if(chaseList != null && chaseList.Count > 0)
		{
			// Stays false until an object seeds the bounds, so the default unit box is replaced
			// rather than merged.
			bool first = false;
			foreach (GameObject obj in chaseList) 
			{
				if(obj == null)	continue;
				Vector3 size = Vector3.one;
				NPlayer player = obj.GetComponent<NPlayer>();
				Vector3 pos  = obj.transform.position;
				if(player != null)
				{
					if((NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_IntroWave
						&& player.m_PlayerState == NPlayerState.Disable))
						continue;
					size = player.GetSize();
				}
				else
				{
					size *= 0.1f;
				}

				pos.y += size.y / 2f;

				if(!first)
				{
					chaseBounds = new Bounds(pos, size);
					first = true;
				}
				else
				{
					chaseBounds.Encapsulate(new Bounds(pos, size)); 
				}
			}
		}

		return chaseBounds;
	}

	/// <summary>
	/// Draws the target and line to the rig in red, the base view direction scaled by m_Distance in
	/// yellow, and the chase bounds in green.
	/// </summary>
	void OnDrawGizmos()
	{
		if(gameObject.activeSelf)
		{
			if(m_CamTarget != null)
			{
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(m_CamTarget.position, 0.1f);
				Gizmos.DrawLine(m_CamTarget.position, transform.position);

				Gizmos.color = Color.yellow;
				Gizmos.DrawLine(m_CamTarget.position, m_BaseViewDirection * m_Distance + m_CamTarget.position);
			}

			Bounds currentBounds = GetElementsBounds(m_ChaseList);
			if(currentBounds.size != Vector3.zero)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawWireCube(currentBounds.center, currentBounds.size);
			}
		}
	}

	/// <summary>
	/// Swaps in an external look-at transform, destroying any helper this component created; this
	/// class never destroys the given transform.
	/// </summary>
	public	void	SetCamTarget(Transform tm)
	{
		if(m_CamTargetObj != null)
		{
			GameObject.Destroy(m_CamTargetObj);
			m_CamTargetObj = null;
			m_CamTarget = null;
		}

		m_CamTarget = tm;
	}
	/// <summary>
	/// Moves the transform and target toward the desired points by camInterpolate times unscaled
	/// delta, or snaps when camInterpolate is zero or less, then aims the rig at the target;
	/// without a target the rotation is unchanged. Example: rate 5 over a 0.02 s frame covers 10%
	/// of the gap.
	/// </summary>
	public	void	ApplyCamPosition(float camInterpolate = 0f)
	{
		if(camInterpolate > 0f)
		{
			float	curTime = NUtil.UnscaledDeltaTime();
			transform.position = Vector3.Lerp(transform.position, m_CamPos, camInterpolate * curTime);
			if(m_CamTarget != null)
			{
				m_CamTarget.position = Vector3.Lerp(m_CamTarget.position, m_CamTarPos, camInterpolate * curTime);
				transform.rotation = Quaternion.LookRotation(m_CamTarget.position - transform.position);
			}
		}
		else
		{
			transform.position = m_CamPos;
			if(m_CamTarget != null)
			{
				m_CamTarget.position = m_CamTarPos;
				transform.rotation = Quaternion.LookRotation(m_CamTarget.position - transform.position);
			}
		}
	}
	/// <summary>
	/// True only while a custom-orientation path animation plays, the same case in which
	/// SetCameraZoom ignores input.
	/// </summary>
	public	bool	IsPlayPathAnimation()
	{
		if(m_CamPathAnimator != null && m_CamPathAnimator.isPlaying && m_CamPathAnimator.orientationMode == CameraPathAnimator.orientationModes.custom)
			return	true;

		return false;
	}

	/// <summary>
	/// Puts the look-at point a fixed 10 units ahead of the rig.
	/// </summary>
	public	void	SetCamTargetMaxDist()
	{
		m_CamTarPos = transform.position + transform.forward * 10f;
		if(m_CamTarget != null)
		{
			m_CamTarget.position = m_CamTarPos;
		}
	}
	/// <summary>
	/// Immediate form of LateUpdate_PathChase: same aim and path point, but the eye is placed
	/// exactly and applied without interpolation. The base view direction then becomes the vector
	/// from the bounds center to its nearest path point, assigned to the field directly and so
	/// bypassing the normalizing setter.
	/// </summary>
	public	void	AttachCamOnPath()
	{
		if(m_CamPath == null)	return;

		Bounds currentBounds = GetElementsBounds(m_ChaseList);
		Vector3 camToTarDir = currentBounds.center + m_ChaseTarOffset;

		int numIteratToTest = 3;
		float result = m_CamPath.GetNearestPoint(camToTarDir, false, numIteratToTest);
		Vector3	tarPathDir = m_CamPath.GetPathDirection(result);

		float dirScale = Mathf.Max(currentBounds.size.x, currentBounds.size.z) * 0.2f;
		m_CamTarPos = currentBounds.center + m_ChaseTarOffset + tarPathDir.normalized * dirScale;

		result = m_CamPath.GetNearestPoint(m_CamTarPos, false, numIteratToTest);
		m_CamPos = m_CamPath.GetPathPosition(result);

		m_Camera.fov = m_CamPath.GetPathFOV(result);

		ApplyCamPosition(0f);
		UpdateDistRotate();

		Bounds currentBounds2 = GetElementsBounds(m_ChaseList);
		Vector3 pathPos = GetPathPos(currentBounds2.center);
		m_BaseViewDirection = pathPos - currentBounds2.center;
	}

	//Calculate panning limit value
	public	Vector2 GetPanPostion(Vector3 minPos, float distance)
	{
		Vector2 panPos = Vector2.zero;

		float radfov = m_Camera.fieldOfView * Mathf.Deg2Rad / 2; 
		float horizontalFov = Mathf.Atan(Mathf.Tan(radfov) * m_Camera.aspect) * Mathf.Rad2Deg;
		float chasefov = Mathf.Min(m_Camera.fieldOfView, horizontalFov);
		float camToTarSize = Mathf.Sin(chasefov * Mathf.Deg2Rad / 2);

		float y1 = 2 * distance * Mathf.Tan((m_Camera.fieldOfView * 0.5f) * Mathf.Deg2Rad);
		float x1 = y1 * m_Camera.aspect;

		panPos.x = (Mathf.Abs(minPos.x) + x1) * Mathf.Sign(minPos.x);
		panPos.y = (Mathf.Abs(minPos.y) + y1) * Mathf.Sign(minPos.y);

		return panPos;
	}

	/// <summary>
	/// Maps zoom distance to 0..1 across the zoom range, with the range clamped to at least 1.
	/// Example: min 1, max 50, distance 25.5 gives 24.5/49 = 0.5.
	/// </summary>
	public	float	GetZoomRatio()
	{
		float dist = Mathf.Clamp(m_Distance - m_ZoomDistMin, 0f, m_ZoomDistMax);
		float range = Mathf.Clamp(m_ZoomDistMax - m_ZoomDistMin, 1f, m_ZoomDistMax);
		if(range > 0f)
		{
			return Mathf.Clamp(dist / range, 0f, 1f);
		}

		return 0f;
	}
}
