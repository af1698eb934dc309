using UnityEngine;
using System.Linq;

/// <summary>
/// Shows one achievement entry. UpdateGui looks up the table data through Unit, fills the labels,
/// icon, progress bar and reward preview, and then sets the buttons from the state. The click
/// handlers either claim the reward or jump to the scene where the step can be progressed. Unit
/// must be assigned before the object is enabled, or UpdateGui must be called again after assigning
/// it.
/// </summary>
public class NAchieveObjectGui : MonoBehaviour
{
	public UISprite m_AchieveIcon = null;
	public UILabel m_AchieveName = null;
	public UILabel m_AchieveTitle = null;
	public UILabel m_AchieveTarget = null;
	public UILabel m_AchieveDesc = null;
	public UISlider m_CountSlider = null;
	public UILabel m_Count = null;
	public UIButton m_Shortcut = null;
	public UIButton m_RewardTake = null;
	/// <summary>
	/// Shown only while the state is Complete; see UpdateButton.
	/// </summary>
	public GameObject m_RewardObject = null;
	/// <summary>
	/// Marker shown only while the state is Rewarded.
	/// </summary>
	public GameObject m_Clear = null;

	/// <summary>
	/// UpdateReward leaves at most one of the two reward widgets enabled and resets and disables
	/// the other.
	/// </summary>
	public NUpdateItemInfo m_RewardItem = null;
	public NUpdateCardInstInfo m_RewardCard = null;

	/// <summary>
	/// Matters only in the None state: true hides the take-reward button, false keeps it visible
	/// but disabled.
	/// </summary>
	public bool m_TakeUserVislble	= true;

	/// <summary>
	/// Supplies the table key, the step and the stored state. DataKey and Step both fall back to 0
	/// while it is null.
	/// </summary>
	public NAchieveInven.AchieveInstance	Unit { get; set; }
	/// <summary>
	/// UpdateGui caches this from the table's shortcut scene for the current step, and it is used
	/// only to enable the shortcut button. The click itself recomputes its target with
	/// GetTargetSceneStage.
	/// </summary>
	protected NSceneStage ShortCutStage { get; set; }

	/// <summary>
	/// UpdateGui resets this to null and looks it up again on every refresh. A key missing from the
	/// table therefore leaves it null, and GetTargetSceneStage then returns SceneStage_None.
	/// </summary>
	protected NAchieveData	AchieveData { get; set; }

	/// <summary>
	/// Virtual with an empty setter so derived views can supply their own key; assignments through
	/// this base version are ignored.
	/// </summary>
	public virtual int DataKey {
		get {
			return Unit != null ? (int)Unit.Data_ID : 0;
		}
		set { }
	}

	public virtual ushort Step {
		get {
			return Unit != null ? Unit.Step : (ushort)0;
		}
		set { }
	}

	/// <summary>
	/// Computed from the table on every read rather than taken from Unit.State; the progress counts
	/// are fetched only to fill the out parameters and are then dropped. Returns None until
	/// UpdateGui has found AchieveData.
	/// </summary>
	public virtual NAchieveState State {
		get {
			if (Unit != null && AchieveData != null)
			{
				uint curCount = 0;
				uint maxCount = 0;
				return AchieveData.GetAchieveProgress(Unit, out curCount, out maxCount);
			}
			return NAchieveState.None;
		}
	}

	void Start()
	{
	}

	/// <summary>
	/// Each activation refreshes the whole entry, so data changed while the object was hidden
	/// appears when it is shown again.
	/// </summary>
	protected virtual void OnEnable()
	{
		Reset();
		UpdateGui();
	}

	public void Reset()
	{
	}

	public virtual void UpdateGui()
	{
		uint curCount = 0;
		uint maxCount = 0;
		// This placeholder name is kept when no table entry is found; the other texts stay empty.
		string detailName = "Unkown Detail Step";
		string detailTitle = string.Empty;
		string detailTarget = string.Empty;
		string detailDesc = string.Empty;
		AchieveData = null;
		NRewardData rewardData = null;
		if (NDataManager.sm_Instance != null)
		{
			AchieveData = NDataManager.sm_Instance.FindAchieveDataMap(DataKey);
		}
		// Cleared before the lookup so that a failed lookup disables the shortcut button instead
		// of keeping the previous entry's scene.
		ShortCutStage = NSceneStage.SceneStage_None;
		if (AchieveData != null)
		{
			detailName = NUtil.Localize(AchieveData.m_NameNs);
			detailTitle = AchieveData.GetAchieveDetailTitle(Step);
			detailTarget = AchieveData.GetAchieveTarget(Step);
			detailDesc = AchieveData.GetAchieveDesc(Step);
			string tooltip = string.Empty;
			ShortCutStage = AchieveData.GetShortCutSceneType(Step);

			rewardData = AchieveData.GetRewardData(Step);
			// The counts come from the table; if the lookup failed, both stay 0.
			AchieveData.GetAchieveProgress(Unit, out curCount, out maxCount);
			// Icon.
			NAchieveData.DetailStep detail = AchieveData.GetDetail(Step);
			if (detail != null)
			{
				// Detail types not listed here leave the sprite unchanged, so the icon keeps
				// whatever an earlier refresh or the prefab set.
				switch (detail.DetailType)
				{
				case NAchieveDetailType.Hero_Get:
				case NAchieveDetailType.Hero_Enhance:
				case NAchieveDetailType.Hero_Transcend:
				case NAchieveDetailType.Hero_Promote:
				case NAchieveDetailType.Hero_Promote_Grade:
				case NAchieveDetailType.Hero_SystemFirstMaxLevel:
				case NAchieveDetailType.Hero_SystemMaxLevel:
				case NAchieveDetailType.Hero_MaxLevel:
				case NAchieveDetailType.Hero_Get_Lottery:
				case NAchieveDetailType.Hero_Enhance_Grade:
				case NAchieveDetailType.Hero_Compose:
				case NAchieveDetailType.Hero_Compose_Special:
				case NAchieveDetailType.Hero_Enhance_Job:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spRaviLv1";
					}
					break;
				case NAchieveDetailType.Skill_Enhance:
				case NAchieveDetailType.Troop_Arrange:
				case NAchieveDetailType.Troop_Enhance:
				case NAchieveDetailType.Troop_Change:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spRaviLv2";
					}
					break;
				case NAchieveDetailType.Item_Get:
				case NAchieveDetailType.Item_Equip:
				case NAchieveDetailType.Item_Enhance:
				case NAchieveDetailType.Item_Combine:
				case NAchieveDetailType.Item_DevilContract:
				case NAchieveDetailType.Item_Amplify:
				case NAchieveDetailType.Item_RunEnhance:
				case NAchieveDetailType.Item_Get_Lottery:
				case NAchieveDetailType.Item_Combine_Grade:
				case NAchieveDetailType.Item_BuffAttach:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spTaoLv3";
					}
					break;
				case NAchieveDetailType.Adven_StageClear:
				case NAchieveDetailType.Adven_PerfectChapterClear_Easy:
				case NAchieveDetailType.Adven_PerfectChapterClear_Normal:
				case NAchieveDetailType.Adven_PerfectChapterClear_Epic:
				case NAchieveDetailType.Adven_MobKill:
				case NAchieveDetailType.Adven_BossKill:
				case NAchieveDetailType.Adven_GoldGet:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spRipuLv1";
					}
					break;
				case NAchieveDetailType.Epic_StageClear:
				case NAchieveDetailType.Infi_StageClear:
				case NAchieveDetailType.Daily_StageClear:
				case NAchieveDetailType.Raid_StageClear:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spGoblinWarriorLv3";
					}
					break;
				case NAchieveDetailType.Pvp_Complete:
				case NAchieveDetailType.Pvp_Win:
				case NAchieveDetailType.Invade_Complete:
				case NAchieveDetailType.Invade_GoldSteal:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spBlakeLv1";
					}
					break;
				case NAchieveDetailType.Account_Interlock:
				case NAchieveDetailType.Account_LevelUp:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spChloeLv1";
					}
					break;
				case NAchieveDetailType.Achieve_Clear:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spChloeLv1";
					}
					break;
				case NAchieveDetailType.Guild_Join:
				case NAchieveDetailType.Guild_Send_Troop:
					if (m_AchieveIcon != null)
					{
						m_AchieveIcon.spriteName = "spLinaLv1";
					}
					break;
				}
			}
		}
		NAchieveState state = State;
		// Any state past None fills the bar. For example, a 3 / 10 step that is Complete or
		// Rewarded shows 10 / 10 and a full slider.
		if (state != NAchieveState.None)
		{
			curCount = maxCount;
		}

		if (m_AchieveName != null)
		{
			m_AchieveName.text = detailName;
		}
		if (m_AchieveTitle != null)
		{
			m_AchieveTitle.text = detailTitle;
		}
		if (m_AchieveTarget != null)
		{
			m_AchieveTarget.text = detailTarget;
		}
		if (m_AchieveDesc != null)
		{
			m_AchieveDesc.text = detailDesc;
		}
		if (m_CountSlider != null)
		{
			// The float cast avoids integer division: 3 / 10f gives 0.3, and the clamp keeps
			// counts above the maximum at 1.
			m_CountSlider.value = Mathf.Clamp(curCount / (float)(maxCount), 0f, 1f);
		}
		if (m_Count != null)
		{
			m_Count.text = string.Format("{0} / {1}", curCount, maxCount);
		}
		// The reward and buttons are updated last so they use the step data and state computed
		// above.
		UpdateReward(rewardData);
		UpdateButton(state);
	}

	/// <summary>
	/// States without a case here leave all four widgets as they were.
	/// </summary>
	protected void UpdateButton(NAchieveState state)
	{
		switch (state)
		{
		case NAchieveState.None:
			{
				if (m_RewardTake != null)
				{
					if (m_TakeUserVislble)
					{
						m_RewardTake.gameObject.SetActive(false);
					}
					else
					{
						m_RewardTake.isEnabled = false;
						m_RewardTake.gameObject.SetActive(true);
					}
				}
				if (m_Shortcut != null)
				{
					// Uses the cached ShortCutStage, so the button can be enabled even when
					// GetTargetSceneStage later returns SceneStage_None for the click, for example
					// when no adventure stage is reachable yet.
					m_Shortcut.isEnabled = !(ShortCutStage == NSceneStage.SceneStage_None);
					m_Shortcut.gameObject.SetActive(true);
					}
				if (m_Clear != null)
				{
					m_Clear.SetActive(false);
				}
				if (m_RewardObject != null)
				{
					m_RewardObject.SetActive(false);
				}
			} break;
		case NAchieveState.Complete:
			{
				// Complete makes the take button clickable and shows the reward preview, while the
				// shortcut is hidden.
				if (m_RewardTake != null)
				{
					m_RewardTake.gameObject.SetActive(true);
					m_RewardTake.isEnabled = true;
				}
				if (m_Shortcut != null)
				{
					m_Shortcut.gameObject.SetActive(false);
				}
				if (m_Clear != null)
				{
					m_Clear.SetActive(false);
				}
				if (m_RewardObject != null)
				{
					m_RewardObject.SetActive(true);
				}
			} break;
		case NAchieveState.Rewarded:
			{
				// Rewarded keeps the take button visible but disabled, next to the clear marker.
				if (m_RewardTake != null)
				{
					m_RewardTake.gameObject.SetActive(true);
					m_RewardTake.isEnabled = false;
				}
				if (m_Shortcut != null)
				{
					m_Shortcut.gameObject.SetActive(false);
				}
				if (m_Clear != null)
				{
					m_Clear.SetActive(true);
				}
				if (m_RewardObject != null)
				{
					m_RewardObject.SetActive(false);
				}
			}
			break;
		}
	}

	protected void UpdateReward(NRewardData rewardData)
	{
		// A null reward returns without touching the widgets, so the preview from an earlier
		// refresh stays as it was.
		if(null == rewardData)
			return;

		NCardData cardData = null;
		NItemData itemData = null;

		// Stays 1 on the representative-item path; only the first-reward path replaces it.
		int		itemCount = 1;
		// A positive representative item index takes precedence over the reward list; otherwise
		// only the first entry of m_Rewards is previewed.
		if (rewardData.m_RepresentativeItemIndex > 0)
		{
			itemData = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
		}
		else
		{
			NRewardData.NRewardBase rewardBase = null;
			if (rewardData.m_Rewards.Count > 0)
			{
				rewardBase = rewardData.m_Rewards[0];
			}

			if (rewardBase != null)
			{
				switch (rewardBase.Reposit)
				{
				case NRewardReposit.ItemInven:
					{
						NItemData[] rewardItems = rewardBase.GetItems();
						if (rewardItems != null && rewardItems.Length > 0)
						{
							itemData = rewardItems[0];
						}
					} break;
				case NRewardReposit.CardInven:
					{
						NCardData[] rewardCards = rewardBase.GetCards();
						if (rewardCards != null && rewardCards.Length > 0)
						{
							cardData = rewardCards[0];
						}
					} break;
				// Currency repositories are shown through the item data that
				// NConstants.GetWealthData returns for the repository.
				case NRewardReposit.GoldInven:
				case NRewardReposit.RubyInven:
				case NRewardReposit.FlagInven:
				case NRewardReposit.CrystalInven:
				case NRewardReposit.DiamondInven:
				case NRewardReposit.HonorInven:
				case NRewardReposit.ScalesInven:
					{
						itemData = NConstants.GetWealthData(rewardBase.Reposit);
					} break;
				}
				// The preview uses the entry's minimum count, so a reward with a range shows its
				// lower bound.
				itemCount = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
			}
		}

		// Item preview: the card widget is cleared and disabled first so only the item shows.
		if (itemData != null)
		{
			// The Unity bool conversion is false both for null and for a destroyed component.
			if ((bool)m_RewardCard)
			{
				m_RewardCard.InitCardInfo();
				m_RewardCard.enabled	= false;
			}
			if ((bool)m_RewardItem)
			{
				var itemInst = new NItemInstance(itemData);
				itemInst.m_ItemCount = itemCount;
				// Currencies and similar types print the count, lottery types print only the name,
				// and every other type prints the name and count.
				switch (itemInst.GetItemType())
				{
				case NItemType.Crystal:
				case NItemType.Dagger:
				case NItemType.Flag:
				case NItemType.Gold:
				case NItemType.Ruby:
				case NItemType.Diamond:
				case NItemType.Medal:
				case NItemType.LightKey:
				case NItemType.Portal:
				case NItemType.Skull:
				case NItemType.DailyDungeon:
				case NItemType.Honor:
				case NItemType.Scales:
					m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.Count;
					break;
				case NItemType.PeriodCardLottery:
				case NItemType.PeriodItemLottery:
				case NItemType.HighCardLottery:
				case NItemType.HighItemLottery:
				case NItemType.NorCardLottery:
				case NItemType.NorItemLottery:
					m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
					break;
				default:
					m_RewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
					break;
				}
				m_RewardItem.enabled	= true;
				m_RewardItem.m_bTextValue = true;
				m_RewardItem.Item_Inst	= itemInst;
			}
		}
		else if (cardData != null)
		{
			if(m_RewardItem != null )
			{
				m_RewardItem.InitItemInfo();
				m_RewardItem.enabled	= false;
			}
			if (m_RewardCard != null)
			{
				m_RewardCard.enabled	= true;
				m_RewardCard.Card_Data = cardData;
			}
		}
		else
		{
			if(m_RewardItem != null )
			{
				m_RewardItem.InitItemInfo();
				m_RewardItem.enabled	= false;
			}
			if (m_RewardCard != null)
			{
				m_RewardCard.InitCardInfo();
				m_RewardCard.enabled	= false;
			}
		}
	}

	public void OnClick_Reward()
	{
		// Reads the state stored on Unit, not the table-derived State property. Anything other
		// than Complete runs the shortcut and then closes the achievement dialog, whether or not
		// the shortcut moved anywhere.
		if (Unit.State != NAchieveState.Complete)
		{
			OnClick_ShortCut();
	
			if (NAchieveDlgGui.sm_Instance != null)
			{
				NAchieveDlgGui.sm_Instance.OnClick_Close();
			}
		}
		else
		{
			OnClick_TakeReward();
		}
	}

	/// <summary>
	/// Claims the reward for this single entry through the achievement inventory, and does nothing
	/// unless Unit exists and is stored as Complete. The display is not changed here.
	/// </summary>
	public void OnClick_TakeReward()
	{
		if (Unit == null)
			return;

		if (Unit.State != NAchieveState.Complete)
			return;

		if (NAchieveInven.sm_Instance != null)
		{
			NAchieveInven.sm_Instance.Request_TakeAchievementReward(new NAchieveInven.AchieveInstance[] { Unit });
		}
	}

	public virtual void OnClick_ShortCut()
	{
		// GetTargetSceneStage runs with message boxes on, so besides picking the target it may
		// show a notice, store the adventure selection or shop page, or start a post-list request.
		// When it refuses, it returns SceneStage_None and nothing else happens here.
		NSceneStage stage = GetTargetSceneStage();
		if (stage == NSceneStage.SceneStage_None)
			return;

		if (NSession.sm_Session != null)
		{
			// When the player is already in the target scene there is no scene change. Only the
			// adventure school dialog is closed, and for the get-type details below the post box
			// opens.
			if (stage == NSession.sm_Session.CurrentStage)
			{
				if (NAdventureSchoolDlgGui.sm_Instance != null)
				{
					NAdventureSchoolDlgGui.sm_Instance.OnClick_Close();
				}
				NAchieveData.DetailStep detail = AchieveData.GetDetail(Step);
				if (detail != null)
				{
					// These details reach this branch when GetTargetSceneStage returned the lobby
					// (a matching lottery post was found, or for Item_Get a stale post list) and
					// the player is already there.
					switch (detail.DetailType)
					{
					case NAchieveDetailType.Hero_Get:
					case NAchieveDetailType.Item_Get:
					case NAchieveDetailType.Hero_Get_Grade:
						{
							if (NPostInven.sm_Instance != null)
							{
								// Set before pushing the dialog so the post box opens on the
								// lottery group.
								NPostInven.sm_Instance.TryGroupToInt32 = (int)POST_GROUP.LOTTERY;
							}

							if (NManagerBase.sm_BaseInstance)
							{
								NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
							}
							break;
						}
					}
				}
			}
			else
			{
				// The scene stack is rebuilt with only the lobby on it before any level check
				// runs.
				NSession.sm_Session.ClearSceneStage();
				NSession.sm_Session.PushSceneStage(NSceneStage.SceneStage_Lobby);
				// A pending hero-detail action is cleared before leaving for another scene.
				if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
				{
					NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
				}

				if(stage == NSceneStage.SceneStage_Compose || stage == NSceneStage.SceneStage_SpecialCompose)
				{
					// A card selection left from earlier is cleared before entering either compose
					// scene.
					NSession.sm_Session.SelectCardGuid = null;
				}

				// Level locks are only checked for user types below QA. A blocked stage
				// returns after the stack was already reset to the lobby, so no scene change is
				// sent.
				if(NUserInstance.sm_Instance.m_UserType < UserType.QA)
				{
					// Each listed stage checks its own level threshold, and UserLevelMessage
					// returning true stops the jump; stages not listed have no lock here.
					switch(stage)
					{
					case NSceneStage.SceneStage_InfiniteSelect:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Infinity"), NConstantsCS.ContentsLock.infiTowerUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_Challenge:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_PvP"), NConstantsCS.ContentsLock.pvpUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_Daily:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Daily"), NConstantsCS.ContentsLock.dailyUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_Invade:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Invade"), NConstantsCS.ContentsLock.invadeUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_Survival:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Temple"), NConstantsCS.ContentsLock.deathTowerUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_Raid:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Raid"), NConstantsCS.ContentsLock.raidUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_Guild:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_Lobby_Menu_Guild"), NConstantsCS.ContentsLock.guildCreateUserLevel))
						{
							return;
						}
						break;
					case NSceneStage.SceneStage_RoadTrial:
						if(NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_RoadTrial_Mode"), NConstantsCS.ContentsLock.roadTrialLevel))
						{
							return;
						}
						break;
					}
				}

				// Reached only when no lock applied or the user type is QA or above.
				if (NManagerBase.sm_BaseInstance != null)
				{
					NManagerBase.sm_BaseInstance.ChangeSceneNotify(stage);
				}
			}
		}
	}

	/// <summary>
	/// Picks the scene a shortcut should open for the current step. With showMessageBox false it
	/// shows no notices, skips the adventure-selection writes and does not request the post list.
	/// It still sets the shop pages in the lottery and shop cases.
	/// </summary>
	public NSceneStage GetTargetSceneStage(bool showMessageBox = true)
	{
		if (AchieveData == null)
			return NSceneStage.SceneStage_None;

		NAchieveData.DetailStep detail = AchieveData.GetDetail(Step);
		if (detail == null)
			return NSceneStage.SceneStage_None;

		NSceneStage	nextStage = NSceneStage.SceneStage_None;
		switch (detail.DetailType)
		{
		case NAchieveDetailType.Adven_StageClear:
			{
				// 모험 스테이지 클리어는 n 레벨 이하의 스테이지가 클리어 출력해야 함.
				uint limitStageLevel = 0;
				NLevelOfDifficulty	curLevelOfDifficulty = NLevelOfDifficulty.Easy;
				if (NUserInstance.sm_Instance != null)
				{
					curLevelOfDifficulty = NUserInstance.sm_Instance.GetLevelOfDifficulty(NStageDepth.Adventure);
					limitStageLevel = (uint)NUserInstance.sm_Instance.GetStageDepth(NStageDepth.Adventure);
				}
				// Count-method steps and steps without conditions skip the stage search and go
				// straight to the adventure scene.
				if (detail.m_Condition != null && detail.m_MethodType != NAchieveMethod.Count && detail.m_Condition.Length > 0)
				{
					NStageData moveStage = null;
					// The conditions are stage indices checked in order, and the first stage found
					// whose difficulty is not above the user's current adventure difficulty is
					// chosen. For example, a user on Easy with conditions at Normal then Easy gets
					// the Easy stage.
					for (int i = 0; i < detail.m_Condition.Length; ++i)
					{
						uint stageIndex = detail.m_Condition[i];
						NStageData stageData = NDataManager.sm_Instance.FindStageData((int)stageIndex);
						if (stageData == null)
							continue;
						if (curLevelOfDifficulty >= stageData.m_LevelOfDifficulty)
						{
							moveStage = stageData;
							break;
						}
					}

					if (moveStage == null)
					{
						if (showMessageBox)
						{
							NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
								                         NUtil.Localize("Message_Adventure_Solve_Prep"));
						}
						return NSceneStage.SceneStage_None;
					}

					if (showMessageBox)
					{
						// Stores the chosen stage's difficulty, world and chapter on the user
						// instance and flags a move to that stage.
						NUserInstance.sm_Instance.LastLevelOfDifficulty = (int)moveStage.m_LevelOfDifficulty;
						NUserInstance.sm_Instance.LastAdvWorld = (int)moveStage.m_World;
						NUserInstance.sm_Instance.LastChapter = (int)moveStage.m_Chapter;
						NUserInstance.sm_Instance.AdvMoveStageData = moveStage;
						NUserInstance.sm_Instance.AdvMoveStage = true;
					}
				}
				nextStage = NSceneStage.SceneStage_Aventure;
			} break;
		case NAchieveDetailType.Adven_PerfectChapterClear_Easy:
		case NAchieveDetailType.Adven_PerfectChapterClear_Normal:
		case NAchieveDetailType.Adven_PerfectChapterClear_Epic:
		case NAchieveDetailType.Epic_StageClear:
			{
				int levelNumber = 24;
				// The difficulty is derived by subtracting 24 from the detail type's enum value,
				// so these four detail types must stay at a fixed offset from the difficulty
				// values. A detail type of value 25 would give difficulty value 1.
				NLevelOfDifficulty	stageLevel =  (NLevelOfDifficulty)((int)detail.DetailType - levelNumber);
				NLevelOfDifficulty	curLevelOfDifficulty = NLevelOfDifficulty.Easy;
				if (NUserInstance.sm_Instance != null)
				{
					curLevelOfDifficulty = NUserInstance.sm_Instance.GetLevelOfDifficulty(NStageDepth.Adventure);
				}

				// A difficulty above the user's current one is refused with a notice.
				if (stageLevel > curLevelOfDifficulty)
				{
					if (showMessageBox)
					{
						NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"),
													 NUtil.Localize("Message_Adventure_Solve_Prep"));
					}
					return NSceneStage.SceneStage_None;
				}

				if (showMessageBox)
				{
					NUserInstance.sm_Instance.LastLevelOfDifficulty = (int)stageLevel;
				}

				nextStage = NSceneStage.SceneStage_Aventure;
			} break;
		case NAchieveDetailType.Hero_Get_Lottery:
			{
				NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_CardLottery;
				nextStage = NSceneStage.SceneStage_SummonShop;
			}
			break;
		case NAchieveDetailType.Item_Get_Lottery:
			{
				NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_ItemLottery;
				nextStage = NSceneStage.SceneStage_SummonShop;
			} break;
		case NAchieveDetailType.Hero_Get:
		case NAchieveDetailType.Hero_Get_Grade:
			{
				// For these types, an unclaimed card-lottery post sends the player to the lobby,
				// where OnClick_ShortCut opens the post box; otherwise the card summon page is
				// chosen.
				bool	haveCardPost = false;
				if (NPostInven.sm_Instance != null)
				{
					if (NPostInven.sm_Instance.PostDirty)
					{
						if (showMessageBox)
						{
							// 해당 포스트가 존재하는지 알아야된다..
							if (NAchieveInven.sm_Instance != null)
							{
								NAchieveInven.sm_Instance.AchieveObjectGuiForShortCut = this;
							}
							NPostInven.sm_Instance.Request_GetPostList(false);
							return NSceneStage.SceneStage_None;
						}

					}
					else
					{
						var lotteryPosts = NPostInven.sm_Instance.GetPostInstance(POST_GROUP.LOTTERY);
						if (lotteryPosts != null)
						{
							for (int pIndex = 0; pIndex < lotteryPosts.Length; ++pIndex)
							{
								NPostInstance	post = lotteryPosts[pIndex];
								// A post counts only if its attached item has a positive chance id
								// whose table rewards into the card inventory.
								if (post == null || post.m_PostAttachItem == null ||
									post.m_PostAttachItem.ItemData == null ||
									post.m_PostAttachItem.ItemData.m_ChanceId <= 0)
									continue;

								NChanceTable	chanceTable = null;
								if (NDataManager.sm_Instance != null)
								{
									chanceTable = NDataManager.sm_Instance.FindChanceTable(post.m_PostAttachItem.ItemData.m_ChanceId);
								}

								if (chanceTable == null)
									continue;
								
								if (chanceTable.m_RewardReposit != NRewardReposit.CardInven)
									continue;

								haveCardPost = true;
								break;
							}
						}
					}
				}

				if (haveCardPost)
				{
					nextStage = NSceneStage.SceneStage_Lobby;
				}
				else
				{
					NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_CardLottery;
					nextStage = NSceneStage.SceneStage_SummonShop;
				}
			} break;
		case NAchieveDetailType.Item_Get:
			{
				bool	haveItemPost = false;
				if (NPostInven.sm_Instance != null)
				{
					if (NPostInven.sm_Instance.PostDirty)
					{
						// Unlike the hero case, a stale post list is treated as having an item
						// post and goes to the lobby without a request.
						haveItemPost = true;
					}
					else
					{
						var lotteryPosts = NPostInven.sm_Instance.GetPostInstance(POST_GROUP.LOTTERY);
						if (lotteryPosts != null)
						{
							for (int pIndex = 0; pIndex < lotteryPosts.Length; ++pIndex)
							{
								NPostInstance	post = lotteryPosts[pIndex];
								if (post == null || post.m_PostAttachItem == null ||
									post.m_PostAttachItem.ItemData == null ||
									post.m_PostAttachItem.ItemData.m_ChanceId <= 0)
									continue;

								NChanceTable	chanceTable = null;
								if (NDataManager.sm_Instance != null)
								{
									chanceTable = NDataManager.sm_Instance.FindChanceTable(post.m_PostAttachItem.ItemData.m_ChanceId);
								}

								if (chanceTable == null)
									continue;
								
								if (chanceTable.m_RewardReposit != NRewardReposit.ItemInven)
									continue;

								haveItemPost = true;
								break;
							}
						}
					}
				}

				if (haveItemPost)
				{
					nextStage = NSceneStage.SceneStage_Lobby;
				}
				else
				{
					NShopInven.sm_Instance.TrySummonShopPage = NShopPage.ShopPage_ItemLottery;
					nextStage = NSceneStage.SceneStage_SummonShop;
				}
			} break;
		case NAchieveDetailType.Shop_Buy:
			{
				NShopPage	curShopPage = NShopPage.ShopPage_None;
				// The first condition is read as a product id, and that product's shop page picks
				// the target.
				if (detail.m_Condition != null && detail.m_Condition.Length > 0)
				{
					NProductData	productData = null;
					if (NDataManager.sm_Instance != null)
					{
						productData = NDataManager.sm_Instance.FindProductData((int)detail.m_Condition[0]);
					}

					if (productData != null)
					{
						curShopPage = productData.m_ShopPage;
					}
				}

				// Pages not listed, including ShopPage_None when the product is missing, leave the
				// result at SceneStage_None.
				switch (curShopPage)
				{
				case NShopPage.ShopPage_Package:	// 패키지
				case NShopPage.ShopPage_Ticket:		// 상품
				case NShopPage.ShopPage_Jewel:		// 보석
				case NShopPage.ShopPage_Honor:		// 명예
				case NShopPage.ShopPage_Coin:		// 코인
				case NShopPage.ShopPage_Gold:		// 골드
				case NShopPage.ShopPage_Event:
				case NShopPage.ShopPage_Guild:		// 길드
				case NShopPage.ShopPage_Special:	// 스페셜
				case NShopPage.ShopPage_Diamond:	// 다이아몬드
				case NShopPage.ShopPage_Raid:		// 레이드 상점
					{
						NShopInven.sm_Instance.TryShopPage = curShopPage;
						nextStage = NSceneStage.SceneStage_Shop;
					} break;
				case NShopPage.ShopPage_CardLottery:		// 유닛 소환
				case NShopPage.ShopPage_ItemLottery:		// 아이템 소환
				case NShopPage.ShopPage_DevilLottery:		// 악마 소환
					{
						NShopInven.sm_Instance.TrySummonShopPage = curShopPage;
						nextStage = NSceneStage.SceneStage_SummonShop;
					} break;
				}
			} break;
		default:
			{
				// Other detail types use the table's shortcut scene for the step, the same value
				// UpdateGui caches in ShortCutStage.
				nextStage = AchieveData.GetShortCutSceneType(Step);
			} break;
		}

		return nextStage;
	}
}
