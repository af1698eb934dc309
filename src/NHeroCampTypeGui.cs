/*
 * Fills one formation card in a camp picker with the formation level, two buff percentages and the
 * state of its select and enhance buttons. All of these are read for the currently selected troop
 * type and number. UpdateCampData does all the work and runs from Start unless m_StartUpdate is
 * off, so callers that clear that flag must invoke it themselves. The buff values come from the
 * formation skill table for each buff type and are scaled by the formation level.
 * ShowBaseFormation and SetSelect only toggle child objects.
 */
using UnityEngine;

public class NHeroCampTypeGui : NGuiBase
{
    public NFormationType m_FormationType = NFormationType.None;
    public UISprite m_spFocus;
    public UILabel m_txLevel;
    public UILabel m_txLife;
    public UILabel m_txDef;
    public UILabel m_txApReg;
    public UILabel m_txAdAtk;
    public UILabel m_txApAtk;
    public UIButton m_btnSelect;
    public UIButton m_btnEnhance;

    public bool m_StartUpdate = true;

    public GameObject m_objSelect;
    public GameObject m_baseFormation;
    public GameObject m_invadeFormation;

    protected override void Start()
    {
        if(m_StartUpdate)
            UpdateCampData();
    }

    public void UpdateCampData()
    {
        // Returns before touching any widget when user data is missing, so the labels keep their
        // authored text.
        if (NUserInstance.sm_Instance == null)
            return;

        TroopType troopType = NCardTroopInven.sm_Instance.SelectedTroopType;
        NTroopsNo troopNo = NCardTroopInven.sm_Instance.SelectedTroopsNo;
        // This is the formation assigned to the selected troop. The select button is disabled when
        // it matches this card, because that formation is already chosen.
        NFormationType selFormation = NCardTroopInven.sm_Instance.GetCampFormation(troopType, troopNo);

        if (m_btnSelect != null)
		{
			if (m_FormationType == selFormation)
			{
				m_btnSelect.isEnabled = false;
			}
			else
			{
				m_btnSelect.isEnabled = true;
			}
		}

        if (m_btnEnhance != null)
        {
            int campTypeLv = NUserInstance.sm_Instance.GetCampTypeLevel(m_FormationType);
            // Enhance is disabled once the level reaches the troop max level; with a max of 10,
            // any level of 10 or above disables it.
            if (NConstantsCS.Troops.maxLevel <= campTypeLv)
            {
                m_btnEnhance.isEnabled = false;
            }
            else
            {
                m_btnEnhance.isEnabled = true;
            }
        }

        int level = NUserInstance.sm_Instance.GetCampTypeLevel(m_FormationType);
        // A formation the user has not levelled yet (level 0) is shown and computed as level 1.
        if(level <= 0)
            level = 1;

        if (m_txLevel != null)
		{
			m_txLevel.text = level.ToString();
		}

        //--------------------------------------------------------
        // 진영이 가진 버프 정보를 체크하고 보여준다.
        //--------------------------------------------------------
        for (int idx = 0; idx < 2; idx++ )
        {
            // Pass 0 reads the life buff and pass 1 the power buff. A missing table row skips that
            // pass and leaves its labels as they were.
            byte buffType;
            if (idx == 0)
            {
                buffType = (byte)eSpecialAbilityTeamBuff.FORMATION_INC_LIFE;
            }
            else
            {
                buffType = (byte)eSpecialAbilityTeamBuff.FORMATION_INC_POWER;
            }
            // 진영의 버프 정보를 데이터 테이블로 부터 읽어온다.
   
            NSkillData skillData = NDataManager.sm_Instance.FindFormationSkillData(m_FormationType, buffType);

            if (skillData == null)
                continue;

            // In pass 0, bLife is set only for the four formations listed in the switch. Any other
            // formation leaves it false, so even its life buff is written to the attack labels.
            bool bLife = false;

            switch (m_FormationType)
            {
                case NFormationType.FormationType_32:
                    {
                        if (buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_LIFE ||
                            buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_DEF
                            )
                            bLife = true;    
                    }
                    break;

                case NFormationType.FormationType_23:
                    {
                        if (buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_LIFE ||
                            buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_DEF ||
                            buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_MAGIC_DEF
                            )
                            bLife = true;
                    }
                    break;
                case NFormationType.FormationType_41:
                    {
                        if (buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_LIFE)
                            bLife = true;
                    }
                    break;

                case NFormationType.FormationType_14:
                    {
                        if (buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_LIFE ||
                            buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_MAGIC_POWER ||
                            buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_DEF ||
                            buffType == (byte)eSpecialAbilityTeamBuff.FORMATION_INC_MAGIC_DEF

                            )
                            bLife = true;
                    }
                    break;
            }

            


            if (bLife == true)
            {
                if (m_txLife != null)
                {
                    // All three life-side labels get the same value: the self buff percent at this
                    // level, rounded to two places by NUtil.RoundToStr and wrapped as "+...%".
                    m_txLife.text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1.0f, (int)eAbilityBonusType.NONE, 0, level), 2) + "%";
                }

                if (m_txDef != null)
                {
                    m_txDef.text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1.0f, (int)eAbilityBonusType.NONE, 0, level), 2) + "%";
                }

                if (m_txApReg != null)
                {
                    m_txApReg.text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1.0f, (int)eAbilityBonusType.NONE, 0, level), 2) + "%";
                }

            }
            else
            {
                // Both attack labels receive the same percentage.
                if (m_txAdAtk != null)
                {
                    m_txAdAtk.text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1.0f, (int)eAbilityBonusType.NONE, 0, level), 2) + "%";
                }

                if (m_txApAtk != null)
                {
                    m_txApAtk.text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1.0f, (int)eAbilityBonusType.NONE, 0, level), 2) + "%";
                }
            }
        }

		// Invade troops show the invade formation object, and every other troop type shows the
		// base one.
		ShowBaseFormation(!(troopType == TroopType.Troop_Invade ));
	}
	
	void ShowBaseFormation( bool show )
	{
		// The two objects are set opposite each other, so exactly one is visible when both are
		// assigned.
		if(m_baseFormation != null)
			m_baseFormation.SetActive(show);
		if(m_invadeFormation != null)
			m_invadeFormation.SetActive(!show);
	}

	public void SetSelect( bool select )
	{
		if( m_objSelect )
			m_objSelect.SetActive( select );
	}	
}
