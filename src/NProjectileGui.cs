/*
 * Flies a GUI icon in screen space from a start point to a fixed target position, using the
 * inherited speed, heading and force settings without raycasts or hit handling. Launch replaces
 * InitProjectile for setup. On arrival the icon snaps to the target, starts its fade-out, asks
 * NSceneGameRootGui to show the drop icon and may spawn a flash under the UI camera.
 */
using UnityEngine;

public class NProjectileGui : NProjectile
{
	private Vector3		m_TarPos;

	private NPlayerStateInfo.NDeathSpawnType		m_DeathSpawnType;

	public GameObject	m_FlashGui;

	// Use this for initialization
	void Start()
	{
	}

	protected override void Update()
	{
		float delta_time = Time.deltaTime;
		// Any attached updater selects unscaled time, whether or not it is active; otherwise game
		// delta time is used.
		if(m_ZeroTimeUpdater)
			delta_time = NUtil.UnscaledDeltaTime();
		else delta_time = NUtil.GameDeltaTime();

		// Update is called once per frame
		if(m_WillDestroy)
		{
			m_ProcTime += delta_time;
			if(m_ProcTime >= m_DestroyTime)
			{
				if(!m_ProcReturn && m_ReturnChase)
				{
					m_ProcReturn = true;
					m_WillDestroy = false;

					m_OnHitList.Clear();

					m_Target = m_OwnerPlayer;
					m_Chase = true;
				}
				else
				{
					Destroy(this.gameObject);
				}
			}
			return;
		}

		m_ProcTime += delta_time;
		if(m_ProcTime >= m_LifeTime)
		{
			SetWillDestroy();
		}

		if(m_Accelerate != 0.0f)
		{
			m_CurSpeed = Mathf.Clamp(m_CurSpeed + m_Accelerate * delta_time, m_SpeedMin, m_SpeedMax);
		}

		Vector3		tar_pos = m_TarPos;
		if(m_Chase)
		{
			Vector3	distance = tar_pos - transform.position;
			// Arrival is detected within one step, for example within 6 units at speed 300 and
			// delta 0.02, so the icon cannot overshoot and circle.
			if(distance == Vector3.zero || distance.magnitude <= m_CurSpeed * delta_time)
			{
				transform.position = tar_pos;
				SetWillDestroy();

				// NSceneGameRootGui로 아이콘을 표시하라는 메시지를 보낸다
				if(NSceneGameRootGui.sm_Instance)
					NSceneGameRootGui.sm_Instance.ShowDropIcon(m_DeathSpawnType, true);

				if(m_FlashGui != null)
				{
					GameObject	flash_gui = NGuiBase.AddChild(NGameManager.sm_GameManager.UI_Cam, m_FlashGui);
					if(flash_gui != null)
					{
						flash_gui.transform.position = m_TarPos;
					}
				}
				return;
			}
			else
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(distance), m_HeadingRad * delta_time);
				transform.position += transform.forward * m_CurSpeed * delta_time;
			}
		}
		else
		{
			transform.position += transform.forward * m_CurSpeed * delta_time;
		}

		if(!NUtil.IsVecZero(m_Force, 0.001f))
		{
			Vector3		dest_pos = transform.position + (m_Force * delta_time);
			if(m_MatchRotation)
			{
				Vector3	vec_force = dest_pos - transform.position;
				if(!NUtil.IsVecZero(vec_force, 0.001f))
					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(vec_force), delta_time);
			}
			transform.position = dest_pos;
		}
	}

	/// <summary>
	/// Must be called before the first Update. The start z is forced to 0, while the target keeps
	/// its z.
	/// </summary>
	public void		Launch(Vector3 screen_pos, Vector3 tar_screen_pos, NPlayerStateInfo.NDeathSpawnType death_spawn_type)
	{
		screen_pos.z = 0.0f;
		transform.position = screen_pos;
		m_TarPos = tar_screen_pos;

		m_DeathSpawnType = death_spawn_type;

		m_HeadingRad = m_HeadingDegree * Mathf.Deg2Rad;
		m_CurSpeed = Mathf.Clamp(m_StartSpeed + Random.Range(m_RandStartSpeedMin, m_RandStartSpeedMax), m_SpeedMin, m_SpeedMax);
	}
}
