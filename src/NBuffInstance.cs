/*
 * Holds one applied buff: who cast it, who carries it, the data that defines it, and the skill or
 * item that produced it. It drives that buff from InitBuffInst through repeated UpdateBuff calls
 * to BuffEnd. InitBuffInst must run first, because it fixes the duration, resets the timers and
 * stores the references that every other method reads. UpdateBuff advances the elapsed time, calls
 * the ProcessUpdate hook and returns false once the buff should be removed, spending the stacks
 * held in m_OverlapCount on the way. Stat queries go through GetBuffMulRatio (a clamped
 * multiplier) and GetBuffValue (an unclamped addend), both switched on the buff type, with amounts
 * scaled by item and skill level through the GetBuff* helpers. The other members spawn and clean
 * up effect objects, report what the carrier may do, and show floating text popups.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Buff 기본 인스턴스.
/// Buff 종류별로 이 인스턴스를 상속 받도록 만들면 된다.
/// </summary>
public class NBuffInstance
{
    /// <summary>
    /// Owner's ability component. Its m_Player supplies position, rotation and scale for spawned
    /// effects, and its totals feed Duration and several value formulas, so it must be set before
    /// any of those run.
    /// </summary>
    protected NAbilityBase m_Ability;	// 어트리뷰트
    /// <summary>
    /// Caster. It is used as an attach target for effects: first when the buff is the casting
    /// skill's own self buff, otherwise only after the target.
    /// </summary>
    protected NPlayer m_CastPlayer; // 시전자
    /// <summary>
    /// Carrier of the buff. It is the preferred attach target for effects and explosions, except
    /// for the caster's self buff.
    /// </summary>
    protected NPlayer m_TargetPlayer;	// 버프 받은 사람.
    /// <summary>
    /// Taken from the attackPos argument of InitBuffInst; this class only stores it and exposes it
    /// through BuffPos.
    /// </summary>
    protected Vector3 m_BuffPos;		// 버프 터지는 곳 (NBuffNorm 에서는 안쓰임)
    /// <summary>
    /// Starts at 1 in InitBuffInst. Phase 2 or 3 changes speed, attack speed and skill permissions
    /// for some types. A Phase-use buff is only allowed to end at expiry while the phase is 1.
    /// </summary>
    protected byte m_BuffPhase;			// 버프의 단계 (NBuffNorm 에서는 안쓰임)
    /// <summary>
    /// Freely settable through BuffValue. In this class it is read directly only as a count-like
    /// multiplier for IH_CollectKill, Devil_Mantra and Devil_CorpseSuck, each of which ignores it
    /// below 1. Most formulas call the GetBuffValue() helper instead.
    /// </summary>
    protected float m_BuffValue; // 버프 value (아이템 강화로 오르는 수치 포함된 값)
    protected float m_BuffValue1;		// 버프 value (NBuffNorm 에서는 안쓰임)
    /// <summary>
    /// Stacks beyond the first: several formulas use m_OverlapCount + 1 as the total. UpdateBuff
    /// spends one per expiry before a non-stackable buff ends. It is not reset by InitBuffInst.
    /// </summary>
    protected int m_OverlapCount;	// 중첩 횟수
    /// <summary>
    /// Seconds elapsed since init or the last reset. It is compared against Duration, or against
    /// GetBuffActTime for activated buffs, to decide expiry.
    /// </summary>
    protected float m_ProcTime;		// 경과 시간
    /// <summary>
    /// Starts at 1 in InitBuffInst and ResetProcTime and grows with the same delta as m_ProcTime.
    /// This class only exposes it through ProcTimeSec.
    /// </summary>
    protected float m_ProcTimeSec;      // 1초당 경과 시간

    /// <summary>
    /// Raw duration fixed once in InitBuffInst. It is never changed by UpdateBuff; readers normally
    /// go through the Duration property, which may shorten it.
    /// </summary>
    protected float m_Duration; // 지속 시간
    
    protected NBuffData m_BuffData; // 버프 데이터
    protected NSkillInstance m_BySkillInst; // 시전 스킬
    protected NItemInstance m_ByItemInst; // 시전 아이템

    /// <summary>
    /// Chooses which item bonus the GetBuff* helpers use: amplify when true, enhance when false,
    /// never both. It must be set before InitBuffInst, because the duration is computed there.
    /// </summary>
    protected bool m_ByItemAmp;		// 아이템 강화여부

    /// <summary>
    /// When set, UpdateBuff returns false on its next call. There is one exception: a non-stackable
    /// buff with stacks left only loses one stack and the flag is cleared.
    /// </summary>
    protected bool m_ForceDelete; // 강제 삭제
    /// <summary>
    /// Fixed by InitBuffInst and read-only afterwards. It selects GetBuffActTime over GetBuffTime
    /// for the lifetime, and flips or enables many branches in the stat and permission switches.
    /// </summary>
    protected bool m_BuffActivate; // 버프 발동 여부
    /// <summary>
    /// Only stored and exposed here; nothing in this class reads it.
    /// </summary>
    protected bool m_HideBuffIcon; // 버프 아이콘 출력 여부

    /// <summary>
    /// Begin effect created once by BuffBegin and released by ClearInitEffect. ShowBuff toggles it.
    /// </summary>
    protected GameObject m_InitEffect;
    /// <summary>
    /// Explosion object created once by BuffBegin. BuffEnd releases it only for buff types with
    /// m_ExpExpire set; otherwise the reference stays as it is.
    /// </summary>
    protected GameObject m_InitExplosion;
    /// <summary>
    /// This class only reads and clears it, in BuffEnd. An object carrying an NPlayer is faded out
    /// there rather than destroyed.
    /// </summary>
    protected GameObject m_InitSpawn;
    public Vector3 BuffPos { get { return m_BuffPos; } }
    public float BuffValue { get { return m_BuffValue; } set { m_BuffValue = value; } }

    public bool ByItemAmp { get { return m_ByItemAmp; } set { m_ByItemAmp = value; } }

    public bool ForceDelete { get { return m_ForceDelete; } set { m_ForceDelete = value; } }
    public bool BuffActivate { get { return m_BuffActivate; } }
    public bool HideBuffIcon { get { return m_HideBuffIcon; } set { m_HideBuffIcon = value; } }

    /// <summary>
    /// Duration actually used for expiry. Cleanable buff types are shortened by the owner's
    /// strong-max total taken as a percent, and the result stays within 0 and the raw duration. It
    /// reads m_BuffData.m_BuffTypeData without a null check, so buff data must be present.
    /// </summary>
    public float Duration {
        get {
            
            float duration = m_Duration;
            // 클린 가능한 버프일 경우 
            if (m_BuffData.m_BuffTypeData.m_CleanAble)
            {
                float strongSkillOn = m_Ability.GetTotalStrongMax();
                strongSkillOn = strongSkillOn * 0.01f; // 강공베이스버프 이자또. 저장 안하자또 =ㅂ=;
                // Example: raw 10 seconds and a strong max of 30 give 10 - 10 * 0.3 = 7. A strong
                // max of 150 gives -5, which is clamped to 0.
                duration = Mathf.Clamp(m_Duration - (m_Duration * strongSkillOn), 0, m_Duration);
            }
            return duration;
        }
        // Writes the raw value, so a cleanable buff can read back a smaller number than was just
        // set.
        set { m_Duration = value; }
    }

    public float ProcTime {
        get { return m_ProcTime; }
        set { m_ProcTime = value; }
    }
    public float ProcTimeSec {
        get { return m_ProcTimeSec; }
        set { m_ProcTimeSec = value; }
    }
    

    public int OverlapCount {
        get { return m_OverlapCount; }
        set { m_OverlapCount = value; }
    }
    public NPlayer CastPlayer { get { return m_CastPlayer; } }
    public NPlayer TargetPlayer { get { return m_TargetPlayer; } }
    public NBuffData BuffData { get { return m_BuffData; } set { m_BuffData = value; } }
    /// <summary>
    /// Null-safe shortcut to the casting skill's data. GetBuffSpriteName relies on it to fall
    /// through to the item.
    /// </summary>
    public NSkillData BySkillData { get { return (m_BySkillInst != null) ? m_BySkillInst.m_SkillData : null; } }
    public NSkillInstance BySkillInst { get { return m_BySkillInst; } }
    public byte BuffPhase { get { return m_BuffPhase; } set { m_BuffPhase = value; } }
    public NItemInstance ByItemInst { get { return m_ByItemInst; } }

    /// <summary>
    /// 버프 인스턴스를 초기화
    /// </summary>
    /// <param name="abilityBase"> 어트리뷰트 </param>
    /// <param name="castPlayer"> 버프를 시전한 유저 </param>
    /// <param name="tarPlayer"> 버프를 받는 유저 </param>
    /// <param name="buffData"> 버프 데이터 </param>
    /// <param name="bySkillData"> 버프를 시전한 스킬 </param>
    /// <param name="attackPos"> 버프 이펙트 터지는 위치 </param>
    public void InitBuffInst(NAbilityBase abilityBase, NPlayer castPlayer, NPlayer tarPlayer, NBuffData buffData, NSkillInstance bySkillData, NItemInstance byItem, Vector3 attackPos, bool buffActive)
    {
        // Only references and timers are set here; stacks, ForceDelete, ByItemAmp and the spawned
        // effect fields keep whatever they already held.
        m_Ability = abilityBase;
        m_CastPlayer = castPlayer;
        m_TargetPlayer = tarPlayer;
        m_BuffPos = attackPos;
        m_BuffData = buffData;
        m_BySkillInst = bySkillData;
        m_ByItemInst = byItem;
        // Same starting values as ResetProcTime: elapsed time 0, per-second counter 1, and phase
        // 1.
        m_ProcTime = 0;
        m_ProcTimeSec = 1;
        m_BuffPhase = 1;
        m_BuffActivate = buffActive;
        
        // The lifetime is computed once from the skill and item levels at this moment. Without
        // buff data, m_Duration keeps its previous value, which is 0 on a fresh instance.
        if (m_BuffData != null)
        {
            // 지속시간을 미리 체크하여 결정 한다.
            if (buffActive) // 발동중인 버프라면
                m_Duration = GetBuffActTime();
            else
                m_Duration = GetBuffTime();
        }
    }

    /// <summary>
    /// 버프 아틀라스 받아온다. 
    /// 스킬로 시전된 버프라면 스킬 아틀라스를 리턴.
    /// 아이템으로 시전된 버프라면 아이템 아틀라스 리턴
    /// </summary>
    /// <returns></returns>
    public UIAtlas GetBuffAtlas()
    {
        // A skill source with data wins over an item source. With neither, null is returned and
        // the caller gets no atlas.
        if (m_BySkillInst != null && m_BySkillInst.m_SkillData != null) {
            return m_BySkillInst.m_SkillData.GetSkillAtlas();
        }
        else if (m_ByItemInst != null) {
            return m_ByItemInst.GetItemAtlas();
        }
        return null;
    }

    /// <summary>
    /// 버프의 스프라이트 네임을 받아온다
    /// 스킬일경우 스킬
    /// 아이템일 경우 아이템 스프라이트 네임 리턴
    /// </summary>
    /// <returns></returns>
    public string GetBuffSpriteName()
    {
        // Same priority as GetBuffAtlas, skill before item, but it falls back to an empty string
        // instead of null.
        if (BySkillData != null)
            return BySkillData.GetSkillSpriteName();
        else if (m_ByItemInst != null)
            return m_ByItemInst.GetItemSpriteName();
        else
            return string.Empty;
    }

    public int GetBuffTypeIndex()
    {
        // Returns 0 when no data is attached, so callers cannot tell that case apart from a type
        // whose index is 0.
        if (m_BuffData != null)
            return m_BuffData.GetBuffTypeIndex();
        else
            return 0;
    }
    /// <summary>
    /// 죽으면 버프 나가는 게시(Effect/dead)에서 잠시 있게 하기
    /// SceneGame Dlv에서 씀.
    /// </summary>
    /// <param name="show"></param>
    public void ShowBuff(bool show)
    {
        // The spawn root comes from the cinematic config when one exists. Hiding only deactivates
        // the objects, while showing also moves them under the root when that root is active.
        GameObject spawnRootObj = null;
        if (NCineConfig.sm_Instance != null)
            spawnRootObj = NCineConfig.sm_Instance.GetSpawnRoot();

        if (m_InitEffect != null)
        {
            m_InitEffect.SetActive(show);
            // Reparenting happens only when showing and the root is active; otherwise the effect
            // keeps its current parent.
            if (show && spawnRootObj != null && spawnRootObj.active)
                m_InitEffect.transform.parent = spawnRootObj.transform;
        }

        if (m_InitExplosion != null)
        {
            m_InitExplosion.SetActive(show);
            if (show && spawnRootObj != null && spawnRootObj.active)
                m_InitExplosion.transform.parent = spawnRootObj.transform;
        }
    }


    public GameObject SpawnBuffEffect(int prefabPath, GameObject attachObj = null, bool autoDestroy = false)
    {
        // Zero means no effect is configured, so nothing is looked up or spawned.
        if (prefabPath == 0)
            return null;

        string fullpath = string.Empty;
        // Turns the numeric id into an asset path through the data manager's string map. Without a
        // manager, or when the id is not mapped, the path stays empty and null is returned.
        if (NDataManager.sm_Instance)
            fullpath = NDataManager.sm_Instance.FindStringDataMap(prefabPath);

        if (!string.IsNullOrEmpty(fullpath))
        {
            return SpawnBuffEffect(fullpath, attachObj, autoDestroy);
        }

        return null;
    }
    public GameObject SpawnBuffEffect(int prefabPath, Vector3 pos, bool autoDestroy = false)
    {
        if (prefabPath == 0)
            return null;

        string fullpath = string.Empty;
        if (NDataManager.sm_Instance)
            fullpath = NDataManager.sm_Instance.FindStringDataMap(prefabPath);

        if (!string.IsNullOrEmpty(fullpath))
        {
            return SpawnBuffEffect(fullpath, pos, autoDestroy);
        }

        return null;
    }
    /// <summary>
    /// Position-only spawn: it loads and instantiates the asset and sets its world position. There
    /// is no reparenting, scaling, attaching or auto-destruct, and it works without buff data.
    /// </summary>
    public GameObject SpawnBuffEffect(string prefabPath, Vector3 pos, bool autoDestroy = false)
    {
        GameObject fxObj = null;
        GameObject fxAsset = AssetLoader.LoadAsset<GameObject>(prefabPath, true);
        if (fxAsset != null)
        {
            fxObj = GameObject.Instantiate(fxAsset);
            if (fxObj != null)
            {
                fxObj.transform.position = pos;
            }
        }

        return fxObj;
    }
    public GameObject SpawnBuffEffect(string prefabPath, GameObject attachObj = null, bool autoDestroy = false)
    {
        // Without buff data or a path, nothing is spawned and the caller gets null.
        if (m_BuffData == null || string.IsNullOrEmpty(prefabPath))
            return null;

        GameObject fxObj = null;
        GameObject fxAsset = AssetLoader.LoadAsset<GameObject>(prefabPath, true);
        if (fxAsset != null)
        {
            fxObj = GameObject.Instantiate(fxAsset);
            if (fxObj != null)
            {
                GameObject spawnRootObj = null;
                if (NCineConfig.sm_Instance != null)
                    spawnRootObj = NCineConfig.sm_Instance.GetSpawnRoot();

                // Instances are moved under the active spawn root when one exists, matching what
                // ShowBuff does.
                if (spawnRootObj != null && spawnRootObj.active)
                {
                    fxObj.transform.parent = spawnRootObj.transform; // 이펙트 폴더 자식으로 바꾸면서 fps 올림
                }


                // The effect copies the owner's scale, with x negated when the owner has xNeg set.
                // For example, scale (1,1,1) on a flipped owner becomes (-1,1,1). Position and
                // rotation are copied from the owner as well.
                Vector3 fxObjLocalScale = m_Ability.m_Player.transform.localScale;
                if (m_Ability.m_Player.xNeg)
                    fxObjLocalScale.x *= -1;

                fxObj.transform.localScale = fxObjLocalScale;


                fxObj.transform.position = m_Ability.m_Player.transform.position;
                fxObj.transform.rotation = m_Ability.m_Player.transform.rotation;


                // Only prefabs with an NAttachParent follow someone.
                NAttachParent parent = fxObj.GetComponent<NAttachParent>();
                if (parent != null)
                {
                    // Attach priority: an explicit attachObj first. If the buff is the casting
                    // skill's self buff, the caster is used, then the target. Otherwise the target
                    // is used, then the caster. With none of these, m_AttachObj keeps the prefab's
                    // value.
                    if (attachObj != null)
                    {
                        parent.m_AttachObj = attachObj;
                    }
                    else if (m_BySkillInst != null && m_BySkillInst.m_SkillData.m_SelfBuffData == m_BuffData)
                    {
                        if (m_CastPlayer != null)
                            parent.m_AttachObj = m_CastPlayer.gameObject;
                        else if (m_TargetPlayer != null)
                            parent.m_AttachObj = m_TargetPlayer.gameObject;
                    }
                    else if (m_TargetPlayer != null)
                        parent.m_AttachObj = m_TargetPlayer.gameObject;
                    else if (m_CastPlayer != null)
                        parent.m_AttachObj = m_CastPlayer.gameObject;

                    // Runs the component's LateUpdate right after m_AttachObj is set, rather than
                    // leaving it to the engine's per-frame call.
                    parent.LateUpdate();
                }

                // Auto-destruct is switched on only when asked for and only if the prefab has the
                // component. Otherwise the caller owns the object's lifetime.
                if (autoDestroy)
                {
                    NcAutoDestruct dest = fxObj.GetComponent<NcAutoDestruct>();
                    if (dest != null)
                    {
                        dest.enabled = true;
                    }
                }
            }
        }

        return fxObj;
    }


    protected GameObject SpawnExplosion(Vector3 pos, bool reAct = false, int param = 0, NApplyType applyType = NApplyType.None)
    {
        // The apply type passed in wins. With None, the casting skill's apply type is used when
        // there is a skill, else None is kept.
        if (applyType == NApplyType.None)
        {
            if (m_BySkillInst != null)
                applyType = m_BySkillInst.m_SkillData.m_ApplyType;
        }

        // Explosion data comes from the buff type, not the skill, and placement uses the owner's
        // rotation and scale. The call needs m_BuffData and m_Ability.m_Player to be set.
        GameObject obj = NExplosion.SpawnExplosion(m_Ability.m_Player, m_TargetPlayer, pos, m_Ability.m_Player.transform.rotation, m_Ability.m_Player.transform.localScale, Vector3.up, m_BySkillInst, m_BuffData.m_BuffTypeData.m_ExpData, applyType, reAct, param);
        if (obj != null)
        {
            // Attach priority here is target, then caster, then the ability component's own
            // object, so an attached explosion always gets some anchor.
            NAttachParent parent = obj.GetComponent<NAttachParent>();
            if (parent != null)
            {
                if (m_TargetPlayer != null)
                    parent.m_AttachObj = m_TargetPlayer.gameObject;
                else if (m_CastPlayer != null)
                    parent.m_AttachObj = m_CastPlayer.gameObject;
                else
                    parent.m_AttachObj = m_Ability.gameObject;

                parent.LateUpdate();
            }
        }

        return obj;
    }

    /// <summary>
    /// 필드 타임이 있는 경우 턴 업데이트를 한다.
    /// </summary>
    public virtual void UpdateTurn()
    {

    }

    /// <summary>
    /// 버프 업데이트를 한다.
    /// 맞으면 밀려나거나 지속되는 효과가 있는 건 이 녀석을 쓰면 될듯
    /// 
    /// </summary>
    /// <returns></returns>
    public virtual bool UpdateBuff()
    {
        // Three global conditions freeze the clock: a running tutorial, the first intro wave, and
        // ultimate playback. A frozen clock does not skip ProcessUpdate or the expiry checks that
        // follow.
        bool bIsEnable = true;

        // 튜토리얼 중이면 .. 버프 Update 진행안함.
        if (NTutorialManagerGui.sm_Instance != null && NTutorialManagerGui.sm_Instance.IsTutoPlaying())
            bIsEnable = false;

        // 첫시작 인트로 웨이브 .. 버프 Update 진행 안함.
        if (NEnemyManager.sm_Instance != null 
            && NEnemyManager.sm_Instance.m_WaveIndex == 0 
            && NGameManager.sm_GameManager != null
            && NGameManager.sm_GameManager.m_GameState == NGameState.NGameState_IntroWave)
            bIsEnable = false;

        // 네트워크 레이드 웨이브 시작 / 웨이브 종료 /웨이브 사이 .. 버프 Update 진행 안함.
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.IsUltimatePlaying())
            bIsEnable = false;


        // Both counters advance by the same game delta, so they always differ by the starting
        // offset of 1 unless a subclass writes one of them.
        if (bIsEnable == true)
        {
            m_ProcTime += NUtil.GameDeltaTime();

            // 1초당 타임 누적
            m_ProcTimeSec += NUtil.GameDeltaTime();
        }
        
        // The subclass hook runs every call, even while the clock is frozen and even on the call
        // that ends the buff.
        ProcessUpdate();

        float duration = Duration;
        // Activated buffs use the activation time, queried fresh each call, and ignore stacks. A
        // non-positive activation time means only ForceDelete can end them.
        if (m_BuffActivate)
        { 
            if (GetBuffActTime() > 0.0f && m_ProcTime >= GetBuffActTime() )
            {
                m_ForceDelete = true;
            }
        }
        else
        {
            // A non-positive Duration means the buff never expires by time and ends only through
            // ForceDelete.
            if (duration > 0.0f)
            {
                if (m_ProcTime >= duration || m_ForceDelete)
                {
                    // Example for a non-stackable buff with Duration 5 and two extra stacks: at 5
                    // s one stack is spent and the clock restarts, the same happens at 10 s, and
                    // at 15 s the buff ends, for 15 s in total.
                    if (m_OverlapCount > 0)
                    {
                        // Stackable buffs drop all stacks at once and end on the first expiry.
                        if (IsStack())
                        {
                            m_OverlapCount = 0;
                            m_ForceDelete = true;
                        }
                        else
                        {
                            // Spending one stack also cancels a pending ForceDelete, so forcing
                            // removal of a non-stackable stacked buff only costs one stack per
                            // call.
                            m_OverlapCount--;
                            m_ForceDelete = false;
                            m_ProcTime = 0.0f;
                        }
                    }
                    else
                    {
                        // Duration-use buffs, and Phase-use buffs still at phase 1, end here. Any
                        // other buff restarts its clock and repeats. If ForceDelete led here, the
                        // restart does not save it: the final check still returns false.
                        if (m_BuffData.m_BuffTypeData.m_BuffUse == NBuffUse.Duration || (m_BuffData.m_BuffTypeData.m_BuffUse == NBuffUse.Phase && m_BuffPhase == 1))
                            return false;
                        else
                            m_ProcTime = 0.0f;
                    }
                }
            }
        }
        // Returning false tells the caller to remove this instance.
        if (m_ForceDelete)
            return false;

        return true;
    }

    /// <summary>
    /// 잠만 .. 온리 히트에서 검사만 하고 치유를 파원으로 넘기고 파원 힐펑션에서
    /// 리엑티브를 검사하면 연계 같은거 됨... 즉 이펑션이 필요없음
    /// </summary>
    public static void OnReActBuff(NPlayer attPlayer, NPlayer onHitPlayer, NSkillData skillData)
    {

    }


    /// <summary>
    /// 버프가 시작될 때 발생 될 함수
    /// </summary>
    public virtual void BuffBegin()
    {
       
        // FX
        if (m_BuffData != null && m_InitEffect == null && IsSpawnBegin())
        {
            // The null check on m_InitEffect makes repeated BuffBegin calls spawn the begin effect
            // only once.
            m_InitEffect = SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_BeginBuffPath);
        }
        
        // Explosion
        if (m_BuffData.m_BuffTypeData.m_ExpData != null && m_InitExplosion == null && IsSpawnExplosion())
        {
            // Spawned at the owner's current position, without reactivation, using the casting
            // skill's apply type when there is one.
            m_InitExplosion = SpawnExplosion(m_Ability.m_Player.transform.position, false, 0, NApplyType.None);
                       
        }

        // Projectile
        if (m_BuffData.m_BuffTypeData.m_ExpData != null && IsSpawnProjectile()) // 프로젝타일 활성화
        {
        }
    }

    /// <summary>
    ///  버프가 끝난 직후 이펙트 삭제 함수
    /// </summary>
    protected void ClearInitEffect()
    {
        // A disabled NcAutoDestruct is switched on with zero lifetime, so removal goes through
        // that component. Without one, or when it is already running, the object is destroyed
        // directly. The field is cleared in both cases, so a second call does nothing.
        if (m_InitEffect != null)
        {
            NcAutoDestruct dest = m_InitEffect.GetComponent<NcAutoDestruct>();
            if (dest != null && dest.enabled == false)
            {
                dest.enabled = true;
                dest.m_fLifeTime = 0.0f;
            }
            else
                GameObject.Destroy(m_InitEffect);
            m_InitEffect = null;
        }
    }

   
    /// <summary>
    /// 버프가 끝날 때 발생 될 함수
    /// </summary>
    public virtual void BuffEnd()
    {
        // The begin effect is always released; the explosion is handled only for buff types that
        // ask for it.
        ClearInitEffect();

        // For types without m_ExpExpire the explosion reference is left as it is.
        if (m_BuffData != null && m_BuffData.m_BuffTypeData.m_ExpExpire) // 버프만료 시 폭발 이펙트 셋팅 되어 있을 경우
        {
            if (m_InitExplosion != null)
            {
                NcAutoDestruct source = m_InitExplosion.GetComponent<NcAutoDestruct>();
                if (source != null)
                {
                    source.m_fLifeTime = 0.0f;
                    source.enabled = true;  //AutoDestruct 가 달려 있는 이펙트만, 아톰 프리팹과 Destroy
                }
                else
                    GameObject.Destroy(m_InitExplosion);
                m_InitExplosion = null;
            }
            
        }

        // A spawned object with an NPlayer fades out instead of being destroyed; anything else is
        // destroyed at once.
        if (m_InitSpawn != null){
            NPlayer pPlayer = m_InitSpawn.GetComponent<NPlayer>();
            if (pPlayer != null)
            {
                pPlayer.SetFadeModel(true, 0.3f, true);
            }
            else
                GameObject.Destroy(m_InitSpawn);
            m_InitSpawn = null;
        }

        // The end effect is spawned with auto-destruct on and is not stored, so nothing here
        // tracks or removes it later.
        if (IsSpawnEnd() && m_BuffData != null && (int)m_BuffData.m_BuffTypeData.m_EndBuffPath > 0)
        {
            SpawnBuffEffect((int)m_BuffData.m_BuffTypeData.m_EndBuffPath, null, true);
        }
    }

    /// <summary>
    /// 버프 업데이트 하면서 호출 되는 함수.
    /// </summary>
    protected virtual void ProcessUpdate()
    {
    }




    /// <summary>
    /// 버프 시작점 보일지 여부
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsSpawnBegin()
    {
        // Buff types listed here get no begin effect. Every other type does, provided its begin
        // path is configured.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.Devil_Ignition:
            case NBuffType.Devil_Blessing:
            case NBuffType.Devil_Purification:
            case NBuffType.IW_RedIgnition:
            case NBuffType.IW_AngelShield:
            case NBuffType.IW_BloodShield:
            case NBuffType.WeakPointAttack:
            case NBuffType.IH_RandHeal:
            case NBuffType.IH_RichVein:
            case NBuffType.IH_DeepBleed:
            case NBuffType.SoulHarvest:
            case NBuffType.IS_Pure:
            case NBuffType.IS_NorthGlacier:
            case NBuffType.IN_Spirit:
            case NBuffType.IN_RandShield:
                return false;
        }
        return true;
    }

    /// <summary>
    /// 버프 끝점 보일지 여부
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsSpawnEnd()
    {
        // The three shield types here skip the end effect; all others spawn it when an end path is
        // set.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.IW_AngelShield:
            case NBuffType.IW_BloodShield:
            case NBuffType.IN_RandShield:
                return false;
        }
        return true;
    }

    /// <summary>
    /// 폭발 특효 발생시킬지 여부
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsSpawnExplosion()
    {
        // Types listed here skip the begin explosion even when explosion data exists.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.HeavySnow:
            case NBuffType.Referee:
            case NBuffType.Pollen:
            case NBuffType.HuntingTrap:
            case NBuffType.SpiderWeb:
            case NBuffType.Decompose:
            case NBuffType.MagneticArrest:
            case NBuffType.Assault:
            case NBuffType.Surge:
            case NBuffType.ElecCharge:
            case NBuffType.SandFog:
            case NBuffType.NewBlood:
            case NBuffType.EnergyArrest:
            case NBuffType.JordanRiver:
            case NBuffType.DarkPlague:
            case NBuffType.DarkHeal:
            case NBuffType.AbsorptionExp:
            case NBuffType.GodOfAngry:
            case NBuffType.StarNest:
            case NBuffType.AngrySand:
            case NBuffType.MoonSkyDance:
            case NBuffType.CallOfIce:
            case NBuffType.Giant:
            case NBuffType.IW_Thunder:
            case NBuffType.IA_Rescue:
                return false;
        }
        return true;
    }

    /// <summary>
    /// 날라가는 프로젝타일 발생시킬지 여부
    /// </summary>
    /// <returns></returns>
    protected virtual bool IsSpawnProjectile()
    {
        // The base class allows projectiles for every buff type.
        return true;
    }

    // 대미지를 줄 때 버프 영향을 고려해서 newAdDamage, newApDamage, newVitalDealType 셋
    public virtual void OnBuffNotify_TryDamage(NPlayer tarPlayer, NSkillInstance skillInst, int adDamage, int apDamage, NVitalDealType vitalDealType, out int newAdDamage, out int newApDamage, out NVitalDealType newVitalDealType)
    {
        // Base pass-through: the damage values and deal type leave unchanged, so buff types
        // without an override do not affect outgoing damage.
        newAdDamage = adDamage;
        newApDamage = apDamage;
        newVitalDealType = vitalDealType;
    }

    // OnHitDamage에 대해 카운터 버프 영향을 고려해서 newDamage, newDealType 셋
    public virtual void OnBuffNotify_TryOnHitDamage(NPlayer attPlayer, NSkillInstance skillInst, int adDamage, int apDamage, NVitalDealType vitalDealType, out int newAdDamage, out int newApDamage, out NVitalDealType newVitalDealType)
    {
        // Same pass-through for incoming damage on the carrier.
        newAdDamage = adDamage;
        newApDamage = apDamage;
        newVitalDealType = vitalDealType;
    }

    // HitDamage시 버프 처리 각 버프에서 각자 영향타입에 대해 버프에 따라 처리해줄 부분임.
    public virtual void OnBuffNotify_HitDamage(int adDamage, int apDamage, NPlayer tarPlayer, NSkillInstance skillInst)
    {
    }

    // HitDamage시 버프 처리 각 버프에서 각자 영향타입에 대해 버프에 따라 처리해줄 부분임.
    public virtual void OnBuffNotify_OnHitDamage(int adDamage, int apDamage, NPlayer attPlayer, NSkillInstance skillInst)
    {
    }

    /// <summary>
    /// 죽는 시점
    /// </summary>
    /// <param name="attPlayer"></param>
    /// <param name="skillInst"></param>
    public virtual void OnBuffNotify_Death(NPlayer attPlayer, NSkillInstance skillInst)
    {

    }

    /// <summary>
    /// 이 녀석이 죽이는 시점
    /// </summary>
    /// <param name="tarPlayer"></param>
    /// <param name="skillInst"></param>
    public virtual void OnBuffNotify_Kill(NPlayer tarPlayer, NSkillInstance skillInst)
    {

    }

    public virtual void OnBuffNotify_OnSkill(NSkillData skillData, int skill_idx)
    {

    }

    public virtual void OnBuffNotify_OnPostSkill(NSkillData skillData, int skill_idx)
    {

    }

    public virtual void OnBuffNotify_AttributeRatio(bool advantageous, float curRatio, out float newRatio)
    {
        // Pass-through: the attribute ratio is returned unchanged unless a subclass overrides
        // this.
        newRatio = curRatio;
    }

    public virtual void OnBuffNotify_OnAddBuff(NBuffInstance newBuffInst)
    {

    }

    public virtual bool OnBuffNotify_OverLap()
    {
        // The base answer is true for every buff type.
        return true;
    }

    public virtual int OnBuffNotify_SkillMecanim(NSkillData skillData)
    {
        // The base answer is 0 for every buff type.
        return 0;
    }

    /// <summary>
    /// 버프 몇 퍼센트 적용 시킬 지.
    /// UpDn 버프들 먹으려면 다 여기를 타야함.  ... 
    ///  ex) 대미지 10%(asd1011) UP의 경우 buffType = AD, buffValue(NBuffNorm에 정의) = 0.1, buf09에 써진 값 = 10이 들어옴.
    ///   캐릭터 ad * (0.1 * m_OverlapCount)
    /// </summary>
    /// <param name="buffType"></param>
    /// <returns></returns>
    public virtual float GetBuffMulRatio(NBuffType buffType, List<NBuffInstance> exceptBuffInst)
    {
        // Multiplier for one stat, starting at 1.0. A buff percent p usually adds or subtracts p *
        // 0.01. Example: AdUp with p = 20 returns 1.2 for AD and 1.0 for any other stat. The
        // exceptBuffInst argument is not read here.
        float ratio = 1.0f;
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            // Hard crowd control: the speed multiplier becomes exactly 0 while the buff lasts,
            // whatever the buff amounts are.
            case NBuffType.Stun:
            case NBuffType.Sleep:
            case NBuffType.WaterJail:
            case NBuffType.IceJail:
            case NBuffType.StoneMaker:
            case NBuffType.Taken:
            case NBuffType.PlantJail:
            case NBuffType.TrapJail:
            case NBuffType.MagicJail:
            case NBuffType.TreeJail:
            case NBuffType.RuneJail:
            case NBuffType.LightJail:
            case NBuffType.DarkJail:
            case NBuffType.KissOfSnake:
            case NBuffType.GlideAttker:
            case NBuffType.KnockBack:
            case NBuffType.BloodCocoon:
                if (buffType == NBuffType.Speed)
                    ratio = 0.0f;
                break;
            // Immortality raises Armor and Resist by its percent.
            case NBuffType.Immortality:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            // Giant lowers Armor and Resist while activated and raises them otherwise, by the same
            // percent.
            case NBuffType.Giant:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        if (m_BuffActivate)
                            ratio -= GetBuffPersent() * 0.01f;
                        else
                            ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.SummonArmorUp:
                switch (buffType)
                {
                    case NBuffType.Armor:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.MakeChild:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Speed:
                        ratio -= GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            // StoneSkin stops movement only in activated phase 2 and raises defenses only while
            // not activated.
            case NBuffType.StoneSkin:
                switch (buffType)
                {
                    case NBuffType.Speed:
                        if (m_BuffActivate)
                        {
                            if (m_BuffPhase == 2)
                            {
                                ratio = 0.0f;
                            }
                        }
                        break;
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        if (m_BuffActivate == false) ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            // 활성화될 경우 스피드 0
            case NBuffType.GazeOfFear:
            // These types zero speed only while activated.
            case NBuffType.HuntingTrap:
            case NBuffType.Anchor:
            case NBuffType.IW_KingSord:
            case NBuffType.IS_NorthGlacier:
            case NBuffType.StarNest:
                if (buffType == NBuffType.Speed)
                {
                    if (m_BuffActivate)
                        ratio = 0.0f;
                }
                break;
            case NBuffType.Stalactite:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            if (m_BuffActivate)
                                ratio -= GetBuffPersent() * 0.01f;
                            else
                                ratio += GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.SandVortex:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            ratio += GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            // Activated DarkAx lowers Armor per total stack. Example: two extra stacks and p = 10
            // give 1 - 3 * 0.1 = 0.7.
            case NBuffType.IW_DarkAx:
                switch (buffType)
                {
                    case NBuffType.Armor:
                        {
                            if (m_BuffActivate)
                                ratio -= (m_OverlapCount + 1) * GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.BurnCloth:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            // Stacks count as overlap + 1, capped at the type's overlap limit.
                            // Example: overlap 4, limit 3, p = 10 give over = 3 and a ratio of
                            // 0.7.
                            float over = Mathf.Clamp(m_OverlapCount + 1, 1, m_BuffData.m_BuffTypeData.m_BuffOverlapCount);
                            ratio -= GetBuffPersent() * 0.01f * over;
                        }
                        break;
                }
                break;
            case NBuffType.Corrosion:
            case NBuffType.CrackArmor:
                switch (buffType)
                {
                    case NBuffType.Armor:
                        {
                            float over = Mathf.Clamp(m_OverlapCount + 1, 1, m_BuffData.m_BuffTypeData.m_BuffOverlapCount);
                            ratio -= GetBuffPersent() * 0.01f * over;
                        }
                        break;
                }
                break;
            //CoT 참조바람...
            case NBuffType.Slow:
            case NBuffType.Poison:
            case NBuffType.PollutionArea:
            case NBuffType.RuneGate:
            case NBuffType.GroundStrike:
            case NBuffType.Dazzling:
            case NBuffType.SkullFear:
                if (buffType == NBuffType.Speed)
                    ratio -= GetBuffPersent() * 0.01f;
                break;
            case NBuffType.SprintRush:
                switch (buffType)
                {
                    case NBuffType.AD:
                        {
                            // AD grows with the owner's current speed bonus, capped at 10.
                            // Example: a speed multiplier of 1.5 gives 0.5, and a buff value of
                            // 0.4 adds 0.2 to the AD ratio.
                            float currRatio = Mathf.Clamp(m_Ability.GetSpeedAdd(null, 1.0f) - 1.0f, 0.0f, 10.0f); //최대 10배 스피드
                            ratio += currRatio * GetBuffValue();
                        }
                        break;
                    case NBuffType.Speed:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.GofOfSavior:
                if (buffType == NBuffType.Speed)
                    ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.ApUp:
            case NBuffType.Devil_Flame:
                if (buffType == NBuffType.AP)
                    ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.Emo_ApUp:
                // Emo formula: p * 0.01 plus p * 0.01 * stacks * level factor. Example: p = 10,
                // two stacks, level factor 0.5 give 0.1 + 0.1 = 0.2, so the AP ratio is 1.2. Round
                // leaves the whole-number overlap unchanged.
                if (buffType == NBuffType.AP) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.ApDn:
                if (buffType == NBuffType.AP)
                    ratio -= GetBuffPersent() * 0.01f;
                break;
            case NBuffType.AdUp:
            case NBuffType.WaterAdUp:
            case NBuffType.Devil_Judge:
                if (buffType == NBuffType.AD)
                    ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.Emo_AdUp:
                if (buffType == NBuffType.AD) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.AdDn:
                if (buffType == NBuffType.AD)
                    ratio -= GetBuffPersent() * 0.01f;
                break;
            case NBuffType.LifeRegenPersent:
                {
                    if (buffType == NBuffType.LifeRegen)
                        ratio += GetBuffPersent() * 0.01f;
                }
                break;
            case NBuffType.ManaRegenPersent:
                {
                    if (buffType == NBuffType.ManaRegen)
                        ratio += GetBuffPersent() * 0.01f;
                }
                break;
            case NBuffType.Outrage:  //분노
                {
                    switch (buffType)
                    {
                        case NBuffType.AD:
                            // Outrage uses a fixed 0.25 per stack, ignoring buff data. Three
                            // stacks give 1.75 for both AD and AP.
                            ratio += m_OverlapCount * 0.25f;
                            break;
                        case NBuffType.AP:
                            ratio += m_OverlapCount * 0.25f;
                            break;
                    }
                }
                break;
            case NBuffType.SaberTiger:  //새배검호랑이
                {
                    switch (buffType)
                    {
                        case NBuffType.AD:
                        case NBuffType.AP:
                            ratio += GetBuffPersent() * 0.01f;
                            break;
                    }
                }
                break;
            case NBuffType.LightShield:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            ratio += GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.Assault:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            if (m_BuffActivate)
                                ratio += GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.ArmorOfGod:
            case NBuffType.Adrenaline:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            ratio += GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.Emo_ArmorIncBuff:
                if (buffType == NBuffType.Armor) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.ArmorIncBuff:
            case NBuffType.Devil_Barrier:
                if (buffType == NBuffType.Armor)
                    ratio += GetBuffPersent() * 0.01f;
                break;

            case NBuffType.ArmorDecBuff:
                if (buffType == NBuffType.Armor)
                    ratio -= GetBuffPersent() * 0.01f;
                break;
            case NBuffType.Emo_ResistIncBuff:
                if (buffType == NBuffType.Resist) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.ResistIncBuff:
                if (buffType == NBuffType.Resist)
                    ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.ResistDecBuff:
                if (buffType == NBuffType.Resist)
                    ratio -= GetBuffPersent() * 0.01f;
                break;

            case NBuffType.ArmorPassPersent:
                {
                    if (buffType == NBuffType.ArmorPass)
                        ratio += GetBuffPersent() * 0.01f;
                }
                break;
            case NBuffType.ResistPassPersent:
                {
                    if (buffType == NBuffType.ResistPass)
                        ratio += GetBuffPersent() * 0.01f;
                }
                break;
            case NBuffType.Devil_Curse:
                if (m_BuffActivate)
                {
                    switch (buffType)
                    {
                        case NBuffType.Resist:
                        case NBuffType.Resist_Fire:
                        case NBuffType.Resist_Wind:
                        case NBuffType.Resist_Water:
                        case NBuffType.Resist_Earth:
                        case NBuffType.Resist_Dark:
                        case NBuffType.Resist_Light:
                            // Only while activated, every resist kind drops by p * 0.01 but never
                            // below 0. Example: p = 30 gives 0.7, and p = 150 gives 0.
                            ratio = Mathf.Clamp(ratio - GetBuffPersent() * 0.01f, 0.0f, ratio);
                            break;
                    }
                }
                break;
            case NBuffType.ArmorResistIncPer:
            case NBuffType.SteelShield:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.ArmorResistDecPer:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        ratio -= GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.Devil_Regeneration:
                {
                    if (buffType == NBuffType.LifeRegen && m_BuffActivate)
                        ratio += GetBuffPersent() * 0.01f;
                }
                break;
            case NBuffType.Devil_Rune:
                {
                    if (buffType == NBuffType.AD)
                    {
                        // Only extra stacks count, so a single Devil_Rune leaves AD unchanged.
                        if (m_OverlapCount > 0)
                            ratio += m_OverlapCount * GetBuffPersent() * 0.01f;
                    }
                }
                break;
            case NBuffType.Courage:
                {
                    switch (buffType)
                    {
                        case NBuffType.Armor:
                        case NBuffType.Resist:
                            ratio += GetBuffPersent() * 0.01f;
                            break;
                    }
                }
                break;
            case NBuffType.RoughSkin:
                {
                    if (buffType == NBuffType.Armor)
                        ratio += GetBuffPersent() * 0.01f;
                }
                break;
            case NBuffType.AccumArmorUp:
                {
                    switch (buffType)
                    {
                        case NBuffType.Armor:
                        case NBuffType.Resist:
                            // AccumArmorUp uses the total stacks: one extra stack with p = 5 gives
                            // 1 + 2 * 0.05 = 1.1.
                            ratio += (m_OverlapCount + 1) * GetBuffPersent() * 0.01f; ;
                            break;
                    }
                }
                break;
            case NBuffType.AccumArmorDn:
                {
                    switch (buffType)
                    {
                        case NBuffType.Armor:
                        case NBuffType.Resist:
                            ratio -= (m_OverlapCount + 1) * GetBuffPersent() * 0.01f; ;
                            break;
                    }
                }
                break;
            case NBuffType.SharpBlade:
                {
                    if (buffType == NBuffType.CriticalDamagePersent)
                        ratio += GetBuffValue();  // 수치 값임 => 특수 버프를 동시에 할 수 잇어서 스킬쪽 일부 수정
                }
                break;
            case NBuffType.Formation_32_Front:
            case NBuffType.Formation_23_Front:
            case NBuffType.Formation_41_Front:
            case NBuffType.Formation_14_Front:
                switch (buffType)
                {
                    case NBuffType.Life:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                    case NBuffType.Armor:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                    case NBuffType.Resist:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.Formation_32_Back:
            case NBuffType.Formation_23_Back:
            case NBuffType.Formation_41_Back:
            case NBuffType.Formation_14_Back:
                switch (buffType)
                {
                    case NBuffType.AD:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                    case NBuffType.AP:
                        ratio += GetBuffPersent() * 0.01f;
                        break;
                }
                break;
            case NBuffType.Emo_ArmorPassIncBuff:
                if (buffType == NBuffType.ArmorPass) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.ArmorPassIncBuff:
                if (buffType == NBuffType.ArmorPass)
                    ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.ResistPassIncBuff:
                if (buffType == NBuffType.ResistPass)
                    ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.Emo_ResistPassIncBuff:
                if (buffType == NBuffType.ResistPass) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.Devil_Ignition:
            case NBuffType.IW_RedIgnition:
                if (buffType == NBuffType.LifeRegen)
                {
                    // Activated ignition stops life regeneration by zeroing its multiplier.
                    if (m_BuffActivate)
                        ratio = 0.0f;
                }
                break;
            case NBuffType.InfiIgnition:
            case NBuffType.Ignition:
            case NBuffType.DarkEnergy:
            case NBuffType.Judgment:
                // These types stop life regeneration for their whole lifetime, activated or not.
                if (buffType == NBuffType.LifeRegen)
                    ratio = 0.0f;
                break;
            case NBuffType.Guild_Ad:
                if (buffType == NBuffType.AD)
                {
                    // Guild bonuses come from a guild table keyed by the skill level converted to
                    // ushort. Without a skill source nothing is added.
                    if (m_BySkillInst != null)
                        ratio += NGuildInven.GetSkillAbility_Ad((ushort)(int)m_BySkillInst.m_SkillLevel) * 0.01f;
                }
                break;
            case NBuffType.Guild_Armor:
                if (buffType == NBuffType.Armor)
                {
                    if (m_BySkillInst != null)
                        ratio += NGuildInven.GetSkillAbility_Armor((ushort)(int)m_BySkillInst.m_SkillLevel) * 0.01f;
                }
                break;
            case NBuffType.Guild_Ap:
                if (buffType == NBuffType.AP)
                {
                    if (m_BySkillInst != null)
                        ratio += NGuildInven.GetSkillAbility_Ap((ushort)(int)m_BySkillInst.m_SkillLevel) * 0.01f;
                }
                break;
            case NBuffType.Guild_Resist:
                if (buffType == NBuffType.Resist)
                {
                    if (m_BySkillInst != null)
                        ratio += NGuildInven.GetSkillAbility_Resist((ushort)(int)m_BySkillInst.m_SkillLevel) * 0.01f;
                }
                break;
            case NBuffType.Guild_Life:
                if (buffType == NBuffType.Life)
                {
                    if (m_BySkillInst != null)
                        ratio += NGuildInven.GetSkillAbility_Life((ushort)(int)m_BySkillInst.m_SkillLevel) * 0.01f;
                }
                break;
            case NBuffType.IA_Advance:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            // Only inactive IA_Advance adds, once per extra stack; with no extra
                            // stacks Armor and Resist stay unchanged.
                            if (m_BuffActivate == false && m_OverlapCount > 0)
                                ratio += m_OverlapCount * GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.IH_CollectKill:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            // The multiplier here is the stored m_BuffValue, not the data value.
                            // Example: m_BuffValue 3 and p = 5 add 0.15. Values below 1 add
                            // nothing.
                            if (m_BuffActivate == false && m_BuffValue >= 1.0f)
                                ratio += m_BuffValue * GetBuffPersent() * 0.01f;
                        }
                        break;
                }
                break;
            case NBuffType.IA_AmpAp:
                {
                    if (buffType == NBuffType.AP)
                    {
                        if (m_BuffActivate == false)
                            ratio += GetBuffPersent() * 0.01f;
                    }
                }
                break;
            case NBuffType.IR_StealAp:
                {
                    if (buffType == NBuffType.AP)
                    {
                        if (m_BuffActivate == false)
                        {
                            // Inactive: +p * 0.01 per extra stack. Activated: -p * 0.01 per total
                            // stack. Example with one extra stack and p = 10: 1.1 inactive, 0.8
                            // activated.
                            if (m_OverlapCount > 0)
                                ratio += m_OverlapCount * GetBuffPersent() * 0.01f;
                        }
                        else
                            ratio -= (m_OverlapCount + 1) * GetBuffPersent() * 0.01f;
                    }
                }
                break;

            // These types have no multiplier effect; each of them contributes only through the
            // additive GetBuffValue switch.
            case NBuffType.Emo_CriticalDamagePersent:
            case NBuffType.Emo_CriticalChance:
            case NBuffType.Acc_CriUp:
            case NBuffType.Acc_StrongUp:
            case NBuffType.Devil_Accelerate:
            case NBuffType.CriticalDamagePersent:
            case NBuffType.CriticalChance:
            case NBuffType.AttSpeedPersent:
            case NBuffType.AdSucking:
            case NBuffType.ApSucking:
                break;
            default:
                // Any other type raises only the stat of its own buff type by its percent.
                if (buffType == m_BuffData.m_BuffTypeData.m_BuffType)
                    ratio += GetBuffPersent() * 0.01f;
                break;

        }
        // The result always lies between 0 and 10. Example: BurnCloth at three stacks with p = 40
        // gives -0.2, which is returned as 0.
        return Mathf.Clamp(ratio, 0.0f, 10.0f);
    }

    /// <summary>
    /// 버프 몇 수치 적용 시킬 지.
    /// UpDn 버프들 먹으려면 다 여기를 타야함.
    /// 그리고 버프타입을 체크해서 각 버프마다 들어가는 수치 값을 넘긴다.
    ///  ex) 분노가룡(asd1174)의 경우 buffType = AD, AP, buffValue(NBuffNorm에 정의) = 0.15f...
    ///   캐릭터 ad + 캐릭터 ad*(0.15 * m_OverlapCount)
    ///   (캐릭터 ad는 get 함수에서)
    /// </summary>
    /// <param name="buffType"></param>
    /// <returns></returns>
    public virtual float GetBuffValue(NBuffType buffType, List<NBuffInstance> exceptBuffInst)
    {
        // Additive amount for one stat, starting at 0 and never clamped, so negative results pass
        // straight to the caller. Amounts mix the data value, the raw percent and scaled percents
        // depending on the type. The exceptBuffInst argument is not read here.
        float ratio = 0.0f;
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.CursedFlame:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        // CursedFlame subtracts its value from both Armor and Resist.
                        ratio -= GetBuffValue();
                        break;
                }
                break;
            case NBuffType.Assault:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        {
                            if (m_BuffActivate)
                                ratio += GetBuffValue();
                            break;
                        }
                }
                break;
            case NBuffType.SunnyDay:
                {
                    if (buffType == NBuffType.LifeRegen)
                        ratio += GetBuffValue();
                }
                break;
            case NBuffType.Courage:
                {
                    switch (buffType)
                    {
                        case NBuffType.Armor:
                        case NBuffType.Resist:
                            ratio += GetBuffValue();
                            break;
                    }
                }
                break;
            case NBuffType.StrongWill:
                {
                    if (buffType == NBuffType.LifeRegen && m_BuffActivate)
                        ratio += GetBuffValue();
                }
                break;
            case NBuffType.HealingFactor:
                {
                    if (buffType == NBuffType.LifeRegen)
                        ratio += GetBuffValue();
                }
                break;
            case NBuffType.Devil_Mantra:
                {
                    if (buffType == NBuffType.AP)
                    {
                        // The stored m_BuffValue multiplies the data value, capped by GetBuffMax.
                        // Example: value 2, m_BuffValue 5, max 8 give 10, clamped to 8.
                        if( m_BuffValue >= 1.0f )
                            ratio += Mathf.Clamp(GetBuffValue() * m_BuffValue, 0.0f, GetBuffMax());
                    }
                }
                break;
            case NBuffType.Devil_CorpseSuck:
                {
                    if (buffType == NBuffType.ManaRegen)
                    {
                        if( m_BuffValue >= 1.0f )
                            ratio += Mathf.Clamp(GetBuffValue() * m_BuffValue, 0.0f, GetBuffMax());
                    }
                }
                break;
            case NBuffType.AttSpeedPersent:
                {
                    if (buffType == m_BuffData.m_BuffTypeData.m_BuffType)
                        ratio -= GetBuffPersent(); // 수치 값임 => 특수 버프를 동시에 할 수 잇어서 스킬쪽 일부 수정
                }
                break;
            case NBuffType.Devil_Accelerate:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_OverlapCount > 0)
                            ratio -= m_OverlapCount * GetBuffPersent();
                    }
                }
                break;
            case NBuffType.Snowstorm:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                        ratio += GetBuffPersent();
                }
                break;
            case NBuffType.TimeControl:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_BuffActivate)
                            ratio -= GetBuffPersent();
                        else
                            ratio += GetBuffPersent();
                    }
                }
                break;
            case NBuffType.Adrenaline:
                switch (buffType)
                {
                    case NBuffType.Strong:
                        ratio += GetBuffValue();
                        break;
                    case NBuffType.AttSpeedPersent:
                        ratio -= GetBuffPersent();
                        break;
                }
                break;
            case NBuffType.Emo_AttackSpeedUp:
                // Unlike AttackSpeedUp, this percent is scaled by 0.01. Example: p = 10, two
                // stacks, level factor 0.5 yield -0.2.
                if (buffType == NBuffType.AttSpeedPersent) ratio -= GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.AttackSpeedUp:
            case NBuffType.WestWind:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                        ratio -= GetBuffPersent();
                }
                break;
            case NBuffType.CallOfIce:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        // Phase 3 adds the percent, phase 2 subtracts it, and phase 1 adds
                        // nothing.
                        if (m_BuffPhase == 3)
                            ratio += GetBuffPersent();
                        else if (m_BuffPhase == 2)
                            ratio -= GetBuffPersent();
                    }
                }
                break;
            case NBuffType.AttackSpeedDn:
            case NBuffType.IceMark:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                        ratio += GetBuffPersent();
                }
                break;
            case NBuffType.ShieldOfKing:
            case NBuffType.HeavySnow:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_BuffActivate)
                            ratio += GetBuffPersent();
                    }
                }
                break;
            case NBuffType.WindShield:
                {
                    switch (buffType)
                    {
                        case NBuffType.AttSpeedPersent:
                            ratio -= GetBuffValue();
                            break;
                    }
                }
                break;
            case NBuffType.CriticalDamagePersent:
            case NBuffType.CriticalChance:
            case NBuffType.AdSucking:
            case NBuffType.ApSucking:
                if (buffType == m_BuffData.m_BuffTypeData.m_BuffType)
                    ratio += GetBuffPersent();
                break;
            case NBuffType.Emo_CriticalChance:
                if (buffType == NBuffType.CriticalChance) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.Emo_CriticalDamagePersent:
                if (buffType == NBuffType.CriticalDamagePersent) ratio += GetBuffPersent() * 0.01f + (GetBuffPersent() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.SharpBlade:
                {
                    if (buffType == NBuffType.CriticalChance)
                        ratio += GetBuffPersent();
                }
                break;
            case NBuffType.AccumArmorUp:
                {
                    switch (buffType)
                    {
                        case NBuffType.Armor:
                        case NBuffType.Resist:
                            ratio += (m_OverlapCount + 1) * GetBuffValue(); ;
                            break;
                    }
                }
                break;
            case NBuffType.AccumArmorDn:
                {
                    switch (buffType)
                    {
                        case NBuffType.Armor:
                        case NBuffType.Resist:
                            ratio -= (m_OverlapCount + 1) * GetBuffValue(); ;
                            break;
                    }
                }
                break;
            case NBuffType.ArmorPiercingShell:
                {
                    switch (buffType)
                    {
                        case NBuffType.ArmorPass:
                        case NBuffType.ResistPass:
                            ratio += GetBuffValue(); // 수치 값임
                            break;
                    }
                }
                break;
            case NBuffType.ArmorResistAdd:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        ratio += GetBuffValue();  // 수치 값임
                        break;
                }
                break;
            case NBuffType.ArmorResistRemove:
                switch (buffType)
                {
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                        ratio -= GetBuffValue();  // 수치 값임
                        break;
                }
                break;
            case NBuffType.Emo_HpRegenUpBuff:
                if (buffType == NBuffType.LifeRegen) ratio += GetBuffValue() * 0.01f + (GetBuffValue() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.HpRegenUpBuff:
                {
                    if (buffType == NBuffType.LifeRegen)
                        ratio += GetBuffValue();
                }
                break;
            case NBuffType.HpRegenDnBuff:
                {
                    if (buffType == NBuffType.LifeRegen)
                        ratio -= GetBuffValue();
                }
                break;
            case NBuffType.Emo_ManaRegenUpBuff:
                if (buffType == NBuffType.ManaRegen) ratio += GetBuffValue() * 0.01f + (GetBuffValue() * 0.01f * Mathf.Round(m_OverlapCount) * (float)m_BuffData.m_BuffTypeData.m_LevelFactor);
                break;
            case NBuffType.ManaRegenUpBuff:
                {
                    if (buffType == NBuffType.ManaRegen)
                        ratio += GetBuffValue();
                }
                break;
            case NBuffType.ManaRegenDnBuff:
                {
                    if (buffType == NBuffType.ManaRegen)
                        ratio -= GetBuffValue();
                }
                break;
            case NBuffType.CriticalPowerUp:
                {
                    switch (buffType)
                    {
                        case NBuffType.CriticalChance:
                            {
                                ratio += GetBuffValue();
                            }
                            break;
                        case NBuffType.CriticalDamagePersent:
                            {
                                ratio += GetBuffPersent();
                            }
                            break;
                    }
                }
                break;
            case NBuffType.Acc_AdUP:
                if (buffType == NBuffType.AD) ratio += GetBuffValue();
                break;
            case NBuffType.Acc_ArmorIncBuff:
                if (buffType == NBuffType.Armor) ratio += GetBuffValue();
                break;
            case NBuffType.Acc_ResistIncBuff:
                if (buffType == NBuffType.Resist) ratio += GetBuffValue();
                break;
            case NBuffType.Acc_ApUP:
                if (buffType == NBuffType.AP) ratio += GetBuffValue();
                break;
            case NBuffType.Acc_LifeUp:
                if (buffType == NBuffType.Life) ratio += GetBuffValue();
                break;
            case NBuffType.Acc_CoolDn:
                if (buffType == NBuffType.DecCooling) ratio += GetBuffPersent() * 0.01f;
                break;
            case NBuffType.Acc_CriUp:
                if (buffType == NBuffType.CriticalChance) ratio += GetBuffPersent();
                break;

            case NBuffType.Acc_StrongUp:
                if (buffType == NBuffType.Strong) ratio += GetBuffPersent() * 0.01f;
                break;

            // 고릴라 ai 특수 버프
            case NBuffType.MobRaidMarker:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Life:
                    case NBuffType.DecCooling:
                        // Marker amounts come from the current stage, not from buff data, so all
                        // markers of one kind give the same bonus within a stage.
                        ratio += GetMobRaidMarker(buffType);
                        break;
                }
                break;
            case NBuffType.MobBossMarker:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Life:
                    case NBuffType.DecCooling:
                        ratio += GetMobBossMarker(buffType);
                        break;
                }
                break;
            case NBuffType.MobMidBossMarker:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Life:
                    case NBuffType.DecCooling:
                        ratio += GetMobMidBossMarker(buffType);
                        break;
                }
                break;
            case NBuffType.MobWarriorMarker:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Life:
                    case NBuffType.DecCooling:
                        ratio += GetMobWarriorMarker(buffType);
                        break;
                }
                break;
            case NBuffType.MobHunterMarker:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Life:
                    case NBuffType.DecCooling:
                        ratio += GetMobHunterMarker(buffType);
                        break;
                }
                break;
            case NBuffType.MobMageMarker:
                switch (buffType)
                {
                    case NBuffType.AD:
                    case NBuffType.AP:
                    case NBuffType.Armor:
                    case NBuffType.Resist:
                    case NBuffType.Life:
                    case NBuffType.DecCooling:
                        ratio += GetMobMageMarker(buffType);
                        break;
                }
                break;
            case NBuffType.Devil_ManaTree:
                if (buffType == NBuffType.ManaRegen)
                    ratio += m_Ability.GetTotalManaMax() * (GetBuffPersent() * 0.01f); 
                break;
            case NBuffType.Devil_Patience:
                if (buffType == NBuffType.LifeRegen)
                    ratio += m_Ability.GetTotalLifeMax() * (GetBuffPersent() * 0.01f); 
                break;

            case NBuffType.Devil_PowerMana:
                if (buffType == NBuffType.AP)
                    ratio += m_Ability.GetTotalManaMax() * (GetBuffPersent() * 0.01f); 
                break;
            case NBuffType.IW_FairyTear:
                {
                    if (buffType == NBuffType.AP)
                    {
                        if (m_OverlapCount > 0)
                            ratio += Mathf.Clamp(GetBuffValue() * m_OverlapCount, 0.0f, GetBuffMax());
                    }
                }
                break;
            case NBuffType.IW_Roa:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_BuffActivate)
                            ratio += (m_OverlapCount + 1) * GetBuffPersent();
                    }
                }
                break;
            case NBuffType.IH_Watcher:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_OverlapCount > 0)
                            ratio -= m_OverlapCount * GetBuffPersent();
                    }
                }
                break;
            case NBuffType.IA_IceArmor:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_BuffActivate)
                            ratio += GetBuffPersent();
                    }
                }
                break;
            case NBuffType.IW_Anger:
                {
                    if (buffType == NBuffType.AttSpeedPersent)
                    {
                        if (m_BuffActivate)
                            ratio -= (m_OverlapCount + 1) * GetBuffPersent();
                    }
                }
                break;
            case NBuffType.IS_Hermes:
                {
                    if (buffType == NBuffType.Strong)
                    {
                        if (m_BuffActivate)
                            ratio += GetBuffPersent() * 0.01f;
                    }
                }
                break;
            case NBuffType.IR_BoostSuck:
                {
                    if (buffType == NBuffType.AdSucking)
                    {
                        if (m_BuffActivate)
                        {
                            if (m_OverlapCount > 0)
                                ratio += m_OverlapCount * GetBuffPersent();
                        }
                    }
                }
                break;
            case NBuffType.IS_BoostLife:
                {
                    if (buffType == NBuffType.Life)
                    {
                        if (m_BuffActivate == false)
                            ratio += m_Ability.GetLifeMax() * GetBuffPersent() * 0.01f;
                    }
                }
                break;
            default:
                // Any other type adds its data value only to its own stat.
                if (buffType == m_BuffData.m_BuffTypeData.m_BuffType)
                    ratio += GetBuffValue();
                break;
        }
        return ratio;
    }
 
    private List<NBuffInstance> GetExceptBuffInst()
    {
        // Builds a one-element list holding only this instance.
        List<NBuffInstance> listExceptInst = new List<NBuffInstance>();
        listExceptInst.Add(this);

        return listExceptInst;
    }

    /// <summary>
    /// 지금 이 버프가 캐릭터 스킬 사용 가능한지 알려줌
    /// </summary>
    /// <returns></returns>
    public virtual bool GetEnableState()
    {
        // Returns false while this buff blocks skill actions. Stun and its listed relatives block
        // for the whole lifetime, and the others block only in the given state or phase.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            // 스킬 활성화
            case NBuffType.Stun:
            case NBuffType.Sleep:
            case NBuffType.WaterJail:
            case NBuffType.IceJail:
            case NBuffType.Taken:
            case NBuffType.StoneMaker:
            case NBuffType.KissOfSnake:
                return false;

            case NBuffType.StoneSkin:
                if (m_BuffActivate)
                {
                    if (m_BuffPhase == 2)
                    {
                        return false;
                    }
                }
                break;

            // 활성화될 경우 스킬 봉인. 
            case NBuffType.HuntingTrap:
            case NBuffType.Anchor:
            case NBuffType.GazeOfFear:
            case NBuffType.IW_KingSord:
            case NBuffType.IS_NorthGlacier:
            case NBuffType.StarNest:
                if (m_BuffActivate) return false;
                break;
            case NBuffType.KickMarker:
                // KickMarker blocks only in phase 2, and LightSword only in phase 3.
                if (m_BuffPhase == 2) return false;
                break;
            case NBuffType.LightSword:
                if (m_BuffPhase == 3) return false;
                break;
            case NBuffType.GlideAttker:
            case NBuffType.KnockBack:
            case NBuffType.Airbone:
            case NBuffType.SkullFear:
                return false;
        }
        return true;
    }

    /// <summary>
    /// 캐릭터가 죽을 수 있음?
    /// </summary>
    /// <returns></returns>
    public virtual bool GetDeathEnableState()
    {
        // The three listed types keep the carrier from dying for as long as they last.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.Immortality:
            case NBuffType.SummonDeath:
            case NBuffType.Unbeatable:
                return false;
        }
        return true;
    }
    /// <summary>
    /// 캐릭터 이동이 가능?
    /// </summary>
    /// <returns></returns>
    public virtual bool GetMoveEnableState()
    {
        // The first group blocks movement for the whole lifetime. The trap group blocks only while
        // activated, and StoneSkin only in activated phase 2.
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.IceJail:
            case NBuffType.StoneMaker:
            case NBuffType.KissOfSnake:
            case NBuffType.Stun:
            case NBuffType.Airbone:
            case NBuffType.KnockBack:
            case NBuffType.GlideAttker:
            case NBuffType.WaterJail:
            case NBuffType.Taken:
            case NBuffType.Sleep:
                return false;

            case NBuffType.HuntingTrap:
            case NBuffType.GazeOfFear:
            case NBuffType.Anchor:
            case NBuffType.IW_KingSord:
            case NBuffType.IS_NorthGlacier:
            case NBuffType.StarNest:
                if (m_BuffActivate)
                    return false;
                break;

		    case NBuffType.StoneSkin:
                if (m_BuffActivate && m_BuffPhase == 2)
                {
                    return false;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// 캐릭터 특정 스킬 이펙트 사용 가능한지? 
    /// </summary>
    /// <returns></returns>
    public virtual bool GetCommandEnableState(NSkillData skillData)
    {
        switch (m_BuffData.m_BuffTypeData.m_BuffType)
        {
            case NBuffType.Captivation:
            case NBuffType.Provocation:
            case NBuffType.Drunken:
            case NBuffType.Neurotoxin:
                return false;
            case NBuffType.MakeChild:
                // MakeChild blocks only ultimate skills, as judged by the owner's AI. A null skill
                // passes.
                if (skillData != null && m_Ability.m_Player.m_Ai.IsUltimateSkill(skillData))
                    return false;
                break;
        }
        return true;
    }

    /// <summary>
    /// 스킬 사용 가능한지?
    /// </summary>
    /// <returns></returns>
    public virtual bool GetSkillEnableState()
    {
        // Silencing and transforming types report that skills are unavailable.
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        switch (buffType)
        {
            case NBuffType.HorizonOfVoid:
            case NBuffType.MagicJail:
            case NBuffType.Polymorph:
            case NBuffType.Silent:
            case NBuffType.Provocation:
            case NBuffType.Silence:
            case NBuffType.Drunken:
                return false;
        }
        return true;
    }

    /// <summary>
    /// 스킬 외 입력 가능한지(대기상태 처리 부분에 들어감)
    /// </summary>
    /// <returns></returns>
    public virtual bool GetBaseEnableState()
    {
        // Only Polymorph blocks input outside skills.
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        switch (buffType)
        {
            case NBuffType.Polymorph:
                return false;
        }
        return true;
    }

    public virtual bool GetObstacleReflectionProjEnableState()
    {
        // Opposite default from the other checks: false unless the buff is one of the two shield
        // types.
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        switch (buffType)
        {
			case NBuffType.SteelShield:
			case NBuffType.ShieldBearer: return true;
		}
        return false;
    }

    /// <summary>
    /// 캐릭터에게 Proj가 부딪쳤을때 반사시키는 효과일경우
    /// </summary>
    /// <returns></returns>
    public virtual bool GetReflectionProjEnableState()
    {
        // Only IceBarrier reflects projectiles that hit the carrier.
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        if (NBuffType.IceBarrier == buffType)
			return true;
		else
			return false;
    }

    /// <summary>
    /// 타겟으로 지정 될수 있는지?
    /// </summary>
    /// <returns></returns>
    public virtual bool GetTargetEnableState()
    {
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        switch (buffType)
        {
            case NBuffType.HideCritical:
            case NBuffType.Unbeatable:
                return false;
            case NBuffType.SpiderWeb:
                {
                    // SpiderWeb hides the carrier from targeting only while activated.
                    if (m_BuffActivate) return false;
                }
                break;
        }
        return true;
    }


    public virtual bool GetTeamEnableState()
    {
        // These types make the carrier report false for team membership.
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        switch (buffType)
        {
            case NBuffType.Neurotoxin:
            case NBuffType.Drunken:
            case NBuffType.Captivation:
                return false;
        }
        return true;
    }

    /// <summary>
    /// OnHit 주기
    /// </summary>
    /// <returns></returns>
    public virtual bool GetOnHitEnableState(NSkillData skillData)
    {
        // IceJail, ArmorOfGod, MobRaidMarker and IS_NorthGlacier report false for every skill.
        NBuffType buffType = m_BuffData.m_BuffTypeData.m_BuffType;
        switch (buffType)
        {
            case NBuffType.IceJail:
            case NBuffType.ArmorOfGod:
            case NBuffType.MobRaidMarker:
                return false;
            case NBuffType.IS_NorthGlacier:
                if (m_BuffActivate)
                    return false;
                return false;
            case NBuffType.MobBossMarker:
                // Needs a non-null skillData. Base skills report false and every other skill type
                // reports true.
                if (skillData.m_SkillType != NSkillType.Base)
                    return true;
                return false;
        }
        return true;
    }


    /// <summary>
    /// 버프를 시전한 타겟에게 버프 메시지를 날려줌.
    /// 버프를 시전했을때에 필요한 메시지를 날려줄 때 사용.
    /// </summary>
    /// <param name="buffString"> 버프 이름 출력 </param>
    /// <param name="buffValue"> 효과 수치 (ex : 스턴 50%, 급가속 20%) </param>
    public static void OnApplyBuff(string buffString, GameObject attachObj, NBuffData buffData, int buffValue, string postFix = "")
    {
        // No popup is shown while the game GUI is hidden, once the game has reached the result
        // state or beyond, or when there is no text. There is no duplicate check in this version.
        if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.ShowGameGui == false)
            return;
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState >= NGameState.NGameState_GameResult)
            return;

        if (string.IsNullOrEmpty(buffString))
            return;

        // The popup prefab is instantiated as a child of the UI camera; the game manager must
        // exist for this.
        GameObject buffPresentPreFab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NBuffNorPreFab.prefab");
        if (NGameManager.sm_GameManager != null && buffPresentPreFab != null)
        {
            GameObject buffPresentObject = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam, buffPresentPreFab);
            if (buffPresentObject != null)
            {
                NBuffPresentGui buffPresentGui = buffPresentObject.GetComponent<NBuffPresentGui>();
                if (buffPresentGui != null)
                {
                    buffPresentGui.m_BuffPresentValue = buffValue;
                    if (string.IsNullOrEmpty(postFix))
                        buffPresentGui.m_BuffString = buffString;
                    else
                        buffPresentGui.m_BuffString = NUtil.Localize(postFix) + buffString;
                    buffPresentGui.UpdateBuffPresentGui();

                    buffPresentGui.m_AttachObj = attachObj;
                }

                // Existing popups on the same attach object are counted, not including the new
                // one, so the new popup is stacked above them.
                int buffPresentCount = 0;
                if (NGameManager.sm_GameManager.m_UiCam != null)
                {
                    for (int i = 0; i < NGameManager.sm_GameManager.m_UiCam.transform.childCount; ++i)
                    {
                        NBuffPresentGui curBuffPresentGui = NGameManager.sm_GameManager.m_UiCam.transform.GetChild(i).GetComponent<NBuffPresentGui>();
                        if (curBuffPresentGui != null && curBuffPresentGui != buffPresentGui && curBuffPresentGui.m_AttachObj == attachObj)
                            buffPresentCount++;
                    }
                }

                if (buffPresentGui != null)
                {
                    // Each earlier popup raises the offset by 0.2: two existing popups put the new
                    // one 0.4 higher.
                    buffPresentGui.m_Offset.y += (buffPresentCount * 0.2f);
                }
            }
        }
    }
    /// <summary>
    /// 버프를 시전한 타겟에게 버프 메시지를 날려줌.
    /// CoT 텍스트 및 버프 틱 증가를 제외하고, 실제로 시전한 버프가 캐릭터에게 적용되었을때 버프 타입에 따라 텍스트를 출력해준다.
    /// </summary>
    protected void OnApplyBuff(GameObject attachObj, NBuffData buffData, int buffValue, NVitalDealType dealType, string postFix = "") { OnApplyBuff(this, attachObj, buffData, buffValue, dealType, postFix); }
    /// <summary>
    /// Text is taken from the buff type: the debuff description for DeBuff, and the buff
    /// description for every other deal type. An empty description shows nothing.
    /// </summary>
    public static void OnApplyBuff(NBuffInstance buffInst, GameObject attachObj, NBuffData buffData, int buffValue = 0, NVitalDealType dealType = NVitalDealType.None, string postFix = "")
    {
        if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.ShowGameGui == false)
            return;
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState >= NGameState.NGameState_GameResult)
            return;

        string buffString = string.Empty;
        switch (dealType)
        {
            default:
                buffString = NUtil.Localize(buffInst.m_BuffData.m_BuffTypeData.m_BuffDescNs);
                break;
            case NVitalDealType.Buff:
                buffString = NUtil.Localize(buffInst.m_BuffData.m_BuffTypeData.m_BuffDescNs);
                break;
            case NVitalDealType.DeBuff:
                buffString = NUtil.Localize(buffInst.m_BuffData.m_BuffTypeData.m_DeBuffDescNs);
                break;
        }
        if (string.IsNullOrEmpty(buffString))
            return;

        // 실드 버프 팝업 중복 방지
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_UiCam != null)
        {
            // A popup is skipped when one on the same object already shows identical text, with
            // the localized postfix prefix included when given.
            for (int i = 0; i < NGameManager.sm_GameManager.m_UiCam.transform.childCount; ++i)
            {
                NBuffPresentGui curBuffPresentGui = NGameManager.sm_GameManager.m_UiCam.transform.GetChild(i).GetComponent<NBuffPresentGui>();
                if (curBuffPresentGui != null && curBuffPresentGui.m_AttachObj == attachObj)
                {
                    bool skip = false;
                    if (string.IsNullOrEmpty(postFix))
                    {
                        if (curBuffPresentGui.m_BuffString == buffString)
                            skip = true;
                    }
                    else
                    {
                        if (curBuffPresentGui.m_BuffString == NUtil.Localize(postFix) + buffString)
                            skip = true;
                    }

                    if (skip)
                        return;
                }
            }
        }


        // The popup path matches the string overload, but this version also hands the buff data to
        // the popup.
        GameObject preFab = AssetLoader.LoadAsset<GameObject>("bundle/gui/ingame/NBuffNorPreFab.prefab");
        if (NGameManager.sm_GameManager != null && preFab != null)
        {
            GameObject buffPresentObject = NGuiBase.AddChild(NGameManager.sm_GameManager.m_UiCam, preFab);
            if (buffPresentObject != null)
            {
                NBuffPresentGui buffPresentGui = buffPresentObject.GetComponent<NBuffPresentGui>();
                if (buffPresentGui != null)
                {
                    buffPresentGui.m_BuffPresentValue = buffValue;
                    if (string.IsNullOrEmpty(postFix))
                        buffPresentGui.m_BuffString = buffString;
                    else
                        buffPresentGui.m_BuffString = NUtil.Localize(postFix) + buffString;

                    buffPresentGui.BuffData = buffInst.m_BuffData;

                    buffPresentGui.m_AttachObj = attachObj;
                }

                int buffPresentCount = 0;
                if (NGameManager.sm_GameManager.m_UiCam != null)
                {
                    for (int i = 0; i < NGameManager.sm_GameManager.m_UiCam.transform.childCount; ++i)
                    {
                        NBuffPresentGui curBuffPresentGui = NGameManager.sm_GameManager.m_UiCam.transform.GetChild(i).GetComponent<NBuffPresentGui>();
                        if (curBuffPresentGui != null && curBuffPresentGui != buffPresentGui && curBuffPresentGui.m_AttachObj == attachObj)
                            buffPresentCount++;
                    }
                }

                if (buffPresentGui != null)
                {
                    buffPresentGui.m_Offset.y += (buffPresentCount * 0.2f);
                }
            }
        }
    }

    /// <summary>
    /// 버프 지속되는 시간 받아오기, 아이템 강화는 독립시킴
    /// 현재 시간상 스킬만 버프 지속시간에 영향을 미침.
    /// </summary>
    /// <returns></returns>
    public float GetBuffTime()
    {
        // Defaults mean no item and skill level 1, stored in the library's obscured numeric types.
        // An item supplies its random amplification, plus either its amplify or its enhance level
        // as chosen by m_ByItemAmp. The scaled result itself is computed by the buff data.
        ObscuredFloat randAmpMul = 1.0f;
        ObscuredInt itemLevMul = 0;
        ObscuredInt itemAmpMul = 0;
        ObscuredInt skillLevMul = 1;
        if (m_ByItemInst != null)
        {
            randAmpMul = m_ByItemInst.GetRandAmp();
            if (m_ByItemAmp)
                itemAmpMul = m_ByItemInst.GetItemAmplify();
            else
                itemLevMul = m_ByItemInst.GetItemEnhance();
        }
        if (m_BySkillInst != null)
        {
            skillLevMul = m_BySkillInst.m_SkillLevel;
        }
        // Both an item and a skill may contribute; the buff data combines all four factors.
        return m_BuffData.GetBuffTime(randAmpMul, itemLevMul, itemAmpMul, skillLevMul);
    }

    public float GetBuffActTime()
    {
        // Same factor gathering as GetBuffTime, but it returns the lifetime used once the buff is
        // activated. UpdateBuff queries it on every call for activated buffs.
        ObscuredFloat randAmpMul = 1.0f;
        ObscuredInt itemLevMul = 0;
        ObscuredInt itemAmpMul = 0;
        ObscuredInt skillLevMul = 1;
        if (m_ByItemInst != null)
        {
            randAmpMul = m_ByItemInst.GetRandAmp();
            if (m_ByItemAmp)
                itemAmpMul = m_ByItemInst.GetItemAmplify();
            else
                itemLevMul = m_ByItemInst.GetItemEnhance();
        }
        if (m_BySkillInst != null)
        {
            skillLevMul = m_BySkillInst.m_SkillLevel;
        }
        return m_BuffData.GetBuffActTime(randAmpMul, itemLevMul, itemAmpMul, skillLevMul);
    }

    /// <summary>
    /// 버프 수치 받아오기
    /// </summary>
    /// <returns></returns>
    public float GetBuffValue()
    {
        // Same four factors, here for the base value that most additive formulas use.
        ObscuredFloat randAmpMul = 1.0f;
        ObscuredInt itemLevMul = 0;
        ObscuredInt itemAmpMul = 0;
        ObscuredInt skillLevMul = 1;
        if (m_ByItemInst != null)
        {
            randAmpMul = m_ByItemInst.GetRandAmp();
            if (m_ByItemAmp)
                itemAmpMul = m_ByItemInst.GetItemAmplify();
            else
                itemLevMul = m_ByItemInst.GetItemEnhance();
        }
        if (m_BySkillInst != null)
        {
            skillLevMul = m_BySkillInst.m_SkillLevel;
        }
        return m_BuffData.GetBuffValue(randAmpMul, itemLevMul, itemAmpMul, skillLevMul);
    }

    /// <summary>
    /// 버프 들어가는 조건
    /// </summary>
    /// <returns></returns>
    public float GetBuffCondition()
    {
        // Returned straight from the data, without any item or skill scaling.
        return m_BuffData.m_BuffCondition;
    }
    /// <summary>
    /// 버프 퍼센트 받아오기
    /// </summary>
    /// <returns></returns>
    public float GetBuffPersent()
    {
        // Same four factors for the percent. Multiplier formulas scale it by 0.01, while several
        // attack speed and crit cases use it unscaled.
        ObscuredFloat randAmpMul = 1.0f;
        ObscuredInt itemLevMul = 0;
        ObscuredInt itemAmpMul = 0;
        ObscuredInt skillLevMul = 1;
        if (m_ByItemInst != null)
        {
            randAmpMul = m_ByItemInst.GetRandAmp();
            if (m_ByItemAmp)
                itemAmpMul = m_ByItemInst.GetItemAmplify();
            else
                itemLevMul = m_ByItemInst.GetItemEnhance();
        }
        if (m_BySkillInst != null)
        {
            skillLevMul = m_BySkillInst.m_SkillLevel;
        }
        return m_BuffData.GetBuffPersent(randAmpMul, itemLevMul, itemAmpMul, skillLevMul);
    }

    public float GetBuffMax()
    {
        // Same four factors for the cap used by the Devil_Mantra, Devil_CorpseSuck and
        // IW_FairyTear clamps.
        ObscuredFloat randAmpMul = 1.0f;
        ObscuredInt itemLevMul = 0;
        ObscuredInt itemAmpMul = 0;
        ObscuredInt skillLevMul = 1;
        if (m_ByItemInst != null)
        {
            randAmpMul = m_ByItemInst.GetRandAmp();
            if (m_ByItemAmp)
                itemAmpMul = m_ByItemInst.GetItemAmplify();
            else
                itemLevMul = m_ByItemInst.GetItemEnhance();
        }
        if (m_BySkillInst != null)
        {
            skillLevMul = m_BySkillInst.m_SkillLevel;
        }

        return m_BuffData.GetBuffMax(randAmpMul, itemLevMul, itemAmpMul, skillLevMul);
    }

    
    public float GetBuffOverlapCount()
    {
        // Same four factors for the scaled stack limit, returned as a float.
        ObscuredFloat randAmpMul = 1.0f;
        ObscuredInt itemLevMul = 0;
        ObscuredInt itemAmpMul = 0;
        ObscuredInt skillLevMul = 1;
        if (m_ByItemInst != null)
        {
            randAmpMul = m_ByItemInst.GetRandAmp();
            if (m_ByItemAmp)
                itemAmpMul = m_ByItemInst.GetItemAmplify();
            else
                itemLevMul = m_ByItemInst.GetItemEnhance();
        }
        if (m_BySkillInst != null)
        {
            skillLevMul = m_BySkillInst.m_SkillLevel;
        }

        return m_BuffData.GetBuffOverlapCount(randAmpMul, itemLevMul, itemAmpMul, skillLevMul);
    }

    protected NVitalDealType GetDealType()
    {
        // Ad and Static damage both map to AdDamage. Without a skill, or for an unlisted damage
        // type, the result is Buff.
        if (m_BySkillInst != null)
        {
            switch (m_BySkillInst.m_SkillData.m_DamageType)
            {
                case NDamageType.Ad:
                case NDamageType.Static:
                    return NVitalDealType.AdDamage;
                case NDamageType.Ap:
                    return NVitalDealType.ApDamage;
                case NDamageType.Fire:
                    return NVitalDealType.FireDamage;
                case NDamageType.Water:
                    return NVitalDealType.WaterDamage;
                case NDamageType.Wind:
                    return NVitalDealType.WindDamage;
                case NDamageType.Earth:
                    return NVitalDealType.EarthDamage;
                case NDamageType.Dark:
                    return NVitalDealType.DarkDamage;
                case NDamageType.Light:
                    return NVitalDealType.LightDamage;
                case NDamageType.Super:
                    return NVitalDealType.SuperDamage;
            }
        }
        return NVitalDealType.Buff;
    }
    /// <summary>
    /// 틱 타임을 리셋 시킨다
    /// </summary>
    public void ResetProcTime()
    {
        // Restores the same starting values as InitBuffInst but keeps the phase and stacks.
        m_ProcTime = 0;
        m_ProcTimeSec = 1;
    }

    public void CreateSkillFlash(NPlayer targetPlayer)
    {
        // Runs only when the casting skill defines flash explosion data; targetPlayer must be
        // non-null.
        if (m_BySkillInst != null && m_BySkillInst.m_SkillData != null && m_BySkillInst.m_SkillData.m_ExpFlashData != null)
        {
            Vector3 scale = m_Ability.m_Player.transform.localScale;
            Vector3 pos = Vector3.zero;

            if( m_Ability.m_Player != null )
            {
                // The flash sits at the target's hit point, pushed horizontally toward the owner
                // by the owner's radius plus 0.1. Example: owner at (4,1,0), target at (0,0,0),
                // radius 0.5 give direction (1,0,0) and position (0.6,0,0).
                Vector3 targetDiffPos = m_Ability.m_Player.GetHitPosition() - targetPlayer.GetHitPosition();
                targetDiffPos.y = 0;
                targetDiffPos.Normalize();
                pos = targetPlayer.GetHitPosition() + targetDiffPos * ( m_Ability.m_Player.GetRadius() + 0.1f );
            }
            else
            {
                pos = targetPlayer.GetHitPosition();
            }
		    
		    
		    Quaternion rotation = Quaternion.identity;
		    // Scale is the product of the target's and owner's scales, axis by axis, with no
		    // rotation applied.
		    Vector3 hitScale = new Vector3(targetPlayer.transform.localScale.x * scale.x, targetPlayer.transform.localScale.y * scale.y, targetPlayer.transform.localScale.z * scale.z);
            
		    NExplosion.SpawnExplosion(m_Ability.m_Player, targetPlayer, pos, rotation, hitScale, Vector3.up, m_BySkillInst, m_BySkillInst.m_SkillData.m_ExpFlashData, NApplyType.None);
        }
    }

    #region 고릴라 발표 및 마커 버프 체크

    public static float GetMobRaidMarker(NBuffType buffType)
    {
        // All marker helpers read the game manager without a null check, so they must only run in
        // a game scene. Raid example with factor 2 and difficulty 3: AD and AP 8, Armor and Resist
        // 15, Life 30, DecCooling 15.
        float factor = NGameManager.sm_GameManager.GetStageFactorByGameMode();
        float stageDiff = NGameManager.sm_GameManager.GetStageDifficultByGameMode();

        float value = 0.0f;
        switch (buffType) {
        case NBuffType.AD: value = factor * (stageDiff + 1); break;
        case NBuffType.AP: value = factor * (stageDiff + 1); break;
        case NBuffType.Armor: value = factor * 5 + 5; break;
        case NBuffType.Resist: value = factor * 5 + 5; break;
        case NBuffType.Life: value = factor * (stageDiff * 5); break;
        case NBuffType.DecCooling: value = stageDiff * 5; break;
        }
        return value;
    }

    public static float GetMobBossMarker(NBuffType buffType)
    {
        // Boss uses the same AD and AP as Raid and Armor factor * 5. With factor 2 and difficulty
        // 3 it gives Armor 10 and Life 2 * 60 + 400 = 520.
        float factor = NGameManager.sm_GameManager.GetStageFactorByGameMode();
        float stageDiff = NGameManager.sm_GameManager.GetStageDifficultByGameMode();

        float value = 0.0f;
        switch (buffType)
        {
        case NBuffType.AD: value = factor * (stageDiff + 1); break;
        case NBuffType.AP: value = factor * (stageDiff + 1); break;
        case NBuffType.Armor: value = factor * 5; break;
        case NBuffType.Resist: value = factor * 5; break;
        // The fixed 400 gives bosses extra life even when the stage factor is 0.
        case NBuffType.Life: value = factor * (stageDiff * 20) + 400; break;
        case NBuffType.DecCooling: value = stageDiff * 5; break;
        }

        return value;
    }

    public static float GetMobMidBossMarker(NBuffType buffType)
    {
        // Mid-boss uses the boss formulas with a smaller life term: factor 2 and difficulty 3 give
        // Life 2 * 45 + 100 = 190.
        float factor = NGameManager.sm_GameManager.GetStageFactorByGameMode();
        float stageDiff = NGameManager.sm_GameManager.GetStageDifficultByGameMode();

        float value = 0.0f;
        switch (buffType)
        {
        case NBuffType.AD: value = factor * (stageDiff + 1); break;
        case NBuffType.AP: value = factor * (stageDiff + 1); break;
        case NBuffType.Armor: value = factor * 5; break;
        case NBuffType.Resist: value = factor * 5; break;
        case NBuffType.Life: value = factor * (stageDiff * 15) + 100; break;
        case NBuffType.DecCooling: value = stageDiff * 5; break;
        }

        return value;
    }

    public static float GetMobWarriorMarker(NBuffType buffType)
    {
        // Warrior gets no AD or AP. With factor 2 and difficulty 3 it gets Armor and Resist 5,
        // Life 17, DecCooling 15.
        float factor = NGameManager.sm_GameManager.GetStageFactorByGameMode();
        float stageDiff = NGameManager.sm_GameManager.GetStageDifficultByGameMode();

        float value = 0.0f;
        switch (buffType)
        {
        case NBuffType.AD: value = 0; break;
        case NBuffType.AP: value = 0; break;
        case NBuffType.Armor: value = factor * 1 + stageDiff; break;
        case NBuffType.Resist: value = factor * 1 + stageDiff; break;
        case NBuffType.Life: value = factor * 1 + stageDiff * 5; break;
        case NBuffType.DecCooling: value = stageDiff * 5; break;
        }

        return value;
    }

    public static float GetMobHunterMarker(NBuffType buffType)
    {
        // Hunter gets only AD, plus cooldown: factor 2 and difficulty 3 give AD 6.5 and DecCooling
        // 15.
        float factor = NGameManager.sm_GameManager.GetStageFactorByGameMode();
        float stageDiff = NGameManager.sm_GameManager.GetStageDifficultByGameMode();

        float value = 0.0f;
        switch (buffType)
        {
        case NBuffType.AD: value = factor * 1 + stageDiff * 1.5f; break;
        case NBuffType.AP: value = 0; break;
        case NBuffType.Armor: value = 0; break;
        case NBuffType.Resist: value = 0; break;
        case NBuffType.Life: value = 0; break;
        case NBuffType.DecCooling: value = stageDiff * 5; break;
        }

        return value;
    }

    public static float GetMobMageMarker(NBuffType buffType)
    {
        // Mage mirrors Hunter on AP: factor 2 and difficulty 3 give AP 6.5, plus the shared
        // DecCooling of difficulty * 5.
        float factor = NGameManager.sm_GameManager.GetStageFactorByGameMode();
        float stageDiff = NGameManager.sm_GameManager.GetStageDifficultByGameMode();

        float value = 0.0f;
        switch (buffType)
        {
        case NBuffType.AD: value = 0; break;
        case NBuffType.AP: value = factor * 1 + stageDiff * 1.5f; break;
        case NBuffType.Armor: value = 0; break;
        case NBuffType.Resist: value = 0; break;
        case NBuffType.Life: value = 0; break;
        case NBuffType.DecCooling: value = stageDiff * 5; break;
        }

        return value;
    }

    #endregion
    /// <summary>
    /// Stack 버프인지... 이건 GetMoveEnableState() 이런 녀석처럼 BuffType만 보는거 공통 함수
    /// 각 버프에서 오버랩될 때 IsStack을 체크하여 true면 각각 필요한 기능 추가하면 됨.
    /// </summary>
    /// <returns></returns>
    public bool IsStack()
    {
        // Missing data or type data counts as not stackable, so UpdateBuff then spends stacks one
        // by one.
        if (m_BuffData != null && m_BuffData.m_BuffTypeData != null)
            return m_BuffData.m_BuffTypeData.m_StackAble;
        else
            return false;
    } 
}
