/*
 * Dialog that offers to make the card selected in the session the user's master card; the card is
 * found by SelectCardGuid in the troop inventory. Start fills both sides, current master and
 * candidate, with card info and leader skill. OnClick_SetTitleHero sends the change through the
 * session and closes. sm_Instance points at the dialog between Awake and OnDestroy.
 */
using UnityEngine;

public class NPanelTitleHeroDlg : NGuiBase {
	
	public static NPanelTitleHeroDlg sm_Instance = null;
	
	public NUpdateCardInstInfo  m_CurrentCard;
	public NUpdateCardInstInfo  m_ChangeCard;
	public NUpdateSkillInfo		m_CurrentLeaderSkill;
	public NUpdateSkillInfo		m_ChangeLeaderSkill;
	
	void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start ()
	{
		base.Start();
		
		UpdateTitleHeroDlg();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
		sm_Instance = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void OnClick_SetTitleHero()
	{
		if(NSession.sm_Session == null || m_ChangeCard == null ||  m_ChangeCard.Card_Inst == null)
		{
			return;
		}

		// A candidate that is already the master card gets an error message instead of a request.
		if(NUserInstance.sm_Instance.IsMasterCard(m_ChangeCard.Card_Inst.m_CardGuid))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Hero_LeaderSetErr_Name"),NUtil.Localize("Message_Hero_LeaderSetErr"),null,"");
		 	
			return;
		}

		// When there is no current master card, sequence 0 is sent.
		ulong masterCardSeq = 0;
		
		if(m_CurrentCard.Card_Inst != null)
		{
			masterCardSeq = m_CurrentCard.Card_Inst.Card_Seq;
		}
		
		ulong troopCardSeq = 0;
		
		if(m_ChangeCard.Card_Inst != null)
		{
			troopCardSeq = m_ChangeCard.Card_Inst.Card_Seq;
		}
		
		// The coroutine runs on the session, so closing the dialog right after does not depend on
		// the request finishing.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardMasterChange(masterCardSeq,troopCardSeq));
		OnClick_Close();
	}
	
	void UpdateTitleHeroDlg()
	{
		if(NSession.sm_Session == null)
		{
			return;
		}
		
		NCardInstance troopCardinst = null;
		troopCardinst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(NSession.sm_Session.SelectCardGuid);
		
		// If the selected card is not in the troop inventory, the method returns before it touches
		// any view, so both sides keep their previous content.
		if(troopCardinst == null)
		{
			return;
		}
		
		NCardInstance currentCard = NUserInstance.sm_Instance.MasterCardInst; 
		
		if (m_CurrentCard)
		{
			m_CurrentCard.Card_Inst = currentCard;
		}
		
		if(m_CurrentLeaderSkill)
		{
			if(currentCard != null)
			{
				m_CurrentLeaderSkill.Skill_Inst = currentCard.GetSkillInst(NSKillInstType.Skill_Leader);
			}
			else
			{
				m_CurrentLeaderSkill.Skill_Inst = null;
			}
		}
		
		if (m_ChangeCard)
		{
			m_ChangeCard.Card_Inst = troopCardinst;
		}
		
		if(m_ChangeLeaderSkill)
		{
			if(troopCardinst != null)
			{
				m_ChangeLeaderSkill.Skill_Inst = troopCardinst.GetSkillInst(NSKillInstType.Skill_Leader);
			}
			else
			{
				m_ChangeLeaderSkill.Skill_Inst = null;
			}
		}
	}
}
