/*
 * Runs developer cheat commands typed as chat text on behalf of a commander user.
 * TransformationCommand turns the input into a command with NCheatCommander, then
 * SnatchCommandParam checks and rewrites its parameters through a matching Snatch_ method. The
 * command then either goes to the server through the session's Process_Cheat coroutine or is
 * dispatched locally with Unity's SendMessage to a method named by its eval string; the local
 * handlers here are named command_ plus the command word. Those handlers mostly patch or clear
 * client-side managers so they reload, and report results as chat lines. Toggle commands kept in
 * m_CheatCommands are replayed by RerunToggleCommand through each command's eval_toggle target.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NCheat;

public class NCheatManager : MonoBehaviour
{
	/// <summary>
	/// Singleton reference set in Awake and cleared in OnDestroy; a second instance would overwrite
	/// it, and destroying either one sets it to null.
	/// </summary>
	public static NCheatManager sm_Instance = null;

	static Dictionary<string, int> sm_CommandCodes;

	/// <summary>
	/// Active toggle commands keyed by command word, holding the last accepted command object.
	/// command_GODMODE adds or removes entries, command_gspeed replaces its entry, IsGod and
	/// toggle_gspeed read them, and RerunToggleCommand replays them.
	/// </summary>
	protected Dictionary<string, NCheatCommander.NCheatCommand> m_CheatCommands = new Dictionary<string, NCheatCommander.NCheatCommand>();

	// Use this for initialization
	void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	void Start()
	{

	}

	void OnDestroy()
	{
		// Cleared so that other code checking sm_Instance for null stops reaching a destroyed
		// component.
		sm_Instance = null;
	}

	/// <summary>
	/// Posts a line to the chat window through NChatManager.Add_Chat, stamped with the session's
	/// server time when a session exists and with local time otherwise. The master card index and
	/// chat type are always 1 and 0. Every handler in this class reports its result or error
	/// through here.
	/// </summary>
	public void CheatLogChat(string chat, string nick = "CommanderBot")
	{
		DateTime server_time = (null != NSession.sm_Session) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
		NChatManager.Add_Chat(new tsChatData { nick_name = nick, master_card_index = 1, chat_type = 0, chat = chat, chat_dt = server_time.ToString() }, true);
	}

	/// <summary>
	/// True while the friendly toggle ("god") or, with isFriendly false, the enemy toggle ("devil")
	/// is stored in m_CheatCommands. command_GODMODE adds and removes that entry.
	/// </summary>
	public bool IsGod(bool isFriendly = true)
	{
		string str = isFriendly ? "god" : "devil";
		if(m_CheatCommands.ContainsKey(str))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Re-applies every stored toggle by sending its eval_toggle message. Handlers reached this way
	/// must not add or remove dictionary entries, because a Dictionary enumerator throws when the
	/// collection changes mid-loop.
	/// </summary>
	public void RerunToggleCommand()
	{
		foreach (var elem in m_CheatCommands)
		{
			RunCommand_Toggle(elem.Value);
		}
	}

	/// <summary>
	/// Public entry point for raw input. It returns false when parsing gives no command or
	/// validation posts an error. A true result only means the command was dispatched, not that the
	/// server or local handler succeeded.
	/// </summary>
	public bool TransformationCommand(string input_value)
	{
		return TryCommand(NCheatCommander.TransformationCommand(input_value));
	}

	bool TryCommand(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return false;
		}

		//실행 문제 체크.
		if (!SnatchCommandParam(command))
		{
			return false;
		}

		// A network cheat sends command.transformation to the server. When no session exists the
		// command is dropped silently, but the method still returns true.
		if (command.IsNetCheat)
		{
			if (null != NSession.sm_Session)
			{
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_Cheat(command.transformation));
			}
		}
		else
		{
			RunCommand(command);
		}

		return true;
	}

	/// <summary>
	/// Routes each command word to its Snatch_ method, which returns an empty string on success or
	/// an error message. An error is posted to chat and the result is false. The match is
	/// case-sensitive, so "resetMail" must be typed in that exact case. Words with no case here
	/// have all their parameters cleared and pass with none.
	/// </summary>
	bool SnatchCommandParam(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return false;
		}

		string error_message = string.Empty;

		switch (command.Command)
		{
			case "setlevel":
			case "addexp":
				error_message = Snatch_AccountLevel(command);
				break;

			case "setgold":
				error_message = Snatch_AddWealth(command, WealthType.Gold);
				break;
			case "setcash":
				error_message = Snatch_AddWealth(command, WealthType.Ruby);
				break;
			case "sett":
				error_message = Snatch_AddWealth(command, WealthType.Crystal);
				break;
			case "setd":
				error_message = Snatch_AddWealth(command, WealthType.Dagger);
				break;
			case "setguildgold":
				error_message = Snatch_GuildGold(command);
				break;
			case "glc":
				error_message = Snatch_GuildLabResearchClear(command);
				break;
			case "gsc":
				error_message = Snatch_GuildSkillResearchClear(command);
				break;

			case "openallmap":
			case "compallmap":
			case "gostageclear":
				error_message = Snatch_StageClear(command);
				break;
			case "resetmap":
				// resetmap takes no user input; it always carries the single parameter "0", which
				// command_setstage reads as the stage index to set.
				command.ClearParam();
				command.SetParam("0");
				break;

			case "epicd":
				error_message = Snatch_EpicCharge(command);
				break;

			case "nextq":
				error_message = Snatch_NextQuiest(command);
				break;
			case "addq":
				error_message = Snatch_AddQuest(command);
				break;
			case "compq":
				error_message = Snatch_CompQuest(command);
				break;
			case "inclr":
				error_message = Snatch_InvenClear(command);
				break;
			case "heroexp":
				error_message = Snatch_HeroExp(command);
				break;
			case "getallh":
				error_message = Snatch_GetHeroAll(command);
				break;
			case "additem":
				error_message = Snatch_AddItem(command);
				break;
			case "getalli":
				error_message = Snatch_GetItemAll(command);
				break;

			case "resetMail":
				error_message = Snatch_ResetMail(command);
				break;
			case "posttime":
				error_message = Snatch_PostTime(command);
				break;

			case "warp":
				error_message = Snatch_WarPoint(command);
				break;

			case "god":
			case "devil":
				error_message = Snatch_GODMODE(command);
				break;
			case "gspeed":
				error_message = Snatch_GSpeed(command);
				break;

			case "copen":
				error_message = Snatch_COpen(command);
				break;
			case "creset":
				error_message = Snatch_CReset(command);
				break;

			case "mreset":
				error_message = Snatch_MReset(command);
				break;
			case "sreset":
				error_message = Snatch_SReset(command);
				break;
			case "sd":
				error_message = Snatch_SD(command);
				break;
			case "swarp":
				error_message = Snatch_Swarp(command);
				break;
			case "epicchance":
				error_message = Snatch_EpicChance(command);
				break;

			case "guildmembercontrib":
				error_message = Snatch_GuildMemberContrib(command);
				break;
			case "guildtax":
				error_message = Snatch_GuildTax(command);
				break;

			// Unlisted commands, such as list or nextday, run with an empty parameter list, so any
			// extra words the user typed are discarded.
			default:
				command.ClearParam();
				break;
		}

		if (string.IsNullOrEmpty(error_message))
		{
			return true;
		}

		CheatLogChat(error_message);

		return false;
	}

	/// <summary>
	/// Public path for a command string that has already been transformed. It parses with
	/// NCheatCommand.Parse and goes straight to local dispatch, skipping SnatchCommandParam. Empty
	/// input and parse failures are reported in chat.
	/// </summary>
	public void RunCommand(string transformation)
	{
		if (string.IsNullOrEmpty(transformation))
		{
			CheatLogChat("실행 할 수 없습니다.");
			return;
		}

		NCheatCommander.NCheatCommand command = NCheatCommander.NCheatCommand.Parse(transformation);
		if (null == command)
		{
			CheatLogChat("명령 파서 오류!");
			return;
		}
			
		RunCommand(command);
	}

	/// <summary>
	/// Local execution is silently skipped for non-commander users. SendMessage calls the method
	/// named by command.eval on every component of this GameObject. DontRequireReceiver means an
	/// eval name with no matching method does nothing instead of logging an error.
	/// </summary>
	void RunCommand(NCheatCommander.NCheatCommand command)
	{
		if (!NUserInstance.IsCommander)
		{
			return;
		}

		if (null != command)
		{
			SendMessage(command.eval, command, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Same gate and dispatch as RunCommand, but it targets command.eval_toggle, such as
	/// toggle_gspeed, and is used both for replays and for applying gspeed at once.
	/// </summary>
	void RunCommand_Toggle(NCheatCommander.NCheatCommand command)
	{
		if (!NUserInstance.IsCommander)
		{
			return;
		}

		if (null != command)
		{
			SendMessage(command.eval_toggle, command, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Rewrites parameter 0 as the decimal text of the Int16 that ParamToInt16 returns and drops
	/// any other parameters.
	/// </summary>
	string Snatch_COpen(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		Int16 create_slot = command.ParamToInt16(0);

		command.ClearParam();
		command.SetParam(string.Format("{0}", create_slot));

		return string.Empty;
	}

	/// <summary>
	/// Drops all parameters, so the command goes on with none.
	/// </summary>
	string Snatch_CReset(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		command.ClearParam();

		return string.Empty;
	}

	/// <summary>
	/// Performs no check; the parameters pass through exactly as typed.
	/// </summary>
	string Snatch_MReset(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		return string.Empty;
	}

	/// <summary>
	/// Performs no check; the parameters pass through exactly as typed.
	/// </summary>
	string Snatch_SReset(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		return string.Empty;
	}

	/// <summary>
	/// Parameter 0 is read as Int16 and widened to int, so only values in the Int16 range can come
	/// out of this rewrite.
	/// </summary>
	string Snatch_SD(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int count = command.ParamToInt16(0);
		command.ClearParam();
		command.SetParam(string.Format("{0}", count));

		return string.Empty;
	}

	/// <summary>
	/// Rewrites parameter 0 as the UInt32 that ParamToUInt32 returns.
	/// </summary>
	string Snatch_Swarp(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		uint __epic_score = command.ParamToUInt32(0);

		command.ClearParam();
		command.SetParam(string.Format("{0}", __epic_score));

		return string.Empty;
	}
		
	/// <summary>
	/// Grade must lie between 1 and MaxCardGrade, or the command is rejected. Level and enhance are
	/// capped at their maximums rather than rejected, so a level above MaxCardLevel becomes
	/// MaxCardLevel. The output is always three parameters in the order grade, level, enhance.
	/// </summary>
	string Snatch_GetHeroAll(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		Int16 grade = command.ParamToInt16(0);
		if (grade < 1 || grade > NConstantsCS.Restriction.MaxCardGrade)
		{
			return "없는 등급 영웅입니다.";
		}

		UInt32 level = command.ParamToUInt32(1);
		if (level > NConstantsCS.Restriction.MaxCardLevel)
		{
			level = NConstantsCS.Restriction.MaxCardLevel;
		}

		UInt16 enhance = command.ParamToUInt16(2);
		if (enhance > NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL)
		{
			enhance = NConstantsCS.CardEnhanceDefine.MAX_CARD_ENHANCE_LEVEL;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", grade));
		command.SetParam(string.Format("{0}", level));
		command.SetParam(string.Format("{0}", enhance));

		return string.Empty;
	}
		
	/// <summary>
	/// Grade must lie between 1 and MaxItemGrade. Enhance is capped at MAX_ITEM_ENHANCE_LEVEL. The
	/// output is grade, then enhance.
	/// </summary>
	string Snatch_GetItemAll(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		Int16 grade = command.ParamToInt16(0);
		if (grade < 1 || grade > NConstantsCS.Restriction.MaxItemGrade)
		{
			return "없는 등급 아이템입니다.";
		}

		UInt16 enhance = command.ParamToUInt16(1);
		if (enhance > NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL)
		{
			enhance = NConstantsCS.ItemEnhanceDefine.MAX_ITEM_ENHANCE_LEVEL;
		}
		command.ClearParam();
		command.SetParam(string.Format("{0}", grade));
		command.SetParam(string.Format("{0}", enhance));

		return string.Empty;
	}
		
	/// <summary>
	/// Both the type and the group must be positive. A zero, which may be what an absent or
	/// unparsable parameter reads as, is rejected with its own message.
	/// </summary>
	string Snatch_NextQuiest(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int type = command.ParamToInt32(0);
		if (type <= 0)
		{
			return "알 수 없는 타입";
		}

		int group = command.ParamToInt32(1);
		if (group <= 0)
		{
			return "알 수 없는 그룹";
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", type));
		command.SetParam(string.Format("{0}", group));

		return string.Empty;
	}

	/// <summary>
	/// Accepts a single positive quest id; zero and negatives are rejected.
	/// </summary>
	string Snatch_AddQuest(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}
		int quest = command.ParamToInt32(0);
		if (quest <= 0)
		{
			return "알 수 없는 업적";
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", quest));

		return string.Empty;
	}

	/// <summary>
	/// The quest id must be positive. A negative act count is raised to 0 instead of rejected, so
	/// "compq 7 -3" goes on as "7 0".
	/// </summary>
	string Snatch_CompQuest(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == command)
		{
			return "알 수 없는 명령";
		}
		int quest = command.ParamToInt32(0);
		if (quest <= 0)
		{
			return "알 수 없는 업적";
		}

		int act_count = command.ParamToInt32(1);
		if (act_count < 0)
		{
			act_count = 0;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", quest));
		command.SetParam(string.Format("{0}", act_count));

		return string.Empty;
	}

	/// <summary>
	/// Accepts any value from E_INVEN_ITEM through E_INVEN_ALL inclusive, and the error text lists
	/// the choices. command_inclr treats only specific values in that span, and any other value
	/// there only gets an "unknown inventory" line.
	/// </summary>
	string Snatch_InvenClear(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		Int16 invenType = command.ParamToInt16(0);
		if (invenType < (Int16)eInvenType.E_INVEN_ITEM ||
			invenType > (Int16)eInvenType.E_INVEN_ALL)
		{
			return "알 수 없는 인벤토리, 1:아이템, 2.영웅, 4.모든";
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", invenType));

		return string.Empty;
	}

	/// <summary>
	/// The second value has a floor of 800, so "warp 1500 10" goes on as "1500 800". The first
	/// value passes through unchanged.
	/// </summary>
	string Snatch_WarPoint(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}
		UInt32 war_point = command.ParamToUInt32(0);
		UInt32 act_count = command.ParamToUInt32(1);
		if (act_count < 800u)
		{
			act_count = 800u;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", war_point));
		command.SetParam(string.Format("{0}", act_count));

		return string.Empty;
	}
		
	/// <summary>
	/// Keeps the user's experience between 0 and the experience for MaxUserLevel. For setlevel,
	/// parameter 0 is a target level, with values of 0 or less treated as level 1, and it is
	/// replaced by the experience delta that reaches it. For addexp, a delta that stays in range is
	/// left as typed.
	/// </summary>
	string Snatch_AccountLevel(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NUserInstance.sm_Instance)
		{
			return "유저 정보 없음";
		}

		UInt32 user_exp = NUserInstance.sm_Instance.UserExp;
		Int64 add_exp = command.ParamToInt64(0);

		if (string.Equals(command.Command, "setlevel"))
		{
			if (add_exp <= 0)
			{
				add_exp = 1;
			}

			// An int minus a uint is evaluated as long in C#, so a target below the current
			// experience gives a negative delta instead of wrapping. For example, with 500
			// experience and a target needing 300, the parameter becomes "-200".
			Int32 convert_exp = NDataManager.GetUserLevelExp((int)add_exp);
			add_exp = convert_exp - user_exp;

			command.ClearParam();
			command.SetParam(string.Format("{0}", add_exp));
		}

		// final_exp is computed once, before either correction. With 500 experience, "addexp -900"
		// gives -400, so the parameter becomes "-500" and the experience lands exactly on 0.
		Int64 final_exp = user_exp + add_exp;
		if (final_exp < 0)
		{
			command.ClearParam();
			command.SetParam(string.Format("-{0}", user_exp));
		}
		Int32 limit_exp = NDataManager.GetUserLevelExp((int)NConstantsCS.Restriction.MaxUserLevel);
		// If the total exceeds the experience for the maximum level, the parameter becomes the
		// remaining gap, so the user stops exactly at the cap.
		if (final_exp > limit_exp)
		{
			command.ClearParam();
			command.SetParam(string.Format("{0}", (limit_exp - user_exp)));
		}

		return string.Empty;
	}

	/// <summary>
	/// Reads the current balance for the given wealth type and only corrects a change that would go
	/// below zero; increases are not capped. For example, with 100 gold, "setgold -250" is
	/// rewritten to "-100". SnatchCommandParam only passes Gold, Ruby, Crystal and Dagger.
	/// </summary>
	string Snatch_AddWealth(NCheatCommander.NCheatCommand command, WealthType wealthType)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NUserInstance.sm_Instance)
		{
			return "유저 정보 없음";
		}

		int value = command.ParamToInt32(0);
		Int64 wealth = 0;

		switch (wealthType)
		{
			case WealthType.Gold:
				wealth = NUserInstance.sm_Instance.Gold;
				break;
			case WealthType.Ruby:
				wealth = NUserInstance.sm_Instance.Ruby;
				break;
			case WealthType.Crystal:
				wealth = NUserInstance.sm_Instance.Crystal;
				break;
			case WealthType.Dagger:
				wealth = NUserInstance.sm_Instance.Dagger;
				break;

			case WealthType.Gcrystal:
				wealth = NUserInstance.sm_Instance.GCrystal;
				break;

			case WealthType.Diamond:
				wealth = NUserInstance.sm_Instance.Diamond;
				break;

			case WealthType.LightKey:
				wealth = NUserInstance.sm_Instance.TowerKey;
				break;

			case WealthType.Skull:
				wealth = NUserInstance.sm_Instance.SkulStamina;
				break;

			case WealthType.Honor:
				wealth = NUserInstance.sm_Instance.Honor;
				break;

			// Types not listed above are rejected before any parameter is touched.
			default:
				return "알 수 없는 재화";
		}

		Int64 result = wealth + value;
		if (result < 0)
		{
			command.ClearParam();
			command.SetParam(string.Format("-{0}", wealth));
		}

		return string.Empty;
	}

	/// <summary>
	/// Requires the guild manager and guild membership. A negative amount becomes 0 and is
	/// re-emitted as the only parameter.
	/// </summary>
	string Snatch_GuildGold(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NGuildInven.sm_Instance)
		{
			return "길드 관리자 없음";
		}

		if (!NGuildInven.sm_Instance.ExistGuild)
		{
			return "길드 가입자 아님";
		}

		Int32 add_gold = command.ParamToInt32(0);
		if (add_gold < 0)
		{
			add_gold = 0;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", add_gold));

		return string.Empty;
	}

	/// <summary>
	/// Same guild checks as Snatch_GuildGold. A negative clear count becomes 0.
	/// </summary>
	string Snatch_GuildLabResearchClear(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NGuildInven.sm_Instance)
		{
			return "길드 관리자 없음";
		}

		if (!NGuildInven.sm_Instance.ExistGuild)
		{
			return "길드 가입자 아님";
		}

		int clear_count = command.ParamToInt32(0);
		if (clear_count < 0)
		{
			clear_count = 0;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", clear_count));

		return string.Empty;
	}

	/// <summary>
	/// Same guild checks and negative-to-zero rule as the lab variant; only the command word
	/// differs downstream.
	/// </summary>
	string Snatch_GuildSkillResearchClear(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NGuildInven.sm_Instance)
		{
			return "길드 관리자 없음";
		}

		if (!NGuildInven.sm_Instance.ExistGuild)
		{
			return "길드 가입자 아님";
		}

		int clear_count = command.ParamToInt32(0);
		if (clear_count < 0)
		{
			clear_count = 0;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", clear_count));

		return string.Empty;
	}

	/// <summary>
	/// Requires the epic dungeon manager and an epic index that NDataManager knows. The charge
	/// point is clamped to 0 through 100, so 150 becomes 100 and -5 becomes 0. The output is the
	/// index, then the charge.
	/// </summary>
	string Snatch_EpicCharge(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NCrystalInven.sm_Instance)
		{
			return "에픽던전 관리자 없음";
		}

		Int32 epic_index = command.ParamToInt32(0);
		NEpicDungeonData dungeon_data = NDataManager.sm_Instance.FindEpicDungeonData(epic_index);
		if (null == dungeon_data)
		{
			return "알 수 없는 에픽 던전";
		}

		Int32 charge_point = command.ParamToInt32(1);
		if (charge_point < 0)
		{
			charge_point = 0;
		}
		if (charge_point > 100)
		{
			charge_point = 100;
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", epic_index));
		command.SetParam(string.Format("{0}", charge_point));

		return string.Empty;
	}

	/// <summary>
	/// Resolves a stage record and replaces all parameters with its m_StageIndex. Each path that
	/// finds no record, including a missing data manager, ends in the "stage not found" error.
	/// </summary>
	string Snatch_StageClear(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		NStageData stage_data = null;

		if (null != NDataManager.sm_Instance)
		{
			switch (command.Command)
			{
				case "openallmap":
				case "compallmap":
					int last_stage_index = 0;
					// Walks the worlds from World3 down to World1 and stops at the first one with
					// a positive last Epic stage index. This relies on the enum values for the
					// worlds being ordered and contiguous enough to step with --depth.
					for(NAdvStageDepth depth = NAdvStageDepth.World3; depth >= NAdvStageDepth.World1; --depth)
					{
						last_stage_index = NDataManager.sm_Instance.GetLastStageIndex(depth, NLevelOfDifficulty.Epic);
						if (last_stage_index > 0)
						{
							break;
						}
					}
						
					if (0 != last_stage_index)
					{
						stage_data = NDataManager.sm_Instance.FindStageData(last_stage_index);
					}
					break;

				case "gostageclear":

					// gostageclear chooses the lookup by parameter count. One value is a stage
					// within the user's last adventure world and difficulty. Two values are a
					// chapter and a stage at the last difficulty. Three values add an explicit
					// difficulty. Any other count leaves stage_data null.
					switch (command.param_count)
					{
						case 0:
							return "인자 값 없음";

						case 1:
							int stage = command.ParamToInt32(0);

							NLevelOfDifficulty difficulty = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
							NAdvStageDepth depth = (NAdvStageDepth)NUserInstance.sm_Instance.LastAdvWorld;
							Int32 stage_index = NDataManager.sm_Instance.GetLastStageIndex(stage, difficulty, depth);
							stage_data = NDataManager.sm_Instance.FindStageData(stage_index);
							break;

						case 2:
							int chapter = command.ParamToInt32(0);
							int stage2 = command.ParamToInt32(1);

							NLevelOfDifficulty difficulty2 = (NLevelOfDifficulty)NUserInstance.sm_Instance.LastLevelOfDifficulty;
							stage_data = NDataManager.sm_Instance.FindStageData(chapter, stage2, difficulty2);
							break;

						case 3:
							int chapter3 = command.ParamToInt32(0);
							int stage3 = command.ParamToInt32(1);
							NLevelOfDifficulty difficulty3 = (NLevelOfDifficulty)command.ParamToInt32(2);

							stage_data = NDataManager.sm_Instance.FindStageData(chapter3, stage3, difficulty3);
							break;
					}
					break;
			}
		}

		if (null == stage_data)
		{
			return "스테이지 정보 찾을 수 없음";
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", stage_data.m_StageIndex));

		return string.Empty;
	}
		
	/// <summary>
	/// Rejects unknown items and wealth items. The count is at least 1 and is forced to 1 for items
	/// that are not count items. An enhance level above 0 is converted to enhancement points for
	/// the item's grade, while 0 stays 0. The output is the index, the count and the points.
	/// </summary>
	string Snatch_AddItem(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int itemIndex = command.ParamToInt32(0);

		int count = command.ParamToInt32(1);
		if (count <= 0)
		{
			count = 1;
		}

		UInt16 enhance = command.ParamToUInt16(2);
		if (enhance <= 0)
		{
			enhance = 0;
		}

		NItemData item_data = null;
		if (null != NDataManager.sm_Instance)
		{
			item_data = NDataManager.sm_Instance.FindItemData(itemIndex);
		}

		if (null == item_data)
		{
			return "아이템을 찾을 수 없음";
		}

		if (item_data.IsWealthItem())
		{
			return "재화 아이템은 이명령으로 추가 할 수 없음";
		}
			
		if (!item_data.IsCountItem())
		{
			count = 1;
		}

		UInt32 enhancePoint = 0;
		if (enhance > 0)
		{
			enhancePoint = NItemData.Enhance2EnhancePoint(item_data.m_ItemGrade, enhance);
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", itemIndex));
		command.SetParam(string.Format("{0}", count));
		command.SetParam(string.Format("{0}", enhancePoint));

		return string.Empty;
	}

	/// <summary>
	/// God and devil toggles carry no parameters, so any typed values are dropped.
	/// </summary>
	string Snatch_GODMODE(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}
		command.ClearParam();

		return string.Empty;
	}

	/// <summary>
	/// The game speed must be a positive float, because toggle_gspeed ignores non-positive values.
	/// It is re-emitted as the only parameter.
	/// </summary>
	string Snatch_GSpeed(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		float speed = command.ParamToSingle(0);

		if (speed <= 0.0f)
		{
			return "게임 배속 값 오류";
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", speed));

		return string.Empty;
	}

	/// <summary>
	/// Looks up the hero by sequence number, the number shown by command_showcard. The output keeps
	/// the sequence as parameter 0. A drop below zero becomes "-current", and a rise past the
	/// max-level experience for the card's grade becomes the remaining gap. For example, with 1000
	/// experience, an add of -3000 becomes "-1000".
	/// </summary>
	string Snatch_HeroExp(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		if (null == NCardTroopInven.sm_Instance || null == NCardTroopInven.sm_Instance.TroopDic)
		{
			return "영웅 관리자 없음";
		}

		UInt64 card_seq = command.ParamToUInt64(0);

		var card = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(card_seq);
		if (null == card)
		{
			return "알 수 없는 영웅 아이디";
		}

		int addExp = command.ParamToInt32(1);

		int curExp = card.m_CardExp;
		Int64 finalExp = curExp + addExp;
		if (finalExp < 0)
		{
			command.ClearParam();
			command.SetParam(string.Format("{0}", card_seq));
			command.SetParam(string.Format("-{0}", curExp));
		}
		Int32 limit_exp = NDataManager.GetCardLevelExp((int)NConstantsCS.Restriction.MaxCardLevel, card.GetCardGrade());
		if (finalExp > limit_exp)
		{
			command.ClearParam();
			command.SetParam(string.Format("{0}", card_seq));
			command.SetParam(string.Format("{0}", (limit_exp - curExp)));
		}

		return string.Empty;
	}

	/// <summary>
	/// Accepts only mailbox types 1 through 4. The error message lists the four choices.
	/// </summary>
	string Snatch_ResetMail(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		Int32 post_type = command.ParamToInt32(0);
		if (post_type < 1 || post_type > 4)
		{
			return "인자 확인 필요\n1 선물함\n2 수정조각\n3 명예점수\n4 뽑기권";
		}

		command.ClearParam();
		command.SetParam(string.Format("{0}", post_type));

		return string.Empty;
	}

	/// <summary>
	/// Re-emits parameter 0 as an integer with no range check.
	/// </summary>
	string Snatch_PostTime(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int add_time = command.ParamToInt32(0);

		command.ClearParam();
		command.SetParam(string.Format("{0}", add_time));

		return string.Empty;
	}

	/// <summary>
	/// The chapter, difficulty and chance pass through as integers in the same order, with no range
	/// checks.
	/// </summary>
	string Snatch_EpicChance(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int chapter_index = command.ParamToInt32(0);
		int difficulty_index = command.ParamToInt32(1);
		int epic_chance = command.ParamToInt32(2);

		command.ClearParam();
		command.SetParam(string.Format("{0}", chapter_index));
		command.SetParam(string.Format("{0}", difficulty_index));
		command.SetParam(string.Format("{0}", epic_chance));

		return string.Empty;
	}

	/// <summary>
	/// The member index and point value pass through as integers, unchecked.
	/// </summary>
	string Snatch_GuildMemberContrib(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int member_index = command.ParamToInt32(0);
		int wear_point = command.ParamToInt32(1);

		command.ClearParam();
		command.SetParam(string.Format("{0}", member_index));
		command.SetParam(string.Format("{0}", wear_point));

		return string.Empty;
	}

	/// <summary>
	/// The member index and tax value pass through as integers, unchecked.
	/// </summary>
	string Snatch_GuildTax(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return "알 수 없는 명령";
		}

		int member_index = command.ParamToInt32(0);
		int tax = command.ParamToInt32(1);

		command.ClearParam();
		command.SetParam(string.Format("{0}", member_index));
		command.SetParam(string.Format("{0}", tax));

		return string.Empty;
	}

	/// <summary>
	/// Joins every local command name and then every network command name into one
	/// newline-separated block. Nothing is posted when both lists are empty or no chat manager
	/// exists.
	/// </summary>
	void command_list(NCheatCommander.NCheatCommand command)
	{
		string cheat_list = string.Empty;

		foreach (string elem in NCheatCommander.CheatCommand_Local)
		{
			if (string.IsNullOrEmpty(cheat_list))
			{
				cheat_list = elem;
			}
			else
			{
				cheat_list = string.Format("{0}\n{1}", cheat_list, elem);
			}
		}
		foreach (string elem in NCheatCommander.CheatCommand_Net)
		{
			if (string.IsNullOrEmpty(cheat_list))
			{
				cheat_list = elem;
			}
			else
			{
				cheat_list = string.Format("{0}\n{1}", cheat_list, elem);
			}
		}

		if (string.IsNullOrEmpty(cheat_list) || null == NChatManager.sm_Instance)
		{
			return;
		}

		//채팅창 출력 준비
		CheatLogChat(cheat_list);
	}

	/// <summary>
	/// Lists the deck cards, one per line, as level, enhance, name and sequence number; the
	/// sequence number is what heroexp expects. A dirty manager only adds a warning line first, and
	/// the list is still printed from current data.
	/// </summary>
	void command_showcard(NCheatCommander.NCheatCommand command)
	{
		if (null == NCardTroopInven.sm_Instance || null == NCardTroopInven.sm_Instance.TroopDic)
		{
			CheatLogChat("영웅 관리자 없음");
			return;
		}

		if (NCardTroopInven.sm_Instance.DirtyFlag)
		{
			CheatLogChat("영웅 관리자 업데이트가(영웅 입장) 필요함");
		}

		List<NCardInstance> showList = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList();
		if (null != showList)
		{
			string logMessage = "내 영웅 목록 -\n";
			foreach (var item in showList)
			{
				if (null == item)
				{
					continue;
				}
				logMessage = string.Format("{0}Lv{1} +{2} {3} - {4}\n", logMessage, item.Level, item.GetCardEnhance(), item.GetCardName(), item.Card_Seq);
			}

			//채팅창 출력 준비
			CheatLogChat(logMessage);
		}
	}

	/// <summary>
	/// Lists the cached items as enhance, name and sequence. As with cards, a dirty cache only adds
	/// a warning before the list.
	/// </summary>
	void command_showitem(NCheatCommander.NCheatCommand command)
	{
		if (null == NItemInven.sm_Instance)
		{
			CheatLogChat("아이템 관리자 없음");
			return;
		}

		if (NItemInven.sm_Instance.Dirty)
		{
			CheatLogChat("아이템 관리자 업데이트가(가방 입장) 필요함");
		}

		if (null != NItemInven.sm_Instance.m_ItemMap)
		{
			string logMessage = "내 아이템 목록 -\n";
			foreach (var item in NItemInven.sm_Instance.m_ItemMap)
			{
				if (null == item)
				{
					continue;
				}
				logMessage = string.Format("{0}+{1} {2} - {3}\n", logMessage, item.GetItemEnhance(), item.GetItemName(), item.ItemSeq);
			}

			//채팅창 출력 준비
			CheatLogChat(logMessage);
		}
	}

	/// <summary>
	/// By this point SnatchCommandParam has replaced the target level with an experience delta, so
	/// applying it as an addexp gives the requested level.
	/// </summary>
	void command_setlevel(NCheatCommander.NCheatCommand command)
	{
		command_addexp(command);
	}

	/// <summary>
	/// Applies the already clamped delta to the local experience value, subtracting the magnitude
	/// when it is negative. It then refreshes the lobby's user info panel when that panel exists.
	/// </summary>
	void command_addexp(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NUserInstance.sm_Instance)
		{
			CheatLogChat(string.Format("{0}: 유저 정보 없음", command.Command));
			return;
		}

		Int32 exp = command.ParamToInt32(0);
		if (exp < 0)
		{
			NUserInstance.sm_Instance.UserExp -= (uint)(exp * -1);
		}
		else
		{
			NUserInstance.sm_Instance.UserExp += (uint)exp;
		}

		// setlevel reports the resulting level, while addexp reports the delta it applied.
		switch (command.Command)
		{
			case "setlevel":
				CheatLogChat(string.Format("유저 레벨 변경 : {0}", NUserInstance.sm_Instance.UserLevel));
				break;
			default:
				CheatLogChat(string.Format("유저 경험치에 더해짐 : {0}", exp));
				break;
		}

		if (null != NSceneLobbyRootGui.sm_Instance && null != NSceneLobbyRootGui.sm_Instance.m_UserInfoGui)
		{
			NSceneLobbyRootGui.sm_Instance.m_UserInfoGui.UpdateGui();
			NSceneLobbyRootGui.sm_Instance.m_UserInfoGui.UserLevel = NUserInstance.sm_Instance.UserLevel.ToString();
		}
	}

	void command_setgold(NCheatCommander.NCheatCommand command)
	{
		command_addwealth(command);
	}

	void command_setcash(NCheatCommander.NCheatCommand command)
	{
		command_addwealth(command);
	}

	void command_sett(NCheatCommander.NCheatCommand command)
	{
		command_addwealth(command);
	}

	void command_setd(NCheatCommander.NCheatCommand command)
	{
		command_addwealth(command);
	}

	/// <summary>
	/// Adds the parameter to the cached balance named by the command word. Commands other than the
	/// four routed here change nothing but are still logged. The top menu is redrawn afterwards
	/// when it is present.
	/// </summary>
	void command_addwealth(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NUserInstance.sm_Instance)
		{
			CheatLogChat(string.Format("{0}: 유저 정보 없음", command.Command));
			return;
		}

		UInt32 value = (uint)command.ParamToInt32(0);
		switch (command.Command)
		{
			case "setgold":
				NUserInstance.sm_Instance.Gold += value;
				break;
			case "setcash":
				NUserInstance.sm_Instance.Ruby += value;
				break;
			case "sett":
				NUserInstance.sm_Instance.Crystal += value;
				break;
			case "setd":
				NUserInstance.sm_Instance.Dagger += value;
				break;
		}

		//채팅창 출력 준비
		CheatLogChat(string.Format("{0}: {1} 적용됨", command.Command, value));

		//자원 반영
		if (null != NPanelTopMenu.sm_Instance)
		{
			NPanelTopMenu.sm_Instance.UpdatePanelTopMenu();
		}
	}

	void command_setguildgold(NCheatCommander.NCheatCommand command)
	{
		command_guildreset(command);
	}

	void command_glc(NCheatCommander.NCheatCommand command)
	{
		command_guildreset(command);
	}

	void command_gsc(NCheatCommander.NCheatCommand command)
	{
		command_guildreset(command);
	}

	void command_guildtax(NCheatCommander.NCheatCommand command)
	{
		command_guildreset(command);
	}

	void command_guildmembercontrib(NCheatCommander.NCheatCommand command)
	{
		command_guildreset(command);
	}

	/// <summary>
	/// Shared by all guild cheats. It clears the guild manager's dirty state and its cached info,
	/// so guild data is requested again, then asks the user to refresh the screen.
	/// </summary>
	void command_guildreset(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NGuildInven.sm_Instance)
		{
			CheatLogChat("길드 관리자 없음");
			return;
		}

		//길드원 한테 재요청 필요함
		NGuildInven.sm_Instance.DirtyClear();

		//강제로 다시 요청
		NGuildInven.sm_Instance.InfoClear();

		//채팅창 출력 준비
		CheatLogChat(string.Format("{0}\n화면 갱신이 필요합니다", command.Command));
	}

	void command_openallmap(NCheatCommander.NCheatCommand command)
	{
		command_setstage(command);
	}

	void command_compallmap(NCheatCommander.NCheatCommand command)
	{
		command_setstage(command);
	}

	void command_resetmap(NCheatCommander.NCheatCommand command)
	{
		command_setstage(command);
	}

	void command_gostageclear(NCheatCommander.NCheatCommand command)
	{
		command_setstage(command);
	}

	/// <summary>
	/// Sets the adventure stage depth to parameter 0. That is the resolved stage index from
	/// Snatch_StageClear, or 0 for resetmap.
	/// </summary>
	void command_setstage(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NUserInstance.sm_Instance)
		{
			CheatLogChat(string.Format("{0}: 유저 정보 없음", command.Command));
			return;
		}

		Int32 stage_index = command.ParamToInt32(0);

		NUserInstance.sm_Instance.SetStageDepth(NStageDepth.Adventure, stage_index, false);

		//채팅창 출력 준비
		CheatLogChat(string.Format("{0}: 모험 클리어 {1}으로 변경", command.Command, stage_index));
	}

	/// <summary>
	/// Repeats the same existence check and 0 to 100 clamp as Snatch_EpicCharge, so this handler is
	/// safe to call through RunCommand(string), which skips validation. It then writes the charge
	/// to the crystal inventory.
	/// </summary>
	void command_epicd(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NCrystalInven.sm_Instance)
		{
			CheatLogChat("에픽던전 관리자 없음");
			return;
		}

		int epic_index = command.ParamToInt32(0);
		NEpicDungeonData dungeon_data = NDataManager.sm_Instance.FindEpicDungeonData(epic_index);
		if (null == dungeon_data)
		{
			CheatLogChat("알 수 없는 에픽 던전");
			return;
		}

		int charge_point = command.ParamToInt32(1);
		if (charge_point < 0)
		{
			charge_point = 0;
		}
		if (charge_point > 100)
		{
			charge_point = 100;
		}

		NCrystalInven.sm_Instance.SetCrystalChargePoint(epic_index, charge_point);

		CheatLogChat("에픽던전 충전 완료!\n화면 갱신이 필요합니다");
	}

	/// <summary>
	/// Reads a fourth value, item_seq, as parameter 3. Snatch_AddItem emits only three, so this
	/// value must come from a command string carrying four values. When it reads as 0 the handler
	/// stops.
	/// </summary>
	void command_additem(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NItemInven.sm_Instance)
		{
			CheatLogChat("아이템 관리자 없음");
			return;
		}

		uint item_index = command.ParamToUInt32(0);
		uint item_count = command.ParamToUInt32(1);
		uint enhancePoint = command.ParamToUInt32(2);

		UInt64 item_seq = command.ParamToUInt64(3);
		if (item_seq == 0)
		{
			CheatLogChat("알 수 없는 아이템 아이디");
			return;
		}

		NItemData data = null;
		if (null != NDataManager.sm_Instance)
		{
			data = NDataManager.sm_Instance.FindItemData(item_index);
		}

		if (null == data)
		{
			CheatLogChat(string.Format("아이템을 찾을 수 없음, 아이템 인덱스 : {0}", item_index));
			return;
		}

		// An existing instance with the same sequence only has its count increased. Otherwise a
		// new instance is built from the parameters, flagged as new and added to the inventory.
		NItemInstance inst = NItemInven.sm_Instance.FindItemInst(item_seq);
		if (null == inst)
		{
			inst = new NItemInstance(new NItemInfo()
			{
				item_index = item_index,
				item_seq = item_seq,
				item_count = item_count,
				item_enhance_point = enhancePoint
			});

			inst.newItem = true;
			NItemInven.sm_Instance.AddItemInst(inst);
		}
		else
		{
			inst.m_ItemCount += (int)item_count;
		}

		CheatLogChat(string.Format("{0}: {1} 아이템", command.Command, inst.GetItemName()));
	}

	/// <summary>
	/// Clears the achievement inventory so it is loaded again. No parameters are used.
	/// </summary>
	void command_resetmission(NCheatCommander.NCheatCommand command)
	{
		if (null == NAchieveInven.sm_Instance)
		{
			CheatLogChat("달성, 모험학교 관리자 없음");
			return;
		}

		NAchieveInven.sm_Instance.Clear();
			
		CheatLogChat("달성, 모험학교 초기화 됨");
	}

	/// <summary>
	/// Nulling the tutorial list discards the local tutorial progress. The lobby has to be
	/// refreshed before the change shows.
	/// </summary>
	void command_inittuto(NCheatCommander.NCheatCommand command)
	{
		if (null == NUserInstance.sm_Instance)
		{
			CheatLogChat(string.Format("{0}: 유저 정보 없음", command.Command));
			return;
		}

		NUserInstance.sm_Instance.m_Tutolist = null;

		CheatLogChat("튜토리얼 초기화!\n로비 갱신이 필요합니다");
	}

	/// <summary>
	/// Advances only the daily attendance entry and wraps after day 28, so day 28 becomes 1 and day
	/// 5 becomes 6. The reward flag is cleared so the new day can be claimed, and the attendance
	/// dialog is redrawn if open.
	/// </summary>
	void command_nextday(NCheatCommander.NCheatCommand command)
	{
		if (null == NUserInstance.sm_Instance)
		{
			CheatLogChat(string.Format("{0}: 유저 정보 없음", command.Command));
			return;
		}

		//출첵만 다음 날짜로 변경
		NetAttendenceInfo attendence_info = NUserInstance.sm_Instance.FindAttendenceInfo((byte)NEventAttendance.AttendTimeType.ATTEND_TIME_TYPE_DAY);
		if (null != attendence_info)
		{
			if (attendence_info.Day >= 28)
			{
				attendence_info.Day = 1;
			}
			else
			{
				attendence_info.Day += 1;
			}
			attendence_info.TodayRewarded = false;
		}

		//채팅창 출력 준비
		CheatLogChat("출석체크 다음 날짜로 변경됨");

		//UI 갱신
		if (null != NAttendanceDlg.sm_Instance)
		{
			NAttendanceDlg.sm_Instance.RefreshGui();
			NAttendanceDlg.sm_Instance.RefreshChild();
		}
	}

	void command_nextq(NCheatCommander.NCheatCommand command)
	{
		init_achieveinven(command, "변경 됨");
	}

	void command_addq(NCheatCommander.NCheatCommand command)
	{
		init_achieveinven(command, "추가 처리 됨");
	}

	void command_compq(NCheatCommander.NCheatCommand command)
	{
		init_achieveinven(command, "완료 처리 됨");
	}

	/// <summary>
	/// Shared by nextq, addq and compq. It clears the achievement inventory so it reloads, then
	/// posts the caller's message.
	/// </summary>
	void init_achieveinven(NCheatCommander.NCheatCommand command, string message)
	{
		if (null == command)
		{
			return;
		}

		if (null == NAchieveInven.sm_Instance)
		{
			CheatLogChat("업적 관리자 없음");
			return;
		}

		NAchieveInven.sm_Instance.Clear();

		//채팅창 출력 준비
		CheatLogChat(message);
	}
		
	/// <summary>
	/// Adds the raw parameter to the card's cached experience with no clamp. Bounds come only from
	/// Snatch_HeroExp when the command went through validation.
	/// </summary>
	void command_heroexp(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NCardTroopInven.sm_Instance || null == NCardTroopInven.sm_Instance.TroopDic)
		{
			CheatLogChat("영웅 관리자 없음");
			return;
		}

		UInt64 card_seq = command.ParamToUInt64(0);

		NCardInstance inst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(card_seq);
		if (null == inst)
		{
			CheatLogChat("알 수 없는 영웅 아이디");
			return;
		}

		int addExp = command.ParamToInt32(1);
		inst.m_CardExp += addExp;

		CheatLogChat(string.Format("{0} 경험치에 더해짐 : {1}\n화면 갱신 필요함", inst.GetCardName(), addExp));
	}

	/// <summary>
	/// Marks the hero manager dirty and clears all troops so the hero list is rebuilt on the next
	/// scene.
	/// </summary>
	void command_getallh(NCheatCommander.NCheatCommand command)
	{
		if (null == NCardTroopInven.sm_Instance)
		{
			CheatLogChat("영웅 관리자 없음");
			return;
		}

		NCardTroopInven.sm_Instance.DirtyFlag = true;
		NCardTroopInven.sm_Instance.TroopDic.ClearTroops(NTroopsNo.TroopsNo_None);
		CheatLogChat("추가 완료, 장면 갱신 필요함");

	}

	/// <summary>
	/// Clears the item inventory so the full item list is fetched again.
	/// </summary>
	void command_getalli(NCheatCommander.NCheatCommand command)
	{
		if (null == NItemInven.sm_Instance)
		{
			CheatLogChat("아이템 관리자 없음");
			return;
		}

		NItemInven.sm_Instance.Clear();
		CheatLogChat("추가 완료, 장면 갱신 필요함");
	}

	/// <summary>
	/// Clears the caches for the chosen inventory type. Item and evil-store types share the item
	/// inventory clear, the hero type clears troops, and "all" needs both managers. A missing
	/// manager stops with a message before anything is cleared.
	/// </summary>
	void command_inclr(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		string logMessage = string.Empty;

		Int16 inven_type = command.ParamToInt16(0);
		switch (inven_type)
		{
			case (Int16)eInvenType.E_INVEN_ITEM:
			case (Int16)eInvenType.E_INVEN_EVIL_STORE:

				if (null == NItemInven.sm_Instance)
				{
					CheatLogChat("아이템 관리자 없음");
					return;
				}

				NItemInven.sm_Instance.Clear();
				logMessage = inven_type == (Int16)eInvenType.E_INVEN_ITEM ? "아이템 인벤 초기화 됨, 장면 갱신 필요함" : "악마의 보석 초기화됨, 장면 갱신 필요함";
				break;

			case (Int16)eInvenType.E_INVEN_HERO:

				if (null == NCardTroopInven.sm_Instance)
				{
					CheatLogChat("영웅 관리자 없음");
					return;
				}

				NCardTroopInven.sm_Instance.DirtyFlag = true;
				NCardTroopInven.sm_Instance.TroopDic.ClearTroops(NTroopsNo.TroopsNo_None);

				logMessage = "영웅 인벤 초기화 됨, 장면 갱신 필요함";
				break;

			case (Int16)eInvenType.E_INVEN_ALL:

				if (null == NItemInven.sm_Instance)
				{
					CheatLogChat("아이템 관리자 없음");
					return;
				}

				if (null == NCardTroopInven.sm_Instance)
				{
					CheatLogChat("영웅 관리자 없음");
					return;
				}

				NItemInven.sm_Instance.Clear();

				NCardTroopInven.sm_Instance.DirtyFlag = true;
				NCardTroopInven.sm_Instance.TroopDic.ClearTroops(NTroopsNo.TroopsNo_None);

				logMessage = "영웅,아이템 인벤 초기화 됨, 장면 갱신 필요함";
				break;

			default:
				logMessage = "알 수 없는 인벤토리";
				break;
		}

		CheatLogChat(logMessage);
	}

	void command_resetMail(NCheatCommander.NCheatCommand command)
	{
		post_reset(command, "{0}번 우편함 비워짐");
	}

	void command_posttime(NCheatCommander.NCheatCommand command)
	{
		post_reset(command, "우편 시간 변경 {0}분");
	}

	/// <summary>
	/// Marks the mail inventory dirty so it reloads, then formats the message with parameter 0 as
	/// the mailbox type or minute count.
	/// </summary>
	void post_reset(NCheatCommander.NCheatCommand command, string format)
	{
		if (null == command)
		{
			return;
		}

		if (null == NPostInven.sm_Instance)
		{
			CheatLogChat("우편 관리자 없음");
			return;
		}

		NPostInven.sm_Instance.PostDirty = true;

		int post_type = command.ParamToInt32(0);

		if (false == string.IsNullOrEmpty(format))
		{
			//채팅창 출력 준비
			CheatLogChat(string.Format(format, post_type));
		}
	}

	/// <summary>
	/// Clears only the PvP info dirty flag on the challenge manager, so that data is requested
	/// again.
	/// </summary>
	void command_warp(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NChallengeInven.sm_Instance)
		{
			CheatLogChat("결투장 관리자 없음");
			return;
		}

		NChallengeInven.sm_Instance.ClearDirtyFlag(NChallengeInven.NChallengeFlag.PvpInfo);
		CheatLogChat("변경 완료, 장면 갱신 필요함");
	}

	void command_god(NCheatCommander.NCheatCommand command)
	{
		command_GODMODE(command, "아군");
	}

	void command_devil(NCheatCommander.NCheatCommand command)
	{
		command_GODMODE(command, "적군");
	}

	/// <summary>
	/// Presence in m_CheatCommands is the toggle state. A second god or devil removes the entry and
	/// a first one adds it. IsGod reports this state, and the label passed in only changes the chat
	/// text.
	/// </summary>
	void command_GODMODE(NCheatCommander.NCheatCommand command, string format)
	{
		if (null == command)
		{
			return;
		}

		string logMessage = string.Empty;

		if (m_CheatCommands.ContainsKey(command.Command))
		{
			m_CheatCommands.Remove(command.Command);
			logMessage = string.Format("{0} : 무적모드 제거", format);
		}
		else
		{
			m_CheatCommands.Add(command.Command, command);
			logMessage = string.Format("{0} : 무적모드 시작", format);
		}

		CheatLogChat(logMessage);
	}

	/// <summary>
	/// Any earlier speed entry is replaced, so only the latest factor is kept. It is applied at
	/// once through toggle_gspeed, which reads the new stored entry.
	/// </summary>
	void command_gspeed(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (m_CheatCommands.ContainsKey(command.Command))
		{
			m_CheatCommands.Remove(command.Command);
		}

		m_CheatCommands.Add(command.Command, command);

		//즉시 처리 필요
		RunCommand_Toggle(command);

		//채팅창 출력 준비
		CheatLogChat(string.Format("가속도 변경 {0}", command.GetParam(0)));
	}

	void command_copen(NCheatCommander.NCheatCommand command)
	{
		command_NRoadTrialInven(command);
	}

	void command_creset(NCheatCommander.NCheatCommand command)
	{
		command_NRoadTrialInven(command);
	}

	/// <summary>
	/// Shared by copen and creset. It clears the trial road manager so its data reloads.
	/// </summary>
	void command_NRoadTrialInven(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NRoadTrialInven.sm_Instance)
		{
			CheatLogChat("시련의 길 매니저 없음");
			return;
		}

		NRoadTrialInven.sm_Instance.Clear();

		CheatLogChat("시련의길 화면 갱신이 필요합니다");
	}

	void command_mreset(NCheatCommander.NCheatCommand command)
	{
		command_NInvadeInven(command);
	}

	void command_sreset(NCheatCommander.NCheatCommand command)
	{
		command_NInvadeInven(command);
	}

	void command_sd(NCheatCommander.NCheatCommand command)
	{
		command_NInvadeInven(command);
	}

	void command_swarp(NCheatCommander.NCheatCommand command)
	{
		command_NInvadeInven(command);
	}

	/// <summary>
	/// Shared by mreset, sreset, sd and swarp. It clears the invade manager so its data reloads.
	/// </summary>
	void command_NInvadeInven(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NInvadeInven.sm_Instance)
		{
			CheatLogChat("침략 매니저 없음");
			return;
		}

		NInvadeInven.sm_Instance.Clear();

		CheatLogChat("침략 화면 갱신이 필요합니다");
	}

	/// <summary>
	/// Only reports the three values in chat; nothing is changed locally.
	/// </summary>
	void command_epicchance(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		int chapter_index = command.ParamToInt32(0);
		int difficulty_index = command.ParamToInt32(1);
		int epic_chance = command.ParamToInt32(2);

		CheatLogChat(string.Format("에픽몬스터 등장 확률 변경, 챕터: {0}, 난이도: {1}, 확률: {2}%", chapter_index, difficulty_index, epic_chance));
	}


	/// <summary>
	/// Uses the default acceleration unless a gspeed entry is stored, in which case it uses that
	/// entry's parameter 0. Nothing happens without a game manager or with a non-positive speed.
	/// The time scale is only written while a game option instance exists.
	/// </summary>
	void toggle_gspeed(NCheatCommander.NCheatCommand command)
	{
		if (null == command)
		{
			return;
		}

		if (null == NGameManager.sm_GameManager)
		{
			return;
		}
			
		//게임 시간 흐름 조정
		float speed = NConstantsCS.GameSetting.DefAcceleration;
		if (m_CheatCommands.ContainsKey(command.Command))
		{
			speed = command.ParamToSingle(0);
		}
			
		if (speed <= 0.0)
		{
			return;
		}

		if (null != NGameOption.sm_Instance)
		{
			NSession.TimeScale = speed;
		}
	}
}
