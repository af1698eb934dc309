/*
 * Scene manager for the road-trial scene. On Start it saves the old current stage in ToSceneStage,
 * marks the current stage as road trial and pushes it on the session's stage stack, then runs
 * tutorial processing. The navigation methods set the target stage and load it unless a screen
 * fade is present.
 */
using UnityEngine;

public class NRoadTrialManager : NManagerBase
{
	public static NRoadTrialManager sm_Instance = null;

	// 현재 단계 이펙트
	public GameObject m_CurGateEffPreFab;
	private GameObject m_CurGateEff;

	protected override void Awake()
	{
		base.Awake();
		sm_Instance = this;
	}
	
	protected override void Start()
	{
		base.Start();

		if (null != NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.CurrentStage;
			NSession.sm_Session.CurrentStage = NSceneStage.SceneStage_RoadTrial;
			NSession.sm_Session.PushSceneStage(NSession.sm_Session.CurrentStage);
		}

		if (null != NUserInstance.sm_Instance)
		{
			NUserInstance.sm_Instance.ProcessTutorial();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}
	
	public void ChangeToPreStage()
	{
		if (IsScreenFadePresent())
		{
			return;
		}

		if (null != NSession.sm_Session)
		{
			NSession.sm_Session.ToSceneStage = NSession.sm_Session.PopSceneStage();
		}

		LoadToSceneStage();
	}

	// 로드 트라이얼 편성
	public void ChangeToRoadTrialDeck()
	{
		if (IsScreenFadePresent())
		{
			return;
		}

		NSession.sm_Session.ToSceneStage = NSceneStage.SceneStage_RoadTrialDeck;
		LoadToSceneStage();
	}

	// 다음 진행할 스테이지 데이터가 있는지
	public bool EnableNextStageData()
	{
		if (null != NRoadTrialInven.sm_Instance)
		{
			// The stage looked up is START_STAGE_INDEX plus stageClearIndex, e.g. with a
			// stageClearIndex of 4 it checks START_STAGE_INDEX + 4.
			int stageId = NConstantsCS.RoadTrialDefine.START_STAGE_INDEX + NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;
			NStageData stageData = NDataManager.sm_Instance.FindStageData(stageId);
			if (stageData != null)
			{
				return true;
			}
		}

		return false;
	}

	// 현재 단계 이펙트 생성
	public GameObject CreateGateEff()
	{
		if (null != m_CurGateEffPreFab)
		{
			// Each call creates a new instance from the prefab; it is null when no prefab is
			// assigned.
			return Instantiate(m_CurGateEffPreFab);
		}
		return null;
	}
}
