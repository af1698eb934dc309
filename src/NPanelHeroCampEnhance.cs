/*
 * Previews and starts a multi-step enhancement of one hero camp formation. SelectCampType stores
 * the formation and the current level. Every change to the step count goes through UpdateForcus,
 * which redraws the formation images, the before and after ability values, the step count and the
 * total gold cost. StartHeroCampEnhance then checks the player's gold, offering a ruby-to-gold
 * exchange when gold is short, and starts the enhance coroutine on NSession with the chosen step
 * count.
 */
using System;
using UnityEngine;

public class NPanelHeroCampEnhance : NGuiBase
{
    public static NPanelHeroCampEnhance sm_Instance = null;
    NFormationType m_CampType;
    /// <summary>
    /// Current camp level; SelectCampType keeps it at 1 or more.
    /// </summary>
    protected int m_CampLevel = 0;
    
    //! 현재 아이템 정보
    public UILabel m_CampName;
    /// <summary>
    /// Per-formation images for base and invade troops, indexed by formation enum value minus one,
    /// like the camp list.
    /// </summary>
    public GameObject[] m_spBaseCamp;
    public GameObject[] m_spInvadeCamp;
    public UILabel m_txCampPirce;
    /// <summary>
    /// These label arrays use index 0 for the current level and index 1 for the level after
    /// enhancement.
    /// </summary>
    public UILabel[] m_txLevel;
    public UILabel[] m_txLife;
    public UILabel[] m_txDef;
    public UILabel[] m_txApReg;
    public UILabel[] m_txAdAtk;
    public UILabel[] m_txApAtk;

    /// <summary>
    /// Total gold for all chosen steps, recomputed in UpdateForcus and checked against the balance
    /// in StartHeroCampEnhance.
    /// </summary>
    protected int m_CampEnhanceCost = 0;

//! 강화단계
    public UILabel m_txEnhanceNum;
    /// <summary>
    /// The plus handlers stop raising it once level plus count reaches maxLevel, and
    /// EnhanceNumMinus never lowers it below 1.
    /// </summary>
    uint m_EnhanceNum = 1;
    
    private void Awake()
    {
        sm_Instance = this;
    }
    
    protected override void Start()
    {
        base.Start();

        UpdateForcus();
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }
    public void UpdateForcus()
    {
        NFormationType tformation = m_CampType;
        if ( tformation == NFormationType.NoneFormation )
        {
            tformation = NFormationType.FormationType_32;
        }

        if ((bool)m_CampName)
        {
            m_CampName.text = NConstants.GetCampName(tformation);
        }

        TroopType troopType = TroopType.Troop_Base;
        if(NCardTroopInven.sm_Instance != null )
        {
            troopType = NCardTroopInven.sm_Instance.SelectedTroopType;
        }
        if ( m_spBaseCamp != null )
        {
            // Base images show for every troop type except invade, and invade images show only for
            // invade, so at most one image across the two sets is active.
            bool traidShow = ( troopType != TroopType.Troop_Invade );
            for (int i = 0; i < m_spBaseCamp.Length; i++)
            {
                GameObject common = m_spBaseCamp[i];
                if ( common == null )
                {
                    continue;
                }

                if ( i == (int)tformation - 1 && traidShow )
                {
                    common.SetActive(true);
                }
                else
                {
                    common.SetActive(false);
                }
            }
        }

        if ( m_spInvadeCamp != null )
        {
            bool invadeShow = ( troopType == TroopType.Troop_Invade );
            for (int i = 0; i < m_spInvadeCamp.Length; i++)
            {
                GameObject common = m_spInvadeCamp[i];
                if ( common == null )
                {
                    continue;
                }

                if ( i == (int)tformation - 1 && invadeShow )
                {
                    common.SetActive(true);
                }
                else
                {
                    common.SetActive(false);
                }
            }
        }
        
        
        // Both rows use m_CampType directly, not the FormationType_32 fallback applied to the
        // images above.
        SetCampAbilityValue(m_CampType, 0, m_CampLevel); // 기본 값
        SetCampAbilityValue(m_CampType, 1, m_CampLevel + (int)m_EnhanceNum); // 강화 후 값

        m_txEnhanceNum.text = m_EnhanceNum.ToString();


        #region 가격
            m_CampEnhanceCost = 0;
            for ( int i = 0; i < m_EnhanceNum; i++ )
            {
                // Each step costs 1000 times the level being left, plus 300 times that level times
                // the integer division of the target level by 10. Example: from level 5, one step
                // gives (5+0+1)/10 = 0, so the cost is 1000*5 = 5000. From level 9, one step gives
                // 10/10 = 1, so the cost is 300*9 + 1000*9 = 11700. Clamp(x, 1, x) returns x
                // whenever x is at least 1.
                double result = (m_CampLevel+i+1)/10; // 업그레이드 할때 필요한 돈 (앞에서 계산하기 때문에 +1)                
                m_CampEnhanceCost += (int)System.Math.Truncate(result) * 300 * Mathf.Clamp(m_CampLevel+i, 1, m_CampLevel+i) + 1000 * Mathf.Clamp(m_CampLevel+i, 1, m_CampLevel+i);
            }
            // The #,### format prints nothing for a cost of 0.
            m_txCampPirce.text = string.Format("{0:#,###}", m_CampEnhanceCost);

            int transHaveGold = (int)NUserInstance.sm_Instance.Gold;
            // Red marks a cost above the player's gold; the color is written only when it changes.
            if( transHaveGold < m_CampEnhanceCost )
            {
                if( m_txCampPirce.color != Color.red )
                {
                    m_txCampPirce.color = Color.red;
                }
            }
            else
            {
                if( m_txCampPirce.color != Color.white )
                {
                    m_txCampPirce.color = Color.white;
                }
            }
        #endregion
    }
    
    public void EnhanceNumPlusMax()
    {
        if ( NConstantsCS.Troops.maxLevel <= ( m_CampLevel + m_EnhanceNum ) )
        {
            return;
        }
        // Jumps straight to the largest count, so that level plus count equals maxLevel; level 7,
        // for example, gives maxLevel minus 7.
        m_EnhanceNum = NConstantsCS.Troops.maxLevel - (uint)(ushort)m_CampLevel;
        UpdateForcus();
    }
    public void EnhanceNumPlus()
    {
        if ( NConstantsCS.Troops.maxLevel <= ( m_CampLevel + m_EnhanceNum ) )
        {
            return;
        }
        m_EnhanceNum++;
        UpdateForcus();
    }

    public void EnhanceNumMinus()
    {
        if (m_EnhanceNum <= 1)
        {
            return;
        }
        m_EnhanceNum--;
        UpdateForcus();
    }

    public void SelectCampType(NFormationType type, int level = 1)
    {
        // Levels of 0 or below are treated as 1, so the cost and the level labels never start from
        // 0.
        if ( level <= 0 )
        {
            level = 1;
        }
        m_CampType = type;
        m_CampLevel = level;

        UpdateForcus();
    }

    public void SetCampAbilityValue(NFormationType formation, int idx, int level)
    {
        if ( m_txLevel != null && m_txLevel.Length > idx )
        {
            m_txLevel[idx].text = "Lv. " + level;
        }

        for (int i = 0; i < 2; ++i )
        {
            byte effect;
            if ( i == 0 )
            {
                effect = 1;
            }
            else
            {
                effect = 5;
            }

            NSkillData skillData = NDataManager.sm_Instance.FindFormationSkillData(formation, effect );

            bool bTank = false;

            // For the four listed formations, effect 1 always counts as tank and effect 5 never
            // does. So the first pass fills the life, defense and AP regen labels, and the second
            // fills the attack labels. Any other formation fills only the attack labels, twice.
            switch(formation)
            {
            case NFormationType.FormationType_32:
                if ( effect == 1 || effect == 2 )
                {
                    bTank = true;
                }
                break;
            case NFormationType.FormationType_23:
                if ( effect == 1 || effect == 2 || effect == 3 )
                {
                    bTank = true;
                }
                break;
            case NFormationType.FormationType_41:
                if ( effect == 1 )
                {
                    bTank = true;
                }
                break;
            case NFormationType.FormationType_14:
                if ( effect == 1 || effect == 2 || effect == 3 || effect == 4 )
                {
                    bTank = true;
                }
                break;
            }

            // Every label in a group shows the same buff percentage, rounded to 2 places, from the
            // skill's self buff at the given level.
            if ( bTank )
            {
                // 체력, 방어, ap리젠
                if ( m_txLife != null && m_txLife[idx] != null ) { m_txLife[idx].text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1, 0, 0, level),2) + "%"; }
                if ( m_txDef != null && m_txDef[idx] != null ) { m_txDef[idx].text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1, 0, 0, level),2) + "%"; }
                if ( m_txApReg != null && m_txApReg[idx] != null ) { m_txApReg[idx].text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1, 0, 0, level),2) + "%"; }
            }
            else
            {
                // 평뎀, ap공격
                if ( m_txAdAtk != null && m_txAdAtk[idx] != null ) { m_txAdAtk[idx].text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1, 0, 0, level),2) + "%"; }
                if ( m_txApAtk != null && m_txApAtk[idx] != null ) { m_txApAtk[idx].text = "+" + NUtil.RoundToStr(skillData.m_SelfBuffData.GetBuffPersent(1, 0, 0, level),2) + "%"; }                    
            }
        }
    }

    // 진영 강화
    public void StartHeroCampEnhance()
    {
        if (NUserInstance.CheckWealthBalance(WealthType.Gold, m_CampEnhanceCost) == false)
        {
            // When gold is short, it opens the exchange box for the full cost with this method's
            // name as the callback and returns, so the dialog stays open.
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)m_CampEnhanceCost, this, "StartHeroCampEnhance", null, "");
            return; 
        }

        // The enhance request needs a session and a chosen formation; the dialog closes afterwards
        // either way.
        if ( NSession.sm_Session != null && m_CampType != NFormationType.NoneFormation )
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CampTypeEnhance(m_CampType, m_EnhanceNum));
        }
        
        OnClick_Close();
    }
};
