/*
 * Shows the enhancement of one troop formation: its name, a highlight, its buff values at the
 * current and next level, and the gold cost of the next level. SelectCampType sets the formation
 * and level and then redraws, and Start redraws once more. StartGuildCampEnhance checks gold
 * against the cost worked out by the last redraw, then sends the enhance request and closes.
 */
using System; 
using UnityEngine; 

public class NPanelGuildCampEnhance : NGuiBase 
{
	public static NPanelGuildCampEnhance sm_Instance = null;

	private NFormationType m_CampType;
	
	protected int m_CampLevel;

	// Member Variable..............
	public UILabel			m_CampName;
	public GameObject[] 	m_spForcusCamp;
	public UILabel			m_txCampPirce;
	public UILabel[]		m_txLevel;
	public UILabel[]		m_txLife;
	public UILabel[]		m_txDef;
	public UILabel[]		m_txApReg;
	public UILabel[]		m_txAdAtk;
	public UILabel[]		m_txApAtk;
	
	protected int m_CampEnhanceCost = 0;

	public NPanelGuildCampEnhance()
	{}

	// Awake() .. Initialize..
	void Awake() 
	{
		sm_Instance = this;
		m_CampEnhanceCost = 0;
	}

	// Use this for initialization 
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

	/// <summary>
	/// A None formation is shown as FormationType_32 in the name and highlight only; the ability
	/// rows still receive m_CampType.
	/// </summary>
	public void UpdateForcus()
	{
		if(m_spForcusCamp == null)
		{
			return;
		}

		NFormationType type = m_CampType;
		if(type == NFormationType.FormationType_None)
		{
			type = NFormationType.FormationType_32;
		}

		if(m_CampName)
		{
			m_CampName.text = NConstants.GetCampName(type);
		}

		for(int i=0; i < m_spForcusCamp.Length; i++)
		{
			GameObject fc = m_spForcusCamp[i];
			if(fc == null)
				continue;

			if(i == (int)type-1)
			{
				fc.SetActive(true);
			}
			else
			{
				fc.SetActive(false);
			}
		}

		SetCampAbilityValue(m_CampType, 0, m_CampLevel);
		SetCampAbilityValue(m_CampType, 1, m_CampLevel+1);

		// With n = level+1 as the next level, the cost is (n/10, integer division) * 300 * (n-1) +
		// 1000 * (n-1). For example, level 9 gives n=10 and 1*300*9 + 1000*9 = 11700, while level
		// 1 gives n=2 and 0 + 1000 = 1000.
		double temp = (m_CampLevel+1)/10;
		m_CampEnhanceCost = (int)System.Math.Truncate(temp) * 300 * ((m_CampLevel+1)-1)  + 1000 * ((m_CampLevel+1)-1);
		m_txCampPirce.text = string.Format("{0:#,###}", m_CampEnhanceCost);
	}

	public void SelectCampType(NFormationType type, int level = 1)
	{
		// A level of 0 or less is raised to 1, so the next-level column shows at least Lv. 2.
		if(level <= 0)
		{
			level = 1;
		}

		m_CampType = type;
		m_CampLevel = level;
		UpdateForcus();
	}

	/// <summary>
	/// idx picks the label column: UpdateForcus passes 0 for the current level and 1 for the next.
	/// Formation skills 1 and 5 are read. In the switch, skill 1 matches every listed formation and
	/// fills the life, defence and AP regen labels, while skill 5 matches no case and fills the two
	/// attack labels. Every label in one group shows the same percentage from GetBuffPersent at the
	/// given level.
	/// </summary>
	public void SetCampAbilityValue(NFormationType formation, int idx, int level)
	{
		if(m_txLevel != null)
		{
			if(m_txLevel.Length > idx)
			{
				m_txLevel[idx].text = "Lv. "+level.ToString();
			}
		}
		
		for(int i=0; i < 2; i++)
		{
			byte skill = 0;
			if(i == 0)
				skill = 1;
			else
				skill = 5;

			NSkillData data = NDataManager.sm_Instance.FindFormationSkillData(formation, skill);
			
			bool bIsAtkHp = false;
			switch(formation)
			{
			case NFormationType.FormationType_32:
				if(skill == 1 || skill == 2)
					bIsAtkHp = true;
				break;
			case NFormationType.FormationType_23:
				if(skill == 1 || skill == 2 || skill == 3)
					bIsAtkHp = true;
				break;
			case NFormationType.FormationType_41:
				if(skill == 1)
					bIsAtkHp = true;
				break;
			case NFormationType.FormationType_14:
				if(skill == 1 || skill == 2 || skill == 3 || skill == 4)
					bIsAtkHp = true;
				break;
			}
			
			if(bIsAtkHp)
			{
				if(m_txLife != null)
				{
					if(m_txLife[idx] != null)
					{
						m_txLife[idx].text = "+"+NUtil.RoundToStr(data.m_SelfBuffData.GetBuffPersent(1.0f, 0,0, level), 2) + "%";
					}
				}
				
				if(m_txDef != null)
				{
					if(m_txDef[idx] != null)
					{
						m_txDef[idx].text = "+"+NUtil.RoundToStr(data.m_SelfBuffData.GetBuffPersent(1.0f, 0,0, level), 2) +"%";
					}
				}
				
				if(m_txApReg != null)
				{
					if(m_txApReg[idx] != null)
					{
						m_txApReg[idx].text = "+"+NUtil.RoundToStr(data.m_SelfBuffData.GetBuffPersent(1.0f, 0,0, level), 2) +"%";
					}
				}
			}
			else
			{
				if(m_txAdAtk != null)
				{
					if(m_txAdAtk[idx] != null)
					{
						m_txAdAtk[idx].text = "+"+NUtil.RoundToStr(data.m_SelfBuffData.GetBuffPersent(1.0f, 0,0, level), 2) +"%";
					}
				}
				
				if(m_txApAtk != null)
				{
					if(m_txApAtk[idx] != null)
					{
						m_txApAtk[idx].text = "+"+NUtil.RoundToStr(data.m_SelfBuffData.GetBuffPersent(1.0f, 0,0, level), 2) +"%";
					}
				}
			}
		}
	}

	public void StartGuildCampEnhance()
	{
		// If gold is short, nothing is sent and the dialog stays open. Otherwise the dialog closes
		// even when no request could be started.
		if(!NUserInstance.CheckWealthBalance(WealthType.Gold, m_CampEnhanceCost, 1))
		{
			return;
		}
		
		if(NSession.sm_Session != null && m_CampType != NFormationType.FormationType_None)
		{
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildTroopFormationEnhance(m_CampType));
		}

		OnClick_Close();
	}
}
