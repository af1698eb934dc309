/*
 * One step of the login-time reward list: it shows the minute threshold and its reward, and
 * switches its button and status label between counting, claimable, claimed and waiting.
 * NEventJoin creates it through Init and calls UpdateGui every frame, which resets the state to
 * TIME_COUNT and lets UpdateState pick the real one from UserData1 and the page's current step.
 * While counting, Update compares today's play time from NEventInven with the threshold and moves
 * to GET once it is reached. OnClick_Get then starts the session's event-clear request for that
 * step.
 */
using UnityEngine;

public class NEventJoinItem : MonoBehaviour
{
	/// <summary>
	/// NONE is only the starting value, so the first SetState call with any other state goes
	/// through.
	/// </summary>
	public enum EState
	{
		NONE = 0,
		TIME_COUNT	= 1,
		GET			= 2,
		REWARD		= 3,
		WAITING		= 4,
	}

	#region Public Var
	public UILabel m_TxName;					// 출석보상 Label

	public UIButton m_BtnGet;					// 받기 버튼
	public GameObject m_ObjState;				// 받기/완료 버튼
	public UILabel m_TxState;					// 버튼 상태

	public GameObject m_ObjArrow;

	public NUpdateItemInfo m_RewardItem;		// 아이템
	public NUpdateCardInstInfo m_RewardCard;	// 카드
	#endregion

	#region Private Var
	private int m_Index = 0;

	private NetEventInfo m_EventInfo = null;
	private System.TimeSpan m_JoinTime;
	private int m_RewardTime = 0;

	private EState m_State = EState.NONE;
	#endregion

	#region Property
	public int Index { get { return m_Index; } }
	public int RewardTime { get { return m_RewardTime; } }
	#endregion

	void Start()
	{
	}

	/// <summary>
	/// This returns early on an unchanged state, so the widgets are only toggled on a change.
	/// TIME_COUNT sets no label text because UpdateTime and UpdateGui write the countdown, and GET
	/// hides the status object instead.
	/// </summary>
	void SetState(EState state)
	{
		// 같은 값을 다시 설정하지 못하게 함
		if (m_State == state)
			return;

		// 카운팅 중이면 보상 받기 버튼 비활성화
		if (state == EState.TIME_COUNT) {
			if (m_BtnGet != null) {
				m_BtnGet.gameObject.SetActive(false);
			}
			if (m_ObjState != null) {
				m_ObjState.SetActive(true);
			}
		}
		// 보상 버튼 활성화
		else if (state == EState.GET) {
			if (m_BtnGet != null && m_BtnGet.gameObject.activeSelf == false) {
				m_BtnGet.gameObject.SetActive(true);
			}
			if (m_ObjState != null && m_ObjState.activeSelf == true) {
				m_ObjState.SetActive(false);
			}
		}
		// 보상 완료
		else if (state == EState.REWARD) {
			if (m_BtnGet != null) {
				m_BtnGet.gameObject.SetActive(false);
			}
			if (m_ObjState != null) {
				m_ObjState.SetActive(true);
				if (m_TxState != null) {
					m_TxState.text = "완료";
				}
			}
		}
		// 대기
		else if (state == EState.WAITING) {
			if (m_BtnGet != null) {
				m_BtnGet.gameObject.SetActive(false);
			}
			if (m_ObjState != null) {
				m_ObjState.SetActive(true);
				if (m_TxState != null) {
					m_TxState.text = "--:--";
				}
			}
		}
		
		m_State = state;
	}

	///<summary>
	/// 초기화
	///<summary>
	public void Init(int index, NetEventInfo eventInfo, int rewardTime, int rewardItem)
	{
		m_Index = index;
		m_EventInfo = eventInfo;
		m_RewardTime = rewardTime;

		// 라벨 업데이트
		if (m_TxName != null) {
			// The suffix marks minutes, matching FromMinutes in the time checks; a rewardTime of
			// 30 gives "30분".
			m_TxName.text = string.Format("{0}분", rewardTime);
		}

		// 보상 아이템 초기화
		if (NDataManager.sm_Instance != null) {
			// rewardItem is a reward data index, not an item index; an unknown index leaves the
			// reward widgets as they were.
			NRewardData rewardData = NDataManager.sm_Instance.FindRewardData(rewardItem);
			if (rewardData != null) {
				UpdateReward(rewardData);
			}
		}
	}

	public void SetActiveArrow(bool active)
	{
		if (m_ObjArrow != null) {
			m_ObjArrow.SetActive(active);
		}
	}

	void Update()
	{
		UpdateTime();
	}

	///<summary>
	/// 시간 체크
	///<summary>
	private void UpdateTime()
	{
		// 받은 보상은 넘어감
		if (m_EventInfo != null && m_RewardTime <= m_EventInfo.UserData1) {
			return;
		}

		// 카운팅 중이 아니면 시간 체크 하지 않음
		if (m_State != EState.TIME_COUNT) {
			// Only the current step counts down; waiting, claimable and claimed items keep the
			// label their state set.
			return;
		}

		// This is today's total in seconds: the stored today time plus the real time elapsed since
		// NEventInven last reset its start point.
		float t = NEventInven.sm_Instance.GetTotalTodayJoinTime();
		System.TimeSpan todayJoinTime = System.TimeSpan.FromSeconds(t);

		// m_RewardTime 시간까지 남은 시간 체크
		System.TimeSpan rewardTime = System.TimeSpan.FromMinutes(m_RewardTime);
		System.TimeSpan remainTime = (rewardTime - todayJoinTime);

		// With m_RewardTime 30 and 1200 seconds played, 20 minutes is below 30, so 10 minutes
		// remain and are shown. From 1800 seconds on, the step becomes claimable.
		if (todayJoinTime.TotalMinutes < m_RewardTime) {
			// 남은 시간 출력
			if (m_TxState != null) {
				m_TxState.text = NUtil.GetTimeSimpleString(remainTime);	// 남은 카운팅 시간
			}
		} else {
			SetState(EState.GET);
		}
	}

	///<summary>
	/// 아이템 상태 업데이트
	///<summary>
	public void UpdateState()
	{
		// UserData1 counts claimed steps and OnClick_Get sends Index + 1, so this item counts as
		// claimed once UserData1 reaches Index + 1. m_EventInfo must already be set, which
		// UpdateGui checks.
		if (m_Index + 1 <= m_EventInfo.UserData1) {
			SetState(EState.REWARD);
		} else if (NEventDlg.sm_Instance != null) {
			// Without the dialog or the page, the state stays as the caller set it, which for
			// UpdateGui is TIME_COUNT.
			NEventJoin page = NEventDlg.sm_Instance.GetPage<NEventJoin>(NEventType.LoginTimeReward);
			if (page != null) {
				int currentNum = 0;

				NEventJoinItem joinItem = page.GetCurStepItem();
				if (joinItem != null) {
					// 현재 인덱스
					currentNum = joinItem.Index;
				} else {
					currentNum = 0;
				}

				// 현재 보상 받을 인덱스
				if (currentNum == m_Index) {
					SetState(EState.TIME_COUNT);
				} else {
					SetState(EState.WAITING);
				}
			}
		}
	}

	///<summary>
	/// 갱신
	///<summary>
	public void UpdateGui(NetEventInfo eventInfo)
	{
		m_EventInfo = eventInfo;
		// Forcing TIME_COUNT first lets the threshold check below run again after UpdateState has
		// chosen. A claimable item drops back to TIME_COUNT here and returns to GET below.
		SetState(EState.TIME_COUNT);

		if (m_EventInfo != null) {
			// 상태 체크
			UpdateState();

			// 시간 체크
			if (m_State == EState.TIME_COUNT) {
				float t = NEventInven.sm_Instance.GetTotalTodayJoinTime();
				System.DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
				System.TimeSpan todayJoinTime = System.TimeSpan.FromSeconds(t);

				// m_RewardTime 시간까지 남은 시간 체크
				System.TimeSpan rewardTime = System.TimeSpan.FromMinutes(m_RewardTime);
				System.TimeSpan remainTime = (rewardTime - todayJoinTime);

				// Compares today's total join time with the threshold, as UpdateTime does.
				if (todayJoinTime.TotalMinutes < m_RewardTime) {
					// 남은 시간 출력
					if (m_TxState != null) {
						m_TxState.text = NUtil.GetTimeSimpleString(remainTime);	// 남은 카운팅 시간
					}
				} else {
					SetState(EState.GET);
				}
			}
		}
	}

	///<summary>
	/// Reward Data를 통해 아이템 얻기
	///<summary>
	protected void UpdateReward(NRewardData rewardData)
	{
		if (rewardData == null) {
			return;
		}

		NCardData cardData = null;
		NItemData itemData = null;

		int itemCount = 1;

		// 대표 아이템 인덱스가 있는지 체크
		if (rewardData.m_RepresentativeItemIndex > 0) {
			itemData = NDataManager.sm_Instance.FindItemData(rewardData.m_RepresentativeItemIndex);
		} else {
			// 보상 데이터 (1개 아이템이 있다고 가정)
			NRewardData.NRewardBase rewardBase = null;
			if (rewardData.m_Rewards.Count > 0) {
				rewardBase = rewardData.m_Rewards[0];
			}

			// 카드/아이템 데이터 얻기
			if (rewardBase != null) {
				switch (rewardBase.Reposit) {
					case NRewardReposit.ItemInven:
						{
							NItemData[] itemDatas = rewardBase.GetItems();
							if (itemDatas != null && itemDatas.Length > 0) {
								itemData = itemDatas[0];
							}
						}
						break;

					case NRewardReposit.CardInven:
						{
							NCardData[] cardDatas = rewardBase.GetCards();
							if (cardDatas != null && cardDatas.Length > 0) {
								cardData = cardDatas[0];
							}
						}
						break;

					case NRewardReposit.GoldInven:
					case NRewardReposit.RubyInven:
					case NRewardReposit.FlagInven:
					case NRewardReposit.CrystalInven:
					case NRewardReposit.DiamondInven:
					case NRewardReposit.HonorInven:
					case NRewardReposit.ScalesInven:
						{
							// Currency repositories are shown through the item data that
							// NConstants.GetWealthData returns for them.
							itemData = NConstants.GetWealthData(rewardBase.Reposit);
						}
						break;
				}

				// 아이템 수량
				itemCount = rewardBase.GetCount(NRewardData.NRewardBase.CountType.Min);
			}
		}

		// 카드인지 아이템인지 구분
		if (itemData != null) {

			// 카드 초기화
			if (m_RewardCard) {
				// Item and card widgets are exclusive: whichever one is shown, the other is
				// cleared and disabled, and with no data both are.
				m_RewardCard.InitCardInfo();
				m_RewardCard.enabled = false;
			}

			// 아이템
			if (m_RewardItem) {
				NItemInstance itemInst = new NItemInstance(itemData);
				itemInst.m_ItemCount = itemCount;

				// 예외처리 (수량이 있는 아이템 종류)
				switch (itemInst.GetItemType()) {
					// Currencies show just the count, lotteries just the name, and other items
					// both name and count.
					case NItemType.Crystal:
					case NItemType.Gold:
					case NItemType.Ruby:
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

				m_RewardItem.enabled = true;
				m_RewardItem.m_bTextValue = true;
				m_RewardItem.Item_Inst = itemInst;
			}
		} else if (cardData != null) {

			// 아이템 초기화
			if (m_RewardItem != null) {
				m_RewardItem.InitItemInfo();
				m_RewardItem.enabled = false;
			}
			
			// 카드
			if (m_RewardCard != null) {
				m_RewardCard.enabled = true;
				m_RewardCard.Card_Data = cardData;
			}

		} else {
			// 아이템 초기화
			if (m_RewardItem != null) {
				m_RewardItem.InitItemInfo();
				m_RewardItem.enabled = false;
			}

			// 카드 초기화
			if (m_RewardCard != null) {
				m_RewardCard.InitCardInfo();
				m_RewardCard.enabled = false;
			}
		}
	}
	
	///<summary>
	/// 보상 받기
	///<summary>
	public void OnClick_Get()
	{
		if (m_EventInfo == null) {
			return;
		}
		// The step is sent one-based (m_Index + 1), the same numbering UpdateState compares with
		// UserData1.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GameEventClear(NEventType.LoginTimeReward, (int)m_EventInfo.eventNum, m_Index+1));
	}
}
