/*
 * Builds the post-battle reward screen from the result data held by NStageInstance. Start resets
 * the panel, then fills in the play time, the account level and exp slider, the exp counters for
 * each deck card, the gold breakdown and a scrolling grid of reward entries. Set_RewardListGui
 * runs as a coroutine: it splits first-clear rewards into a granted part and a remaining part,
 * sorts the entries and adds prefabs to the grid. Toggling the deck view fades three tweened
 * roots, and moving on pushes a reward-direct dialog, either by button or automatically through
 * StartAdventureContinue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;

public class NPanelRewardGui : NPanelGuiBase
{
	// 20150629 acess in panel tutorial
	public static NPanelRewardGui sm_Instance = null;
	
	/// <summary>
	/// Hidden by Set_Init and shown again by StartGameResultView, both during Start; null entries
	/// are skipped.
	/// </summary>
	public GameObject[] m_RewardContainers = null;
	public NGameResultButtonContainer m_ButtonContainer = null;

	public UILabel m_GamePlayTime = null;

	/// <summary>
	/// Slot i displays Deck_Exps[i] from NStageInstance; deck entries beyond the number of slots
	/// are ignored.
	/// </summary>
	public NCardBattleRewardGui[] m_RewardDeck = null;
	public UILabel m_StageName = null;
	/// <summary>
	/// Seconds that Set_Next waits before pushing the reward dialog, applied only when a card
	/// reward exists; zero or a negative value skips the wait.
	/// </summary>
	public float m_WaitNextView = 5f;

    public GameObject m_UserLevelUpObj = null;
	public UILabel m_UserLv = null;
	public NTweenProgress m_UserExpSlider = null;
    public UILabel m_LabelUserExpPercent = null;
	public NUINumberCounter m_AddUserExp = null;

	/// <summary>
	/// The default counter shows base gold plus guild tax, while m_InTotalGold shows the base alone
	/// (see Set_RewardGoldGui).
	/// </summary>
	public NUINumberCounter m_DefaultRewardGold = null;
	public NUINumberCounter m_TaxGold = null;
	public NUINumberCounter m_BonusGold = null;
	public NUINumberCounter m_InTotalGold = null;
	public GameObject m_GuildTaxObject = null;

	public UIScrollView m_Scroll = null;
	public UIGrid m_Grid = null;

	public GameObject m_RewardItemPrefab = null;
	public GameObject m_RewardCardPrefab = null;
	public GameObject m_RewardHideCardPrefab = null;
	public GameObject m_FirstClearSign = null;
	
#region TOGGLE
	/// <summary>
	/// Each tween is restarted by its Show*Root method, starting from the panel's current alpha.
	/// </summary>
	public TweenAlpha m_TwAlphaBgRoot = null;
	public TweenAlpha m_TwAlphaCardInfoRoot = null;
	public TweenAlpha m_TwAlphaResultInfoRoot = null;
	
	/// <summary>
	/// OnClick_ShowResult sets this toggle back to false.
	/// </summary>
	public UIToggle m_TgShowDeck = null;
	public GameObject m_BtnShowResult = null;
#endregion TOGGLE	

	// 로비로 돌아갔을때 액션이 필요한 컨텐츠가 있다는 표시
	public GameObject m_LobbyNotify = null;

	/// <summary>
	/// Awake runs before any Start in the scene, so other objects can find the panel through
	/// sm_Instance during their own Start; a later instance overwrites the reference.
	/// </summary>
	protected void Awake()
	{
		sm_Instance = this;
	}

	#region SYSTEM_METHOD
	/// <summary>
	/// Start
	/// </summary>
	protected override void Start()
	{
		// Set_Init hides the containers and buttons first, and StartGameResultView then shows the
		// containers and fills them, so this order matters.
		base.Start();

		Set_Init();
		StartGameResultView();
		// Play speed is reset to normal for the result screen.
		NSession.TimeScale = 1.0f;

		// 로비 알림
		if (m_LobbyNotify != null)
		{
			m_LobbyNotify.SetActive(false);

			// Each check runs only while notify is still false, so the first match stops the rest;
			// with no match the indicator stays hidden.
			bool notify = false;
			// 부대배치 예약이 있다
			if (!notify && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.IsRemainCardNotify)
				notify = true;
			// 승급 메달을 받을 수 있다.
			if (!notify && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainAdvSchoolComplete)
				notify = true;
			// 특별한 메달을 받을 수 있다
			if (!notify && NConfigManager.EnableAchieve && NAchieveInven.sm_Instance != null && NAchieveInven.sm_Instance.IsRemainAchieveComplete)
				notify = true;

			if (notify)
				m_LobbyNotify.SetActive(true);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy ();
		// Clears the static reference so callers no longer reach a destroyed panel.
		sm_Instance = null;
	}
	#endregion SYSTEM_METHOD

	#region USER_INTERFACE
	/// <summary>
	/// StartGameResultView
	/// </summary>
	protected virtual void StartGameResultView()
	{
		// The button container stays hidden here; only Set_Next turns it on.
		SetRewardContainerActive(true);
		Set_Result();
	}
	
	/// <summary>
	/// Set_Result
	/// </summary>
	protected virtual void Set_Result()
	{
		// The first four steps finish synchronously, but the reward list is a coroutine and
		// completes a frame later.
		Set_GameTimerGui();
		Set_UserInfoGui();
		Set_RewardDeckGui();
		Set_RewardGoldGui();
		StartCoroutine(Set_RewardListGui());
	}

	/// <summary>
	/// Set_Init
	/// </summary>
	protected virtual void Set_Init()
	{
		// The stage name stays empty when any link in the chain is missing.
		string stage_name = string.Empty;
		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
			stage_name = NStageInstance.sm_Instance.TryGameData.TryStageData.GetStageName();

		if (m_StageName != null)
			m_StageName.text = stage_name;

		if (m_BtnShowResult != null)
			m_BtnShowResult.SetActive(false);

		if (m_GuildTaxObject != null)
			m_GuildTaxObject.SetActive(NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild);

		SetRewardContainerActive(false);
		SetActive_ButtonContainer(false);
	}

	protected void SetActive_ButtonContainer(bool active = true)
	{
		// Both the GameObject and the container's own button state are switched, so the two always
		// agree.
		if (m_ButtonContainer != null)
		{
			m_ButtonContainer.gameObject.SetActive(active);
			m_ButtonContainer.SetButtonActive(active);
		}
	}

	/// <summary>
	/// ShowRewardDeckContainer
	/// </summary>
	protected void SetRewardContainerActive(bool active)
	{
		if (m_RewardContainers != null)
		{
			foreach (GameObject obj in m_RewardContainers)
			{
				if (obj != null)
					obj.SetActive(active);
			}
		}
	}
	
	/// <summary>
	/// Set_GameTimerGui
	/// </summary>
	protected void Set_GameTimerGui()
	{
		if (m_GamePlayTime != null && NGameManager.sm_GameManager != null)
		{
			TimeSpan play_time = NGameManager.sm_GameManager.GetPlayTime();
			// TimeSpan.Minutes ranges from 0 to 59, so hours are dropped: 1h 5m 3s shows as
			// "05:03".
			m_GamePlayTime.text = string.Format("{0}:{1}", play_time.Minutes.ToString("00"), play_time.Seconds.ToString("00"));
		}
	}

	/// <summary>
	/// Set_UserInfoGui
	/// </summary>
	protected virtual void Set_UserInfoGui()
	{
		NResultGameData result_game_data = null;
		// Sums the RewardCount of every AccountExpInven reward, giving the account exp gained this
		// game.
		int user_perform = 0;

		if (NStageInstance.sm_Instance != null)
		{
			result_game_data = NStageInstance.sm_Instance.ResultGameData;

			if (NStageInstance.sm_Instance.ResultGameData != null)
			{
				NetRewardData[] user_exps = null;

				if (NStageInstance.sm_Instance.ResultGameData.result_reward_datas != null)
					user_exps = Array.FindAll(NStageInstance.sm_Instance.ResultGameData.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.AccountExpInven; });

				if (user_exps != null)
				{
					foreach (NetRewardData reward in user_exps)
					{
						if (reward == null)
							continue;

						user_perform += reward.RewardCount;
					}
				}
			}
		}

		if (m_UserLevelUpObj != null)
			m_UserLevelUpObj.SetActive(false);

		if (m_UserExpSlider != null)
		{
			// The starting level and progress come from ResultGameData.m_LastUserExp, and the
			// ending ones from NUserInstance.UserExp.
			uint current_user_exp = result_game_data != null ? result_game_data.m_LastUserExp : 0;
			int current_user_level = NDataManager.GetUserLevel((int)current_user_exp);

			m_UserLv.text = current_user_level.ToString();

			// At or above the maximum level, the slider is pinned full and labelled "Max" instead
			// of being animated.
			if(current_user_level < NConstantsCS.Restriction.MaxUserLevel)
			{
				uint last_user_exp = NUserInstance.sm_Instance != null ? NUserInstance.sm_Instance.UserExp : 0;
				int last_user_level = NDataManager.GetUserLevel((int)last_user_exp);
				int current_level_exp = NDataManager.GetUserLevelExp(current_user_level);
				int next_level_exp = NDataManager.GetUserLevelExp(current_user_level + 1);
				int accumulate_current_exp = (int)current_user_exp - current_level_exp;
				int accumulate_level_down_exp = next_level_exp - current_level_exp;

				// Fraction of the way through the current level; for example, level exp 1000, next
				// level 1500 and exp 1200 give 200/500 = 0.4. A zero or negative part gives 0.
				float current_progress = (accumulate_current_exp > 0 && accumulate_level_down_exp > 0) ? (accumulate_current_exp / (float)accumulate_level_down_exp) : (float)(0.0);

				m_UserExpSlider.Value = current_progress;
				if (m_UserExpSlider.m_Label_Progress != null)
                {
                    // NTweenProgress에서 표시형식 변경
                    int nPercent = (int)(current_progress * 10000.0f);
                    float fPercent = nPercent / 100.0f;
                    m_UserExpSlider.m_Label_Progress.text = fPercent.ToString() + "%";
                }

				int next_current_level_exp = NDataManager.GetUserLevelExp(last_user_level);
                int next_next_level_exp = NDataManager.GetUserLevelExp(last_user_level + 1);
				int next_exp = (int)last_user_exp - next_current_level_exp;
				int next_level_up_exp = next_next_level_exp - next_current_level_exp;

				float next_progress = (next_exp > 0 && next_level_up_exp > 0) ? (next_exp / (float)next_level_up_exp) : (float)(0.0);

				// Passes the start level and progress, the end level and progress, and the level
				// cap so the slider can animate between the two states.
				m_UserExpSlider.Set(current_user_level, last_user_level, (int)NConstantsCS.Restriction.MaxUserLevel, current_progress, next_progress, 1.0f);
			}
			else
			{
				m_UserExpSlider.Value = 1.0f;
				// This branch checks m_Label_Progress for null, as the branch above does.
				if (m_UserExpSlider.m_Label_Progress != null)
					m_UserExpSlider.m_Label_Progress.text = "Max";
			}
		}

		if (m_AddUserExp != null)
			m_AddUserExp.Number = user_perform;
	}

	/// <summary>
	/// Set_RewardDeckGui
	/// </summary>
	protected virtual void Set_RewardDeckGui()
	{
		// Every slot is hidden first, and only slots whose card is found in TroopDic are shown
		// again, so stale slots never stay visible.
		NStageInstance.NCardExpInfo[] deck_exps = null;

		if (NStageInstance.sm_Instance != null)
			deck_exps = NStageInstance.sm_Instance.Deck_Exps;

		if (deck_exps == null)
		{
			for (int i = 0; i < m_RewardDeck.Length; ++i)
			{
				if (m_RewardDeck[i] != null)
					m_RewardDeck[i].gameObject.SetActive(false);
			}
		}

		if (deck_exps != null && NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
		{
			for (int i = 0; i < m_RewardDeck.Length; ++i)
			{
				if (m_RewardDeck[i] != null)
					m_RewardDeck[i].gameObject.SetActive(false);
			}

			// Reached only after the hide loop above, so this check does not protect that loop.
			if (m_RewardDeck == null || m_RewardDeck.Length == 0)
				return;

			for (int i = 0; i < deck_exps.Length; ++i)
			{
				if (i >= m_RewardDeck.Length || m_RewardDeck[i] == null || deck_exps[i] == null)
					continue;

				NCardInstance card_inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(deck_exps[i].m_Guid);

				if (card_inst == null)
					continue;

				m_RewardDeck[i].gameObject.SetActive(true);
				m_RewardDeck[i].Card_Inst = card_inst;
				// m_FromExp is the card's exp recorded in Deck_Exps, and m_ToExp is the card's
				// current exp; their difference is the exp gained.
				m_RewardDeck[i].m_FromExp = deck_exps[i].m_Exp;
				m_RewardDeck[i].m_ToExp = card_inst.m_CardExp;
				m_RewardDeck[i].m_fWaitTime = 1.0f;

				// m_isLive becomes true when Deck_Lives contains the card's Guid as a string; when
				// Deck_Lives is null the slot keeps its previous value.
				if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.Deck_Lives != null)
					m_RewardDeck[i].m_isLive = !string.IsNullOrEmpty(Array.Find(NStageInstance.sm_Instance.Deck_Lives, (p) => { return object.Equals(p, deck_exps[i].m_Guid.ToString()); }));

				// 차이 만큼 카운팅 후
				if (m_RewardDeck[i].m_AddExpCounter != null)
				{
					// Cards that can still level show the exp gained, for example 350 - 200 = 150;
					// the others show "Max", and the counter is disabled so it does not overwrite
					// that text.
					if (card_inst.IsPossibleLevelUp == true)
					{
						m_RewardDeck[i].m_AddExpCounter.Number = m_RewardDeck[i].m_ToExp - m_RewardDeck[i].m_FromExp;
					}
					else
					{
						m_RewardDeck[i].m_AddExpCounter.SetText("Max");
						m_RewardDeck[i].m_AddExpCounter.enabled= false;
					}
				}

				// 반응형 슬라이더
				if (m_RewardDeck[i].gameObject.active == true)
					m_RewardDeck[i].StartCoroutine(m_RewardDeck[i].UpdateExpSliderFormTo());
			}
		}
	}

	/// <summary>
	/// Set_RewardGoldGui
	/// </summary>
	protected virtual void Set_RewardGoldGui()
	{
		// All three values stay 0 when the result or its baseInfo is missing.
		int default_reward_gold = 0;
		int guild_tax_gold = 0;
		int bonus_rate_gold = 0;

		if (NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.ResultGameData != null && NStageInstance.sm_Instance.ResultGameData.baseInfo != null)
		{
			NStageInstance.sm_Instance.ResultGameData.GetResultGold(out default_reward_gold, out bonus_rate_gold);
			guild_tax_gold = (int)NStageInstance.sm_Instance.ResultGameData.baseInfo.guild_tax_gold;
		}

		if (m_DefaultRewardGold != null)
			m_DefaultRewardGold.Number = default_reward_gold + guild_tax_gold;

		if (m_TaxGold != null)
			m_TaxGold.Number = guild_tax_gold;

		if (m_BonusGold != null)
			m_BonusGold.Number = bonus_rate_gold;

		if (m_InTotalGold != null)
			m_InTotalGold.Number = default_reward_gold;
	}
	

	/// <summary>
	/// Set_RewardListGui
	/// </summary>
	protected virtual IEnumerator Set_RewardListGui()
	{
		// The tried stage's reward table is used only to find the First rules for splitting
		// rewards.
		NRewardData stage_reward_data = null;
		NResultGameData result = null;

		if (NStageInstance.sm_Instance != null)
		{
			result = NStageInstance.sm_Instance.ResultGameData;

			if (NStageInstance.sm_Instance.TryGameData != null && NStageInstance.sm_Instance.TryGameData.TryStageData != null)
				stage_reward_data = NStageInstance.sm_Instance.TryGameData.TryStageData.m_RewardData;
		}

		// Without a grid or result nothing is built, and the final reposition is skipped as well.
		if (m_Grid == null || result == null)
			yield break;

		if (result.result_reward_datas == null)
			yield break;

		List<NetRewardData> rewards = new List<NetRewardData>();

		// 바로 받기가 설정되어 있으면
		if (stage_reward_data != null)
		{
			foreach (NetRewardData data in result.result_reward_datas)
			{
				if (data == null)
					continue;

				// 무조건 지급 보상
				NRewardWay reward_way = data.RewardWay & NRewardWay.First;	// 해당 비트만 남기고 삭제한다.
				if (reward_way != NRewardWay.First)
				{
					rewards.Add(data);
					continue;
				}
				
				// 수동 보상
				switch (data.RewardReposit)
				{
					case NRewardReposit.ItemInven:
					case NRewardReposit.GoldInven:
					case NRewardReposit.RubyInven:
					case NRewardReposit.FlagInven:
					case NRewardReposit.CrystalInven:
					case NRewardReposit.HonorInven:
					case NRewardReposit.ScalesInven:
					{
						// 비수량 : 우편함에 남는 보상 표시
						if (data.RewardReposit == NRewardReposit.ItemInven && NDataManager.sm_Instance != null)
						{
							NItemData item_data = NDataManager.sm_Instance.FindItemData(data.RewardIndex);

							if (item_data != null && item_data.IsCountItem() == false)
							{
								rewards.Add(data);
								continue;
							}
						}

						// Collects the stage's rules for the same repository whose obtain way is
						// exactly First.
						List<NRewardData.NRewardBase> manual_rewards = stage_reward_data.m_Rewards.FindAll(delegate(NRewardData.NRewardBase s) { return s.Reposit == data.RewardReposit && s.m_RewardObtain == NRewardWay.First; });

						// With no First rule for this reposit in the stage data, the reward is
						// shown unsplit.
						if (manual_rewards == null || manual_rewards.Count <= 0)
						{
							rewards.Add(data);
							continue;
						}

						int remain_count = 0;

						if (manual_rewards != null)
						{
							foreach (NRewardData.NRewardBase reward_data in manual_rewards)
							{
								if (reward_data == null)
									continue;

								// The granted part is the sum of the minimum counts of those
								// rules.
								remain_count += reward_data.GetCount(NRewardData.NRewardBase.CountType.Min);
							}
						}

						// A reward is split only when 0 < remain_count < RewardCount; for example,
						// a count of 10 with remain_count 3 becomes a First entry of 3 and a
						// remaining entry of 7.
						if (remain_count <= 0 || remain_count >= data.RewardCount) // 이건 원본 그대로 표시
						{
							rewards.Add(data);
							continue;
						}

						NetRewardData first_reward = new NetRewardData();
						// Both parts fit in UInt16 because each is smaller than the original
						// count.
						first_reward.RewardCount = (System.UInt16)remain_count;
						first_reward.RewardGuid = data.RewardGuid;
						first_reward.RewardIndex = data.RewardIndex;
						first_reward.RewardReposit = data.RewardReposit;
						// Marked exactly First so that the sort and the first-clear sign treat it
						// as granted.
						first_reward.RewardWay = NRewardWay.First;

						// 지급 보상화
						rewards.Add(first_reward);

						// 받아야 할 보상으로 남김
						NetRewardData drop_reward = new NetRewardData();
						drop_reward.RewardCount = (System.UInt16)(data.RewardCount - remain_count);
						drop_reward.RewardGuid = data.RewardGuid;
						drop_reward.RewardIndex = data.RewardIndex;
						drop_reward.RewardReposit = data.RewardReposit;
						// Keeps the original RewardWay flags on the remaining part.
						drop_reward.RewardWay = data.RewardWay;

						rewards.Add(drop_reward);
					}
					break;
					default:
					{
						// Repositories outside the list above, such as cards and exp, pass through
						// unsplit.
						rewards.Add(data);
					}
					break;
				}
			}
		}
		else
		{
			rewards.AddRange(result.result_reward_datas);
		}

		// 정렬	- 카드 보상이 먼저 나온다. 카드 중에는 숨겨진 보상이, 그 외에는 지급 보상이 앞에 나온다.
		if (1 < rewards.Count)
		{
			rewards.Sort((a, b) =>
				{
					if (a == null || b == null)
						return 0;

					if (a.RewardReposit == NRewardReposit.CardInven)
					{
						if (b.RewardReposit != NRewardReposit.CardInven)
							return -1;

						if (a.RewardWay == NRewardWay.First && b.RewardWay != NRewardWay.First)
							return 1;

						if (a.RewardWay != NRewardWay.First && b.RewardWay == NRewardWay.First)
							return -1;
					}
					else
					{
						if (b.RewardReposit == NRewardReposit.CardInven)
							return 1;

						if (a.RewardWay == NRewardWay.First && b.RewardWay != NRewardWay.First)
							return -1;

						if (a.RewardWay != NRewardWay.First && b.RewardWay == NRewardWay.First)
							return 1;
					}
					return 0;
				});
		}

		foreach (NetRewardData data in rewards)
		{
			if (data == null)
				continue;

			GameObject gobj = null;

			switch (data.RewardReposit)
			{
				case NRewardReposit.CardInven:
				{
					// RewardWay is compared with ==, so a card whose way has combined flags falls
					// to default and is skipped.
					switch (data.RewardWay)
					{
						case NRewardWay.First:
						{
							if (m_RewardCardPrefab == null)
								continue;

							NCardData card_data = null;

							if (NDataManager.sm_Instance != null)
								card_data = NDataManager.sm_Instance.FindCardData(data.RewardIndex);

							if (card_data == null)
								continue;
						
							if (m_RewardCardPrefab == null)
								continue;

							// The real card face is shown only for First rewards; Clear and Drop
							// rewards use the hidden-card prefab.
							gobj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardCardPrefab, false);

							NUpdateCardInstInfo update_card_instance = null;
							if (gobj != null)
								update_card_instance = gobj.GetComponent<NUpdateCardInstInfo>();

							if (update_card_instance != null)
								update_card_instance.Card_Data = card_data;
						}
						break;
						case NRewardWay.Clear:
						case NRewardWay.Drop:
						{
							if (m_RewardHideCardPrefab == null)
								continue;

							gobj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardHideCardPrefab, false);
						}
						break;
						default:
							continue;
					}
				}
				break;

				case NRewardReposit.ItemInven:
				{
					if (m_RewardItemPrefab == null)
						continue;

					gobj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardItemPrefab, false);

					NUpdateItemInfo update_item_instance = null;
					if (gobj != null)
						update_item_instance = gobj.GetComponent<NUpdateItemInfo>();

					if (update_item_instance != null)
					{
						NItemInfo item_info = new NItemInfo();
						item_info.item_index = (ObscuredTypes.ObscuredUInt)data.RewardIndex;
						item_info.item_seq = (ObscuredTypes.ObscuredULong)data.RewardGuid;
						item_info.item_count = (ObscuredTypes.ObscuredUInt)data.RewardCount;
						// Item rewards carry their index, guid and count into a fresh
						// NItemInstance for display.
						update_item_instance.Item_Inst = new NItemInstance(item_info);
					}
				}
				break;
				case NRewardReposit.GoldInven:
				{
					if(data.RewardReposit == NRewardReposit.GoldInven)
					{
						// Gold carrying any of the Clear, Drop or First bits is left out of the
						// grid; only other gold falls through to the wealth handling.
						int bit = (int)data.RewardWay & (int)(NRewardWay.Clear | NRewardWay.Drop | NRewardWay.First);
						if(bit > 0)
							continue;
					}
				}
				goto case NRewardReposit.RubyInven;
				case NRewardReposit.RubyInven:
				case NRewardReposit.FlagInven:
				case NRewardReposit.CrystalInven:
				case NRewardReposit.HonorInven:
				case NRewardReposit.ScalesInven:
				{
					if (m_RewardItemPrefab == null)
						continue;

					WealthType type = WealthType.None;

					// FlagInven has no WealthType mapping, so the default branch skips it.
					switch (data.RewardReposit)
					{
						case NRewardReposit.GoldInven:
							type = WealthType.Gold;
							break;
						case NRewardReposit.RubyInven:
							type = WealthType.Ruby;
							break;
						case NRewardReposit.CrystalInven:
							type = WealthType.Crystal;
							break;
						case NRewardReposit.HonorInven:
							type = WealthType.Honor;
							break;
						case NRewardReposit.ScalesInven:
							type = WealthType.DragonScales;
							break;
						default:
							continue;
					}

					gobj = NGuiBase.AddChild(m_Grid.gameObject, m_RewardItemPrefab, false);

					NUpdateItemInfo update_item_instance = null;
					if (gobj != null)
						update_item_instance = gobj.GetComponent<NUpdateItemInfo>();

					if (update_item_instance != null)
					{
						NItemInfo item_info = new NItemInfo();
						// The display index comes from the wealth type rather than from
						// RewardIndex, and no item_seq is set.
						item_info.item_index = (ObscuredTypes.ObscuredUInt)(uint)NConstants.GetWealthDataIndex(type);
						item_info.item_count = (ObscuredTypes.ObscuredUInt)data.RewardCount;
						update_item_instance.Item_Inst = new NItemInstance(item_info);
					}
				}
				break;
			}

			// Every entry whose way is exactly First gets the first-clear sign as a child,
			// including split granted parts.
			if (data.RewardWay == NRewardWay.First && gobj != null && m_FirstClearSign != null)
				NGuiBase.AddChild(gobj, m_FirstClearSign, false);
		}

		// Waits until the end of the frame so the new grid children exist before the grid is
		// repositioned and the scroll view reset.
		yield return new WaitForEndOfFrame();
		if (m_Grid != null)
			m_Grid.Reposition();
		if (m_Scroll != null)
			m_Scroll.ResetPosition();
	}

	/// <summary>
	/// Pushes the reward-direct dialog only when a card reward exists, after m_WaitNextView
	/// seconds; the buttons are shown on every path.
	/// </summary>
	protected virtual IEnumerator Set_Next()
	{
		NResultGameData result = null;

		if (NStageInstance.sm_Instance != null)
			result = NStageInstance.sm_Instance.ResultGameData;

		if (NManagerBase.sm_BaseInstance != null)
		{
			if (result != null && result.result_reward_datas != null)
			{
				NetRewardData card_data = Array.Find(result.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.CardInven; });

				if (card_data != null)
				{
					if (m_WaitNextView > 0.0f)
						yield return new WaitForSeconds(m_WaitNextView);

				    if (NConfigManager.SimpleReward)
				    {
				        // NConfigManager.SimpleReward chooses between the simple and the full
				        // reward dialog.
				        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/ingame/NPanelSimpleRewardDirectGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
				    }
				    else
				    {
				        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/ingame/NPanelRewardDirectGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
				    }
				}
			}
		}

		SetActive_ButtonContainer(true);
	}

	// 다음
	public virtual void OnClick_RewardNext()
	{
		// 다음 스테이지 시험가자 버튼을 눌렀을 때 자동진행에 의해 CardTroopForStart 가 호출되지 않도록 코루틴 멈춰준다.
		StopCoroutine("StartAdventureContinue");
		bool show_reward_card = false;

		NResultGameData result = null;	// 지워지지 않는 정보

		if (NStageInstance.sm_Instance != null)
			result = NStageInstance.sm_Instance.ResultGameData;

		if (result != null && result.result_reward_datas != null)
		{
			int temp1, temp2;
			result.GetResultGold(out temp1, out temp2);
			if(temp1 > 0 || temp2 > 0)
				show_reward_card = true;

			NetRewardData exp_data = Array.Find(result.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.CardInven; });
			if (exp_data != null)
				show_reward_card = true;

			NetRewardData item_data = Array.Find(result.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.ItemInven; });
			if (item_data != null)
				show_reward_card = true;

			NetRewardData ruby_data = Array.Find(result.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.RubyInven; });
			if (ruby_data != null)
				show_reward_card = true;

			NetRewardData honor_data = Array.Find(result.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.HonorInven; });
			if (honor_data != null)
				show_reward_card = true;

			NetRewardData crystal_data = Array.Find(result.result_reward_datas, (s) => { return s.RewardReposit == NRewardReposit.CrystalInven; });
			if (crystal_data != null)
				show_reward_card = true;
		}

		// Both dialog paths require NGameManager; the simple path pushes through
		// NManagerBase.sm_BaseInstance and the other through the game manager.
		if (NGameManager.sm_GameManager)
		{
			if(NConfigManager.SimpleReward)
			{
				NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/ingame/NPanelSimpleRewardDirectGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
			}
			else
			{
				NGameManager.sm_GameManager.PushDialog("bundle/gui/ingame/NPanelRewardDirectGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
			}
		}
	}

	/// <summary>
	/// When the repeat-game inventory reports a repeat for the current mode, the panel moves on by
	/// itself.
	/// </summary>
	public void OnNotify_ShowUpNext()
	{
		bool go_next = false;

		//감마의 시험 횟수재사용권 보유시 자동으로 다음 시험
		if(NRepeatGameInven.sm_Instance != null)
		{
			NGameMode game_mode = NGameMode.None;

			if(NGameManager.sm_GameManager != null)
				game_mode = NGameManager.sm_GameManager.GetGameMode();

			go_next = NRepeatGameInven.sm_Instance.IsRepeatGame(game_mode);

		}

		if (go_next)
			StartCoroutine("StartAdventureContinue");
	}

	/// <summary>
	/// Clears the deck toggle and hides this button, returning to the result view.
	/// </summary>
	public void OnClick_ShowResult()
	{
		if (m_TgShowDeck != null)
			m_TgShowDeck.value = false;

		if (m_BtnShowResult != null)
			m_BtnShowResult.SetActive(false);
	}
	
	public void OnClick_ShowStatistic()
	{
		if (NGameManager.sm_GameManager)
			NGameManager.sm_GameManager.PushDialog("bundle/gui/ingame/NPanelBattleStatisticDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}

	/// <summary>
	/// A true value fades the three roots out, shows the show-result button and hides the
	/// game-clear panel; false reverses each step.
	/// </summary>
	public void OnToggle_ShowDeck(bool val)
	{
		ShowBgRoot(!val);
		ShowCardInfoRoot(!val);
		ShowResultInfoRoot(!val);

		if (m_BtnShowResult != null)
			m_BtnShowResult.SetActive(val);

		if (NPanelGameClearGui.sm_Instance != null)
			NPanelGameClearGui.sm_Instance.gameObject.SetActive(!val);
	}

	/// <summary>
	/// Starting from the panel's current alpha lets a reversal mid-fade continue smoothly; without
	/// a UIPanel it starts from the opposite end. Resetting tweenFactor to 0 and enabling the tween
	/// restarts it.
	/// </summary>
	private void ShowBgRoot(bool show)
	{
		if (m_TwAlphaBgRoot == null)
			return;

		UIPanel panel = m_TwAlphaBgRoot.GetComponent<UIPanel>();

		if (panel != null)
		{
			m_TwAlphaBgRoot.from = panel.alpha;
		}
		else
		{
			m_TwAlphaBgRoot.from = show ? 0.0f : 1.0f;
		}

		m_TwAlphaBgRoot.to = show ? 1.0f : 0.0f;
		m_TwAlphaBgRoot.tweenFactor = 0.0f;
		m_TwAlphaBgRoot.enabled = true;
	}

	/// <summary>
	/// Same fade pattern as ShowBgRoot, applied to the card info root.
	/// </summary>
	private void ShowCardInfoRoot(bool show)
	{
		if (m_TwAlphaCardInfoRoot == null)
			return;

		UIPanel panel = m_TwAlphaCardInfoRoot.GetComponent<UIPanel>();

		if (panel != null)
		{
			m_TwAlphaCardInfoRoot.from = panel.alpha;
		}
		else
		{
			m_TwAlphaCardInfoRoot.from = show ? 0.0f : 1.0f;
		}

		m_TwAlphaCardInfoRoot.to = show ? 1.0f : 0.0f;
		m_TwAlphaCardInfoRoot.tweenFactor = 0.0f;
		m_TwAlphaCardInfoRoot.enabled = true;
	}

	/// <summary>
	/// Same fade pattern as ShowBgRoot, applied to the result info root.
	/// </summary>
	private void ShowResultInfoRoot(bool show)
	{
		if (m_TwAlphaResultInfoRoot == null)
			return;

		UIPanel panel = m_TwAlphaResultInfoRoot.GetComponent<UIPanel>();

		if (panel != null)
		{
			m_TwAlphaResultInfoRoot.from = panel.alpha;
		}
		else
		{
			m_TwAlphaResultInfoRoot.from = show ? 0.0f : 1.0f;
		}

		m_TwAlphaResultInfoRoot.to = show ? 1.0f : 0.0f;
		m_TwAlphaResultInfoRoot.tweenFactor = 0.0f;
		m_TwAlphaResultInfoRoot.enabled = true;
	}

	/// <summary>
	/// Waits two seconds, then takes the same path as the next button; OnClick_RewardNext stops
	/// this coroutine first, which prevents a second run.
	/// </summary>
	protected virtual IEnumerator StartAdventureContinue()
	{
		yield return new WaitForSeconds(2.0f);

		OnClick_RewardNext();
	}

	#endregion USER_INTERFACE
}
