/*
 * Keeps, as a scene singleton, the state of an automatically repeated game: the selected mode,
 * stop conditions with progress counters, and PvP results. SetRepeatGame clears everything and
 * sets the mode, and callers then add stop options. Update_RepeatGame advances the counters, and
 * IsRepeatGame, IsStopOptionSatisfaction and IsRepeatDoneMessage read them. sm_Instance is set in
 * Awake and cleared in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class NRepeatGameInven : MonoBehaviour
{
	public static NRepeatGameInven	sm_Instance	= null;

	protected NGameMode	m_SeleteGameMode			= NGameMode.None;
	protected List<RepeatStopOption> m_RepeatStopOptions = new List<RepeatStopOption>();
	public List<RepeatPvpResult> m_RepeatPvpResults	= new List<RepeatPvpResult>();

	private bool		m_EnableSkipWealthDlg		= true;

	/// <summary>
	/// True when every option is done, and also when the list is empty, because Find then returns
	/// null.
	/// </summary>
	public bool			IsStopOptionSatisfaction	{ get { return (m_RepeatStopOptions.Find(s => !s.IsDone) == null); } }
	public bool			EnableSkipWealthDlg			{ get { return m_EnableSkipWealthDlg; } set { m_EnableSkipWealthDlg = value; } }

//////////////////////////////////////////////////////////////////////////
	#region 반복 옵션 인스턴스
	public class RepeatStopOption
	{
		public enum StopOption
		{
			None = 0,
			Defeat,				// 패배시
			HeroMaxLevel,		// 영웅 레벨 달성시
			PromotionPvp,		// 승급전 달성시
			DemotionPvp,		// 강등전 달성시
			RepeatCount,		// N회 달성시
			Max
		}

		public StopOption		m_StopOption;
		/// <summary>
		/// Matched with exact string equality in Update_RepeatGame, so the caller must pass the
		/// same seq used when adding.
		/// </summary>
		public string			m_Seq;			// for HeroMaxLevel
		public int				m_Current;		// 현재 값
		public int				m_Target;		// 목표

		/// <summary>
		/// Example: current 3 and target 3 is done; target 0 is done immediately.
		/// </summary>
		public bool				IsDone			{ get { return m_Current >= m_Target; } }
	}
	#endregion

	#region 반복 결과
	public class RepeatPvpResult
	{
		public int master_card;
		public string nick_name;
		public NGameResult result;
	}
	#endregion
//////////////////////////////////////////////////////////////////////////

	private void Awake()
	{
		sm_Instance = this;
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		sm_Instance = null;
	}

	// 초기화 할 필요가 있다면 이 곳을 수정한다.
	public void		Clear()
	{
		StopRepeatGame();
	}

	public void		SetRepeatGame(NGameMode mode)
	{
		StopRepeatGame();
		m_SeleteGameMode = mode;
	}

	public void		StopRepeatGame()
	{
		m_SeleteGameMode = NGameMode.None;
		m_RepeatStopOptions.Clear();
		m_RepeatPvpResults.Clear();
	}

	public void AddStopOption(RepeatStopOption.StopOption opt, uint target)
	{
		AddStopOption(opt, (int)target);
	}

	/// <summary>
	/// Types outside the None to Max range are ignored. Duplicates are stored, but the getters and
	/// Update_RepeatGame use only the first match.
	/// </summary>
	public void AddStopOption(RepeatStopOption.StopOption opt, int target, int current = 0, string seq = "")
	{
		if(opt <= RepeatStopOption.StopOption.None ||
		   opt >= RepeatStopOption.StopOption.Max)	return;
			
		RepeatStopOption	option = new RepeatStopOption();
		option.m_StopOption = opt;
		option.m_Target = target;
		option.m_Current = current;
		option.m_Seq = seq;

		m_RepeatStopOptions.Add(option);
	}

	public int GetStopOptionCurrent(RepeatStopOption.StopOption opt)
	{
		RepeatStopOption		option = m_RepeatStopOptions.Find(s => s.m_StopOption == opt);
		if(option == null)
			return 0;

		return option.m_Current;
	}

	public int GetStopOptionTarget(RepeatStopOption.StopOption opt)
	{
		RepeatStopOption		option = m_RepeatStopOptions.Find(s => s.m_StopOption == opt);
		if(option == null)
			return 0;

		return option.m_Target;
	}

	public void	Update_RepeatGame(RepeatStopOption.StopOption opt, int add_value, string seq = "")
	{
		// Updates are ignored when no mode is selected or no options exist. The counter is clamped
		// at zero: 2 plus -5 gives 0.
		if(m_SeleteGameMode == NGameMode.None || m_RepeatStopOptions.Count <= 0) return;

		RepeatStopOption option = m_RepeatStopOptions.Find(s => s != null && s.m_StopOption == opt && string.Equals(s.m_Seq, seq));
		if(option == null) return;
		option.m_Current += add_value;
		if(option.m_Current < 0) option.m_Current = 0;
	}

	public void Add_RepeatPvpResults(int card_index, string nick_name, NGameResult result)
	{
		RepeatPvpResult		tmp_pvp_result = new RepeatPvpResult();
		tmp_pvp_result.master_card = card_index;
		tmp_pvp_result.nick_name = nick_name;
		tmp_pvp_result.result = result;
		m_RepeatPvpResults.Add(tmp_pvp_result);
	}

	// 반복게임이 실행중인가
	public bool IsRepeatGame(NGameMode eMode)
	{
		// A mode counts as repeating only while it is the selected mode and has at least one stop
		// option.
		if(m_SeleteGameMode == NGameMode.None) return false;
		return (m_SeleteGameMode == eMode && m_RepeatStopOptions.Count > 0);
	}

	public bool IsRepeatDoneMessage(NGameMode eMode, out string message)
	{
		message = string.Empty;
		if(eMode == NGameMode.None && m_SeleteGameMode != eMode) return false;
		if(m_RepeatStopOptions.Count <= 0) return false;

		RepeatStopOption	option	= null;
		// Among the done options, the one with the lowest enum value wins, so Defeat outranks
		// RepeatCount when both are met.
		for(int i = 0; i < m_RepeatStopOptions.Count; ++i)
		{
			if(m_RepeatStopOptions[i] == null)
				continue;
			if(!m_RepeatStopOptions[i].IsDone)
				continue;
			if(option == null)
				option = m_RepeatStopOptions[i];
			if(option != m_RepeatStopOptions[i] && option.m_StopOption > m_RepeatStopOptions[i].m_StopOption)
				option = m_RepeatStopOptions[i];
		}

		// The message is empty when no option is done.
		message = OptionMessage(option);
		return (option == null);
	}

	/// <summary>
	/// HeroMaxLevel yields an empty string when the card named by m_Seq is not found, and so do
	/// types without a case.
	/// </summary>
	public string OptionMessage(RepeatStopOption option)
	{
		if(option == null)
			return string.Empty;

		string		message		= string.Empty;
		switch(option.m_StopOption)
		{
		case RepeatStopOption.StopOption.Defeat:
			message = string.Format(NUtil.Localize("Message_EndlessBattle_StopOption_Defeat"), option.m_Target);
			break;
		case RepeatStopOption.StopOption.HeroMaxLevel:
			NCardInstance		card_inst = null;
			if(NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
			{
				card_inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(option.m_Seq);
			}
			if(card_inst != null)
			{
				message = string.Format(NUtil.Localize("Message_EndlessBattle_StopOption_HeroMaxLevel"), card_inst.GetCardName());
			}
			break;

		case RepeatStopOption.StopOption.PromotionPvp:
			message = NUtil.Localize("Message_EndlessBattle_StopOption_PromotionPvp");
			break;

		case RepeatStopOption.StopOption.DemotionPvp:
			message = NUtil.Localize("Message_EndlessBattle_StopOption_DemotionPvp");
			break;

		case RepeatStopOption.StopOption.RepeatCount:
			message = string.Format(NUtil.Localize("Message_EndlessBattle_StopOption_RepeatCount"), option.m_Target);
			break;
		}

		return message;
	}
}
