/*
 * Runs a battle tutorial built around one delayed skill. Element 0 hides the tactical and deck
 * panels and turns off auto skill and acceleration. Element 1 finds the hero of card group
 * m_BaseSkillCardGroup, its deck slot and the sprite for skill m_BaseSkillId. The guided click
 * clears that skill's cooldown, uses it and queues it. Element 2 waits in Update until the hero's
 * AI is idle and then advances by itself. Elements 3 and 4 restore auto skill and then show the
 * reward or clear the tutorial.
 */
using UnityEngine;

/// <summary>
/// 지연류 스킬 발동 튜토 실행
/// 튜토리얼 인터페이스를 가지면 각 기능의 튜토 element 실행이 쉬워진다.
/// </summary>
public class NTutoEle_UltiSkillBattle10 : NTutoElementGui
{
	/// <summary>
	/// Card group of the hero that owns the tutorial skill; used by the player lookup and by
	/// OnNotify_OnSkill.
	/// </summary>
	public int m_BaseSkillCardGroup = 0;
	public int m_BaseSkillId = 0;
	public UISprite m_UltimateIcon = null;

	/// <summary>
	/// Set in element 1 and again by OnNotify_OnSkill during element 2.
	/// </summary>
	private NPlayer m_TutoPlayer = null;
	private UISprite m_UltimateSprite = null;
	private NDeckInfoGui m_DeckInfoGui = null;

	#region Custom MonoBehaviour

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		switch(m_TutoStepGui.TutoElementIndex)
		{
		case 1:
			// 지연 발동 버튼에 버튼 갖다놓기
			if(m_UltimateSprite != null && m_BtnNextObj != null)
			{
				// Keeps the guide button on the delayed skill slot every frame.
				m_BtnNextObj.transform.position = m_UltimateSprite.transform.position;
			}
			break;

		case 2:
			// 지연 스킬 발동하고 AI State가 0 으로 돌아오면 Next
			if(m_TutoPlayer != null && m_TutoPlayer.m_Ai.SkillReserveInfoList.Count == 0 && m_TutoPlayer.m_Ai.AiState == NAiState.AiState_None && m_TutoPlayer.m_Ai.IsSkillSync() == false)
			{
				// Clearing the player stops this check from firing a second time before the step
				// changes.
				m_TutoPlayer = null;
				m_TutoStepGui.NextTutoElement(1);
			}
			break;
		}
	}

	#endregion

	#region Implement NTutoElementGui
	
	// 다음 튜토 element 시작 호출
	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch(m_TutoStepGui.TutoElementIndex)
	    {
		case 0:
			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowTactical(false);
			}
			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
			}
			if(NGameOption.sm_Instance != null)
			{
				// Both options are turned off so the battle neither casts skills on its own nor
				// speeds up before the guided use.
				NGameOption.sm_Instance.AutoSkill = false;
				NGameOption.sm_Instance.Acceleration = false;
			}

			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowAccBtn(false);
				NSceneGameRootGui.sm_Instance.ShowAutoBtn(false);
				NSceneGameRootGui.sm_Instance.UpdateAccToggle();
				NSceneGameRootGui.sm_Instance.UpdateAutoToggle();
			}
			break;

		case 1:
			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
			}

			// 멀린 찾고
			if(NDeckManager.sm_Instance)
			{
				// Looks up the hero by m_BaseSkillCardGroup.
				m_TutoPlayer = NDeckManager.sm_Instance.FindPlayerByCardGroup(m_BaseSkillCardGroup);
			}

			// 스킬 Data 찾고
			NSkillData skillData = null;
			if(NDataManager.sm_Instance)
			{
				skillData = NDataManager.sm_Instance.FindSkillData(m_BaseSkillId);
			}

			// Deck 스킬 슬롯 찾는다.
			if(NSceneGameRootGui.sm_Instance)
			{
				m_DeckInfoGui = NSceneGameRootGui.sm_Instance.FindDeckInfoGui(m_TutoPlayer);
			}

			if(m_DeckInfoGui != null)
			{
				m_UltimateSprite = m_DeckInfoGui.FindSkillSprite(skillData);

				// 지연 스킬 아이콘 표시, Tactical Sprite는 아니다.
				if(m_UltimateIcon != null && m_UltimateSprite != null)
				{
					// Copies the deck slot's atlas and sprite name, so the icon matches the slot.
					m_UltimateIcon.atlas = m_UltimateSprite.atlas;
					m_UltimateIcon.spriteName = m_UltimateSprite.spriteName;
				}
			}
			break;

		case 2:
			
			break;

		case 3:
			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
			}
			break;

		case 4:
			break;
		}
	}

	// 현재 튜토 element 끝낼 때 호출
	public override void EndTutoElement()
	{
		base.EndTutoElement();
	}

	public override void OnFinishTutorial()
	{
	}

	public override void OnFinishTalk()
	{
	}

	// 다음 튜토 element 넘어가기
	public override bool DoNextTutoElement()
	{
		switch(m_TutoStepGui.TutoElementIndex)
	    {
		case 0: // 지연 버튼 켜기
			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckUltimateSkill(true);
			}
		     break;

		case 1: // 지연 스킬 아이콘
			if(m_DeckInfoGui != null)
			{
				// 스킬 Data 찾고
				NSkillData skillData = null;
				if(NDataManager.sm_Instance)
				{
					skillData = NDataManager.sm_Instance.FindSkillData(m_BaseSkillId);
				}

				if(skillData != null)
				{
					if(m_TutoPlayer != null)
					{
						// 강제로 쿨 해제하여 사용가능하게 만든다.
						NSkillInstance skillInst = m_TutoPlayer.m_SkillInven.FindSkillInst(skillData);
						if(skillInst != null)
						{
							skillInst.Cooling = false;
							skillInst.CoolTime = 0;
							skillInst.CoolProcTime = 0;
						}
					}

					// 발동
					m_DeckInfoGui.TryUseSkill(skillData);

					// 턴 큐에 넣어주고
					if(NGameManager.sm_GameManager)
					{
						// Besides TryUseSkill, the skill is added to the turn queue, and the queue
						// is processed at once.
						NGameManager.sm_GameManager.AddTurnQueue(m_TutoPlayer, skillData);
						NGameManager.sm_GameManager.ProcQueue();
					}
				}
			}
		     break;

		case 2:
		     
		     break;

		case 3: // 자동전투 On
			if(NGameOption.sm_Instance != null)
			{
				// Turns auto skill back on, refreshes its toggle and shows the auto button.
				NGameOption.sm_Instance.AutoSkill = true;
			}

			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.UpdateAutoToggle();
			}

			if(NSceneGameRootGui.sm_Instance != null && NSceneGameRootGui.sm_Instance.m_BtnAutoObj != null)
			{
				NSceneGameRootGui.sm_Instance.m_BtnAutoObj.SetActive(true);
			}
		     break;

		case 4: // 보상표시
			if(NSceneGameRootGui.sm_Instance != null)
			{
				NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
			}

			// With reward data, the reward dialog opens. Otherwise a nonzero tutorial index is
			// cleared through the session coroutine, and index 0 sends nothing.
			if(NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
			{
				// 튜토리얼 보상창
				NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
			}
			else
			{
				int userTutoIndex = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
				if(userTutoIndex != 0)
				{
					NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(userTutoIndex));
				}
			}
	        break;
		}

		return true;
	}

	// 이벤트 체크하고 다음 TutoElement 진행 지연
	public override void OnNotify_OnSkill(NPlayer nPlayer, NSkillData skillData)
	{
		switch(m_TutoStepGui.TutoElementIndex)
		{
		case 2:
			// Only a cast with the matching card group and skill index re-binds m_TutoPlayer, so
			// Update watches the hero that actually cast it.
			if(nPlayer.CardInst.CardData.m_CardGroup == m_BaseSkillCardGroup && skillData.m_SkillIndex == m_BaseSkillId)
			{
				m_TutoPlayer = nPlayer;
			}
			break;
		}
	}

	#endregion
}
