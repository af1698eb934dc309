/*
 * Builds and drives the login-time reward page: it reads the LoginTimeReward event from
 * NEventInven, clones one NEventJoinItem per reward step into a grid, and refreshes every item
 * each frame. Start fills the date label and calls Init. Update first lets NEventInven reset
 * today's play time after a date change, then pushes the current event to each item, which works
 * out its own state from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NEventJoin : NEventPage
{
	public UIGrid m_GridItem;
	public GameObject m_JoinItemPrefab;
	public UILabel m_TxEventTime;

	private List<NEventJoinItem> m_ItemList = new List<NEventJoinItem>();

	void Start()
	{
		// 시작일, 종료일, 시작시간, 종료시간
		NetEventInfo eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.LoginTimeReward);
		m_EventInfo = eventInfo;

		// 시작일-종료일 날짜 시간 출력
		if (eventInfo != null && m_TxEventTime != null) {
			// Hours become fixed HH:00:00 text; for example, beginHour 9 gives "09:00:00".
			string startHour = string.Format("{0:00}:00:00", eventInfo.beginHour);
			string endHour = string.Format("{0:00}:00:00", eventInfo.endHour);
			m_TxEventTime.text = string.Format("{0} {1} ~ {2} {3}", eventInfo.beginDate.ToString("yyyy-MM-dd"), startHour, eventInfo.endDate.ToString("yyyy-MM-dd"), endHour);
		}

		// 초기화
		Init();
	}

	protected override void Update()
	{
		base.Update();

		if (m_EventInfo == null) {
			return;
		}

		// 시간 체크
		if (NEventInven.sm_Instance != null) {
			// This runs before the items refresh so that, after the date has changed, they count
			// from zero instead of from yesterday's total.
			NEventInven.sm_Instance.UpdateJoinTime();
		}

		// 아이템 갱신
		foreach (NEventJoinItem item in m_ItemList) {
			if (item == null) {
				continue;
			}

			item.UpdateGui(m_EventInfo);
		}
	}

	void Init()
	{
		// 프리팹 비활성화
		if (m_JoinItemPrefab != null) {
			// The prefab is only a template; CreateItem switches on each clone it adds under the
			// grid.
			m_JoinItemPrefab.SetActive(false);
		}

		if (NEventInven.sm_Instance != null) {
			// 온라인
			m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.LoginTimeReward);
			if (m_EventInfo == null) {
				return;
			}
		}

		if (m_JoinItemPrefab != null && m_GridItem != null) {
			// Each Data pair is (minutes of play, reward data index) for one step. The index
			// argument stays fixed even when a pair is skipped, so it keeps matching the
			// claimed-step count in UserData1.
			CreateItem(0, m_EventInfo, m_EventInfo.Data1, m_EventInfo.Data2);
			CreateItem(1, m_EventInfo, m_EventInfo.Data3, m_EventInfo.Data4);
			CreateItem(2, m_EventInfo, m_EventInfo.Data5, m_EventInfo.Data6);
			CreateItem(3, m_EventInfo, m_EventInfo.Data7, m_EventInfo.Data8);
			CreateItem(4, m_EventInfo, m_EventInfo.Data9, m_EventInfo.Data10);

			// GUI 갱신
			UpdateGui();

			// 마지막은 화살표 제거
			if (m_ItemList.Count > 0) {
				int lastItemIndex = m_ItemList.Count - 1;
				NEventJoinItem joinItem = m_ItemList[lastItemIndex];
				if (joinItem != null) {
					joinItem.SetActiveArrow(false);
				}
			}
		}
	}

	///<summary>
	/// 아이템 생성
	///<summary>
	private void CreateItem(int index, NetEventInfo eventInfo, int rewardTime, int rewardItem)
	{
		// 시간 또는 아이템이 없으면 생성하지 않는다.
		if (rewardTime <= 0 || rewardItem <= 0) {
			return;
		}

		GameObject obj = NGUITools.AddChild(m_GridItem.gameObject, m_JoinItemPrefab);
		if (obj != null) {
			NEventJoinItem joinItem = obj.GetComponent<NEventJoinItem>();
			if (joinItem != null) {
				joinItem.gameObject.SetActive(true);
				joinItem.Init(index, eventInfo, rewardTime, rewardItem);
				m_ItemList.Add(joinItem);
			}
		}
	}

	///<summary>
	/// 현재 목표 시간을 담당하는 Item 얻기
	///<summary>
	public NEventJoinItem GetCurStepItem()
	{
		// UserData1 holds how many steps were claimed, so the first item with Index + 1 above it
		// is the step being counted. With UserData1 = 2 that is index 2, and the result is null
		// once every created step is claimed.
		if (m_EventInfo == null) {
			return null;
		}
		
		// Reward 체크
		foreach (NEventJoinItem item in m_ItemList) {
			if (item == null) {
				continue;
			}
			
			// 받기 체크
			if (item.Index + 1 > m_EventInfo.UserData1) {
				// 현재 인덱스
				return item;
			}
		}
		
		return null;
	}
	
	///<summary>
	/// 갱신
	///<summary>
	public override void UpdateGui()
	{
		// 이벤트 갱신
		m_EventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.LoginTimeReward);

		// 출석 GUI 갱신
		if (m_EventInfo != null) {
			foreach (NEventJoinItem item in m_ItemList) {
				if (item == null) {
					continue;
				}

				item.UpdateGui(m_EventInfo);
			}
		}
	}
}
