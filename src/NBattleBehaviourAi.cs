/*
 * Drives a per-frame battle state machine for one unit on top of NRealTurnAi. ThinkAi reads the
 * global game state and moves between Idle and BattleIdle as battle begins or ends. In either idle
 * state it first queues a pending reserved skill, then, when auto-skill applies, picks an active
 * skill with a target, and in BattleIdle it falls back to a timed base attack. Once a skill is
 * queued the machine stays in Skill until the inherited AI state leaves AiState_Skill, and OnSkill
 * resets it to an idle state.
 */
using UnityEngine;
using System.Collections.Generic;

public class NBattleBehaviourAi : NRealTurnAi
{
	public enum NBattleBehaviour
	{
		Idle = 0,
		BattleIdle,
		Evade,
		Skill,
	}

	/// <summary>
	/// Only changed through SetBattleBehaviour; ThinkAi reads it each tick to pick which branch
	/// runs.
	/// </summary>
	NBattleBehaviour m_BattleBehaviour = NBattleBehaviour.Idle;

	/// <summary>
	/// Countdown in seconds that gates ProcUseSkill; it is seeded in Start and reseeded after each
	/// chosen skill, so auto skills are spaced out by a random delay.
	/// </summary>
	protected float m_UseSkillWaitTime = 0f;

	//------------------------------------------------------------------------------
	//------------------------------------------------------------------------------
	//------------------------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
	}

	//--------------------------------------------------------
	protected override void Start()
	{
		base.Start();

		// 스킬 사용 초기 대기 시간
		m_UseSkillWaitTime = Random.RandomRange(0.5f, 3f);
	}

	//--------------------------------------------------------
	protected override void Update()
	{
		base.Update();
	}

	//--------------------------------------------------------
	public override void OnSkill(NSkillPermission rtn, NSkillData skillData, CinemaDirector.Cutscene cutScene = null)
	{
		// Once a skill actually fires, the behaviour drops back to the idle state matching the
		// current game state, so the next ThinkAi can decide again instead of waiting in Skill.
		base.OnSkill(rtn, skillData, cutScene);

		if (skillData != null)
		{
			NGameState curState = NGameState.NGameState_None;
			if (NGameManager.sm_GameManager != null)
			{
				curState = NGameManager.sm_GameManager.m_GameState;
			}

			if (curState == NGameState.NGameState_BattleBegin)
				SetBattleBehaviour(NBattleBehaviour.BattleIdle);
			else
				SetBattleBehaviour(NBattleBehaviour.Idle);
		}
	}

	//--------------------------------------------------------
	void SetBattleBehaviour(NBattleBehaviour newBattleBehaviour)
	{
		m_BattleBehaviour = newBattleBehaviour;
	}

	//--------------------------------------------------------
	bool ProcReserveSkill()
	{
		// Queues at most one entry, the first in list order that passes every filter, and returns
		// true for it; false means nothing was queued.
		foreach (NSkillReserveInfo skillReserve in m_SkillReserveInfoList)
		{
			if (skillReserve.m_ReserveSkillData == null)
				continue;

			if (skillReserve.m_ReserveSkillData.m_SkillType == NSkillType.Base)
				continue;

			if (skillReserve.m_ReserveSkillData.m_SkillPriority == NPriorityValue.None)
				continue;

			// A different active skill blocks the reservation unless the reserved one has strictly
			// higher priority: active 2 against reserved 2 is skipped, against 3 it is queued.
			if (m_ActiveSkillData != null)
			{
				if (m_ActiveSkillData != skillReserve.m_ReserveSkillData)
				{
						if(m_ActiveSkillData.m_SkillPriority >= skillReserve.m_ReserveSkillData.m_SkillPriority)
							continue;
				}
			}

			NGameManager.sm_GameManager.AddTurnQueue(m_Player, skillReserve.m_ReserveSkillData);
			return true;
		}

		return false;
	}

	//--------------------------------------------------------
	bool ProcUseSkill()
	{
		// The wait only runs down while the turn queue is idle and the active skill is a base
		// skill, so time spent during other skills does not count; e.g. 1.2 s of eligible frames
		// must pass before the first pick.
		if(m_UseSkillWaitTime > 0f)
		{
			if (NGameManager.sm_GameManager != null && !NGameManager.sm_GameManager.IsTurnQueueAction())
			{
				if (IsBaseSkill(m_ActiveSkillData, -1))
				{
					m_UseSkillWaitTime -= Time.deltaTime;
				}
			}

			if (m_UseSkillWaitTime <= 0f)
				m_UseSkillWaitTime = 0f;
			else
				return false;
		}

		// A non-base skill already at the head of the reserve list takes precedence, so no new
		// skill is chosen on top of it.
		if (m_SkillReserveInfoList.Count > 0 && !IsBaseSkill(m_SkillReserveInfoList[0].m_ReserveSkillData, -1))
			return false;

		NGameMode gameMode = NGameMode.None;
		if(NGameManager.sm_GameManager != null)
			gameMode = NGameManager.sm_GameManager.GetGameMode();

		NSkillInven _SkillInven = m_Player.m_SkillInven;
		List<NSkillInstance> skillList = _SkillInven.GetActiveSkillList();
		for (int i = 0; i < skillList.Count; i++)
		{
			NSkillInstance skillInstance = skillList[i];

			NSkillPermission curSkillPermission = SkillPermission(skillInstance.m_SkillData, false);
			if (curSkillPermission != NSkillPermission.SkillPermission_Success)
				continue;

			if (skillInstance.m_SkillData.m_SkillType != NSkillType.Use)
				continue;

			// Ultimates are checked against their own lock and, in GameView mode, against the user
			// type; every other skill is checked against LockSkillAttack instead.
			if (IsUltimateSkill(skillInstance.m_SkillData))
			{
				if (LockUltimate)
					continue;
				else if (gameMode == NGameMode.GameView && NUserInstance.sm_Instance != null)
				{
					if (NUserInstance.sm_Instance.m_UserType < UserType.Normal)
						continue;
				}
			}
			else if (LockSkillAttack)
				continue;

			// 게임의 모드가 챌린지가 아닐시, 부대원의 스킬 락을 체크 후 
			// 부대원 스킬 락 부분을 체크 하여 스킨 발동을 결정
			if (gameMode != NGameMode.Challenge && gameMode != NGameMode.PvPFriend)
			{
				if (m_Player.TeamFlag == NTeamFlag.User)
				{
					TroopType stageTroopType = NSession.sm_Session.GetStageTroopType();
					NTroopsNo selectedTroopNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
					byte pos = m_Player.CardInst.GetDeckSlotPos(stageTroopType, selectedTroopNo);

					// The config uses 1-based slots, so a skill in slot 0 is looked up as slot 1.
					int slot = GetSkillSlot(skillInstance.m_SkillData) + 1;

					if (NConfigManager.GetSkillLock(stageTroopType, pos, slot))
						continue;
				}
			}

			NPlayer target = null;
			Vector3 targetPos = Vector3.zero;
			bool existTarget = false;
			if (FindRationalSkillTarget(skillInstance.m_SkillData, false, ref target, ref targetPos, ref existTarget))
			{
				m_UseSkillWaitTime = Random.RandomRange(0.5f, 2f);
				// Skills that hit a whole team are reserved without a single target.
				if (skillInstance.m_SkillData.m_ApplyType == NApplyType.EnemyAll || skillInstance.m_SkillData.m_ApplyType == NApplyType.TeamAll)
					target = null;

				ReserveSkill(skillInstance.m_SkillData, target, existTarget, targetPos, transform.rotation);
				NGameManager.sm_GameManager.AddTurnQueue(m_Player, skillInstance.m_SkillData);
				return true;
			}
		}

		return false;
	}

	//--------------------------------------------------------
	void ProcBaseSkill()
	{
		// Attack interval in seconds, compared against the time m_TurnQueueProcTime has
		// accumulated in ThinkAi.
		float atkSpeed = m_Player.m_Ability.GetTotalAttSecMax(null);
		if (m_WaitForSkill ||
			m_LockBaseAttack)
			return;

		if (m_Player.m_Ability.GetBaseEnableState() == false)
			return;

		if (m_AiState == NAiState.AiState_Move)
			return;
		if (m_AiState == NAiState.AiState_Hold)
			return;
		if (m_AiState == NAiState.AiState_Skill)
			return;

		// With an interval of 1.5 and 1.6 seconds accumulated, a base attack is reserved; below
		// 1.5 nothing happens this frame.
		if (m_TurnQueueProcTime >= atkSpeed)
		{
			SetReserveBaseSkill();
		}
	}

	//--------------------------------------------------------
	bool GetThinkStable()
	{
		// True only when the unit is alive and its general enable state allows action; both idle
		// branches stop deciding otherwise.
		if (m_Player.m_Ability.IsAlive() == false)
			return false;

		if (m_Player.m_Ability.GetEnableState(NBuffType.None) == false)
			return false;

		return true;
	}

	//--------------------------------------------------------
	public override void ThinkAi()
	{
		if (m_Player == null ||
			m_Player.CardInst == null ||
			this.gameObject.activeSelf == false)
			return;

		NGameState curState = NGameState.NGameState_None;
		if (NGameManager.sm_GameManager != null)
		{
			curState = NGameManager.sm_GameManager.m_GameState;
		}

		bool bAutoSkill = false;
		if (curState == NGameState.NGameState_BattleBegin)
		{
			// Non-user teams always auto-skill; the user team does so only when the AutoSkill
			// option is on.
			if (m_Player.GetTeamFlag() != NTeamFlag.User || (NGameOption.sm_Instance != null && NGameOption.sm_Instance.AutoSkill == true))
				bAutoSkill = true;
		}

		// The base-attack timer advances only during battle and only while MonopolyTime is exactly
		// zero.
		if (curState == NGameState.NGameState_BattleBegin && NGameManager.sm_GameManager.MonopolyTime == 0f)
			m_TurnQueueProcTime += Time.deltaTime;

		bool enableUseSkill = false;
		if (curState == NGameState.NGameState_BattleBegin)
		{
			enableUseSkill = true;
		}

		switch (m_BattleBehaviour)
		{
			case NBattleBehaviour.Idle:
				{
					if (curState == NGameState.NGameState_BattleBegin)
					{
						SetBattleBehaviour(NBattleBehaviour.BattleIdle);
						break;
					}

					if (GetThinkStable() == false)
						break;

					if (enableUseSkill && ProcReserveSkill())
					{
						SetBattleBehaviour(NBattleBehaviour.Skill);
						break;
					}

					if (enableUseSkill && bAutoSkill && ProcUseSkill())
					{
						SetBattleBehaviour(NBattleBehaviour.Skill);
						break;
					}
				}
				break;
			case NBattleBehaviour.BattleIdle:
				{
					if(curState != NGameState.NGameState_BattleBegin)
					{
						SetBattleBehaviour(NBattleBehaviour.Idle);
						break;
					}

					if (GetThinkStable() == false)
						break;

					if (enableUseSkill && ProcReserveSkill())
					{
						SetBattleBehaviour(NBattleBehaviour.Skill);
						break;
					}

					if (enableUseSkill && bAutoSkill && ProcUseSkill())
					{
						SetBattleBehaviour(NBattleBehaviour.Skill);
						break;
					}

					// Base attacks are further gated by a global GUI switch and run only after
					// both skill checks declined this frame.
					if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.AiBaseLock == false)
						ProcBaseSkill();
				}
				break;
			case NBattleBehaviour.Evade:
				{
					// Leaves Evade only once navigation has finished, returning to the idle state
					// that matches the game state.
					if (IsNavActive() == false)
					{
						if (curState == NGameState.NGameState_BattleBegin)
							SetBattleBehaviour(NBattleBehaviour.BattleIdle);
						else
							SetBattleBehaviour(NBattleBehaviour.Idle);
					}
				}
				break;
			case NBattleBehaviour.Skill:
				{
					// Holds until the inherited AI state stops reporting AiState_Skill, then
					// returns to Idle, which moves on to BattleIdle next tick if battle is
					// running.
					if (m_AiState != NAiState.AiState_Skill)
						SetBattleBehaviour(NBattleBehaviour.Idle);
				}
				break;
		}
	}
}
