using UnityEngine;

/// <summary>
/// Confirmation dialog that shows the ruby price for skipping to the chosen gate round.
/// </summary>
public class NPanelRoadTrialSkipConfirmDlg : NGuiBase 
{
	public UILabel					m_TxHelpTag;
	public UILabel					m_TxRubyPrice;

	protected override void Start()
	{
		base.Start();

		UpdateRoadTrialSkipConfirmDlg();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	void UpdateRoadTrialSkipConfirmDlg()
	{
		int rouundCnt = NSceneRoadTrialRootGui.sm_Instance.Gate;
		int skipPrice = NSceneRoadTrialRootGui.sm_Instance.GetSkipRuby(rouundCnt);

		if (m_TxHelpTag != null)
		{
			m_TxHelpTag.text = string.Format(NUtil.Localize("Label_RoadTrial_ClearStart"), rouundCnt);
		}

		if (m_TxRubyPrice != null)
		{
			m_TxRubyPrice.text = string.Format("{0}", skipPrice);
		}
	}

	public void OnClick_Skip()
	{
		int gateCnt = NSceneRoadTrialRootGui.sm_Instance.Gate;

		int skipPrice = NSceneRoadTrialRootGui.sm_Instance.GetSkipRuby(gateCnt);
		// The skip is cancelled if the ruby balance check fails. The meaning of the third argument
		// is defined by CheckWealthBalance.
		if (NUserInstance.CheckWealthBalance(WealthType.Ruby, skipPrice, 2) == false)
		{
			return;
		}

		int iChooseStageIndex = NSceneRoadTrialRootGui.sm_Instance.Gate;

		// The skip request is sent before this dialog and the parent skip dialog close.
		NSession.sm_Session.StartCoroutine(
			NSession.sm_Session.Process_RoadTrialSkip(iChooseStageIndex));

		OnClick_Close();

		// RoadTrialInit is cleared first so that closing the parent skip dialog does not show its
		// reset prompt.
		NRoadTrialInven.sm_Instance.RoadTrialInit = false;

		if (NSceneRoadTrialRootGui.sm_Instance.RoadTrialSkipDlg != null)
		{
			NSceneRoadTrialRootGui.sm_Instance.RoadTrialSkipDlg.OnClick_Close();
		}
	}
}
