/*
 * Drives one character's combat AI on top of its NPlayer. Update calls UpdateAi, which, unless a
 * lock timer or a non-Enable player state holds it back, hands the frame to a per-state virtual
 * handler chosen by m_AiState; the base class implements only the Sync and Mecanim walk-then-act
 * states. The SetAiState_* methods switch state and fill the matching NAiStateInfo slot, and the
 * handlers consume it through its m_MoveSignal flag. Animator parameters are written to every
 * collected Animator, and a write made before any are collected is retried one fixed step later
 * after InitAi. Skill use passes through SkillPermission, a reservation list, team-manager target
 * searches and FindRationalSkillTarget's per-flag target choice.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

/// <summary>
/// Unity adds an NPlayer when this component is added, but nothing in this class assigns m_Player,
/// so it has to be set from outside before the AI runs.
/// </summary>
[RequireComponent(typeof(NPlayer))]
public class NAiBase : MonoBehaviour
{
    /// <summary>
    /// Per-state scratch data, one instance per NAiState value in m_AiStateInfoList. m_MoveSignal
    /// marks a move that the state's handler has not yet started, and the position and rotation are
    /// where to go and how to face on arrival.
    /// </summary>
    public class NAiStateInfo
    {
        public bool m_MoveSignal = false;
        public Vector3 m_TarMovePos = Vector3.zero;
        public Quaternion m_TarMoveRot = Quaternion.identity;

        /// <summary>
        /// Holds the cutscene path for the Sync state, but SetAiState_Mecanim stores the animator
        /// integer parameter name in it instead.
        /// </summary>
        public string m_SyncPath;
        /// <summary>
        /// Value UpdateAi_Mecanim writes to the parameter named by m_SyncPath on arrival.
        /// </summary>
        public int m_MecanimInt;
    }

    /// <summary>
    /// One queued skill use. It holds the skill, an optional target that OnAiNotify_TurnQueueAction
    /// turns into a one-element list, and the move flag, position and rotation that
    /// ExcuteReserveSkill forwards to SetAiState_Skill.
    /// </summary>
    public class NSkillReserveInfo
    {
        protected NPlayer m_ReserveTargetObj;
        public NSkillData m_ReserveSkillData = null;

        public bool m_TarMove = false;
        public Vector3 m_TarPos = Vector3.zero;
        public Quaternion m_TarRot = Quaternion.identity;

        public NPlayer ReserveTargetObj
        {
            get { return m_ReserveTargetObj; }
            set { m_ReserveTargetObj = value; }
        }
    }

    /// <summary>
    /// Indexed by (int)NAiState and sized to AiState_Max in Awake. The SetAiState_* and UpdateAi_*
    /// methods index it directly, so Awake must have run before any of them is called.
    /// </summary>
    protected NAiStateInfo[] m_AiStateInfoList = null;

    public NPlayer m_Player = null;
    public NNaviBase m_Navi = null;
    [HideInInspector]
    public Animator[] m_Animators = null;

    protected NAiState m_AiState = NAiState.AiState_None;
    public NAiState AiState { get { return m_AiState; } }

    /// <summary>
    /// Fallback state that DoNextAiState enters, for example after ValidateNavigation finds the
    /// character stuck. Only Hold and Move are honoured there; any other value resolves to None.
    /// </summary>
    protected NAiState m_NextAiState = NAiState.AiState_None;
    public NAiState NextAiState { get { return m_NextAiState; } }

    [HideInInspector]
    public int m_LastBaseSkillIdx = 0;

    [HideInInspector]
    public NSkillData m_ActiveSkillData;
    /// <summary>
    /// Current targets of the attack or skill. The SetAiState_* methods replace its contents and
    /// FindSkillApplyTarget refills it in place. Opposing characters read it in _Util_InDanger to
    /// learn whether this character is aimed at.
    /// </summary>
    public List<NPlayer> m_TargetList = null;

    protected float m_AiProcTime;
    /// <summary>
    /// Cooldown in game seconds between the chance rolls of the AfterBase, Evade and OnHit
    /// auto-skill branches. FindRationalSkillTarget counts it down, and a failed roll sets it to a
    /// random 0.5 to 1.0 second value, or 0.5 to 1.5 for OnHit.
    /// </summary>
    protected float m_RelationProcTime;

    /// <summary>
    /// Together with m_InvalidateNavTime this forms ValidateNavigation's stuck detector: the
    /// position seen at the previous check, and how long the character has stayed within 0.01 of it
    /// while navigating.
    /// </summary>
    protected Vector3 m_LastMovePos = Vector3.zero;
    protected float m_InvalidateNavTime = 0.0f;

    /// <summary>
    /// Destination used when DoNextAiState resumes a Move.
    /// </summary>
    protected Vector3 m_NextMovePos = Vector3.zero;
    public Vector3 NextMovePos
    {
        get { return m_NextMovePos; }
        set { m_NextMovePos = value; }
    }

    /// <summary>
    /// Pending turn armed by SetTargetRotation. The Attack, AttackMove, Move, Sync, Mecanim, Hold
    /// and Skill entries cancel it; SetAiState_None and SetAiState_ImmediatelySkill leave it as it
    /// is.
    /// </summary>
    protected bool m_CalcRot = false;
    protected Quaternion m_CalcRotation;

    /// <summary>
    /// Controllers the animators had before the first SetAnimatorController call. They are captured
    /// once so that RecoverAnimatorController can put them back.
    /// </summary>
    protected List<RuntimeAnimatorController> m_AnimatorControllerList = null;

    /// <summary>
    /// Pending reserved skill uses, oldest first. ReserveSkill clears the list before adding, so
    /// that path leaves at most one entry. A skill in this list is refused by SkillPermission with
    /// Reserve, so it can only run through ExcuteReserveSkill or the turn-queue action.
    /// </summary>
    protected List<NSkillReserveInfo> m_SkillReserveInfoList = new List<NSkillReserveInfo>();
    public List<NSkillReserveInfo> SkillReserveInfoList
    {
        get { return m_SkillReserveInfoList; }
    }

    protected float m_LockAiTime = 0.0f;
    /// <summary>
    /// While positive, UpdateAi only counts this down by Time.deltaTime and skips the state machine
    /// for that frame.
    /// </summary>
    public float LockAiTime
    {
        get { return m_LockAiTime; }
        set { m_LockAiTime = value; }
    }

    protected bool m_LockUltimate = false;
    public bool LockUltimate
    {
        get { return m_LockUltimate; }
        set { m_LockUltimate = value; }
    }

    protected bool m_LockSkillAttack = false;
    /// <summary>
    /// When set, SkillPermission fails every skill whose type is not Base, so base attacks still go
    /// through.
    /// </summary>
    public bool LockSkillAttack
    {
        get { return m_LockSkillAttack; }
        set { m_LockSkillAttack = value; }
    }

    protected bool m_LockBaseAttack = false;
    public bool LockBaseAttack
    {
        get { return m_LockBaseAttack; }
        set { m_LockBaseAttack = value; }
    }

    /// <summary>
    /// Creates every state slot up front so the state methods can index the array without null
    /// checks. A target list already assigned in the inspector is kept rather than replaced.
    /// </summary>
    protected virtual void Awake()
    {
        m_AiStateInfoList = new NAiStateInfo[(int)NAiState.AiState_Max];
        for (int i = 0; i < m_AiStateInfoList.Length; ++i)
        {
            m_AiStateInfoList[i] = new NAiStateInfo();
        }

        if (m_TargetList == null)
        {
            m_TargetList = new List<NPlayer>();
        }        
    }

    /// <summary>
    /// InitAi runs here, after every Awake, so animators on child objects exist when they are
    /// collected.
    /// </summary>
    protected virtual void Start()
    {
        InitAi();
    }

    protected virtual void Update()
    {
        UpdateAi();
    }

    public virtual void TurnUpdate()
    {

    }

    /// <summary>
    /// Raising the Move slot's signal makes a character that was disabled mid-move issue its
    /// destination again on its next update. OnEnable runs before Start, so m_Animators may still
    /// be empty and AniState_Death then falls back to its deferred coroutine.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (m_AiState == NAiState.AiState_Move)
        {
            NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Move];
            info.m_MoveSignal = true;
        }

        if (m_Player.m_PlayerState == NPlayerState.Disable)
        {
            AniState_Death(true);
        }
    }

    /// <summary>
    /// Seeds m_LastBaseSkillIdx randomly from the card's base skill count, then lets the navigator
    /// build its own state for this player. Without a card or base skill array, the previous index
    /// is kept.
    /// </summary>
    public virtual void BuildAi(NCardInstance cardInst)
    {
        if (cardInst != null && cardInst.m_CardData != null && cardInst.m_CardData.m_BaseSkillDatas != null)
        {
            m_LastBaseSkillIdx = UnityEngine.Random.RandomRange(0, cardInst.m_CardData.m_BaseSkillDatas.Length - 1);
        }

        if (m_Navi != null)
        {
            m_Navi.BuildAi(m_Player);
        }
        
    }

    public virtual void UpdateTurnQueueRegist()
    {
        
    }

    /// <summary>
    /// Returns null rather than throwing when the array is not built yet or the state is at or past
    /// AiState_Max.
    /// </summary>
    public NAiStateInfo GetAiStateInfo(NAiState aiState)
    {
        if (m_AiStateInfoList != null && (int)aiState < m_AiStateInfoList.Length)
        {
            return m_AiStateInfoList[(int)aiState];
        }

        return null;
    }

    /// <summary>
    /// Same guarded lookup, for the current m_AiState.
    /// </summary>
    public NAiStateInfo GetAiStateInfo()
    {
        if (m_AiStateInfoList != null && (int)m_AiState < m_AiStateInfoList.Length)
        {
            return m_AiStateInfoList[(int)m_AiState];
        }

        return null;
    }

    /// <summary>
    /// Only records the fallback state; nothing changes until DoNextAiState runs.
    /// </summary>
    public virtual void SetAiState_Next(NAiState aiState)
    {
        m_NextAiState = aiState;        
    }

    /// <summary>
    /// Arms a gradual turn that UpdateCalcRotation carries out. The base UpdateAi never calls
    /// UpdateCalcRotation, so a subclass handler has to call it each frame for the turn to happen.
    /// </summary>
    public void SetTargetRotation(Quaternion rotDegree)
    {
        m_CalcRot = true;
        m_CalcRotation = rotDegree;
    }

    /// <summary>
    /// Each call rotates by angular speed times frame time times the factor from
    /// NUtil.GetClosekWiseFace. For example, speed 120 at a deltaTime of 0.02 gives a step of 2.4
    /// before that factor. The pending turn ends once NUtil.RotateFaceUp reports that the target
    /// rotation was reached.
    /// </summary>
    protected void UpdateCalcRotation()
    {
        float fAngularSpeed = 100.0f;
        if (m_Navi != null)
        {
            fAngularSpeed = m_Navi.GetAngularSpeed();
        }

        float fCheck = NUtil.GetClosekWiseFace(transform.rotation, m_CalcRotation);
        if (NUtil.RotateFaceUp(transform, m_CalcRotation, fAngularSpeed * Time.deltaTime * fCheck))
        {
            m_CalcRot = false;
        }
    }

    protected virtual void UpdateAi()
    {
        // A lock uses up the whole frame. For example, LockAiTime 0.5 at 60 fps holds the AI for
        // about 30 frames, and no state handler runs or consumes its signal in that time.
        if (m_LockAiTime > 0.0f)
        {
            m_LockAiTime -= Time.deltaTime;
            return;
        }

        // A dead or disabled character stays frozen in its current state. A null m_Player passes
        // this check and the handlers then run.
        if (m_Player != null && m_Player.m_PlayerState != NPlayerState.Enable)
        {
            return;
        }

        switch (m_AiState)
        {            
            case NAiState.AiState_None:
                UpdateAi_None();
                break;

            case NAiState.AiState_Move:
                UpdateAi_Move();
                break;

            case NAiState.AiState_Attack:
                UpdateAi_Attack();
                break;

            case NAiState.AiState_AttackMove:
                UpdateAi_AttackMove();
                break;

            case NAiState.AiState_Hold:
                UpdateAi_Hold();
                break;

            case NAiState.AiState_Skill:
                UpdateAi_Skill();
                break;

            case NAiState.AiState_Sync:
                UpdateAi_Sync();
                break;

            case NAiState.AiState_Mecanim:
                UpdateAi_Mecanim();
                break;
        }        
    }

    /// <summary>
    /// Per-state hooks for subclasses. The base class leaves None, Move, Attack, AttackMove, Hold
    /// and Skill empty, so a plain NAiBase only acts in the Sync and Mecanim states.
    /// </summary>
    protected virtual void UpdateAi_None()
    {
        
    }

    protected virtual void UpdateAi_Move()
    {
        
    }

    protected virtual void UpdateAi_Attack()
    {
        
    }

    protected virtual void UpdateAi_AttackMove()
    {
        
    }

    protected virtual void UpdateAi_Hold()
    {
        
    }

    protected virtual void UpdateAi_Skill()
    {
        
    }

    /// <summary>
    /// Runs in two phases keyed on m_MoveSignal. While it is set, the method waits for any skill
    /// animation or skill cutscene to finish, then starts navigation and clears the flag. After
    /// that it refreshes the nav speed every frame, and once navigation is no longer active it
    /// stops, snaps to the target rotation, plays the cutscene and returns to None.
    /// </summary>
    protected virtual void UpdateAi_Sync()
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Sync];
        if (info.m_MoveSignal)
        {
            // 스킬연출이 종료될때까지 기다리고, 이동을 한다.
            if (!IsSkillSync())
            {
                // The flag is cleared whether or not SetDestination accepted the target, so a
                // rejected path reaches the arrival branch on the next frame, because navigation
                // is then inactive.
                NavMove(info.m_TarMovePos);
                info.m_MoveSignal = false;
            }
        }
        else
        {
            if (m_Player != null && m_Player.m_Ability != null)
            {
                // Total max speed times 0.01 is handed to NavSpeed; for example 350 becomes 3.5.
                // NavSpeed also rescales the animators from this value.
                NavSpeed(m_Player.m_Ability.GetTotalSpeedMax(null) * 0.01f);
            }

            // Arrival is detected only by the navigator reporting that it is inactive. Without a
            // navigator this happens at once.
            if (!info.m_MoveSignal && !IsNavActive())
            {
                if (m_Navi)
                {
                    m_Navi.Stop();
                }

                // The rotation is set on the player's transform before the cutscene starts, so the
                // cutscene plays from the requested facing.
                m_Player.transform.rotation = info.m_TarMoveRot;
                SyncPlay(info.m_SyncPath);

                SetAiState_None();
            }
        }
    }

    /// <summary>
    /// Follows the same walk-then-act pattern as UpdateAi_Sync, with two differences. The signal is
    /// cleared only once navigation actually reports active, so a rejected destination is retried
    /// every frame. On arrival it sets an integer animator parameter instead of playing a cutscene.
    /// </summary>
    public virtual void UpdateAi_Mecanim()
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Mecanim];
        if (info.m_MoveSignal)
        {
            // 스킬연출이 종료될때까지 기다리고, 이동을 한다.
            if (!IsSkillSync())
            {
                NavMove(info.m_TarMovePos);
                if(IsNavActive())
                    info.m_MoveSignal = false;
            }
        }
        else
        {
            if(m_Player != null && m_Player.m_Ability != null)
            {
                NavSpeed(m_Player.m_Ability.GetTotalSpeedMax(null) * 0.01f);
            }

            if (!info.m_MoveSignal && !IsNavActive())
            {
                // NavStop(true) also zeroes the speed parameter, so the locomotion blend ends
                // before the action parameter is written.
                NavStop(true);

                m_Player.transform.rotation = info.m_TarMoveRot;
                AniState_Integer(info.m_SyncPath, info.m_MecanimInt);

                SetAiState_None();
            }
        }
    }

    /// <summary>
    /// Resets the stuck detector to the current position and collects the animators again. Each
    /// deferred animator coroutine calls this, so animators that appear later are picked up, and
    /// the stuck timer is reset as a side effect.
    /// </summary>
    public virtual void InitAi()
    {
        m_LastMovePos = transform.position;
        m_InvalidateNavTime = 0.0f;

        m_Animators = GetComponentsInChildren<Animator>();
    }

    /// <summary>
    /// Plays the cutscene at unit scale and speed 1 through the player's cutscene handle. It does
    /// nothing without a handle.
    /// </summary>
    public void SyncPlay(string syncPath)
    {
        if (m_Player != null && m_Player.m_CineHandle != null)
        {
            m_Player.m_CineHandle.PlayCine(syncPath, Vector3.one, 1.0f, true);
        }
    }

    /// <summary>
    /// Besides stopping the cutscene, it zeroes skill_Idx and forces the idle state so the animator
    /// does not stay on the skill pose. The animator reset also runs when there is no cutscene
    /// handle.
    /// </summary>
    public void SyncStop()
    {
        if (m_Player != null)
        {
            if (m_Player.m_CineHandle != null)
            {
                m_Player.m_CineHandle.StopCine();
            }
            AniState_Skill(0);
            PlayAniState("idle");
        }
    }

    /// <summary>
    /// Returns whether the navigator accepted the destination. It returns false when the player is
    /// not Enable or there is no navigator. m_Player is read first, so it must be set.
    /// </summary>
    public bool NavMove(Vector3 tarPos)
    {
        if (m_Player.m_PlayerState != NPlayerState.Enable)
        {
            return false;
        }

        if (m_Navi)
        {
            return m_Navi.SetDestination(tarPos);
        }

        return false;
    }

    /// <summary>
    /// Delays NavStop until after the next fixed update.
    /// </summary>
    public IEnumerator NavStopCo(bool updateFlag = true)
    {
        yield return new WaitForFixedUpdate();
        NavStop(updateFlag);
        yield break;
    }

    public void NavPosition(Vector3 pos)
    {
        if (m_Navi)
        {
            m_Navi.NavPosition(pos);
        }
    }

    /// <summary>
    /// With updateFlag set, the speed parameter is also zeroed. Pass false to halt movement while
    /// leaving the current locomotion parameter alone.
    /// </summary>
    public void NavStop(bool updateFlag = true)
    {
        if (m_Navi)
        {
            m_Navi.Stop();

            if (updateFlag)
            {
                AniState_Speed(0.0f);
            }
        }
    }

    /// <summary>
    /// Sets the navigation speed and derives one animation speed from it, which is used both as the
    /// speed parameter and as Animator.speed.
    /// </summary>
    public void NavSpeed(float speed)
    {
        if (m_Navi)
        {
            m_Navi.SetSpeed(speed);
        }

        // The reference speed is 4 when there is no ability. Otherwise it is the ability's
        // GetSpeedMax scaled by 0.01, while callers in this class pass a value derived from
        // GetTotalSpeedMax.
        float fMaxAniSpeed = 4.0f;
        if(m_Player.m_Ability != null)
            fMaxAniSpeed = m_Player.m_Ability.GetSpeedMax() * 0.01f;

        // For example, speed 5 against a reference of 4 gives a ratio of 1.25, which lies inside
        // the 0.1 to 2.0 clamp, so 1.25 is used. Speed 0 still yields 0.1, so the animators keep
        // moving slowly.
        float fRatio = speed / fMaxAniSpeed;
        float aniSpeed = Mathf.Clamp(fRatio, 0.1f, 2.0f);
        // These two calls go through m_Player.m_Ai rather than this, so they affect whichever AI
        // component the player references.
        m_Player.m_Ai.AniState_Speed(aniSpeed);

        m_Player.m_Ai.SetAniSacle(aniSpeed);
    }

    /// <summary>
    /// Returns false without a navigator, which makes the Sync and Mecanim states treat the move as
    /// already finished.
    /// </summary>
    public bool IsNavActive()
    {
        if (m_Navi)
        {
            return m_Navi.IsNavActive();
        }

        return false;
    }

    /// <summary>
    /// Stuck detector meant to be called repeatedly. If the character has moved less than 0.01
    /// since the previous call, and that has lasted more than 0.5 game seconds while navigating, it
    /// stops and enters m_NextAiState.
    /// </summary>
    public void ValidateNavigation()
    {
        // Outside BattleBegin it returns before m_LastMovePos is updated, so the first check in
        // battle compares against an older position. Without a game manager the check always runs.
        if (NGameManager.sm_GameManager != null)
        {
            if (NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
            {
                return;
            }
        }

        // Characters with zero speed are never treated as stuck. m_Player.m_Ability is
        // dereferenced here without a check.
        if (!IsNavActive() || m_Player.m_Ability.GetTotalSpeedMax(null) == 0.0f)
        {
            return;
        }

        Vector3 offset = m_LastMovePos - transform.position;
        // The timer adds NUtil.GameDeltaTime per call. For example, at 0.02 per call, 26
        // motionless calls reach 0.52 and trigger. Any movement beyond 0.01 resets the timer to
        // zero.
        if (NUtil.EqualVec(offset, Vector3.zero, 0.01f))
        {
            m_InvalidateNavTime += NUtil.GameDeltaTime();
        }
        else
        {
            m_InvalidateNavTime = 0.0f;
        }

        if (m_InvalidateNavTime > 0.5f)
        {
            // The timer is reset before DoNextAiState so the next state starts clean.
            m_InvalidateNavTime = 0.0f;
            NavStop(true);
            DoNextAiState();
        }

        m_LastMovePos = transform.position;
    }

    /// <summary>
    /// Deferred retry: wait one fixed step, collect the animators again, then call PlayAniState. If
    /// still no animators are found, PlayAniState starts this coroutine again, so the retry repeats
    /// every fixed step until animators exist.
    /// </summary>
    IEnumerator PlayAniStateCo(string stateName, int layer = 0, float normal = 0.0f)
    {
        yield return new WaitForFixedUpdate();
        InitAi();
        PlayAniState(stateName, layer, normal);
        yield return null;
    }

    /// <summary>
    /// Plays the state on every animator at the given layer and normalized time. Null entries are
    /// skipped.
    /// </summary>
    public void PlayAniState(string stateName, int layer = 0, float normal = 0.0f)
    {
        if(m_Animators == null || m_Animators.Length == 0)
        {
            this.StartCoroutine(PlayAniStateCo(stateName, layer, normal));
            return;
        }

        for(int i = 0;  i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                m_Animators[i].Play(stateName, layer, normal);
            }
        }
    }

    /// <summary>
    /// Restores the saved controllers only when the saved count equals the animator count.
    /// SetAnimatorController skips null animators when saving, so a null slot makes the counts
    /// differ and nothing is restored. The list starts null, so call this only after
    /// SetAnimatorController has created it.
    /// </summary>
    public void RecoverAnimatorController()
    {
        if (m_AnimatorControllerList.Count == m_Animators.Length)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
            {
                m_Animators[i].runtimeAnimatorController = m_AnimatorControllerList[i];
                m_Animators[i].playbackTime = 0;
            }
        }
    }

    /// <summary>
    /// Swaps every non-null animator to a single controller and rewinds its playback time. The
    /// originals are saved first.
    /// </summary>
    public void SetAnimatorController(RuntimeAnimatorController aniCont)
    {
        if (m_Animators == null || m_Animators.Length == 0)
        {
            this.StartCoroutine(SetAnimatorControllerCo(aniCont));
            return;
        }

        if (m_AnimatorControllerList == null)
        {
            m_AnimatorControllerList = new List<RuntimeAnimatorController>();
        }

        // The originals are saved only while the list is empty, so a second swap does not
        // overwrite them with the controller that was swapped in.
        if (m_AnimatorControllerList.Count == 0)
        {
            for (int i = 0; i < m_Animators.Length; ++i)
            {
                if (m_Animators[i] != null)
                {
                    m_AnimatorControllerList.Add(m_Animators[i].runtimeAnimatorController);
                }
            }
        }

        for (int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                m_Animators[i].runtimeAnimatorController = aniCont;
                m_Animators[i].playbackTime = 0;
            }
        }
    }

    /// <summary>
    /// Same deferred wait, InitAi and retry pattern as PlayAniStateCo.
    /// </summary>
    IEnumerator SetAnimatorControllerCo(RuntimeAnimatorController aniCont)
    {
        yield return new WaitForFixedUpdate();
        InitAi();
        SetAnimatorController(aniCont);
        yield return null;
    }

    /// <summary>
    /// These wrappers each fix one animator parameter name and write it to all animators through
    /// the generic setters.
    /// </summary>
    public void AniState_Stand(int state = 0)
    {
        AniState_Integer("stand", state);
    }

    public void AniState_Speed(float state)
    {
        AniState_Float("speed", state);
    }

    public void AniState_Death(bool state)
    {
        AniState_Bool("death", state);
    }

    public void AniState_Skill(int state)
    {        
        AniState_Integer("skill_Idx", state);
    }

    public void AniState_Damage(int state)
    {        
        AniState_Integer("damage_Idx", state);
    }

    public void AniState_Social(int state)
    {
        AniState_Integer("social_Idx", state);
    }

    /// <summary>
    /// Stun and recovery share damage_Idx: true writes AN_Damage_Stun, and false writes AN_Damage
    /// rather than zero.
    /// </summary>
    public void AniState_Stun(bool stun)
    {
        if (stun)
        {
            AniState_Integer("damage_Idx", (int)NAniState_Damage.AN_Damage_Stun);
        }
        else
        {
            AniState_Integer("damage_Idx", (int)NAniState_Damage.AN_Damage);
        }
    }

    /// <summary>
    /// Deferred versions of the setters. Each one waits a fixed step, calls InitAi and calls its
    /// setter again.
    /// </summary>
    IEnumerator AniState_BoolCo(string stateName, bool state)
    {
        yield return new WaitForFixedUpdate();
        InitAi();
        AniState_Bool(stateName, state);
        yield return null;
    }

    IEnumerator AniState_FloatCo(string stateName, float state)
    {
        yield return new WaitForFixedUpdate();
        InitAi();
        AniState_Float(stateName, state);
        yield return null;
    }

    IEnumerator AniState_IntegerCo(string stateName, int state)
    {        
        yield return new WaitForFixedUpdate();
        InitAi();
        AniState_Integer(stateName, state);
        yield return null;
    }

    /// <summary>
    /// Unlike the bool and float setters, this one schedules a retry only while the component is
    /// active and enabled, because Unity refuses to start a coroutine on an inactive object.
    /// Otherwise the value is dropped.
    /// </summary>
    public void AniState_Integer(string stateName, int state)
    {        
        if(m_Animators == null || m_Animators.Length == 0)
        {
            if (isActiveAndEnabled)
            {
                this.StartCoroutine(AniState_IntegerCo(stateName, state));
            }
            return;
        }

        for(int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                m_Animators[i].SetInteger(stateName, state);
            }
        }
    }

    /// <summary>
    /// Returns the first non-zero value across the animators, or 0 when every value is zero, the
    /// object is inactive or no animators are collected. For example, values 0, 3 and 5 return 3.
    /// </summary>
    public int AniState_Integer(string stateName)
    {
        if(!gameObject.activeSelf || m_Animators == null)
        {
            return 0;
        }

        int state = 0;
        for(int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                state = m_Animators[i].GetInteger(stateName);
            }

            if (state != 0)
            {
                break;
            }
        }
        return state;
    }

    public void AniState_Bool(string stateName, bool state)
    {
        if(m_Animators == null || m_Animators.Length == 0)
        {
            this.StartCoroutine(AniState_BoolCo(stateName, state));
            return;
        }

        for(int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                m_Animators[i].SetBool(stateName, state);
            }
        }        
    }

    public void AniState_Float(string stateName, float state)
    {
        if(m_Animators == null || m_Animators.Length == 0)
        {
            this.StartCoroutine(AniState_FloatCo(stateName, state));
            return;
        }

        for(int i = 0; i < m_Animators.Length; i++)
        {
            if(m_Animators[i] != null)
            {
                m_Animators[i].SetFloat(stateName, state);
            }
        }
    }

    /// <summary>
    /// Reads only the first slot, because the loop breaks after index 0. A null first animator
    /// yields 0.0.
    /// </summary>
    public float AniState_Float(string stateName)
    {
        if (!gameObject.activeSelf || m_Animators == null)
        {
            return 0.0f;
        }

        float state = 0.0f;
        for (int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                state = m_Animators[i].GetFloat(stateName);
            }
            break;
        }
        return state;
    }

    /// <summary>
    /// Same single-slot read as the float getter; a null first animator yields false.
    /// </summary>
    public bool AniState_Bool(string stateName)
    {
        if(!gameObject.activeSelf || m_Animators == null)
        {
            return false;
        }

        bool state = false;
        for (int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                state = m_Animators[i].GetBool(stateName);
            }
            break;
        }
        return state;
    }

    /// <summary>
    /// Negative scales become 0, which pauses the animators. The value is written to Animator.speed
    /// on every non-null entry.
    /// </summary>
    public void SetAniSacle(float aniScale)
    {
        if(m_Animators == null)
        {
            return;
        }

        if(aniScale < 0.0f)
        {
            aniScale = 0.0f;
        }

        for(int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                m_Animators[i].speed = aniScale;
            }
        }
    }

    /// <summary>
    /// Returns the speed of the first non-null animator, or 1 when there is none.
    /// </summary>
    public float GetAniSacle()
    {
        if(m_Animators == null)
        {
            return 1.0f;
        }

        for(int i = 0; i < m_Animators.Length; ++i)
        {
            if(m_Animators[i] != null)
            {
                return m_Animators[i].speed;
            }
        }
        return 1.0f;
    }

    /// <summary>
    /// Idle reset: stops navigation with the speed parameter zeroed, drops the active skill and
    /// restores the animation speed to 1. Targets, m_CalcRot and m_NextAiState keep their values.
    /// </summary>
    public virtual bool SetAiState_None()
    {
        m_AiState = NAiState.AiState_None;

        NavStop();

        m_ActiveSkillData = null;
        m_AiProcTime = 0.0f;
        SetAniSacle(1.0f);

        m_InvalidateNavTime = 0.0f;

        return true;   
    }

    /// <summary>
    /// Move resumes toward NextMovePos. Only SetAiState_Hold clears m_NextAiState, so repeated
    /// stalls in Move keep re-entering Move.
    /// </summary>
    public virtual void DoNextAiState()
    {
        switch(m_NextAiState)
        {
            case NAiState.AiState_Hold:
                SetAiState_Hold();
                break;

            case NAiState.AiState_Move:
                SetAiState_Move(NextMovePos);
                break;

            default:
                SetAiState_None();
                break;
        }
    }

    /// <summary>
    /// Enters Attack with the given skill. A null or empty target list keeps the previous
    /// m_TargetList, and null entries are skipped. The Attack slot's signal is raised for the
    /// subclass handler; no navigation starts here.
    /// </summary>
    public virtual bool SetAiState_Attack(NSkillData skillData, List<NPlayer> tarObjList)
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Attack];

        m_AiState = NAiState.AiState_Attack;

        m_ActiveSkillData = skillData;
        
        if (tarObjList != null && tarObjList.Count > 0)
        {
            m_TargetList.Clear();
            foreach (NPlayer tarObj in tarObjList)
            {
                if (tarObj != null)
                {
                    m_TargetList.Add(tarObj);
                }
            }
        }
        
        info.m_MoveSignal = true;

        m_CalcRot = false;
        SetAniSacle(1.0f);

        m_InvalidateNavTime = 0.0f;

        return true;        
    }

    /// <summary>
    /// Clears the targets and arms the AttackMove slot with the destination for the subclass
    /// handler to pursue.
    /// </summary>
    public virtual bool SetAiState_AttackMove(Vector3 tarPos)
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_AttackMove];

        m_AiState = NAiState.AiState_AttackMove;
        m_ActiveSkillData = null;

        m_TargetList.Clear();
        info.m_MoveSignal = true;
        info.m_TarMovePos = tarPos;

        m_CalcRot = false;
        SetAniSacle(1.0f);

        m_InvalidateNavTime = 0.0f;

        return true;
    }

    /// <summary>
    /// Unlike AttackMove, it keeps m_TargetList, so a move can carry the current targets along.
    /// </summary>
    public virtual bool SetAiState_Move(Vector3 tarPos)
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Move];

        m_AiState = NAiState.AiState_Move;
        m_ActiveSkillData = null;

        info.m_MoveSignal = true;
        info.m_TarMovePos = tarPos;

        m_CalcRot = false;
        SetAniSacle(1.0f);

        m_InvalidateNavTime = 0.0f;

        return true;
    }

    /// <summary>
    /// Arms UpdateAi_Sync: walk to tarPos once any skill in progress ends, face tarRot, then play
    /// the cutscene at syncPath.
    /// </summary>
    public virtual bool SetAiState_Sync(Vector3 tarPos, Quaternion tarRot, string syncPath)
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Sync];

        m_AiState = NAiState.AiState_Sync;
        m_ActiveSkillData = null;

        m_TargetList.Clear();
        info.m_MoveSignal = true;
        info.m_TarMovePos = tarPos;
        info.m_TarMoveRot = tarRot;

        info.m_SyncPath = syncPath;

        m_CalcRot = false;
        SetAniSacle(1.0f);
        m_InvalidateNavTime = 0.0f;
        
        return true;
    }

    /// <summary>
    /// The parameter name goes into m_SyncPath; UpdateAi_Mecanim writes intValue to it on arrival.
    /// </summary>
    public virtual bool SetAiState_Mecanim(Vector3 tarPos, Quaternion tarRot, string paramName, int intValue)
    {
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Mecanim];

        m_AiState = NAiState.AiState_Mecanim;
        m_ActiveSkillData = null;

        m_TargetList.Clear();
        info.m_MoveSignal = true;
        info.m_TarMovePos = tarPos;
        info.m_TarMoveRot = tarRot;

        info.m_SyncPath = paramName;
        info.m_MecanimInt = intValue;

        m_CalcRot = false;
        SetAniSacle(1.0f);
        m_InvalidateNavTime = 0.0f;

        return true;
    }

    /// <summary>
    /// The only state entry that resets m_NextAiState to None, so a stall after holding falls back
    /// to None rather than to Hold.
    /// </summary>
    public virtual bool SetAiState_Hold()
    {
        m_AiState = NAiState.AiState_Hold;
        m_NextAiState = NAiState.AiState_None;

        NavStop();
     
        m_ActiveSkillData = null;
        m_TargetList.Clear();

        m_CalcRot = false;
        SetAniSacle(1.0f);
        m_InvalidateNavTime = 0.0f;

        return true;        
    }

    /// <summary>
    /// Fires a skill without changing m_AiState. It checks permission, takes the targets from the
    /// list or searches for them, calls OnSkill, and then writes the skill's mecanim value to
    /// skill_Idx to start the animation.
    /// </summary>
    public virtual NSkillPermission SetAiState_ImmediatelySkill(NSkillData skillData, List<NPlayer> tarObjList)
    {
        // On refusal, OnSkill receives the failing code, and none of those codes spends mana or
        // HP.
        NSkillPermission rtnState = SkillPermission(skillData);
        if (rtnState != NSkillPermission.SkillPermission_Success)
        {
            OnSkill(rtnState, skillData);
            return rtnState;
        }

        m_ActiveSkillData = skillData;

        if (m_ActiveSkillData == null)
        {
            return NSkillPermission.SkillPermission_Fail;
        }

        // A non-null list replaces the targets verbatim, even when it is empty or contains nulls.
        // Only a null list triggers FindSkillApplyTarget, with its default cap of 1, into
        // m_Player.m_Ai.m_TargetList.
        if (tarObjList != null)
        {
            m_TargetList.Clear();
            foreach (NPlayer tarObj in tarObjList)
            {
                m_TargetList.Add(tarObj);
            }            
        }
        else
        {
            FindSkillApplyTarget(m_ActiveSkillData, m_Player.m_Ai.m_TargetList, m_Player.GetTeamFlag());
        }

        // OnSkill is called before skill_Idx is written below, and its cost branch compares
        // against whatever skill_Idx holds at this moment.
        OnSkill(rtnState, skillData);

        AniState_Skill(m_ActiveSkillData.GetMecanim(0));

        return NSkillPermission.SkillPermission_Success;        
    }

    /// <summary>
    /// Enters the Skill state once permission passes. The slot stores m_MoveSignal as the inverse
    /// of tarMove, so it is true when no move to tarPos was requested, and the subclass Skill
    /// handler interprets it. Targets are always cleared, then copied from a non-empty list.
    /// </summary>
    public virtual NSkillPermission SetAiState_Skill(NSkillData skillData, List<NPlayer> tarObjList, bool tarMove, Vector3 tarPos, Quaternion tarRot)
    {        
        NAiStateInfo info = m_AiStateInfoList[(int)NAiState.AiState_Skill];

        NSkillPermission rtnState = SkillPermission(skillData);
        if (rtnState != NSkillPermission.SkillPermission_Success)
        {
            OnSkill(rtnState, skillData);
            return rtnState;
        }

        m_AiState = NAiState.AiState_Skill;

        m_ActiveSkillData = skillData;

        m_CalcRot = false;

        info.m_MoveSignal = !tarMove;
        info.m_TarMovePos = tarPos;
        info.m_TarMoveRot = tarRot;

        m_TargetList.Clear();
        if (tarObjList != null && tarObjList.Count > 0)
        {
            m_TargetList.Clear();
            foreach (NPlayer tarObj in tarObjList)
            {
                m_TargetList.Add(tarObj);
            }
        }

        return NSkillPermission.SkillPermission_Success;
    }

    /// <summary>
    /// Convenience overload: no targets, no move, and the player's current position and rotation.
    /// </summary>
    public NSkillPermission SetAiState_Skill(NSkillData skillData)
    {
        return SetAiState_Skill(skillData, null, false, m_Player.transform.position, m_Player.transform.rotation);
    }

    public virtual void OnPostSkill(NSkillData skillData)
    {

    }

    /// <summary>
    /// Only the Success case does any work. When skill_Idx already equals the skill's m_Mecanim0,
    /// it spends mana clamped at zero, spends HP without killing, and tells the skill inventory the
    /// skill was used.
    /// </summary>
    public virtual void OnSkill(NSkillPermission rtn, NSkillData skillData, CinemaDirector.Cutscene cutScene = null)
    {
        switch(rtn)
        {
            case NSkillPermission.SkillPermission_Fail:
                break;

            case NSkillPermission.SkillPermission_Success:
                if (skillData != null && AniState_Integer("skill_Idx") == (int)skillData.m_Mecanim0)
                {
                    // For example, mana 30 against a cost of 50 leaves -20, which is clamped to 0.
                    m_Player.m_Ability.Mana -= m_Player.m_Ability.GetSpendMana(skillData);
                    if(m_Player.m_Ability.Mana < 0)
                    {
                        m_Player.m_Ability.Mana = 0;
                    }

                    // The HP cost never kills. With Hp 40, a cost of 60 deals 39 and leaves 1; a
                    // cost of 40 also deals 39, because the strict less-than fails at equality.
                    int spendHp = m_Player.m_Ability.GetSpendHp(skillData);
                    if(spendHp > 0)
                    {                        
                        if(spendHp < m_Player.m_Ability.Hp)
                        {
                            m_Player.TakeDamage(NVitalDealType.Spend, spendHp);
                        }
                        else
                        {
                            m_Player.TakeDamage(NVitalDealType.Spend, m_Player.m_Ability.Hp - 1);
                        }                        
                    }

                    m_Player.m_SkillInven.OnSkill(skillData);
                }
                break;

            case NSkillPermission.SkillPermission_Mana:
                break;

            case NSkillPermission.SkillPermission_Cool:
                break;

            case NSkillPermission.SkillPermission_Grade:
                break;
        }
    }

    // 외형 관련

    public void SetAnimationCullMode(AnimatorCullingMode cullMode)
    {
        // Skips the whole call when no animators are collected yet; a mode set before InitAi is
        // not kept for later.
        if(m_Animators == null)
        {
            return;
        }

        for (int i = 0; i < m_Animators.Length; ++i)
        {
            if (m_Animators[i] != null)
            {
                // The mode is assigned only where it differs from the current one.
                if(m_Animators[i].cullingMode != cullMode)
                { 
                     m_Animators[i].cullingMode = cullMode;
                }
            }
        }
    }

    //예비 공격 관련
    public virtual NSkillPermission ExcuteReserveSkill(List<NPlayer> tarObjList)
    {
        // Runs the oldest reservation; with an empty list it reports Fail.
        if (m_SkillReserveInfoList.Count == 0)
        {
            return NSkillPermission.SkillPermission_Fail;
        }

        NSkillPermission skillPermission = NSkillPermission.SkillPermission_Success;

        NSkillReserveInfo info = m_SkillReserveInfoList[0];

        // This check usually ends in Reserve, because the skill is still in the list. Only a State
        // refusal keeps the reservation for a later try; any other result removes it, and
        // SetAiState_Skill's own check then no longer sees it and can succeed.
        skillPermission = SkillPermission(info.m_ReserveSkillData);
        if(skillPermission == NSkillPermission.SkillPermission_State)
        {
            return skillPermission;
        }
        m_SkillReserveInfoList.RemoveAt(0);

        if (info != null)
        {
            skillPermission = SetAiState_Skill(info.m_ReserveSkillData, tarObjList, info.m_TarMove, info.m_TarPos, info.m_TarRot);
        } 
        
        return skillPermission;
    }

    /// <summary>
    /// Replaces any existing reservation, so this path holds at most one. A null skill leaves the
    /// list untouched and returns false.
    /// </summary>
    public virtual bool ReserveSkill(NSkillData skillData, NPlayer tarObj, bool tarMove, Vector3 tarPos, Quaternion tarRot)
    {
        if(skillData == null)
        {
            return false;
        }

        if (m_SkillReserveInfoList.Count > 0)
        {
            m_SkillReserveInfoList.Clear();
        }

        NSkillReserveInfo info = new NSkillReserveInfo();
        info.m_ReserveSkillData = skillData;
        info.ReserveTargetObj = tarObj;
        info.m_TarMove = tarMove;
        info.m_TarPos = tarPos;
        info.m_TarRot = tarRot;

        m_SkillReserveInfoList.Add(info);

        return true;
    }

    /// <summary>
    /// Removes the first reservation for this skill. The break ends the enumeration right after
    /// Remove, which keeps the List enumerator from throwing on the changed collection.
    /// </summary>
    public virtual void ReserveCancel(NSkillData skillData)
    {
        if(skillData == null)
        {
            return;
        }

        foreach(NSkillReserveInfo info in m_SkillReserveInfoList)
        {
            if(info.m_ReserveSkillData == skillData)
            {
                m_SkillReserveInfoList.Remove(info);
                break;
            }
        }
    }

    public virtual void ReserveCancel()
    {
        m_SkillReserveInfoList.Clear();
    }

    /// <summary>
    /// Compares skill data by reference.
    /// </summary>
    public virtual bool IsReserveSkill(NSkillData skillData)
    {
        if(m_SkillReserveInfoList == null)
        {
            return false;
        }

        foreach(NSkillReserveInfo info in m_SkillReserveInfoList)
        {
            if(info.m_ReserveSkillData == skillData)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The checks run in a fixed order, and the first failure decides the code: missing data, skill
    /// lock, ultimate grade, death, ability state, skill-enable state, mana and HP unless exempt,
    /// cooldown, then reservation.
    /// </summary>
    public virtual NSkillPermission SkillPermission(NSkillData skillData, bool ignoreState = false)
    {
        if(skillData == null || m_Player == null)
        {
            // 조건 체크 실패
            return NSkillPermission.SkillPermission_Fail;
        }

        if(m_LockSkillAttack == true && skillData.m_SkillType != NSkillType.Base)
        {
            // 스킬 금지상태
            return NSkillPermission.SkillPermission_Fail;
        }
        
        // An ultimate needs the card's initial grade to be at least MIN_CARD_GRADE. This check
        // comes before the death check, so a dead low-grade card reports Grade.
        // m_Player.CardInst.CardData must exist for ultimates.
        if (IsUltimateSkill(skillData) && m_Player.CardInst.CardData.m_InitGrade < NConstantsCS.SkillDefine.MIN_CARD_GRADE)
        {
            // 등급 조건 불충족
            return NSkillPermission.SkillPermission_Grade;
        }

        if(m_Player.m_PlayerState != NPlayerState.Enable)
        {
            // 캐릭터 사망
            return NSkillPermission.SkillPermission_Death;
        }

        // ignoreState skips this check and the skill-enable check after it.
        if(ignoreState == false && m_Player.m_Ability != null && !m_Player.m_Ability.GetEnableState(NBuffType.None))
        {
            // 공격 불가능한 상태
            return NSkillPermission.SkillPermission_State;
        }

        if(ignoreState == false && skillData.m_SkillType != NSkillType.Base && m_Player.m_Ability != null && !m_Player.m_Ability.GetSkillEnableState())
        {
            // 기본공격 이외의 액티브 스킬, 전용 스킬 사용 불가능 상태
            return NSkillPermission.SkillPermission_State;
        }
        // 튜토리얼에서는 몬스터 마나 관련 제약을 차단한다.
        bool bTutoPlayingFlag = false;
        if(NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
        {
            bTutoPlayingFlag = true;
        }

        // b stays true unless the player is on the Enemy team and the mode is not Challenge,
        // PvPFriend, RoadTrial or Invade. Such enemies, like anyone during a tutorial, skip the
        // mana and HP checks. Without a game manager the costs always apply.
        bool b = true;
        if(NGameManager.sm_GameManager != null)
        {
            if(NGameManager.sm_GameManager.GetGameMode() != NGameMode.Challenge
                && NGameManager.sm_GameManager.GetGameMode() != NGameMode.PvPFriend
                && NGameManager.sm_GameManager.GetGameMode() != NGameMode.RoadTrial
                && NGameManager.sm_GameManager.GetGameMode() != NGameMode.Invade 
                && m_Player.GetTeamFlag() == NTeamFlag.Enemy)
            {
                b = false;                
            }
        }

        if (b && !bTutoPlayingFlag)
        {
            // 스킬 관련 전제조건

            // 먼저 튜토리얼 중에는 마나나 HP 제약 사항에서 벗어난다.
            if (m_Player.m_Ability != null && m_Player.m_Ability.Mana < m_Player.m_Ability.GetSpendMana(skillData))
            {
                // 마나 부족
                return NSkillPermission.SkillPermission_Mana;
            }

            // The HP check uses a strict less-than, so Hp equal to the cost passes; OnSkill then
            // deals one less than Hp.
            if (m_Player.m_Ability != null && m_Player.m_Ability.Hp < m_Player.m_Ability.GetSpendHp(skillData))
            {
                // HP 부족
                return NSkillPermission.SkillPermission_Hp;
            }
            
        }


        // Cooldown is ignored only during tutorials; enemies exempt from costs are still subject
        // to it.
        if(!bTutoPlayingFlag && m_Player.m_SkillInven != null && m_Player.m_SkillInven.IsSkillCool(skillData))
        {
            // 쿨타임 도는중
            return NSkillPermission.SkillPermission_Cool;
        }

        // A skill that passes every other check but is still reserved returns Reserve.
        // ExcuteReserveSkill removes the entry first so that the follow-up check can pass.
        foreach (NSkillReserveInfo info in m_SkillReserveInfoList)
        {
            if(info.m_ReserveSkillData == skillData)
            {
                // 예약공격은 예약 기능을 통해서만 가능
                return NSkillPermission.SkillPermission_Reserve;
            }            
        }

        // 모든 전제조건 통과
        return NSkillPermission.SkillPermission_Success;
    }
    
    /// <summary>
    /// Enable only clears the death flag. Disable tears the AI down: state None, this player
    /// removed from the turn queue, skill cutscene stopped, navigation stopped and deactivated, the
    /// action indices zeroed, and death set last.
    /// </summary>
    public void OnAiNotify_PlayerState(NPlayerState playerState)
    {
        switch (playerState)
        {
            case NPlayerState.Enable:
                AniState_Death(false);
                break;

            case NPlayerState.Disable:
                SetAiState_None();
                if (NGameManager.sm_GameManager != null)
                {
                    NGameManager.sm_GameManager.ClearTurnQueue(m_Player);    
                }
                StopSkillSync();
                NavStop();
                if(m_Navi)
                {
                    m_Navi.SetNavActive(false);
                }
                AniState_Damage(0);
                AniState_Skill(0);
                AniState_Social(0);
                AniState_Stand(0);
                AniState_Death(true);
                break;
        }
    }

    public virtual void OnAiNotify_OnHitDamage(int adDamage, int apDamage, NPlayer attPlayer, NSkillInstance skillInst)
    {

    }

    /// <summary>
    /// Consumes the head of the reservation list when this character's turn comes up. A null entry
    /// falls back to the subclass's UpdateBaseSkill. A base skill goes straight to Attack without
    /// any permission check. Any other skill goes through ExcuteReserveSkill and falls back to a
    /// base attack when that does not succeed.
    /// </summary>
    public virtual void OnAiNotify_TurnQueueAction()
    {
        if (m_Player == null || m_Player.m_Ai == null)
        {
            Debug.Log("OnAiNotify_TurnQueueAction::m_Player is null");
            return;
        }

        if (m_SkillReserveInfoList.Count == 0)
        {
            Debug.Log("OnAiNotify_TurnQueueAction::no Reserve.");
            return;
        }

        NSkillReserveInfo skillReserveInfo = m_SkillReserveInfoList[0];

        if(skillReserveInfo == null)
        {
            SetAiState_Attack(UpdateBaseSkill(), null);
            m_SkillReserveInfoList.RemoveAt(0);
            return;
        }

        // The reserved target, if any, becomes a one-element list. An empty list makes
        // SetAiState_Attack keep the current targets.
        List<NPlayer> tarList = new List<NPlayer>();
        if (skillReserveInfo.ReserveTargetObj != null)
        {
            tarList.Add(skillReserveInfo.ReserveTargetObj);
        }

        if (IsBaseSkill(m_SkillReserveInfoList[0].m_ReserveSkillData))
        {
            SetAiState_Attack(m_SkillReserveInfoList[0].m_ReserveSkillData, tarList);
            m_SkillReserveInfoList.RemoveAt(0);
        }
        else if (ExcuteReserveSkill(tarList) != NSkillPermission.SkillPermission_Success)
        {
            // After a State refusal the reservation stays in place while the base attack runs, so
            // it is tried again on the next turn; other failures have already removed it.
            SetAiState_Attack(UpdateBaseSkill(), tarList);
        }
    }

    /// <summary>
    /// Turn-queue hooks that return neutral values in the base class.
    /// </summary>
    public virtual bool IsQueueAction()
    {
        return false;
    }

    public virtual float GetTurnQueueProcTime()
    {
        return 0.0f;
    }

    public virtual void SetTurnQueueProcTime(float turnQueueProcTime)
    {

    }

    /// <summary>
    /// Searches around the player's own position.
    /// </summary>
    public virtual void FindSkillApplyTarget(NSkillData skillData, List<NPlayer> targetList, NTeamFlag teamFlag, int maxCount = 1, float searchRange = 0.0f, List<GameObject> exceptList = null)
    {        
        FindSkillApplyTarget(skillData, targetList, teamFlag, m_Player.transform.position, maxCount, searchRange, exceptList);
    }

    /// <summary>
    /// Refills targetList in place, clearing it first, from the team managers according to the
    /// skill's apply type. A null skill is treated as a base attack and searches enemies.
    /// </summary>
    public virtual void FindSkillApplyTarget(NSkillData skillData, List<NPlayer> targetList, NTeamFlag teamFlag, Vector3 searchPos, int maxCount = 1, float searchRange = 0.0f, List<GameObject> exceptList = null)
    {
        if (targetList == null)
        {
            Debug.Log("FindSkillApplyTarget");
            return;
        }

        targetList.Clear();

        bool boIncludeDeath = false;
        bool boIncludeSummonMonster = false;

        NApplyType applyType;
        if (skillData != null)
        {
            applyType = skillData.m_ApplyType;
            // A Self skill with a spot targeting type, ExplosionSpot or ProjectileSpot, is
            // searched as Enemy.
            if (applyType == NApplyType.Self)
            {
                if (skillData.m_TargetingType == NTargetingType.ExplosionSpot ||
                    skillData.m_TargetingType == NTargetingType.ProjectileSpot)
                {
                    applyType = NApplyType.Enemy;
                }
            }
        }
        else
        {
            // 기본공격은 적만 대상으로.
            applyType = NApplyType.Enemy;
        }


        // The ability's search range is read only when the caller passed 0, and the next statement
        // sets the radius to 999 for every call whatever the caller passed.
        if (m_Player.m_Ability != null && searchRange == 0.0f)
        {
            searchRange = m_Player.m_Ability.GetTotalSearchRange(null);
        }

        // 항상 맵전체로 검색
        searchRange = 999f;

        // The all-target types raise the cap to 99 whatever maxCount was.
        if (applyType == NApplyType.TeamAll)
        {
            maxCount = 99;
        }

        if (applyType == NApplyType.EnemyAll)
        {
            maxCount = 99;
        }

        // The death variants include dead characters in the search.
        if (applyType == NApplyType.EnemyDeath
         || applyType == NApplyType.EnemyDeathAny
         || applyType == NApplyType.TeamDeath
         || applyType == NApplyType.TeamDeathAny)
        {
            boIncludeDeath = true;
        }

        switch (applyType)
        {
            case NApplyType.Team:
            case NApplyType.TeamAll:
            case NApplyType.TeamDeath:
            case NApplyType.TeamDeathAny:
                {
                    NCardManager teamMgr = null;
                    // Own team: User maps to NDeckManager and Enemy to NEnemyManager. Any other
                    // team flag finds no manager, and the list stays empty.
                    switch (teamFlag)
                    {
                        case NTeamFlag.User: teamMgr = NDeckManager.sm_Instance; break;
                        case NTeamFlag.Enemy: teamMgr = NEnemyManager.sm_Instance; break;
                    }

                    if (teamMgr != null)
                    {
                        teamMgr.SearchPlayer(boIncludeDeath, boIncludeSummonMonster, searchPos, searchRange, targetList, maxCount, exceptList);
                    }

                    // TeamDeathAny repeats the search with the dead excluded when the first search
                    // returned nothing.
                    if(targetList.Count == 0 && applyType == NApplyType.TeamDeathAny)
                    { 
                        if(teamMgr != null)
                        {
                            teamMgr.SearchPlayer(false, boIncludeSummonMonster, searchPos, searchRange, targetList, maxCount, exceptList);
                        }
                    }
                }

                break;

            case NApplyType.Enemy:
            case NApplyType.EnemyAll:
            case NApplyType.EnemyDeath:
            case NApplyType.EnemyDeathAny:
                {

                    // With no caller list, a new one is made just to exclude this object. A
                    // caller-supplied list is used as given, without adding this object.
                    if (exceptList == null)
                    {
                        exceptList = new List<GameObject>();
                        exceptList.Add(this.gameObject);
                    }

                    NCardManager enemyMgr = null;
                    // The managers are swapped relative to the team branch, so a User caster
                    // searches NEnemyManager.
                    switch (teamFlag)
                    {
                        case NTeamFlag.User: enemyMgr = NEnemyManager.sm_Instance; break;
                        case NTeamFlag.Enemy: enemyMgr = NDeckManager.sm_Instance; break;
                    }

                    if (enemyMgr != null)
                    {
                        enemyMgr.SearchPlayer(boIncludeDeath, boIncludeSummonMonster, searchPos, searchRange, targetList, maxCount, exceptList);
                    }

                    if (targetList.Count == 0 && applyType == NApplyType.EnemyDeathAny)
                    {
                        if (enemyMgr != null)
                        {
                            enemyMgr.SearchPlayer(false, boIncludeSummonMonster, searchPos, searchRange, targetList, maxCount, exceptList);
                        }
                    }
                }

                break;

            case NApplyType.Self:
                if (exceptList != null)
                {
                    bool boSelf = false;
                    for (int i = 0; i < exceptList.Count; ++i)
                    {
                        if (exceptList[i] == m_Player)
                        {
                            boSelf = true;
                            break;
                        }
                    }

                    if (boSelf == false)
                    {
                        targetList.Add(m_Player);
                    }
                }
                else
                {
                    targetList.Add(m_Player);
                }
                break;

            // All searches the enemy manager and then the deck into the same list, passing the
            // same maxCount to each.
            case NApplyType.All:
                if (NEnemyManager.sm_Instance)
                {
                    NEnemyManager.sm_Instance.SearchPlayer(boIncludeDeath, boIncludeSummonMonster, searchPos, searchRange, targetList, maxCount, exceptList);
                }

                if (NDeckManager.sm_Instance)
                {
                    NDeckManager.sm_Instance.SearchPlayer(boIncludeDeath, boIncludeSummonMonster, searchPos, searchRange, targetList, maxCount, exceptList);
                }

                break;
        }
    }

    /// <summary>
    /// Returns the first non-null base skill. m_Player.CardInst and its base skill array must
    /// exist.
    /// </summary>
    public virtual NSkillData GetBaseSkill()
    {
        NSkillData[] sa = m_Player.CardInst.m_CardData.m_BaseSkillDatas;
        for (int i = 0; i < sa.Length; ++i)
        {
            if (sa[i] != null)
            {
                return sa[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Scans from m_LastBaseSkillIdx for the next non-null base skill and reports the index after
    /// it in startIdx; startIdx is unchanged when none is found. For example, slots [A, null, B]
    /// scanned from index 1 return B with startIdx 3. m_LastBaseSkillIdx itself is not advanced
    /// here.
    /// </summary>
    protected virtual void SelectBaseSkillData(ref NSkillData skillData, ref int startIdx)
    {
        skillData = null;

        NSkillData[] sa = m_Player.CardInst.m_CardData.m_BaseSkillDatas;
        for (int i = m_LastBaseSkillIdx; i < sa.Length; ++i)
        {
            NSkillData baseSkillData = sa[i];

            if (baseSkillData != null)
            {
                startIdx = i + 1;
                skillData = baseSkillData;
                break;
            }
        }
    }

    public virtual void AreaServhNotify(NPlayer colPlayer)
    {
    }

    /// <summary>
    /// Adds the player only if not already present, and returns false for a duplicate.
    /// </summary>
    public virtual bool AddTargetList(NPlayer tarPlayer)
    {
        foreach (NPlayer player in m_TargetList)
        {
            if (player == tarPlayer)
            {
                return false;
            }
        }

        m_TargetList.Add(tarPlayer);

        return true;
    }

    // 연출에서 강제로 이동한 경우 원복하는 방법
    public virtual void BackUpRecoverTransform()
    {
    }

    /// <summary>
    /// Checks membership by reference in the card's active skill array, which must be non-null once
    /// the card data exists.
    /// </summary>
    public bool IsActiveSkill(NSkillData skillData)
    {
        if (skillData == null)
        {
            return false;
        }

        if (m_Player != null && m_Player.CardInst != null && m_Player.CardInst.m_CardData != null)
        {
            foreach (NSkillData activeSkillData in m_Player.CardInst.m_CardData.m_ActiveSkillDatas)
            {
                if (activeSkillData == skillData)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Compares by reference against the card's single ultimate skill.
    /// </summary>
    public bool IsUltimateSkill(NSkillData skillData)
    {
        if (skillData == null)
        {
            return false;
        }

        if (m_Player != null && m_Player.CardInst != null && m_Player.CardInst.m_CardData != null)
        {
            if (m_Player.CardInst.m_CardData.m_UltimateSkillData == skillData)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Compares by m_SkillIndex rather than by reference, so a different data object with the same
    /// index still matches.
    /// </summary>
    public bool IsCriticalSkill(NSkillData skillData)
    {
        if (skillData == null || m_Player.CardInst == null)
        {
            return false;
        }

        if (m_Player != null && m_Player.CardInst.m_CardData != null)
        {
            if (m_Player.CardInst.m_CardData.m_CriticalSkillData != null)
            {
                if (m_Player.CardInst.m_CardData.m_CriticalSkillData.m_SkillIndex == skillData.m_SkillIndex)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// With idx at least 0, the result is true only when the first base slot whose skill index
    /// matches is exactly idx. For example, with base indexes [11, 12] and skill 12, idx 0 gives
    /// false and idx 1 gives true. With a negative idx, any skill typed Base qualifies. The card's
    /// critical skill, compared by reference, counts as base either way.
    /// </summary>
    public bool IsBaseSkill(NSkillData skillData, int idx = -1)
    {
        if (skillData == null || m_Player.CardInst == null)
        {
            return false;
        }

        if (m_Player != null && m_Player.CardInst.m_CardData != null)
        {
            if (idx >= 0)
            {
                if (m_Player.CardInst.m_CardData.m_BaseSkillDatas != null)
                {
                    for (int i = 0; i < m_Player.CardInst.m_CardData.m_BaseSkillDatas.Length; ++i)
                    {
                        NSkillData baseSkillData = m_Player.CardInst.m_CardData.m_BaseSkillDatas[i];

                        if (baseSkillData.m_SkillIndex == skillData.m_SkillIndex)
                        {
                            if (idx == i)
                            {
                                return true;
                            }

                            break;
                        }
                    }
                }
            }
            else
            {
                if (skillData.m_SkillType == NSkillType.Base)
                {
                    return true;
                }
            }

            if (m_Player.CardInst.m_CardData.m_CriticalSkillData == skillData)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True only while in the Skill state with exactly this skill data active.
    /// </summary>
    public bool IsStartUpActiveSkill(NSkillData skillData)
    {
        if (m_AiState == NAiState.AiState_Skill && m_ActiveSkillData != null)
        {
            if (m_ActiveSkillData == skillData)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsActiveSkillSync()
    {
        return IsActiveSkillSync(m_ActiveSkillData);
    }

    /// <summary>
    /// True when a cutscene is playing and the skill is one of the card's active skills.
    /// </summary>
    public bool IsActiveSkillSync(NSkillData skillData)
    {
        if (m_Player == null)
        {
            return false;
        }

        if (m_Player.m_CineHandle != null && m_Player.m_CineHandle.IsPlayCine())
        {
            return IsActiveSkill(skillData);
        }

        return false;
    }

    /// <summary>
    /// An ultimate counts as in progress either when skill_Idx holds its mecanim value or while any
    /// cutscene plays with it active.
    /// </summary>
    public bool IsUltimateSkillSync()
    {
        if (m_Player == null)
        {
            return false;
        }

        if (m_ActiveSkillData != null)
        {
            if (this.AniState_Integer("skill_Idx") == m_ActiveSkillData.GetMecanim(0))
            {
                if (IsUltimateSkill(m_ActiveSkillData))
                {
                    return true;
                }
            }

            if (m_Player.m_CineHandle != null && m_Player.m_CineHandle.IsPlayCine())
            {
                return IsUltimateSkill(m_ActiveSkillData);
            }
        }

        return false;
    }

    /// <summary>
    /// Any positive skill_Idx counts as a skill in progress whatever the state; a playing cutscene
    /// counts only in the Skill or Attack state. The Sync and Mecanim handlers wait on this, and
    /// _Util_InDanger uses it to spot attacking opponents.
    /// </summary>
    public bool IsSkillSync()
    {
        if (m_Player == null)
        {
            return false;
        }

        if (this.AniState_Integer("skill_Idx") > 0)
        {
            return true;
        }

        if (this.AiState == NAiState.AiState_Skill || this.AiState == NAiState.AiState_Attack)
        {
            if (m_Player.m_CineHandle.IsPlayCine())
            {
                return true;
            }
        }

        return false;
    }

    public bool IsSocialSync()
    {
        if (m_Player == null)
        {
            return false;
        }

        if (this.AniState_Integer("social_Idx") != 0)
        {
            return true;
        }
        return false;
    }

    // 강제 스킬 동작 종료
    public void StopSkillSync()
    {
        // Only acts while a cutscene plays. OnPostSkill sees the active skill before the cutscene
        // stops, then skill_Idx and the idle state reset the animator.
        if (m_Player.m_CineHandle != null && m_Player.m_CineHandle.IsPlayCine())
        {
            OnPostSkill(m_ActiveSkillData);
            m_Player.m_CineHandle.StopCine();
            AniState_Integer("skill_Idx", 0);
            PlayAniState("idle");
        }
    }

    /// <summary>
    /// Also true when the first animator's speed parameter is positive, so a locomotion blend still
    /// running after navigation ends counts as running.
    /// </summary>
    public bool IsRunning()
    {
        if (IsNavActive())
        {
            return true;
        }

        if (AniState_Float("speed") > 0.0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The skill's attack range scaled by the local x scale; for example, range 3 at scale 1.5
    /// gives 4.5. The result is 0 with no active skill.
    /// </summary>
    public float GetAttackRange()
    {
        if (m_ActiveSkillData != null)
        {
            return (float)m_ActiveSkillData.m_AttackRage * transform.localScale.x;
        }

        return 0.0f;
    }

    public virtual void ThinkAi()
    {

    }

    public virtual void InitThinkAi()
    {

    }

    public virtual void SetReserveBaseSkill()
    {
    }
    
    /// <summary>
    /// The base version returns null; subclasses supply the base skill used as the turn-queue
    /// fallback.
    /// </summary>
    protected virtual NSkillData UpdateBaseSkill()
    {        
        return null;
    }

    /// <summary>
    /// Returns the nearest non-null entry other than fromPlayer by straight-line distance. A
    /// single-element list returns that element unless it is fromPlayer, without a null check.
    /// Entries 99999 or more away are never chosen.
    /// </summary>
    NPlayer _Util_Closest(List<NPlayer> targetList, NPlayer fromPlayer)
    {
        if (targetList == null || targetList.Count == 0 || fromPlayer == null)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            if (fromPlayer != targetList[0])
            {
                return targetList[0];
            }

            return null;
        }

        float fDist = 99999.0f;
        NPlayer closestPlayer = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if (player == null || fromPlayer == player)
            {
                continue;
            }

            float fTestDist = (player.transform.position - fromPlayer.transform.position).magnitude;

            if (fTestDist < fDist)
            {
                fDist = fTestDist;
                closestPlayer = player;
            }
        }

        return closestPlayer;
    }


    /// <summary>
    /// With two or more entries, the list's contents are not used: it picks uniformly at random
    /// from the opposing manager's front line, based on fromPlayer's team. The list only decides
    /// the empty and single-element cases.
    /// </summary>
    NPlayer _Util_ClosestRand(List<NPlayer> targetList, NPlayer fromPlayer)
    {
        if (targetList == null || targetList.Count == 0 || fromPlayer == null)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            if (fromPlayer != targetList[0])
            {
                return targetList[0];
            }

            return null;
        }

        NCardManager enemyMgr = null;
        if(fromPlayer.GetTeamFlag() == NTeamFlag.User)
        {
            enemyMgr = NEnemyManager.sm_Instance;
        }
        else
        {
            enemyMgr = NDeckManager.sm_Instance;
        }

        NPlayer enemyTarget = null;
        
        List<NPlayer> targets = enemyMgr.GetFrontLine();
        if(targets != null && targets.Count > 0)
        {
            enemyTarget = targets[UnityEngine.Random.Range(0, targets.Count)];
        }

        return enemyTarget;
    }

    /// <summary>
    /// Mirror of _Util_Closest that keeps the largest distance; on equal distances the first entry
    /// wins.
    /// </summary>
    NPlayer _Util_Farthest(List<NPlayer> targetList, NPlayer fromPlayer)
    {
        if (targetList == null || targetList.Count == 0 || fromPlayer == null)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            if (fromPlayer != targetList[0])
            {
                return targetList[0];
            }

            return null;
        }

        float fDist = 0.0f;
        NPlayer forthestPlayer = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if (player == null || fromPlayer == player)
            {
                continue;
            }

            float fTestDist = (player.transform.position - fromPlayer.transform.position).magnitude;

            if (fTestDist > fDist)
            {
                fDist = fTestDist;
                forthestPlayer = player;
            }
        }

        return forthestPlayer;
    }

    /// <summary>
    /// Wraps one player in a list so the threshold test of the list version applies to that player
    /// alone.
    /// </summary>
    NPlayer _Util_CurrentLife(NPlayer targetPlayer, bool high, float lifeRate)
    {
        List<NPlayer> targetList = new List<NPlayer>();
        targetList.Add(targetPlayer);
        return _Util_CurrentLife(targetList, high, lifeRate);
    }

    /// <summary>
    /// Returns the first entry in list order that has a clearable buff (clearAble) or a good buff
    /// (otherwise). Entries are not ranked.
    /// </summary>
    NPlayer _Util_CurrentBuff(List<NPlayer> targetList, bool clearAble)
    {
        if (targetList == null || targetList.Count == 0)
        {
            return null;
        }

        NPlayer temp = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if(player == null)
            {
                continue;
            }

            if(clearAble)
            {
                if(player.m_Ability.ExistClearBuff())
                {
                    temp = player;
                    break;
                }
            }
            else
            {
                if (player.m_Ability.ExistGoodBuff())
                {
                    temp = player;
                    break;
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Chooses by HP ratio against the lifeRate threshold. Low mode returns the lowest ratio at or
    /// below it, and high mode the highest at or above it; on equal ratios the later entry wins
    /// because of the inclusive comparisons. For example, in low mode with threshold 0.8, ratios
    /// 0.9, 0.5 and 0.7 select the 0.5 entry; with threshold 0.4 none qualifies and null is
    /// returned.
    /// </summary>
    NPlayer _Util_CurrentLife(List<NPlayer> targetList, bool high, float lifeRate)
    {
        if (targetList == null || targetList.Count == 0)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            NPlayer player = targetList[0];
            if (player != null)
            {
                // The cast to float avoids integer division; for example, 30 HP of 120 gives 0.25.
                float fTestLifeRate = player.m_Ability.Hp / (float)player.m_Ability.GetTotalLifeMax(null);
                if (high)
                {
                    if (fTestLifeRate >= lifeRate)
                    {
                        return targetList[0];
                    }
                }
                else
                {
                    if (fTestLifeRate <= lifeRate)
                    {
                        return targetList[0];
                    }
                }
            }

            return null;
        }

        float fCurLifeRate = 0.0f;
        if(high == false)
        {
            fCurLifeRate = 1.0f;
        }

        NPlayer temp = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if(player == null)
            {
                continue;
            }

            float fTestLifeRate = player.m_Ability.Hp / (float)player.m_Ability.GetTotalLifeMax(null);

            if (high)
            {
                if (fTestLifeRate >= fCurLifeRate && fTestLifeRate >= lifeRate)
                {
                    fCurLifeRate = fTestLifeRate;
                    temp = player;
                }
            }
            else
            {
                if (fTestLifeRate <= fCurLifeRate && fTestLifeRate <= lifeRate)
                {
                    fCurLifeRate = fTestLifeRate;
                    temp = player;
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Picks by max life, not current HP, and the strict comparisons keep the first of equal
    /// values. A single-entry list is returned as is, without checks.
    /// </summary>
    NPlayer _Util_Life(List<NPlayer> targetList, bool high)
    {
        if (targetList == null || targetList.Count == 0)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            return targetList[0];
        }

        int iLife = 0;
        if(!high)
        {
            iLife = 9999999;
        }

        NPlayer temp = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if (player == null)
            {
                continue;
            }
            
            if (high)
            {
                if (iLife < player.m_Ability.GetTotalLifeMax(null))
                {
                    iLife = player.m_Ability.GetTotalLifeMax(null);
                    temp = player;
                }
            }
            else
            {
                if (iLife > player.m_Ability.GetTotalLifeMax(null))
                {
                    iLife = player.m_Ability.GetTotalLifeMax(null);
                    temp = player;
                }
            }

            
        }

        return temp;
    }

    /// <summary>
    /// Returns the highest or lowest total AD, skipping except. The inclusive comparisons let a
    /// later equal value win, unlike _Util_Ap. Passing the first pick as except yields the
    /// runner-up that AS_AdCenter pairs with it.
    /// </summary>
    NPlayer _Util_Ad(List<NPlayer> targetList, NPlayer except, bool high)
    {
        if (targetList == null || targetList.Count == 0)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            if (except != targetList[0])
            {
                return targetList[0];
            }

            return null;
        }

        int iAd = 0;
        if (!high)
        {
            iAd = 9999999;
        }

        NPlayer temp = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if (player == null || player == except)
            {
                continue;
            }

            if (high)
            {
                if (iAd <= player.m_Ability.GetTotalAdMax(null))
                {
                    iAd = player.m_Ability.GetTotalAdMax(null);
                    temp = player;
                }
            }
            else
            {
                if (iAd >= player.m_Ability.GetTotalAdMax(null))
                {
                    iAd = player.m_Ability.GetTotalAdMax(null);
                    temp = player;
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Same selection by total AP, with strict comparisons, so the first of equal values wins.
    /// </summary>
    NPlayer _Util_Ap(List<NPlayer> targetList, NPlayer except, bool high)
    {
        if (targetList == null || targetList.Count == 0)
        {
            return null;
        }

        if (targetList.Count == 1)
        {
            if (except != targetList[0])
            {
                return targetList[0];
            }

            return null;
        }

        int iAp = 0;
        if (!high)
        {
            iAp = 9999999;
        }

        NPlayer temp = null;
        for (int i = 0; i < targetList.Count; ++i)
        {
            NPlayer player = targetList[i];
            if (player == null || player == except)
            {
                continue;
            }

            if (high)
            {
                if (iAp < player.m_Ability.GetTotalApMax(null))
                {
                    iAp = player.m_Ability.GetTotalApMax(null);
                    temp = player;
                }
            }
            else
            {
                if (iAp > player.m_Ability.GetTotalApMax(null))
                {
                    iAp = player.m_Ability.GetTotalApMax(null);
                    temp = player;
                }
            }
        }

        return temp;
    }

    /// <summary>
    /// Scans living opponents that are in skill sync. This player counts as endangered when it is
    /// in the targets of a non-base Projectile skill, or within the area of an Explosion,
    /// ExplosionSpot or ProjectileSpot cutscene target. It then writes a sideways escape direction
    /// to runAwayNor; otherwise that stays unchanged.
    /// </summary>
    bool _Util_InDanger(ref Vector3 runAwayNor)
    {
        NCardManager gameMgr = null;
        if (m_Player.GetTeamFlag() == NTeamFlag.User)
        {
            gameMgr = NEnemyManager.sm_Instance;
        }
        else
        {
            gameMgr = NDeckManager.sm_Instance;
        }

        if (gameMgr == null)
        {
            return false;
        }

        for (int i = 0; i < gameMgr.m_PlayerList.Count; ++i)
        {
            NPlayerStateInfo stateInfo = gameMgr.m_PlayerList[i];

            if (stateInfo == null || stateInfo.m_Player == null)
            {
                continue;
            }

            if (stateInfo.m_Player != null && stateInfo.m_Player.m_PlayerState != NPlayerState.Enable)
            {
                continue;
            }

            if (stateInfo.m_Player.m_Ai.IsSkillSync())
            {
                NSkillData skillData = stateInfo.m_Player.m_CineHandle.GetCineSkillData();
                if(skillData == null)
                {
                    continue;
                }

                bool bRangeFlag = false;
                if (skillData.m_SkillType != NSkillType.Base && skillData.m_TargetingType == NTargetingType.Projectile)
                {
                    foreach (NPlayer tarPlayer in stateInfo.m_Player.m_Ai.m_TargetList)
                    {
                        if(tarPlayer == m_Player)
                        {
                            bRangeFlag = true;
                            break;
                        }
                    }
                }
                else if(skillData.m_TargetingType == NTargetingType.Explosion
                     || skillData.m_TargetingType == NTargetingType.ExplosionSpot
                     || skillData.m_TargetingType == NTargetingType.ProjectileSpot)
                {

                    Vector3 spotPos = stateInfo.m_Player.m_CineHandle.GetTarget();

                    float fDist = (spotPos - m_Player.transform.position).magnitude;
                    // For example, radius 0.5 plus skill range 2 gives 2.5, so a spot 2.3 away
                    // puts this player in range.
                    if(m_Player.GetRadius() + skillData.GetApplySkillRage() >= fDist)
                    {
                        bRangeFlag = true;
                    }
                }

                if (bRangeFlag)
                {
                    // testPos becomes the unit axis from this side's formation spot toward the
                    // opposing side's spot for the current wave, with testCenterPos as its origin.
                    // Both branches index the spots by NEnemyManager's wave index.
                    Vector3 testPos = Vector3.right;
                    Vector3 testCenterPos = transform.position;

                    // 현재 진영 기준 위치들 선정.
                    
                    if(m_Player.GetTeamFlag() == NTeamFlag.User) // 내가 유저쪽
                    {
                        // 적진의 중앙 계산,
                        testCenterPos = NDeckManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex + 1);
                        testPos = NEnemyManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex) - testCenterPos;
                        
                    }
                    else // 내가 적측
                    {
                        testCenterPos = NEnemyManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex);
                        testPos = NDeckManager.sm_Instance.GetSpotPos(NEnemyManager.sm_Instance.m_WaveIndex + 1) - testCenterPos;                        
                    }
                    testPos.Normalize();
                    

                    Vector3 retPos = Vector3.forward;

                    Vector3 nor = transform.position - testCenterPos;
                    nor.Normalize();

                    // Crossing the axis with up gives its horizontal perpendicular. The direction
                    // returned points against the player's offset from the center: when that
                    // offset has a positive dot product with t2, -t2 is used, otherwise t2.
                    Vector3 t2 = Vector3.Cross(testPos, Vector3.up);
                    if (Vector3.Dot(t2, nor) > 0)
                    {
                        retPos = t2 * -1.0f;
                    }
                    else
                    {
                        retPos = t2;
                    }

                    runAwayNor = retPos.normalized;

                    return true;
                }                
            }
        }

        return false;
    }

    // 진입점
    public virtual bool FindRationalSkillTarget(NSkillData skillData, bool force, ref NPlayer tarPlayer, ref Vector3 tarPos, ref bool movePos)
    {
        // Entry point for automatic skill use. It returns true with tarPlayer and tarPos set when
        // the skill's m_AutoSkillFlag finds a fitting target now, and movePos asks the caller to
        // move to tarPos. force relaxes the thresholds and bypasses the chance rolls. A null skill
        // returns false and leaves the outputs untouched.
        if (skillData == null)
        {
            return false;
        }
               
        tarPlayer = null;
        tarPos = Vector3.zero;
        movePos = false;

        List<NPlayer> targetList = new List<NPlayer>();

        // 스킬 발동시 내 전체, 적 전체에 버프/디버프를 가하는 경우
        // 이미 발동하고 있는 대상이면 제거해주는 필터링.
        List<GameObject> exceptList = null;

        // Unless forced, a skill with a self buff excludes this player while that buff is already
        // active on it.
        if(force == false && skillData.m_SelfBuffData != null)
        {            
            if(m_Player.m_Ability.FindBuffInst(skillData.m_SelfBuffData) != null)
            {
                if (exceptList == null)
                {
                    exceptList = new List<GameObject>();
                }

                exceptList.Add(m_Player.gameObject);
            }
        }

        // Team-type exclusions always scan NDeckManager and enemy-type exclusions always scan
        // NEnemyManager, whatever the caster's own team flag.
        if (force == false && skillData.m_TarBuffData != null)
        {
            if (skillData.m_ApplyType == NApplyType.Team || skillData.m_ApplyType == NApplyType.TeamAll)
            {
                if (NDeckManager.sm_Instance != null)
                {
                    for (int i = 0; i < NDeckManager.sm_Instance.m_PlayerList.Count; ++i)
                    {
                        if (NDeckManager.sm_Instance.m_PlayerList[i].m_Death)
                        {
                            continue;
                        }

                        NPlayer player = NDeckManager.sm_Instance.m_PlayerList[i].m_Player;

                        if (player == null)
                        {
                            continue;
                        }

                        if (player.m_Ability.FindBuffInst(skillData.m_TarBuffData) != null)
                        {
                            if (exceptList == null)
                            {
                                exceptList = new List<GameObject>();
                            }

                            exceptList.Add(player.gameObject);
                        }                        
                    }
                }
            }
            else if(skillData.m_ApplyType == NApplyType.Enemy || skillData.m_ApplyType == NApplyType.EnemyAll)
            {
                if (NEnemyManager.sm_Instance != null)
                {
                    for (int i = 0; i < NEnemyManager.sm_Instance.m_PlayerList.Count; ++i)
                    {
                        if (NEnemyManager.sm_Instance.m_PlayerList[i].m_Death)
                        {
                            continue;
                        }

                        NPlayer player = NEnemyManager.sm_Instance.m_PlayerList[i].m_Player;

                        if (player == null)
                        {
                            continue;
                        }

                        if (player.m_Ability.FindBuffInst(skillData.m_TarBuffData) != null)
                        {
                            if (exceptList == null)
                            {
                                exceptList = new List<GameObject>();
                            }

                            exceptList.Add(player.gameObject);
                        }                    
                    }
                }
            }                        
        }        

        // Counts the chance cooldown down by game time, never below 0.
        if (m_RelationProcTime > 0.0f)
        {
            m_RelationProcTime = Mathf.Clamp(m_RelationProcTime - NUtil.GameDeltaTime(), 0.0f, m_RelationProcTime);
        }

        bool bRet = false;
        switch (skillData.m_AutoSkillFlag)
        {
            // 가장 가까운 대상
            // 평타와 같으나 스킬 전용 대상 검색을 하면 생존자가 0명일때 엉뚱한 타겟으로 잡히는 경우가 존재하여 별도 로직 처리
            case NAutoSkillFlag.AS_Close:
                // Most branches search with a cap of 999 and the exclusions, pick a target, and
                // fall back to the caster itself for Self and Team skills when no target
                // qualifies.
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_Closest(targetList, m_Player);

                // Team/Self 이 두개만 대상이 없어도 나를 찾는다.
                if(tarPlayer == null)
                {
                    if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_CloseRand:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_ClosestRand(targetList, m_Player);

                // Team/Self 이 두개만 대상이 없어도 나를 찾는다.
                if(tarPlayer == null)
                {
                    if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }
                
                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;
            
            // 타겟을 기준으로 4등분한 좌표  '5' 로 표시된 타겟. '3' 을 탐색됨으로 3~5 의 가운데 위치를 잡아줌. 
            // 3 4 2
            // 4 5 4
            // 6 4 8
            case NAutoSkillFlag.AS_Center:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_Closest(targetList, m_Player);

                // Team/Self 이 두개만 대상이 없어도 나를 찾는다.
                if(tarPlayer == null)
                {
                    if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }
                
                if (tarPlayer != null)
                {
                    // The second pick is the target nearest the first within the same list. The
                    // midpoint is aimed at when they are within twice the apply range plus both
                    // radii. For example, range 1.5 and radii 0.5 each give 4.0, so targets 3.5
                    // apart get their midpoint, and targets 4.5 apart get the first target's
                    // position.
                    NPlayer tarPlayer2 = _Util_Closest(targetList, tarPlayer);
                    if (tarPlayer2 != null)
                    {
                        float recalcDist = skillData.GetApplySkillRage() * 2.0f + tarPlayer2.GetRadius() + tarPlayer.GetRadius();
                        if (recalcDist >= (tarPlayer2.transform.position - tarPlayer.transform.position).magnitude)
                        {
                            tarPos = (tarPlayer.transform.position + tarPlayer2.transform.position) / 2.0f;
                        }
                        else
                        {
                            tarPos = tarPlayer.transform.position;
                        }
                    }
                    else
                    {
                        tarPos = tarPlayer.transform.position;
                    }

                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_Random:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                if (targetList.Count > 0)
                {
                    // A random value from 0 to 29999, taken modulo the count, picks the index.
                    int rand = UnityEngine.Random.Range(0, 30000) % targetList.Count;
                    tarPlayer = targetList[rand];
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;
                
            // 평타이후에만 반응한다. 원거리, 근거리. 이펙트를 위해서 딜레이 적용하여 바로 발동하지않음.
            case NAutoSkillFlag.AS_AfterBase:
                // 최초 진입시는 강제 적용
                if (force)
                {
                    FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                    tarPlayer = _Util_Closest(targetList, m_Player);

                    // Team/Self 이 두개만 대상이 없어도 나를 찾는다.
                    if(tarPlayer == null)
                    {
                        if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                        {
                            tarPlayer = m_Player;
                        }
                    }
                    
                    if (tarPlayer != null)
                    {
                        tarPos = tarPlayer.transform.position;
                        bRet = true;
                    }
                }
                else
                {
                    // Unforced, this reacts only when the active skill is not the base skill in
                    // slot 0, the cooldown has run out, and the main cutscene is past 80% of its
                    // duration. Then a 70% roll either searches for the closest target or sets a
                    // 0.5 to 1.0 second cooldown.
                    if (m_ActiveSkillData != null)
                    {
                        if (IsBaseSkill(m_ActiveSkillData, 0) == false)
                        {
                            if (m_RelationProcTime <= 0.0f)
                            {

                                CinemaDirector.Cutscene evaluteCutscene = m_Player.m_CineHandle.GetMainCutScene();
                                if(evaluteCutscene != null)
                                {
                                    // 스킬연출이 진행도가 80%이상 진행한 좌표를 사용함.
                                    if(evaluteCutscene.RunningTime / evaluteCutscene.Duration > 0.8f)
                                    {
                                        if (NUtil.TestChance(0.7f))
                                        {
                                            FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                                            tarPlayer = _Util_Closest(targetList, m_Player);

                                            // Team/Self 이 두개만 대상이 없어도 나를 찾는다.
                                            if(tarPlayer == null)
                                            {
                                                if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                                                {
                                                    tarPlayer = m_Player;
                                                }
                                            }

                                            if (tarPlayer != null)
                                            {
                                                tarPos = tarPlayer.transform.position;
                                                bRet = true;
                                            }
                                        }
                                        else
                                        {
                                            m_RelationProcTime = UnityEngine.Random.Range(0.5f, 1.0f);
                                        }
                                    }                                    
                                }                                 
                            }
                        }
                    }
                }

                break;
                                
            case NAutoSkillFlag.AS_Revive:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);

                // 상황 무시하고 대상 검색                
                if (targetList.Count > 0)
                {
                    // Revive picks the candidate with the highest max life.
                    tarPlayer = _Util_Life(targetList, true);
                    if (tarPlayer != null)
                    {
                        tarPos = tarPlayer.transform.position;
                        bRet = true;
                    }
                }
               
                break;

            case NAutoSkillFlag.AS_Heal:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                
                // Heal targets the lowest HP ratio at or below 0.8, or any ratio up to full when
                // forced.
                tarPlayer = _Util_CurrentLife(targetList, false, force ? 1.0f : 0.8f);                
                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                   
                break;

            case NAutoSkillFlag.AS_Purification:                
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);

                // Purification takes the first candidate with a clearable buff. Only a forced call
                // falls back to the lowest HP ratio.
                tarPlayer = _Util_CurrentBuff(targetList, true);
                if(force && tarPlayer == null)
                {
                    tarPlayer = _Util_CurrentLife(targetList, false, force ? 1.0f : 0.8f);
                }

                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                
                break;

            case NAutoSkillFlag.AS_DeSpel:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);

                tarPlayer = _Util_CurrentBuff(targetList, false);
                if (force && tarPlayer == null)
                {
                    tarPlayer = _Util_Closest(targetList, m_Player);
                }

                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_Evade:
                //  일정 확률로 강제 이동시킴
                if (m_RelationProcTime <= 0.0f)
                {                    
                    // The same 80% cutscene test and 70% roll as AfterBase can force the evade.
                    // Otherwise it happens only when _Util_InDanger reports a threat, and its
                    // sideways direction then replaces the random forward or back choice.
                    CinemaDirector.Cutscene evaluteCutscene = m_Player.m_CineHandle.GetMainCutScene();
                    if (evaluteCutscene != null)
                    {
                        // 스킬연출이 진행도가 80%이상 진행한 좌표를 사용함.
                        if (evaluteCutscene.RunningTime / evaluteCutscene.Duration > 0.8f)
                        {
                            if (NUtil.TestChance(0.7f))
                            {
                                force = true;
                            }
                            else
                            {
                                m_RelationProcTime = UnityEngine.Random.Range(0.5f, 1.0f);
                            }
                        }
                    }                    
                }

                Vector3 center = Vector3.forward;
                
                if(UnityEngine.Random.Range(0.0f, 1.0f) >= 0.5f)
                {
                    center = Vector3.forward;
                }
                else
                {
                    center = Vector3.back;
                }

                if (force || _Util_InDanger(ref center))
                {
                    FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                    // tarPlayer is the farthest target, but tarPos does not use it: the
                    // destination is the apply range along center from the caster. For example,
                    // range 3 along back from the origin gives (0, 0, -3), with movePos set.
                    tarPlayer = _Util_Farthest(targetList, m_Player);
                    if (tarPlayer != null)
                    {
                        tarPos = center * skillData.GetApplySkillRage() + m_Player.transform.position;
                        movePos = true;
                        bRet = true;
                    }
                    else
                    {
                        // In this fallback tarPos is not assigned, so it remains the Vector3.zero
                        // set on entry.
                        if(tarPlayer == null)
                        {
                            if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                            {
                                tarPlayer = m_Player;
                                bRet = true;
                            }
                        }
                    }
                }

                break;

            case NAutoSkillFlag.AS_Tanker:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);

                // Tanker uses a 0.9 HP-ratio threshold, or full when forced, falling back to the
                // caster for Self and Team skills.
                tarPlayer = _Util_CurrentLife(targetList, false, force ? 1.0f : 0.9f);
                if (tarPlayer == null)
                {
                    if (skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }

                break;

            case NAutoSkillFlag.AS_Ad:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_Ad(targetList, null, true);
                if (tarPlayer == null)
                {
                    if (skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_AdCenter:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_Ad(targetList, null, true);
                if (tarPlayer == null)
                {
                    if (skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    // The runner-up by AD is paired with the top pick. The midpoint is used only
                    // when they are within the plain apply range; for example, range 2 with
                    // targets 1.8 apart gives the midpoint, while 2.5 apart gives the top pick's
                    // position.
                    NPlayer tarPlayer2 = _Util_Ad(targetList, tarPlayer, true);
                    if (tarPlayer2 != null)
                    {
                        float curDist = (tarPlayer.transform.position - tarPlayer2.transform.position).magnitude;
                        if (curDist <= skillData.GetApplySkillRage())
                        {
                            tarPos = (tarPlayer.transform.position + tarPlayer2.transform.position) / 2.0f;
                        }
                        else
                        {
                            tarPos = tarPlayer.transform.position;
                        }
                    }
                    else
                    {
                        tarPos = tarPlayer.transform.position;
                    }

                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_Ap:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_Ap(targetList, null, true);
                if (tarPlayer == null)
                {
                    if (skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_ApCenter:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                tarPlayer = _Util_Ap(targetList, null, true);
                if (tarPlayer == null)
                {
                    if (skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    // Unlike AdCenter, the midpoint of the two highest-AP targets is used at any
                    // distance.
                    NPlayer tarPlayer2 = _Util_Ap(targetList, tarPlayer, true);
                    if (tarPlayer2 != null)
                    {
                        tarPos = (tarPlayer.transform.position + tarPlayer2.transform.position) / 2.0f;
                    }
                    else
                    {
                        tarPos = tarPlayer.transform.position;
                    }

                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_OnHit:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);

                tarPlayer = _Util_CurrentLife(targetList, false, force ? 1.0f : 0.9f);
                if(tarPlayer == null)
                {
                    // Team은 애초에 스킬 발동 대상을 더 넓게 잡아서, 특수 스킬이 FindSkill에서 검색이 안되면
                    // 0명에 의해서 오발동이 되어버려서 이곳에 예외 처리 하였음

                    // 타겟없는 Team / Self 만 나를 찾으라고 맡김. 
                    if(skillData.m_ApplyType == NApplyType.Self || skillData.m_ApplyType == NApplyType.Team)
                    {
                        tarPlayer = m_Player;
                    }
                }

                if (tarPlayer != null)
                {
                    if(force)
                    {
                        tarPos = tarPlayer.transform.position;
                        bRet = true;
                    }
                    else
                    {
                        // Unforced, OnHit fires on a 70% roll once the cooldown has run out, and a
                        // failed roll waits 0.5 to 1.5 seconds.
                        if (m_RelationProcTime <= 0.0f)
                        {
                            if (NUtil.TestChance(0.7f))
                            {
                                tarPos = tarPlayer.transform.position;
                                bRet = true;
                            }
                            else
                            {
                                m_RelationProcTime = UnityEngine.Random.Range(0.5f, 1.5f);
                            }
                        }
                    }
                }

                break;

            case NAutoSkillFlag.AS_HalfDeath:
                FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);

                // HalfDeath needs an HP ratio of 0.35 or less, or any ratio when forced.
                tarPlayer = _Util_CurrentLife(targetList, false, force ? 1.0f : 0.35f);
                if (tarPlayer != null)
                {
                    tarPos = tarPlayer.transform.position;
                    bRet = true;
                }
                break;

            case NAutoSkillFlag.AS_SelfAlmostDeath:
                // Fires only when the caster's own HP ratio is 0.25 or less, or always when
                // forced, and then takes the first search result.
                if(_Util_CurrentLife(m_Player, false, force ? 1.0f : 0.25f) != null)
                {
                    FindSkillApplyTarget(skillData, targetList, m_Player.GetTeamFlag(), 999, 0.0f, exceptList);
                    if(targetList.Count > 0)
                    {
                        tarPlayer = targetList[0];
                        tarPos = tarPlayer.transform.position;
                        bRet = true;
                    }
                }
                
                break;
        }

        // Spot targeting types always request a move to tarPos, even when no target was found and
        // the result is false.
        if (skillData.m_TargetingType == NTargetingType.ProjectileSpot
            || skillData.m_TargetingType == NTargetingType.ExplosionSpot
            || skillData.m_TargetingType == NTargetingType.MeleeSpot)
        {
            movePos = true;
        }

        return bRet;
    }

    /// <summary>
    /// Maps the inventory slot to an index: base slots count from 0 at Skill_Base1 up to the slot
    /// before Skill_Ultimate, and Ultimate maps to 2. For example, Skill_Base1 + 1 gives 1; any
    /// other slot gives -1.
    /// </summary>
    protected int GetSkillSlot(NSkillData skillData)
    {
        int idx = -1;
        NSKillInstType skillType = m_Player.m_SkillInven.FindSkillSlot(skillData);
        if(skillType >= NSKillInstType.Skill_Base1 && skillType < NSKillInstType.Skill_Ultimate)
        {
            idx = skillType - NSKillInstType.Skill_Base1;
        }

        if(skillType == NSKillInstType.Skill_Ultimate)
        {
            idx = 2;
        }

        return idx;
    }

    /// <summary>
    /// NavMeshAgent.Raycast traces along the navmesh from the agent toward pos and reports where it
    /// was blocked. On a block, that point is returned. Otherwise the original pos is returned,
    /// because vCorrect was copied before the 0.1 lift.
    /// </summary>
    public Vector3 AttachNavGround(Vector3 pos)
    {
        Vector3 vCorrect = pos;
        bool oldFlag;
        NavMeshHit hit;

        if (m_Navi != null && m_Navi.m_NavMeshAgent != null)
        {
            // The agent is enabled just for the raycast, since Unity only allows it on an active
            // agent, and its previous enabled state is restored afterwards.
            oldFlag = m_Navi.m_NavMeshAgent.enabled;
            m_Navi.m_NavMeshAgent.enabled = true;

            pos.y += 0.1f;
            if (m_Navi.m_NavMeshAgent.Raycast(pos, out hit))
            {
                vCorrect = hit.position;
            }

            m_Navi.m_NavMeshAgent.enabled = oldFlag;
        }

        return vCorrect;
    }
}
