/*
 * Fills a skill detail panel's optional labels and sprites from a skill instance and the player
 * who owns it. Assigning Player or Skill_Inst stores the value and, while the object is active,
 * starts UpdateSkillInfoCo. That coroutine first blanks every bound widget and stops there if
 * either value is still null. Otherwise it writes name, description, icon, cooldown, level,
 * element sprite, mana, damage and purpose text. Each assignment triggers its own refresh, so
 * setting both runs two passes, and the first may only blank the panel. Unassigned widgets are
 * skipped throughout, and OnClick_Close destroys the whole object.
 */
using System.Collections;
using UnityEngine;

public class NUpdateSkillInfo : MonoBehaviour
{

    /// <summary>
    /// Owner of the skill; its m_Ability feeds the description and its GetTotalSkillDamage produces
    /// the damage figure.
    /// </summary>
    protected NPlayer m_Player = null;
    /// <summary>
    /// Source of every displayed value; it and m_Player must both be non-null for a refresh to
    /// write anything beyond blanks.
    /// </summary>
    protected NSkillInstance m_SkillInst = null;

    public UILabel m_txSkillNameLevel;
    public UILabel m_txSkillName;	//스킬의 이름
    public UILabel m_txSkillDesc;	//스킬의 설명
    public UILabel m_txSkillCool;	//쿨타임
    /// <summary>
    /// Localization key for the cooldown text, with the cooldown time as {0}; when left empty,
    /// "Time_Value_Second" is used instead.
    /// </summary>
    public string m_txSkillCoolFormat;
    public UISprite m_spSkillIcon;	//스킬의 아이콘
    public UILabel m_txSkillLevel;
    public UILabel m_txSkillPurpose;	//스킬 목적(보통 착용여부)
    public UILabel m_txDamage;
    public UILabel m_txMana;
    public UISprite m_spAttribute;	//속성 
    
    //외부에 오브젝트가 필요 할 경우 
    public NPlayer Player
    {
        // Unity refuses to start a coroutine on an inactive GameObject, hence the activeSelf
        // check. A value assigned while inactive is stored but not drawn until another assignment
        // happens while active.
        set
        {
            m_Player = value;

            //값이 변경 되면 갱신 한다.  
            if (gameObject.activeSelf == true)
                StartCoroutine(UpdateSkillInfoCo());
        }
        get { return m_Player; }
    }

    public NSkillInstance Skill_Inst
    {
        set
        {
            m_SkillInst = value;

            //값이 변경 되면 갱신 한다.  
            if (gameObject.activeSelf == true)
                StartCoroutine(UpdateSkillInfoCo());
        }
        get { return m_SkillInst; }
    }
    
    protected virtual void Start()
    {
    }

    /// <summary>
    /// Blanking first keeps an incomplete refresh from leaving the previous skill's text and
    /// sprites on screen.
    /// </summary>
    public void InitSkillInfo()
    {
        if (m_txSkillName != null)
            m_txSkillName.text = string.Empty;

        if (m_txSkillDesc != null)
            m_txSkillDesc.text = string.Empty;

        if (m_spSkillIcon != null)
            m_spSkillIcon.spriteName = string.Empty;

        if (m_spAttribute != null)
            m_spAttribute.spriteName = string.Empty;

        if (m_txSkillLevel != null)
            m_txSkillLevel.text = string.Empty;
        
        if (m_txSkillNameLevel != null)
            m_txSkillNameLevel.text = string.Empty;

        if (m_txSkillPurpose != null)
            m_txSkillPurpose.text = string.Empty;

        if (m_txDamage != null)
            m_txDamage.text = string.Empty;

        if (m_txMana != null)
            m_txMana.text = string.Empty;
        
        if (m_txSkillCool != null)
            m_txSkillCool.text = string.Empty;

    }

    public void OnClick_Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Runs synchronously up to the final yield once started, so every widget is filled in the same
    /// frame as the assignment that started it.
    /// </summary>
    public virtual IEnumerator UpdateSkillInfoCo()
    {
        InitSkillInfo();

        // Both are required because the description reads the player's ability and the damage
        // comes from the player.
        if (m_SkillInst == null || m_Player == null)
            yield break;

        //name
        if (m_txSkillName)
            m_txSkillName.text = m_SkillInst.m_SkillData.GetSkillName();

        //desc  
        if (m_txSkillDesc)
            m_txSkillDesc.text = m_SkillInst.m_SkillData.GetSkillDesc(m_Player.m_Ability, (int)m_SkillInst.m_SkillLevel);

        //skill icon
        if (m_spSkillIcon)
        {
            m_spSkillIcon.atlas = m_SkillInst.m_SkillData.GetSkillAtlas();

            // An empty sprite name falls back to "skEmpty", so the icon is never given a blank
            // name.
            string skilIconName = m_SkillInst.m_SkillData.GetSkillSpriteName();
            if (string.IsNullOrEmpty(skilIconName))
                skilIconName = "skEmpty";

            m_spSkillIcon.spriteName = skilIconName;
        }

        //Skill Cool
        if (m_txSkillCool && m_SkillInst.m_SkillType != NSKillInstType.Skill_Leader)
        {
            // Leader skills are excluded by the surrounding condition, so their cooldown label
            // keeps the blank from InitSkillInfo.
            if (string.IsNullOrEmpty(m_txSkillCoolFormat))
                m_txSkillCool.text = string.Format(NUtil.Localize("Time_Value_Second"), m_SkillInst.m_SkillData.m_CoolTime);
            else
                m_txSkillCool.text = string.Format(NUtil.Localize(m_txSkillCoolFormat), m_SkillInst.m_SkillData.m_CoolTime);
        }

        //장비 스킬 레벨
        if (m_txSkillLevel != null)
            m_txSkillLevel.text = string.Format("Lv.{0}", m_SkillInst.SkillLevel);
        
        // Name and level in one label; a skill named "Bolt" at level 3 gives "Bolt(Lv3)".
        if (m_txSkillNameLevel != null)
            m_txSkillNameLevel.text = string.Format("{0}(Lv{1})", m_SkillInst.m_SkillData.GetSkillName(), m_SkillInst.SkillLevel);

        // The sprite name is "elemental_" followed by the damage type's string form, so the atlas
        // needs one sprite per damage type under that prefix.
        if (m_spAttribute != null)
            m_spAttribute.spriteName = "elemental_" + m_SkillInst.m_SkillData.m_DamageType;

        if (m_txMana != null)
            m_txMana.text = m_SkillInst.m_SkillData.m_SpendMp.ToString();

        if (m_txDamage != null)
        {
            int dmg = 0;
            int sk_dmg = 0;
            NVitalDealType vital_type = NVitalDealType.AdDamage;
            // The initial values above are overwritten by the out parameters from the player's
            // calculation.
            m_Player.GetTotalSkillDamage(m_SkillInst, null, out dmg, out sk_dmg, out vital_type); 
             
            if (m_txDamage != null)
            {
                m_txDamage.text = string.Empty;
                // AdDamage shows dmg alone, while any other type, or AdDamage with zero dmg, shows
                // the sum. AdDamage with dmg 120 and sk_dmg 30 gives "120", and another type with
                // the same numbers gives "150". AdDamage with dmg 0 and sk_dmg 30 gives "30", and
                // both zero leaves the label empty.
                if (vital_type == NVitalDealType.AdDamage && dmg > 0)
                {
                    m_txDamage.text = dmg.ToString();
                }
                else if (dmg > 0 || sk_dmg > 0)
                {
                    m_txDamage.text = (dmg + sk_dmg).ToString();
                }
            }
        }

        //장착 스킬 타입
        if (m_txSkillPurpose != null)
        {
            string sPrupose = string.Empty;
            switch (m_SkillInst.m_SkillType)
            {
                // Both active slots show the localized label followed by the enum member's integer
                // value, so the number shown depends on how those members are numbered.
                case NSKillInstType.Skill_Active1:
                case NSKillInstType.Skill_Active2:
                    sPrupose = string.Format("({0} {1})",
                                             NUtil.Localize("Label_BookDetail_Use_Skill"),
                                             (int)m_SkillInst.m_SkillType);
                    break;
                case NSKillInstType.Skill_Ultimate:
                    sPrupose = string.Format("({0})", NUtil.Localize("Skill_Ultimate"));
                    break;
                case NSKillInstType.Skill_Leader:
                    sPrupose = string.Format("({0})", NUtil.Localize("Skill_Leader"));
                    break;
                case NSKillInstType.Skill_Devil:
                    sPrupose = string.Format("({0})", NUtil.Localize("Skill_Devilcrystal"));
                    break;
            }

            // Skill types not listed above leave the string empty, and the label keeps its blank
            // rather than showing "()".
            if (sPrupose.Length > 0)
                m_txSkillPurpose.text = sPrupose;
        }

        yield return null;
    }
}
