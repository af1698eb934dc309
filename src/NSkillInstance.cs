/*
 * Holds the runtime state of one skill: its data, level, type and cooldown, with the level and
 * cooldown fields in anti-cheat obscured types. Update counts down an active cooldown using game
 * delta time. GetSkillCoolTime derives the effective cooldown from the skill data, the level and
 * an ability's cooling bonus, and GetSkillToolTip builds the tooltip text from that cooldown and
 * the ability's HP and MP costs. The copy constructor carries over level and cooldown state only;
 * skill data, item data and type keep their defaults.
 */
using UnityEngine;

/// <summary>
/// 스킬
/// </summary>
public class NSkillInstance
{
    //----------------------------------------------------------------
    // Public variabl(s)
    //----------------------------------------------------------------
    public NSkillData   m_SkillData        = null;    // 스킬데이터
    public NItemData    m_ItemData         = null;    // 스킬 연결 아이템

    // private에서 setter, getter 로 노출
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_Cooling;            // 쿨타임 진행중.
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_CoolTime;            // 쿨타임.
    protected CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_CoolProcTime;        // 경과시간.

    [HideInInspector]
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_SkillLevel       = 1;       // 스킬레벨
    // 스킬 인스턴스 타입
    [HideInInspector]
    public NSKillInstType m_SkillType = NSKillInstType.Skill_Active1;       // 스킬 타입    

    /*==========================================================================================
        PROPERTY
    ==========================================================================================*/
    public bool Cooling
    {
        get { return m_Cooling; }
        set { m_Cooling = value; }
    }

    public float CoolTime
    {
        get { return m_CoolTime; }
        set { m_CoolTime = value; }
    }

    public float CoolProcTime
    {
        get { return m_CoolProcTime; }
        set { m_CoolProcTime = value; }
    }

    public bool IsPossibleLevelUp
    {
        // True while the level is below MAX_SKILL_LEVEL.
        get { return m_SkillLevel < NConstantsCS.SkillDefine.MAX_SKILL_LEVEL; }
    }

    public int SkillLevel
    {
        get { return m_SkillLevel; }
        // Writes are clamped to 1..MAX_SKILL_LEVEL before the byte cast, so 0 or a negative value
        // stores 1 and anything above the maximum stores the maximum.
        set { m_SkillLevel = (byte)Mathf.Clamp(value, 1, NConstantsCS.SkillDefine.MAX_SKILL_LEVEL); }
    }

    /*==========================================================================================
        FUNCTION
    ==========================================================================================*/
    //----------------------------------------------------------------
    public NSkillInstance()
    {

    }

    //----------------------------------------------------------------
    public NSkillInstance(NSkillData skillData)
    {
        m_SkillData = skillData;
    }

    //----------------------------------------------------------------
    public NSkillInstance(NSkillInstance rObject)
    {
        m_SkillLevel  = rObject.m_SkillLevel;
        m_Cooling     = rObject.m_Cooling;
        m_CoolTime    = rObject.m_CoolTime;
        m_CoolProcTime = rObject.m_CoolProcTime;
    }

    /*==========================================================================================
        ETC METHOD
    ==========================================================================================*/
    //------------------------------------------------------------------------------
    // 쿨타임에 대한것을 업데이트 시켜준다.
    public virtual void Update()
    {
        if(m_Cooling == false)
            return;

        // Elapsed time grows only while Cooling is set; when it reaches CoolTime all three values
        // reset, so a new cooldown needs CoolTime and Cooling set again. For example, with
        // CoolTime 3 and a delta of 0.5, the sixth Update reaches 3.0 and ends the cooldown.
        m_CoolProcTime += NUtil.GameDeltaTime();
        if(m_CoolProcTime >= m_CoolTime)
        {
            m_CoolTime = 0.0f;
            m_CoolProcTime  = 0.0f;
            m_Cooling = false;
        }
    }

    //------------------------------------------------------------------------------
    // 실제 계산된 스킬의 쿨타임을 가져온다.
    public float GetSkillCoolTime(NAbilityBase ability)
    {
        // Level bonus in percent: m_CoolFactor times the level minus one, never below zero, so
        // level 1 gets none and a factor of 2 at level 4 gives 6.
        float coolFactorTime = m_SkillData.m_CoolFactor * Mathf.Clamp(m_SkillLevel - 1, 0, m_SkillLevel);
        float totalCoolingMax = coolFactorTime + ability.GetTotalCoolingMax(null);

        // The combined percentage is cut from the base cooldown and the result is clamped to
        // 0..base: base 10 with 25 gives 7.5, 100 or more gives 0, and a negative total stays at
        // 10.
        return Mathf.Clamp(m_SkillData.m_CoolTime - m_SkillData.m_CoolTime * (totalCoolingMax * 0.01f), 0, m_SkillData.m_CoolTime);
    }

    //------------------------------------------------------------------------------
    // 스킬 툴팁 정보 생성.
    public string GetSkillToolTip(NAbilityBase ability)
    {
        // Without skill data the tooltip is the empty string.
        string str = string.Empty;

        if(m_SkillData != null)
        {
            string skillName    = m_SkillData.GetSkillName();
            string skillDescr   = m_SkillData.GetSkillDesc(ability, m_SkillLevel);
            int sklLvl          = SkillLevel;
            float cooltime      = GetSkillCoolTime(ability);
            int spendHp         = (int)m_SkillData.m_SpendHp;
            int spendMp         = (int)m_SkillData.m_SpendMp;
            string damageType   = NUtil.Localize("DamageType_" + m_SkillData.m_DamageType.ToString());
            string spendBar     = string.Empty;
            // The cost line depends on which raw costs are positive, MP only, HP only or both,
            // while the displayed amounts come from the ability; with neither cost it stays empty.
            if((int)m_SkillData.m_SpendMp > 0 && (int)m_SkillData.m_SpendHp == 0)
            {
                spendBar = string.Format(NUtil.Localize("Label_Skill_SpendMp"), ability.GetSpendMana(m_SkillData));
            }
            else if((int)m_SkillData.m_SpendHp > 0 && (int)m_SkillData.m_SpendMp == 0)
            {
                spendBar = string.Format(NUtil.Localize("Label_Skill_SpendHp"), ability.GetSpendHp(m_SkillData));
            }
            else if((int)m_SkillData.m_SpendHp > 0 && (int)m_SkillData.m_SpendMp > 0)
            {
                spendBar = string.Format(NUtil.Localize("Label_Skill_SpendHpMp"), ability.GetSpendHp(m_SkillData),
                                         ability.GetSpendMana(m_SkillData));                
            }

            string strTarget;
            // A zero cooldown drops the cooldown line; otherwise the cooldown is shown with one
            // decimal. The bracketed hex codes are colour markup for the UI label.
            if(cooltime == 0.0f)
            {
                strTarget = "{0} (Lv {1})\n\n{2} {3}";

                str = string.Format(strTarget, skillName, SkillLevel, spendBar,
                                    "[ffffff]" + skillDescr);
            }
            else
            {
                strTarget = "{0} (Lv {1})\n{2} : [FF8200]{3:F1}{4} {5}\n\n{6}";

                str = string.Format(strTarget, skillName, SkillLevel,
                                                  "[7f7f00]" + NUtil.Localize("Label_InGame_CoolTime"),
                                                  cooltime, NUtil.Localize("Time_Label_Second"),
                                                  spendBar,
                                                  "[ffffff]" + skillDescr);
            }
        }

        return str;
    }
}
