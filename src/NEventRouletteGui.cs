/*
 * Runs a roulette event page: it builds a wheel of attribute sectors for the current reward level,
 * spins it to a sector that matches the server's result code, and handles the spin and
 * reward-claim buttons. SetRouletteTable fills m_SectionList and m_SelectAtt, and UpdateGui later
 * searches them to pick where the spin stops, so the table must be built before a result is shown.
 * Every step re-reads the enabled RouletteGame event from NEventInven. UserData1 gates spinning,
 * UserData2 is the current reward level, and UserData3 is the result code. m_IsRewardState decides
 * whether the next UpdateGui spins the wheel or rebuilds the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class NEventRouletteGui : NEventPage
{
	public UISprite[] m_SpSectionList;
	public TweenRotation m_TwRot;
	public UISprite m_SpPromoteElement;
	public UIToggle[] m_TgLevelList;
	public UILabel m_TxRoulette;
	public AudioClip m_RouletteSound;

// Variable(Initalize) -----------------------------
	protected bool m_InitRoulette = false;
	/// <summary>
	/// m_InitRoulette is set by the first UpdateGui that finds an event, so that call builds the
	/// table. m_FirstRoulette lets the first spin reuse that table and makes later spins rebuild
	/// it.
	/// </summary>
	protected bool m_FirstRoulette = false;

	/// <summary>
	/// One attribute per wheel sector, in the same order as m_SpSectionList. NAttribute.None marks
	/// an empty sector.
	/// </summary>
	protected List<NAttribute> m_SectionList = null;

	/// <summary>
	/// Count of reward slots filled by SetRouletteTable. OnClick_Roulette refuses to spin once
	/// UserData2 reaches it. It stays 4 until a table is built.
	/// </summary>
	protected int m_MaxLevel = 4;

	/// <summary>
	/// The promoted attribute for the current table. UpdateGui uses it to find the sector for
	/// result code 1 or 3.
	/// </summary>
	protected NAttribute m_SelectAtt = NAttribute.None;

	/// <summary>
	/// Reward items shown by OnNotify_Roulette, which clears each one after adding its name so it
	/// is announced once.
	/// </summary>
	protected NItemData m_PresentReward1 = null;
	protected NItemData m_PresentReward2 = null;

	/// <summary>
	/// True after GetReward starts a claim, so the next UpdateGui rebuilds the table instead of
	/// spinning. OnClick_Roulette sets it back to false.
	/// </summary>
	bool m_IsRewardState = false;
	public bool IsRewardState
	{
		get { return m_IsRewardState; }
		set { m_IsRewardState = value; }
	}
// Variable(Initalize) -----------------------------

	// Use this for initialization
	void Awake()
	{
		m_SectionList = new List<NAttribute>();
	}

	// Use this for initialization
	void Start()
	{
		UpdateGui();
	}

// make control UI ---------------------------------
	public override void UpdateGui()
	{
		// Stores the event (or null) in m_EventInfo before the early return, so the page never
		// keeps a stale event.
		NetEventInfo eventInfo = null;

		if (NEventInven.sm_Instance)
		{
			eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.RouletteGame);
		}

		m_EventInfo = eventInfo;
		if (null == eventInfo)
		{
			return;
		}

		if (m_TxRoulette != null)
		{
			m_TxRoulette.text = string.Format(NUtil.Localize("Tag_Event_Roulette"), eventInfo.UserData1);
		}

		// 결과창 오픈이 아닌 룰렛 돌리는 상황
		if (false == m_IsRewardState)
		{
			// 결과 보여줌
			if (m_InitRoulette && eventInfo.UserData3 > 0)
			{
				// Resets both the tween start and the current rotation, so every spin begins from
				// zero degrees rather than where the last one stopped.
				m_TwRot.from = Vector3.zero;
				m_TwRot.transform.localRotation = Quaternion.identity;

				// Finds the first sector that fits the result code: 1 is a sector holding
				// m_SelectAtt, 2 is an empty sector, and 3 is a sector holding another attribute.
				// If nothing matches, the wheel stops on sector 0.
				int indexAnim = 0;
				for (int i = 0; i < m_SectionList.Count; ++i)
				{
					NAttribute attInfo = m_SectionList[i];

					if (1 == eventInfo.UserData3 && attInfo == m_SelectAtt)
					{
						indexAnim = i;
						break;
					}

					if (2 == eventInfo.UserData3 && NAttribute.None == attInfo)
					{
						indexAnim = i;
						break;
					}

					if (3 == eventInfo.UserData3 && NAttribute.None != attInfo && attInfo != m_SelectAtt)
					{
						indexAnim = i;
						break;
					}
				}

				Vector3 toVec = Vector3.zero;

				// Two full turns plus the sector's share of a circle. For example, 13 sectors with
				// a match at index 4 give 720 + 4 * 360 / 13 ≈ 830.8 degrees.
				toVec.z += (720) + (indexAnim * 360f / m_SectionList.Count);
				m_TwRot.to = toVec;
				m_TwRot.tweenFactor = 0f;
				m_TwRot.enabled = true;

				if (null != m_RouletteSound && null != NAudioManager.sm_Instance)
				{
					NAudioManager.sm_Instance.Play(m_RouletteSound, null, "RouletteSound");
				}
			}
		}
		// 결과창 오픈
		else
		{
			// In reward state the wheel is not spun and the table is redrawn for the new level.
			this.SetRouletteTable(eventInfo.UserData2);
		}

		// UI 초기화
		if (false == m_InitRoulette)
		{
			// The first pass always builds the table. In reward state this builds it a second time
			// right after the branch above.
			m_InitRoulette = true;
			this.SetRouletteTable(eventInfo.UserData2);
		}
	}

	/// <summary>
	/// Rebuilds the wheel for one reward level. It picks the success and random-attribute
	/// percentages for that level, fills the reward toggles from Data11 to Data14, checks the
	/// toggle for the level, draws a new promoted attribute, scatters sectors at random, and sets
	/// each sector sprite. It requires more than 12 section sprites.
	/// </summary>
	private void SetRouletteTable(int rewardLevel)
	{
		if(null == m_SpSectionList || 12 >= m_SpSectionList.Length)
		{
			return;
		}

		// 초기
		int IndexMakeAtt = 0;
		int IndexMakeRandAtt = 0;
		int SelectIndex = 0;

		NetEventInfo eventInfo = null;
		if(NEventInven.sm_Instance)
		{
			eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.RouletteGame);
		}

		if(null == eventInfo)
		{
			return;
		}

		// 해당 레벨에서 필요한 정보 읽어옴
		int RateSucc = 0;
		int RateRand = 0;
		float RatioSucc = 0f;
		float RatioRand = 0f;

		// Levels 0 and 1 share Data3/Data4, level 2 uses Data5/Data7 and level 3 uses
		// Data8/Data10. Any other level leaves both rates at 0, which gives a wheel of empty
		// sectors only.
		switch (rewardLevel)
		{
			case 0:
				{
					RateSucc = eventInfo.Data3;
					RateRand = eventInfo.Data4;
					break;
				}
			case 1:
				{
					RateSucc = eventInfo.Data3;
					RateRand = eventInfo.Data4;
					break;
				}
			case 2:
				{
					RateSucc = eventInfo.Data5;
					RateRand = eventInfo.Data7;
					break;
				}
			case 3:
				{
					RateSucc = eventInfo.Data8;
					RateRand = eventInfo.Data10;
					break;
				}
			default:
				{ 
					break;
				}
		}

		// 방어 설정
		if(RateRand > 100 - RateSucc)
		{
			RateRand = 100 - RateSucc;
		}

		// After the clamp the two rates sum to at most 100. For example, success 60 and random 50
		// become 60 and 40.
		RatioSucc = RateSucc / 100f;
		RatioRand = RateRand / 100f;

		// Percentages become sector counts. With 16 sectors, 60% gives round(9.6) = 10 promoted
		// sectors and 40% gives round(6.4) = 6 random ones.
		IndexMakeAtt = Mathf.RoundToInt(m_SpSectionList.Length * RatioSucc);
		IndexMakeRandAtt = Mathf.RoundToInt(m_SpSectionList.Length * RatioRand);

		// 보상 받는 항목들 정보 읽어옴
		if(null != eventInfo)
		{
			// Each positive reward id found in the data table fills the next toggle, so slots stay
			// packed from index 0. Ids of 0 or ones not found are skipped without leaving a gap.
			int indexList = 0;
			if (eventInfo.Data11 > 0)
			{
				NRewardData rewardInfo = NDataManager.sm_Instance.FindRewardData(eventInfo.Data11);
				if (null != rewardInfo && m_TgLevelList.Length > indexList)
				{
					NUpdateCardInstInfo cardInstInfo = m_TgLevelList[indexList].GetComponent<NUpdateCardInstInfo>();
					NUpdateItemInfo itemInfo = m_TgLevelList[indexList].GetComponent<NUpdateItemInfo>();
					NEventInven.sm_Instance.UpdateReward(cardInstInfo, itemInfo, rewardInfo);

					++indexList;
				}
			}

			if (eventInfo.Data12 > 0)
			{
				NRewardData rewardInfo = NDataManager.sm_Instance.FindRewardData(eventInfo.Data12);
				if (null != rewardInfo && m_TgLevelList.Length > indexList)
				{
					NUpdateCardInstInfo cardInstInfo = m_TgLevelList[indexList].GetComponent<NUpdateCardInstInfo>();
					NUpdateItemInfo itemInfo = m_TgLevelList[indexList].GetComponent<NUpdateItemInfo>();
					NEventInven.sm_Instance.UpdateReward(cardInstInfo, itemInfo, rewardInfo);
					++indexList;
				}
			}		

			if (eventInfo.Data13 > 0)
			{
				NRewardData rewardInfo = NDataManager.sm_Instance.FindRewardData(eventInfo.Data13);
				if (null != rewardInfo && m_TgLevelList.Length > indexList)
				{
					NUpdateCardInstInfo cardInstInfo = m_TgLevelList[indexList].GetComponent<NUpdateCardInstInfo>();
					NUpdateItemInfo itemInfo = m_TgLevelList[indexList].GetComponent<NUpdateItemInfo>();
					NEventInven.sm_Instance.UpdateReward(cardInstInfo, itemInfo, rewardInfo);
					++indexList;
				}
			}
			
			if (eventInfo.Data14 > 0)
			{
				NRewardData rewardInfo = NDataManager.sm_Instance.FindRewardData(eventInfo.Data14);
				if (null != rewardInfo && m_TgLevelList.Length > indexList)
				{
					NUpdateCardInstInfo cardInstInfo = m_TgLevelList[indexList].GetComponent<NUpdateCardInstInfo>();
					NUpdateItemInfo itemInfo = m_TgLevelList[indexList].GetComponent<NUpdateItemInfo>();
					NEventInven.sm_Instance.UpdateReward(cardInstInfo, itemInfo, rewardInfo);
					++indexList;
				}
			}

			// Only rewards actually shown count toward the level cap used by OnClick_Roulette.
			m_MaxLevel = indexList;
		}
		
		// 레벨 설정
		for (int indexLevel = 0; indexLevel < m_TgLevelList.Length; ++indexLevel)
		{
			// All toggles are unchecked first, so at most one stays on.
			if (m_TgLevelList[indexLevel] == null)
			{
				continue;
			}
			m_TgLevelList[indexLevel].value = false;
		}

		// Level n checks toggle n-1. For example, level 2 checks index 1, and level 0 checks none.
		if (m_TgLevelList != null && (rewardLevel - 1) >= 0 && (rewardLevel - 1) < m_TgLevelList.Length)
		{
			m_TgLevelList[rewardLevel - 1].value = true;
		}

		// 룰렛 섹션 초기화
		m_SectionList.Clear();

		// 생성할 섹터 인덱스
		List<int> IndexList = new List<int>();

		// IndexList holds the sector positions not yet given an attribute. Every sector starts
		// empty.
		for (int index = 0; index < m_SpSectionList.Length; ++index)
		{
			IndexList.Add(index);
			m_SectionList.Add(NAttribute.None);
		}

		// 보낼 속성
		m_SelectAtt = (NAttribute)Random.Range(1, 7);

		// 출력
		if (m_SpPromoteElement != null)
		{
			// m_SelectAtt was just drawn with Random.Range(1, 7), whose integer form excludes 7,
			// so it is one of the values 1 through 6. Its name picks the sprite.
			m_SpPromoteElement.spriteName = string.Format("elemental_{0}", (m_SelectAtt).ToString());
		}

		// Each pass takes a random free position and removes it, so no sector is assigned twice.
		// Promoted sectors are placed before random ones.
		for (int indexMake = 0; indexMake < IndexMakeAtt; ++indexMake)
		{
			if (IndexList.Count > 1)
			{
				SelectIndex = Random.Range(0, IndexList.Count);

			}
			else
			{
				SelectIndex = 0;
			}
				
			m_SectionList[IndexList[SelectIndex]] = m_SelectAtt;
				
			IndexList.RemoveAt(SelectIndex);
		}

		// The random-attribute sectors come from the positions still free, and each one gets any
		// value from 1 to 6 except m_SelectAtt.
		for (int indexMake = 0; indexMake < IndexMakeRandAtt; ++indexMake)
		{
			if (IndexList.Count > 1)
			{
				SelectIndex = Random.Range(0, IndexList.Count);

			}
			else
			{
				SelectIndex = 0;
			}

			m_SectionList[IndexList[SelectIndex]] = GetAttributeRand(m_SelectAtt);
			IndexList.RemoveAt(SelectIndex);
		}

		// UI 설정
		for (int i = 0; i < m_SectionList.Count; ++i)
		{
			// Sectors left as None show the empty rune. The rest show the sprite named after their
			// attribute.
			if(null == m_SpSectionList[i])
			{
				continue;
			}

			if(NAttribute.None == m_SectionList[i])
			{
				m_SpSectionList[i].spriteName = "voidRune";
			}
			else
			{
				m_SpSectionList[i].spriteName = string.Format("elemental_{0}", (m_SectionList[i]).ToString());
			}
		}
	}

	/// <summary>
	/// Builds the list of attribute values 1 to 6 without exceptAtt, leaving five choices when
	/// exceptAtt is in that range, and returns one picked uniformly.
	/// </summary>
	private NAttribute GetAttributeRand(NAttribute exceptAtt)
	{
		List<NAttribute> attList = new List<NAttribute>();
		for(int i = 1; i < 7; ++i)
		{
			NAttribute att = (NAttribute)i;
			if( att == exceptAtt)
			{
				continue;
			}
			attList.Add(att);
		}

		return attList[Random.Range(0, attList.Count)];
	}

	/// <summary>
	/// Announces the pending reward names in one notice, joined by ", ". It then shows a message
	/// for result code 1 or 2 (code 3 shows nothing extra) and re-syncs the level toggles to
	/// UserData2.
	/// </summary>
	public void OnNotify_Roulette()
	{
		string rewardText = string.Empty;
		
		if(null != m_PresentReward1)
		{
			rewardText += m_PresentReward1.GetItemNameNS();
			m_PresentReward1 = null;
		}

		if(null != m_PresentReward2)
		{
			if(false == string.IsNullOrEmpty(rewardText))
			{
				rewardText += ", ";
			}
			rewardText += m_PresentReward2.GetItemNameNS();
			m_PresentReward2 = null;
		}

		if (false == string.IsNullOrEmpty(rewardText))
		{
			NNotice.OpenNotice(string.Format(NUtil.Localize("Format_Hero_Get_Con_1"), rewardText));
		}

		
		NetEventInfo eventInfo = null;

		if (NEventInven.sm_Instance)
		{
			eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.RouletteGame);
		}

		if (null != eventInfo)
		{
			switch (eventInfo.UserData3)
			{
				case 1:		// 당첨됨 - 지정 속성
					{
						NRewardNotice.OpenNotice(NUtil.Localize("Tag_Event_Roulette_Promote"));
						break;
					}
				case 2:		// 꽝
					{
						NNotice.OpenNotice(NUtil.Localize("Tag_Event_Roulette_Nothing"));
						break;
					}
				case 3:		// 당첨됨 - 랜덤 속성
					{
						break;
					}
			}

			// UI 초기화
			for (int indexLevel = 0; indexLevel < m_TgLevelList.Length; ++indexLevel)
			{
				if (m_TgLevelList[indexLevel] == null)
				{
					continue;
				}
				m_TgLevelList[indexLevel].value = false;
			}

			// Uses the same level n to toggle n-1 mapping as SetRouletteTable.
			if (m_TgLevelList != null && (eventInfo.UserData2 - 1) >= 0 && (eventInfo.UserData2 - 1) < m_TgLevelList.Length)
			{
				m_TgLevelList[eventInfo.UserData2 - 1].value = true;
			}
		}

	}

	#region ROULETTE_START
	public void OnClick_Roulette()
	{
		// A new spin leaves reward state, so the following UpdateGui shows a spin result.
		m_IsRewardState = false;
		// 룰렛이 돌아가는 경우
		if (m_TwRot != null && m_TwRot.enabled == true)
		{
			return;
		}
		
		NetEventInfo eventInfo = null;
		if (NEventInven.sm_Instance)
		{
			eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.RouletteGame);
		}
		
		if(null == eventInfo)
		{
			return;
		}

		// At least 1 in UserData1 is needed; otherwise a no-ticket message is shown.
		if(1 > eventInfo.UserData1)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Event_Roulette_No_Ticket"));
			return;
		}

		// Blocks spinning once the level has reached the number of reward slots shown.
		if(m_MaxLevel <= eventInfo.UserData2)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Event_Roulette_Max"));
			return;
		}

		// The first spin keeps the table built on load. Later spins rebuild it for the current
		// level before the request, so the result spin searches the table the player sees.
		if (false == m_FirstRoulette)
		{
			m_FirstRoulette = true;
		}
		else
		{
			this.SetRouletteTable(eventInfo.UserData2);
		}
		
		// Passes this page to the session's roulette request.
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_EventRoulette(this));
	}
	#endregion

	#region GET_REWARD
	/// <summary>
	/// Claiming requires a level above 0 and goes through a yes/no box that calls GetReward by its
	/// method name, so renaming GetReward must also change that string.
	/// </summary>
	public void OnClick_GetReward()
	{
		NetEventInfo eventInfo = null;

		if (NEventInven.sm_Instance)
		{
			eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.RouletteGame);
		}

		if (null == eventInfo)
		{
			return;
		}

		if (0 == eventInfo.UserData2)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Tag_Event_Need_Roulette"));
			return;
		}

		NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Tag_Event_Init_Roulette"), new NEventDelegate(this, "GetReward"), null);
	}

	/// <summary>
	/// Sets reward state before requesting the event clear with UserData4, so the next UpdateGui
	/// redraws the table instead of spinning.
	/// </summary>
	public void GetReward()
	{
		NetEventInfo eventInfo = null;

		if (NEventInven.sm_Instance)
		{
			eventInfo = NEventInven.sm_Instance.GetEnableEvent(NEventType.RouletteGame);
		}

		if (null == eventInfo)
		{
			return;
		}
		
		m_IsRewardState = true;
		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GameEventClear(NEventType.RouletteGame, (int)eventInfo.eventNum, eventInfo.UserData4));
	}

	#endregion
}
