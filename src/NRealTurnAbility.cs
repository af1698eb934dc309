/*
 * Ability variant that creates NRealTurnBuffInstance buffs and overrides the damage and buff
 * formulas. Skill damage is the skill's base damage scaled by the job stat ratio, plus an AD part
 * and an AP part. Each part is the total max stat times the skill's factor, which grows by 3% of
 * itself for each skill level above 1. Buff values and percentages ignore the skill and scale by
 * the item amp only when an item is given.
 */
using UnityEngine;

public class NRealTurnAbility : NAbilityBase
{
    protected override void Start()
    {
        base.Start();
    }
    protected override void Update()
    {
        base.Update();
    }
    protected override NBuffInstance CreateBuffInstance()
    {
        return new NRealTurnBuffInstance();
    }
    public override int GetTotalSkillAdDamage(int skillLevel, NSkillData skillData)
    {
        // Example with m_ADFactor 1 and level 5: rate is 1 + 1 × 0.03 × 4 = 1.12, and a
        // GetTotalAdMax of 1000 floors to 1120; levels 1 and below use the bare factor.
        float rate = (float)skillData.m_ADFactor + (float)skillData.m_ADFactor * 0.03f * Mathf.Clamp(skillLevel - 1, 0, skillLevel);
        return Mathf.FloorToInt(GetTotalAdMax() * rate);
    }
    public override int GetTotalSkillApDamage(int skillLevel, NSkillData skillData)
    {
        float rate = (float)skillData.m_APFactor + (float)skillData.m_APFactor * 0.03f * Mathf.Clamp(skillLevel - 1, 0, skillLevel);
        return Mathf.FloorToInt(GetTotalApMax() * rate);
    }
    public override int GetTotalSkillDamage(NJobType jobType, NSkillInstance skillInst, NBuffInstance exceptBuffInst = null)
    {
        float ratio = GetStatRatio(jobType);

        if (skillInst != null)
            return Mathf.FloorToInt(skillInst.m_SkillData.GetDamage(skillInst.m_SkillLevel) * ratio 
                + GetTotalSkillAdDamage(skillInst.m_SkillLevel, skillInst.m_SkillData) + GetTotalSkillApDamage(skillInst.m_SkillLevel, skillInst.m_SkillData));

        return 0;
    }
    public override float GetTotalBuffValue(NBuffData buffData, NSkillInstance skillInst, NItemInstance itemInst, NBuffInstance exceptBuffInst = null)
    {
        float amp = 1.0f;
        if (itemInst != null)
            amp *= buffData.GetItemAmp(itemInst.GetRandAmp(), itemInst.GetItemEnhance(), itemInst.GetItemAmplify());

        return (buffData.m_BuffValue * amp);

    }
    public override float GetTotalBuffPersent(NBuffData buffData, NSkillInstance skillInst, NItemInstance itemInst, NBuffInstance exceptBuffInst = null)
    {
        float amp = 1.0f;
        if (itemInst != null)
            amp *= buffData.GetItemAmp(itemInst.GetRandAmp(), itemInst.GetItemEnhance(), itemInst.GetItemAmplify());

        return ((float)buffData.m_BuffPersent * amp);
    }
}
