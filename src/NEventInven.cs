using System;
using System.Collections.Generic;
using UnityEngine;

public class NEventInven : MonoBehaviour 
{
	public static NEventInven sm_Instance = null;
	private NEventType m_LastEventType;						// 마지막에 했던 이벤트
	private int m_EventItemCount;							// 로그인하지 않아도 누적되는 경우 이벤트아이템수
	private float m_StartTime = 0f;
	private DateTime m_LastJoinTime;						// 마지막에 로그인한 시간	(OnDestroy에서 갱신)
	private float m_TodayJoinTime = 0f;						// 오늘 누적 시간
	public float m_ElapseTime = 0f;
	private List<NetEventInfo> m_EventInfoList = new List<NetEventInfo>();

	string VAR_LAST_JOIN_TIME =  "N_LAST_JOIN_TIME";
	string VAR_TODAY_JOIN_TIME = "N_TODAY_JOIN_TIME";

	#region property
	public List<NetEventInfo> EventInfoList { set { m_EventInfoList = value; } }
	public NEventType LastEventType
	{
		set { m_LastEventType = value; }
		get { return m_LastEventType; }
	}
	public int EventItemCount
	{
		set { m_EventItemCount = value; }
		get { return m_EventItemCount; }
	}

	public float StartTime { get { return m_StartTime; } }
	public float TodayJoinTime
	{
		set { m_TodayJoinTime = value; }
		get { return m_TodayJoinTime; }
	}
	public float ElapseTime
	{
		set { m_ElapseTime = value; }
		get { return m_ElapseTime; }
	}
	#endregion

	void Awake()
	{
		NEventInven.sm_Instance = this;
	}

	void Start() {}

	void OnDestroy()
	{
		// PlayerPrefs에 오늘 누적시간 저장
		PlayerPrefs.SetFloat(VAR_TODAY_JOIN_TIME, GetTotalTodayJoinTime());

		NEventInven.sm_Instance = null;
	}

	///<summary>
	/// 총 누적 시간 얻기
	///<summary>
	public float GetTotalTodayJoinTime()
	{
		// 현재 시간 체크
		m_ElapseTime = Time.realtimeSinceStartup - m_StartTime;
		return m_TodayJoinTime + m_ElapseTime;
	}

	///<summary>
	/// 오늘 누적 시간 초기화
	///<summary>
	public void InitTodayJoinTime()
	{
		// With no enabled play-time event both saved keys are cleared, so a later event starts
		// from zero.
		NetEventInfo eventInfo = GetEnableEvent(NEventType.LoginTimeReward);
		if (eventInfo == null) {
			PlayerPrefs.SetString(VAR_LAST_JOIN_TIME, string.Empty);
			PlayerPrefs.SetFloat(VAR_TODAY_JOIN_TIME, 0f);
			return;
		}

		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		// 마지막 로그인-저장 시간 체크
		if (eventInfo.UserData1 > 0) {
			m_LastJoinTime = eventInfo.resetDate;
		} else {
			m_LastJoinTime = now;

			string oldDateTime = PlayerPrefs.GetString(VAR_LAST_JOIN_TIME, string.Empty);
			if (string.IsNullOrEmpty(oldDateTime) == false) {
				// DateTime.Parse uses the current culture, matching now.ToString() below only
				// while the device culture stays the same.
				m_LastJoinTime = DateTime.Parse(oldDateTime);
			}
		}

		// Seconds from the last join time to now; with UserData1 > 0 the start is the event's
		// resetDate, otherwise the saved join time or, when none is saved, now (giving 0).
		m_TodayJoinTime = (float)(now - m_LastJoinTime).TotalSeconds;

		// 시간 차 음수 수정
		if (m_TodayJoinTime < 0) {
			m_TodayJoinTime = 0;
		}

		// 날짜가 바뀌면 오늘 누적시간을 0으로 설정
		if (m_LastJoinTime.Date != now.Date) {
			m_LastJoinTime = now;
			m_TodayJoinTime = 0;
		}

		// Saved before the frame clock restarts so the next launch measures from this point.
		PlayerPrefs.SetString(VAR_LAST_JOIN_TIME, now.ToString());

		// 프레임 체크 초기화
		m_StartTime = Time.realtimeSinceStartup;
	}

	///<summary>
	/// 이벤트 타입 확인
	///<summary>
	public bool IsEventTab(NetEventInfo netEventInfo)
	{
		// 출석체크(신규)
		if (netEventInfo.eventType == NEventType.StageClearAttendence) {
			return false;
		}

		// 미보유 캐쉬템 아이템
		if (netEventInfo.eventType == NEventType.PurchaseTime) {
			return false;
		}

		return true;
	}

	///<summary>
	/// 이벤트 남은 시간 구하기
	///<summary>
	public bool IsRemainTimeEvent(NEventType eventType, int eventNum)
	{
		NetEventInfo eventInfo = GetEnableEvent(eventType, eventNum);
		if (eventInfo != null) {
			// Only ShopRepurchaseDiscount ever yields a positive span, so other types always
			// return false here.
			if (sm_Instance.GetRemainDateEvent(eventInfo).TotalSeconds > 0) {
				return true;
			}
		}
		return false;
	}

	public bool IsRemainTimeEvent(NEventType eventType)
	{
		NetEventInfo eventInfo = GetEnableEvent(eventType);
		if (eventInfo != null) {
			if (sm_Instance.GetRemainDateEvent(eventInfo).TotalSeconds > 0) {
				return true;
			}
		}
		return false;
	}

	///<summary>
	/// 이벤트 남은 시간 구하기 (TimeSpan)
	///<summary>
	public TimeSpan GetRemainDateEvent(NetEventInfo eventInfo)
	{
		if (eventInfo == null) {
			return TimeSpan.Zero;
		}

		// ShopRepurchaseDiscount
		if (eventInfo.eventType == NEventType.ShopRepurchaseDiscount) {
			DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
			// Data4 is read as minutes after resetDate; e.g. reset at 10:00 with Data4 = 90 ends
			// at 11:30.
			DateTime rpsTime = eventInfo.resetDate.AddMinutes(eventInfo.Data4);
			TimeSpan remainTime = (rpsTime - now);
			if ((now < rpsTime) && (remainTime.TotalSeconds > 0)) {
				return remainTime;
			}
		}

		return TimeSpan.Zero;
	}

	///<summary>
	/// Event 업데이트
	///<summary>
	public void SetEventInfo(NetEventInfo eventInfo)
	{
		if (eventInfo == null) {
			return;
		}

		// 리스트에 같은 eventInfo가 있으면 교체
		for (int i = 0; i < m_EventInfoList.Count; i++) {
			NetEventInfo info = m_EventInfoList[i];
			if ((info != null) && (info.eventType == eventInfo.eventType) && (info.eventNum == eventInfo.eventNum)) {
				m_EventInfoList[i] = eventInfo;
			}
		}
	}

	///<summary>
	/// Event List 업데이트
	///<summary>
	public void SetEventInfo(List<NetEventInfo> eventInfoList)
	{
		foreach (NetEventInfo eventInfo in eventInfoList) {
			SetEventInfo(eventInfo);
		}
	}

	///<summary>
	/// 활성화되어 있는 이벤트 얻기 (Event Type, Event Num)
	///<summary>
	public NetEventInfo GetEnableEvent(NEventType eventType, int eventNum)
	{
		// This list is filtered by date, like the type-only overload.
		List<NetEventInfo> eventInfoList = GetEnableEventList();
		foreach (NetEventInfo eventInfo in eventInfoList) {
			if (eventInfo.eventNum == eventNum && eventInfo.eventType == eventType) {
				return eventInfo;
			}
		}
		return null;
	}

	///<summary>
	/// 활성화되어 있는 이벤트 얻기 (Event Type)
	///<summary>
	public NetEventInfo GetEnableEvent(NEventType eventType)
	{
		// Only the first in-date entry per type is kept, so a type with several event numbers
		// resolves to the earliest listed one.
		List<NetEventInfo> eventInfoList = GetEnableEventListByType();
		foreach (NetEventInfo eventInfo in eventInfoList) {
			if (eventInfo.eventType == eventType) {
				return eventInfo;
			}
		}
		return null;
	}

	///<summary>
	/// 활성화된 이벤트 EventType 기준으로 리스트 구하기
	///<summary>
	public List<NetEventInfo> GetEnableEventList(NEventType eventType)
	{
		List<NetEventInfo> retList = new List<NetEventInfo>();
		retList.Clear();
		List<NetEventInfo> eventInfoList =  GetEnableEventList();
		foreach (NetEventInfo eventInfo in eventInfoList) {
			if (eventInfo.eventType == eventType) {
				retList.Add(eventInfo);
			}
		}
		return retList;
	}

	///<summary>
	/// 활성화되어 있는 이벤트 리스트 얻기
	///<summary>
	public List<NetEventInfo> GetEnableEventList()
	{
		List<NetEventInfo> retList = new List<NetEventInfo>();

		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		for (int i = 0; i < m_EventInfoList.Count; i++) {
			NetEventInfo eventInfo = m_EventInfoList[i];
			if (eventInfo != null) {

				bool bExist = false;

				// 현재 리스트에 존재하는지 확인
				foreach (NetEventInfo eInfo in retList) {
					if (eInfo.eventType == eventInfo.eventType && eInfo.eventNum == eventInfo.eventNum) {
						bExist = true;
						break;
					}
				}

				// 존재하지 않는 경우에만 추가한다.
				if (bExist) {
					continue;
				}

				// 이벤트 기간 체크
				if (IsEnableDate(eventInfo) == false) {
					continue;
				}

				// 리스트에 추가
				retList.Add(eventInfo);
			}
		}
		return retList;
	}

	///<summary>
	/// 활성화된 EventInfo List (Event Type 기준)
	///<summary>
	public List<NetEventInfo> GetEnableEventListByType()
	{
		List<NetEventInfo> retList = new List<NetEventInfo>();

		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		for (int i = 0; i < m_EventInfoList.Count; i++) {
			NetEventInfo eventInfo = m_EventInfoList[i];
			if (eventInfo != null) {

				bool bExist = false;

				// 현재 리스트에 존재하는지 확인
				foreach (NetEventInfo eInfo in retList) {
					if (eInfo.eventType == eventInfo.eventType) {
						bExist = true;
						break;
					}
				}

				// 존재하는 경우 넘어간다.
				if (bExist) {
					continue;
				}

				// 이벤트 기간 체크
				if (IsEnableDate(eventInfo) == false) {
					continue;
				}

				// 리스트에 추가
				retList.Add(eventInfo);
			}
		}
		return retList;
	}

	///<summary>
	/// 활성화된 EventInfo 탭 개수 (Event Type 기준)
	///<summary>
	public int GetEnableEventListByTabCount()
	{
		int count = 0;
		List<NetEventInfo> eventInfoList = GetEnableEventListByType();

		foreach (NetEventInfo eventInfo in eventInfoList) {

			// 예외처리
			if (eventInfo.eventType == NEventType.StageClearAttendence) {
				continue;
			}

			count += 1;
		}

		return count;
	}

	///<summary>
	/// Reward Data를 통해 아이템 얻기
	///<summary>
	public void UpdateReward(NUpdateCardInstInfo rewardCard, NUpdateItemInfo rewardItem, NRewardData rewardData)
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
			if (rewardCard) {
				rewardCard.InitCardInfo();
				rewardCard.enabled = false;
			}

			// 아이템
			if (rewardItem) {
				NItemInstance itemInst = new NItemInstance(itemData);
				itemInst.m_ItemCount = itemCount;

				// 예외처리 (수량이 있는 아이템 종류)
				switch (itemInst.GetItemType()) {
					case NItemType.Crystal:
					case NItemType.Gold:
					case NItemType.Ruby:
						rewardItem.m_NameType = NUpdateItemInfo.NamePrintType.Count;
						break;
					
					case NItemType.PeriodCardLottery:
					case NItemType.PeriodItemLottery:
					case NItemType.HighCardLottery:
					case NItemType.HighItemLottery:
					case NItemType.NorCardLottery:
					case NItemType.NorItemLottery:
						rewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameOnly;
						break;

					default:
						rewardItem.m_NameType = NUpdateItemInfo.NamePrintType.NameCount;
						break;
				}

				rewardItem.enabled = true;
				rewardItem.m_bTextValue = true;
				rewardItem.Item_Inst = itemInst;
			}
		} else if (cardData != null) {
			// 아이템 초기화
			if (rewardItem != null) {
				rewardItem.InitItemInfo();
				rewardItem.enabled = false;
			}
			
			// 카드
			if (rewardCard != null) {
				rewardCard.enabled = true;
				rewardCard.Card_Data = cardData;
			}
		} else {
			// 아이템 초기화
			if (rewardItem != null) {
				rewardItem.InitItemInfo();
				rewardItem.enabled = false;
			}

			// 카드 초기화
			if (rewardCard != null) {
				rewardCard.InitCardInfo();
				rewardCard.enabled = false;
			}
		}
	}

	///<summary>
	/// 이벤트 기간 체크
	///<summary>
	public bool IsEnableDate(NetEventInfo eventInfo)
	{
		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		if (eventInfo != null) {
			// The period runs from beginHour on beginDate to endHour on endDate, both ends
			// inclusive.
			DateTime beginDate = eventInfo.beginDate.Date.AddHours(eventInfo.beginHour);
			DateTime endDate = eventInfo.endDate.Date.AddHours(eventInfo.endHour);

			if (now >= beginDate && now <= endDate) {
				return true;
			}
		}

		return false;
	}

	///<summary>
	/// 이벤트 시간 체크 (오늘날짜 기준)
	///<summary>
	public bool IsEnableHour(NetEventInfo eventInfo)
	{
		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		if (eventInfo != null) {
			// Uses only the hours against today's date; with endHour below beginHour the window is
			// empty.
			DateTime beginDate = now.Date.AddHours(eventInfo.beginHour);
			DateTime endDate = now.Date.AddHours(eventInfo.endHour);

			if (now >= beginDate && now <= endDate) {
				return true;
			}
		}

		return false;
	}

	///<summary>
	/// 시간이 지났는지 체크
	///<summary>
	public void UpdateJoinTime()
	{
		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		// 마지막 갱신 시간보다 오늘이 넘어가면 시간 갱신
		if (m_LastJoinTime.Date != now.Date) {
			m_LastJoinTime = now;
			m_TodayJoinTime = 0;
			m_StartTime = Time.realtimeSinceStartup;
		}
	}

	///<summary>
	/// (네트워크 시간변경 오류) 로그인 타임 이벤트 보상 초기화
	///<summary>
	public void OnChangeLoginTime()
	{
		DateTime now = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

		// 오늘 시간 리셋
		m_LastJoinTime = now;
		m_TodayJoinTime = 0;

		// 프레임 체크 초기화
		m_StartTime = Time.realtimeSinceStartup;

		// 로그인 타임 이벤트 초기화
		NetEventInfo eventInfo = GetEnableEvent(NEventType.LoginTimeReward);
		if (eventInfo != null) {
			// Clearing claimed steps lets every reward in the track be claimed again.
			eventInfo.UserData1 = 0;
		}

		// (업데이트) 출석 보상 교체형 이벤트
		eventInfo = GetEnableEvent(NEventType.ExchangeObject);
		if (eventInfo != null) {
			// 아이템 리셋 (3, 5, 7, 9, 11, 13)
			eventInfo.UserData3 = 0;
			eventInfo.UserData5 = 0;
			eventInfo.UserData7 = 0;
			eventInfo.UserData9 = 0;
			eventInfo.UserData11 = 0;
			eventInfo.UserData13 = 0;
		}
	}
}
