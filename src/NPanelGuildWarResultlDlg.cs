/*
 * Shows the outcome of a finished guild war. Assigning a non-null ResultInfo calls UpdateGui.
 * UpdateGui first blanks every label and hides both backgrounds through InitGui. It then fills in
 * the title, message, gold, personal damage and rank, league points, win streak and the points
 * still needed for the next tier. Finally it passes the member ranking and the reward id to the
 * child widgets. OnClick_Reward asks the session to claim the reward only while the result shows
 * it as unclaimed.
 */
using UnityEngine;

public class NPanelGuildWarResultlDlg : NGuiBase
{
	public static NPanelGuildWarResultlDlg sm_Instance;
	
	protected NetGuildWarResult m_resultInfo;
	public NetGuildWarResult ResultInfo {
		get {
			return m_resultInfo;
		}
		// Assigning null stores it but leaves the screen unchanged; any other value redraws the
		// screen at once.
		set {
			m_resultInfo = value;
			if (m_resultInfo != null) {
				UpdateGui ();
			}
		}
	}
	
	public NGuildWarMemberRankGui 		m_GuildWarMemberRankGui;
	public NGuildWarMemberRewardGui 	m_GuildWarMemberRewardGui;
	public NGuildInfoGui				m_GuildInfo;
	
	public UILabel m_lbGuildWarResultTitle;
	public UILabel m_lbGuildWarResult;
	public UILabel m_lbGuildGold;
	public UILabel m_lbGuildContributiveness;
	public UILabel m_lbWinPoint;
	public UILabel m_lbWinningStreak;
	public UILabel m_lbNextTier;
	
	public GameObject m_LoseBg;
	public GameObject m_WinBg;
	
	private void Awake()
	{
		sm_Instance = this;
	}
	
	protected override void Start ()
	{
		base.Start();
		
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy();
	   	sm_Instance = null;
	}

	public void UpdateGui() 
	{
		InitGui ();
		
		if (m_resultInfo != null) {
			string guildWarResult = NUtil.Localize ("Label_GuildWar_Result_Lose");
			string guildWarResultTitle = NUtil.Localize("LOSE");

			bool isWin = false;
			// Only result 1 counts as a win; any other value shows the losing layout.
			if(m_resultInfo.result == 1)
				isWin = true;

			if(m_WinBg)
				m_WinBg.SetActive(isWin);

			if(m_LoseBg)
				m_LoseBg.SetActive(!isWin);

			if(isWin)
			{
				guildWarResultTitle = NUtil.Localize("Label_GuildWar_Result_Win");
				guildWarResult = NUtil.Localize("Message_GuildWar_Win");
			}
			else
			{
				guildWarResult = NUtil.Localize ("Message_GuildWar_Lose");
			}
			
			if (m_lbGuildWarResultTitle != null) {
				m_lbGuildWarResultTitle.text = guildWarResultTitle;
			}
			
			if (m_lbGuildWarResult) {
				// The localized message is a format string whose {0} gets the enemy guild name.
				m_lbGuildWarResult.text = string.Format(guildWarResult, m_resultInfo.enemy_guild_name);
			}
			if (m_lbGuildGold) {
				m_lbGuildGold.text = NUtil.GetMoneyString (m_resultInfo.gold.ToString ());
			}
			
			// These defaults stay when there is no personal info or the value is not positive:
			// damage "0" and rank "-".
			string damage = "0";
			string myRank = "-";
			if (m_resultInfo.myInfo != null) {
				if (m_resultInfo.myInfo.damage > 0) {
					damage = NUtil.GetMoneyString (m_resultInfo.myInfo.damage.ToString ());
				}
				if(m_resultInfo.myInfo.rank > 0) {
					myRank = m_resultInfo.myInfo.rank.ToString();
				}
			}
			if (m_lbGuildContributiveness) {
				//개인 기여도
				m_lbGuildContributiveness.text = string.Format(NUtil.Localize ("Label_Guild_PersonalPoint_Rank"), damage, myRank);
			}
			if (m_lbWinPoint) {
				m_lbWinPoint.text = NUtil.GetMoneyString (m_resultInfo.guild_war_lp.ToString ());;
			}
			
			NGuildInstance apGuildInst = null;
			if (NGuildInven.sm_Instance != null)
				apGuildInst = NGuildInven.sm_Instance.MyGuildInst;
			
			if (m_lbWinningStreak && apGuildInst != null) {
				m_lbWinningStreak.text = apGuildInst.BaseInfo.guild_war_successive_win_count.ToString();
			}
			if (m_lbNextTier != null && m_GuildInfo != null) {

				// Runs before the tier and tier point fields below are read.
				m_GuildInfo.UpdateGui_GuildInfomation();

				string nextTierPoint = "-";
				// Champion has no next tier and keeps "-". For other tiers, the gap to the next
				// tier's threshold is shown, clamped at zero. For example, a threshold of 1200
				// with 950 points shows 250, and with 1300 points shows 0.
				if(m_GuildInfo.GuildTire < Tier.Champion)
				{
					Tier nextTier = m_GuildInfo.GuildTire + 1;
					int guildTierPoint = (int)m_GuildInfo.GuildTirePoint;
					int needPoint = NDataManager.sm_Instance.FindPvpLpPointForTier(nextTier);
					int retPoint = needPoint - guildTierPoint;
					
					if(retPoint < 0) retPoint = 0;
					nextTierPoint = retPoint.ToString();
				}
				
				// 다음 티어 까지 LP
				m_lbNextTier.text = nextTierPoint;
			}

			// 길드원 순위
			m_GuildWarMemberRankGui.UpdateRankList(m_resultInfo.member_rank);

			// 보상
			int rewardID = 0;
			// When there is no personal info, reward id 0 is passed.
			if(m_resultInfo.myInfo != null)
				rewardID = (int)m_resultInfo.myInfo.reward_id;
			m_GuildWarMemberRewardGui.UpdateRewardData(rewardID);
			
		}
	}
	
	/// <summary>
	/// Clears everything UpdateGui writes, so a value from an earlier result never stays on screen.
	/// Both backgrounds stay hidden until the result decides which one to show.
	/// </summary>
	public void InitGui()
	{
		if (m_lbGuildWarResultTitle)
			m_lbGuildWarResultTitle.text = string.Empty;
		if (m_lbGuildWarResult)
			m_lbGuildWarResult.text = string.Empty;
		if (m_lbGuildGold)
			m_lbGuildGold.text = string.Empty;
		if (m_lbGuildContributiveness)
			m_lbGuildContributiveness.text = string.Empty;
		if (m_lbWinPoint)
			m_lbWinPoint.text = string.Empty;
		if (m_lbWinningStreak)
			m_lbWinningStreak.text = string.Empty;
		if (m_lbNextTier)
			m_lbNextTier.text = string.Empty;

		if (m_LoseBg)
			m_LoseBg.SetActive(false);
		if (m_WinBg)
			m_WinBg.SetActive(false);

	}
	
	public void OnClick_Reward()
	{
		if (m_resultInfo != null && m_resultInfo.myInfo != null) {
			// The claim request, carrying this war's guild_war_seq, is sent only when
			// is_get_reward is 0; any other value shows the already-claimed message.
			if (m_resultInfo.myInfo.is_get_reward == 0) {
				if (NSession.sm_Session != null) {
					NSession.sm_Session.StartCoroutine (NSession.sm_Session.process_GuildWarReward (m_resultInfo.guild_war_seq));
				}
			} else {
				NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Lobby_Menu_Guild"), NUtil.Localize ("Message_GuildWar_Result_RewardAlreadyErr"));
			}
		} else {
			// Reached when there is no result or no personal info.
			NOkMessageBox.OpenMessageBox (NUtil.Localize ("Label_Lobby_Menu_Guild"), NUtil.Localize ("Message_GuildWar_Result_RewardErr"));
		}
	}
}
