/*
 * Advances particles and animations on this object's children by unscaled time, independent of the
 * engine time scale. Awake caches the components once. Each Update computes a step from the
 * unscaled delta times TimeScale and feeds it to the four Update* methods. Those methods step
 * their components only while the updater is active and the session time scale is at or below
 * MonopolyTimeScale, or while LifeTime is counting down. StartZeroTimeUpdater hands this instance
 * to child effect, explosion and projectile components, and ClearZeroTimeUpdater resets start
 * times on NcEffectAniBehaviour children before unlinking.
 */
using UnityEngine;

public class NZeroTimeUpdater : MonoBehaviour
{
	public bool m_ZeroTimeActive = false;
	public bool m_ForceActive = false;

	protected float m_LifeTime = 0.0f;

	/// <summary>
	/// The lists are cached in Awake, so children added later are not stepped.
	/// </summary>
	protected ParticleEmitter[] m_ParticleList = null;
	protected ParticleSystem[] m_ParticleSystemList = null;
	protected Animator[] m_AnimatorList = null;
	protected Animation[] m_AnimationList = null;

	/// <summary>
	/// Sum of every step computed by Update; it sets the Animation playback position.
	/// </summary>
	protected float m_ProcTime = 0.0f;
	protected float m_TimeScale = 1.0f;
	
	public float LifeTime
	{
		get { return m_LifeTime; }
		set { m_LifeTime = value; }
	}

	public float TimeScale
	{
		get { return m_TimeScale; }
		set { m_TimeScale = value; }
	}

	// Use this for initialization
	void Awake()
	{
		m_ParticleList = GetComponentsInChildren<ParticleEmitter>();
		m_ParticleSystemList = GetComponentsInChildren<ParticleSystem>();
		m_AnimatorList = GetComponentsInChildren<Animator>();
		m_AnimationList = GetComponentsInChildren<Animation>();
	}

	void Start()
	{
		if (m_ZeroTimeActive)
			StartZeroTimeUpdater();
	}
	
	// Update is called once per frame
	void Update()
	{
		// While the tactical system window is open nothing advances, LifeTime included.
		if (NTacticalSystemGui.sm_Instance != null && NTacticalSystemGui.sm_Instance.IsOpenTacticalSystem())
			return;

		if (m_LifeTime > 0.0f)
		{
			// LifeTime counts down on game time; when it runs out, TimeScale returns to 1.
			m_LifeTime -= NUtil.GameDeltaTime();

			if (m_LifeTime <= 0.0f)
			{
				m_LifeTime = 0.0f;
				m_TimeScale = 1.0f;
			}
		}

		float rDt = NUtil.UnscaledDeltaTime();
		// A TimeScale of zero or less is ignored and the raw unscaled step is used, e.g. 0.016
		// stays 0.016, while a TimeScale of 0.5 makes it 0.008.
		if (m_TimeScale > 0.0f)
			rDt *= m_TimeScale;

		m_ProcTime += rDt;

		UpdateParticle(rDt);
		UpdateParticleSystem(rDt);
		UpdateAnimator(rDt);
		UpdateAnimation(rDt);
	}

	public void StartZeroTimeUpdater()
	{
		// Children are collected at call time, so only components present now receive this
		// instance.
		NcEffectBehaviour[] ncEffectBehaviourAry = GetComponentsInChildren<NcEffectBehaviour>();
		if (ncEffectBehaviourAry != null && ncEffectBehaviourAry.Length > 0)
		{
			foreach (NcEffectBehaviour ncEffectBehaviour in ncEffectBehaviourAry)
			{
				if (ncEffectBehaviour != null)
					ncEffectBehaviour.ZeroTimeUpdater = this;
			}
		}

		NExplosion[] nExplosionAry = GetComponentsInChildren<NExplosion>();
		if (nExplosionAry != null && nExplosionAry.Length > 0)
		{
			foreach (NExplosion nExplosion in nExplosionAry)
			{
				if (nExplosion != null)
					nExplosion.ZeroTimeUpdater = this;
			}
		}

		NProjectile[] nProjectileAry = GetComponentsInChildren<NProjectile>();
		if (nProjectileAry != null && nProjectileAry.Length > 0)
		{
			foreach (NProjectile nProjectile in nProjectileAry)
			{
				if (nProjectile != null)
					nProjectile.ZeroTimeUpdater = this;
			}
		}

		m_ZeroTimeActive = true;
	}

	/// <summary>
	/// Only NcEffectBehaviour links are cleared here; explosions and projectiles keep their reference.
	/// </summary>
	public void ClearZeroTimeUpdater()
	{
		// 타임 스케일 아이템의 경우 갑작스럽게 시간 조율 비활성화해도 Clear 됨.
		ResetStartTime();

		NcEffectBehaviour[] ncEffectBehaviourAry = GetComponentsInChildren<NcEffectBehaviour>();
		if (ncEffectBehaviourAry != null && ncEffectBehaviourAry.Length > 0)
		{
			foreach (NcEffectBehaviour ncEffectBehaviour in ncEffectBehaviourAry)
			{
				if (ncEffectBehaviour != null)
					ncEffectBehaviour.ZeroTimeUpdater = null;
			}
		}
	}

	void ResetStartTime()
	{
		NcEffectAniBehaviour[] ncEffectAniBehaviourAry = GetComponentsInChildren<NcEffectAniBehaviour>();
		if (ncEffectAniBehaviourAry != null && ncEffectAniBehaviourAry.Length > 0)
		{
			foreach (NcEffectAniBehaviour ncEffectAniBehaviour in ncEffectAniBehaviourAry)
			{
				if (ncEffectAniBehaviour != null)
					ncEffectAniBehaviour.ResetStartTime();
			}
		}
	}

	void UpdateParticle(float rDt)
	{
		// Runs when active under a slow enough session time scale, or whenever LifeTime is
		// positive, regardless of the other conditions.
		if ((m_ParticleList != null && m_ZeroTimeActive && (NSession.TimeScale <= NConstantsCS.GameSetting.MonopolyTimeScale)) || m_LifeTime > 0.0f)
		{
			for (int i = 0; i < m_ParticleList.Length; ++i)
			{
				ParticleEmitter particle = m_ParticleList[i];

				if (particle == null)
					continue;

				particle.Simulate(rDt);
			}
		}
	}

	void UpdateParticleSystem(float rDt)
	{
		if ((m_ParticleSystemList != null && m_ZeroTimeActive && (NSession.TimeScale <= NConstantsCS.GameSetting.MonopolyTimeScale)) || m_LifeTime > 0.0f)
		{
			for (int i = 0; i < m_ParticleSystemList.Length; ++i)
			{
				ParticleSystem particle = m_ParticleSystemList[i];

				if (particle == null)
					continue;

				// Advances by rDt, including child systems and without restarting; Play then keeps
				// the system in the playing state.
				particle.Simulate(rDt, true, false);
				particle.Play();
			}
		}
	}

    void UpdateAnimator(float rDt)
    {
        if ((m_AnimatorList != null && m_ZeroTimeActive && (NSession.TimeScale <= NConstantsCS.GameSetting.MonopolyTimeScale)) || m_LifeTime > 0.0f)
        {
            for (int i = 0; i < m_AnimatorList.Length; ++i)
            {
                Animator anim = m_AnimatorList[i];

                if (anim == null)
                    continue;

                anim.Update(rDt);
            }
        }
    }

	void UpdateAnimation(float rDt)
	{
		if ((m_AnimationList != null && m_ZeroTimeActive && (NSession.TimeScale <= NConstantsCS.GameSetting.MonopolyTimeScale)) || m_LifeTime > 0.0f)
		{
			for (int i = 0; i < m_AnimationList.Length; ++i)
			{
				Animation anim = m_AnimationList[i];

				if (anim == null)
					continue;

				AnimationClip clip = anim.clip;
				if (clip != null)
				{
					AnimationState animState = anim[clip.name];
					// The position comes from accumulated time, e.g. m_ProcTime 3 on a 2-second
					// clip gives a normalized time of 1.5; zero-length clips are left alone.
					if (animState != null && animState.length > 0.0f)
						animState.normalizedTime = m_ProcTime / animState.length;
				}

				// Animation의 경우 normalizedTime 또는 time을 넘겨줄 수 없고 Sample을 통해 animationState만 동기화해준다.
				anim.Sample();
			}
		}
	}
}
