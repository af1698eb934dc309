/*
 * Fills the road-trial info panel from two shared singletons. UpdateGui reads NRoadTrialInven for
 * the best round, current round and remaining resets. It also asks NCardTroopInven for the
 * road-trial troop and draws the deck through UpdateGuiByTroopsInfo only when that request call
 * does not return true. UpdateGuiByTroopsInfo clones the card widget under each icon parent on its
 * first run with a loaded troop dictionary, then puts each deck card into the widget for its slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class NRoadTrialInfoGui : MonoBehaviour
{
	public static NRoadTrialInfoGui sm_Instance = null;

	public GameObject m_objIcon;
	public GameObject[] m_wgtIcon;

	public UILabel m_TxBestRound;
	public UILabel m_TxCurRound;
	public UILabel m_TxRemainResetCount;

	/// <summary>
	/// This list stays empty until UpdateGuiByTroopsInfo first gets past its null checks, and a
	/// Count of 0 is what triggers the cloning.
	/// </summary>
	protected List<NUpdateCardInstInfo> m_UpdateCardInfo = new List<NUpdateCardInstInfo>();

	protected virtual void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	protected virtual void Start ()
	{
	}

	//
	// OnDestroy is called when the object become destroyed
	//
	protected virtual void OnDestroy()
	{
		sm_Instance = null;
	}

	// 카드 슬롯 그려주기
	public void UpdateGuiByTroopsInfo()
	{
		if (null == NCardTroopInven.sm_Instance ||
			null == NCardTroopInven.sm_Instance.TroopDic)
		{
			return;
		}

		// 덱 초기화
		if (m_UpdateCardInfo.Count == 0 && null != m_wgtIcon && null != m_objIcon)
		{
			for (int i=0; i<m_wgtIcon.Length; ++i)
			{
				GameObject dupObj = NGuiBase.AddChild(m_wgtIcon[i], m_objIcon, false);
				if (dupObj != null)
				{
					NUpdateCardInstInfo cardInfo = dupObj.GetComponent<NUpdateCardInstInfo>();
					if (cardInfo != null)
					{
						m_UpdateCardInfo.Add(cardInfo);
					}
			
					dupObj.SetActive(false); // 클릭시 on 
				}
			}
		}

		// 카드 그려주기
		List<NCardInstance> cardInstanceList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
		if (null != cardInstanceList && null != m_UpdateCardInfo)
		{
			for (int i=0; i < m_UpdateCardInfo.Count; ++i)
			{
				int target_slot = i + 1; // 슬롯 시작은 1 부터 

				// Widget i shows the card in road-trial slot i + 1 of troop 1; widgets whose slot
				// is empty are not hidden again here.
				NCardInstance findInstance = cardInstanceList.Find(s => (s.GetDeckSlotPos(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1) == target_slot));
									
				if (findInstance != null)
				{
					m_UpdateCardInfo[i].gameObject.SetActive(true);
					m_UpdateCardInfo[i].Card_Inst = findInstance;
				}
			}
		}
	}

	public void UpdateGui()
	{
		// 로드트라이얼 정보 
		if (null == NRoadTrialInven.sm_Instance)
		{
			Debug.LogError("NRoadTrialInfoGui UpdateGui NRoadTrialInven.sm_Instance is null");
			return;
		}

		if (null == NRoadTrialInven.sm_Instance.RoadTrialInfo)
		{
			Debug.LogError("NRoadTrialInfoGui UpdateGui NRoadTrialInven.sm_Instance.RoadTrialInfo is null");
			return;
		}

		// 카드 정보 요청
		if (null != NCardTroopInven.sm_Instance &&
			true != NCardTroopInven.sm_Instance.Request_TroopsInfo(TroopType.Troop_RoadTrial))
		{
			UpdateGuiByTroopsInfo();
		}

		// 베스트 라운드
		if (m_TxBestRound != null)
		{
			m_TxBestRound.text = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearMaxIndex.ToString();
		}

		// 현재 클리어를 못함 현재 클리어만큼 출력 
		if (m_TxCurRound != null)
		{
			m_TxCurRound.text = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex.ToString();
		}

		// 초기화 남은 횟수
		if (m_TxRemainResetCount != null)
		{
			// Remaining resets are the free allowance plus the ruby allowance minus initCount,
			// e.g. allowances of 1 and 2 with initCount 1 display 2.
			m_TxRemainResetCount.text = (NConstantsCS.RoadTrialDefine.MAX_INIT_COUNT + NConstantsCS.RoadTrialDefine.MAX_INIT_RUBY_COUNT - NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount).ToString();
		}
	}
}
