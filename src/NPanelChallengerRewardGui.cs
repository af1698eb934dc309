/*
 * Builds the result screen after a challenge match. Set_Result first removes any leftover intro or
 * clear dialog and hides the main camera. It then plays win or lose music and fills the timer, LP,
 * honor and reward panels, and finally starts Set_Next. LP figures come from the challenge
 * inventory's current PvpPoint, compared with the stage result's PvpLastPoint to get the change,
 * the tier and the demotion hint. Set_Next may wait, play the tier effect and show a first-join
 * notice before it enables the buttons, which OnClick_RewardNext requires before returning to the
 * previous stage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NPanelChallengerRewardGui : NPanelRewardGui
{
	#region Constants
	#endregion

	#region Member Variables
	public UISprite m_GroupEmblem;
	public UILabel m_TierNum;
	public GameObject m_PvpWin;
	public GameObject m_PvpLose;
	public UILabel m_PvpLastPoint;
	public NUINumberCounter m_PvpAddPoint;
	public UILabel m_NextGradeRemainPoint;
	public UILabel m_PvpSerialWin;
	public UILabel m_HonorPoint;
	public GameObject m_BgPvpWin;
	public GameObject m_BgPvpLose;
	public GameObject m_Degradation;
	public GameObject m_RewardInfo;
	public AudioClip m_WinSound;
	public AudioClip m_LoseSound;
	#endregion

	#region Init Functions
	#endregion

	#region Update
	#endregion

	#region ETC Methods
	protected override void Set_Result( )
	{
		// 혹시 모를 인트로 GUI 삭제
		if(NPanelChallengeIntroGui.sm_Instance)
			Destroy(NPanelChallengeIntroGui.sm_Instance.gameObject);

		// 혹시 모를 승/패 GUI 삭제
		if(NPanelGameClearGui.sm_Instance!=null) NPanelGameClearGui.sm_Instance.OnClick_Close();

		if(NGameManager.sm_GameManager && NGameManager.sm_GameManager.m_MainCamera!=null)
			NGameManager.sm_GameManager.m_MainCamera.gameObject.SetActive(false);

		// In friend matches the reward info block is hidden.
		if(NGameManager.sm_GameManager.GetGameMode()==NGameMode.PvPFriend && m_RewardInfo!=null)
		{
			m_RewardInfo.SetActive(false);
		}

		if( NStageInstance.sm_Instance.ResultGameData.Success )
			NAudioManager.sm_Instance.PlayMusic( m_WinSound );
		else
			NAudioManager.sm_Instance.PlayMusic( m_LoseSound );
		
		Set_GameTimerGui();
		Set_PvpPointGui();
		Set_RewardHonorGui();
		// The reward list and Set_Next run as coroutines, so this method returns before either
		// finishes.
		StartCoroutine(Set_RewardListGui());
	
		StartCoroutine(Set_Next());
	}

	/// <summary>
	/// LP is read from the challenge inventory; with no inventory, both LP and the change stay 0.
	/// The change is current LP minus the result's PvpLastPoint. For example, 1250 now and 1200
	/// before gives +50, shown in green with a plus sign, while a drop to 1180 gives -20 in red
	/// with no prefix.
	/// </summary>
	protected virtual void Set_PvpPointGui()
	{
		uint lastLP = 0;
		int diffLP = 0;
		if( NStageInstance.sm_Instance.ResultGameData.Success )
		{
			if(m_PvpWin!=null) m_PvpWin.SetActive(true);
			if(m_PvpLose!=null) m_PvpLose.SetActive(false);
			if(m_BgPvpWin!=null) m_BgPvpWin.SetActive(true);
			if(m_BgPvpLose!=null) m_BgPvpLose.SetActive(false);
		}
		else
		{
			if(m_PvpWin!=null) m_PvpWin.SetActive(false);
			if(m_PvpLose!=null) m_PvpLose.SetActive(true);
			if(m_BgPvpWin!=null) m_BgPvpWin.SetActive(false);
			if(m_BgPvpLose!=null) m_BgPvpLose.SetActive(true);
		}

		if(NChallengeInven.sm_Instance!=null)
		{
			lastLP = NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;
			if(NStageInstance.sm_Instance!=null && NStageInstance.sm_Instance.ResultGameData!=null)
				diffLP = (int)lastLP - (int)NStageInstance.sm_Instance.ResultGameData.PvpLastPoint;
		}

		if(m_PvpLastPoint!=null) m_PvpLastPoint.text = string.Format("{0}", lastLP);
		if(m_PvpAddPoint!=null)
		{
			m_PvpAddPoint.m_Bracket = true;
			m_PvpAddPoint.m_Prefix = string.Empty;
			if(diffLP>0) {
				m_PvpAddPoint.m_Prefix = "+";
				m_PvpAddPoint.Label.color = Color.green;
			} else if(diffLP<0) {
				m_PvpAddPoint.Label.color = Color.red;
			}
			m_PvpAddPoint.Number = diffLP;
			m_PvpAddPoint.SetText("0");
		}

		Tier		nTier			= NDataManager.FindPvpTierByLP(lastLP);
		TierGroup	nTierGroup		= NDataManager.FindPvpTierGroupByLP(lastLP);

		string	stTierGroupSprName	= string.Empty;
		string	stTierGroupSprRes	= string.Empty;
		NPvpInfo.GetTierNames(nTierGroup, nTier, out stTierGroupSprName, out stTierGroupSprRes);

		if(m_GroupEmblem!=null) m_GroupEmblem.spriteName = stTierGroupSprName;
		if(m_TierNum!=null)
		{
			int iTierNum = NPvpInfo.ConvertTierNum(nTier);
			// A tier number of 0 hides the label, though its text is still set.
			m_TierNum.gameObject.SetActive(iTierNum!=0);
			m_TierNum.text = iTierNum.ToString();
		}

		// 다음 등급 까지 남은 LP 점수
		if(m_NextGradeRemainPoint!=null)
		{
			// Below Silver_5 the next tier's point threshold is looked up, and from Silver_5
			// upward a dash is shown instead.
			if( (int)nTier < (int)Tier.Silver_5)
			{
				// Uses the next Tier enum value's threshold, and the remainder is clamped at 0.
				// For example, a threshold of 1300 with 1250 LP shows 50.
				Tier tmpTier = nTier+1;
				int nextLPPoint = NDataManager.sm_Instance.FindPvpLpPointForTier(tmpTier);
				int diffLPPoint = nextLPPoint - (int)lastLP;
				if( diffLPPoint < 0)
					diffLPPoint = 0;
				m_NextGradeRemainPoint.text = diffLPPoint.ToString();
			}
			else
			{
				m_NextGradeRemainPoint.text = "-";
			}
		}

		// The streak stays 0 when the inventory is missing, as lastLP does above.
		uint	SuccessiveWinCnt		= NChallengeInven.sm_Instance!=null ? NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveWinCount : 0;

		if(m_PvpSerialWin!=null) m_PvpSerialWin.text = string.Format("{0}", SuccessiveWinCnt);

		// 강등 알림
		if( m_Degradation )
		{
			// The hint is hidden first, so it only appears when the conditions below hold for this
			// result.
			m_Degradation.SetActive(false);
			int currentTierAccumulatePoint = NDataManager.sm_Instance.FindPvpLpPointForTier( nTier );
			// The demotion hint shows only when all four hold: points at or below the current
			// tier's threshold, group Silver or higher, tier Brons_3 or higher, and at least 4
			// losses in a row.
			if(	lastLP <= (uint)currentTierAccumulatePoint &&
				nTierGroup >= TierGroup.Silver &&
				nTier >= Tier.Brons_3 &&
				NChallengeInven.sm_Instance.m_PvpInfo.m_SuccessiveLoseCount >= 4)
			{
				m_Degradation.SetActive(true);
			}
		}
   }

    /// <summary>
    /// Friend matches show the buttons at once. Otherwise, when the current group is Silver or
    /// higher and the tier value is above 0, a wait of m_WaitNextView is added if the tier changed,
    /// and the tier effect starts. A first group join adds another wait and a notice. Every path
    /// that reaches the end enables the buttons.
    /// </summary>
    protected override IEnumerator Set_Next( )
	{
		if(NGameManager.sm_GameManager.GetGameMode()==NGameMode.PvPFriend)
		{
			SetActive_ButtonContainer(true);
			yield break;
		}

		// 이전 티어 - 이겨서 승급가능성, 지거나 비겨서는 강등 가능성
		if( NStageInstance.sm_Instance != null && NStageInstance.sm_Instance.ResultGameData != null )
		{
			if(NChallengeInven.sm_Instance!=null)
			{
				uint last_point					= NStageInstance.sm_Instance.ResultGameData.PvpLastPoint;
				Boolean is_fist_join			= NStageInstance.sm_Instance.ResultGameData.IsFistTierGroupJoin;
				uint current_point				= NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;

				Tier last_tier					= NDataManager.FindPvpTierByLP(last_point);
				Tier current_tier				= NDataManager.FindPvpTierByLP(current_point);
				TierGroup current_group			= NDataManager.FindPvpTierGroupByLP(current_point);

				string tier_name = "";

				// A tier number of 3 gives the localized group name followed by 3; a tier number
				// of 0 gives the group name alone.
				if( NPvpInfo.ConvertTierNum(current_tier) > 0 )
					tier_name = string.Format( "{0} {1}", NUtil.Localize(string.Format("TierGroup_{0}",current_group)), NPvpInfo.ConvertTierNum(current_tier));
				else
					tier_name = NUtil.Localize(string.Format("TierGroup_{0}",current_group));

				if( current_group >= TierGroup.Silver && (int)current_tier > 0 )
				{
					if( last_tier != current_tier )
					{
						yield return new WaitForSeconds(m_WaitNextView);
					}

					if( NChallengeInven.sm_Instance != null )
						StartCoroutine(NChallengeInven.sm_Instance.PlayTierEffect(0.0f, true));

					if( is_fist_join )
					{
						yield return new WaitForSeconds(m_WaitNextView);

						string message_format	= NUtil.Localize("FormatFirstTierGroupJoin");
						string message			= tier_name;

						// If the localized format is empty, the bare tier name is the message.
						if( !string.IsNullOrEmpty(message_format) )
							message	= string.Format( message_format, tier_name );

						NNotice.OpenNotice( message );
					}
				}
			}
		}

		SetActive_ButtonContainer(true);
	}

	/// <summary>
	/// The honor gain is current Honor minus the result's HonorLastPoint, floored at 0. For
	/// example, 540 now and 500 before shows 540 followed by +40 in the green color code.
	/// </summary>
	public void Set_RewardHonorGui()
	{
		if(m_HonorPoint && NStageInstance.sm_Instance!=null && NUserInstance.sm_Instance!=null)
		{
			int diffHonor = (int)NUserInstance.sm_Instance.Honor - (int)NStageInstance.sm_Instance.ResultGameData.HonorLastPoint;
			if(diffHonor < 0)
				diffHonor = 0;
			m_HonorPoint.text = string.Format("{0}([00FF00FF]+{1})", NUserInstance.sm_Instance.Honor, diffHonor);
		}
	}

	public override void OnClick_RewardNext()
	{
		// This only acts while the button container is active, so taps before Set_Next enables it
		// are ignored.
		if( m_ButtonContainer && m_ButtonContainer.gameObject.active )
		{
			if(NGameManager.sm_GameManager!=null)
				NGameManager.sm_GameManager.ChangePreStage();
		}
	}

	#endregion
}
