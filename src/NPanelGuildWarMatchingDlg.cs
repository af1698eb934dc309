/*
 * Lets a guild master start or cancel guild war matchmaking. Start calls UpdateGuildWarMatchingDlg
 * once. That method shows either the begin or the cancel controls, depending on whether the
 * player's guild is already in the Matching state. It also greys out both buttons for non-masters
 * and shows the matching cost next to the guild's gold. The click handlers check permission and
 * guild again, start the matching or cancel coroutine on the session, and close the dialog without
 * waiting for the result.
 */
using UnityEngine;

public class NPanelGuildWarMatchingDlg : NGuiBase
{
	public static NPanelGuildWarMatchingDlg sm_Instance = null;

	public GameObject		m_MatchingObj;
	public GameObject		m_MatchingCancleObj;
	public GameObject		m_MatchFrame;
	public GameObject		m_MatchCancleFrame;
	public UISprite 		m_BtnMatchingBegin;
	public UISprite 		m_BtnMatchingCancle;
	public UILabel			m_TxMatchingGold;
	public UILabel			m_TxGuildGold;

	//-----------------------------------------------------------
	//-----------------------------------------------------------
	// Use this for initialization
	protected virtual void Awake()
	{
		sm_Instance = this;
	}
	
	// Use this for initialization
	protected override void Start() 
	{
		base.Start();

		UpdateGuildWarMatchingDlg();
	}
	
	// Called when the object is destroyed
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		sm_Instance = null;
	}
	
	private void UpdateGuildWarMatchingDlg()
	{
		NGuildInstance apGuildInst = null;

		if (NGuildInven.sm_Instance != null)
			apGuildInst = NGuildInven.sm_Instance.MyGuildInst;

		if(apGuildInst != null)
		{
			// In Matching, only the cancel object and frame are shown; in any other state, only
			// the begin object and frame.
			if(apGuildInst.War_State == NGuildWarState.Matching)
			{
				if(m_MatchingObj != null) m_MatchingObj.SetActive(false);
				if(m_MatchingCancleObj != null) m_MatchingCancleObj.SetActive(true);
				if(m_MatchFrame != null) m_MatchFrame.SetActive(false);
				if(m_MatchCancleFrame != null) m_MatchCancleFrame.SetActive(true);
			}
			else
			{
				if(m_MatchingObj != null) m_MatchingObj.SetActive(true);
				if(m_MatchingCancleObj != null) m_MatchingCancleObj.SetActive(false);
				if(m_MatchFrame != null) m_MatchFrame.SetActive(true);
				if(m_MatchCancleFrame != null) m_MatchCancleFrame.SetActive(false);
			}
		}
		else
		{
			// Without a guild, both objects are hidden, and the frames keep whatever state they
			// already had.
			if(m_MatchingObj != null) m_MatchingObj.SetActive(false);
			if(m_MatchingCancleObj != null) m_MatchingCancleObj.SetActive(false);
		}

		if(m_BtnMatchingBegin != null)
		{
			// The grey colour only marks the button as unavailable; the real permission check
			// happens in the click handlers.
			if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade == NGuildGrade.Master)
				m_BtnMatchingBegin.color = Color.white;
			else
				m_BtnMatchingBegin.color = Color.gray;
		}

		if(m_BtnMatchingCancle != null)
		{
			if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade == NGuildGrade.Master)
				m_BtnMatchingCancle.color = Color.white;
			else
				m_BtnMatchingCancle.color = Color.gray;
		}

		if(m_TxMatchingGold != null)
		{
			m_TxMatchingGold.text = NUtil.GetMoneyString(NConstantsCS.GuildSetting.GuildWarMatchingCost.ToString());
		}

		if(m_TxGuildGold != null && apGuildInst != null)
		{
			m_TxGuildGold.text = NUtil.GetMoneyString(apGuildInst.Gold.ToString());
		}
	}

	public void OnClick_GuildWarMatching()
	{
		// With no guild inventory this check is skipped, but the guild lookup below then finds
		// nothing, so no request is sent.
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade != NGuildGrade.Master)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.");
			return;
		}

		NGuildInstance apGuildInst = null;
		if (NGuildInven.sm_Instance != null)
			apGuildInst = NGuildInven.sm_Instance.MyGuildInst;

		if(apGuildInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "길드가 없습니다.");
			return;
		}

		// Gold equal to the cost passes. For example, with a cost of 1000, a guild with 999 gold
		// gets the notice and one with 1000 goes ahead.
		if(apGuildInst.Gold < NConstantsCS.GuildSetting.GuildWarMatchingCost)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "길드 자금이 부족합니다.");
			return;
		}

		// The coroutine runs on the session object, so it is not bound to this dialog, which
		// closes right after.
		if(NSession.sm_Session)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarMatching());


		if(sm_Instance)
			sm_Instance.OnClick_Close();
	}

	public void OnClick_GuildWarMatchingCancle()
	{
		if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildGrade != NGuildGrade.Master)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "권한이 없습니다.");
			return;
		}

		NGuildInstance apGuildInst = null;
		if (NGuildInven.sm_Instance != null)
			apGuildInst = NGuildInven.sm_Instance.MyGuildInst;
		
		if(apGuildInst == null)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "길드가 없습니다.");
			return;
		}

		// Unlike matching, cancelling has no gold check before the request.
		if(NSession.sm_Session)
			NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildWarMatchingCancle());

		if(sm_Instance)
			sm_Instance.OnClick_Close();
	}
}
