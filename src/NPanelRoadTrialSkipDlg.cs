using UnityEngine;

/// <summary>
/// Dialog for choosing to skip to the current gate round or to preview the rewards for doing so.
/// </summary>
public class NPanelRoadTrialSkipDlg : NGuiBase 
{
	public UILabel					m_TxRubyPrice;
	public UILabel					m_TxRoundCnt;

	protected override void Start()
	{
		base.Start();

		UpdateRoadTrialSkipDlg();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	void UpdateRoadTrialSkipDlg()
	{
		int gateCnt = NSceneRoadTrialRootGui.sm_Instance.Gate;
		int skipPrice = NSceneRoadTrialRootGui.sm_Instance.GetSkipRuby(gateCnt);

		if (m_TxRubyPrice != null)
		{
			m_TxRubyPrice.text = string.Format("{0}", skipPrice);
		}

		if (m_TxRoundCnt != null)
		{
			m_TxRoundCnt.text = string.Format("{0}", gateCnt);
		}
	}

	public void OnClick_Clear()
	{
		if (NRoadTrialInven.sm_Instance == null)
		{
			return;
		}

		if (NRoadTrialManager.sm_Instance != null)
		{					
			NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialSkipConfirmDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
		}
	}

	public void OnClick_Reward()
	{
		if (NRoadTrialInven.sm_Instance == null)
		{
			return;
		}

		if (NRoadTrialManager.sm_Instance != null)
		{
			NRoadTrialManager.sm_Instance.PushDialog("bundle/gui/roadTrial/NPanelRoadTrialSkipRewardDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
		}
	}

	public override void OnClick_Close()
	{
		// After a reset, with earlier progress but no stages cleared in this run, closing first
		// asks for confirmation. _RoadTrialSkip runs the actual close.
		if (NRoadTrialInven.sm_Instance != null && NRoadTrialInven.sm_Instance.RoadTrialInfo != null && 
									NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearMaxIndex > 0 &&
									NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex == 0 &&
									NRoadTrialInven.sm_Instance.RoadTrialInfo.initCount > 0 &&
									NRoadTrialInven.sm_Instance.RoadTrialInit)
		{
			NMessageBoxYesNo.OpenMessageBoxYesNo(NUtil.Localize("Message_RoadTrial_Reset_First"),
				   new NEventDelegate(this, "_RoadTrialSkip"), null);

			return;
		}

		base.OnClick_Close();
	}

	public void _RoadTrialSkip()
	{
		base.OnClick_Close();
	}
}
