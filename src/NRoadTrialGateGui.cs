/*
 * Shows one gate on the road-trial map. UpdateRoadTrialGateGui stores the 1-based gate number,
 * sets the localized name, and toggles the open and closed objects from the shared
 * stageClearIndex. OnClick_GateInfo uses the stored number to decide whether to open the gate
 * info.
 */
using UnityEngine;

public class NRoadTrialGateGui : MonoBehaviour
{
	public GameObject m_OpenObj;
	public GameObject m_CloseObj;
	
	public UILabel m_TxGateName;

	private int m_Gate = 0;
	public int Gate
	{
		get { return m_Gate; }
	}

	// Use this for initialization
	void Start ()
	{
	}

	public void UpdateRoadTrialGateGui(int gateDepth)
	{
		m_Gate = gateDepth + 1; // 실제 얼마나 왔는지 표시하기 위해서 

		// 게이트명
		if (m_TxGateName != null)
		{
			m_TxGateName.text = string.Format(NUtil.Localize("Fomat_RoadTrial_Gate"), gateDepth + 1);
		}

		if (null != NRoadTrialInven.sm_Instance && null != NRoadTrialInven.sm_Instance.RoadTrialInfo)
		{
			// 현재 클리어 게이트 보다 상위 게이트 라면?
			if (NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex <= gateDepth)
			{
				if (m_OpenObj != null)
				{
					m_OpenObj.SetActive(true);
				}
	
				if (m_CloseObj != null)
				{
					m_CloseObj.SetActive(false);
				}
			}
			else
			{
				if (m_OpenObj != null)
				{
					m_OpenObj.SetActive(false);
				}
	
				if (m_CloseObj != null)
				{
					m_CloseObj.SetActive(true);
				}
			}
		}
	}

	public void OnClick_GateInfo()
	{
		if (null != NRoadTrialInven.sm_Instance && null != NRoadTrialInven.sm_Instance.RoadTrialInfo)
		{
			// 현재 클리어 게이트 보다 상위 게이트 라면?
			if (NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearMaxIndex >= m_Gate &&
				NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex < m_Gate)
			{
				// 정보창 출력
				if (null != NSceneRoadTrialRootGui.sm_Instance)
				{
					NSceneRoadTrialRootGui.sm_Instance.OpenGateInfo(m_Gate);
				}
			}
		}
	}
}
