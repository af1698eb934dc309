/*
 * Drives the skill buttons of a player's card in the skill inventory screen. Setting Player
 * refreshes the NSkillEnhanceInfo entries and writes each skill's index into the NOnPressSkillGui
 * on the matching button. A skill click branches on the current stage: in deck-style stages it
 * records the skill in the session and switches to the enhance scene, while elsewhere it shows a
 * tooltip anchored to the clicked button. Separate handlers answer clicks on an empty ultimate
 * slot or devil crystal slot with a notice.
 */
using UnityEngine;
using System.Collections.Generic;

public class NSkillInvenGui : MonoBehaviour
{
	/// <summary>
	/// Set only through Player, so the button data is refreshed whenever a non-null player is
	/// assigned.
	/// </summary>
	private NPlayer		m_Player;

	public GameObject	m_BtnActiveSkill_1;
	public GameObject	m_BtnActiveSkill_2;
    public GameObject   m_BtnUltimateSkill;
	public GameObject	m_BtnLeaderSkill;
	public GameObject	m_BtnDevilSkill;

    /// <summary>
    /// Entries to be bound to the current card; the m_SkillType of each entry picks which button it
    /// updates.
    /// </summary>
    public List<NSkillEnhanceInfo>  m_skillList;
	
    

	public NPlayer Player
	{
		get { return m_Player; }
		set {
			m_Player = value;
			// Assigning null only clears the reference and leaves the buttons with their old data.
			if(m_Player != null)
			{
				UpdateSkillInvenGui();
			}
		}
	}


	void Awake()
	{

	}

	// Use this for initialization
	void Start ()
	{
	
	}

	/// <summary>
	/// The stage decides what a click means; selected is first turned into a slot type, and that
	/// slot's instance is then read from the card.
	/// </summary>
	public void OnClick_Skill(int selected)
	{
        if (m_Player == null || m_Player.CardInst == null)
		{
			return;
		}

		// With selected 1 this is Skill_Active1, and each higher value steps one enum member
		// further.
		NSKillInstType skillIndex = NSKillInstType.Skill_Active1 + (selected - 1); //NSKillInstType.Skill_Active1 = 5 부터 시작하므로 -1
        switch (NSession.sm_Session.CurrentStage)
        {
            case NSceneStage.SceneStage_SurvivalDeck:
            case NSceneStage.SceneStage_ChallengeDeck:
            case NSceneStage.SceneStage_Hero:
            case NSceneStage.SceneStage_RaidDeck:
            case NSceneStage.SceneStage_RoadTrialDeck:
                // Core job cards cannot be enhanced, so a notice is shown and no scene change
                // happens.
                if (m_Player.CardInst.GetJobType() == NJobType.Core)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Message_Core_SkillEnhance_Not_Name"), NUtil.Localize("Message_Core_SkillEnhance_Not"));
                    return;
                }

                // 방탑에서는 강화팝업 출력
                NSKillInstType skillslot = skillIndex;
                NSkillInstance skillInfo = m_Player.CardInst.GetSkillInst(skillslot);
                if (skillInfo != null)
                {
                    if (NSession.sm_Session)
                    {
                        // The chosen skill index is stored in the session before the scene change
                        // requested below.
                        NSession.sm_Session.m_SelectSkillIndex = skillInfo.m_SkillData.m_SkillIndex;
                    }
                    if (NManagerBase.sm_BaseInstance != null)
                    {
                        NManagerBase.sm_BaseInstance.ChangeSceneNotify(NSceneStage.SceneStage_SkillEnhance);
                    }
                }
                else
                {
                    // An empty slot only produces a notice for ultimate and leader; other empty
                    // slots do nothing.
                    if (skillslot == NSKillInstType.Skill_Ultimate)
                    {
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Skill_Enhance_NoneUltimate"));
                    }
                    else if (skillslot == NSKillInstType.Skill_Leader)
                    {
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Skill_Enhance_NoneLeader"));
                    }
                }
                break;
            // In the lottery stage a click shows a tooltip instead of opening enhancement; empty
            // ultimate and leader slots still get a notice.
            case NSceneStage.SceneStage_Lottery:
                NSKillInstType invokeSkillslot = skillIndex;
                NSkillInstance innvokeSkillInfo = m_Player.CardInst.GetSkillInst(invokeSkillslot);
                if (innvokeSkillInfo != null)
                {
                    NTooltip.CloseToolTip();
					GameObject parentBtnObj = null;
					// The tooltip anchors to the button of the clicked slot; a slot with no case
					// here, or a missing button, leaves the anchor null.
					switch(skillIndex){
						case NSKillInstType.Skill_Active1 :
							if(m_BtnActiveSkill_1 != null){
								parentBtnObj = m_BtnActiveSkill_1;
							}
                            break;
						case NSKillInstType.Skill_Active2 :
							if(m_BtnActiveSkill_2 != null){
								parentBtnObj = m_BtnActiveSkill_2;
							}
                            break;
                        case NSKillInstType.Skill_Ultimate:
                            if (m_BtnUltimateSkill != null)
                            {
                                parentBtnObj = m_BtnUltimateSkill;
                            }
			                break;
						case NSKillInstType.Skill_Devil :
							if(m_BtnDevilSkill != null){
								parentBtnObj = m_BtnDevilSkill;
							}
							break;
						case NSKillInstType.Skill_Leader :
							if(m_BtnLeaderSkill != null){
								parentBtnObj = m_BtnLeaderSkill;
							}
							break;
					}
					// The tooltip is shifted by 100 on the y axis from its anchor.
					Vector3 offset = new Vector3(0.0f,100.0f,0.0f);
					NTooltip.OpenToolTip(innvokeSkillInfo.GetSkillToolTip(m_Player.m_Ability), parentBtnObj, offset);
                }
                else
                {
                    if (invokeSkillslot == NSKillInstType.Skill_Ultimate)
                    {
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Skill_Enhance_NoneUltimate"));
                    }
                    else if (invokeSkillslot == NSKillInstType.Skill_Leader)
                    {
                        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Skill_Enhance_NoneLeader"));
                    }
                }
                break;
            // Stages not listed above also show the tooltip, but an empty slot is ignored without
            // any notice.
            default:
                NSkillInstance skillInfoDefault = m_Player.CardInst.GetSkillInst(skillIndex);
                if (skillInfoDefault != null)
                {
                    NTooltip.CloseToolTip();
					GameObject parentBtnObj = null;
					switch(skillIndex){
						case NSKillInstType.Skill_Active1 :
							if(m_BtnActiveSkill_1 != null){
								parentBtnObj = m_BtnActiveSkill_1;
							}
							break;
						case NSKillInstType.Skill_Active2 :
							if(m_BtnActiveSkill_2 != null){
								parentBtnObj = m_BtnActiveSkill_2;
							}
                            break;
                        case NSKillInstType.Skill_Ultimate:
                            if (m_BtnUltimateSkill != null)
                            {
                                parentBtnObj = m_BtnUltimateSkill;
                            }
                            break;
						case NSKillInstType.Skill_Devil :
							if(m_BtnDevilSkill != null){
								parentBtnObj = m_BtnDevilSkill;
							}
							break;
						case NSKillInstType.Skill_Leader :
							if(m_BtnLeaderSkill != null){
								parentBtnObj = m_BtnLeaderSkill;
							}
							break;
					}
					Vector3 offset = new Vector3(0.0f,100.0f,0.0f);
					NTooltip.OpenToolTip(skillInfoDefault.GetSkillToolTip(m_Player.m_Ability), parentBtnObj, offset);
                }
                break;
        }
    }
    public void OnClick_NoUltiMate()
    {
        // In the SceneStage_VisitHero stage the click is ignored and no notice appears.
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_VisitHero)
        {
            return;
        }

        // The message depends on whether the card has an ultimate skill at all: one key for a card
        // that has one, another for a card without one. A missing player or card counts as having
        // none.
        bool hasUltimate = false;
        string ultimateMsg = string.Empty;
        if (m_Player && null != m_Player.CardInst)
        {
            NSkillInstance ultimate = m_Player.CardInst.GetSkillInst(NSKillInstType.Skill_Ultimate);
            if (null != ultimate)
            {
                hasUltimate = true;
            }
        }
        if (hasUltimate)
        {
            ultimateMsg = NUtil.Localize("SKill_Enhance_NoUltimate");
        }
        else
        {
            ultimateMsg = NUtil.Localize("Skill_Enhance_NoneUltimate");
        }
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), ultimateMsg);
    }
	
	public void OnClick_NoneDevilCrystal()
	{
        if (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_VisitHero)
        {
            return;
        }

        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Skill_Enhance_NoneDevilCrystal"));
	}

    

	public void UpdateSkillInvenGui()
	{
		if(m_Player && m_Player.CardInst != null)
		{
            // Each entry is given the current card before its SkillInst is read below.
            if (m_skillList != null)
            {
                foreach (NSkillEnhanceInfo skillInfo in m_skillList)
                {

                    if (skillInfo != null)
                    {
                        skillInfo.CardInst = m_Player.CardInst;

                        //2015-06-30 궁극기 on/off 용 인덱스 참조 추가
                     
                        NOnPressSkillGui targetSkillGui = null; 
						// Skill types with no case here, such as the base slots, leave
						// targetSkillGui null, and the entry gets no button index.
						switch (skillInfo.m_SkillType)
						{
							case NSKillInstType.Skill_Leader:
								targetSkillGui = m_BtnLeaderSkill.GetComponent<NOnPressSkillGui>();
							break;
							case NSKillInstType.Skill_Active1:
								targetSkillGui = m_BtnActiveSkill_1.GetComponent<NOnPressSkillGui>();
							break;
							case NSKillInstType.Skill_Active2:
								targetSkillGui = m_BtnActiveSkill_2.GetComponent<NOnPressSkillGui>();
							break;
                            case NSKillInstType.Skill_Ultimate:
                                targetSkillGui = m_BtnUltimateSkill.GetComponent<NOnPressSkillGui>();
			                break;
							case NSKillInstType.Skill_Devil:
								targetSkillGui = m_BtnDevilSkill.GetComponent<NOnPressSkillGui>();
							break;
						}

                        // The button only receives an index when the entry has an instance with
                        // data, so a button keeps its previous index when its slot is empty.
                        if (targetSkillGui != null && skillInfo.SkillInst != null && skillInfo.SkillInst.m_SkillData != null)
                        {
                            targetSkillGui.m_SkillIndex = skillInfo.SkillInst.m_SkillData.m_SkillIndex;
                        }                        
                    }

                }
            }
        }
	}
}
