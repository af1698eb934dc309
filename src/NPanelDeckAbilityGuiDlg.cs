/*
 * Drives an in-battle side panel with player and enemy views that show either ability stats or
 * damage logs, one kind at a time. Update refreshes each view only while it is active, pulling
 * player lists and total damage from the deck and enemy managers. The panel also toggles pause
 * through NSession.TimeScale and flips two AI lock flags held on NSceneGameRootGui with matching
 * marker objects. It routes damage notices to the log of the damaged player's team. sm_Instance
 * points at the live panel from Awake until OnDestroy.
 */
using UnityEngine;

public class NPanelDeckAbilityGuiDlg : NGuiBase
{
	public static NPanelDeckAbilityGuiDlg sm_Instance = null;

	public NDeckAbilityGui m_DeckAbilityGui;
	public NDeckAbilityGui m_EnemyAbilityGui;
	public NDeckDamageLogGui m_DeckDamageLogGui;
	public NDeckDamageLogGui m_EnemyDamageLogGui;

	public GameObject m_AiLockMarkObj;
	public GameObject m_BaseAttLockMarkObj;
	
	/// <summary>
	/// Tracks only this panel's pause state; the time scale itself is set in OnClick_Pause.
	/// </summary>
	private bool m_Pause						= false;
	public bool Pause
	{
		get
		{
			return m_Pause;
		}
		set
		{
			m_Pause = value;
		}
	}

	protected void Awake()
	{
		sm_Instance = this;
	}

	protected override void Start()
	{
		base.Start();

		// Markers start in step with the lock flags the root GUI currently holds.
		if(null != m_AiLockMarkObj &&
		   NSceneGameRootGui.sm_Instance != null)
		{
			m_AiLockMarkObj.SetActive(NSceneGameRootGui.sm_Instance.AiEnemyLock);	
		}
		if(null != m_BaseAttLockMarkObj &&
		   NSceneGameRootGui.sm_Instance != null)
		{
			m_BaseAttLockMarkObj.SetActive(NSceneGameRootGui.sm_Instance.AiBaseLock);	
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		sm_Instance = null;
	}

	// Update is called once per frame
	protected void Update()
	{
		if(null != m_DeckAbilityGui && m_DeckAbilityGui.gameObject.active && null != NDeckManager.sm_Instance)
		{
			m_DeckAbilityGui.UpdateDeckAbilityGui(NDeckManager.sm_Instance.m_PlayerList);
		}

		if(null != m_EnemyAbilityGui && m_EnemyAbilityGui.gameObject.active && null != NEnemyManager.sm_Instance)
		{
			m_EnemyAbilityGui.UpdateDeckAbilityGui(NEnemyManager.sm_Instance.m_PlayerList);
		}

		if(null != m_DeckDamageLogGui && m_DeckDamageLogGui.gameObject.active &&
		   null != m_DeckDamageLogGui.m_TotalDamage && null != NDeckManager.sm_Instance)
		{
			m_DeckDamageLogGui.m_TotalDamage.text = NDeckManager.sm_Instance.DeckTotalDamage.ToString();
		}

		if(null != m_EnemyDamageLogGui && m_EnemyDamageLogGui.gameObject.active &&
		   null != m_EnemyDamageLogGui.m_TotalDamage && null != NEnemyManager.sm_Instance)
		{
			m_EnemyDamageLogGui.m_TotalDamage.text = NEnemyManager.sm_Instance.DeckTotalDamage.ToString();
		}
	}

	/// <summary>
	/// Pausing clears any positive monopoly time and sets the time scale to 0; resuming restores
	/// the option's game acceleration, or the default acceleration when no option instance exists.
	/// </summary>
	public void OnClick_Pause()
	{
		m_Pause = !m_Pause;

		if(m_Pause)
		{
			if(NGameManager.sm_GameManager != null)
			{
				if(NGameManager.sm_GameManager.MonopolyTime > 0.0f)
				{
					NGameManager.sm_GameManager.ClearMonopolyTime();
				}
			}
			
			NSession.TimeScale = 0;
		}
		else
		{
			if(NGameOption.sm_Instance)
				NSession.TimeScale	= NGameOption.sm_Instance.GameAcceleration();
			else
				NSession.TimeScale	= NConstantsCS.GameSetting.DefAcceleration;
		}
	}

	/// <summary>
	/// Ability views follow the toggle and damage logs take the opposite state, so only one kind is
	/// visible.
	/// </summary>
	public void OnToggle_Ability(UIToggle tg)
	{
		if(tg != null)
		{
			if(m_DeckAbilityGui != null)
			{
				m_DeckAbilityGui.gameObject.SetActive(tg.value);
			}

			if(m_EnemyAbilityGui != null)
			{
				m_EnemyAbilityGui.gameObject.SetActive(tg.value);
			}

			if(m_DeckDamageLogGui != null)
			{
				m_DeckDamageLogGui.gameObject.SetActive(!tg.value);
			}

			if(m_EnemyDamageLogGui != null)
			{
				m_EnemyDamageLogGui.gameObject.SetActive(!tg.value);
			}
		}
	}

	/// <summary>
	/// Inverse of OnToggle_Ability; ability views also call UnActiveChild and the logs re-lay their
	/// grids as they switch.
	/// </summary>
	public void OnToggle_Damage(UIToggle tg)
	{
		if(tg != null)
		{
			if(m_DeckAbilityGui != null)
			{
				m_DeckAbilityGui.gameObject.SetActive(!tg.value);
				m_DeckAbilityGui.UnActiveChild();
			}

			if(m_EnemyAbilityGui != null)
			{
				m_EnemyAbilityGui.gameObject.SetActive(!tg.value);
				m_EnemyAbilityGui.UnActiveChild();
			}

			if(m_DeckDamageLogGui != null)
			{
				m_DeckDamageLogGui.gameObject.SetActive(tg.value);
				m_DeckDamageLogGui.RepositionGrid();
			}

			if(m_EnemyDamageLogGui != null)
			{
				m_EnemyDamageLogGui.gameObject.SetActive(tg.value);
				m_EnemyDamageLogGui.RepositionGrid();
			}
		}
	}

	/// <summary>
	/// Routed by the damaged player's team: User damage goes to the player log, any other team to
	/// the enemy log.
	/// </summary>
	public void OnNotify_Damage(NPlayer attPlayer, NVitalDealType vitalDealType, NPlayer nPlayer, int dealValue, NSkillInstance skillInst)
	{
		if(nPlayer.TeamFlag == NTeamFlag.User)
		{
			if(m_DeckDamageLogGui != null)
			{
				m_DeckDamageLogGui.OnNotify_Damage(attPlayer, vitalDealType, nPlayer, dealValue, skillInst);
			}
		}
		else
		{
			if(m_EnemyDamageLogGui != null)
			{
				m_EnemyDamageLogGui.OnNotify_Damage(attPlayer, vitalDealType, nPlayer, dealValue, skillInst);
			}
		}
	}

	/// <summary>
	/// Flips the enemy AI lock on the root GUI and shows the marker while the lock is on.
	/// </summary>
	public void OnClick_LockAi()
	{
		if(NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.AiEnemyLock = !NSceneGameRootGui.sm_Instance.AiEnemyLock;	
		}
		
		if(null != m_AiLockMarkObj &&
		   NSceneGameRootGui.sm_Instance != null)
		{
			m_AiLockMarkObj.SetActive(NSceneGameRootGui.sm_Instance.AiEnemyLock);	
		}
	}

	/// <summary>
	/// Same as OnClick_LockAi for the AiBaseLock flag and its marker.
	/// </summary>
	public void OnClick_LockAd()
	{
		if(NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.AiBaseLock = !NSceneGameRootGui.sm_Instance.AiBaseLock;	
		}
		
		if(null != m_BaseAttLockMarkObj &&
		   NSceneGameRootGui.sm_Instance != null)
		{
			m_BaseAttLockMarkObj.SetActive(NSceneGameRootGui.sm_Instance.AiBaseLock);	
		}
	}

	// 대미지 전용 다이얼로그
	public void OpenPlayerDetailDlg(NPlayer nPlayer)
	{
		// Pushes the player ability dialog and fills it with the given player when the loaded
		// object has that component.
		if(NGameManager.sm_GameManager != null)
		{
			GameObject obj = NGameManager.sm_GameManager.PushDialog("bundle/gui/practice/NPanelPlayerAbilityGuiDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if(obj != null)
			{
				NPanelPlayerAbilityGuiDlg gui = obj.GetComponent<NPanelPlayerAbilityGuiDlg>();
				if(gui != null)
				{
					gui.UpdatePlayerAbilityGuiDlg(nPlayer);
				}	
			}
		}
	}
}
