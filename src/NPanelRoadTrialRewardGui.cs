using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result screen for a road trial battle. It shows the round, the earned rewards or a failure
/// message, and the squad icons, and it revives defeated members.
/// </summary>
public class NPanelRoadTrialRewardGui : NPanelRewardGui
{
	public NPanelRoadTrialRewardDlg		m_RoadTrialRewardDlg;
	public GameObject					m_objIcon;
	public GameObject[]					m_wgtIcon;
	public UILabel						m_TxRound;
	public UILabel						m_TxResult;
	public AudioClip					m_WinSound;
	public AudioClip					m_LoseSound;

	protected List<NUpdateCardInstInfo> m_UpdateCardInfo = new List<NUpdateCardInstInfo>();

	protected override void Set_Result()
	{
		base.Set_Result();

		if (NStageInstance.sm_Instance.ResultGameData.Success)
		{
			if (NAudioManager.sm_Instance != null && m_WinSound != null)
			{
				NAudioManager.sm_Instance.PlayMusic(m_WinSound);
			}

			// On a win the shown round is the number of stages cleared. On a loss it is the round
			// that was failed, which is that number plus one.
			int roundCnt = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex;

			if (m_TxRound != null)
			{
				m_TxRound.text = roundCnt.ToString();
			}
			if (m_TxResult != null)
			{
				m_TxResult.gameObject.SetActive(false);
			}	
					
			if (m_RoadTrialRewardDlg != null && m_RoadTrialRewardDlg.mGrid != null)
			{
				m_RoadTrialRewardDlg.mGrid.gameObject.SetActive(true);
			}

			if (m_RoadTrialRewardDlg != null)
			{
				m_RoadTrialRewardDlg.UpdateRoadTrialRewardDlg();
			}
		}
		else
		{
			if (NAudioManager.sm_Instance != null && m_LoseSound != null)
			{
				NAudioManager.sm_Instance.PlayMusic(m_LoseSound);
			}

			int nextRoundCnt = NRoadTrialInven.sm_Instance.RoadTrialInfo.stageClearIndex + 1;
			if (m_TxRound != null)
			{
				m_TxRound.text = nextRoundCnt.ToString();
			}
			if (m_TxResult != null)
			{
				m_TxResult.gameObject.SetActive(true);
				m_TxResult.text = string.Format(NUtil.Localize("Label_RoadTrial_Reward_Fail"), nextRoundCnt);
			}

			if (m_RoadTrialRewardDlg != null && m_RoadTrialRewardDlg.mGrid != null)
			{
				m_RoadTrialRewardDlg.mGrid.gameObject.SetActive(false);
			}
		}

		if (NDeckManager.sm_Instance != null && m_wgtIcon != null && m_objIcon != null)
		{
			List<NPlayer> players = NDeckManager.sm_Instance.GetPlayerList();
            for (int i = 0; i < players.Count; ++i)
            {
                NPlayer player = players[i];
                if (player == null || player.CardInst == null)
                    continue;

                // The deck slot position is 1-based. Any slot outside the m_wgtIcon range is
                // skipped.
                int deckIndex = player.CardInst.GetDeckSlotPos(TroopType.Troop_RoadTrial) - 1;
				if (deckIndex < 0 || deckIndex >= m_wgtIcon.Length || m_wgtIcon[deckIndex] == null)
				{
					continue;
				}

				GameObject goItem = NGuiBase.AddChild(m_wgtIcon[deckIndex], m_objIcon, false);

				NUpdateCardInstInfo updateCardInstInfo = goItem.GetComponent<NUpdateCardInstInfo>();

				if (updateCardInstInfo != null)
				{
					updateCardInstInfo.Card_Inst = player.CardInst;
					updateCardInstInfo.SetShowHpMana(true);
				}

				// 부활
				if(player.CardInst.BaseInfo.road_trial_hp_rate == 0)
				{
					if(NCardTroopInven.sm_Instance != null)
						ProcTroopCardChange(player.CardInst, TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
				}
            }
		}

        // A second pass over the stored deck also covers defeated cards that have no player object
        // in the battle.
        List<NCardInstance> listCardInst = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
        List<NPlayer> player_List = NDeckManager.sm_Instance.GetPlayerList();

        for (int i = 0; i < listCardInst.Count; ++i)
        {
            NCardInstance cardInst = listCardInst[i];
            if (cardInst == null)
                continue;

            // 부활
            if (cardInst.BaseInfo.road_trial_hp_rate == 0)
            {
                ProcTroopCardChange(cardInst, TroopType.Troop_RoadTrial, NTroopsNo.TroopsNo_1);
            }
        }

		SetActive_ButtonContainer(true);
	}

    /// <summary>
    /// The card rejoins the general pool only if it is no longer in any troop of this type.
    /// </summary>
    private void ProcTroopCardChange(NCardInstance srcCardInst, TroopType troopType, NTroopsNo toTroopsNo)
    {
        NCardTroopInven.sm_Instance.TroopDic.Withdraw(srcCardInst, toTroopsNo);
        srcCardInst.BaseInfo.RemoveCardTroopInfo(troopType, toTroopsNo);

        if (srcCardInst.BaseInfo.FindCardTroopInfo(troopType) == null)
        {
            NCardTroopInven.sm_Instance.TroopDic.TroopJoin(srcCardInst);
        }
    }

	public override void OnClick_RewardNext()
	{
		// Continuing works only once the button container has been shown, which is the last step
		// of Set_Result.
		if (m_ButtonContainer != null && m_ButtonContainer.gameObject.activeSelf)
		{
			if (NGameManager.sm_GameManager != null)
			{
				NGameManager.sm_GameManager.ChangePreStage();
			}
		}
	}
}
