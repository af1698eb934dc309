/*
 * Confirmation dialog for making a chosen card the user's leader. UpdateLeaderDlg shows the
 * current master card and the chosen card side by side, each with its leader skill, and
 * OnClick_SetLeader sends the change. UpdateLeaderDlg has to run first, because it is the only
 * code here that sets ChangeLeaderInst, which the click handler requires.
 */
using UnityEngine;

public class NPanelLeaderDlg : NGuiBase {
	
	public NUpdateCardInstInfo  m_CurrentCard;
	public NUpdateCardInstInfo  m_ChangeCard;
	public NUpdateSkillInfo		m_CurrentLeaderSkill;
	public NUpdateSkillInfo		m_ChangeLeaderSkill;
	
	public NPlayer m_MasterPlayer;
	public NPlayer m_ChangerPlayer;
	
	/// <summary>
	/// Stays null until UpdateLeaderDlg or a subclass sets it.
	/// </summary>
	public NCardInstance ChangeLeaderInst { get; protected set; }
	
	protected override void Start ()
	{
		base.Start();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void OnClick_SetLeader()
	{
		NCardInstance currentCard = null;
		
		if(NUserInstance.sm_Instance != null)
		{
			currentCard = NUserInstance.sm_Instance.MasterCardInst;
		}
		
		if(currentCard == null || ChangeLeaderInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),NUtil.Localize("Incorrect_Information"),null,"");
			return;
		}
		
		// Cards are compared by Card_Seq, so choosing the current leader again gives a notice and
		// sends no request.
		if(currentCard.Card_Seq == ChangeLeaderInst.Card_Seq)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),NUtil.Localize("Already_Leader"),null,"");
			return;
		}
		
		if(NSession.sm_Session != null)
		{
			// Started on the session object rather than on this dialog, so the request does not
			// depend on the dialog staying active. Without a session nothing is sent, but the
			// dialog still closes.
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_CardMasterChange(currentCard.Card_Seq,ChangeLeaderInst.Card_Seq));
		}
		
		OnClick_Close();
	}

	public void UpdateLeaderDlg(NCardInstance selete_card)
	{
		ChangeLeaderInst = selete_card;
		
		NCardInstance currentCard = null;
		
		if(NUserInstance.sm_Instance != null)
		{
			currentCard = NUserInstance.sm_Instance.MasterCardInst;
		}
		
		if (m_CurrentCard)
		{
			m_CurrentCard.Card_Inst = currentCard;
		}

		if(m_CurrentLeaderSkill)
		{
			if(m_MasterPlayer != null)
			{
				// The player is rebuilt from the card before it is handed to the skill view; a
				// null m_MasterPlayer leaves the view's Player null.
				m_MasterPlayer.BuildPlayerNoModel(currentCard);
			}
			
			m_CurrentLeaderSkill.Player = m_MasterPlayer;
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
			m_ChangeCard.Card_Inst = selete_card;
		}
		
		if(m_ChangeLeaderSkill)
		{
			if(m_ChangerPlayer != null)
			{
				// The chosen card goes through the same build-then-assign order as the current
				// card above.
				m_ChangerPlayer.BuildPlayerNoModel(selete_card);
			}
			m_ChangeLeaderSkill.Player = m_ChangerPlayer;
			if(selete_card != null)
			{
				m_ChangeLeaderSkill.Skill_Inst = selete_card.GetSkillInst(NSKillInstType.Skill_Leader);
			}
			else
			{
				m_ChangeLeaderSkill.Skill_Inst = null;
			}
		}
	}
	
}
