/*
 * Battle HUD for challenge matches. At Start it initializes both team HP panels, shows the tier
 * emblem and number for the player and the opponent, hides the tactical toggle, and only then runs
 * the base Start. The auto-skill button is replaced by a notice, and the timer counts down against
 * the PvP limit.
 */
using UnityEngine;

public class NSceneChallengeGameRootGui : NSceneGameRootGui
{
	#region Member Variables
	public NChallengeTeamHpGui m_PvpTeamHpGui_L;
	public NChallengeTeamHpGui m_PvpTeamHpGui_R;	

	public UISprite m_MyChallengeEmblem;
	public UILabel m_MyChallengeTierNum;

	public UISprite m_EnemyChallengeEmblem;
	public UILabel m_EnemyChallengeTierNum;

	public UILabel m_TimeLabel;
	#endregion

	#region Unity Method
	protected override void Start()
	{
		if(m_PvpTeamHpGui_L!=null) m_PvpTeamHpGui_L.Init();
		if(m_PvpTeamHpGui_R!=null) m_PvpTeamHpGui_R.Init();

		if(NChallengeInven.sm_Instance != null)
		{
			// 내 정보 갱신
			if( NUserInstance.sm_Instance!= null && NChallengeInven.sm_Instance.m_PvpInfo != null )
			{				
				uint		iLP				= NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;

				// Tier and group are both derived from the same LP value, the same way as for the
				// opponent below.
				Tier		nTier			= NDataManager.FindPvpTierByLP(iLP);
				TierGroup	nTierGroup		= NDataManager.FindPvpTierGroupByLP(iLP);

				string	stTierGroupSprName	= string.Empty;
				string	stTierGroupSprRes	= string.Empty;
				NPvpInfo.GetTierNames(nTierGroup, nTier, out stTierGroupSprName, out stTierGroupSprRes);

				if(m_MyChallengeEmblem!=null) m_MyChallengeEmblem.spriteName = stTierGroupSprName;
				if(m_MyChallengeTierNum!=null)
				{
					int iTierNum = NPvpInfo.ConvertTierNum( nTier );
					m_MyChallengeTierNum.gameObject.SetActive(iTierNum!=0);
					m_MyChallengeTierNum.text = iTierNum.ToString();
				}
			}

			// 상대 정보 갱신
			if( NChallengeInven.sm_Instance.m_PvpEnemyInfo!= null )
			{
				uint		iLP				= NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_PvpPoint;

				Tier		nTier			= NDataManager.FindPvpTierByLP(iLP);
				TierGroup	nTierGroup		= NDataManager.FindPvpTierGroupByLP(iLP);

				string	stTierGroupSprName	= string.Empty;
				string	stTierGroupSprRes	= string.Empty;
				NPvpInfo.GetTierNames(nTierGroup, nTier, out stTierGroupSprName, out stTierGroupSprRes);

				if(m_EnemyChallengeEmblem!=null) m_EnemyChallengeEmblem.spriteName = stTierGroupSprName;
				if(m_EnemyChallengeTierNum!=null)
				{
					int iTierNum = NPvpInfo.ConvertTierNum( nTier );
					m_EnemyChallengeTierNum.gameObject.SetActive(iTierNum!=0);
					m_EnemyChallengeTierNum.text = iTierNum.ToString();
				}
			}
		}

		if(m_TgTactical != null)
		{
			m_TgTactical.gameObject.SetActive(false);
		}

		base.Start();
	}
    #endregion

    #region Member Methods
	/// <summary>
	/// Tapping auto only opens a notice box; the base behavior is not called.
	/// </summary>
	public override void OnClick_AutoSkill()
	{
		NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Challange_BtnAuto"));
	}

	/// <summary>
	/// The auto-skill sprite is shown unconditionally, whatever the toggle state.
	/// </summary>
	public override void UpdateAutoToggle()
	{
		if( m_SpriteAutoSkill )
			m_SpriteAutoSkill.gameObject.SetActive(true);
	}

	/// <summary>
	/// Elapsed time at or past the limit yields 0. For example, if the limit were 180 s, 65.4 s
	/// elapsed would leave 114.6 s, shown as 01:54. Only minutes and seconds are printed, so any
	/// hours are dropped.
	/// </summary>
	public override void SetTime(float fTime)
	{
		System.TimeSpan timeSpan;

		double	dRemainTime	= 0;
		if( fTime <= NConstantsCS.Pvp.PVP_GAME_LIMIT_TIME )
			dRemainTime = NConstantsCS.Pvp.PVP_GAME_LIMIT_TIME - fTime;

		if( dRemainTime < 0 )
			dRemainTime = 0;

		timeSpan = System.TimeSpan.FromSeconds( dRemainTime );

		if( m_TimeLabel != null )
			m_TimeLabel.text = string.Format("{0}:{1}",timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
	}
	#endregion
}
