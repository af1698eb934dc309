/*
 * Runs the game-over panel. Start hides both continue nodes and picks the ruby and diamond
 * continue costs for the mode and stage difficulty. It consumes one of the game manager's
 * remaining continues if any, then shows either the continue node or the no-more node for modes
 * that allow continuing. It also swaps the main camera's Amplify Color LUT for m_LUT; Update fades
 * the blend in, and RecoverScreen fades it back out, restores the saved LUT and blend, and closes
 * the panel. Continue buttons check funds and confirm through a price dialog whose callback starts
 * the session's continue coroutine.
 */
using UnityEngine;

public class NPanelGameOver : NGuiBase
{
	public static NPanelGameOver sm_Instance;

	public Texture				m_LUT;					
	public float				m_BlendDuration	= 1f;	
	public TweenAlpha			m_TwFrame;
	public NGameResultButtonContainer	m_BtnContainer;

	public GameObject			m_ContinueObj;			// 컨티뉴 가능 노드(GET 버튼 포함)
	public GameObject			m_NoMoreObj;			// 실패 소멸

	public UILabel				m_lbRetryRuby;			// 루비 소모량
	public UILabel				m_lbRetryDia;			// 다이아 소모량

	/// <summary>
	/// Camera LUT and blend amount saved in Start and restored when the fade-out in Update ends.
	/// </summary>
	protected Texture			m_LUT_Backup;			
	protected float				m_BlendValue;		
	protected float				m_BlendProcTime;		
	/// <summary>
	/// Blend state for Update: 0 idle, 1 fades blend from 1 to 0, 2 fades from 0 to 1 then restores
	/// and closes.
	/// </summary>
	protected int				m_BlendFlag;			

	protected AmplifyColorEffect m_Amplify;

	protected int				m_useRetryRuby;			// 모험모드 루비로 컨티뉴 필요량
	protected int				m_useRetryDia;			// 모험모드 다이아로 컨티뉴 필요량

	public NPanelGameOver()
	{
	}

	private void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		if(NGameManager.sm_GameManager != null)
		{
			bool is_continue = false;

			m_useRetryRuby = 0;
			m_useRetryDia = 0;
			
			// 1. 초기 비활성화

			if(m_NoMoreObj != null)
			{
				m_NoMoreObj.SetActive(false);
			}
			
			if(m_ContinueObj != null)
			{
				m_ContinueObj.SetActive(false);
			}

			// 2. 비용정보(스테이지)
			
			NLevelOfDifficulty level_of_difficulty = NLevelOfDifficulty.Easy;		
			{
				if(NStageInstance.sm_Instance != null && 
				   NStageInstance.sm_Instance.TryGameData != null &&
				   NStageInstance.sm_Instance.TryGameData.TryStageData != null)
				{
					level_of_difficulty = NStageInstance.sm_Instance.TryGameData.TryStageData.m_LevelOfDifficulty;
				}
			}

			// 3. Continue 가 비용을 필요로 하는지).
			bool mode_check_continue = true;
			switch(NGameManager.sm_GameManager.GetGameMode())
			{
			case NGameMode.Story:
			case NGameMode.Adventure:
			{
				// The difficulty's enum value indexes the cost tables, so it must lie within their
				// length.
				int index = (int)level_of_difficulty;
				m_useRetryRuby = (int)NConstantsCS.AdventureDefine.CONTINUE_RUBY[index];
				m_useRetryDia = (int)NConstantsCS.AdventureDefine.CONTINUE_DIAMOND[index];
				
				break;
			}
			case NGameMode.CrystalDungeon:
			{
				int index = (int)level_of_difficulty;
				m_useRetryRuby = (int)NConstantsCS.AdventureDefine.CONTINUE_DUNGEON_RUBY[index];
				m_useRetryDia = (int)NConstantsCS.AdventureDefine.CONTINUE_DUNGEON_DIAMOND[index];
				break;
			}
			case NGameMode.DailyDungeon:
			{
				int index = (int)level_of_difficulty;
				m_useRetryRuby = (int)NConstantsCS.DailyDungeon.CONTINUE_RUBY[index];
				m_useRetryDia = (int)NConstantsCS.DailyDungeon.CONTINUE_DIAMOND[index];
				break;
			}
			// Other modes offer no continue, so both the continue and no-more nodes stay hidden.
			default :
				mode_check_continue = false;
				break;
			}

			// One continue is consumed whenever the panel starts with some left, whatever the
			// mode.
			if(NGameManager.sm_GameManager.m_GameContinue > 0)
			{
				is_continue = true;
				NGameManager.sm_GameManager.m_GameContinue--;
			}

			if(m_ContinueObj != null)
			{
				m_ContinueObj.SetActive(is_continue && mode_check_continue);
			}
			
			if(m_NoMoreObj != null)
			{
				m_NoMoreObj.SetActive(!is_continue && mode_check_continue);
			}

			// Both labels format the same localized string, each with its own cost.
			if(is_continue)
			{
				if(m_lbRetryRuby)
					m_lbRetryRuby.text = string.Format(NUtil.Localize("Label_GameRetry"), m_useRetryRuby);

				if(m_lbRetryDia)
					m_lbRetryDia.text = string.Format(NUtil.Localize("Label_GameRetry"), m_useRetryDia);
			}
		}

		Camera main_camera = NUtil.GetMainCamera();
		if(main_camera != null)
		{
			m_Amplify = main_camera.GetComponent<AmplifyColorEffect>();
			if(m_Amplify != null)
			{
				m_LUT_Backup = m_Amplify.LutTexture;
				m_BlendValue = m_Amplify.BlendAmount;

				m_Amplify.LutTexture = m_LUT;

				m_BlendProcTime = 0f;
				// With a zero or negative duration no fade runs and the flag stays 0.
				if(m_BlendDuration > 0.0f)
				{
					m_BlendFlag = 1;
				}
			}
		}

		if(m_BtnContainer) m_BtnContainer.SetButtonActive(true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	private void Update()
	{
		switch(m_BlendFlag)
		{
		case 1:
			{
				// Ratio is computed before time advances, so the first frame sets blend 1.
				// Example: duration 1 with 0.5 s elapsed gives ratio 0.5 and blend 0.5.
				float ratio = Mathf.Clamp(m_BlendProcTime / m_BlendDuration, 0.0f, 1.0f);
				m_Amplify.BlendAmount = 1.0f - ratio;

				if(ratio >= 1.0f)
				{
					m_BlendFlag = 0;
				}

				m_BlendProcTime += Time.deltaTime;
				break;
			}

		case 2:
			{
				float ratio = Mathf.Clamp(m_BlendProcTime / m_BlendDuration, 0.0f, 1.0f);
				m_Amplify.BlendAmount = 1.0f * ratio;

				if(ratio >= 1.0f)
				{
					// Once the fade-out completes, the original LUT and blend are back and the
					// panel closes itself.
					m_BlendFlag = 0;
					m_Amplify.LutTexture = m_LUT_Backup;
					m_Amplify.BlendAmount = m_BlendValue;

					OnNotify_Close();
				}

				m_BlendProcTime += Time.deltaTime;
				break;
			}
		}
	}

	public void OnClick_ContinueGameByRuby()
	{
		// Shortfall in rubies. Example: cost 30 with 10 held gives gap 20, which is shown in the
		// not-enough message, and the continue stops there.
		long gap = m_useRetryRuby - NUserInstance.sm_Instance.Ruby;
		if(gap > 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Common_NotEnoughtJewelCount"), gap));
			return;
		}

		bool is_repeat = false;
		if(NRepeatGameInven.sm_Instance != null)
		{
			NGameMode mode = NGameMode.None;
			if(NGameManager.sm_GameManager != null)
			{
				mode = NGameManager.sm_GameManager.GetGameMode();
			}
			is_repeat = NRepeatGameInven.sm_Instance.IsRepeatGame(mode);
		}

		// When auto-repeat is on for the mode, the confirm text adds a line saying it will be
		// cancelled.
		string desc = is_repeat ?
			string.Format("{0}\n{1}", NUtil.Localize("Message_InGame_Revival"), NUtil.Localize("Message_InGame_CancleAutoRepeat")) : NUtil.Localize("Message_InGame_Revival");
		// The method name passed here is the confirm callback, so it must match
		// OnNotify_ContinueGameByRuby.
		NYSPriceDlg.OpenNYSPriceDlg(NUtil.Localize("Label_Common_Notify"), desc, NUtil.Localize("Label_InGame_Revival"), WealthType.Ruby, m_useRetryRuby, this, "OnNotify_ContinueGameByRuby");
	}

	/// <summary>
	/// Stops auto-repeat and refreshes its display before the session coroutine continues the run
	/// with rubies.
	/// </summary>
	public void OnNotify_ContinueGameByRuby()
	{
		if(NRepeatGameInven.sm_Instance != null)
		{
			NRepeatGameInven.sm_Instance.StopRepeatGame();
		}

		if(NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.UpdateAutoRepeat();
		}

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureContinue(NGameManager.sm_GameManager.GetGameMode(), WealthType.Ruby));
	}

	/// <summary>
	/// Diamond counterpart of OnClick_ContinueGameByRuby, using m_useRetryDia and the diamond
	/// shortage message.
	/// </summary>
	public void OnClick_ContinueGameByDia()
	{
		long gap = m_useRetryDia - NUserInstance.sm_Instance.Diamond;
		if(gap > 0)
		{
			NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Message_Common_NotEnoughtDiamondCount"), gap));
			return;
		}

		bool is_repeat = false;
		if(NRepeatGameInven.sm_Instance != null)
		{
			NGameMode mode = NGameMode.None;
			if(NGameManager.sm_GameManager != null)
			{
				mode = NGameManager.sm_GameManager.GetGameMode();
			}
			is_repeat = NRepeatGameInven.sm_Instance.IsRepeatGame(mode);
		}

		string desc = is_repeat ?
			string.Format("{0}\n{1}", NUtil.Localize("Message_InGame_Revival"), NUtil.Localize("Message_InGame_CancleAutoRepeat")) : NUtil.Localize("Message_InGame_Revival");
		NYSPriceDlg.OpenNYSPriceDlg(NUtil.Localize("Label_Common_Notify"), desc, NUtil.Localize("Label_InGame_Revival"), WealthType.Diamond, m_useRetryDia, this, "OnNotify_ContinueGameByDia");
	}

	public void OnNotify_ContinueGameByDia()
	{
		if(NRepeatGameInven.sm_Instance != null)
		{
			NRepeatGameInven.sm_Instance.StopRepeatGame();
		}
		
		if(NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.UpdateAutoRepeat();
		}

		NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_AdventureContinue(NGameManager.sm_GameManager.GetGameMode(), WealthType.Diamond));
	}

	/// <summary>
	/// Starts the fade-out only when Amplify was found; the frame tween restarts from 0 regardless.
	/// </summary>
	public void RecoverScreen()
	{
		if(m_Amplify != null)
		{
			m_BlendProcTime = 0f;
			if(m_BlendDuration > 0.0f)
			{
				m_BlendFlag = 2; 
			}
		}

		if(m_TwFrame != null)
		{
			m_TwFrame.tweenFactor = 0.0f;
			m_TwFrame.enabled = true;
		}
	}
	
	public void OnClick_ShowStatistic()
	{
		if(NGameManager.sm_GameManager)
			NGameManager.sm_GameManager.PushDialog("bundle/gui/ingame/NPanelBattleStatisticDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
	}
}
