/*
 * Plays the PvP intro before a battle. It hides the scene's game GUI, loads and poses both leader
 * models, and fills each side's name, points and tier display. It then plays the intro social
 * animation, destroys itself and shows the game GUI and deck gauge again. Start launches the
 * UpdatePanelPvpRewardGui coroutine, which drives the whole sequence, while Update runs a one-time
 * render step per leader once that coroutine has built its model. Start forces the time scale to
 * 1, and OnDestroy resets it from the game option's acceleration and starts the real-turn
 * manager's battle-begin coroutine, so the battle begins only when this panel goes away.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NPanelChallengeIntroGui : NGuiBase 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is non-null only while a panel exists.
	/// </summary>
	public static NPanelChallengeIntroGui sm_Instance = null;
	
	/// <summary>
	/// Seconds waited after my leader's intro animation; the wait happens only if my leader has an
	/// Ai.
	/// </summary>
	public float 			m_IntroWaitTime;
	/// <summary>
	/// Seconds waited after both intro animations before the panel destroys itself; for example, 2
	/// and 3 close the panel 5 seconds after the labels are filled.
	/// </summary>
	public float			m_CloseWaitTime;

	// Intro Env
	public NPlayer			m_MyLeaderPlayer;
	public NPlayer			m_EnemyLeaderPlayer;

	// Gui Ref Obj.
	public UILabel			m_MyLeaderCard;
	public UILabel			m_MyUserName;
	public UILabel			m_MyChallengeTierGroup;
	public UILabel			m_MyChallengePoint;
	public UISprite			m_MyChallengeEmblem;
	public UISprite			m_MyChallengeTier;
	public UILabel			m_MyChallengeTierNum;

	public UILabel			m_EnemyLeaderCard;
	public UILabel			m_EnemyUserName;
	public UILabel			m_EnemyChallengeTierGroup;
	public UILabel			m_EnemyChallengePoint;
	public UISprite			m_EnemyChallengeEmblem;
	public UISprite			m_EnemyChallengeTier;
	public UILabel			m_EnemyChallengeTierNum;

	public GameObject		m_MyRankInfo;
	public GameObject		m_EnemyRankInfo;
	/// <summary>
	/// Flags that make Update's render step run once per leader; each turns true on the first frame
	/// its leader's ModelObjList has any entries.
	/// </summary>
	private bool				m_MyModelRenderer = false;
	private bool				m_EnemyModelRenderer = false;

	void Awake()
	{
		sm_Instance = this;
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();

		// Scene Gui Dis.
		if(NSceneGameRootGui.sm_Instance != null)
		{
			// Hidden here and shown again at the end of the coroutine, after the panel destroys
			// itself.
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(false);
			NSceneGameRootGui.sm_Instance.ShowDeckInfo(false);
			NSceneGameRootGui.sm_Instance.ShowTactical(false);
		}

		if(NGameManager.sm_GameManager.GetGameMode() == NGameMode.PvPFriend)
		{
			// Friendly matches hide both rank blocks, though the coroutine still fills their
			// labels.
			if(m_MyRankInfo != null)
				m_MyRankInfo.SetActive(false);

			if(m_EnemyRankInfo != null)
				m_EnemyRankInfo.SetActive(false);
		}

		StartCoroutine(UpdatePanelPvpRewardGui());
		// Reset to the game option's acceleration in OnDestroy.
		NSession.TimeScale = 1.0f;
	}

	protected override void OnDestroy () 
	{
		base.OnDestroy();

		if(NGameOption.sm_Instance)
		{
			// Restores the speed that Start overrode, but only when the option instance exists.
			NSession.TimeScale = NGameOption.sm_Instance.GameAcceleration();
		}

		if(NRealTurnGameManager.sm_RtInstance != null)
		{
			// Started on the real-turn manager rather than on this panel, because a coroutine
			// owned by this panel would stop when the panel is destroyed.
			NRealTurnGameManager.sm_RtInstance.StartCoroutine( NRealTurnGameManager.sm_RtInstance.IntroWaveCo_BattleBeginCo(0.5f) );
		}

		StopCoroutine("UpdatePanelPvpRewardGui");
		sm_Instance = null;
	}

	void Update()
	{
		// Checked every frame until the coroutine's BuildModel has produced at least one model
		// object; Update runs before coroutines resume within a frame, so this Color.black rim
		// comes after the zero-alpha rim the coroutine set.
		if ( m_MyModelRenderer == false  &&  m_MyLeaderPlayer != null  &&  m_MyLeaderPlayer.ModelObjList.Count > 0 )
		{
			m_MyModelRenderer = true;
			NRenderQueue myRenderQueue = m_MyLeaderPlayer.GetComponent< NRenderQueue >();
			if ( myRenderQueue != null ) myRenderQueue.ReflashRenderQueue();
			m_MyLeaderPlayer.SetRimColor( Color.black, false );
		}
		// The same one-time step for the enemy leader, on its own flag.
		if ( m_EnemyModelRenderer == false  &&  m_EnemyLeaderPlayer != null  &&  m_EnemyLeaderPlayer.ModelObjList.Count > 0 )
		{
			m_EnemyModelRenderer = true;
			NRenderQueue enemyRenderQueue = m_EnemyLeaderPlayer.GetComponent< NRenderQueue >();
			if ( enemyRenderQueue != null ) enemyRenderQueue.ReflashRenderQueue();
			m_EnemyLeaderPlayer.SetRimColor( Color.black, false );
		}
	}

	/// <summary>
	/// Button handlers that leave the intro through ChangePreStage or ChangeToLobby; both do
	/// nothing when no game manager exists.
	/// </summary>
	public void OnClick_ToPvp()
	{
		if(NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.ChangePreStage();
		}
	}

	public void OnClick_ToLobby()
	{
		if(NGameManager.sm_GameManager != null)
		{
			NGameManager.sm_GameManager.ChangeToLobby();
		}
	}

	/// <summary>
	/// The steps run in order across frames, and each yield lets the panel keep rendering while
	/// assets load or timers run.
	/// </summary>
	public IEnumerator UpdatePanelPvpRewardGui()
	{
		// This waits frame by frame until both the session and the inventory exist.
		while(NSession.sm_Session == null || NChallengeInven.sm_Instance == null)
			yield return null;

		// load model
		if(m_MyLeaderPlayer != null && NUserInstance.sm_Instance.MasterCardInst != null)
		{
			// Stays null if AssetLoader is absent, so BuildModel then receives null; otherwise the
			// callback fills it when the load finishes, which the yield waits for.
			GameObject tmpModel = null;

			string strMyModelPath = NUserInstance.sm_Instance.MasterCardInst.m_CardData.GetModelPath ( false );
			if( AssetLoader.sm_Instance != null )
				yield return AssetLoader.sm_Instance.StartCoroutine( AssetLoader.sm_Instance.Load_Asset<GameObject> ( strMyModelPath, ( value ) => { tmpModel = value; }, false, true, GameLoad.CachingType.Mortality_LoadStep ) );
			
			m_MyLeaderPlayer.BuildModel(tmpModel, 0, false);

			Color clrRim = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			m_MyLeaderPlayer.SetRimColor(clrRim, false);

			// Each built model object is reset to unit scale, and its LODSwitchers are set to
			// level 0 and disabled.
			for( int i = 0; i < m_MyLeaderPlayer.ModelObjList.Count; i++ )
			{
				m_MyLeaderPlayer.ModelObjList[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				LODSwitcher[] lodControllers = m_MyLeaderPlayer.ModelObjList[i].GetComponentsInChildren<LODSwitcher>();
				if(lodControllers != null)
				{
					foreach(LODSwitcher lodController in lodControllers)
					{
						if(lodController != null)
						{
							lodController.SetLODLevel( 0 );
							lodController.enabled = false;
						}
					}
				}
			}

			if(m_MyLeaderPlayer.m_Ai != null)
			{
				m_MyLeaderPlayer.m_Ai.AniState_Stand(1);		// max random stand ani
				m_MyLeaderPlayer.m_Ai.PlayAniState("idlestand", 0, 0.0f);
			}
		}

		// load model
		if(m_EnemyLeaderPlayer != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst != null)
		{
			GameObject tmpModel = null;

			string strEnemyModelPath = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.m_CardData.GetModelPath ( false );
			if( AssetLoader.sm_Instance != null )
				yield return AssetLoader.sm_Instance.StartCoroutine( AssetLoader.sm_Instance.Load_Asset<GameObject> ( strEnemyModelPath, ( value ) => { tmpModel = value; }, false, true, GameLoad.CachingType.Mortality_LoadStep ) );
			
			m_EnemyLeaderPlayer.BuildModel(tmpModel, 0, false);

			Color clrRim = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			m_EnemyLeaderPlayer.SetRimColor(clrRim, false);

			for( int i = 0; i < m_EnemyLeaderPlayer.ModelObjList.Count; i++ )
			{
				m_EnemyLeaderPlayer.ModelObjList[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				LODSwitcher[] lodControllers = m_EnemyLeaderPlayer.ModelObjList[i].GetComponentsInChildren<LODSwitcher>();
				if(lodControllers != null)
				{
					foreach(LODSwitcher lodController in lodControllers)
					{
						if(lodController != null)
						{
							lodController.SetLODLevel( 0 );
							lodController.enabled = false;
						}
					}
				}
			}

			if(m_EnemyLeaderPlayer.m_Ai != null)
			{
				m_EnemyLeaderPlayer.m_Ai.AniState_Stand(1);		// max random stand ani
				m_EnemyLeaderPlayer.m_Ai.PlayAniState("idlestand", 0, 0.0f);
			}
		}

		// 리워드 정보 설정
		if(NChallengeInven.sm_Instance != null)
		{
			// My side is filled only when both the user instance and the PvP info exist; each
			// widget is skipped when it is unassigned.
			if(NUserInstance.sm_Instance != null && NChallengeInven.sm_Instance.m_PvpInfo != null)
			{
				if(m_MyLeaderCard != null && NUserInstance.sm_Instance.MasterCardInst != null)
				{
					m_MyLeaderCard.text = string.Format("{0} {1}", NUserInstance.sm_Instance.MasterCardInst.GetCardDesignation(), NUserInstance.sm_Instance.MasterCardInst.GetCardName());
				}

				if(m_MyUserName != null)
				{
					m_MyUserName.text = NUserInstance.sm_Instance.m_NickName;
				}
				
				// Tier and tier group are both looked up from this one point value, and
				// GetTierNames turns that pair into the emblem and tier sprite names.
				uint point = NChallengeInven.sm_Instance.m_PvpInfo.PvpPoint;
				
				Tier currentTier = NDataManager.FindPvpTierByLP( point );
				TierGroup currentGroup = NDataManager.FindPvpTierGroupByLP( point );

				string strTierGroupImg = string.Empty;
				string strTierImg = string.Empty;
				NPvpInfo.GetTierNames( currentGroup, currentTier, out strTierGroupImg, out strTierImg );
				
				if(m_MyChallengeTierGroup != null)
				{
					// The key is "TierGroup_" followed by the group enum value's name, since
					// string.Format writes an enum by name.
					m_MyChallengeTierGroup.text = NUtil.Localize(string.Format("TierGroup_{0}", currentGroup));
				}
				
				if(m_MyChallengePoint != null)
				{
					m_MyChallengePoint.text = point.ToString();
				}
				
				if(m_MyChallengeEmblem != null)
				{
					m_MyChallengeEmblem.spriteName = strTierGroupImg;
				}
				
				if(m_MyChallengeTier != null)
				{
					m_MyChallengeTier.spriteName = strTierImg;
				}
				
				if(m_MyChallengeTierNum != null)
				{
					int iTierNum = NPvpInfo.ConvertTierNum( currentTier );
					
					// A tier number of 0 hides the label, although its text is still set.
					m_MyChallengeTierNum.gameObject.SetActive( iTierNum != 0 );
					m_MyChallengeTierNum.text = iTierNum.ToString();
				}
			}

			// The enemy side mirrors my side, using the enemy info's nickname and points.
			if(NChallengeInven.sm_Instance.m_PvpEnemyInfo != null)
			{
				if(m_EnemyLeaderCard != null && NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst != null)
				{
					m_EnemyLeaderCard.text = string.Format("{0} {1}", NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.GetCardDesignation(), NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_MasterCardInst.GetCardName());
				}
				
				if(m_EnemyUserName != null)
				{
					m_EnemyUserName.text = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_NickName;
				}
				
				uint point = NChallengeInven.sm_Instance.m_PvpEnemyInfo.m_PvpPoint;
				
				Tier currentTier = NDataManager.FindPvpTierByLP( point );
				TierGroup currentGroup = NDataManager.FindPvpTierGroupByLP( point );

				string strTierGroupImg = string.Empty;
				string strTierImg = string.Empty;
				NPvpInfo.GetTierNames( currentGroup, currentTier, out strTierGroupImg, out strTierImg );
				
				if(m_EnemyChallengeTierGroup != null)
				{
					m_EnemyChallengeTierGroup.text = NUtil.Localize(string.Format("TierGroup_{0}", currentGroup));
				}
				
				if(m_EnemyChallengePoint != null)
				{
					m_EnemyChallengePoint.text = point.ToString();
				}
				
				if(m_EnemyChallengeEmblem != null)
				{
					m_EnemyChallengeEmblem.spriteName = strTierGroupImg;
				}
				
				if(m_EnemyChallengeTier != null)
				{
					m_EnemyChallengeTier.spriteName = strTierImg;
				}
				
				if(m_EnemyChallengeTierNum != null)
				{
					int iTierNum = NPvpInfo.ConvertTierNum( currentTier );
					
					m_EnemyChallengeTierNum.gameObject.SetActive( iTierNum != 0 );
					m_EnemyChallengeTierNum.text = iTierNum.ToString();
				}
			}
		}

		// The intro wait happens only when my leader has an Ai; without one, the enemy's animation
		// starts at once and only m_CloseWaitTime is waited.
		if(m_MyLeaderPlayer != null && m_MyLeaderPlayer.m_Ai != null)
		{
			m_MyLeaderPlayer.m_Ai.AniState_Social( NConstants.sm_Instance.Social_Intro );
			
			yield return new WaitForSeconds( m_IntroWaitTime );
		}

		if(m_EnemyLeaderPlayer != null && m_EnemyLeaderPlayer.m_Ai != null)
		{
			m_EnemyLeaderPlayer.m_Ai.AniState_Social( NConstants.sm_Instance.Social_Intro );
		}

		yield return new WaitForSeconds( m_CloseWaitTime );
		
		// Destroy takes effect at the end of the frame, so the lines below still run; it also
		// triggers OnDestroy, which starts the battle.
		Destroy(gameObject);

		if(NSceneGameRootGui.sm_Instance != null)
		{
			NSceneGameRootGui.sm_Instance.ShowGameGuiGroup(true);
			NSceneGameRootGui.sm_Instance.ShowDeckInfo(true);
			NSceneGameRootGui.sm_Instance.ShowTactical(true);
		}
		
		// The deck gauge is shown last, after the GUI groups that Start hid.
		NDeckManager.sm_Instance.ShowDeckGauge(true);
	}
}
