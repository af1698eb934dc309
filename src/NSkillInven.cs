/*
 * Holds the skill instances of one player's card, grouped into base, active and ultimate lists
 * plus a single leader slot and a single crystal slot, and tracks the cooldown of each instance.
 * BuildSkill fills every group from an NCardInstance and then clears all cooldowns; AppendSkill
 * and ClearSkill add or remove instances made from an NCardData. Lookups go by skill index through
 * FindSkillInst, which the cooldown and timing queries share. Update ticks the active, ultimate
 * and crystal instances every frame. The lists are created in Awake, so calls made before Awake
 * find them null.
 */
using UnityEngine;
using System.Collections.Generic;


public class NSkillInven : MonoBehaviour
{
	/// <summary>
	/// Supplies the ability values used for cooldowns and the card whose levels GetSkillLevel
	/// reports.
	/// </summary>
	public NPlayer		m_Player;

	/// <summary>
	/// These lists can hold null entries, because BuildSkill stores whatever GetSkillInst returns;
	/// the loops in this class skip them.
	/// </summary>
	protected List<NSkillInstance>			m_BaseSkillInstList;
	protected List<NSkillInstance>			m_ActiveSkillInstList;
	protected NSkillInstance				m_LeaderSkillInst;
    //2015-05-04 궁극기 스킬 추가
    protected List<NSkillInstance>          m_UltimateSkillList;
	
    
    // 211등급장비 스킬(악마페이지에있는 아이템)
	protected NSkillInstance				m_CrystalSkillInst;




	//---------------------------------------------------------------------------------------------------
	public List<NSkillInstance>				BaseSkillInstList		{get {return m_BaseSkillInstList;}}
	public List<NSkillInstance>				ActiveSkillInstList		{get {return m_ActiveSkillInstList;}}
	public NSkillInstance					LeaderSkillInst			{get {return m_LeaderSkillInst;}}
    //2015-05-04 궁극기 스킬 추가
    public List<NSkillInstance> UltimateSkillList { get { return m_UltimateSkillList; } }
    
    public NSkillInstance					CrystalSkillInst		{get {return m_CrystalSkillInst;}}

	


	//---------------------------------------------------------------------------------------------------
	public static NSkillInstance CreateSkillInstance()
	{
		return new NSkillInstance();
	}

	//-------------------------------------------------------------------------------------------------
	// When object is spawned.
	private void Awake()
	{
		m_BaseSkillInstList		= new List<NSkillInstance>();
		m_ActiveSkillInstList	= new List<NSkillInstance>();
        //2015-05-04 궁극기 스킬 추가
        m_UltimateSkillList     = new List<NSkillInstance>();
	}

	
	//-------------------------------------------------------------------------------------------------
	// Use this for initialization
	protected virtual void Start () {
	
	}
	
	//-------------------------------------------------------------------------------------------------
	// Update is called once per frame
	protected virtual void Update() {
		
		if(m_ActiveSkillInstList != null)
		{
			// Only active, ultimate and crystal instances are ticked; base and leader instances
			// get no per-frame update here.
			foreach(NSkillInstance skill in m_ActiveSkillInstList) {
				if(skill == null) continue;
				skill.Update();
			}
		}
        //2015-05-04 궁극스킬 한개 추가 - start
        if (m_UltimateSkillList != null)
        {
            foreach (NSkillInstance skill in m_UltimateSkillList)
            {
                if (skill == null) continue;
                skill.Update();
            }
        }//2015-05-04 궁극스킬 한개 추가 - end
        if (m_CrystalSkillInst != null)
		{
			m_CrystalSkillInst.Update();
		}

        
	}

	
	//---------------------------------------------------------------------------------------------------
	public virtual void BuildSkill(NCardInstance CardInst)
	{
		// Only the base list is checked for null, while the active and ultimate lists below are
		// used directly, so this relies on Awake having run.
		if(CardInst == null || m_BaseSkillInstList == null) return;

		// Each list is cleared and refilled in a fixed slot order, so after this call position 0
		// of the active list holds Skill_Active1 and position 1 holds Skill_Active2, which
		// FindSkillSlot relies on.
		m_BaseSkillInstList.Clear();
		m_BaseSkillInstList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Base1));
		m_BaseSkillInstList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Base2));
		m_BaseSkillInstList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Base3));
		m_BaseSkillInstList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Cri));
		
		m_LeaderSkillInst	= CardInst.GetSkillInst(NSKillInstType.Skill_Leader);
		m_CrystalSkillInst	= CardInst.GetSkillInst(NSKillInstType.Skill_Devil);

        //2015-05-04 궁극기 스킬 추가
        m_UltimateSkillList.Clear();
        m_UltimateSkillList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Ultimate));
		
		m_ActiveSkillInstList.Clear();
		m_ActiveSkillInstList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Active1));
		m_ActiveSkillInstList.Add(CardInst.GetSkillInst(NSKillInstType.Skill_Active2));

		// Cooldowns are cleared after rebuilding, so the newly built slots start ready to use.
		ResetSkillCool();
	}


	/// <summary>
	/// Creates a fresh instance at the given level for every non-null skill of the card data. Both
	/// base and active skills go to the end of the active list, so they are updated and cooled like
	/// active skills.
	/// </summary>
	public void AppendSkill(int skillLevel, NCardData cardData)
	{
		// 기본 스킬(패시브)
		NSkillData[] skillDataArray = cardData.m_BaseSkillDatas;
		if(skillDataArray != null)
		{
			for(int i = 0; i < skillDataArray.Length; i++) {

				if(skillDataArray[i] == null) continue;

				NSkillInstance skillInst = new NSkillInstance(skillDataArray[i]);
				skillInst.SkillLevel = skillLevel;
				m_ActiveSkillInstList.Add(skillInst);
			}
		}

		// 액티브 스킬
		skillDataArray = cardData.m_ActiveSkillDatas;
		if(skillDataArray != null)
		{
			for(int i = 0; i < skillDataArray.Length; i++) {

				if(skillDataArray[i] == null) continue;

				NSkillInstance skillInst = new NSkillInstance(skillDataArray[i]);
				skillInst.SkillLevel = skillLevel;
				m_ActiveSkillInstList.Add(skillInst);
			}
		}
	}

	/// <summary>
	/// Removal only touches the active list, where AppendSkill puts these instances; List.Remove
	/// drops the first reference-equal entry and does nothing when the instance is not there.
	/// </summary>
	public void ClearSkill(NCardData cardData)
	{
		// 기본 스킬(패시브)
		NSkillData[] skillDataArray = cardData.m_BaseSkillDatas;
		if(skillDataArray != null)
		{
			for(int i = 0; i < skillDataArray.Length; i++) {
				if(skillDataArray[i] == null) continue;
				NSkillInstance skillInst = FindSkillInst(skillDataArray[i]);
				if(skillInst != null) m_ActiveSkillInstList.Remove(skillInst);
			}
		}

		// 액티브 스킬
		skillDataArray = cardData.m_ActiveSkillDatas;
		if(skillDataArray != null)
		{
			for(int i = 0; i < skillDataArray.Length; i++) {
				if(skillDataArray[i] == null) continue;
				NSkillInstance skillInst = FindSkillInst(skillDataArray[i]);
				if(skillInst != null) m_ActiveSkillInstList.Remove(skillInst);
			}
		}
	}
	
	

	public NSkillInstance FindSkillInst(NSkillData skillData)
	{
		if(skillData != null) {
			return FindSkillInst(skillData.m_SkillIndex);
		}

		return null;
	}



	/// <summary>
	/// Searches base, active, ultimate, leader, then crystal, and returns the first instance whose
	/// data has this index, so when two groups share an index the earlier group wins; null means no
	/// match.
	/// </summary>
	public NSkillInstance FindSkillInst(int skillIndex)
	{
        if (m_BaseSkillInstList != null)
        {
            for (int i = 0; i < m_BaseSkillInstList.Count; i++)
            {
                if (m_BaseSkillInstList[i] == null) continue;
                if (m_BaseSkillInstList[i].m_SkillData == null) continue;

                if (m_BaseSkillInstList[i].m_SkillData.m_SkillIndex == skillIndex)
                {
                    return m_BaseSkillInstList[i];
                }
            }
        }

        if (m_ActiveSkillInstList != null)
        {
            for (int i = 0; i < m_ActiveSkillInstList.Count; i++)
            {
                if (m_ActiveSkillInstList[i] == null) continue;
                if (m_ActiveSkillInstList[i].m_SkillData == null) continue;

                if (m_ActiveSkillInstList[i].m_SkillData.m_SkillIndex == skillIndex)
                {
                    return m_ActiveSkillInstList[i];
                }
            }
        }

        //2015-05-04 궁극기스킬 추가
        if (m_UltimateSkillList != null)
        {
            for (int i = 0; i < m_UltimateSkillList.Count; i++)
            {
                if (m_UltimateSkillList[i] == null) continue;
                if (m_UltimateSkillList[i].m_SkillData == null) continue;

                if (m_UltimateSkillList[i].m_SkillData.m_SkillIndex == skillIndex)
                {
                    return m_UltimateSkillList[i];
                }
            }
        }

        // 리더 스킬
        if (m_LeaderSkillInst != null && m_LeaderSkillInst.m_SkillData != null
                    && m_LeaderSkillInst.m_SkillData.m_SkillIndex == skillIndex)
        {
            return m_LeaderSkillInst;
        }

        // 211등급 장비 스킬
        if (m_CrystalSkillInst != null && m_CrystalSkillInst.m_SkillData != null
                    && m_CrystalSkillInst.m_SkillData.m_SkillIndex == skillIndex)
        {
            return m_CrystalSkillInst;
        }
		return null;
	}


	// 스킬 쿨타임이 남았는가?
	public bool IsSkillCool(NSkillData skillData)
	{
		NSkillInstance skillInst = FindSkillInst(skillData);
		if(skillInst != null) {
			// A zero cooldown never counts as cooling. With CoolTime 10 and CoolProcTime 4 this
			// returns true, and once CoolProcTime reaches 10 it returns false.
			if(skillInst.CoolTime > 0.0f && skillInst.CoolProcTime < skillInst.CoolTime) {
				return true;
			}
		}
		return false;
	}




	public virtual int GetSkillLevel(NSkillData skillData)
	{
		if(skillData != null) return GetSkillLevel(skillData.m_SkillIndex);
		// Level 1 is the fallback for null data and, in the overload below, for a missing player
		// or card.
		return 1;
	}

	public virtual int GetSkillLevel(int skillIndex)
	{
		if(m_Player == null || m_Player.CardInst == null) return 1;

		return m_Player.CardInst.GetSkillLevel(skillIndex);
	}




	/// <summary>
	/// Both timing queries return 0 when the skill is not in this inventory, the same values that
	/// ResetSkillCool leaves behind.
	/// </summary>
	public virtual float GetSkillProcTime(NSkillData skillData)
	{
		NSkillInstance skillInst = FindSkillInst(skillData);
		if(skillInst != null) {
			return skillInst.CoolProcTime;
		}

		return 0.0f;
	}

	public virtual float GetSkillCoolTime(NSkillData skillData)
	{
		NSkillInstance skillInst = FindSkillInst(skillData);
		if(skillInst != null) {
			return skillInst.CoolTime;
		}

		return 0.0f;
	}


	// Skill -> Job으로 변경됨.
	public virtual void OnSkill(NSkillData skillData)
	{
		if(m_Player == null){
            return;
        }

		NSkillInstance skillInst = FindSkillInst(skillData);
		if(skillInst == null){
            return;
        }




		// The cooldown length comes from the instance combined with the player's current ability;
		// a result of 0 or less leaves the skill's cooldown state unchanged.
		float coolTime = skillInst.GetSkillCoolTime(m_Player.m_Ability);
		if(coolTime > 0.0f) {
			skillInst.Cooling = true;
			skillInst.CoolTime = coolTime;
			// Restarting progress at 0 makes IsSkillCool report true until CoolProcTime reaches
			// coolTime.
			skillInst.CoolProcTime = 0.0f;
		}

        
		
	}



	/// <summary>
	/// Base instances are not reset here. The loops use the lists directly, so Awake must have run
	/// first.
	/// </summary>
	public virtual void ResetSkillCool()
	{
		if(m_LeaderSkillInst != null) {
			m_LeaderSkillInst.Cooling			= false;
			m_LeaderSkillInst.CoolTime			= 0.0f;
			m_LeaderSkillInst.CoolProcTime		= 0.0f;
		}

		if(m_CrystalSkillInst != null) {
			m_CrystalSkillInst.Cooling			= false;
			m_CrystalSkillInst.CoolTime			= 0.0f;
			m_CrystalSkillInst.CoolProcTime		= 0.0f;
		}

		foreach(NSkillInstance skill in m_ActiveSkillInstList) {
			if(skill == null) continue;
			skill.Cooling = false;
			skill.CoolTime = 0.0f;
			skill.CoolProcTime = 0.0f;
		}

        //2015-05-04 궁극기스킬 쿨다운 초기화 추가
        foreach (NSkillInstance skill in m_UltimateSkillList)
        {
            if (skill == null) continue;
            skill.Cooling = false;
            skill.CoolTime = 0.0f;
            skill.CoolProcTime = 0.0f;
        }
	}


	public List<NSkillInstance> GetActiveSkillList()
	{
		// A new list is built on each call, so callers can change it without touching the
		// inventory; passive skills and null entries are left out.
		List<NSkillInstance> skillList = new List<NSkillInstance>();
		if(m_ActiveSkillInstList != null) {
			for(int i = 0; i < m_ActiveSkillInstList.Count; i++) {
				if(m_ActiveSkillInstList[i] != null && m_ActiveSkillInstList[i].m_SkillData != null &&
					m_ActiveSkillInstList[i].m_SkillData.m_SkillType != NSkillType.Passive) {

					skillList.Add(m_ActiveSkillInstList[i]);
				}
			}
		}
        //2015-05-04 궁극기스킬 추가
        if (m_UltimateSkillList != null)
        {
            for (int i = 0; i < m_UltimateSkillList.Count; i++)
            {
                if (m_UltimateSkillList[i] != null && m_UltimateSkillList[i].m_SkillData != null &&
                    m_UltimateSkillList[i].m_SkillData.m_SkillType != NSkillType.Passive)
                {

                    skillList.Add(m_UltimateSkillList[i]);
                }
            }
        }

		return skillList;
	}


	public NSKillInstType FindSkillSlot(NSkillData skillData)
	{
		if(m_ActiveSkillInstList != null) {
			for(int i = 0; i < m_ActiveSkillInstList.Count; i++) {
				if(m_ActiveSkillInstList[i] != null && m_ActiveSkillInstList[i].m_SkillData == skillData) {
					// The slot is derived from list position: index 0 maps to Skill_Active1 and
					// index 1 to the next enum member, which matches the order BuildSkill adds
					// them in. Matching compares data references, not skill indexes.
					return NSKillInstType.Skill_Active1 + i;
				}
			}
		}
        //2015-05-04 궁극기 스킬 추가
        if (m_UltimateSkillList != null)
        {
            for (int i = 0; i < m_UltimateSkillList.Count; i++)
            {
                if (m_UltimateSkillList[i] != null && m_UltimateSkillList[i].m_SkillData == skillData)
                {
                    // Any match in the ultimate list maps to Skill_Ultimate regardless of
                    // position; base, leader and crystal skills are not searched and give
                    // Skill_None.
                    return NSKillInstType.Skill_Ultimate;
                }
            }
        }
		return NSKillInstType.Skill_None;
	}
}
