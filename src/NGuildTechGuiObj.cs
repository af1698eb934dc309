/*
 * Shows one guild laboratory as a list entry with its name and level, icon, current and next stat
 * rows, a research progress bar with a countdown, and the develop, assist and shortcut buttons.
 * Assigning LabInfo redraws everything through UpdateGuildTechGuiObj, and Start does the same once
 * after hiding the bar. While the bar is shown, Update refreshes the countdown about once a
 * second. When the countdown reaches zero, the entry sets the lab to Normal locally and asks the
 * guild inventory to reload that lab. The click handlers check lab state, guild permission and the
 * Castle level before opening the develop, assist, training or skill dialogs or sending a research
 * cancel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameLoad;

public class NGuildTechGuiObj : MonoBehaviour
{
	public UILabel	m_TxTechName = null;
	public UISprite	m_SpTechPic = null;
	public UISlider	m_SlReserch = null;		// 연구 진행 게이지
	public UILabel	m_TxReserch = null;		// 연구 남은시간 텍스트
	/// <summary>
	/// Collects unscaled seconds so Update recomputes the countdown only once per second; entering
	/// the Research state sets it to 1 so the first tick runs on the next frame.
	/// </summary>
	protected float	m_ReserchProcTime = 0f;

	public UIToggle	m_TgSelected = null;	// 선택 여부	
	public GameObject m_BtnShotcut = null;
	public GameObject[] m_ShotCutImg = null;
	public GameObject m_BtnDev = null;	// 개발 버튼
	public GameObject m_BtnAssi = null;	// 도움 버튼
	public UIGrid	m_OptionGrid = null;
	public GameObject m_OptionPrefab = null;

	public GameObject m_StateObj = null;
	public UILabel	m_StateText = null;

	NetGuildLabInfo m_LabInfo = null;
	/// <summary>
	/// The setter redraws immediately; assigning null leaves the old visuals in place because
	/// UpdateGuildTechGuiObj returns early on null.
	/// </summary>
	public NetGuildLabInfo LabInfo {
		get { return m_LabInfo; }
		set {
			m_LabInfo = value;

			UpdateGuildTechGuiObj();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// With the bar hidden, Update does nothing until UpdateGuildTechGuiObj finds the lab in
		// Research and shows the bar.
		if(m_SlReserch != null)
			m_SlReserch.gameObject.SetActive(false);

		UpdateGuildTechGuiObj();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The bar's active state doubles as the flag that research is running.
		if(m_LabInfo != null && m_SlReserch != null && m_SlReserch.gameObject.active)
		{
			// Unscaled time keeps the countdown moving even when Time.timeScale is changed or set
			// to zero.
			m_ReserchProcTime += Time.unscaledDeltaTime;
			if(1f <= m_ReserchProcTime)
			{
				m_ReserchProcTime = 0f;
				// Server time is used when a session exists so that the countdown is measured
				// against the same clock as labResearchDate; the local clock is only a fallback.
				DateTime curTime = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
				TimeSpan diffTime = m_LabInfo.labResearchDate - curTime;

				if(m_TxReserch)
				{
					// 연구 남은시간 텍스트 12:10:12
					m_TxReserch.text = NUtil.GetTimeString(diffTime);
                }
				
				if(diffTime.TotalSeconds <= 0) // 연구 진행 완료 이지만 늦게 와도 인벤 프로토콜 날라와서 처리됨
				{
					// Setting the state to Normal and redrawing takes the default branch, which
					// hides the bar and so stops further ticks; the request below then reloads
					// this lab.
					m_LabInfo.labState = NGuildLabState.Normal;
					UpdateGuildTechGuiObj();

					// 길드 정보 갱신
					if(NGuildInven.sm_Instance)
					{
						NGuildInven.sm_Instance.Request_GuildLabInfo(true, m_LabInfo.labType);
                    }
					return;
				}

				// 계속 진행 중
				int nNecessaryTime = 0;
				// The duration is the one for the level being researched: with labLevel 2, level 3
				// takes 3 × MUL + BASE minutes, and Castle uses its own pair of constants.
				int nNextLv = m_LabInfo.labLevel + 1;
				if(m_LabInfo.labType == NGuildLaboratory.Castle)
				{
					nNecessaryTime = nNextLv * NConstantsCS.GuildDefine.CASTLE_DEVELOP_MUL_MIN + NConstantsCS.GuildDefine.CASTLE_DEVELOP_BASE_MIN; // 분단위
				}
				else
				{
					nNecessaryTime = nNextLv * NConstantsCS.GuildDefine.DEVELOP_MUL_MIN + NConstantsCS.GuildDefine.DEVELOP_BASE_MIN; // 분단위
				}

				// Only the end date is stored, so the start is rebuilt by subtracting the
				// duration; progress is elapsed minutes over total minutes, e.g. a 60-minute
				// research with 15 minutes left gives 45 / 60 = 0.75.
				DateTime startTime = m_LabInfo.labResearchDate.Subtract(new TimeSpan(0, nNecessaryTime, 0));
				TimeSpan passedTime = curTime - startTime;
				double passed = passedTime.TotalMinutes / nNecessaryTime;

				// The clamp keeps the bar within 0 to 1 when the clock or the level constants
				// disagree with the stored end date.
				m_SlReserch.value = Mathf.Clamp((float)passed, 0f, 1f);
			}
		}
	}

	/// <summary>
	/// Rebuilds every visual from m_LabInfo and finishes with a switch on labState that decides
	/// which of the bar, the develop button and the assist button are shown.
	/// </summary>
	void UpdateGuildTechGuiObj()
	{
		if(m_LabInfo == null)
			return;

		Color spColor = Color.white;

		// Only Training and Skill labs get a shortcut button; the two ShotCutImg entries pick the
		// icon for each of them.
		bool active = m_LabInfo.labType == NGuildLaboratory.Training || m_LabInfo.labType == NGuildLaboratory.Skill;

        if (m_BtnShotcut != null) m_BtnShotcut.SetActive(active);

		if(m_ShotCutImg != null && m_ShotCutImg.Length >= 2)
		{
			if(m_ShotCutImg[0] != null)
				m_ShotCutImg[0].SetActive(m_LabInfo.labType == NGuildLaboratory.Training);
			if(m_ShotCutImg[1] != null)
				m_ShotCutImg[1].SetActive(m_LabInfo.labType == NGuildLaboratory.Skill);
		}

		// 진행 중,완료는 이후 로컬에서 별도 체크 해야됨
		string strLvNName = string.Empty;
		// Level 0 means not yet built, so the "Lv." prefix is dropped; the localization key is
		// made from the enum name, e.g. GuildLaboratory_Castle.
		if(m_LabInfo.labLevel > 0)
			strLvNName = string.Format("Lv.{0} {1}", m_LabInfo.labLevel, NUtil.Localize(string.Format("GuildLaboratory_{0}", m_LabInfo.labType.ToString())));
		else
			strLvNName = NUtil.Localize(string.Format("GuildLaboratory_{0}", m_LabInfo.labType.ToString()));

		if(m_TxTechName != null)
			m_TxTechName.text = strLvNName;

		if(m_SpTechPic != null)
		{
			// The sprite name is taken directly from the lab type's enum name.
			m_SpTechPic.spriteName = m_LabInfo.labType.ToString();
			m_SpTechPic.color = spColor;
		}

		// Option
		if(m_OptionGrid != null && m_OptionPrefab != null)
		{
			// Option rows are pooled: every child is deactivated, inactive ones are reused, and a
			// new instance is added only when none is free, so repeated redraws do not grow the
			// grid and leftover rows stay hidden.
			NGuiBase.UnActiveChild(m_OptionGrid);
			List<LapOption> listOpt = GetLabOption();

			for(int i=0; i<listOpt.Count; ++i)
			{
				GameObject optObj = NGuiBase.GetUnActiveChild(m_OptionGrid);
				if(optObj == null)
				{
                    optObj = NGuiBase.AddChild(m_OptionGrid.gameObject, m_OptionPrefab, false);
				}

				if(optObj == null)
					continue;

                optObj.SetActive(true);
					
				NGuildTechOptionGui optGui = optObj.GetComponent<NGuildTechOptionGui>();
				if(optGui == null)
				{
					// A child without the option component is hidden again, and that option is not
					// shown.
					optObj.SetActive(false);
					continue;
				}

				optGui.UpdateGui(listOpt[i].current, listOpt[i].next);
			}

			m_OptionGrid.Reposition();
		}

		switch(m_LabInfo.labState)
		{
			// Every state other than Research, Normal included, lands here: the bar is hidden,
			// develop is offered unless the lab is at max level, and the state label appears only
			// for level 0.
			default:
				bool isMaxLv = (NConstantsCS.GuildLaboratory.MAX_LABORATORY_LEVEL <= m_LabInfo.labLevel);
				string strState = string.Empty;
				if(m_LabInfo.labLevel == 0)
				{
					strState = NUtil.Localize("GuildLaboratory_Undeveloped");
				}

				if(m_SlReserch != null) m_SlReserch.gameObject.SetActive(false);
                if (m_BtnDev != null) m_BtnDev.SetActive(!isMaxLv);
                if (m_BtnAssi != null) m_BtnAssi.SetActive(false);

				if(m_StateObj != null) m_StateObj.SetActive(!string.IsNullOrEmpty(strState));
				if(m_StateText != null) m_StateText.text = strState;

				return;
            // Research swaps the develop button for assist and labels the state as opening for
            // level 0 or rank-up otherwise; the countdown text is blank until the first tick.
            case NGuildLabState.Research:
				bool isResearch = true;
				string strRetState = m_LabInfo.labLevel == 0 ? NUtil.Localize("GuildLaboratory_Opeing") : NUtil.Localize("GuildLaboratory_RankUp");

				if(m_SlReserch != null) m_SlReserch.gameObject.SetActive(true);
				if(m_TxReserch != null) m_TxReserch.text = string.Empty;
                if (m_BtnDev != null) m_BtnDev.SetActive(!isResearch);
                if (m_BtnAssi != null) m_BtnAssi.SetActive(isResearch);

				// Forces Update to fill in the countdown on the next frame rather than one second
				// later.
				m_ReserchProcTime = 1f;
				if(m_StateObj != null) m_StateObj.SetActive(!string.IsNullOrEmpty(strRetState));
				if(m_StateText != null) m_StateText.text = strRetState;
				return;
		}

	}

	/// <summary>
	/// One stat row; next stays null at max level, which makes the row hide its arrow and next
	/// value.
	/// </summary>
	public class LapOption
	{
		public string current = null;
		public string next = null;
	}
	/// <summary>
	/// Builds the stat rows for the lab type: Castle gets member cap and building level limit,
	/// Training gets trainee count and experience per time, and Skill gets skill level; other types
	/// return an empty list and show no rows.
	/// </summary>
	List<LapOption> GetLabOption()
	{
		List<LapOption> retList = new List<LapOption>();

		// 보너스 알려줌
		bool isMaxLv = (NConstantsCS.GuildLaboratory.MAX_LABORATORY_LEVEL <= m_LabInfo.labLevel);
		switch(m_LabInfo.labType)
		{
            case NGuildLaboratory.Castle:    {
					LapOption opt = new LapOption();
					string strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Number"), NGuildInven.GetLabAbility_Castle_MaxGuildMember(m_LabInfo.labLevel));
					opt.current = string.Format("{0}{1}", NUtil.Localize("LAB_ABILITY_Castle_Member"), strNumber);
					if(!isMaxLv)
					{
						// The level is cast to ushort, which is the argument type the
						// GetLabAbility lookups take here.
						ushort nextLv = (ushort)(m_LabInfo.labLevel + 1);
						strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Number"), NGuildInven.GetLabAbility_Castle_MaxGuildMember(nextLv));
						opt.next = strNumber;
					}
					retList.Add(opt);
				}

				{
					LapOption opt = new LapOption();
					string strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Level"), NGuildInven.GetLabAbility_Castle_Building(m_LabInfo.labLevel));
					opt.current = string.Format("{0}{1}", NUtil.Localize("LAB_ABILITY_Castle_OtherLab"), strNumber);
					if(!isMaxLv)
					{
						ushort nextLv = (ushort)(m_LabInfo.labLevel + 1);
						strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Level"), NGuildInven.GetLabAbility_Castle_Building(nextLv));
						opt.next = strNumber;
					}
					retList.Add(opt);
				}
                return retList;
            case NGuildLaboratory.Training: {
					LapOption opt = new LapOption();
					string strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Number"), NGuildInven.GetLabAbility_Training_TrainMemberCnt(m_LabInfo.labLevel));
					opt.current = string.Format("{0}{1}", NUtil.Localize("LAB_ABILITY_Training_Number"), strNumber);
					if(!isMaxLv)
					{
						ushort nextLv = (ushort)(m_LabInfo.labLevel + 1);
						strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Number"), NGuildInven.GetLabAbility_Training_TrainMemberCnt(nextLv));
						opt.next = strNumber;
					}
					retList.Add(opt);
				}

				{
					LapOption opt = new LapOption();
                    // The experience value is shown as a bare number, without the Number or Level
                    // format used by the other rows.
                    string strNumber = NGuildInven.GetLabAbility_Training_ExpPerTime(m_LabInfo.labLevel).ToString();
					opt.current = string.Format("{0}{1}", NUtil.Localize("LAB_ABILITY_Training_Exp"), strNumber);
					if(!isMaxLv)
					{
						ushort nextLv = (ushort)(m_LabInfo.labLevel + 1);
                        strNumber = NGuildInven.GetLabAbility_Training_ExpPerTime(nextLv).ToString();
						opt.next = strNumber;
					}
					retList.Add(opt);
				}
				return retList;
		    case NGuildLaboratory.Shop:     break;
            case NGuildLaboratory.Dungeon:  break;
            case NGuildLaboratory.Skill:    {
					LapOption opt = new LapOption();
					string strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Level"), NGuildInven.GetLabAbility_Skill_SkillLevel(m_LabInfo.labLevel));
					opt.current = string.Format("{0}{1}", NUtil.Localize("LAB_ABILITY_Skill_Level"), strNumber);
					if(!isMaxLv)
					{
						ushort nextLv = (ushort)(m_LabInfo.labLevel + 1);
						strNumber = string.Format(NUtil.Localize("LAB_ABILITY_Level"), NGuildInven.GetLabAbility_Skill_SkillLevel(nextLv));
						opt.next = strNumber;
					}
					retList.Add(opt);
				}
                return retList;
		    case NGuildLaboratory.Door:     break;
            case NGuildLaboratory.Tower:    break;
            case NGuildLaboratory.Wall:     break;
            case NGuildLaboratory.Room:     break;
        }

		return retList;
	}

	public void OnClick_SelectLab()
	{
		if(m_LabInfo == null)
			return;

		// Lab types with no content show a coming soon notice instead of being selected.
		switch(m_LabInfo.labType)
		{
			case NGuildLaboratory.Shop:
			case NGuildLaboratory.Dungeon:
			case NGuildLaboratory.Door:
			case NGuildLaboratory.Tower:
			case NGuildLaboratory.Wall:
			case NGuildLaboratory.Room:
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_ComingSoon"));
				return;
		}

		if(NGuildTechGui.sm_Instance != null)
		{
			NGuildTechGui.sm_Instance.SelectGuildTechGui(m_LabInfo.labType);
		}
	}

	bool CanDevelop()
	{
		// 길드 건물(Castle) 이외에 개발할 경우 체크
		if(m_LabInfo.labType != NGuildLaboratory.Castle && NGuildInven.sm_Instance != null)
		{
			int castleLv = 0;
			NetGuildLabInfo castLab = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Castle);
			if(castLab != null) castleLv = castLab.labLevel;

			int nNeedCastleLv = NGuildInven.GetLabAbility_Castle_Building((ushort)castleLv);

			if(m_LabInfo.labLevel < nNeedCastleLv)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Runs its checks in this order: the lab must be Normal, the player needs Laboratory
	/// authority, no other non-Castle lab may be researching, and the next level must not exceed
	/// the Castle's building limit; only then does it open the develop dialog.
	/// </summary>
	public void OnClick_Dev()
	{
		if(m_LabInfo.labState != NGuildLabState.Normal)
			return;

		if(NGuildInven.sm_Instance != null && !NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Laboratory))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"));
			return;
		}

		// 길드 건물(Castle) 이외에 연구 멈춤 상태 체크 : 백단에서 체크는 하지만 처리 안해주기 때문에 체크해줌
		if(m_LabInfo.labType != NGuildLaboratory.Castle && NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildLabInfo != null)
		{
			// Castle is skipped in this scan, so Castle research runs alongside the others, while
			// only one non-Castle lab can research at a time.
			for(int i=0; i<NGuildInven.sm_Instance.GuildLabInfo.Count; ++i)
			{
				NetGuildLabInfo labInf = NGuildInven.sm_Instance.GuildLabInfo[i];
				if(labInf == null || labInf.labType == NGuildLaboratory.Castle)
					continue;

				if(labInf.labState == NGuildLabState.Research)
				{
					string labName = string.Empty;
					if(labInf.labLevel > 0)
						labName = string.Format("Lv.{0} {1}", labInf.labLevel, NUtil.Localize(string.Format("GuildLaboratory_{0}", labInf.labType.ToString())));
					else
						labName = NUtil.Localize(string.Format("GuildLaboratory_{0}", labInf.labType.ToString()));

					NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), 
						string.Format(NUtil.Localize("LAB_Possible_After_Comp"), labName));
					return;
				}
			}
		}

		// Castle 연구와 1레벨 차이가 나면 오픈 불가. 2칸 이상 차이나면 보낼 필요없음
		if(m_LabInfo.labType != NGuildLaboratory.Castle && NGuildInven.sm_Instance != null)
		{
			// castleLv holds the building level limit granted by the Castle's level, or 0 when
			// there is no Castle record; with a limit of 3, a level 3 lab is blocked because level
			// 4 exceeds it.
			int castleLv = 0;
			NetGuildLabInfo castLab = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Castle);
			if(castLab != null)
				castleLv = NGuildInven.GetLabAbility_Castle_Building(castLab.labLevel);

			if((m_LabInfo.labLevel+1) > castleLv)
			{
				string strMsg = string.Format(NUtil.Localize("LAB_Need_Research"), castleLv+1,
					NUtil.Localize(string.Format("GuildLaboratory_{0}", NGuildLaboratory.Castle.ToString())));
		
				NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), strMsg);
				return;
			}
		}


		// Opens only when no develop dialog exists yet, so repeated clicks do not stack copies;
		// the dialog gets this lab's info.
		if(NPanelGuildTechDevelopDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
		{
            GameObject panelGo = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTechDevelopDlg.prefab", CachingType.Mortality_LoadStep);
			if(panelGo != null)
			{
				NPanelGuildTechDevelopDlg panel = panelGo.GetComponent<NPanelGuildTechDevelopDlg>();
				if(panel != null)
				{
					panel.GuildLabInfo = m_LabInfo;
				}
			}
		}
	}

	/// <summary>
	/// Checks permission, then asks Yes/No; the confirm callback finds SendLabDevelopCancel by its
	/// method name, so renaming that method breaks the cancel.
	/// </summary>
	public void OnClick_DevCancle()
	{
		if(NGuildInven.sm_Instance != null && !NGuildInven.sm_Instance.HaveAuthority(NGuildAuthority.Laboratory))
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("ERROR_GUILD_PERMISSION"));
			return;
		}

		// 취소 팝업
		if(m_LabInfo.labState == NGuildLabState.Research)
		{
			// The message names the level being researched, which is labLevel + 1.
			string strMsg = string.Format(NUtil.Localize("LAB_Dev_Cancel_Warring"), m_LabInfo.labLevel+1, NUtil.Localize(string.Format("GuildLaboratory_{0}", m_LabInfo.labType.ToString())));

			NMessageBoxYesNo.OpenMessageBoxYesNo(strMsg, new NEventDelegate(this, "SendLabDevelopCancel"));
        }
	}

	public void SendLabDevelopCancel()
	{
		// The state is checked again because the research may have finished while the popup was
		// open.
		if(m_LabInfo.labState == NGuildLabState.Research)
		{
			if(NSession.sm_Session)
			{
				// The coroutine runs on the session object, not on this entry.
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildLabResearchCancel(m_LabInfo.labType));
			}
		}
	}

	public void OnClick_Assist()
	{
		// Same single-instance pattern as the develop dialog, passing this lab's info to the
		// assist dialog.
		if(NPanelGuildLabAssistDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
		{
            GameObject panelGo = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildLabAssistDlg.prefab", CachingType.Mortality_LoadStep);
			if(panelGo != null)
			{
				NPanelGuildLabAssistDlg panel = panelGo.GetComponent<NPanelGuildLabAssistDlg>();
				if(panel != null)
				{
					panel.GuildLabInfo = m_LabInfo;
				}
			}
		}
	}

	/// <summary>
	/// Opens the Training or Skill dialog, matching the two types that show the shortcut button;
	/// every other type does nothing.
	/// </summary>
	public void OnClick_ShotCut()
	{
		switch(m_LabInfo.labType)
		{
			case NGuildLaboratory.Castle:
				break;
			case NGuildLaboratory.Training:
				if(NGuildManager.sm_Instance != null)
				{
                    NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTrainingDlg.prefab", CachingType.Mortality_LoadStep);
				}
				break;
			case NGuildLaboratory.Shop:
			case NGuildLaboratory.Dungeon:
				break;
			case NGuildLaboratory.Skill:
				if(NGuildManager.sm_Instance != null)
				{
                    NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildSkillLabDlg.prefab", CachingType.Mortality_LoadStep);
				}
				break;
			case NGuildLaboratory.Door:
			case NGuildLaboratory.Tower:
			case NGuildLaboratory.Wall:
			case NGuildLaboratory.Room:
				break;
		}
	}

}
