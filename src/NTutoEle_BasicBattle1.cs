/*
 * Scripts a first battle tutorial around one ally, found by m_BaseSkillCardGroup, and its skill
 * m_BaseSkillId. Early elements save and switch off auto-skill and acceleration, hide those
 * buttons and then show the deck info. Elements 2 to 6 walk the tactical flow: they switch the
 * tactical toggle on, open tactical mode for the ally, choose the skill's action, pick the
 * m_SkillTargetCardGroup target, and then queue that skill turn. Update watches the ally's AI and
 * moves on by itself at elements 7 and 9. Element 10 settles the reward and restores the saved
 * options. Finishing the tutorial points the main camera's chase list at the living units.
 */
using UnityEngine;
using System.Collections.Generic;


public class NTutoEle_BasicBattle1 : NTutoElementGui
{
	public int				m_BaseSkillCardGroup;
	public int				m_BaseSkillId;
	public int				m_SkillTargetCardGroup;

	public UIToggle			m_TgTactical;

	public NGuiAttachment	m_PlayerAttach;

	public GameObject		m_DragTargetObj;

	public UISprite			m_SkillIcon;

	/// <summary>
	/// Re-fetched on several elements. Update clears it once its skill condition is met, so the
	/// condition can fire only once per fetch.
	/// </summary>
	private NPlayer				m_TutoPlayer;
	private NPlayer				m_TargetPlayer;
	/// <summary>
	/// Found on entering element 4. Update keeps the next button over it, and element 4 returns
	/// false while it is null.
	/// </summary>
	private NTacticalActionGui	m_TacticalActionGui;


	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();


		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 4 :
			if (m_TacticalActionGui != null && m_BtnNextObj != null)
			{
				m_BtnNextObj.transform.position = m_TacticalActionGui.transform.position;
			}
			break;

		case 7 :
			// Element 7 waits until the ally has no skills reserved, its AI is in the skill state
			// and the skill is not syncing.
			if (m_TutoPlayer != null && m_TutoPlayer.m_Ai.SkillReserveInfoList.Count == 0 &&
				m_TutoPlayer.m_Ai.AiState == NAiState.AiState_Skill &&
				m_TutoPlayer.m_Ai.IsSkillSync() == false)
			{
				m_TutoPlayer	= null;
				m_TutoStepGui.NextTutoElement(1);
			}
			break;

		case 9 :
			if (m_TutoPlayer != null && m_TutoPlayer.m_Ai.AiState == NAiState.AiState_Skill)
			{
				m_TutoPlayer	= null;
				m_TutoStepGui.NextTutoElement(1);
			}
			break;
		}
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			if (NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
			}

			if (NGameOption.sm_Instance != null)
			{
				if (NTutorialManagerGui.sm_Instance)
				{
					// The player's own settings are saved on the tutorial manager here and written
					// back when element 10 is advanced.
					NTutorialManagerGui.sm_Instance.m_PreAutoSkill		= NGameOption.sm_Instance.AutoSkill;
					NTutorialManagerGui.sm_Instance.m_PreAcceleration	= NGameOption.sm_Instance.Acceleration;
				}

				NGameOption.sm_Instance.AutoSkill	= false;
				NGameOption.sm_Instance.Acceleration	= false;
			}

			if (NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowAccBtn(false);
				NSceneGameRootGui.sm_Instance.ShowAutoBtn(false);
				NSceneGameRootGui.sm_Instance.UpdateAccToggle();
				NSceneGameRootGui.sm_Instance.UpdateAutoToggle();
			}
			break;

		case 1 :
			break;

		case 2 :
			if (NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
			}
			break;

		case 3 :
			if (NDeckManager.sm_Instance)
			{
				m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}

			if (m_PlayerAttach != null)
			{
				m_PlayerAttach.m_AttachObj	= m_TutoPlayer.gameObject;
			}
			break;

		case 4 :
			m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);

			if (m_TutoPlayer != null && NTacticalSystemGui.sm_Instance != null)
			{
				NTacticalCommandGui		gui		= NTacticalSystemGui.sm_Instance.FindTacticalCommandGui(m_TutoPlayer);
				if (gui != null)
				{
					// Looks up the action button for m_BaseSkillId inside the ally's tactical
					// command GUI.
					m_TacticalActionGui	= gui.FindTacticalActionGuiBySkill(m_BaseSkillId);
				}
				if (m_SkillIcon != null && m_TacticalActionGui != null && m_TacticalActionGui.m_SpSkill != null)
				{
					// Copies the action's skill sprite onto the tutorial icon so both show the
					// same skill.
					m_SkillIcon.atlas		= m_TacticalActionGui.m_SpSkill.atlas;
					m_SkillIcon.spriteName	= m_TacticalActionGui.m_SpSkill.spriteName;
				}
			}
			break;

		case 5 :
			if (NDeckManager.sm_Instance)
			{
				m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}
			if (NEnemyManager.sm_Instance)
			{
				m_TargetPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_SkillTargetCardGroup);
			}

			if (m_PlayerAttach != null && m_TargetPlayer != null)
			{
				m_PlayerAttach.m_AttachObj	= m_TargetPlayer.gameObject;
			}
			break;

		case 6 :
			break;

		case 7 :
			if (NDeckManager.sm_Instance)
			{
				m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}
			break;

		case 8 :
			if (NDeckManager.sm_Instance)
			{
				m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}

			if (m_PlayerAttach != null)
			{
				m_PlayerAttach.m_AttachObj	= m_TutoPlayer.gameObject;
			}

			if (NSmartPickManager.sm_Instance != null)
			{
				// Set here and cleared again on entering element 10.
				NSmartPickManager.sm_Instance.IgnoreGui = true;
			}
			break;

		case 9 :
			if (NDeckManager.sm_Instance)
			{
				m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}
			break;

		case 10 :
			if (NSmartPickManager.sm_Instance != null)
			{
				NSmartPickManager.sm_Instance.IgnoreGui = false;
			}
			break;
		}
	}

	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
		NMainCamera		mainCamSys	= NUtil.GetMainCameraSystem();
		if (mainCamSys != null)
		{
			// Collects each non-null, non-dead player from the deck manager and then from the
			// enemy manager. With no game manager, the list stays empty and is still passed to the
			// camera.
			List<GameObject>	playerList	= new List<GameObject>() ;

			if (NGameManager.sm_GameManager != null)
			{
				if (NDeckManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo stateInfo in NDeckManager.sm_Instance.m_PlayerList)
					{
						if (stateInfo == null || stateInfo.m_Death || stateInfo.m_Player == null)
						{
							continue;
						}

						playerList.Add(stateInfo.m_Player.gameObject);
					}
				}

				if (NEnemyManager.sm_Instance != null)
				{
					foreach (NPlayerStateInfo stateInfo in NEnemyManager.sm_Instance.m_PlayerList)
					{
						if (stateInfo == null || stateInfo.m_Death || stateInfo.m_Player == null)
						{
							continue;
						}

						playerList.Add(stateInfo.m_Player.gameObject);
					}
				}
			}

			mainCamSys.SetChaseList(playerList);
		}
	}

	public override void OnFinishTalk()
	{
	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 0 :
			break;

		case 1 :
			break;

		case 2 :
			if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null)
			{
				NSceneGameRootGui.sm_Instance.m_TgTactical.value	= true;
			}
			break;

		case 3 :
			if (NTacticalSystemGui.sm_Instance != null)
			{
				NTacticalSystemGui.sm_Instance.OpenTacticalModeForPlayer(m_TutoPlayer);
			}
			break;

		case 4 :
			if (m_TacticalActionGui != null)
			{
				m_TacticalActionGui.OnClick_TacticalAction();
			}
			else
			{
				return	false;
			}
			break;

		case 5 :
			if (NTacticalSystemGui.sm_Instance != null)
			{
				NTacticalSelectGui		selectGui	= NTacticalSystemGui.sm_Instance.FindTacticalSelectGuiByCardGroup(m_SkillTargetCardGroup);
				if (selectGui != null)
				{
					selectGui.OnClick_Select();
				}
			}
			break;

		case 6 :
			if (NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_TgTactical != null)
			{
				// Leaves tactical mode, then adds the ally's base-skill turn to the game manager's
				// queue and processes the queue.
				NSceneGameRootGui.sm_Instance.m_TgTactical.value	= false;
			}

			if (NDeckManager.sm_Instance)
			{
				m_TutoPlayer	= NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}
			if (m_TutoPlayer != null && NGameManager.sm_GameManager != null)
			{
				NSkillData	skillData	= NDataManager.sm_Instance.FindSkillData(m_BaseSkillId);
				NGameManager.sm_GameManager.AddTurnQueue(m_TutoPlayer, skillData);
				NGameManager.sm_GameManager.ProcQueue();
			}
			break;

		case 7 :
			break;

		case 8 :
			break;

		case 9 :
			break;

		case 10 :
			// Opens the reward dialog if one is configured, otherwise starts the clear coroutine
			// for a nonzero index. The saved auto-skill and acceleration values are then restored
			// and their buttons shown again.
			if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
			{
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int		tutoIndex	= NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if (tutoIndex != 0)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(tutoIndex));
				}
			}

			if (NGameOption.sm_Instance != null && NTutorialManagerGui.sm_Instance)
			{
				NGameOption.sm_Instance.AutoSkill		= NTutorialManagerGui.sm_Instance.m_PreAutoSkill;
				NGameOption.sm_Instance.Acceleration	= NTutorialManagerGui.sm_Instance.m_PreAcceleration;
			}

			if (NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowAccBtn(true);
				NSceneGameRootGui.sm_Instance.ShowAutoBtn(true);
				NSceneGameRootGui.sm_Instance.UpdateAccToggle();
				NSceneGameRootGui.sm_Instance.UpdateAutoToggle();
			}
			break;
		}

		return	true;
	}

	public override void OnNotify_OnSkill(NPlayer nPlayer, NSkillData skillData)
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
		case 11 :
			// At element 11, records the notified player when both its card group and the skill
			// index match the base ones.
			if (nPlayer.CardInst.CardData.m_CardGroup == m_BaseSkillCardGroup && skillData.m_SkillIndex == m_BaseSkillId)
			{
				m_TutoPlayer	= nPlayer;
			}
			break;
		}
	}
}
