/*
 * Runs the per-frame AI state machine for a battle unit that fights through a turn queue. The
 * SetAiState_* overrides set or clear m_WaitForSkill and m_SetSyncPlay, and the UpdateAi_*
 * handlers then move the unit by navigation, turn it to face its target and start skill
 * animations. The Attack and Skill states both work in two phases. First the unit approaches and
 * faces its target until m_SetSyncPlay is set. Then it waits for IsSkillSync to turn false before
 * calling OnPostSkill and DoNextAiState. UpdateTurnQueueRegist adds time to m_TurnQueueProcTime
 * and pushes reserved or base skills onto the game manager's turn queue, OnSkill resets that timer
 * according to skill type, and FindBestArrivedPosition picks an approach point next to the target
 * that avoids other living units.
 */
using UnityEngine;
using System.Collections.Generic;

//=====================================
public class NRealTurnAi : NAiBase
{
	/// <summary>
	/// Seconds gathered toward the next base-skill turn-queue entry. UpdateTurnQueueRegist compares
	/// it with the unit's attack-seconds maximum, and OnSkill sets it to 0 after a Base skill or
	/// straight to that maximum after a Use skill.
	/// </summary>
	protected float	m_TurnQueueProcTime = 0;
	/// <summary>
	/// Set once the skill animation has been started in UpdateAi_Attack or UpdateAi_Skill. From
	/// then on those handlers only wait for the skill sync to end. Entering Attack, or entering
	/// Skill successfully, clears it again.
	/// </summary>
	private bool m_SetSyncPlay = false;
	/// <summary>
	/// True from entering Attack, or entering Skill successfully, until OnSkill runs, a target
	/// search comes up empty, the skill mecanim is 0, or any other state is entered.
	/// </summary>
	protected bool m_WaitForSkill = false;
	
	/// <summary>
	/// Per-unit thinking data, using the NAiThink type nested at the end of this class.
	/// </summary>
	protected NAiThink m_AiThink;
	
	// API ---------------------------
	protected override void Awake() { base.Awake(); }
	protected override void Start() { base.Start(); }
	protected override void Update() { base.Update(); }
	//
	public override float	GetTurnQueueProcTime() { return m_TurnQueueProcTime; }
	public override void	SetTurnQueueProcTime(float turnQueueProcTime) { m_TurnQueueProcTime = turnQueueProcTime; }
	//
	private void SetUnitRotation()
	{
		NAiStateInfo aiStateInfo = GetAiStateInfo();
		if (aiStateInfo == null)
		{
			Debug.Log("SetUnitRotation::aiStateInfo is null");
			return;
		}
		
		Vector3 lookDir = Vector3.zero;
		// With a move signal, the unit looks at its current first target. Otherwise it searches
		// for one target of its base skill into a throwaway list, so m_TargetList stays as it was.
		if (aiStateInfo.m_MoveSignal && m_TargetList != null && m_TargetList.Count > 0)
		{
			lookDir = m_TargetList[0].transform.position - transform.position;
		}
		else
		{
			List<NPlayer> tarList = new List<NPlayer>();
			NSkillData skillData = GetBaseSkill();
			if (skillData != null)
				FindSkillApplyTarget(skillData, tarList, m_Player.GetTeamFlag(), 1, 0.0f, null);
			if (tarList.Count > 0)
			{
				lookDir = tarList[0].transform.position - transform.position;
			}
		}
		// Falls back to the current facing when no target was found or the target stands exactly
		// on the unit.
		if (NUtil.IsVecZero(lookDir) == true)
			lookDir = transform.forward;

		Quaternion tarRot;
		// Only the sign of x is used, so the unit always snaps to face +X or -X. For example, a
		// look direction of (-0.2, 0, 5) turns it to -X, and x equal to 0 also gives -X.
		if (lookDir.x > 0.0f)
		{
			tarRot = Quaternion.LookRotation(new Vector3(1.0f, 0.0f, 0.0f), Vector3.up);
		}
		else
		{
			tarRot = Quaternion.LookRotation(new Vector3(-1.0f, 0.0f, 0.0f), Vector3.up);
		}
		SetTargetRotation(tarRot);
	}
	public override bool SetAiState_None()
	{
		// Any state other than Attack or a successful Skill ends the wait for a skill.
		m_WaitForSkill = false;
		return base.SetAiState_None();
	}
	public override bool SetAiState_Attack(NSkillData skillData, List<NPlayer> tarObjList)
	{
		// Resetting the sync flag makes UpdateAi_Attack start in its approach phase instead of
		// waiting on the previous skill's sync. The skill is stored before the base call so the
		// Attack update has it.
		m_SetSyncPlay = false;
		m_ActiveSkillData = skillData;
		m_WaitForSkill = true;
		return base.SetAiState_Attack(skillData, tarObjList);
	}
	public override bool SetAiState_Move(Vector3 tarPos)
	{
		// Nav/Sync
		if (IsSkillSync() == true && m_Player.m_CineHandle.IsSkippable() == true)
		{
			// A skippable skill sync is cut short: the social, damage and skill animator values
			// are zeroed and the cinematic is stopped, so the move can start at once.
			AniState_Social(0);
			AniState_Damage(0);
			AniState_Skill(0);
			
			if (m_Player.m_CineHandle)
			{
				m_Player.m_CineHandle.StopCine();
			}
		}
		
		// Dropping the queued next state lets an explicit move override whatever was due to follow
		// the current action.
		m_NextAiState = NAiState.AiState_None;
		m_WaitForSkill = false;
		return base.SetAiState_Move(tarPos);
	}
	public override NSkillPermission SetAiState_Skill(NSkillData skillData, List<NPlayer> tarObjList, bool tarMove, Vector3 tarPos, Quaternion tarRot)
	{
		NSkillPermission rtn = base.SetAiState_Skill(skillData, tarObjList, tarMove, tarPos, tarRot);
		// On failure, only the queued next state is dropped and the permission code is returned as
		// it is. The skill flags change only on success.
		if (rtn != NSkillPermission.SkillPermission_Success)
		{
			m_NextAiState = NAiState.AiState_None;
			return rtn;
		}
		
		m_SetSyncPlay = false;
		m_WaitForSkill = true;
		
		return rtn;
	}
	public override bool SetAiState_Sync(Vector3 tarPos, Quaternion tarRot, string syncPath)
	{
		m_WaitForSkill = false;
		return base.SetAiState_Sync(tarPos, tarRot, syncPath);
	}
	public override bool SetAiState_Hold()
	{
		m_WaitForSkill = false;
		return base.SetAiState_Hold();
	}
	public override bool SetAiState_Mecanim(Vector3 tarPos, Quaternion tarRot, string paramName, int intValue)
	{
		m_WaitForSkill = false;
		return base.SetAiState_Mecanim(tarPos, tarRot, paramName, intValue);
	}
	
	public override void OnPostSkill(NSkillData skillData)
	{
		if (skillData != null)
		{
			if (skillData != null && m_Player != null && m_Player.m_Ability != null)
			{
				// The current animator integer skill_Idx is passed along with the skill to the
				// buff notification.
				m_Player.m_Ability.OnBuffNotify_OnPostSkill(skillData, AniState_Integer("skill_Idx"));
			}
		
			// Ultimates keep the animator updating even when off screen and turn on cinematic
			// display in the deck and enemy managers. Other skills let the animator skip transform
			// updates while culled.
			if (IsUltimateSkill(skillData) == true)
			{
				SetAnimationCullMode(AnimatorCullingMode.AlwaysAnimate);
				if (NDeckManager.sm_Instance != null)
				{
					NDeckManager.sm_Instance.SetCineShow(true);
				}
				if (NEnemyManager.sm_Instance != null)
				{
					NEnemyManager.sm_Instance.SetCineShow(true);
				}
			}
			else
			{
				SetAnimationCullMode(AnimatorCullingMode.CullUpdateTransforms);
			}
		}
	}
	
	// 반드시 Invoke 형태로 처리해야함
	public override void OnSkill(NSkillPermission rtn, NSkillData skillData, CinemaDirector.Cutscene cutScene = null)
	{
		// The wait flag is cleared for every permission result, before the base handler runs and
		// before any result-specific handling.
		m_WaitForSkill = false;
		
		if (skillData != null && m_Player != null && m_Player.m_Ability != null)
		{
			m_Player.m_Ability.OnBuffNotify_OnSkill(skillData, AniState_Integer("skill_Idx"));
		}
		
		base.OnSkill(rtn, skillData, cutScene);
		switch (rtn)
		{
			// The Fail, Mana, Grade and State results each write a message to the game log when a
			// game manager exists. Cool and Reserve do nothing beyond the base handler.
			case (NSkillPermission.SkillPermission_Fail):
			{
				// 스킬을 사용할 수 없음
				if (NGameManager.sm_GameManager != null)
				{
					NGameManager.sm_GameManager.AddGameLog("스킬이 없다!");
				}
			}	break;
			case (NSkillPermission.SkillPermission_Success):
			{
				// 사용 가능
				if (skillData != null && NGameManager.sm_GameManager != null)
				{
					// Only a successful skill notifies the game manager, passing the unit, the
					// skill and the cutscene.
					NGameManager.sm_GameManager.OnNotify_OnSkill(m_Player, skillData, cutScene);
				}
				
				if (IsUltimateSkill(skillData) == true)
				{
					SetAnimationCullMode(AnimatorCullingMode.AlwaysAnimate);
					// A successful ultimate clears any scene fade and any remaining monopoly time
					// on the game manager.
					if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.IsFadeScene() == true)
					{
						NGameManager.sm_GameManager.ClearFadeScene();
					}
					if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.MonopolyTime > 0.0f)
					{
						NGameManager.sm_GameManager.ClearMonopolyTime();
					}
				}
				else
				{
					SetAnimationCullMode(AnimatorCullingMode.CullUpdateTransforms);
				}
				
				// Example: with an attack-seconds maximum of 2.5, a Base skill restarts the timer
				// at 0, so the next base entry comes 2.5 seconds later. A Use skill sets the timer
				// to 2.5, so the next UpdateTurnQueueRegist in None or Attack state queues a base
				// skill at once, as long as the maximum has not grown.
				if (skillData != null && skillData.m_SkillType == NSkillType.Base)
				{
					m_TurnQueueProcTime = 0;
				}
				if (skillData != null && skillData.m_SkillType == NSkillType.Use && m_Player != null && m_Player.m_Ability != null)
				{
					m_TurnQueueProcTime = m_Player.m_Ability.GetTotalAttSecMax();
				}
				
				// The cutscene's duration sets both the AI lock time and how long the deck info
				// panel stays hidden.
				if (skillData != null && IsUltimateSkill(skillData) == true)
				{
					if (NGameManager.sm_GameManager)
					{
						NGameManager.sm_GameManager.SetAiLockTime(cutScene.Duration);
					}
					if (NSceneGameRootGui.sm_Instance != null)
					{
						NSceneGameRootGui.sm_Instance.GameDeckInfoHideUp(cutScene.Duration);
					}
				}
			}	break;
			case (NSkillPermission.SkillPermission_Mana):
			{
				// 마나가 부족함
				if (NGameManager.sm_GameManager != null)
				{
					NGameManager.sm_GameManager.AddGameLog("마나가 부족합니다.");
				}
			}	break;
			case (NSkillPermission.SkillPermission_Cool):
			{
				// 아직 쿨다운중임
			}	break;
			case (NSkillPermission.SkillPermission_Grade):
			{
				// 5/6강
				if (NGameManager.sm_GameManager != null)
				{
					NGameManager.sm_GameManager.AddGameLog("5성 이상만 사용가능합니다.");
				}
			}	break;
			case (NSkillPermission.SkillPermission_Reserve):
			{
				// 예약됨
			}	break;
			case (NSkillPermission.SkillPermission_State):
			{
				// 행동불가 상태임
				if (NGameManager.sm_GameManager != null)
				{
					NGameManager.sm_GameManager.AddGameLog("상태이상 중 입니다.");
				}
			}	break;
		}
	}
	
	//
	protected override void UpdateAi_None()
	{
		// AI time only builds up during BattleBegin while the unit's ability reports it enabled
		// for NBuffType.None. Outside that, the periodic check below stops firing once its time
		// has been used up.
		bool thinkProc = false;
		if (NGameManager.sm_GameManager != null &&
			NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin &&
			m_Player != null && m_Player.m_Ability != null &&
			m_Player.m_Ability.GetEnableState(NBuffType.None) == true)
			thinkProc = true;
		
		if (thinkProc == true)
		{
			m_AiProcTime += Time.deltaTime;
		}
		// Every 0.2 seconds of such time, and never during a skill sync, the unit fetches one
		// target with no skill filter if it has none. It then turns toward that target on the
		// ground plane, unless IsLookFace says it already faces it.
		if (m_AiProcTime > 0.2f && IsSkillSync() == false)
		{
			m_AiProcTime = 0.0f;
			
			if (m_TargetList.Count == 0)
				FindSkillApplyTarget(null, m_TargetList, m_Player.GetTeamFlag(), 1, 0.0f, null);
			
			if (m_TargetList.Count > 0)
			{
				if (m_TargetList[0] != null)
				{
					Vector3 lookDir = m_TargetList[0].transform.position - transform.position;
					if (NUtil.EqualVec(lookDir, Vector3.zero, 0.01f) == false)
					{
						lookDir.y = 0.0f;
						lookDir.Normalize();
						if (NUtil.IsLookFace(transform.forward, lookDir) == false)
							SetTargetRotation(Quaternion.LookRotation(lookDir, Vector3.up));
					}
				}
				else
				{
					// A null first entry clears the whole list, so the next tick searches again.
					m_TargetList.Clear();
				}
			}
		}
		
		// Rotation keeps being interpolated every frame, whatever the timer says.
		if (m_CalcRot == true)
		{
			UpdateCalcRotation();
		}
	}
	protected override NSkillData UpdateBaseSkill()
	{
		// A new base skill is chosen only when none is active and the card has base skills. An
		// active skill is returned unchanged.
		if (m_ActiveSkillData == null && m_Player.CardInst != null &&
			m_Player.CardInst.m_CardData.m_BaseSkillDatas.Length > 0)
		{		
			// SelectBaseSkillData is given m_LastBaseSkillIdx by reference. If it yields no skill,
			// the index is reset to 0 and the selection is tried once more.
			SelectBaseSkillData(ref m_ActiveSkillData, ref m_LastBaseSkillIdx);
			if (m_ActiveSkillData == null)
			{
				m_LastBaseSkillIdx = 0;
				SelectBaseSkillData(ref m_ActiveSkillData, ref m_LastBaseSkillIdx);
			}
				
			// Keeps the index below the base-skill count. For example, with 3 base skills an index
			// of 3 becomes 0.
			if(m_LastBaseSkillIdx >= m_Player.CardInst.m_CardData.m_BaseSkillDatas.Length)
			{
				m_LastBaseSkillIdx = 0;
			}
			
			// With no usable base skill, the unit turns to a side and returns to None state.
			if (m_ActiveSkillData == null)
			{
				SetUnitRotation();
				SetAiState_None();
				
				return null;
			}
		}
		
		return m_ActiveSkillData;
	}
	protected override void UpdateAi_Attack()
	{
		NAiStateInfo aiStateInfo = GetAiStateInfo();
		if (aiStateInfo == null)
		{
			Debug.Log("UpdateAi_Attack::aiStateInfo is null");
			return;
		}
		if (m_ActiveSkillData == null)
		{
			Debug.Log("UpdateAi_Attack::m_ActiveSkillData is null");
			SetAiState_None();
			return;
		}
		
		// Rotation is interpolated here only while navigation is idle, so steering and turning do
		// not compete.
		if (m_CalcRot == true && IsNavActive() == false)
		{
			UpdateCalcRotation();
		}
		
		
		// 연출 수행
		if (m_SetSyncPlay == true)
		{
			// 동기화 연출 : 대기 준비
			if (IsSkillSync() == false)
			{
				// 동기화 연출 : 동기화 종료
				OnPostSkill(m_ActiveSkillData);
				// Once the skill sync ends, post-skill handling runs, then the queued next state.
				// Until then every frame returns here.
				DoNextAiState();
			}
			return;
		}
		else
		{
			// Target을 공격 직전 사망 처리가 필요
			if (m_TargetList.Count > 0)
			{
				// The outer loop runs once per original entry, and each pass removes at most the
				// first null entry, so every null is gone at the end. For example, [A, null, null]
				// takes two removing passes and one empty pass.
				for (int i = m_TargetList.Count; i > 0; i--)
				{
					for (int k = 0; k < m_TargetList.Count; k++)
					{
						if (m_TargetList[k] == null)
						{
							m_TargetList.RemoveAt(k);
							break;
						}
					}
				}
				// If no remaining target is alive, has HP above 0 and can be targeted, the targets
				// and skill reservations are dropped and the frame ends. The now-empty list makes
				// the next frame search again.
				bool clearTarList = true;
				foreach (NPlayer target in m_TargetList)
				{
					if (target != null &&
						target.m_Ability != null && target.m_Ability.Hp > 0 &&
						target.m_Ability.GetTargetEnableState() == true)
					{
						clearTarList = false;
						break;
					}
				}
				if (clearTarList == true)
				{
					m_TargetList.Clear();
					m_SkillReserveInfoList.Clear();
					m_WaitForSkill = false;
					
					return;
				}
			}
			
			// Target이 없으면 재검색 후 없으면 휴식
			if (m_TargetList.Count == 0)
			{
				// The search is limited to one target for the active skill. If it still finds
				// none, the unit turns to a side, goes to None and stops waiting for the skill.
				FindSkillApplyTarget(m_ActiveSkillData, m_TargetList, m_Player.GetTeamFlag(), 1, 0.0f, null);
				if (m_TargetList.Count == 0)
				{
					// ClearTarget
					SetUnitRotation();
					SetAiState_None();
					m_WaitForSkill = false;
					return;
				}
			}
			
			// 연출 유지 : 이동 또는 비이동에 따른 스킬 사용 및 스킬 대기
			bool arrived = false;
			// Despite its name, arrived means the unit is still out of range and must keep moving,
			// while nearby means it is in range. Exactly one of the two ends up true.
			bool nearby = false;
			float dirDist = 0.0f;
			float attRange = 0.0f;
			
			Vector3 tarDir = Vector3.zero;
			// With a move signal, distance is measured to the first target. Otherwise it is
			// measured to the stored move position.
			if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
			{
				tarDir = m_Player.transform.position - m_TargetList[0].transform.position;
			}
			else
			{
				tarDir = m_Player.transform.position - aiStateInfo.m_TarMovePos;
			}
			// dirDist stays 0 when the unit is exactly on that point, which counts as in range.
			if (NUtil.IsVecZero(tarDir) == false)
			{
				dirDist = tarDir.magnitude;
			}
			
			if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
			{
				// Against a target, its radius is added to the range. For example, range 1.5 and
				// radius 0.5 give 2.0, so the unit keeps moving while it is farther than 2.01.
				attRange = GetAttackRange() + m_TargetList[0].GetRadius();
			}
			else
			{
				attRange = GetAttackRange();
			}
			
			if (attRange + 0.01f < dirDist)
			{
				arrived = true;
			}
			else
			{
				nearby = true;
			}
			
			// 뛰어가는 중일때
			if (arrived == true)
			{
				Vector3 tarPos = Vector3.zero;
				if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
				{
					// With a target, FindBestArrivedPosition picks a free spot beside it. Without
					// one, the goal lies on the line from the move position toward the unit, 0.05
					// short of attack range.
					tarPos = FindBestArrivedPosition(m_TargetList[0], Vector3.zero);
				}
				else
				{
					if (dirDist != 0.0f)
						tarDir /= dirDist;
					// Example: move position at the origin, unit at (4,0,0), range 2. Then tarDir
					// becomes (1,0,0) and the goal is (1.95,0,0).
					tarPos = aiStateInfo.m_TarMovePos + tarDir * (attRange - 0.05f);
				}
				NavMove(tarPos);
			}
			
			// Nav동작 후 도착성공 시 속도 초기화
			if (arrived == true ||
				(IsNavActive() == true && m_Player != null && m_Player.m_Ability != null))
			{
				// Navigation speed is the unit's total speed maximum times 0.01, so 350 gives 3.5.
				// It is set to 0 while an ultimate plays, which freezes moving units during it.
				bool ulPlaying = false;
				if (NGameManager.sm_GameManager)
					ulPlaying = NGameManager.sm_GameManager.IsUltimatePlaying();
				if (ulPlaying == false)
					NavSpeed(m_Player.m_Ability.GetTotalSpeedMax() * 0.01f);
				else
					NavSpeed(0.0f);
			}
			ValidateNavigation();
			
			// 도착중이면 대기
			if (arrived == true)
			{
				// Still moving toward range, so nothing else happens this frame.
				return;
			}
			
			// 도착 완료 후 방향 전환 필요
			if (IsNavActive() == false || nearby == true)
			{
				// Once in range or no longer navigating, the unit stops. It turns toward the first
				// target if the facing dot product is under 0.98, roughly 11.5 degrees off, and
				// returns so the skill waits until the turn is done.
				NavStop(true);
				
				// 타겟이 회전해버린 경우도 체크
				if (m_TargetList.Count > 0 && m_TargetList[0] != null)
				{
					Vector3 lookDir = m_TargetList[0].transform.position - m_Player.transform.position;
					if (NUtil.EqualVec(lookDir, Vector3.zero, 0.01f) == false)
					{
						lookDir.y = 0.0f;
						lookDir.Normalize();
						float lookDot = Vector3.Dot(m_Player.transform.forward, lookDir);
						if (lookDot < 0.98f)
						{
							SetTargetRotation(Quaternion.LookRotation(lookDir, Vector3.up));
							return;
						}
					}
				}
				
				// While a rotation is still being interpolated, the skill is not started.
				if (m_CalcRot == true)
				{
					return;
				}
				
				// 스킬 발동(실행은 연출 완료 후)
				if (m_ActiveSkillData != null)
				{
					// The skill's first mecanim value drives the animator. Social, damage and
					// speed are zeroed first. A mecanim of 0 is logged and ends the wait for the
					// skill.
					int skillMecanim = m_ActiveSkillData.GetMecanim(0);
					
					AniState_Social(0);
					AniState_Damage(0);
					AniState_Speed(0.0f);
					
					AniState_Skill(skillMecanim);
					if (skillMecanim == 0)
					{
						Debug.Log("UpdateAi_Attack:: skillMecanim is 0.");
						m_WaitForSkill = false;
					}
				}
				// Set even when no skill was started, so the following frames wait in the sync
				// phase for IsSkillSync to turn false.
				m_SetSyncPlay = true;
			}
		}
	}
	protected override void UpdateAi_Skill()
	{
		NAiStateInfo aiStateInfo = GetAiStateInfo();
		if (aiStateInfo == null)
		{
			Debug.Log("UpdateAi_Skill::aiStateInfo is null");
			return;
		}
		if (m_ActiveSkillData == null)
		{
			Debug.Log("UpdateAi_Skill::m_ActiveSkillData is null");
			SetAiState_None();
			return;
		}
		
		if (m_CalcRot == true && IsNavActive() == false)
		{
			UpdateCalcRotation();
		}
		
		
		// 연출 수행
		if (m_SetSyncPlay == true)
		{
			// 동기화 연출 : 대기 준비
			if (IsSkillSync() == false)
			{
				// 동기화 연출 : 동기화 종료
				OnPostSkill(m_ActiveSkillData);
				DoNextAiState();
			}
			return;
		}
		else
		{
			// 스킬 사용 방식에 따른 체크
			NSkillData skillData = m_ActiveSkillData;
			// Target을 공격 직전 사망 처리가 필요
			if (m_TargetList.Count > 0 && skillData != null && skillData.m_ApplyType != NApplyType.EnemyDeath && skillData.m_ApplyType != NApplyType.TeamDeath)
			{
				// The same null pruning as in the Attack state, skipped for skills that apply to
				// dead units. Unlike Attack, finding every target dead only empties the list and
				// the frame goes on to a new search.
				for (int i = m_TargetList.Count; i > 0; i--)
				{
					for (int k = 0; k < m_TargetList.Count; k++)
					{
						if (m_TargetList[k] == null)
						{
							m_TargetList.RemoveAt(k);
							break;
						}
					}
				}
				bool clearTarList = true;
				foreach (NPlayer target in m_TargetList)
				{
					if (target != null && target.m_Ability != null && target.m_Ability.Hp > 0 && target.m_Ability.GetTargetEnableState() == true)
					{
						clearTarList = false;
						break;
					}
				}
				if (clearTarList == true)
				{
					m_TargetList.Clear();
				}
			}
			
			// Target이 없으면 재검색 후 없으면 휴식
			if (m_TargetList.Count == 0)
			{
				// When no target can be found, the unit moves on to its queued next state instead
				// of None.
				FindSkillApplyTarget(skillData, m_TargetList, m_Player.GetTeamFlag(), 1, 0.0f, null);
				if (m_TargetList.Count == 0)
				{
					DoNextAiState();
					m_WaitForSkill = false;
					return;
				}
			}
			
			
			// 이후 공식 보정
			bool arrived = false;
			bool nearby = false;
			float dirDist = 0.0f;
			float attRange = 0.0f;
			Vector3 tarDir = Vector3.zero;
			
			
			// Self-applied skills skip the approach and go straight to the facing and trigger
			// phase.
			if (skillData != null && skillData.m_ApplyType == NApplyType.Self)
			{
				nearby = true;
			}
			else
			{
				// 리더는 처리방식이 조금 다름
				if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
				{
					tarDir = m_Player.transform.position - m_TargetList[0].transform.position;
				}
				else
				{
					tarDir = m_Player.transform.position - aiStateInfo.m_TarMovePos;
				}
				if (tarDir != Vector3.zero)
				{
					dirDist = tarDir.magnitude;
				}
				
				// Skills with m_CertainPos must stand at a set distance: the unit is in place when
				// NUtil.EqualFloat accepts dirDist against m_AttackRage within 0.3, and moves
				// otherwise.
				if (skillData != null && skillData.m_CertainPos == true)
				{
					if (NUtil.EqualFloat(dirDist, skillData.m_AttackRage, 0.3f) == true)
					{
						nearby = true;
					}
					else
					{
						arrived = true;
					}
				}
				else
				{
					if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
					{
						attRange = GetAttackRange() + m_TargetList[0].GetRadius();
					}
					else
					{
						attRange = GetAttackRange();
					}
					
					// Ordinary skills here allow 0.1 of slack beyond range, where the Attack state
					// allows 0.01.
					if (attRange + 0.1f < dirDist)
					{
						arrived = true;
					}
					else
					{
						nearby = true;
					}
				}
			}
			
			// 뛰어가는 중일때
			if (arrived == true)
			{
				Vector3 tarPos = Vector3.zero;
				if (skillData != null && skillData.m_CertainPos == true)
				{
					if (dirDist != 0.0f)
						tarDir /= dirDist;
					if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
					{
						// For set-distance skills, the goal is m_AttackRage from the target or
						// move position, along the line toward the unit. For example, target at
						// the origin and unit at (5,0,0) with range 3 gives (3,0,0).
						tarPos = m_TargetList[0].transform.position + (tarDir * (float)skillData.m_AttackRage);
					}
					else
					{
						tarPos = aiStateInfo.m_TarMovePos + (tarDir * (float)skillData.m_AttackRage);
					}
					
				}
				else if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
				{
					tarPos = FindBestArrivedPosition(m_TargetList[0], Vector3.zero);
				}
				else
				{
					if (dirDist != 0.0f)
						tarDir /= dirDist;
					tarPos = aiStateInfo.m_TarMovePos + tarDir * (attRange - 0.05f);
				}
				NavMove(tarPos);
			}
			
			// Nav동작 후 도착성공 시 속도 초기화
			if (arrived == true ||
				(IsNavActive() == true && m_Player != null && m_Player.m_Ability != null))
			{
				bool ulPlaying = false;
				if (NGameManager.sm_GameManager)
					ulPlaying = NGameManager.sm_GameManager.IsUltimatePlaying();
				if (ulPlaying == false)
					NavSpeed(m_Player.m_Ability.GetTotalSpeedMax() * 0.01f);
				else
					NavSpeed(0.0f);
			}
			ValidateNavigation();
			
			// 도착중이면 대기
			if (arrived == true)
			{
				return;
			}
			
			// 도착 완료 후 방향 전환 필요
			if (IsNavActive() == false || nearby == true)
			{
				NavStop(true);
				
				Vector3 lookDir;
				// The unit faces the first target when it has a move signal, otherwise the move
				// position.
				if (aiStateInfo.m_MoveSignal == true && m_TargetList.Count > 0)
				{
					lookDir = m_TargetList[0].transform.position - transform.position;
				}
				else
				{
					lookDir = aiStateInfo.m_TarMovePos - transform.position;
				}
				if (NUtil.EqualVec(lookDir, Vector3.zero, 0.1f) == false)
				{
					lookDir.y = 0.0f;
					lookDir.Normalize();
					// Checked again after flattening: a purely vertical offset normalizes to zero
					// and must not produce a look rotation.
					if (NUtil.EqualVec(lookDir, Vector3.zero, 0.1f) == false)
					{
						if (NUtil.IsLookFace(transform.forward, lookDir) == false)
						{
							SetTargetRotation(Quaternion.LookRotation(lookDir, Vector3.up));
							return;
						}
					}
				}
				
				if (m_CalcRot == true)
				{
					return;
				}
				
				// 스킬 방식이 전방일때 특별 보정
				if (skillData != null && skillData.m_TargetingType == NTargetingType.ProjectileSpot)
				{
					// Spot-projectile skills run the target search again into m_TargetList, with a
					// count of 0 and the skill's apply range, before firing.
					FindSkillApplyTarget(skillData, m_TargetList, m_Player.GetTeamFlag(), 0, skillData.GetApplySkillRage(), null);
				}
				
				// 궁극기가 끝나고도 5초는 기다린 후 실행 (기획요청)
				if (IsActiveSkill(skillData) == true && IsUltimateSkill(skillData) == true && NGameManager.sm_GameManager != null)
				{
					// SkillWaitTime lives on the shared game manager, so an ultimate starting here
					// also holds back the active ultimates of every other unit of this class for 5
					// seconds.
					if (NGameManager.sm_GameManager.SkillWaitTime > 0.0f)
					{
						return;
					}
					if (NGameManager.sm_GameManager.IsUltimatePlaying() == true)
					{
						return;
					}
					
					NGameManager.sm_GameManager.SkillWaitTime = 5.0f;
				}
				
				// 스킬 발동(실행은 연출 완료 후)
				if (skillData != null)
				{
					int skillMecanim = skillData.GetMecanim(0);
					// A buff the unit carries that matches the skill's target buff data can
					// replace the mecanim value.
					if(skillData.m_TarBuffData != null && m_Player != null && m_Player.m_Ability != null) {
						NBuffInstance buffInst = m_Player.m_Ability.FindBuffInst(skillData.m_TarBuffData, false);
						if(buffInst != null) {
							skillMecanim = buffInst.OnBuffNotify_SkillMecanim(skillData);
						}
					}
					AniState_Social(0);
					AniState_Damage(0);
					AniState_Speed(0.0f);
					// The animator scale is reset to 1 before the skill mecanim is set.
					SetAniSacle(1.0f);
					
					AniState_Skill(skillMecanim);
					if (skillMecanim == 0)
					{
						Debug.Log("UpdateAi_Skill:: skillMecanim is 0.");
						m_WaitForSkill = false;
					}
				}
				m_SetSyncPlay = true;
			}
		}
	}
	protected override void UpdateAi_Sync()
	{
		NAiStateInfo aiStateInfo = GetAiStateInfo();
		if (aiStateInfo == null)
		{
			Debug.Log("UpdateAi_Move::aiStateInfo is null");
			return;
		}
		
		// 연출 수행
		if (IsSkillSync() == true)
		{
			// During a skill sync the state waits, unless the cinematic is skippable. In that case
			// the skill animator values are zeroed and the move goes ahead.
			if (m_Player.m_CineHandle.IsSkippable() == false)
			{
				return;
			}
			
			AniState_Social(0);
			AniState_Damage(0);
			AniState_Skill(0);
		}
		
		// Nothing moves while the ability forbids movement; the state simply waits.
		if (m_Player != null && m_Player.m_Ability != null &&
			m_Player.m_Ability.GetMoveEnableState() == false)
		{
			return;
		}
		
		if (aiStateInfo.m_MoveSignal == true)
		{
			// The move signal is cleared once NavMove accepts the destination.
			if (NavMove(aiStateInfo.m_TarMovePos) == true)
				aiStateInfo.m_MoveSignal = false;
		}
		
		// 속도 보정
		if (IsNavActive() == true && m_Player != null && m_Player.m_Ability != null)
		{
			// Unlike the Move state, speed is not set to 0 while an ultimate plays.
			NavSpeed(m_Player.m_Ability.GetTotalSpeedMax() * 0.01f);
		}
		
		ValidateNavigation();
		
		// 정지
		if (aiStateInfo.m_MoveSignal == false && IsNavActive() == false)
		{
			// 너무 멀면 기다리기
			float tarDist = (m_Player.transform.position - aiStateInfo.m_TarMovePos).magnitude;
			// Stopping more than 0.5 from the goal sets the move signal again, so the move is
			// retried. Within 0.5 the unit takes the stored rotation, plays the sync path if there
			// is one, and continues.
			if (tarDist > 0.5f)
			{
				aiStateInfo.m_MoveSignal = true;
			}
			else
			{
				SetTargetRotation(aiStateInfo.m_TarMoveRot);
				if (string.IsNullOrEmpty(aiStateInfo.m_SyncPath) == false)
				{
					SyncPlay(aiStateInfo.m_SyncPath);
				}
				DoNextAiState();
			}
		}
	}
	protected override void UpdateAi_Move()
	{
		NAiStateInfo aiStateInfo = GetAiStateInfo();
		if (aiStateInfo == null)
		{
			Debug.Log("UpdateAi_Move::aiStateInfo is null");
			return;
		}
		
		// 연출 수행
		if (IsSkillSync() == true)
		{
			if (m_Player.m_CineHandle.IsSkippable() == false)
			{
				return;
			}
			
			AniState_Social(0);
			AniState_Damage(0);
			AniState_Skill(0);
		}
		
		if (m_Player != null && m_Player.m_Ability != null &&
			m_Player.m_Ability.GetMoveEnableState() == false)
		{
			return;
		}
		
		if (aiStateInfo.m_MoveSignal == true)
		{
			if (NavMove(aiStateInfo.m_TarMovePos) == true)
				aiStateInfo.m_MoveSignal = false;
		}
		
		// 속도 보정
		if (IsNavActive() == true && m_Player != null && m_Player.m_Ability != null)
		{
			bool ulPlaying = false;
			if (NGameManager.sm_GameManager)
				ulPlaying = NGameManager.sm_GameManager.IsUltimatePlaying();
			if (ulPlaying == false)
				NavSpeed(m_Player.m_Ability.GetTotalSpeedMax() * 0.01f);
			else
				NavSpeed(0.0f);
		}
		
		ValidateNavigation();
		
		// 정지
		if (aiStateInfo.m_MoveSignal == false && IsNavActive() == false)
		{
			// 너무 멀면 기다리기
			float tarDist = (m_Player.transform.position - aiStateInfo.m_TarMovePos).magnitude;
			// Within 0.5 of the goal the state ends. Farther away, the move is reissued on the
			// next frame.
			if (tarDist > 0.5f)
			{
				aiStateInfo.m_MoveSignal = true;
			}
			else
			{
				DoNextAiState();
			}
		}
	}
	protected override void UpdateAi_Hold()
	{
		// Same periodic facing as None: a held unit keeps turning toward its first target without
		// moving. Only damage ends the hold, through OnAiNotify_OnHitDamage.
		bool thinkProc = false;
		if (NGameManager.sm_GameManager != null &&
			NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin &&
			m_Player != null && m_Player.m_Ability != null &&
			m_Player.m_Ability.GetEnableState(NBuffType.None) == true)
			thinkProc = true;
		
		if (thinkProc == true)
		{
			m_AiProcTime += Time.deltaTime;
		}
		if (m_AiProcTime > 0.2f && IsSkillSync() == false)
		{
			m_AiProcTime = 0.0f;
			
			if (m_TargetList.Count == 0)
				FindSkillApplyTarget(null, m_TargetList, m_Player.GetTeamFlag(), 1, 0.0f, null);
			
			if (m_TargetList.Count > 0)
			{
				if (m_TargetList[0] != null)
				{
					Vector3 lookDir = m_TargetList[0].transform.position - transform.position;
					if (NUtil.EqualVec(lookDir, Vector3.zero, 0.01f) == false)
					{
						lookDir.y = 0.0f;
						lookDir.Normalize();
						if (NUtil.IsLookFace(transform.forward, lookDir) == false)
							SetTargetRotation(Quaternion.LookRotation(lookDir, Vector3.up));
					}
				}
				else
				{
					m_TargetList.Clear();
				}
			}
		}
		
		if (m_CalcRot == true)
		{
			UpdateCalcRotation();
		}
	}
	
	//
	public override bool IsQueueAction()
	{
		// Reports a queued action only while an ultimate skill sync is running.
		if (IsUltimateSkillSync() == true)
		{
			return true;
		}
		
		return false;
	}
	public override bool ReserveSkill(NSkillData skillData, NPlayer tarObj, bool tarMove, Vector3 tarPos, Quaternion tarRot)
	{
		// Reserving a skill ends any wait on the current one.
		m_WaitForSkill = false;
		return base.ReserveSkill(skillData, tarObj, tarMove, tarPos, tarRot);
	}
	public override void UpdateTurnQueueRegist()
	{
		// Dead units, and units whose ability is disabled for NBuffType.None, register nothing.
		if (m_Player && m_Player.m_Ability && m_Player.m_Ability.IsAlive() == false)
		{
			return;
		}
		if (m_Player && m_Player.m_Ability && m_Player.m_Ability.GetEnableState(NBuffType.None) == false)
		{
			return;
		}
			
		// 턴큐 등록
		foreach (NSkillReserveInfo reserveInfo in m_SkillReserveInfoList)
		{
			// Reservations with None priority are skipped. The first one whose priority is higher
			// than the active skill's, or any prioritized one when no skill is active, is queued
			// and ends the call.
			if (reserveInfo.m_ReserveSkillData.m_SkillPriority == NSkillPriority.None)
			{
				continue;
			}
			if (m_ActiveSkillData != null && m_ActiveSkillData.m_SkillPriority >= reserveInfo.m_ReserveSkillData.m_SkillPriority)
			{
				continue;
			}
			
			NGameManager.sm_GameManager.AddTurnQueue(m_Player, reserveInfo.m_ReserveSkillData);
			return;
		}
		
		if (m_AiState == NAiState.AiState_None || m_AiState == NAiState.AiState_Attack)
		{
			// The base timer only runs in None or Attack state, during BattleBegin while the
			// tactical mode is not Select_None. The threshold is 5 seconds when the unit has no
			// ability.
			float maxVal = 5.0f;
			if (m_Player != null && m_Player.m_Ability != null)
			{
				maxVal = m_Player.m_Ability.GetTotalAttSecMax();
			}
				
			if (NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_BattleBegin &&
				NTacticalSystemGui.sm_Instance.TacticalMode != NTacticalSystemGui.NTacticalMode.Select_None)
				m_TurnQueueProcTime += NUtil.GameDeltaTime();
				
			// Example: with a maximum of 1.2, the base skill is queued on the first call where the
			// timer reaches 1.2. The timer then restarts at exactly 0, and any overshoot is
			// dropped.
			if (m_TurnQueueProcTime >= maxVal)
			{
				m_TurnQueueProcTime = 0;
				NGameManager.sm_GameManager.AddTurnQueue(m_Player, GetBaseSkill());
			}
		}
	}
	
	//
	public override void OnAiNotify_OnHitDamage(int adDamage, int apDamage, NPlayer attPlayer, NSkillInstance skillInst)
	{
		// Hold상태에서만 사라진다
		if ((adDamage + apDamage) > 0 && m_AiState == NAiState.AiState_Hold)
		{
			// Only a hit that deals more than 0 total damage ends Hold. Other states ignore hits
			// here.
			SetAiState_None();
		}
	}
	
	// AI 기본값 로직 (현재는 빈 틀만)
	public override void ThinkAi()
	{
	}
	public override void SetReserveBaseSkill()
	{
		// An existing reservation is pushed straight to the turn queue and nothing new is
		// reserved.
		if (m_SkillReserveInfoList.Count > 0)
		{
			NGameManager.sm_GameManager.AddTurnQueue(m_Player, m_SkillReserveInfoList[0].m_ReserveSkillData);
		}
		else
		{
			NSkillData baseSkillData = null;
			float criticalRate = 0.0f;
			if (m_Player != null && m_Player.m_Ability != null)
			{
				criticalRate = m_Player.m_Ability.GetTotalFatalChanceMax();
			}
				
			// Fatal chance is a percentage turned into a probability, so 25 gives 0.25. On success
			// the card's critical skill is used. Otherwise the active skill is cleared so
			// UpdateBaseSkill chooses a base skill afresh.
			if (NUtil.TestChance(criticalRate * 0.01f) == true)
			{
				baseSkillData = m_Player.CardInst.m_CardData.m_CriticalSkillData;
			}
			else
			{
				m_ActiveSkillData = null;
				baseSkillData = UpdateBaseSkill();
			}
				
			if (baseSkillData != null)
			{
				// 타겟 유효성 검사
				NPlayer firstTarget = null;
				if (m_TargetList.Count > 0)
				{
					// A list whose first entry is on the unit's own team is dropped, and so is a
					// list with no entry in the Live player state.
					if (m_Player.GetTeamFlag() == m_TargetList[0].GetTeamFlag())
					{
						m_TargetList.Clear();
					}
					else
					{
						bool checkRemove = false;
						for (int i = 0; i < m_TargetList.Count; i++)
						{
							if (m_TargetList[i] != null && m_TargetList[i].m_PlayerState == NPlayerState.PlayerState_Live)
							{
								checkRemove = true;
								break;
							}
						}
						if (checkRemove == false)
						{
							m_TargetList.Clear();
						}
					}
				}
				
				if (m_TargetList.Count == 0)
				{
					FindSkillApplyTarget(baseSkillData, m_TargetList, m_Player.GetTeamFlag(), 1, 0.0f, null);
					if (m_TargetList.Count > 0)
					{
						firstTarget = m_TargetList[0];
					}
				}
				else
				{
					firstTarget = m_TargetList[0];
				}
			
				if (firstTarget != null)
				{
					// The skill is reserved against the first target at its current position,
					// without movement. The base skill is also queued if the timer has already
					// reached its maximum, which resets the timer.
					ReserveSkill(baseSkillData, firstTarget, false, firstTarget.transform.position, Quaternion.identity);
				
					float maxVal = 5.0f;
					if (m_Player != null && m_Player.m_Ability != null)
					{
						maxVal = m_Player.m_Ability.GetTotalAttSecMax();
					}
					
					if (m_TurnQueueProcTime >= maxVal)
					{
						m_TurnQueueProcTime = 0;
						NGameManager.sm_GameManager.AddTurnQueue(m_Player, GetBaseSkill());
					}
				}
			}
		}
	}
	public override void InitThinkAi()
	{
		NAiData aiData = m_Player.CardInst.CardData.m_AiData;
		if (aiData == null)
		{
			return;
		}
	}

	// 
	protected virtual Vector3 FindBestArrivedPosition(NPlayer tarPlayer, Vector3 tarPivot)
	{
		// With a target, the default point lies on the line from the target toward the unit, at
		// attack range minus 0.1 plus the target's radius, unless the unit is already navigating,
		// in which case its destination is used. For example, range 1.5 and radius 0.5 put it 1.9
		// from the target.
		Vector3 defaultHitPoint = tarPivot;
		Vector3 tar_To_Me = Vector3.zero;
		if (tarPlayer != null)
		{
			tarPivot = tarPlayer.transform.position;
			tar_To_Me = m_Player.transform.position - tarPivot;
			tar_To_Me.Normalize();
			
			if (IsNavActive() == true)
			{
				defaultHitPoint = m_Navi.m_NavMeshAgent.destination;
			}
			else
			{
				defaultHitPoint = tar_To_Me * (GetAttackRange() - 0.1f + tarPlayer.GetRadius()) + tarPivot;
			}
		}
		
		// Every non-dead unit from both the deck and enemy managers, except this one, is treated
		// as an obstacle.
		List<NPlayer> playerList = new List<NPlayer>();
		if (NDeckManager.sm_Instance != null)
		{
			for (int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; i++)
			{
				if (NDeckManager.sm_Instance.m_PlayerList[i].m_Death == false &&
					NDeckManager.sm_Instance.m_PlayerList[i].m_Player != null &&
					NDeckManager.sm_Instance.m_PlayerList[i].m_Player != m_Player)
				{
					playerList.Add(NDeckManager.sm_Instance.m_PlayerList[i].m_Player);
				}
			}
		}
		
		if (NEnemyManager.sm_Instance != null)
		{
			for (int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; i++)
			{
				if (NEnemyManager.sm_Instance.m_PlayerList[i].m_Death == false &&
					NEnemyManager.sm_Instance.m_PlayerList[i].m_Player != null &&
					NEnemyManager.sm_Instance.m_PlayerList[i].m_Player != m_Player)
				{
					playerList.Add(NEnemyManager.sm_Instance.m_PlayerList[i].m_Player);
				}
			}
		}
		
		// 시계방향으로 얼마나 붙어 있는지
		float clockDist = 0.0f;
		float anticlockDist = 0.0f;
		Vector3 tarClockPos = Vector3.zero;
		Vector3 tarAnticlockPos = Vector3.zero;
		// Both directions are scanned. The one with the smaller total overlap wins, and ties go
		// anticlockwise. If neither direction found any overlap, the default point is kept.
		_GetCollionCount(playerList, true, tarPivot, defaultHitPoint, ref clockDist, ref tarClockPos);
		_GetCollionCount(playerList, false, tarPivot, defaultHitPoint, ref anticlockDist, ref tarAnticlockPos);
		if (clockDist > 0.0f || anticlockDist > 0.0f)
		{
			if (clockDist < anticlockDist)
				defaultHitPoint = tarClockPos;
			else
				defaultHitPoint = tarAnticlockPos;
		}
			
		return defaultHitPoint;
	}
	private void _GetCollionCount(List<NPlayer> playerList, bool clock, Vector3 tarPivot, Vector3 stPos, ref float clockDist, ref Vector3 bestPos)
	{
		clockDist = 0.0f;
		bestPos = stPos;
		
		// 하드코딩 : 오른손 아바타 기준
		float myRadius = 0.8f;
		float myDistance = myRadius + GetAttackRange();
		float clockRot = Mathf.Atan(myRadius / myDistance);
		
		Vector3 tar_To_Me = stPos - tarPivot;
		// The orbit radius is the start point's distance from the pivot minus 0.1. At 0 or below,
		// the scan ends with zero overlap and the start point unchanged.
		float tarDist = tar_To_Me.magnitude - 0.1f;
		if (tarDist <= 0.0f)
		{
			return;
		}
		tar_To_Me /= tarDist;
		
		// 자리 6번 검사
		int i = 0;
		// At most three candidates are tried: the start point, then one and two steps around the
		// pivot. The first free candidate is kept, otherwise the last one tried.
		int checkMaxCount = 3;
		float clockRatio = 1.0f;
		if (clock == false)
		{
			clockRatio = -1.0f;
		}
		for (; checkMaxCount > 0; checkMaxCount--)
		{		
			bool collion;
			Vector3 tarPos;
			if (i > 0)
			{
				// EulerRotation takes radians, matching the Atan result, and turns tar_To_Me about
				// the vertical axis.
				tarPos = Quaternion.EulerRotation(0.0f, clockRot * i * clockRatio, 0.0f) * tar_To_Me;
				tarPos = tarPos * tarDist + tarPivot;
			}
			else
			{
				tarPos = stPos;
			}
			
			collion = false;
			for (int j = 0; j < playerList.Count; j++)
			{
				Vector3 tarPoint = playerList[j].transform.position;
				float tarRadius = playerList[j].GetRadius();
				// Each obstacle is tested at its position and, if it is navigating, at its
				// destination. The first overlap adds its depth, radii sum minus center distance,
				// and ends that candidate. For example, radii 0.5 and 0.8 at 1.0 apart add 0.3.
				if (NUtil.CheckCircleIntersect(tarPoint, tarRadius, tarPos, myRadius) == true)
				{
					collion = true;
					clockDist += tarRadius + myRadius - (tarPoint - tarPos).magnitude;
					break;
				}
				else
				{
					// 적들의 목적지와 비교 해주기
					if (playerList[j].m_Ai.IsNavActive() == true)
					{
						tarPoint = playerList[j].m_Ai.m_Navi.m_NavMeshAgent.destination;
						tarRadius = playerList[j].GetRadius();
						if (NUtil.CheckCircleIntersect(tarPoint, tarRadius, tarPos, myRadius) == true)
						{
							collion = true;
							clockDist += tarRadius + myRadius - (tarPoint - tarPos).magnitude;
							break;
						}
					}
				}
			}
			
			// Every candidate tried becomes bestPos, so a fully blocked scan returns the farthest
			// rotation tried.
			bestPos = tarPos;
			
			if (collion == false)
			{
				break;
			}
			
			i++;
		}
	}
	
	//
	public class NAiThink
	{
		/// <summary>
		/// Holds think timers, on/off step flags for kiting, skill and evade, and a list of usable
		/// skills. It has no behavior of its own.
		/// </summary>
		public float	m_ThinkTime;
		
		public enum KitingStep
		{
			None,
			Kiting,
		}
		public KitingStep m_KitingStep;
		public float m_KiteWaitTime;
		
		public enum SkillStep
		{
			None,
			Skill,
		}
		public SkillStep m_SkillStep;
		public float m_SkillWaitTime;
		
		public enum EvadeStep
		{
			None,
			Evade,
		}
		public EvadeStep m_EvadeStep;
		public float m_EvadeWaitTime;
		
		/// <summary>
		/// Created with each instance, so the list starts empty rather than null.
		/// </summary>
		public List<NSkillData> m_UseAbleSkillList = new List<NSkillData>();
	}
	
}
