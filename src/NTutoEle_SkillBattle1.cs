/*
 * Scripts a skill battle tutorial. Element 0 hides the deck info, tactical view and
 * auto/acceleration controls, and turns auto skill and acceleration off. During element 1, the
 * listed base cards think every frame while OnNotify_OnSkill counts user base skills until
 * m_BaseSkillUseCount is reached. Element 4 shows the deck info and finds the player and skill
 * sprite for m_SkillCardGroup and m_SkillId; the next button then fires that skill with its
 * cooldown cleared and pulls the camera in. Element 5 waits for that player's skill to finish, and
 * element 6 restores the deck info and grants the reward or requests the clear.
 */
using UnityEngine;


public class NTutoEle_SkillBattle1 : NTutoElementGui
{
	/// <summary>
	/// Card group of the player whose skill is taught. It is looked up at element 4 and matched in
	/// the notify at element 5.
	/// </summary>
	public int m_SkillCardGroup;
	public int m_SkillId;
	/// <summary>
	/// Card groups whose players get ThinkAi called every frame during element 1.
	/// </summary>
	public int[] m_BaseCardGroupList;
	/// <summary>
	/// Tutorial icon that receives the atlas and sprite name of the real skill sprite.
	/// </summary>
	public UISprite m_SkillIcon;

	/// <summary>
	/// Skill sprite inside the player's deck info; the next button tracks its position during
	/// element 4.
	/// </summary>
	private UISprite m_SkillSprite;
	/// <summary>
	/// Player who uses the taught skill. It is set at element 4, may be replaced by the notify at
	/// element 5, and is cleared once that skill has finished.
	/// </summary>
	private NPlayer m_TutoPlayer;
	private NDeckInfoGui m_DeckInfoGui;
	public int m_BaseSkillUseCount;
	/// <summary>
	/// Incremented by OnNotify_OnSkill at element 1 and compared with m_BaseSkillUseCount.
	/// </summary>
	private int m_UseCount;

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();

		switch (m_TutoStepGui.TutoElementIndex)
		{
			case 1:

				if (m_BaseCardGroupList != null)
				{
					foreach (int cardGroup in m_BaseCardGroupList)
					{
						// ThinkAi runs every frame for each listed card group that has a player;
						// groups without a player are skipped.
						NPlayer nPlayer = NDeckManager.sm_Instance.FindPlayerByCardGroup(cardGroup);
						if (nPlayer != null)
						{
							nPlayer.m_Ai.ThinkAi();
						}
					}
				}
				break;
			case 4:
				if (m_SkillSprite != null && m_BtnNextObj != null)
				{
					m_BtnNextObj.transform.position = m_SkillSprite.transform.position;
				}
				break;
			case 5:

				if (m_TutoPlayer != null)
				{
					// The skill counts as finished only when no skills are reserved, the AI is
					// idle and no skill sync is pending. Clearing m_TutoPlayer first stops this
					// check from firing again.
					if (m_TutoPlayer.m_Ai.SkillReserveInfoList.Count == 0 && m_TutoPlayer.m_Ai.AiState == NAiState.NAiState_None && m_TutoPlayer.m_Ai.IsSkillSync() == false)
					{
						m_TutoPlayer = null;
						m_TutoStepGui.NextTutoElement(1);
					}
				}
				break;
		}
	}

	public override void BeginTutoElement(NTutoStepGui prentTutoStepGui)
	{
		base.BeginTutoElement(prentTutoStepGui);

		switch (m_TutoStepGui.TutoElementIndex)
		{
			case 0:
				if (NSceneGameRootGui.sm_Instance != null)
				{
					NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
				}
                if (NSceneGameRootGui.sm_Instance != null)
                {
                    NSceneGameRootGui.sm_Instance.ShowTactical(false);
                }

                if (NGameOption.sm_Instance != null)
				{
					// Auto skill and acceleration are turned off and their buttons hidden. The
					// toggles are then refreshed so they show the new option values.
					NGameOption.sm_Instance.AutoSkill = false;
					NGameOption.sm_Instance.Acceleration = false;
				}

				if (NSceneGameRootGui.sm_Instance != null)
				{
					NSceneGameRootGui.sm_Instance.ShowAccBtn(false);
					NSceneGameRootGui.sm_Instance.ShowAutoBtn(false);
					NSceneGameRootGui.sm_Instance.UpdateAccToggle();
					NSceneGameRootGui.sm_Instance.UpdateAutoToggle();
				}
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				if (NSceneGameRootGui.sm_Instance != null)
				{
					NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
				}

				if (NDeckManager.sm_Instance)
				{
					m_TutoPlayer = NDeckManager.sm_Instance.FindPlayerByCardGroup(m_SkillCardGroup);
				}

				// Without the player there is no deck info or skill sprite to find, so the
				// element's setup stops here.
				if (m_TutoPlayer == null)
					break;

				NSkillData nSkillData = null;

				if (NDataManager.sm_Instance)
				{
					nSkillData = NDataManager.sm_Instance.FindSkillData(m_SkillId);
				}

				if (NSceneGameRootGui.sm_Instance)
				{
					m_DeckInfoGui = NSceneGameRootGui.sm_Instance.FindDeckInfoGui(m_TutoPlayer);
				}

				if (m_DeckInfoGui != null)
				{
					// nSkillData is still null at this point if NDataManager is missing or the
					// lookup found nothing.
					m_SkillSprite = m_DeckInfoGui.FindSkillSprite(nSkillData);

					if (m_SkillIcon != null && m_SkillSprite != null)
					{
						m_SkillIcon.atlas = m_SkillSprite.atlas;
						m_SkillIcon.spriteName = m_SkillSprite.spriteName;
					}
				}
				break;
			case 5:
				break;
			case 6:
				if (NSceneGameRootGui.sm_Instance != null)
				{
					NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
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
	}

	public override void OnFinishTalk()
	{
	}

	public override bool DoNextTutoElement()
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
			case 0:
                if (NSceneGameRootGui.sm_Instance != null)
                {
                    NSceneGameRootGui.sm_Instance.ShowDeckUltimateSkill(false);
                    NSceneGameRootGui.sm_Instance.ShowTactical(false);
                }
                break;
			case 4: //턴제 모드 일때 궁극기 스킬 버튼 누름
				if (m_DeckInfoGui != null)
				{
					NSkillData nSkillData = null;

					if (NDataManager.sm_Instance)
					{
						nSkillData = NDataManager.sm_Instance.FindSkillData(m_SkillId);
					}

					if (nSkillData != null)
					{
						if (m_TutoPlayer != null)
						{
							NSkillInstance skillInst = m_TutoPlayer.m_SkillInven.FindSkillInst(nSkillData);
							if (skillInst != null)
							{
								// Clearing Cooling, CoolTime and CoolProcTime makes the skill
								// ready before TryUseSkill, whatever cooldown it had.
								skillInst.Cooling = false;
								skillInst.CoolTime = 0f;
								skillInst.CoolProcTime = 0f;
							}
						}

						m_DeckInfoGui.TryUseSkill(nSkillData);
						if (NGameManager.sm_GameManager)
						{
							// The skill is also queued as a turn for the player, and the queue is
							// processed at once.
							NGameManager.sm_GameManager.AddTurnQueue(m_TutoPlayer, nSkillData);
							NGameManager.sm_GameManager.ProcQueue();
						}
					}
				}

                NMainCamera cameraManager = NUtil.GetMainCameraSystem();

                //스킬카메라 옵션 사용여부
                if (!NConfigManager.SkillFocusCamera && cameraManager != null && NGameManager.sm_GameManager != null && m_TutoPlayer != null)
                {
                    // Next camera state: Chase during BattleBegin, PathChase during IntroWave,
                    // otherwise the current state is kept.
                    NCameraState nextState = cameraManager.CameraState;
                    if (NGameManager.sm_GameManager.GetGameState() == NGameState.NGameState_BattleBegin)
                    {
                        nextState = NCameraState.CameraState_Chase;
                    }
                    else if (NGameManager.sm_GameManager.GetGameState() == NGameState.NGameState_IntroWave)
                    {
                        nextState = NCameraState.CameraState_PathChase;
                    }

                    Vector3 camDir = m_TutoPlayer.transform.position - cameraManager.CamPos;
                    float distance = camDir.magnitude;
                    float zoomValue = 2f;

                    // Moves the camera up to 2 units toward the player without going closer than
                    // m_ZoomDistMin. Example with a minimum of 9: a distance of 20 moves 2; a
                    // distance of 10 gives 10 - 2 = 8, which is below 9, so zoomValue becomes 9 -
                    // 8 = 1 and the camera ends at 9; a distance of 9 or less does not move.
                    if (distance > cameraManager.m_ZoomDistMin)
                    {
                        if ((distance - zoomValue) < cameraManager.m_ZoomDistMin)
                        {
                            zoomValue = cameraManager.m_ZoomDistMin - (distance - zoomValue);
                        }
                    }
                    else
                    {
                        zoomValue = 0f;
                    }

                    // Dividing by distance and then scaling by zoomValue gives an offset of
                    // exactly zoomValue units toward the player.
                    camDir = camDir / distance;
                    camDir = camDir * zoomValue;

                    // The look-at point moves 75% of the way from the current target to the
                    // player's hit position.
                    Vector3 focusPos = cameraManager.CamTarPos + ((m_TutoPlayer.GetHitPosition() - cameraManager.CamTarPos) * 0.75f);
                    Vector3 finishPos = cameraManager.CamPos + camDir;

                    // The duration argument is a quarter of MonopolyTimeScale.
                    cameraManager.SetCameraFocus(finishPos, focusPos, NConstantsCS.GameSetting.MonopolyTimeScale / 4f);
                    cameraManager.SetNextCameraState(nextState);
                }
                break;
			case 5:
				break;
			case 6:
				if (NSceneGameRootGui.sm_Instance != null)
				{
					NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
				}
                // 보상이 존재 할 경우 보상 처리
                if (NTutorialManagerGui.sm_Instance.TutoData.m_TutoReward != null)
                    NTutorialManagerGui.sm_Instance.PushTutoRewardDlg();
                else
                {
                    // 보상이 존재 하지 않을 경우 튜토리얼 강제 클리어 처리
                    // Index가 0이 아닐 경우.
                    int reqTutorial = NTutorialManagerGui.sm_Instance.TutoData.m_TutoIndex;
                    if (reqTutorial != 0)
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_TutorialClear(reqTutorial));
                }
                break;
		}

		return true;
	}

	/// <summary>
	/// Skill notifications drive two elements: counting base skills at element 1, and picking the
	/// caster of the taught skill at element 5.
	/// </summary>
	public override void OnNotify_OnSkill(NPlayer nPlayer, NSkillData skillData)
	{
		switch (m_TutoStepGui.TutoElementIndex)
		{
			case 1:

				// Only base skills from the user team count; enemy skills and other skill types
				// are ignored.
				if (nPlayer != null && nPlayer.TeamFlag == NTeamFlag.User && skillData != null && skillData.m_SkillType == NSkillType.Base)
				{
					m_UseCount += 1;

					if (m_UseCount >= m_BaseSkillUseCount)
					{
						// Advances once the count reaches m_BaseSkillUseCount. With a count of 3,
						// the third user base skill triggers it.
						m_TutoStepGui.OnClick_NextTutoElement();
					}
				}
				break;
			case 5:
				// Rebinds m_TutoPlayer to the player whose card group and skill index match, so
				// Update waits on that player's skill.
				if (nPlayer.CardInst.CardData.m_CardGroup == m_SkillCardGroup)
				{
					if (skillData.m_SkillIndex == m_SkillId)
					{
						m_TutoPlayer = nPlayer;
					}
				}
				break;
		}
	}
}
