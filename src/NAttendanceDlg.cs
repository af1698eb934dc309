/*
 * Attendance dialog that shows one seven-day week of the user's attendance record and lets the
 * player switch between weeks with toggles. For the viewed week it shows a representative reward:
 * a 3D model for a card, or an item widget otherwise. It also shows text for remaining days and
 * for the week and full-clear rewards. Static ReprefixReward randomly picks one card or item index
 * for each week-end step. GetRepresentativeGoods resolves that index and returns false until
 * ReprefixReward has run. Each frame, Update refreshes the dirty flags and resends the attendance
 * check request at a throttled rate while the user's attendance instance still needs one.
 */
using System;
using System.Collections;
using UnityEngine;

public class NAttendanceDlg : NGuiBase {
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static NAttendanceDlg sm_Instance = null;

	public UIToggle[] m_Toggles;
	public UIGrid m_AttendanceObject;
	public NAttendanceObject[] m_attendanceObject;
	public NPlayer m_RewardPlayer;
	public NUpdateItemInfo m_RewardItem;
	public UILabel m_AttendType;
	public UILabel m_AttendanceSubject;
	public UILabel m_RemaindDayMonth;
	public UILabel m_RemaindDayWeek;

	public UILabel m_ClearAllRewardDesc;
	public UILabel m_ClearWeekRewardDesc;
	public UILabel m_RewardDayDesc;
	
	/// <summary>
	/// Four entries, one per week, each holding the card or item index chosen for the reward on day
	/// 7, 14, 21 or 28; 0 means nothing was chosen.
	/// </summary>
	private static int[] sm_PrefixRewardIndex = null;

	[HideInInspector]
	public bool Dirty_AttendenceTest { get; set; }
	
	[HideInInspector]
	public bool Dirty_AttendenceCheck { get; set; }
	
	private NAttendanceData AttendanceData { get; set; }
	
	private int CurrentWeekNum { get; set; }
	
	public AudioClip m_ClearAudio;
	
	public GameObject m_EditObject;
	
	/// <summary>
	/// Time of the last attendance request; MinValue means none has been sent, so the first
	/// eligible frame sends at once.
	/// </summary>
	private DateTime m_LastTime = DateTime.MinValue;

    public Transform m_NextRewardEffect;
    
    /// <summary>
    /// Set while RefreshRewardCo is building, so only one reward build runs at a time.
    /// </summary>
    private bool BuilReward { get; set; }

    /// <summary>
    /// For each week, looks up the step for the week's last day in the table for the user's
    /// attendance index and takes that step's first reward. It then picks a random entry from the
    /// reward's card or item list. Missing data, a missing chance table or any other repository
    /// type leave the entry at 0.
    /// </summary>
    public static void ReprefixReward()
    {
		NetAttendenceInfo info = GetNetAttendenceInfo();

		if (sm_PrefixRewardIndex == null)
			sm_PrefixRewardIndex = new int[4];

		NAttendanceData attendence_data = null;
		if (NDataManager.sm_Instance != null && NUserInstance.sm_Instance != null && info != null)
			NDataManager.sm_Instance.DATA_ATTENDANCE_MAP.TryGetValue(info.AttendenceIndex, out attendence_data);

		for (int i = 0; i < sm_PrefixRewardIndex.Length; ++i)
		{
			sm_PrefixRewardIndex[i] = 0;

			if (attendence_data == null)
				continue;

			NAttendanceData.NAttendanceStepData stepd = null;

			// Example: i = 2 gives step day 21.
			int currentDay = (i + 1) * 7;
			if (attendence_data != null && attendence_data.m_Step.ContainsKey((ushort)currentDay))
				stepd = attendence_data.m_Step[(ushort)currentDay];

			if (stepd == null || stepd.m_RewardData == null)
				continue;

			NRewardData.NRewardBase reward_base = stepd.m_RewardData.m_Rewards[0];
			if (reward_base == null)
				continue;

			NChanceTable chanceTable = reward_base.GetChanceTable();
			if (chanceTable == null)
				continue;

			int find_index = 0;

			switch (chanceTable.m_RewardReposit)
			{
				case NRewardReposit.CardInven:
					{
						NCardData[] cards = reward_base.GetCards();
						if (cards == null || cards.Length <= 0)
							continue;

						int miner_index = 0;
						int maxer_index = cards.Length - 1;

						// With a single card the random call is skipped and the first card is
						// used; with three cards the call is RandomRange(0, 2), which for ints
						// returns 0 or 1.
						if (maxer_index > 0)
							miner_index = UnityEngine.Random.RandomRange(miner_index, maxer_index);

						if (miner_index < cards.Length && cards[miner_index] != null)
							find_index = cards[miner_index].m_CardIndex;
					}
					break;

				case NRewardReposit.ItemInven:
					{
						NItemData[] items = reward_base.GetItems();
						if (items == null || items.Length <= 0)
							continue;

						int miner_index = 0;
						int maxer_index = items.Length - 1;

						if(maxer_index > 0)
							miner_index = UnityEngine.Random.RandomRange(0, maxer_index);

						if (miner_index < items.Length && items[miner_index] != null)
							find_index = items[miner_index].m_ItemIndex;
					}
					break;
			}

			if(find_index >= 0)
				sm_PrefixRewardIndex[i] = find_index;
		}
    }

	/// <summary>
	/// Returns false when no indexes have been chosen yet, the index is 4 or higher, or the step is
	/// missing; otherwise it returns true even if neither output is set. With a chance table, the
	/// stored number is a data index resolved through NDataManager. Without one, it is used as a
	/// position in the card array, and then in the item array.
	/// </summary>
	public static bool GetRepresentativeGoods(int index, out NCardData find_card, out NItemData find_item)
	{
		NetAttendenceInfo info = GetNetAttendenceInfo();

		find_card = null;
		find_item = null;

		if (sm_PrefixRewardIndex == null || index >= sm_PrefixRewardIndex.Length)
			return false;

		NAttendanceData attendence_data = null;
		if (NDataManager.sm_Instance != null && NUserInstance.sm_Instance != null  && info != null)
			NDataManager.sm_Instance.DATA_ATTENDANCE_MAP.TryGetValue(info.AttendenceIndex, out attendence_data);

		NAttendanceData.NAttendanceStepData stepd = null;

		int currentDay = (index + 1) * 7;
		if (attendence_data != null && attendence_data.m_Step.ContainsKey((ushort)currentDay))
			stepd = attendence_data.m_Step[(ushort)currentDay];

		if (stepd == null || stepd.m_RewardData == null)
			return false;

		NRewardData.NRewardBase reward_base = stepd.m_RewardData.m_Rewards[0];

		int find_index = sm_PrefixRewardIndex[index];

		if (find_index < 0)
			return false;

		NChanceTable chanceTable = reward_base.GetChanceTable();
		if (chanceTable != null)
		{
			switch (chanceTable.m_RewardReposit)
			{
				case NRewardReposit.CardInven:
					find_card = NDataManager.sm_Instance.FindCardData(find_index);
					break;
					
				case NRewardReposit.ItemInven:
					find_item = NDataManager.sm_Instance.FindItemData(find_index);
					break;
			}
		}
		else
		{
			NCardData[] cards = reward_base.GetCards();
			if(cards != null && find_index < cards.Length)
			{
				find_card = cards[find_index];
			}
			else
			{
				NItemData[] items = reward_base.GetItems();
				if(items != null && find_index < items.Length)
				{
					find_item = items[find_index];
				}
			}
		}
		
		return true;
	}

	#region Monobehaviour

	protected void Awake()
	{
		sm_Instance = this;
	}

	/// <summary>
	/// Opens on the week that contains today, turns on that week's toggle, and fills the whole
	/// dialog.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		if (m_EditObject != null)
			m_EditObject.SetActive(false);		
		
		NetAttendenceInfo info = GetNetAttendenceInfo();

		BuilReward = false;

		if (NUserInstance.sm_Instance != null && info != null)
		{	
			// Day 7 gives 7 / 7 = 1 with remainder 0, so the week becomes 0; day 8 gives week 1;
			// day 0 stays at week 0.
			CurrentWeekNum = info.Day / 7;
			if (CurrentWeekNum > 0 && (info.Day % 7) == 0)
				CurrentWeekNum = CurrentWeekNum - 1;
		}

		if (m_Toggles != null && CurrentWeekNum < m_Toggles.Length && m_Toggles[CurrentWeekNum] != null)
			m_Toggles[CurrentWeekNum].value = true;

		RefreshGui();
	}
	
	public void Update()
	{
		// Runs every frame: the dirty flags are recomputed first, then the throttled attendance
		// request is considered.
		Init_Dirty();
		
		AttendenceCheck();
	}

	protected override void OnDestroy()
	{		
		base.OnDestroy();
		
		sm_Instance = null;

		// Only when the dialog closes in the lobby and the next stage is not the title is the
		// user's tutorial processing called.
		if (NSession.sm_Session != null && 
			NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_Lobby && 
			NSession.sm_Session.ToSceneStage != NSceneStage.SceneStage_Title &&
			NUserInstance.sm_Instance != null)
			NUserInstance.sm_Instance.ProcessTutorial();
	}
	
	public override void OnClick_Close()
	{
		// The reward model is faded with a 0.5 duration before the base close runs.
		if (m_RewardPlayer != null)
			m_RewardPlayer.SetFadeModel(true, 0.5f, false);

		base.OnClick_Close ();
	}

	#endregion Monobehaviour

	#region Process

	public void RefreshGui()
	{
		// UpdateGui loads AttendanceData and the labels, RefreshChild renumbers the seven slots,
		// and RefreshReward starts the model or item build.
		UpdateGui();
		RefreshChild();
		RefreshReward();
	}
	
	public void RefreshChild()
	{
		if (m_attendanceObject == null)
			return;

		// Slot i of week w gets step w * 7 + i + 1; for example, week 1, slot 0 is day 8.
		int startday = CurrentWeekNum * 7;

		for (int i = 0; i < m_attendanceObject.Length; ++i)
		{
			if (m_attendanceObject[i] == null)
				continue;

			m_attendanceObject[i].m_StepIndex = i + 1 + startday;
			m_attendanceObject[i].UpdateGui();
		}
	}
	
	public void RefreshReward()
	{
		// A call made during a build is dropped; the coroutine rebuilds at its end if the viewed
		// week changed meanwhile.
		if (!BuilReward)
		{
			BuilReward = true;
			StartCoroutine(RefreshRewardCo());
		}
	}

	IEnumerator RefreshRewardCo()
	{
		NCardData find_card = null;
		NItemData find_item = null;

		// Captures the week so a change made during the asset load can be detected after the
		// yield.
		int build_week = CurrentWeekNum;
		bool bFind = GetRepresentativeGoods(build_week, out find_card, out find_item);	// 같은 주간의 모델들중에 대표를 뽑아 낸다.

		if (find_card != null)
		{
			if (m_RewardItem != null)
			{
				m_RewardItem.InitItemInfo();
				m_RewardItem.gameObject.SetActive(false);
			}

			if (m_RewardPlayer != null)
			{
				m_RewardPlayer.ClearModel();
				m_RewardPlayer.gameObject.SetActive(true);

				string modelPath = find_card.GetModelPath();

				GameObject model = null;
				// Waits for the asset load; if the loader is missing or the path is empty, the
				// model stays null and BuildModel is still called with null.
				if (AssetLoader.sm_Instance != null && !string.IsNullOrEmpty(modelPath))
					yield return AssetLoader.sm_Instance.StartCoroutine(AssetLoader.sm_Instance.Load_Asset<GameObject>(modelPath, (GameObject value) => { model = value; }));

				m_RewardPlayer.BuildModel(model, 0, false);
				m_RewardPlayer.SetUseLOD(false);
				m_RewardPlayer.SetRimColor(Color.black);
				m_RewardPlayer.SetFadeModel(false, 0.5f, false);
				
				foreach(GameObject obj in m_RewardPlayer.ModelObjList)
				{
					obj.transform.localScale = Vector3.one;

					// Every LOD switcher under each model object is set to level 0 and then
					// disabled.
					LODSwitcher[] switchers = obj.GetComponentsInChildren<LODSwitcher>();
					if (switchers != null)
					{
						foreach (LODSwitcher switcher in switchers)
						{
							if (switcher != null)
							{
								switcher.SetLODLevel(0);	// 한번에 처리하기
								switcher.enabled = false;	// 고정 시키기
							}
						}
					}
				}

				if (m_RewardPlayer.m_Ai != null)
				{
					m_RewardPlayer.m_Ai.AniState_Stand(1);
					m_RewardPlayer.m_Ai.PlayAniState("idlestand");
				}
			}
		}
		else
		{
			// Used whenever no card was found, so find_item may be null here.
			if (m_RewardItem != null)
			{
				m_RewardItem.gameObject.SetActive(true);
				m_RewardItem.Item_Data = find_item;
			}

			if (m_RewardPlayer != null)
				m_RewardPlayer.gameObject.SetActive(false);
		}

		BuilReward = false;
		// A week changed through ChangeWeek during the load starts a fresh build for the new week.
		if (build_week != CurrentWeekNum)
			RefreshReward();
		yield break;
	} 

	public void Init_Dirty()
	{
		NetAttendenceInfo info = GetNetAttendenceInfo();
		if (info == null)
			return;

		Dirty_AttendenceTest = false;
		// The check flag stays true when there is no user or no attendance instance, and otherwise
		// mirrors whether no check is needed.
		Dirty_AttendenceCheck = true;

		if (NUserInstance.sm_Instance != null)
		{
			NUserInstance.AttendenceInstance instance = NUserInstance.sm_Instance.FindAttendence(0);
			if (instance != null)
				Dirty_AttendenceCheck = !instance.NeedAttendenceCheck();
		}
	}
	
	/// <summary>
	/// Sends the attendance request while the instance still needs a check, at most once per
	/// server sync wait time.
	/// </summary>
	protected void AttendenceCheck()
	{
		if (NUserInstance.sm_Instance == null)
			return;
		
		NUserInstance.AttendenceInstance instance = NUserInstance.sm_Instance.FindAttendence(0);
		if (instance == null || instance.net == null || !instance.NeedAttendenceCheck())
			return;
		
		// The first request goes out immediately; after that, another is sent only once more than
		// SERVER_SYNC_WAIT_TIME seconds have passed. Server time is used when a session exists,
		// and the local clock otherwise.
		bool send = m_LastTime == DateTime.MinValue;

		DateTime curTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
		if (m_LastTime > DateTime.MinValue)
		{
			TimeSpan span = curTime - m_LastTime;
			if (span.TotalSeconds > NConstants.SERVER_SYNC_WAIT_TIME)
				send = true;
		}
				
		if (!send)
			return;

		// The timestamp is set before the request starts, so a request that fails still waits the
		// full interval before the next one.
		m_LastTime = curTime;
		
		if (NSession.sm_Session != null)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AttendenceCheck(instance.net.AttendenceIndex));
	}
	
	private void UpdateGui()
	{
		NetAttendenceInfo info = GetNetAttendenceInfo();
		if (info == null)
			return;

		// Clamped at 0. Example: if the maximum were 28 and Day 10, the month text shows 18 and
		// the week text shows 7 - 3 = 4.
		int remained = NConstants.sm_Instance.GetAttendenceDayMax() - info.Day;

		if (remained < 0)
			remained = 0;

		if (remained == 0)
		{
			if(m_RemaindDayMonth != null)
				m_RemaindDayMonth.text = NUtil.Localize("Label_Attendance_Regularly_Congratulations");

			if(m_RemaindDayWeek != null)
				m_RemaindDayWeek.text = string.Empty;
		}
		else
		{
			if (m_RemaindDayMonth != null)
				m_RemaindDayMonth.text = string.Format("{0} [FF8200]{1}{2}", NUtil.Localize("Label_Attendance_Regularly"), remained, NUtil.Localize("Time_Label_Day"));

			// On a week's last day, such as Day 14, 14 % 7 is 0, so the text shows 7 days.
			if (m_RemaindDayWeek != null)
				m_RemaindDayWeek.text = string.Format("{0} [FF8200]{1}{2}", 
														NUtil.Localize("Label_Attendance_Regularly"), (7 - (info.Day % 7)), NUtil.Localize("Time_Label_Day"));

		}

        // Attendance index 1 and 3 have their own labels; 2 and any other value use the same
        // label.
        if (m_AttendType != null)
			switch (info.AttendenceIndex)
			{
				case 1:
					m_AttendType.text = NUtil.Localize("Label_Attendance_New");
					break;
				
				case 2:
					m_AttendType.text = NUtil.Localize("Label_Attendance_Check");
					break;
					
				case 3:
					m_AttendType.text = NUtil.Localize("Label_Attendance_Return");
					break;

				default:
					m_AttendType.text = NUtil.Localize("Label_Attendance_Check");
					break;
			}

		NAttendanceData attendence_data = null;
		if (NDataManager.sm_Instance != null && info != null)
			NDataManager.sm_Instance.DATA_ATTENDANCE_MAP.TryGetValue(info.AttendenceIndex, out attendence_data);

		AttendanceData = attendence_data;

		if (AttendanceData == null)
			return;

		if (m_AttendanceSubject != null)
			m_AttendanceSubject.text = NUtil.Localize(AttendanceData.m_NameNs);
		
		if (m_ClearAllRewardDesc != null)
		{
			NAttendanceData.NAttendanceStepData data = null;

			// The full-clear reward is always read from step 28, whatever GetAttendenceDayMax
			// returns.
			int full_clear_day = 28;			
			if (AttendanceData.m_Step.ContainsKey((ushort)full_clear_day))
				data = AttendanceData.m_Step[(ushort)full_clear_day];
			
			string clear_day_rewarder = string.Empty;
			
			if (data != null && data.m_RewardData != null)
			{
				NRewardData.NRewardBase reward_base = data.m_RewardData.m_Rewards[0];
				NItemData[] max_reward_items = reward_base.GetItems();
				
				// An item list takes precedence and its first item names the reward; otherwise a
				// currency name and count are shown, and any other repository leaves the text
				// empty, so "unkown" is used.
				if (max_reward_items != null)
				{
					clear_day_rewarder = max_reward_items[0].GetItemNameNS();
				}
				else
				{
					switch (reward_base.Reposit)
					{
						case NRewardReposit.GoldInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Gold"), reward_base.GetCount());
							break;

						case NRewardReposit.RubyInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Ruby"), reward_base.GetCount());
							break;

						case NRewardReposit.FlagInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Flag"), reward_base.GetCount());
							break;

						case NRewardReposit.CrystalInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Cristal"), reward_base.GetCount());
							break;

						case NRewardReposit.DiamondInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Dia"), reward_base.GetCount());
							break;

						case NRewardReposit.HonorInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Honor"), reward_base.GetCount());
							break;

						case NRewardReposit.ScalesInven:
							clear_day_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_DragonScales"), reward_base.GetCount());
							break;
					}
				}
			}

			if (string.IsNullOrEmpty(clear_day_rewarder))
				clear_day_rewarder = "unkown";

			string final_clear_day_desc = NUtil.Localize("Message_Attendance_Clear_AllReward");

			// An empty localized format makes the reward text alone; otherwise the reward fills
			// the {0} slot of the format.
			m_ClearAllRewardDesc.text = string.IsNullOrEmpty(final_clear_day_desc) ? clear_day_rewarder : string.Format(final_clear_day_desc, clear_day_rewarder);
		}
		
		if (m_ClearWeekRewardDesc != null)
		{
			NAttendanceData.NAttendanceStepData data = null;
			
			// Uses the viewed week rather than the current one, which is why ChangeWeek calls
			// UpdateGui again.
			int clear_week_Day = (CurrentWeekNum + 1) * 7;
			if(AttendanceData.m_Step.ContainsKey((ushort)clear_week_Day))
				data = AttendanceData.m_Step[(ushort)clear_week_Day];

			string clear_week_rewarder = string.Empty;

			if (data != null && data.m_RewardData != null)
			{
				NRewardData.NRewardBase reward_base = data.m_RewardData.m_Rewards[0];
				NItemData[] reward_items = reward_base.GetItems();
				
				if(reward_items != null)
				{
					clear_week_rewarder = reward_items[0].GetItemNameNS();
				}
				else
				{
					switch (reward_base.Reposit)
					{
						case NRewardReposit.GoldInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Gold"), reward_base.GetCount());
							break;
							
						case NRewardReposit.RubyInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Ruby"), reward_base.GetCount());
							break;
							
						case NRewardReposit.FlagInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Flag"), reward_base.GetCount());
							break;
							
						case NRewardReposit.CrystalInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Cristal"), reward_base.GetCount());
							break;
							
						case NRewardReposit.DiamondInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Dia"), reward_base.GetCount());
							break;
							
						case NRewardReposit.HonorInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_Honor"), reward_base.GetCount());
							break;
							
						case NRewardReposit.ScalesInven:
							clear_week_rewarder = string.Format("{0} x{1}", NUtil.Localize("Item_NS_DragonScales"), reward_base.GetCount());
							break;
					}
				}
			}

			if (string.IsNullOrEmpty(clear_week_rewarder))
				clear_week_rewarder = "unkown";

			string final_clear_day_desc = NUtil.Localize("Message_Attendance_Clear_WeekReward");
			

			m_ClearWeekRewardDesc.text = string.IsNullOrEmpty(final_clear_day_desc) ? clear_week_rewarder : string.Format(final_clear_day_desc, clear_week_rewarder);
		}
		
		if (m_RewardDayDesc != null)
		{
			// The current Day number, already clamped, is what gets inserted into the format.
			string next_reward_one = info.Day.ToString();
			string final_next_desc = NUtil.Localize("Message_Attendance_DayReward_SendPost");
			
			m_RewardDayDesc.text = string.IsNullOrEmpty(final_next_desc) ? next_reward_one : string.Format(final_next_desc, next_reward_one);
		}

		if (m_NextRewardEffect != null)
		{
			// Day 10 gives week 1, slot 2. Day 0 gives (0 - 1) % 7 = -1, so the effect is left
			// where it was. The effect is shown only while viewing the week that contains today.
			int currently_week_index = (info.Day - 1) / 7;
			int day_index = (info.Day - 1) % 7;

			if (day_index >= 0 && day_index < m_attendanceObject.Length && m_attendanceObject[day_index] != null)
			{
				m_NextRewardEffect.parent = m_attendanceObject[day_index].transform;
				m_NextRewardEffect.localPosition = Vector3.zero;

				m_NextRewardEffect.gameObject.SetActive(CurrentWeekNum == currently_week_index);
			}
		}
	}
	
	public void RecvReward()
	{
		if (m_attendanceObject == null)
			return;

		NetAttendenceInfo NetInfo = GetNetAttendenceInfo();

		if (NetInfo == null)
			return;

		// Only finds a slot when today's step is in the viewed week; otherwise nothing is marked
		// and no sound plays.
		NAttendanceObject obj = Array.Find<NAttendanceObject>(m_attendanceObject, (NAttendanceObject s) => { return s.m_StepIndex == NetInfo.Day; });

		if (obj == null)
			return;
		
		obj.SetClear();
		
		if (m_ClearAudio != null && NAudioManager.sm_Instance != null)
			NAudioManager.sm_Instance.Play(m_ClearAudio, Vector3.zero, gameObject.name);
	}
	
	public void ChangeWeek(int week)
	{
		// Acts only when that week's toggle is on and the week differs from the one shown, so
		// re-selecting the current week does nothing.
		if (m_Toggles != null && week < m_Toggles.Length && m_Toggles[week] != null && m_Toggles[week].value && CurrentWeekNum != week)
		{
			CurrentWeekNum = week;
			
			RefreshChild();
			RefreshReward();
			UpdateGui();
		}
	}
	
	public void TestPacket()
	{

	}
	#endregion Process

	#region Static
	
	/// <summary>
	/// Always returns a new object whose fields stay at their defaults when there is no user or
	/// record. The fields are copied one by one, so clamping Day to the maximum leaves the user's
	/// own record unchanged.
	/// </summary>
	public static NetAttendenceInfo GetNetAttendenceInfo()
	{
		NetAttendenceInfo info = new NetAttendenceInfo();

		if (NUserInstance.sm_Instance != null)
		{
			NetAttendenceInfo attendence = NUserInstance.sm_Instance.FindAttendenceInfo(0);
			if (attendence != null)
			{
				info.AttendenceIndex = attendence.AttendenceIndex;
				info.Attendence = attendence.Attendence;
				info.Day = attendence.Day;
				info.TodayRewarded = attendence.TodayRewarded;
			}
		}
		
		if (info.Day > NConstants.sm_Instance.GetAttendenceDayMax())
			info.Day = NConstants.sm_Instance.GetAttendenceDayMax();
		
		return info;
	}
	#endregion
}
