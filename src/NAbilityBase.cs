/*
 * Holds a combat unit's HP, mana and the ordered list of buff instances acting on it, and derives
 * its stats from card data combined with those buffs. BuildAbility fills the list from equipment,
 * troop, leader, account and guild skills, monster markers and passive skills. AddBuffInstance
 * either stacks an existing entry or creates a new one. Update ticks and expires buffs each frame,
 * runs ProcessSec about once per accumulated game second for regeneration, and applies queued
 * movement. The OnBuffNotify_* methods pass game events to each buff under a shared re-entry
 * guard. Stat getters pair a base value with GetBuffValue, which sums buff additions and scales
 * them by buff multipliers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A MonoBehaviour: Unity runs Awake before Start, so the buff list and both item skills exist from
/// Awake on. m_BuffTempInst only exists after Start, and AddBuffInstance needs it for instance-use
/// buffs.
/// </summary>
public class NAbilityBase : MonoBehaviour
{
    //---------------------------------------------------------------------------------------------------
    // Basic
    //---------------------------------------------------------------------------------------------------
    private NCardInstance m_CardInst = null;
    /// <summary>
    /// Owning player. Update does nothing while this is null or not Alive, and many getters use its
    /// TeamFlag to pick ability data and factors.
    /// </summary>
    public NPlayer m_Player = null;

    /// <summary>
    /// Ordered buff list. Order decides which buff a FindBuffInst call returns first, which buff
    /// decides GetDeBuffEnableState, and the order in which damage is chained through buffs.
    /// </summary>
    protected List<NBuffInstance> m_BuffInstList = null;
    public List<NBuffInstance> BuffInstList
    {
        get { return m_BuffInstList; }
    }

    //---------------------------------------------------------------------------------------------------
    // Value Handling
    //---------------------------------------------------------------------------------------------------
    private float m_ProcTime = 0.0f;
    /// <summary>
    /// Fractional HP regeneration carried between ticks so that rates below 1 per second still heal
    /// over time. m_ManaRegen does the same for mana.
    /// </summary>
    private float m_HpRegen = 0.0f;
    private float m_ManaRegen = 0.0f;
    /// <summary>
    /// ObscuredInt from the anti-cheat library converts implicitly to and from int, so the clamps
    /// and arithmetic below read like plain ints. Both values start at 1.
    /// </summary>
    protected ObscuredInt m_Hp = 1;
    protected ObscuredInt m_Mana = 1;
    /// <summary>
    /// When positive, replaces the computed maximum HP in GetTotalLifeMax and so also caps Hp and
    /// regeneration. At 0 or below it has no effect.
    /// </summary>
    protected ObscuredInt m_ForceHpMax = 0;

    public int ForceHpMax
    {
        get { return m_ForceHpMax; }
        set { m_ForceHpMax = value; }
    }        
    /// <summary>
    /// Movement requested for this frame. UpdateMove sends it to the navigation agent once and then
    /// zeroes it, so callers must set it again every frame they want motion.
    /// </summary>
    protected Vector3 m_DeltaPosition = Vector3.zero;
    public Vector3 DeltaPosition
    {
        get { return m_DeltaPosition; }
        set { m_DeltaPosition = value; }
    }
    public int Hp
    {
        get { return m_Hp; }
        set
        {
            // The setter clamps to 0..GetTotalLifeMax(), so a max of 800 turns a value of 950 into
            // 800 and a value of -20 into 0. That max is recomputed from buffs on every set.
            m_Hp = value;
            m_Hp = Mathf.Clamp(m_Hp, 0, GetTotalLifeMax());
        }
    }
    public int Mana
    {
        get { return m_Mana; }
        set
        {
            // Same clamp against GetTotalManaMax(): with a max of 300, assigning 350 stores 300.
            m_Mana = value;
            m_Mana = Mathf.Clamp(m_Mana, 0, GetTotalManaMax());
        }
    }        
    /// <summary>
    /// One reusable instance for buffs whose m_BuffUse is Instance. AddBuffInstance reinitializes
    /// it on each such buff, begins it and ends it at once, and never adds it to the list.
    /// </summary>
    protected NBuffInstance m_BuffTempInst = null;
    /// <summary>
    /// The buff whose notification handler is currently running. The OnBuffNotify_* loops check it
    /// to avoid calling back into that same buff while it is still handling an event.
    /// </summary>
    protected NBuffInstance m_CurrentBuffInst = null;

    /// <summary>
    /// Placeholder skill carrying only an AD damage type, with no other skill data. ItemSkillAp is
    /// the AP twin, and both are built in Awake.
    /// </summary>
    protected NSkillInstance m_ItemSkillAd = null;
    public NSkillInstance ItemSkillAd
    {
        get { return m_ItemSkillAd; }
    }
    protected NSkillInstance m_ItemSkillAp = null;
    public NSkillInstance ItemSkillAp
    {
        get { return m_ItemSkillAp; }
    }

    //---------------------------------------------------------------------------------------------------
    // Init
    //---------------------------------------------------------------------------------------------------
    void Awake()
    {
        // The list is created here rather than in a field initializer, so everything that reads
        // m_BuffInstList after Awake can rely on it being non-null.
        m_BuffInstList = new List<NBuffInstance>();
        m_ItemSkillAd = new NSkillInstance();
        // Each placeholder gets a fresh NSkillData so that only m_DamageType differs between the
        // AD and AP item skills.
        m_ItemSkillAd.m_SkillData = new NSkillData();
        m_ItemSkillAd.m_SkillData.m_DamageType = NDamageType.Ad;
        m_ItemSkillAp = new NSkillInstance();
        m_ItemSkillAp.m_SkillData = new NSkillData();
        m_ItemSkillAp.m_SkillData.m_DamageType = NDamageType.Ap;
    }

    protected virtual void Start()
    {
        // Created through the virtual CreateBuffInstance so that a subclass's buff type is also
        // used for instance-use buffs.
        m_BuffTempInst = CreateBuffInstance();
    }

    //---------------------------------------------------------------------------------------------------
    // Turn
    //---------------------------------------------------------------------------------------------------
    public virtual void ProcessTurn()
    {
    }

    protected virtual void Update()
    {
        // Dead or unowned units freeze entirely: their buffs do not tick or expire, they do not
        // regenerate, and they do not move.
        if (m_Player == null || m_Player.m_PlayerState != NPlayerState.Alive)
            return;
        // This also stops once the game state reaches End or any later value, since the comparison
        // relies on the enum's order.
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState >= NGameState.NGameState_End)
            return;

        if (m_BuffInstList != null)
        {
            // Ended buffs are collected and removed after the loop, so removing them never shifts
            // indices while the list is being walked.
            List<NBuffInstance> removeBuffInstList = null;
            if (m_BuffInstList.Count > 0)
                removeBuffInstList = new List<NBuffInstance>();

            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null)
                    continue;

                // UpdateBuff returning false means the buff has run out. BuffEnd runs right away,
                // but the list entry is removed only after the scan.
                if (!buffInst.UpdateBuff())
                {
                    buffInst.BuffEnd();
                    removeBuffInstList.Add(buffInst);
                }

                // Buffs granted by time-limited items also end once the item's period has finished
                // or its remaining seconds reach 0 or less, whatever the buff's own timer says.
                if (buffInst.ByItemInst != null && buffInst.ByItemInst.GetPeriodCheck())
                {
                    bool isRemove = false;
                    if (buffInst.ByItemInst.GetPeriodEndCheck())
                        isRemove = true;
                    else
                    {
                        if (buffInst.ByItemInst.GetPeriodSpareTimeSeconds() <= 0)
                            isRemove = true;
                    }
                    if (isRemove)
                    {
                        buffInst.BuffEnd();
                        removeBuffInstList.Add(buffInst);
                    }
                }
            }

            // removeBuffInstList is null only when the list was empty at the start of the loop.
            if (removeBuffInstList != null)
            {
                for (int i = 0; i < removeBuffInstList.Count; i++)
                {
                    if (removeBuffInstList[i] != null)
                        m_BuffInstList.Remove(removeBuffInstList[i]);
                }
            }
        }

        // Subtracting 1 instead of resetting to 0 keeps the overshoot. For example, 0.98 + 0.05 =
        // 1.03 runs a tick and leaves 0.03. At most one tick runs per frame, even when the frame
        // delta is 2 seconds or more.
        m_ProcTime += NUtil.GameDeltaTime();
        if (m_ProcTime >= 1.0f)
        {
            m_ProcTime--;
            ProcessSec();
        }

        // Movement is applied last, after buffs for this frame have been updated or removed.
        UpdateMove();
    }

    private void UpdateMove()
    {
        // During an ultimate or a cutscene the requested movement is discarded, not delayed, so
        // the unit stays in place.
        if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.IsUltimatePlaying())
        {
            m_DeltaPosition = Vector3.zero;
            return;
        }

        if (NCutSceneDirector.sm_Instance != null && NCutSceneDirector.sm_Instance.IsPlaying())
        {
            m_DeltaPosition = Vector3.zero;
            return;
        }

        if (m_DeltaPosition != Vector3.zero)
        {
            // With no AI or navigation agent the delta is still cleared, so the requested movement
            // is lost.
            if (m_Player.m_Ai != null && m_Player.m_Ai.m_Navi != null)
                m_Player.m_Ai.m_Navi.Move(m_DeltaPosition);
            m_DeltaPosition = Vector3.zero;
        }
    }

    //---------------------------------------------------------------------------------------------------
    // ProcessSec
    //---------------------------------------------------------------------------------------------------
    public virtual void ProcessSec()
    {
        // Without a game manager no regeneration happens at all, neither HP nor mana.
        if (NGameManager.sm_GameManager == null)
            return;

        // The max is read once here and reused for the clamp below, so buffs changing during this
        // tick do not affect the cap.
        int lifeMax = GetTotalLifeMax();
        if (m_Hp < lifeMax)
        {
            // Regeneration is only collected while below max. A unit at full HP banks no partial
            // points for later.
            float regen = GetTotalRegenLifeMax();
            m_HpRegen += regen;
            if (m_HpRegen >= 1.0f)
            {
                // Whole points are applied and the fraction is kept. With a regen of 0.4 per
                // second, the pool reads 0.4, then 0.8, then 1.2; on the third tick 1 HP is
                // applied and 0.2 is carried over.
                int regenPoint = (int)Mathf.Floor(m_HpRegen);
                m_HpRegen = m_HpRegen - regenPoint;

                // Writing the field directly skips the Hp setter, so the clamp is repeated here
                // against the cached lifeMax.
                m_Hp += regenPoint;
                m_Hp = Mathf.Clamp(m_Hp, 0, lifeMax);

                // Healing is reported to both deck and enemy managers as negative damage, such as
                // -1 for one regenerated point. Whichever managers exist receive it.
                if (NDeckManager.sm_Instance != null)
                    NDeckManager.sm_Instance.AddDeckDamage(m_Player, null, -regenPoint, 0);
                if (NEnemyManager.sm_Instance != null)
                    NEnemyManager.sm_Instance.AddDeckDamage(m_Player, null, -regenPoint, 0);

                // A recover vital-deal event is raised only while a life-regeneration buff is
                // present, so ordinary passive regeneration raises no such event.
                if (IsBuffLifeRegen() && NGameManager.sm_GameManager != null)
                    NGameManager.sm_GameManager.AddVitalDeal(m_Player, NVitalDealType.Recover, m_Player, regenPoint);
            }
        }

        // Mana follows the same carry-and-floor scheme as HP but reports to no manager and raises
        // no event.
        int manaMax = GetTotalManaMax();
        if (m_Mana < manaMax)
        {
            float regen = GetTotalRegenManaMax();
            m_ManaRegen += regen;
            if (m_ManaRegen >= 1.0f)
            {
                int regenPoint = (int)Mathf.Floor(m_ManaRegen);
                m_ManaRegen = m_ManaRegen - regenPoint;

                m_Mana += regenPoint;
                m_Mana = Mathf.Clamp(m_Mana, 0, manaMax);
            }
        }
    }

    private bool IsBuffLifeRegen()
    {
        // A SunnyDay buff counts whenever it is present; a StrongWill buff counts only while
        // activated. The first such buff in the list settles the answer.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            switch (buffInst.BuffData.GetBuffType())
            {
            case NBuffType.SunnyDay:
                return true;
            case NBuffType.StrongWill:
                if (buffInst.BuffActivate)
                    return true;
                break;
            }
        }
        return false;
    }

    //---------------------------------------------------------------------------------------------------
    // Buff
    //---------------------------------------------------------------------------------------------------
    public virtual void OnBuffNotify_OnAddBuff(NBuffInstance newBuffInst)
    {
        // Handlers may trigger nested notifications, for example by adding a buff. The outer
        // running buff is saved in preBuffInst because the inner loop resets m_CurrentBuffInst to
        // null after its first buff, and that buff must still be skipped.
        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                // m_CurrentBuffInst is set only for the length of one handler call and then
                // cleared, so both the field check and the saved value are needed to skip the
                // caller's buff.
                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_OnAddBuff(newBuffInst);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_Death(NPlayer attPlayer, NSkillInstance skillInst)
    {
        // Death events reach every buff on this unit except one already handling an event, using
        // the same re-entry guard as OnAddBuff.
        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_Death(attPlayer, skillInst);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_Kill(NPlayer tarPlayer, NSkillInstance skillInst)
    {
        // Kill events use the same guarded loop, with the victim and the killing skill passed to
        // each buff.
        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_Kill(tarPlayer, skillInst);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_TryDamage(NPlayer tarPlayer, NSkillInstance skillInst, int adDamage, int apDamage, NVitalDealType vitalDealType, out int newAdDamage, out int newApDamage, out NVitalDealType newVitalDealType)
    {
        // The outputs start equal to the inputs, so with no buffs, or when every buff is skipped,
        // the damage comes back unchanged.
        newAdDamage = adDamage;
        newApDamage = apDamage;
        newVitalDealType = vitalDealType;

        // If both AD and AP are zero, no buff is consulted at all.
        if (adDamage == 0 && apDamage == 0)
            return;

        int befAdDamage = adDamage;
        int befApDamage = apDamage;
        NVitalDealType befvVtalDealType = vitalDealType;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                // Each buff receives the previous buff's result. For example, with 100 AD, a first
                // buff that halves damage returns 50, and a second that adds 10 returns 60, which
                // is the final value.
                buffInst.OnBuffNotify_TryDamage(tarPlayer, skillInst, befAdDamage, befApDamage, befvVtalDealType, out newAdDamage, out newApDamage, out newVitalDealType);
                befAdDamage = newAdDamage;
                befApDamage = newApDamage;
                befvVtalDealType = newVitalDealType;
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_TryOnHitDamage(NPlayer attPlayer, NSkillInstance skillInst, int adDamage, int apDamage, NVitalDealType vitalDealType, out int newAdDamage, out int newApDamage, out NVitalDealType newVitalDealType)
    {
        // Damage received before hit is chained through the buffs the same way as outgoing damage,
        // but every buff is handed the caller's vitalDealType rather than the previous buff's
        // output type.
        newAdDamage = adDamage;
        newApDamage = apDamage;
        newVitalDealType = vitalDealType;

        if (adDamage == 0 && apDamage == 0)
            return;

        int befAdDamage = adDamage;
        int befApDamage = apDamage;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                // Only the AD and AP values carry forward between buffs. newVitalDealType ends up
                // as whatever the last buff that ran returned.
                buffInst.OnBuffNotify_TryOnHitDamage(attPlayer, skillInst, befAdDamage, befApDamage, vitalDealType, out newAdDamage, out newApDamage, out newVitalDealType);
                befAdDamage = newAdDamage;
                befApDamage = newApDamage;
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_HitDamage(int adDamage, int apDamage, NPlayer tarPlayer, NSkillInstance skillInst)
    {
        // Unlike the Try variants this notification only reports damage already dealt and returns
        // nothing. Zero damage is not reported.
        if (adDamage == 0 && apDamage == 0)
            return;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_HitDamage(adDamage, apDamage, tarPlayer, skillInst);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_OnHitDamage(int adDamage, int apDamage, NPlayer attPlayer, NSkillInstance skillInst)
    {
        // Same as HitDamage but for damage this unit received from attPlayer.
        if (adDamage == 0 && apDamage == 0)
            return;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_OnHitDamage(adDamage, apDamage, attPlayer, skillInst);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_OnSkill(NSkillData skillData, int skill_idx)
    {
        // A null skill is not reported; skill_idx is passed through to each buff untouched.
        if (skillData == null)
            return;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_OnSkill(skillData, skill_idx);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_OnPostSkill(NSkillData skillData, int skill_idx)
    {
        // Same as OnSkill but sent after the skill has been used, still skipping a null skill.
        if (skillData == null)
            return;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_OnPostSkill(skillData, skill_idx);
                m_CurrentBuffInst = null;
            }
        }
    }

    public virtual void OnBuffNotify_AttributeRatio(bool advantageous, out float ratio)
    {
        // The base ratio is 1.2 when advantageous and 0.8 otherwise, and each buff transforms the
        // previous ratio. For example, 1.2 followed by a buff adding 0.1 gives 1.3.
        float befRatio = 0.0f;
        if (advantageous)
            befRatio = 1.2f;
        else
            befRatio = 0.8f;
        ratio = befRatio;

        NBuffInstance preBuffInst = m_CurrentBuffInst;
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null || buffInst == m_CurrentBuffInst || buffInst == preBuffInst)
                    continue;

                m_CurrentBuffInst = buffInst;
                buffInst.OnBuffNotify_AttributeRatio(advantageous, befRatio, out ratio);
                befRatio = ratio;
                m_CurrentBuffInst = null;
            }
        }
    }

    //---------------------------------------------------------------------------------------------------
    // Immune
    //---------------------------------------------------------------------------------------------------
    public virtual bool IsAlive()
    {
        // Only the HP value is checked; player state is not. A unit at 0 HP is not alive even if
        // still flagged Alive.
        if (m_Hp > 0)
            return true;
        return false;
    }

    public void BuildBuffByEquip(NCardInstance CardInst)
    {
        // Buffs come from three sources per equipped item: the item data's buff list, the
        // per-instance buffs listed in BaseInfo, and the self buff of a passive item skill.
        if (CardInst != null && CardInst.m_EquipItems != null && CardInst.m_EquipItems.Count > 0)
        {
            for (int i = 0; i < CardInst.m_EquipItems.Count; ++i)
            {
                NItemInstance ItemInst = CardInst.m_EquipItems[i];
                if (ItemInst == null || ItemInst.ItemData == null || ItemInst.ItemData.m_BuffList == null)
                    continue;

                bool buffEnable = true;
                // For enemy units outside Challenge, PvPFriend, RoadTrial and Invade, buffEnable
                // becomes false, which skips the ring and necklace level locks and the
                // period-expiry check, not the buffs themselves.
                if (m_Player != null && m_Player.TeamFlag == NTeamFlag.Enemy && NGameManager.sm_GameManager != null)
                {
                    if (NGameManager.sm_GameManager.GetGameMode() != NGameMode.Challenge &&
                        NGameManager.sm_GameManager.GetGameMode() != NGameMode.PvPFriend &&
                        NGameManager.sm_GameManager.GetGameMode() != NGameMode.RoadTrial &&
                        NGameManager.sm_GameManager.GetGameMode() != NGameMode.Invade)
                        buffEnable = false;
                }
                if (buffEnable)
                {
                    // A ring or necklace adds no buffs until the card reaches that slot's unlock
                    // level. An item whose period has ended adds none either.
                    if (ItemInst.GetItemType() == NItemType.Ring && CardInst.Level < NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_RING)
                        continue;
                    if (ItemInst.GetItemType() == NItemType.Necklace && CardInst.Level < NConstantsCS.ItemLockLevel.ITEM_LOCKLEVEL_NECKLACE)
                        continue;
                    if (ItemInst.GetPeriodEndCheck())
                        continue;
                }                            

                for (int j = 0; j < ItemInst.ItemData.m_BuffList.Count; ++j)
                {
                    NBuffData buffData = ItemInst.ItemData.m_BuffList[j];
                    if (buffData != null)
                    {
                        // Buffs from the static item data are marked ByItemAmp = false to tell
                        // them apart from the per-instance buffs added below.
                        NBuffInstance buffInst = AddBuffInstance(m_Player, null, buffData, null, ItemInst, Vector3.zero);
                        if (buffInst != null)
                            buffInst.ByItemAmp = false;
                    }
                }

                if (ItemInst.BaseInfo != null && ItemInst.BaseInfo.buffs != null)
                {
                    for (int j = 0; j < ItemInst.BaseInfo.buffs.Count; ++j)
                    {
                        NetItemBuffInfo itemBuff = ItemInst.BaseInfo.buffs[j];
                        if (itemBuff == null)
                            continue;

                        // Per-instance buffs are resolved by index through the data manager. An
                        // index with no matching data is skipped silently.
                        NBuffData buffData = NDataManager.sm_Instance.FindBuffData(itemBuff.buffIdx);
                        if (buffData != null)
                        {
                            NBuffInstance buffInst = AddBuffInstance(m_Player, null, buffData, null, ItemInst, Vector3.zero);
                            // These are the buffs flagged ByItemAmp = true.
                            if (buffInst != null)
                                buffInst.ByItemAmp = true;
                        }
                    }
                }

                if (ItemInst.ItemData.m_SkillData != null && ItemInst.ItemData.m_SkillData.m_SkillType == NSkillType.Passive)
                {
                    if (ItemInst.ItemData.m_SkillData.m_SelfBuffData != null)
                    {
                        // SkillData, BuffData 따로 하면 문제가 있어 SkillInstance 임시로 만듦
                        NSkillInstance skillInst = new NSkillInstance(ItemInst.ItemData.m_SkillData);
                        // The temporary skill is fixed at level 1 whatever the item's level, so
                        // any skill-level scaling in the buff sees level 1.
                        skillInst.m_SkillLevel = 1;

                        NBuffInstance buffInst = AddBuffInstance(m_Player, null, ItemInst.ItemData.m_SkillData.m_SelfBuffData, skillInst, ItemInst, Vector3.zero);
                        if (buffInst != null)
                        {
                            // The passive item buff stays active but its icon is hidden.
                            buffInst.HideBuffIcon = true;
                            buffInst.ByItemAmp = false;
                        }
                    }
                }
            }
        }
    }

    public virtual void BuildAbility(NAbilityBase baseAbilityBase)
    {
        // The other unit's card is rebuilt here first, which clears this unit's buffs, before its
        // enhanced passive buffs are copied in.
        BuildAbility(baseAbilityBase.m_CardInst);

        // 강화패시브 처리
        for (int i = 0; i < baseAbilityBase.BuffInstList.Count; i++)
        {
            NBuffInstance enableBuff = baseAbilityBase.BuffInstList[i];
            // Only buffs whose type lies in the PS_First..PS_Last range are carried over. A
            // matching buff index only takes the source's overlap count; otherwise the source's
            // instance itself is added to this list without being reinitialized.
            if (enableBuff != null && enableBuff.BuffData.GetBuffType() >= NBuffType.PS_First && enableBuff.BuffData.GetBuffType() <= NBuffType.PS_Last)
            {
                NBuffInstance findBuff = FindBuffInst(enableBuff.BuffData);
                if (findBuff != null)
                    findBuff.OverlapCount = enableBuff.OverlapCount;
                else
                    m_BuffInstList.Add(enableBuff);
            }
        }
    }

    public virtual void BuildAbility(NCardInstance CardInst)
    {
        // The card is stored before any buff is added, since GetBuffValue and the stat getters
        // read m_CardInst.
        m_CardInst = CardInst;

        // Everything is rebuilt from scratch: each existing buff is ended before the sources below
        // add buffs again in this order.
        ClearBuffInstALL();
        BuildBuffByEquip(CardInst);

        // Formation buffs apply only to cards that carry troop info. Leader, account and guild
        // skills are applied in every case.
        if (CardInst != null && CardInst.BaseInfo.Exist_Card_troop_info()) // 출전 유저만
            NCardManager.SetFormationBuff(m_Player);

        NCardManager.SetLeaderSkill(m_Player);
        NCardManager.SetAccountSkill(m_Player);
        NCardManager.SetGuildSkill(m_Player);
        BuildMonsterMarker();

        // 카드의 각종 버프 설정
        if (CardInst != null && CardInst.SkillInstList != null)
        {
            for (int i = 0; i < CardInst.SkillInstList.Length; i++)
            {
                NSkillInstance skillInst = CardInst.SkillInstList[i];
                if (skillInst == null || skillInst.m_SkillData == null)
                    continue;

                if (skillInst.m_SkillData.m_SkillType == NSkillType.Passive && skillInst.m_SkillData.m_SelfBuffData != null)
                    AddBuffInstance(m_Player, null, skillInst.m_SkillData.m_SelfBuffData, skillInst, null, Vector3.zero);
            }
        }
    }

    private void BuildMonsterMarker()
    {
        // Marker buffs require a card. Cards found in the troop inventory, or any call made
        // without a game manager, get no marker.
        if (m_CardInst == null)
            return;

        // 출전 사용자가 아닌 경우만
        if (NCardTroopInven.sm_Instance.TroopDic.FindCardInst(m_CardInst.Card_Seq) != null || NGameManager.sm_GameManager == null)
            return;

        // Markers are added only in the listed PvE modes. In other modes this method adds nothing.
        switch (NGameManager.sm_GameManager.GetGameMode())
        {
        case NGameMode.Adventure:
        case NGameMode.CrystalDungeon:
        case NGameMode.Infinity:
        case NGameMode.Dragon:
        case NGameMode.DeathTemple:
        case NGameMode.DailyDungeon:
        case NGameMode.Raid:
        case NGameMode.Story:
            int monClass = NGameManager.sm_GameManager.GetClassPlayer(m_Player);
            // Normal mobs get a marker chosen by job type, and a job outside the three listed gets
            // none. MidBoss, Boss and Raid classes each get their own fixed buff index.
            if( monClass == NConstantsCS.Troops.Mob_Class_Normal )
            {
                switch (m_CardInst.CardData.m_JobType)
                {
                case NJobType.Warrior:
                    AddBuffInstance(m_Player, null, NDataManager.sm_Instance.FindBuffData(82001), null, null, Vector3.zero);
                    break;
                case NJobType.Mage:
                    AddBuffInstance(m_Player, null, NDataManager.sm_Instance.FindBuffData(84001), null, null, Vector3.zero);
                    break;
                case NJobType.Hunter:
                    AddBuffInstance(m_Player, null, NDataManager.sm_Instance.FindBuffData(83001), null, null, Vector3.zero);
                    break;
                }                
            } else if (monClass == NConstantsCS.Troops.Mob_Class_MidBoss)
            {
                AddBuffInstance(m_Player, null, NDataManager.sm_Instance.FindBuffData(86001), null, null, Vector3.zero);
            } else if (monClass == NConstantsCS.Troops.Mob_Class_Boss)
            {
                AddBuffInstance(m_Player, null, NDataManager.sm_Instance.FindBuffData(85001), null, null, Vector3.zero);
            } else if( monClass == NConstantsCS.Troops.Mob_Class_Raid )
            {
                AddBuffInstance(m_Player, null, NDataManager.sm_Instance.FindBuffData(81001), null, null, Vector3.zero);
            }
            break;
        }
    }

    //---------------------------------------------------------------------------------------------------
    // Buff
    //---------------------------------------------------------------------------------------------------
    public void ShowBuff(bool show)
    {
        // Visibility is passed to each non-null buff; no buff is added or removed.
        for (int i = 0; i < m_BuffInstList.Count; ++i)
        {
            if (m_BuffInstList[i] != null)
                m_BuffInstList[i].ShowBuff(show);
        }
    }

    public float GetBuffValue(NBuffType buffType, List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        // Without a card the result is 0 even when initValue is non-zero, so base stats passed in
        // as initValue are also lost.
        if (m_CardInst == null)
            return 0.0f;

        // A fresh empty list stands in for null so that buffs can receive a non-null exclusion
        // list from here on.
        if (exceptBuffInst == null)
            exceptBuffInst = new List<NBuffInstance>();

        // The result is (initValue + sum of buff values) × product of buff multipliers. For
        // example, a base of 100 with additions of 20 and 30 and multipliers of 1.1 and 0.5 gives
        // 150 × 0.55 = 82.5.
        float buffValue = initValue;
        float buffMulRatio = 1f;
        switch (buffType)
        {
        case NBuffType.Speed:
            buffValue = initValue;
            break;
        }

        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null)
                    continue;
                // Excluded buffs add nothing and multiply nothing. The exclusion list is also
                // passed down, so a buff that computes its own value from other stats skips the
                // same buffs.
                if (exceptBuffInst != null && exceptBuffInst.Count > 0)
                {
                    bool _continue = false;
                    for (int j = 0; j < exceptBuffInst.Count; ++j)
                    {
                        if (buffInst == exceptBuffInst[j])
                        {
                            _continue = true;
                            break;
                        }
                    }

                    if (_continue == true)
                        continue;
                }
                buffMulRatio *= buffInst.GetBuffMulRatio(buffType, exceptBuffInst);
            }
        }

        // A negative product is raised to 0 so that a stat can drop to zero but never flip sign
        // through multipliers.
        if (buffMulRatio < 0f)
            buffMulRatio = 0f;

        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                NBuffInstance buffInst = m_BuffInstList[i];
                if (buffInst == null)
                    continue;
                if (exceptBuffInst != null && exceptBuffInst.Count > 0)
                {
                    bool _continue = false;
                    for (int j = 0; j < exceptBuffInst.Count; ++j)
                    {
                        if (buffInst == exceptBuffInst[j])
                        {
                            _continue = true;
                            break;
                        }
                    }

                    if (_continue == true)
                        continue;
                }
                // Additive contributions are summed in a second pass only after the full
                // multiplier is known, so each addition is scaled by the same product.
                buffValue += buffInst.GetBuffValue(buffType, exceptBuffInst);
            }
        }

        return (buffValue * buffMulRatio);
    }    

    public virtual bool GetApplySkillEnableState(NPlayer castPlayer, NSkillData skillData)
    {
        // A null skill is always rejected. With no owning player, a non-null skill is always
        // allowed.
        bool enable = true;
        if (skillData == null)
            return false;        

        if (m_Player != null)
        {
            if (m_Player.m_PlayerState != NPlayerState.Alive)
            {
                // A dead target accepts only skills whose target buff is Revive; anything else is
                // rejected.
                if (skillData != null && skillData.m_TarBuffData != null && skillData.m_TarBuffData.GetBuffType() == NBuffType.Revive)
                { }
                else
                {
                    // 살아 있는 상태가 아닐때는 부활만 Enable
                    enable = false;                
                }
            }

            // While the target's AI is syncing an ultimate, skills from other casters are
            // rejected, but the target's own skills are still accepted.
            if (enable && m_Player != castPlayer && m_Player.m_Ai != null && m_Player.m_Ai.IsUltimateSkillSync())
            {
                enable = false;
            }

            // Outside the BattleBegin state, skills are rejected even if the checks above allowed
            // them.
            if (NGameManager.sm_GameManager != null && NGameManager.sm_GameManager.m_GameState != NGameState.NGameState_BattleBegin)
            {
                enable = false;
            }        
        }
        return enable;
    }    

    //---------------------------------------------------------------------------------------------------
    // Command
    //---------------------------------------------------------------------------------------------------
    public virtual bool GetEnableState(NBuffType exceptBuff = NBuffType.None)
    {
        // Each enable-state check here is a veto: one buff returning false disables the action,
        // and an empty list enables it. exceptBuff lets the caller ignore every buff of one type.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;

            if (buffInst.BuffData.m_BuffTypeData.m_BuffType == exceptBuff)
                continue;

            if (buffInst.GetEnableState() == false)
                return false;
        }
        return true;
    }

    public virtual bool GetDeathEnableState()
    {
        // Same veto pattern over each buff's death permission.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetDeathEnableState() == false)
                return false;
        }
        return true;
    }

    public virtual bool GetMoveEnableState()
    {
        // Same veto pattern over movement: any one buff can hold the unit in place.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetMoveEnableState() == false)
                return false;
        }
        return true;
    }

    public virtual bool GetCommandEnableState(NSkillData skillData = null)
    {
        // The skill is passed to each buff so that a buff can block some commands and allow
        // others.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetCommandEnableState(skillData) == false)
                return false;
        }
        return true;
    }    

    public virtual bool GetObstacleReflectionProjEnableState()
    {
        // Reflection checks are the reverse of the vetoes: one buff returning true is enough, and
        // an empty list means no reflection.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetObstacleReflectionProjEnableState() == true)
                return true;
        }
        return false;
    }

    public virtual bool GetReflectionProjEnableState()
    {
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetReflectionProjEnableState() == true)
                return true;
        }
        return false;
    }
    
    public virtual bool GetTargetEnableState()
    {
        // Same veto pattern: any one buff can make this unit untargetable.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetTargetEnableState() == false)
                return false;
        }
        return true;
    }

    private bool IsActiveBuffType(NBuffType buffType)
    {
        switch (buffType)
        {
        case NBuffType.ArmorOfGod:
        case NBuffType.ArmorOfGod_Phase1:
        case NBuffType.ArmorOfGod_Phase2:
            return false;
        }
        return false;
    }

    public virtual bool GetDeBuffEnableState(NBuffData deBuff)
    {
        // Returning false blocks the incoming debuff. The first protective buff in list order that
        // matches decides, and an empty list accepts it.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;

            switch (buffInst.BuffData.GetBuffType())
            {
            // Random immunity applies only while the buff is not activated and only to debuffs
            // that are cleanable or act-cleanable.
            case NBuffType.IN_RandImmunity: // 완후무작위면역
                if (buffInst.BuffActivate == false)
                {
                    if (deBuff.m_BuffTypeData.m_CleanAble || deBuff.m_BuffTypeData.m_ActCleanAble)
                    {
                        // The buff's percentage becomes a probability: 30 becomes 0.3, so about 3
                        // in 10 eligible debuffs are blocked. A percentage of 0 or less never
                        // blocks.
                        float ratio = buffInst.GetBuffPersent() * 0.01f;
                        if (ratio > 0.0f)
                        {
                            if (UnityEngine.Random.Range(0.0f, 1.0f) <= ratio)
                            {
                                // When a debuff is blocked, the protecting buff's apply effect is
                                // played, except for Glide debuffs, which are blocked without it.
                                if (deBuff.GetBuffType() != NBuffType.Glide)
                                    NBuffInstance.OnApplyBuff(buffInst, gameObject, buffInst.BuffData, 0, NVitalDealType.Buff, string.Empty);
                                return false;
                            }
                        }
                    }
                }
                break;
            case NBuffType.Devil_Blessing:
                // Devil_Blessing blocks every cleanable or act-cleanable debuff while activated,
                // with no random roll.
                if (buffInst.BuffActivate == true)
                {
                    if (deBuff.m_BuffTypeData.m_CleanAble || deBuff.m_BuffTypeData.m_ActCleanAble)
                    {
                        if (deBuff.GetBuffType() != NBuffType.Glide)
                            NBuffInstance.OnApplyBuff(buffInst, gameObject, buffInst.BuffData, 0, NVitalDealType.Buff, string.Empty);
                        return false;
                    }
                }
                break;
            case NBuffType.BlackShield: // 블랙 실드
            case NBuffType.WhiteShield: // 화이트 실드
            case NBuffType.ArmorOfGod: // 아머 오브 갓
            case NBuffType.Projection: // 투영
            case NBuffType.ShieldOfKing:   // 왕의 보호막
            case NBuffType.ShadowTent: // 그림자 막
                // These shield-type buffs block any cleanable or act-cleanable debuff while
                // present, whatever their activation state.
                if ((deBuff.m_BuffTypeData.m_CleanAble == true || deBuff.m_BuffTypeData.m_ActCleanAble == true))
                {
                    if (deBuff.GetBuffType() != NBuffType.Glide)
                        NBuffInstance.OnApplyBuff(buffInst, gameObject, buffInst.BuffData, 0, NVitalDealType.Buff, string.Empty);
                    return false;
                }
                break;
            case NBuffType.MobRaidMarker:
            case NBuffType.MobBossMarker:
                // Boss and raid markers also block Airbone even when it is not cleanable, so
                // marked bosses cannot be launched.
                if ((deBuff.m_BuffTypeData.m_CleanAble == true || deBuff.m_BuffTypeData.m_ActCleanAble == true) || deBuff.GetBuffType() == NBuffType.Airbone)
                {
                    if (deBuff.GetBuffType() != NBuffType.Glide)
                        NBuffInstance.OnApplyBuff(buffInst, gameObject, buffInst.BuffData, 0, NVitalDealType.Buff, string.Empty);
                    return false;
                }
                break;
            }
        }
        return true;
    }
    
    public virtual bool GetSkillEnableState()
    {
        // Same veto pattern over skill use.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetSkillEnableState() == false)
                return false;
        }
        return true;
    }

    public virtual bool GetBaseEnableState()
    {
        // Same veto pattern over basic attacks.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetBaseEnableState() == false)
                return false;
        }
        return true;
    }

    public virtual bool GetTeamEnableState()
    {
        // Same veto pattern over the team-related permission.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetTeamEnableState() == false)
                return false;
        }
        return true;
    }

    public virtual bool GetOnHitEnableState(NSkillData skillData)
    {
        // Same veto pattern over on-hit effects, passing the hitting skill to each buff.
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;
            if (buffInst.GetOnHitEnableState(skillData) == false)
                return false;
        }
        return true;
    }

    public virtual bool GetRecoverEnableState()
    {
        for (int i = 0; i < m_BuffInstList.Count; i++)
        {
            NBuffInstance buffInst = m_BuffInstList[i];
            if (buffInst == null)
                continue;

            // Ignition, InfiIgnition, DarkEnergy and Judgment block healing whenever present;
            // RedIgnition and Devil_Ignition block it only while activated.
            switch (buffInst.BuffData.GetBuffType())
            {
            case NBuffType.Ignition:
            case NBuffType.InfiIgnition:
            case NBuffType.DarkEnergy:
            case NBuffType.Judgment:
                return false;
            case NBuffType.IW_RedIgnition:
            case NBuffType.Devil_Ignition:
                if (buffInst.BuffActivate == true)
                    return false;
                break;
            }
        }
        return true;
    }

    //---------------------------------------------------------------------------------------------------
    // BUFF MANAGEMENT
    //---------------------------------------------------------------------------------------------------
    protected virtual NBuffInstance CreateBuffInstance()
    {
        // Virtual so that a subclass can supply its own buff type; both Start and AddBuffInstance
        // create instances through it.
        return new NBuffInstance();
    }

    public virtual NBuffInstance AddBuffInstance(NPlayer castPlayer, NPlayer tarPlayer, NBuffData buffData, NSkillInstance bySkill, NItemInstance byItem = null, Vector3 attackPos = default(Vector3), bool buffActive = false, bool buffNoti = true)
    {
        // Buff data without type data is rejected, and nothing is added.
        if (buffData == null || buffData.m_BuffTypeData == null)
            return null;

        // The existing buff is matched by type and activation flag, not by buff index, so two
        // different buff data of the same type stack onto one instance.
        NBuffInstance oldBuffInst = FindBuffInst(buffData.m_BuffTypeData.m_BuffType, buffActive);
        if (oldBuffInst != null)
        {
            // The existing buff can refuse the overlap, in which case nothing is added and null is
            // returned.
            if( !oldBuffInst.OnBuffNotify_OverLap() )
            {
                return null;
            }

            // Types with an overlap count of 0 do not stack, so a second, separate instance of the
            // same type is created below.
            if (buffData.m_BuffTypeData.m_BuffOverlapCount > 0)
            {	// 같은 Buff에 대한 처리
                // Stacks grow while one more still stays under the limit. With a limit of 3, a
                // count of 1 becomes 2, but at 2 the check 3 < 3 fails and only the timer is
                // refreshed.
                if (oldBuffInst.OverlapCount + 1 < oldBuffInst.GetBuffOverlapCount())
                {
                    // A new stack refreshes the duration only for stackable types. Once the limit
                    // is reached the duration is always refreshed.
                    oldBuffInst.OverlapCount++;
                    if (buffData.m_BuffTypeData.m_StackAble)
                        oldBuffInst.ResetProcTime();
                }
                else
                {
                    oldBuffInst.ResetProcTime();
                }
                return oldBuffInst;
            }
        }

        NBuffInstance newBuffInst = null;
        bool instUse = false;
        if (buffData.m_BuffTypeData.m_BuffUse == NBuffUse.Instance)
        {
            instUse = true;
            // Instance-use buffs all share m_BuffTempInst, so before Start has run this is null
            // and the call returns null.
            newBuffInst = m_BuffTempInst;
        }
        else
        {
            newBuffInst = CreateBuffInstance();
        }

        if (newBuffInst == null)
            return null;

        // Every new instance is initialized with this ability as owner, together with its caster,
        // target, source skill or item, and attack position, before BuffBegin runs.
        newBuffInst.InitBuffInst(this, castPlayer, tarPlayer, buffData, bySkill, byItem, attackPos, buffActive);
        newBuffInst.BuffBegin();

        // An instance-use buff fires once: it begins and ends in the same call. The shared object
        // it returns is reinitialized by the next instance-use buff.
        if (instUse)
        {
            newBuffInst.BuffEnd();
        }
        else
        {
            if (m_BuffInstList != null)
                m_BuffInstList.Add(newBuffInst);
        }

        // Other buffs hear about the addition only after the new buff is in the list; buffNoti =
        // false suppresses the notification.
        if (buffNoti)
            OnBuffNotify_OnAddBuff(newBuffInst);

        return newBuffInst;
    }

    /// <summary>
    /// Returns the first buff whose source skill has the same skill index and the same activation
    /// flag; buffs with no source skill never match.
    /// </summary>
    public virtual NBuffInstance FindBuffInst(NSkillData skillData, bool buffActive = false)
    {
        if (skillData == null)
            return null;

        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                if (m_BuffInstList[i].BuffData == null)
                    continue;
                // Buffs without a source skill are skipped.
                if (m_BuffInstList[i].BySkillData == null)
                    continue;
                if (m_BuffInstList[i].BySkillData.m_SkillIndex == skillData.m_SkillIndex && m_BuffInstList[i].BuffActivate == buffActive)
                {
                    return m_BuffInstList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first buff of the given type with the given activation flag, or null.
    /// </summary>
    public virtual NBuffInstance FindBuffInst(NBuffType buffType, bool buffActive = false)
    {
        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                if (m_BuffInstList[i].BuffData == null)
                    continue;
                if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffType == buffType && m_BuffInstList[i].BuffActivate == buffActive)
                {
                    return m_BuffInstList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on buff index rather than type, so different buff data sharing a type are told apart
    /// here.
    /// </summary>
    public virtual NBuffInstance FindBuffInst(NBuffData buffData, bool buffActive = false)
    {
        if (buffData == null)
            return null;

        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                if (m_BuffInstList[i].BuffData == null)
                    continue;
                if (m_BuffInstList[i].BuffData.m_BuffIndex == buffData.m_BuffIndex && m_BuffInstList[i].BuffActivate == buffActive)
                {
                    return m_BuffInstList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only the first buff matching the index and activation flag is ended and removed. Leaving the
    /// loop right after RemoveAt keeps the shifted indices from being used.
    /// </summary>
    public virtual void RemoveBuffInstance(NBuffData buffData, bool buffActive = false)
    {
        if (buffData == null)
            return;

        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                if (m_BuffInstList[i].BuffData == null)
                    continue;
                if (m_BuffInstList[i].BuffData.m_BuffIndex == buffData.m_BuffIndex && m_BuffInstList[i].BuffActivate == buffActive)
                {
                    m_BuffInstList[i].BuffEnd();
                    m_BuffInstList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same as above but matched by source skill index; only one buff is removed per call.
    /// </summary>
    public virtual void RemoveBuffInstance(NSkillData skillData, bool buffActive = false)
    {
        if (skillData == null)
            return;

        if (m_BuffInstList != null)
        {
            for (int i = 0; i < m_BuffInstList.Count; i++)
            {
                if (m_BuffInstList[i].BySkillData == null)
                    continue;
                if (m_BuffInstList[i].BySkillData.m_SkillIndex == skillData.m_SkillIndex && m_BuffInstList[i].BuffActivate == buffActive)
                {
                    m_BuffInstList[i].BuffEnd();
                    m_BuffInstList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Counts a buff as good when it is not flagged for deletion, not permanent and not cleanable.
    /// A null list logs a warning and returns false.
    /// </summary>
    public bool ExistGoodBuff()
    {
        if (m_BuffInstList == null)
        {
            Debug.LogWarning("m_BuffInstList is null");
            return false;
        }

        for (int i = 0; i < m_BuffInstList.Count; ++i)
        {
            if (m_BuffInstList[i].ForceDelete == false
                && m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent
                && m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The cleanable counterpart: true if any live non-permanent buff is cleanable.
    /// </summary>
    public bool ExistClearBuff()
    {
        if (m_BuffInstList == null)
        {
            Debug.LogWarning("m_BuffInstList is null");
            return false;
        }

        for (int i = 0; i < m_BuffInstList.Count; ++i)
        {
            if (m_BuffInstList[i].ForceDelete == false
                && m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent
                && m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each buff is ended before the list is emptied, so every buff runs its end logic;
    /// BuildAbility relies on this for a clean rebuild.
    /// </summary>
    public void ClearBuffInstALL()
    {
        if (m_BuffInstList == null)
        {
            Debug.LogWarning("m_BuffInstList is null");
            return;
        }

        for (int i = 0; i < m_BuffInstList.Count; ++i)
        {
            m_BuffInstList[i].BuffEnd();
        }

        m_BuffInstList.Clear();
    }

    /// <summary>
    /// Flags buffs with ForceDelete instead of removing them. Across the checks below, only
    /// non-permanent, non-cleanable buffs other than exceptBuffInst end up flagged.
    /// </summary>
    public void ClearFlagBuffInstGood(NBuffInstance exceptBuffInst = null)
    {
        if (m_BuffInstList != null && m_BuffInstList.Count > 0)
        {
            for (int i = 0; i < m_BuffInstList.Count; ++i)
            {
                if (m_BuffInstList[i] == null)
                    continue;
                if (m_BuffInstList[i] == exceptBuffInst)
                    continue;

                // Non-permanent cleanable buffs are left alone here, since this pass targets the
                // non-cleanable ones.
                if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent
                    && m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == true)
                {
                    continue;
                }

                if (m_BuffInstList[i].BuffActivate == true
                    && m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == true)
                {
                    continue;
                }

                // Permanent buffs are never flagged, whatever their activation state.
                if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent)
                {
                    m_BuffInstList[i].ForceDelete = true;
                }
            }
        }
    }

    /// <summary>
    /// With exceptClearable true, cleanable buffs are flagged, and an activated one is flagged even
    /// if permanent. With false, activated buffs and non-permanent buffs are flagged, so only
    /// inactive permanent buffs survive.
    /// </summary>
    public void ClearFlagBuffInst(bool exceptClearable = false)
    {
        if (m_BuffInstList != null && m_BuffInstList.Count > 0)
        {
            for (int i = 0; i < m_BuffInstList.Count; ++i)
            {
                if (m_BuffInstList[i] == null)
                    continue;

                if (exceptClearable == true)
                {
                    if (m_BuffInstList[i].BuffActivate == true)
                    {
                        if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == true)
                        {
                            m_BuffInstList[i].ForceDelete = true;
                        }
                    }
                    else
                    {
                        if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent
                            && m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == true)
                        {
                            m_BuffInstList[i].ForceDelete = true;
                        }
                    }
                }
                else
                {
                    if (m_BuffInstList[i].BuffActivate == true)
                    {
                        m_BuffInstList[i].ForceDelete = true;
                    }
                    else
                    {
                        if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent)
                        {
                            m_BuffInstList[i].ForceDelete = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ends and removes every buff of the given type. Buffs are collected first, so removing them
    /// never skips an entry while the list is scanned.
    /// </summary>
    public void ClearBuffInst(NBuffType buffType)
    {
        if (m_BuffInstList != null && m_BuffInstList.Count > 0)
        {
            List<NBuffInstance> removeBuffInstList = null;
            if (m_BuffInstList.Count > 0)
                removeBuffInstList = new List<NBuffInstance>();

            for (int i = 0; i < m_BuffInstList.Count; ++i)
            {
                if (m_BuffInstList[i] != null)
                {
                    if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffType == buffType)
                    {
                        removeBuffInstList.Add(m_BuffInstList[i]);
                    }
                }
            }

            if (removeBuffInstList != null)
            {
                for (int i = 0; i < removeBuffInstList.Count; ++i)
                {
                    if (removeBuffInstList[i] != null)
                    {
                        removeBuffInstList[i].BuffEnd();
                        m_BuffInstList.Remove(removeBuffInstList[i]);
                    }
                }
                removeBuffInstList = null;
            }
        }
    }

    /// <summary>
    /// Removes non-permanent buffs whose type data sets m_ExpExpire, ending each before removal.
    /// </summary>
    public void ClearExpireBuffInst()
    {
        if (m_BuffInstList != null && m_BuffInstList.Count > 0)
        {
            List<NBuffInstance> removeBuffInstList = null;
            if (m_BuffInstList.Count > 0)
                removeBuffInstList = new List<NBuffInstance>();

            for (int i = 0; i < m_BuffInstList.Count; ++i)
            {
                if (m_BuffInstList[i] == null)
                    continue;

                if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent
                    && m_BuffInstList[i].BuffData.m_BuffTypeData.m_ExpExpire == true)
                {
                    removeBuffInstList.Add(m_BuffInstList[i]);
                }
            }

            if (removeBuffInstList != null)
            {
                for (int i = 0; i < removeBuffInstList.Count; ++i)
                {
                    if (removeBuffInstList[i] != null)
                    {
                        removeBuffInstList[i].BuffEnd();
                        m_BuffInstList.Remove(removeBuffInstList[i]);
                    }
                }
                removeBuffInstList = null;
            }
        }
    }

    /// <summary>
    /// With exceptClearable true, only non-permanent cleanable buffs are removed. With false, all
    /// non-permanent buffs are removed, plus permanent ones that are activated with an act time
    /// above 0.
    /// </summary>
    public void ClearBuffInst(bool exceptClearable = false)
    {
        if (m_BuffInstList != null && m_BuffInstList.Count > 0)
        {
            List<NBuffInstance> removeBuffInstList = null;
            if (m_BuffInstList.Count > 0)
                removeBuffInstList = new List<NBuffInstance>();

            for (int i = 0; i < m_BuffInstList.Count; ++i)
            {
                if (m_BuffInstList[i] == null)
                    continue;

                if (exceptClearable == true)
                {
                    if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent
                        && m_BuffInstList[i].BuffData.m_BuffTypeData.m_CleanAble == true)
                    {
                        removeBuffInstList.Add(m_BuffInstList[i]);
                    }
                }
                else
                {
                    // A permanent buff counts as active only while activated with a positive act
                    // time. An activated permanent buff with no act time survives the clear.
                    bool buffActive = false;
                    if (m_BuffInstList[i].BuffActivate == true && m_BuffInstList[i].GetBuffActTime() > 0.0f)
                        buffActive = true;

                    if (m_BuffInstList[i].BuffData.m_BuffTypeData.m_BuffUse != NBuffUse.Permanent || buffActive == true)
                    {
                        removeBuffInstList.Add(m_BuffInstList[i]);
                    }
                }
            }

            if (removeBuffInstList != null)
            {
                for (int i = 0; i < removeBuffInstList.Count; ++i)
                {
                    if (removeBuffInstList[i] != null)
                    {
                        removeBuffInstList[i].BuffEnd();
                        m_BuffInstList.Remove(removeBuffInstList[i]);
                    }
                }
                removeBuffInstList = null;
            }
        }
    }

    //---------------------------------------------------------------------------------------------------
    // GET COMMON VALUE
    //---------------------------------------------------------------------------------------------------
    public NJobType GetJobType()
    {
        // Returns None unless the card, the player and the card data are all present.
        NJobType jobType = NJobType.None;
        if (m_CardInst != null && m_Player != null && m_CardInst.m_CardData != null)
            jobType = m_CardInst.m_CardData.m_JobType;
        return jobType;
    }

    private NCardFactorData GetFactorData()
    {
        // Looks up the team-specific factor table for the card; null when any of card, player or
        // card data is missing.
        NCardFactorData factorData = null;
        if (m_CardInst != null && m_Player != null && m_CardInst.m_CardData != null)
            factorData = m_CardInst.GetCardFactor(m_Player.TeamFlag);
        return factorData;
    }

    public virtual float GetStatRatio(NJobType jobType)
    {
        // Each job type scales with its main stat at 1 + stat/300. For example, a Warrior with 150
        // total strength gets 1.5; any other job type gets 1.0.
        float ratio = 1.0f;
        switch (jobType)
        {
        case NJobType.Warrior:
            ratio += GetTotalStrMax() / 300.0f;
            break;
        case NJobType.Mage:
            ratio += GetTotalIntMax() / 300.0f;
            break;
        case NJobType.Hunter:
            ratio += GetTotalAgiMax() / 300.0f;
            break;
        }
        return ratio;
    }

    public virtual float GetAbilityLevel()
    {
        // Without a card the level is 0, which turns level-scaled terms in the stat formulas into
        // 0.
        if (m_CardInst == null)
            return 0.0f;

        int level = 1;
        int enhance = 0;
        bool monsterCard = false;
        // Enemy units use monster scaling except in the listed modes, where they are treated like
        // player cards.
        if (m_Player.TeamFlag == NTeamFlag.Enemy)
            monsterCard = true;

        if (NGameManager.sm_GameManager != null)
        {
            NGameMode gameMode = NGameManager.sm_GameManager.GetGameMode();
            if (gameMode == NGameMode.Challenge || 
                gameMode == NGameMode.PvPFriend ||
                gameMode == NGameMode.RoadTrial ||
                gameMode == NGameMode.Invade ||
                gameMode == NGameMode.GameView)
                monsterCard = false;
        }

        if (monsterCard)
        {
            // Monster cards count one level less and use their enhancement without a cap.
            level = m_CardInst.Level - 1;
            enhance = m_CardInst.GetCardEnhance();
        }
        else
        {
            // Player cards cap the level at the max level plus the transcendence bonus and cap
            // enhancement at the enhance limit.
            level = Mathf.Clamp(m_CardInst.Level, 0, (int)(NConstantsCS.Restriction.MaxCardLevel + (m_CardInst.m_CardTranscendence * NConstantsCS.CardTranscendenceDefine.CARD_TRANSCENDENCE_ADD_LEVEL)));
            enhance = Mathf.Clamp(m_CardInst.GetCardEnhance(), 0, NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL);
        }
        // The level counts up to the max level, each enhancement adds 1.3, and each level past the
        // max adds 2 more. If the max level were 60, a level 65 card with enhancement 2 would give
        // 60 + 2.6 + 10 = 72.6.
        return Mathf.Clamp(level, 1.0f, NConstantsCS.Restriction.MaxCardLevel) +
            (enhance * 1.3f) +
            Mathf.Clamp(level - NConstantsCS.Restriction.MaxCardLevel, 0, level) * 2f;
    }

    public int GetCardGrade()
    {
        if (m_CardInst != null)
            return m_CardInst.GetCardGrade();
        return 1;
    }

    public virtual int GetSpendMana(NSkillData skillData)
    {
        // Skills with no mana cost cost 0. Otherwise the cost grows 10% per skill level owned:
        // level 3 of a 20-mana skill gives ratio 1.3 and costs 26.
        if (skillData == null || skillData.m_SpendMp == 0)
            return 0;

        float ratio = 1.0f;
        if (m_Player != null && m_Player.m_SkillInven != null)
        {
            NSkillInstance skillInst = m_Player.m_SkillInven.FindSkillInst(skillData);
            if (skillInst != null)
                ratio = 1.0f + ((float)skillInst.m_SkillLevel * 0.1f);
        }

        // The result is floored, so 20 × 1.15 = 23.0 costs 23 and 15 × 1.3 = 19.5 costs 19.
        return Mathf.FloorToInt((float)skillData.m_SpendMp * ratio);        
    }

    public virtual int GetSpendHp(NSkillData skillData)
    {
        // HP cost uses the same 10%-per-level scaling and flooring as mana cost.
        if (skillData == null || skillData.m_SpendHp == 0)
            return 0;

        float ratio = 1.0f;
        if (m_Player != null && m_Player.m_SkillInven != null)
        {
            NSkillInstance skillInst = m_Player.m_SkillInven.FindSkillInst(skillData);
            if (skillInst != null)
                ratio = 1.0f + ((float)skillInst.m_SkillLevel * 0.1f);
        }

        return Mathf.FloorToInt((float)skillData.m_SpendHp * ratio);
    }

    public float GetAbilityAmp()
    {
        float amp = 1.0f;
        // Uses the same monster-versus-player rule as GetAbilityLevel to pick between the card's
        // monster amp and its normal amp, falling back to 1.0 without a card.
        bool monsterCard = false;
        if (m_Player.TeamFlag == NTeamFlag.Enemy)
            monsterCard = true;

        if (NGameManager.sm_GameManager != null)
        {
            NGameMode gameMode = NGameManager.sm_GameManager.GetGameMode();
            if (gameMode == NGameMode.Challenge ||
                gameMode == NGameMode.PvPFriend ||
                gameMode == NGameMode.RoadTrial ||
                gameMode == NGameMode.Invade ||
                gameMode == NGameMode.GameView)
                monsterCard = false;
        }

        if (m_Player != null && m_Player.CardInst != null)
        {
            if (monsterCard)
                amp = m_Player.CardInst.CardData.m_AbilityAmpMon;
            else
                amp = m_Player.CardInst.CardData.m_AbilityAmp;
        }
        return amp;
    }

    public virtual int GetTotalLifeMax(List<NBuffInstance> exceptBuffInst = null)
    {
        // A positive forced max HP short-circuits both the card formula and all Life buffs.
        if (m_ForceHpMax > 0)
            return m_ForceHpMax;

        // The base max HP is passed to GetBuffValue as initValue, so Life multipliers scale the
        // base as well as the buff additions.
        return GetLifeAdd(exceptBuffInst, GetLifeMax());
    }

    public virtual int GetLifeMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            // Base HP is initial HP plus ability level times the HP factor. For example, 500 + 10
            // × 20 = 700; with amp 1.0 and 30 stamina, 700 + 30 × 10 = 1000.
            float lifeMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitHP + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorHP);
            // Stamina adds 10 HP per point after the amp is applied, so the amp does not scale the
            // stamina bonus.
            return (int)(lifeMax * GetAbilityAmp() + GetStaMax() * 10f);
        }
        // Without complete card data the fallback is 1, not 0, so the clamps in the Hp setter keep
        // a valid range.
        return 1;
    }

    public virtual int GetLifeAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Life, exceptBuffInst, initValue);
    }

    public virtual int GetTotalManaMax(List<NBuffInstance> exceptBuffInst = null)
    {
        // Mana, AD, AP, armor, resist and the attributes below all follow this pattern: base ×
        // amp, then buff additions and multipliers through GetBuffValue.
        return GetManaAdd(exceptBuffInst, GetManaMax());
    }

    public virtual int GetManaMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float manaMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitMana + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorMana);
            // Mana uses the same level-and-factor formula as HP but has no stamina term.
            return  (int)(manaMax * GetAbilityAmp());
        }
        return 1;
    }

    public virtual int GetManaAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Mana, exceptBuffInst, initValue);
    }

    public virtual int GetTotalAdMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetAdAdd(exceptBuffInst, GetAdMax());
    }    

    public virtual int GetAdMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            // Attack damage follows the level-and-factor formula; the fallback is 0, so a unit
            // without card data deals no base AD.
            float adMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitAD + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorAD);
            return (int)(adMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetAdAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.AD, exceptBuffInst, initValue);
    }

    public virtual int GetTotalApMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetApAdd(exceptBuffInst, GetApMax());
    }

    public virtual int GetApMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float apMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitAP + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorAP);
            return (int)(apMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetApAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.AP, exceptBuffInst, initValue);
    }

    public virtual int GetTotalArmorMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetArmorAdd(exceptBuffInst, GetArmorMax());
    }    

    public virtual int GetArmorMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float armorMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitArmor + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorArmor);
            return (int)(armorMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetArmorAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Armor, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistAdd(exceptBuffInst, GetResistMax());
    }

    public virtual int GetResistMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float resistMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitResist + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorResist);
            return (int)(resistMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetResistAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistFireMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistFireAdd(exceptBuffInst, GetResistFireMax());
    }

    public virtual int GetResistFireMax()
    {
        // Elemental resistances have no base here, so their totals come only from buffs of the
        // matching type.
        return 0;
    }

    public virtual int GetResistFireAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist_Fire, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistWaterMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistWaterAdd(exceptBuffInst, GetResistWaterMax());
    }

    public virtual int GetResistWaterMax()
    {
        return 0;
    }

    public virtual int GetResistWaterAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist_Water, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistWindMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistWindAdd(exceptBuffInst, GetResistWindMax());
    }

    public virtual int GetResistWindMax()
    {
        return 0;
    }

    public virtual int GetResistWindAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist_Wind, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistEarthMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistEarthAdd(exceptBuffInst, GetResistEarthMax());
    }

    public virtual int GetResistEarthMax()
    {
        return 0;
    }

    public virtual int GetResistEarthAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist_Earth, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistDarkMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistDarkAdd(exceptBuffInst, GetResistDarkMax());
    }

    public virtual int GetResistDarkMax()
    {
        return 0;
    }

    public virtual int GetResistDarkAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist_Dark, exceptBuffInst, initValue);
    }

    public virtual int GetTotalResistLightMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistLightAdd(exceptBuffInst, GetResistLightMax());
    }

    public virtual int GetResistLightMax()
    {
        return 0;
    }

    public virtual int GetResistLightAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Resist_Light, exceptBuffInst, initValue);
    }

    public virtual float GetTotalAttSecMax(List<NBuffInstance> exceptBuffInst = null)
    {
        float normalAttSec = GetAttSecMax();
        // Buffs change attack time by percent. A base of 1.5 with +20 gives 1.5 + 0.3 = 1.8; the
        // result is held between 0.45 and 5.0 seconds.
        return Mathf.Clamp(normalAttSec + (normalAttSec * (GetAttSecAdd(exceptBuffInst) * 0.01f)), 0.4500000f, 5.0f);
    }

    public virtual float GetAttSecMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null)
        {
            float attSec = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitAttackSec;
            return attSec;
        }
        // Without card data the base attack time is 4.0 seconds.
        return 4.0f;
    }

    public virtual float GetAttSecAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.AttSpeedPersent, exceptBuffInst, initValue);
    }

    public virtual float GetTotalFatalChanceMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetFatalChanceAdd(exceptBuffInst, GetFatalChanceMax());
    }    

    public virtual float GetFatalChanceMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null)
        {
            // The base critical chance is held between 0 and 100 before buffs are added; the total
            // itself is not clamped.
            return Mathf.Clamp((float)m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitFatalChance, 0.0f, 100.0f);
        }
        return 0f;
    }

    public virtual float GetFatalChanceAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.CriticalChance, exceptBuffInst, initValue);
    }

    public virtual float GetTotalFatalDamagePersentMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetFatalDamagePersentAdd(exceptBuffInst, GetFatalDamagePersentMax());
    }    

    public virtual float GetFatalDamagePersentMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null)
        {
            // The base critical damage percent is held between 0 and 500; buffs may take the total
            // beyond that.
            return Mathf.Clamp((float)m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitFatalDamagePersent, 0.0f, 500.0f);
        }
        return 0f;
    }

    public virtual float GetFatalDamagePersentAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.CriticalDamagePersent, exceptBuffInst, initValue);
    }

    public virtual float GetTotalSpeedMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetSpeedAdd(exceptBuffInst, GetSpeedMax());
    }    

    public virtual float GetSpeedMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null)
        {
            // Speed has no level term, only the card's initial speed, with a fallback of 1.
            return m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitSpeed;
        }
        return 1f;
    }

    public virtual float GetSpeedAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.Speed, exceptBuffInst, initValue);
    }

    public virtual float GetTotalAdSuckingMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetAdSuckingAdd(exceptBuffInst, GetAdSuckingMax());
    }    

    public virtual float GetAdSuckingMax()
    {
        // Life steal has no base value; both AD and AP sucking come entirely from buffs.
        return 0;
    }

    public virtual float GetAdSuckingAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.AdSucking, exceptBuffInst, initValue);
    }

    public virtual float GetTotalApSuckingMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetApSuckingAdd(exceptBuffInst, GetApSuckingMax());
    }

    public virtual float GetApSuckingMax()
    {
        return 0;
    }

    public virtual float GetApSuckingAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ApSucking, exceptBuffInst, initValue);
    }

    public virtual int GetTotaldecArmorMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetdecArmorAdd(exceptBuffInst, GetdecArmorMax());
    }

    public virtual int GetdecArmorMax()
    {
        // Armor and resist reductions and penetrations below have base values of 0, except flat
        // armor and resist pass, which start at 1.
        return 0;
    }

    public virtual int GetdecArmorAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.ArmorDec, exceptBuffInst, initValue);
    }

    public virtual float GetTotaldecPerArmorMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetdecPerArmorAdd(exceptBuffInst, GetdecPerArmorMax());
    }

    public virtual float GetdecPerArmorMax()
    {
        return 0;
    }

    public virtual float GetdecPerArmorAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ArmorDecPersent, exceptBuffInst, initValue);
    }

    public virtual float GetTotalArmorPassMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetArmorPassAdd(exceptBuffInst, GetArmorPassMax());
    }

    public virtual float GetArmorPassMax()
    {
        return 1;
    }

    public virtual float GetArmorPassAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ArmorPass, exceptBuffInst, initValue);
    }

    public virtual float GetTotalArmorPerPassMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetArmorPerPassAdd(exceptBuffInst, GetArmorPerPassMax());
    }

    public virtual float GetArmorPerPassMax()
    {
        return 0;
    }

    public virtual float GetArmorPerPassAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ArmorPassPersent, exceptBuffInst, initValue);
    }

    public virtual int GetTotaldecResistMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetdecResistAdd(exceptBuffInst, GetdecResistMax());
    }

    public virtual int GetdecResistMax()
    {
        return 0;
    }

    public virtual int GetdecResistAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.ResistDec, exceptBuffInst, initValue);
    }

    public virtual float GetTotaldecPerResistMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetdecPerResistAdd(exceptBuffInst, GetdecPerResistMax());
    }

    public virtual float GetdecPerResistMax()
    {
        return 0;
    }

    public virtual float GetdecPerResistAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ResistDecPersent, exceptBuffInst, initValue);
    }

    public virtual float GetTotalResistPassMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetResistPassAdd(exceptBuffInst, GetResistPassMax());
    }

    public virtual float GetResistPassMax()
    {
        return 1;
    }

    public virtual float GetResistPassAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ResistPass, exceptBuffInst, initValue);
    }

    public virtual float GetTotalPerResistPassMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetPerResistPassAdd(exceptBuffInst, GetPerResistPassMax());
    }

    public virtual float GetPerResistPassMax()
    {
        return 0;
    }

    public virtual float GetPerResistPassAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ResistPassPersent, exceptBuffInst, initValue);
    }

    public virtual float GetTotalCoolingMax(List<NBuffInstance> exceptBuffInst = null)
    {
        // Cooldown reduction starts from 1 so that multipliers scale it, then the 1 is removed and
        // the result is turned into a percent. Buffs adding 0.2 give 20, and the result stays
        // within 0 to 45.
        return Mathf.Clamp((GetCoolingAdd(exceptBuffInst, 1f) - 1f) * 100f, 0f, 45f);
    }

    public virtual float GetCoolingMax()
    {
        return 0;
    }

    public virtual float GetCoolingAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.DecCooling, exceptBuffInst, initValue);
    }

    public virtual float GetTotalStrongMax(List<NBuffInstance> exceptBuffInst = null)
    {
        // Buff additions of 0.3 give (1.3 − 1) × 100 = 30, and the result stays within 0 to 80.
        return Mathf.Clamp((GetStrongAdd(exceptBuffInst, 1f) - 1f) * 100f, 0f, 80f);
    }

    public virtual float GetStrongMax()
    {
        return 0;
    }

    public virtual float GetStrongAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        // The raw buff sum is already clamped here to 0..80, before GetTotalStrongMax subtracts 1
        // and converts to a percent.
        return Mathf.Clamp(GetBuffValue(NBuffType.Strong, exceptBuffInst, initValue), 0f, 80f);
    }

    public virtual int GetTotalStrMax(List<NBuffInstance> exceptBuffInst = null)
    {
        // Total strength feeds GetStatRatio for Warriors; agility and intelligence do the same for
        // Hunters and Mages.
        return GetStrAdd(exceptBuffInst, GetStrMax());
    }

    public virtual int GetStrMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float strMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitStrength + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorStrength);
            return (int)(strMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetStrAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Strength, exceptBuffInst, initValue);
    }

    public virtual int GetTotalAgiMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetAgiAdd(exceptBuffInst, GetAgiMax());
    }

    public virtual int GetAgiMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float agiMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitAgility + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorAgility);
            return (int)(agiMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetAgiAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Agility, exceptBuffInst, initValue);
    }

    public virtual int GetTotalIntMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetIntAdd(exceptBuffInst, GetIntMax());
    }    

    public virtual int GetIntMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float intMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitIntelligence + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorIntelligence);
            return (int)(intMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetIntAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Intelligence, exceptBuffInst, initValue);
    }

    public virtual int GetTotalStaMax(List<NBuffInstance> exceptBuffInst = null)
    {
        return GetStaAdd(exceptBuffInst, GetStaMax());
    }    

    public virtual int GetStaMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null && m_CardInst.GetCardFactor(m_Player.TeamFlag) != null)
        {
            float staMax = m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitStamina + (GetAbilityLevel() * m_CardInst.GetCardFactor(m_Player.TeamFlag).m_FactorStamina);
            // Base stamina also feeds GetLifeMax at 10 HP per point. Stamina from buffs does not,
            // since GetLifeMax reads GetStaMax, not GetTotalStaMax.
            return (int)(staMax * GetAbilityAmp());
        }
        return 0;
    }

    public virtual int GetStaAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return (int)GetBuffValue(NBuffType.Stamina, exceptBuffInst, initValue);
    }

    public virtual float GetTotalRegenLifeMax(List<NBuffInstance> exceptBuffInst = null)
    {
        float regen = GetRegenLifeAdd(exceptBuffInst, GetRegenLifeMax());
        // Negative regeneration from buffs is raised to 0, so buffs can stop healing but never
        // drain HP through ProcessSec.
        if (regen < 0)
            regen = 0;
        return regen;
    }    

    public virtual float GetRegenLifeMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null)
        {
            // Base regeneration per second is the card's initial value times the amp, with no
            // level term.
            return m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitHpRegen * GetAbilityAmp();
        }
        return 0f;
    }

    public virtual float GetRegenLifeAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.LifeRegen, exceptBuffInst, initValue);
    }

    public virtual float GetTotalRegenManaMax(List<NBuffInstance> exceptBuffInst = null)
    {
        float regen = GetRegenManaAdd(exceptBuffInst, GetRegenManaMax());
        // Mana regeneration is raised to 0 the same way, so ProcessSec never lowers mana.
        if (regen < 0)
            regen = 0;
        return regen;
    }    

    public virtual float GetRegenManaMax()
    {
        if (m_CardInst != null && m_Player != null && m_CardInst.GetAbilityData(m_Player.TeamFlag) != null)
        {
            return m_CardInst.GetAbilityData(m_Player.TeamFlag).m_InitManaRegen * GetAbilityAmp();
        }
        return 0f;
    }

    public virtual float GetRegenManaAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return GetBuffValue(NBuffType.ManaRegen, exceptBuffInst, initValue);
    }

    public virtual float GetTotalSearchRange(List<NBuffInstance> exceptBuffInst = null)
    {
        // The search range is a fixed 100 here, since the add part ignores buffs and returns 0.
        return GetSearchRangeMax() + GetSearchRangeAdd(exceptBuffInst);
    }

    public virtual float GetSearchRangeMax()
    {
        return 100f;
    }

    public virtual float GetSearchRangeAdd(List<NBuffInstance> exceptBuffInst = null, float initValue = 0f)
    {
        return 0f;
    }

    public virtual int GetTotalSkillAdDamage(int skillLevel, NSkillData skillData)
    {
        // The damage and buff-value totals return 0 here; they are virtual so derived abilities
        // can supply real formulas.
        return 0;
    }

    public virtual int GetTotalSkillApDamage(int skillLevel, NSkillData skillData)
    {
        return 0;
    }

    public virtual int GetTotalSkillDamage(NJobType jobType, NSkillInstance skillInst, NBuffInstance exceptBuffInst = null)
    {
        return 0;
    }

    public virtual float GetTotalBuffValue(NBuffData buffData, NSkillInstance skillInst, NItemInstance itemInst, NBuffInstance exceptBuffInst = null)
    {
        return 0f;
    }

    public virtual float GetTotalBuffPersent(NBuffData buffData, NSkillInstance skillInst, NItemInstance itemInst, NBuffInstance exceptBuffInst = null)
    {
        return 0f;
    }
    
    public void ClearEmotion()
    {
        // Removes the eleven emotion buff types one type at a time; ClearBuffInst ends each
        // matching buff before removing it.
        ClearBuffInst(NBuffType.Emo_CriticalDamagePersent);
        ClearBuffInst(NBuffType.Emo_CriticalChance);
        ClearBuffInst(NBuffType.Emo_AdUp);
        ClearBuffInst(NBuffType.Emo_ApUp);
        ClearBuffInst(NBuffType.Emo_AttackSpeedUp);
        ClearBuffInst(NBuffType.Emo_ArmorIncBuff);
        ClearBuffInst(NBuffType.Emo_ResistIncBuff);
        ClearBuffInst(NBuffType.Emo_ArmorPassIncBuff);
        ClearBuffInst(NBuffType.Emo_ResistPassIncBuff);
        ClearBuffInst(NBuffType.Emo_HpRegenUpBuff);
        ClearBuffInst(NBuffType.Emo_ManaRegenUpBuff);        
    }
}
