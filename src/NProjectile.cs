/*
 * Moves a spawned skill projectile each frame. It steers toward a target player or spot, raycasts
 * ahead for hits, and manages hit counts, chaining and destruction. SpawnProjectile loads and
 * instantiates the prefab, offsets its transform and calls InitProjectile, which sets the target,
 * speed and hit/chase counters. Each Update either runs the destroy countdown, or ages the
 * projectile, accelerates and moves it. A raycast hit goes to OnCollision, which filters it
 * through TryAddHitObj, spawns explosions, applies the skill and decrements counters. When the
 * counters run out, SetWillDestroy stops particle emission and starts the m_DestroyTime countdown;
 * a return-chase projectile then flies back to its owner instead of being destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class NProjectile : MonoBehaviour
{
	/// <summary>
	/// When set, the projectile does not die after its destroy countdown: it clears its hit list
	/// and chases its owner once before being destroyed.
	/// </summary>
	public bool						m_ReturnChase = false;
	public float					m_StartSpeed = 0.0f;
	public float					m_SpeedMax = 0.0f;
	public float					m_SpeedMin = 0.0f;
	public float					m_Accelerate = 0.0f;

	/// <summary>
	/// Hits allowed per chase leg. A value of 1 also restricts hits to the current target while
	/// that target's layer is in m_HitMask.
	/// </summary>
	public int						m_HitCount = 1;
	public bool						m_MatchRotation = true;
	public LayerMask				m_HitMask;

	public bool						m_Chase = false;
	/// <summary>
	/// Turn rate in degrees, converted to radians in InitProjectile and used as the per-second
	/// Slerp factor.
	/// </summary>
	public float					m_HeadingDegree = 0.0f;
	public float					m_RandStartSpeedMin = 0;
	public float					m_RandStartSpeedMax = 0;

	/// <summary>
	/// Seconds of flight before SetWillDestroy. m_DestroyTime is the seconds of fade-out after
	/// that.
	/// </summary>
	public float					m_LifeTime = 0.0f;
	public float					m_DestroyTime = 0.0f;

	public bool						m_EnableDamage = false;

	public Vector3					m_Force = Vector3.zero;

	/// <summary>
	/// Retargets allowed after hits. InitProjectile adds the owner's ChaseAdd buff value to it.
	/// </summary>
	public int						m_ChaseCount = 0;
	public float					m_ChaseRange = 0.0f;

	protected NZeroTimeUpdater		m_ZeroTimeUpdater = null;
	public NZeroTimeUpdater			ZeroTimeUpdater { get { return m_ZeroTimeUpdater; } set { m_ZeroTimeUpdater = value; } }

	[HideInInspector]
	public float					m_BuffParam = 0;

	protected NPlayer				m_OwnerPlayer		= null;
	/// <summary>
	/// Set when the projectile is reflected. GetOwerPlayer prefers it for team checks, while damage
	/// and explosions still use m_OwnerPlayer.
	/// </summary>
	protected NPlayer				m_OverrideOwnerPlayer = null;
	protected NPlayer				m_Target			= null;
	protected NPlayer				m_LastChaseTarget = null;
	protected NSkillInstance		m_SkillInst = null;

	/// <summary>
	/// Objects already hit in the current leg. It blocks repeat hits and is passed as the exclusion
	/// list to chase target searches.
	/// </summary>
	protected List<GameObject>		m_OnHitList			= null;

	protected bool					m_WillDestroy		= false;

	/// <summary>
	/// Shared timer: it counts flight time toward m_LifeTime, then is reset by SetWillDestroy and
	/// counts toward m_DestroyTime.
	/// </summary>
	protected float					m_ProcTime		= 0.0f;

	protected float					m_CurSpeed		= 0.0f;
	protected float					m_HeadingRad	= 0.0f;

	protected int					m_CurHitCountStep= 0;
	protected int					m_CurChaseCountStep = 0;

	/// <summary>
	/// Selects ApplyReActSkill and the re-flash explosion data, and suppresses the main explosion.
	/// </summary>
	protected bool					m_ReAct			= false;

	protected Vector3				m_TargetSpot	= Vector3.zero;
	/// <summary>
	/// True during the return leg to the owner. Spot targeting is ignored in that leg.
	/// </summary>
	protected bool					m_ProcReturn	= false;
	public Ray						m_Ray;
	public RaycastHit				m_Hit;

	// Use this for initialization
	private void Awake()
	{
		// Awake runs on Instantiate for an active prefab, so the list exists before
		// SpawnProjectile calls InitProjectile.
		m_OnHitList = new List<GameObject>();
	}

	private void Start()
	{
	}

	// Update is called once per frame
	protected virtual void Update()
	{
		float delta_time;
		// An attached updater that is active switches the projectile to unscaled time, so it keeps
		// moving while game time is paused or slowed.
		if(m_ZeroTimeUpdater != null && (m_ZeroTimeUpdater.m_ForceActive || m_ZeroTimeUpdater.m_ZeroTimeActive))
			delta_time = NUtil.UnscaledDeltaTime();
		else delta_time = Time.deltaTime;

		if(m_WillDestroy)
		{
			// A returning projectile that was flagged directly by OnCollision is destroyed on the
			// next frame, without a fade-out.
			if(m_ProcReturn)
			{
				Destroy(this.gameObject);
				return;
			}

			m_ProcTime += delta_time;
			if(m_ProcTime >= m_DestroyTime)
			{
				// After the fade-out, a return-chase projectile revives and targets its owner.
				// Clearing the hit list lets it hit again on the way back.
				if(!m_ProcReturn && m_ReturnChase)
				{
					m_ProcReturn = true;
					m_WillDestroy = false;
					m_ProcTime = 0.0f;

					m_OnHitList.Clear();

					m_Target = m_OwnerPlayer;
					m_Chase = true;

					if(m_Target != null)
					{
						transform.rotation = Quaternion.LookRotation(m_Target.GetHitPosition() - transform.position);
					}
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
			// Example: speed 5, m_Accelerate 10, delta 0.1 and m_SpeedMax 5.5 give 6, which is
			// clamped to 5.5.
			m_CurSpeed = Mathf.Clamp(m_CurSpeed + m_Accelerate * delta_time, m_SpeedMin, m_SpeedMax);
		}

		Vector3 		tar_pos		= Vector3.zero;
		GameObject		col_obj		= null;

		// Steering happens only while the target is alive. A dead or missing target drops the
		// projectile into straight flight.
		if(m_Target != null && m_Target.m_PlayerState == NPlayerState.Alive && m_Chase)
		{
			if(!m_ProcReturn && m_SkillInst != null && m_SkillInst.m_SkillData != null && m_SkillInst.m_SkillData.m_TargetingType == NTargetingType.ProjectileSpot)
			{
				tar_pos = m_TargetSpot;
			}
			else
			{
				tar_pos = m_Target.GetHitPosition();
			}

			Vector3	distance = tar_pos - transform.position;

			// A zero vector cannot feed LookRotation, so the frame is skipped when the projectile
			// sits exactly on the aim point.
			if(distance == Vector3.zero)
			{
				return;
			}

			if(!m_ProcReturn && m_SkillInst != null && m_SkillInst.m_SkillData != null && m_SkillInst.m_SkillData.m_TargetingType == NTargetingType.ProjectileSpot)
			{
				float	distance_length	= distance.magnitude;
				// Spot-targeted shots explode on the first frame the spot is within one step plus
				// a 0.1 margin; for example at speed 10 and delta 0.02, a spot 0.25 units away
				// triggers it because 0.25 is less than 0.3.
				if(distance_length <= m_CurSpeed * delta_time + 0.1f)
				{
					if(m_ProcReturn)
					{
						m_WillDestroy = true;
					}
					else
					{
						OnExplosionEnter(null);
					}
					m_CurSpeed = distance_length;

					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(distance), m_HeadingRad * delta_time);
					transform.position += transform.forward * m_CurSpeed * delta_time;

					return;
				}	
			}

			// 타겟을 향한 방향과 현재 진행경로에 Hit 가능한 물체의 Collosion 체크를 통해
			// 강제로 타겟에게로의 위치 이동을 하도록 한다
			if(CheckCollosion(m_Target.gameObject, m_CurSpeed * delta_time, ref col_obj, ref tar_pos) == true)
			{
				// The projectile snaps to the ray hit point only when OnCollision accepts the hit.
				// A rejected hit leaves it where it is for this frame.
				if(OnCollision(col_obj))
				{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(distance), m_HeadingRad * delta_time);
				transform.position = tar_pos;
				}

				return;
			}

			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(distance), m_HeadingRad * delta_time);
			transform.position += transform.forward * m_CurSpeed * delta_time;
		}
		else
		{
			// Without a target, the first collider in m_HitMask along this frame's step counts as
			// a hit.
			if(CheckCollosion(null, m_CurSpeed * delta_time, ref col_obj, ref tar_pos) == true)
			{
				OnCollision(col_obj);
			}

			transform.position += transform.forward * m_CurSpeed * delta_time;
		}

		// m_Force adds a constant drift after the forward step. With m_MatchRotation set, the
		// heading turns toward the drift at a Slerp factor of delta_time.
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
	/// Casts one ray along the current forward direction, as long as this frame's step. When
	/// tar_obj is given, only a hit on that object counts, and a blocker in front returns false.
	/// col_obj and tar_pos are written only when the method returns true.
	/// </summary>
	bool	CheckCollosion(GameObject tar_obj, float vel, ref GameObject col_obj, ref Vector3 tar_pos)
	{
		m_Ray.origin = transform.position;
		m_Ray.direction = transform.forward;
		if(Physics.Raycast(m_Ray, out m_Hit, vel, m_HitMask.value))
		{
			if(tar_obj != null)
			{	// 파라미터로 넘어온 타겟이 있을 경우 검사대상에 넣는다, 나머지는 무시
				if(tar_obj == m_Hit.collider.gameObject)
				{
					col_obj = m_Hit.collider.gameObject;
					tar_pos = m_Hit.point;
					return true;
				}					
			}
			else
			{	// 없을 경우 전부 검사대상에 넣는다
				col_obj = m_Hit.collider.gameObject;
				tar_pos = m_Hit.point;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The GameObject stays alive; only emitters are silenced so trails fade. m_WillDestroy makes
	/// OnCollision refuse further hits while Update counts down m_DestroyTime.
	/// </summary>
	protected void	SetWillDestroy()
	{
		m_WillDestroy = true;

		m_ProcTime = 0.0f;

		ParticleSystem[]	particle_systems = GetComponentsInChildren<ParticleSystem>();
		if(particle_systems != null)
		{
			foreach(ParticleSystem particle in particle_systems)
			{
				particle.emissionRate = 0.0f;
			}
		}

		ParticleEmitter[] particle_emitters = GetComponentsInChildren<ParticleEmitter>();
		if(particle_emitters != null)
		{
			foreach(ParticleEmitter particle in particle_emitters)
			{
				particle.minEmission = 0.0f;
				particle.maxEmission = 0.0f;
			}
		}
	}

	/// <summary>
	/// m_Target is kept only when the prefab has m_Chase set. Speed example: start 10 plus a random
	/// 0 to 2, with min 5 and max 11, gives a value between 10 and 11.
	/// </summary>
	public virtual void	InitProjectile(NPlayer owner_player, NPlayer tar_player, NSkillInstance skill_inst, bool re_act, float buff_param, Vector3 tarSpot)
	{
		int chase_buff_value = 0;
		if(owner_player != null)
			chase_buff_value = (int)owner_player.m_Ability.GetBuffValue(NBuffType.ChaseAdd);

		m_OwnerPlayer = owner_player;
		if(m_Chase)
			m_Target = tar_player;
		else
			m_Target = null;
		m_SkillInst = skill_inst;

		m_CurHitCountStep = m_HitCount;
		m_CurChaseCountStep = m_ChaseCount + chase_buff_value;

		m_ReAct = re_act;

		m_BuffParam = buff_param;

		m_TargetSpot = tarSpot;

		m_HeadingRad = m_HeadingDegree * Mathf.Deg2Rad;
		m_CurSpeed = Mathf.Clamp(m_StartSpeed + Random.Range(m_RandStartSpeedMin, m_RandStartSpeedMax), m_SpeedMin, m_SpeedMax);
	}

	/// <summary>
	/// Returns true when the hit should be processed. Reflection is tested first, then the
	/// single-target rule, obstacles, the hit cap, the apply type, targetability and duplicates.
	/// </summary>
	bool	TryAddHitObj(GameObject obj, NPlayer onhitPlayer)
	{
		// 오브젝트 Hit시 Reflection Projectile 처리
		bool	reflection = false;
		if(obj != null && obj.layer == LayerMask.NameToLayer("Obstacle"))
		{
			NExplosion	tmp_explosion = obj.GetComponentInParent<NExplosion>();
			if(tmp_explosion != null && tmp_explosion.OwnerPlayer != null && 
				tmp_explosion.OwnerPlayer.GetTeamFlag() != GetOwerPlayer().GetTeamFlag())
			{
				if(tmp_explosion.OwnerPlayer.m_Ability.GetObstacleReflectionProjEnableState())
				{
					onhitPlayer = tmp_explosion.OwnerPlayer;
					reflection = true;
				}				
			}
		}
		else if(onhitPlayer != null && onhitPlayer.m_Ability.GetReflectionProjEnableState())
		{
			reflection = true;
		}

		// Reflection처리 (방향 반전, 기존 타겟과 교체, 버프 반전 처리)
		if(reflection)
		{
			// Reflection flips only the horizontal heading: a forward of (0.6, 0, 0.8) becomes
			// (-0.6, 0, -0.8). A chasing projectile is retargeted to its original owner.
			if(m_Target != null)
			{
				m_Target = m_OwnerPlayer;
			}
			m_OverrideOwnerPlayer = onhitPlayer;
			Vector3		forward_dir = transform.forward;
			forward_dir.x *= -1.0f;
			forward_dir.z *= -1.0f;
			transform.rotation = Quaternion.LookRotation(forward_dir);
			return false;
		}

		if(m_HitCount == 1 &&
		   onhitPlayer != null && m_Target != null &&
		   ((1 << m_Target.gameObject.layer) & m_HitMask.value) != 0)
		{	// 히트 카운트가 1인 경우 타겟팅 된 대상만 맞게 한다
			// With m_HitCount 1, only the current target can be hit, and only once per leg.
			if(m_Target.gameObject == obj)
			{
				// 대상이 이미 온히트된 상태에서 OnExplosion이 파괴되며 Projectile을 다시 히드시키는 버그 수정
				if(m_OnHitList != null)
				{
					foreach(GameObject iter in m_OnHitList)
					{
						if(iter == null)
							continue;

						if(iter == obj)
							return false;
					}

					m_OnHitList.Add(obj);
				}
				return true;
			}
			return false;
		}
		else if(obj != null && obj.layer == LayerMask.NameToLayer("Obstacle"))
		{
			// An obstacle owned by the shooter's team is passed through. Any other obstacle forces
			// this hit to end the projectile, without a retarget.
			NExplosion	tmp_explosion = obj.GetComponentInParent<NExplosion>();
			if(tmp_explosion != null && tmp_explosion.OwnerPlayer != null && 
				tmp_explosion.OwnerPlayer.GetTeamFlag() == GetOwerPlayer().GetTeamFlag())
			{
				return false;
			}

			m_CurHitCountStep = 1;		// 루틴을 진행해서 파괴
			m_CurChaseCountStep = 0;	// 타겟 바꾸지 않음
		}
		
		// 레거시 판별문 지우면 안됨
		if(m_OnHitList != null && m_HitCount > 0 && m_OnHitList.Count >= m_HitCount)
		{
			// Once the list holds m_HitCount objects, further hits in this leg are refused.
			return false;
		}

		// 타겟이 아닌 경우 Target 타입에 따라 판별
		if(m_SkillInst.m_SkillData != null && GetOwerPlayer() != null && onhitPlayer != null)
		{
			// The apply-type filter runs only when skill data, effective owner and hit player all
			// exist. Hits on objects without a player skip it. The TeamDeath types accept only
			// dead teammates.
			switch(m_SkillInst.m_SkillData.m_ApplyType)
			{
			case NApplyType.None:
				break;
			case NApplyType.Enemy:
			case NApplyType.EnemyAll:
				if(GetOwerPlayer().GetTeamFlag() == onhitPlayer.GetTeamFlag())
					return false;
				break;
			case NApplyType.Team:
			case NApplyType.TeamAll:
				if(GetOwerPlayer().GetTeamFlag() != onhitPlayer.GetTeamFlag())
					return false;
				break;
			case NApplyType.TeamDeath:
			case NApplyType.TeamDeathAny:
				if(onhitPlayer.m_PlayerState == NPlayerState.Alive ||
					GetOwerPlayer().GetTeamFlag() != onhitPlayer.GetTeamFlag())
					return false;
				break;
			case NApplyType.Self:
				if(GetOwerPlayer() != onhitPlayer)
					return false;
				break;
			case NApplyType.All:
				break;
			case NApplyType.Max:
			default:
				break;
			}
		}

		if(onhitPlayer != null && !onhitPlayer.m_Ability.GetTargetEnableState())
		{
			return false;
		}

		// 이전 타격 체크
		if(m_OnHitList != null)
		{
			foreach(GameObject iter in m_OnHitList)
			{
				if(iter == null)
					continue;

				if(iter == obj)
					return false;
			}

			m_OnHitList.Add(obj);
		}

		if(m_SkillInst.m_SkillData != null && m_SkillInst.m_SkillData.m_TargetingType == NTargetingType.ProjectileSpot) return true;

		// 히트처리 시작
		return true;
	}

	/// <summary>
	/// Called with null from the spot-arrival path, in which case no collider object is passed on.
	/// </summary>
	public void	OnExplosionEnter(Collider col)
	{
		OnCollision(col != null ? col.gameObject : null);
	}

	/// <summary>
	/// Returns true when the hit was accepted. Update uses that result to decide whether to snap
	/// onto the target.
	/// </summary>
	bool		OnCollision(GameObject col_obj)
	{
		if(m_WillDestroy)	return false;

		NPlayer	onhitPlayer = null;
		if(col_obj != null)
		{	// 히트 가능 오브젝트 레이어 체크
			// Shifting by the object's layer builds its mask bit, so objects outside m_HitMask are
			// ignored.
			int	layer_flag = (1 << col_obj.layer);
			if((layer_flag & m_HitMask.value) == 0)
			{
				return false;
			}

			onhitPlayer = col_obj.GetComponent<NPlayer>();
		}

		// 돌아오는 발사체일 경우 오너가 다시 맞는 경우는 삭제한다
		if(m_ProcReturn && m_Target == onhitPlayer)
		{
			// The return leg ends when the owner is reached. Setting the flag with m_ProcReturn
			// still true makes Update destroy the object on the next frame.
			m_WillDestroy = true;
			return false;
		}

		if(TryAddHitObj(col_obj, onhitPlayer))
		{
			// Explosion으로 히트할 경우 여기서 역할을 분기한다
			if(!m_ReAct && m_SkillInst.m_SkillData != null && m_SkillInst.m_SkillData.m_ExplosionData != null)
			{
				// 광역 자체 이펙트
				NExplosion.SpawnExplosion(
					m_OwnerPlayer,
					m_Target,
					transform.position,
					Quaternion.identity,
					transform.localScale, transform.forward * -1.0f,
					m_SkillInst,
					m_SkillInst.m_SkillData.m_ExplosionData,
					m_SkillInst.m_SkillData.m_ApplyType, false);
			}

			if(m_SkillInst.m_SkillData != null && m_SkillInst.m_SkillData.m_ExpFlashData != null)
			{
				NExplosionData exp_flash_data = null;
				if(m_ReAct)
					exp_flash_data = m_SkillInst.m_SkillData.m_ExpReFlashData;
				else exp_flash_data = m_SkillInst.m_SkillData.m_ExpFlashData;

				if(exp_flash_data != null)
				{
					// 광역 연출 전용
					NExplosion.SpawnExplosion(
						m_OwnerPlayer,
						m_Target,
						transform.position,
						Quaternion.identity,
						transform.localScale, transform.forward * -1.0f,
						m_SkillInst,
						exp_flash_data,
						NApplyType.None, false);
				}
			}

			// 일반 공격 및 리액션도 아직 이쪽에서 처리
			if(m_EnableDamage && m_OwnerPlayer != null && onhitPlayer)
			{
				// The skill is applied only when m_EnableDamage is set and both the owner and a
				// hit player exist. Explosions above are spawned regardless.
				if(m_ReAct)
				{
					m_OwnerPlayer.ApplyReActSkill(onhitPlayer, m_SkillInst, transform.position, m_BuffParam);
				}
				else
				{
					m_OwnerPlayer.ApplySkill(onhitPlayer, m_SkillInst, transform.position);
				}
			}

			// 히트 카운트 체크 및 삭제 예약
			if(m_CurHitCountStep > 0)
			{
				// Example with m_HitCount 1 and m_ChaseCount 2: the first and second hits each
				// retarget and reset the hit step to 1, and the third hit destroys. If the owner
				// or skill data is missing, the chase count is spent without a retarget or
				// destroy.
				--m_CurHitCountStep;
				bool	will_destroy = false;

				if(m_CurChaseCountStep > 0)
				{
					--m_CurChaseCountStep;

					if(m_OwnerPlayer != null && m_SkillInst.m_SkillData != null)
					{
						List<NPlayer>	chase_players = new List<NPlayer>();
						// The first search excludes the previous target as well, so a third player
						// is preferred. The second search, run only if nothing is found, allows
						// bouncing back.
						if(m_LastChaseTarget != null)
						{
							m_OnHitList.Add(m_LastChaseTarget.gameObject);
							m_OwnerPlayer.m_Ai.FindSkillApplyTarget(m_SkillInst.m_SkillData, chase_players,
								m_OwnerPlayer.GetTeamFlag(), transform.position, 1, m_ChaseRange, m_OnHitList);
							m_OnHitList.Remove(m_LastChaseTarget.gameObject);
						}

						if(chase_players.Count == 0)
						{
							m_OwnerPlayer.m_Ai.FindSkillApplyTarget(m_SkillInst.m_SkillData, chase_players,
								m_OwnerPlayer.GetTeamFlag(), transform.position, 1, m_ChaseRange, m_OnHitList);
						}

						if(chase_players.Count > 0)
						{
							m_LastChaseTarget = m_Target;
							m_Target = chase_players[0];

							// 체이스 발사체 히트처리 이중 관리를 하므로 히트카운트가 0이하일 때만 초기화한다
							if(m_CurHitCountStep <= 0)
							{
								m_OnHitList.Clear();
								m_CurHitCountStep = m_HitCount;
							}
						}
						else
						{
							will_destroy = true;
						}
					}
				}
				else
				{
					if(m_CurHitCountStep <= 0) // 이펙트 삭제 하지 않고 컬리젼만 끊는다
						will_destroy = true;
				}

				if(will_destroy)
				{
					SetWillDestroy();
				}
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns null when the skill instance, projectile data or prefab is missing. The prefab's own
	/// transform is combined with the arguments: positions add, Euler angles add, and scales
	/// multiply per axis, so (1,2,1) times (2,2,2) gives (2,4,2).
	/// </summary>
	public static GameObject	SpawnProjectile(NPlayer owner_player, NPlayer tar_player, Vector3 spawn_pos, Quaternion spawn_rot, Vector3 spawn_scale, NSkillInstance skill_inst, Vector3 tar_spot = default(Vector3), bool re_act = false, float buff_param = 0.0f)
	{
		if(skill_inst == null)
			return null;

		NProjectileData projectile_data = skill_inst.m_SkillData.m_ProjectileData;
		if(projectile_data == null)
			return null;

		GameObject	pre_projectile = AssetLoader.LoadAsset<GameObject>(projectile_data.m_ProjectilePrefab, true, GameLoad.CachingType.Mortality_LoadStep);

		if(pre_projectile == null)
			return null;

		GameObject	projectile_obj = Instantiate(pre_projectile);

		if(projectile_obj != null)
		{
			GameObject root_obj = null;
			if(NCineConfig.sm_Instance != null)
			{
				root_obj = NCineConfig.sm_Instance.GetSpawnRoot(false);
			}

			if(root_obj != null)
			{
				projectile_obj.transform.parent = root_obj.transform;
			}
			projectile_obj.transform.position = projectile_obj.transform.position + spawn_pos;
			Vector3		dir_euler = projectile_obj.transform.rotation.eulerAngles + spawn_rot.eulerAngles;
			projectile_obj.transform.rotation = Quaternion.Euler(dir_euler);
			projectile_obj.transform.localScale = new Vector3(projectile_obj.transform.localScale.x * spawn_scale.x, projectile_obj.transform.localScale.y * spawn_scale.y, projectile_obj.transform.localScale.z * spawn_scale.z);
			NProjectile		script = projectile_obj.GetComponent<NProjectile>();
			if(script != null)
			{
				script.InitProjectile(owner_player, tar_player, skill_inst, re_act, buff_param, tar_spot);

				// Add TimeScaled action of projectile
				if (!owner_player.UseTimeScale)
				{
					// Owners that ignore time scale get an NZeroTimeUpdater, which switches Update
					// to unscaled time. It is registered in the game manager's m_MonopolyObjList.
					script.m_ZeroTimeUpdater = projectile_obj.AddComponent<NZeroTimeUpdater>();
					if (script.m_ZeroTimeUpdater)
					{
						script.m_ZeroTimeUpdater.StartZeroTimeUpdater();
						if (NGameManager.sm_GameManager)
							NGameManager.sm_GameManager.m_MonopolyObjList.Add(script.m_ZeroTimeUpdater);
					}
				}
			}
			else
			{
				// This is not derived from NProjectile class!!
			}
		}

		return projectile_obj;
	}

	/// <summary>
	/// Lets other code make objects that were already hit hittable again.
	/// </summary>
	public void	ClearOnHitObjList()
	{
		if(m_OnHitList != null)
		{
			m_OnHitList.Clear();
		}
	}

	/// <summary>
	/// Team checks go through this method, so after a reflection the projectile counts as belonging
	/// to the reflecting player.
	/// </summary>
	NPlayer		GetOwerPlayer()
	{
		if(m_OverrideOwnerPlayer != null) return m_OverrideOwnerPlayer;
		return m_OwnerPlayer;
	}
}
