/*
 * Drives the battle mode selection dialog. On start it compares the player's level with each
 * mode's unlock level from NConstantsCS.ContentsLock. Each mode button the player has not reached
 * gets a lock cover and a localized level label, and a few badges show new content. Each click
 * handler repeats the level check on a device, asks NLobbyManager to switch to the chosen mode,
 * and then registers this dialog's prefab with NPopupManager. The static sm_Instance is set in
 * Awake and cleared in OnDestroy, so other code can reach the dialog only while it is alive.
 */
using UnityEngine;

/// <summary>
/// 전투화면 선택
/// </summary>
public class NBattleSelectDlgGui : NGuiBase {

    /// <summary>
    /// Points to the dialog currently in the scene; it is null before Awake and after OnDestroy,
    /// and a second instance's Awake would overwrite it.
    /// </summary>
    public static NBattleSelectDlgGui sm_Instance = null;

    /// <summary>
    /// Lock covers, one per mode button; a null field makes InitBattleMenu skip that mode, label
    /// included.
    /// </summary>
    public GameObject m_Lock_InfiTower = null;
    public GameObject m_Lock_PvP = null;
    public GameObject m_Lock_Daily = null;
    public GameObject m_Lock_Invade = null;
    public GameObject m_Lock_Survival = null;
    public GameObject m_Lock_Raid = null;
    public GameObject m_Lock_RoadTrial = null;
	
    /// <summary>
    /// Labels that show the required level on top of a lock cover; each one is toggled together
    /// with its cover and only gets new text while the mode is locked.
    /// </summary>
    public UILabel m_LockLevel_InfiTower = null;
    public UILabel m_LockLevel_PvP = null;
    public UILabel m_LockLevel_Daily = null;
    public UILabel m_LockLevel_Invade = null;
    public UILabel m_LockLevel_Survival = null;
    public UILabel m_LockLevel_Raid = null;
    public UILabel m_LockLevel_RoadTrial = null;
	
	/// <summary>
	/// Badges driven by outside state rather than by level: raid by NUserInstance.ShowRaid, road
	/// trial by NRoadTrialInven.NewRewardFlag, invade by NRtLobbyManager's burn list.
	/// </summary>
	public GameObject m_objNewRaid = null;
	public GameObject m_objNewRoadTrial = null;
	public GameObject m_InvadeNotify = null;

    void Awake()
    {
        // Set before Start runs, so other scripts can find the dialog as soon as it wakes.
        sm_Instance = this;
    }
	
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Runs once when the dialog opens; because InitBattleMenu is public, it can also be called
        // again later to refresh the covers.
        InitBattleMenu();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing the static after the base teardown keeps callers from reaching a destroyed
        // dialog through sm_Instance.
        sm_Instance = null;
    }

    /// <summary>
    /// Refreshes every lock cover, level label and badge from current state. If NUserInstance or
    /// NConstants is missing, nothing is touched, so every widget keeps its prefab default.
    /// </summary>
    public void InitBattleMenu()
    {
        if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
        {
			if(m_Lock_InfiTower != null)
			{
				// The test is strictly less-than. With an unlock level of 20, a level 19 player
				// sees the cover and a label formatted with 20, while a level 20 player sees
				// neither.
				if (NUserInstance.sm_Instance.UserLevel < NConstantsCS.ContentsLock.infiTowerUserLevel)
				{
					m_Lock_InfiTower.SetActive(true);
                    if (m_LockLevel_InfiTower != null)
                    {
                        m_LockLevel_InfiTower.gameObject.SetActive(true);
                        // The localized format string receives the required level as its single
                        // argument, so the label shows the threshold rather than the player's
                        // level.
                        m_LockLevel_InfiTower.text = string.Format(NUtil.Localize("Label_BattleMenu_Lock_Level"), NConstantsCS.ContentsLock.infiTowerUserLevel);
                    }
               }
				else
				{
					// The label is hidden along with the cover so that a refresh after levelling
					// up clears text written while the mode was locked.
					m_Lock_InfiTower.SetActive(false);
                    if (m_LockLevel_InfiTower != null)
                    {
                        m_LockLevel_InfiTower.gameObject.SetActive(false);
                    }
                }
			}
			
			if(m_Lock_PvP != null)
			{
				if (NUserInstance.sm_Instance.UserLevel < NConstantsCS.ContentsLock.pvpUserLevel)
				{
					m_Lock_PvP.SetActive(true);
                    if (m_LockLevel_PvP != null)
                    {
                        m_LockLevel_PvP.gameObject.SetActive(true);
                        m_LockLevel_PvP.text = string.Format(NUtil.Localize("Label_BattleMenu_Lock_Level"), NConstantsCS.ContentsLock.pvpUserLevel);
                    }
                }
				else
				{
					m_Lock_PvP.SetActive(false);
                    if (m_LockLevel_PvP != null)
                    {
                        m_LockLevel_PvP.gameObject.SetActive(false);
                    }
                }
			}
			
			if(m_Lock_Daily != null)
			{
				if (NUserInstance.sm_Instance.UserLevel < NConstantsCS.ContentsLock.dailyUserLevel)
				{
					m_Lock_Daily.SetActive(true);
                    if (m_LockLevel_Daily != null)
                    {
                        m_LockLevel_Daily.gameObject.SetActive(true);
                        m_LockLevel_Daily.text = string.Format(NUtil.Localize("Label_BattleMenu_Lock_Level"), NConstantsCS.ContentsLock.dailyUserLevel);
                    }
                }
				else
				{
					m_Lock_Daily.SetActive(false);
                    if (m_LockLevel_Daily != null)
                    {
                        m_LockLevel_Daily.gameObject.SetActive(false);
                    }
                }
			}
			
			if(m_Lock_Invade != null)
			{
				if (NUserInstance.sm_Instance.UserLevel < NConstantsCS.ContentsLock.invadeUserLevel)
				{
					m_Lock_Invade.SetActive(true);
                    if (m_LockLevel_Invade != null)
                    {
                        m_LockLevel_Invade.gameObject.SetActive(true);
                        m_LockLevel_Invade.text = string.Format(NUtil.Localize("Label_BattleMenu_Lock_Level"), NConstantsCS.ContentsLock.invadeUserLevel);
                    }
                }
				else
				{
					m_Lock_Invade.SetActive(false);
                    if (m_LockLevel_Invade != null)
                    {
                        m_LockLevel_Invade.gameObject.SetActive(false);
                    }
                }
			}
            // The invade notice shows whenever the realtime lobby manager exists and its burn list
            // is non-null; an empty list still turns it on, since only null is tested.
            if(m_InvadeNotify != null)
            {
                m_InvadeNotify.SetActive(NRtLobbyManager.sm_RtInstance != null && NRtLobbyManager.sm_RtInstance.InvadeBurnList != null);
            }
             
            if (m_Lock_Survival != null)
			{
				if (NUserInstance.sm_Instance.UserLevel < NConstantsCS.ContentsLock.roadTrialLevel)
				{
					m_Lock_Survival.SetActive(true);
                    if (m_LockLevel_Survival != null)
                    {
                        m_LockLevel_Survival.gameObject.SetActive(true);
                        m_LockLevel_Survival.text = string.Format(NUtil.Localize("Label_BattleMenu_Lock_Level"), NConstantsCS.ContentsLock.roadTrialLevel);
                    }
                }
				else
				{
					m_Lock_Survival.SetActive(false);
                    if (m_LockLevel_Survival != null)
                    {
                        m_LockLevel_Survival.gameObject.SetActive(false);
                    }
                }
			}
			
			if (m_Lock_Raid != null)
			{
				// Same pattern for raid. The raid badge below is set separately, so it can be
				// visible even while the raid cover is shown.
				if (NUserInstance.sm_Instance.UserLevel < NConstantsCS.ContentsLock.raidUserLevel)
				{
					m_Lock_Raid.SetActive(true);
                    if (m_LockLevel_Raid != null)
                    {
                        m_LockLevel_Raid.gameObject.SetActive(true);
                        m_LockLevel_Raid.text = string.Format(NUtil.Localize("Label_BattleMenu_Lock_Level"), NConstantsCS.ContentsLock.raidUserLevel);
                    }
                }
				else
				{
					m_Lock_Raid.SetActive(false);
                    if (m_LockLevel_Raid != null)
                    {
                        m_LockLevel_Raid.gameObject.SetActive(false);
                    }
                }
			}
			
			if (m_objNewRaid != null)
			{
				// The badge mirrors ShowRaid directly, with no level test.
				m_objNewRaid.SetActive(NUserInstance.sm_Instance.ShowRaid);
			}
			
			if (m_objNewRoadTrial != null)
			{
				m_objNewRoadTrial.SetActive(NRoadTrialInven.sm_Instance.NewRewardFlag);
			}
        }
    }

    /// <summary>
    /// In the editor every mode opens with no level check. On a device, users below
    /// UserType.QA are checked, and a true result from UserLevelMessage stops the change.
    /// </summary>
    public void OnClick_Infinity()
    {
        if(!Application.isEditor)
        {
            // If either singleton is missing on a device, the click is logged and dropped, so
            // neither the mode change nor the popup registration happens.
            if(NUserInstance.sm_Instance != null && NConstants.sm_Instance)
            {
                if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
                {
                    // This passes the same infiTowerUserLevel that drives the InfiTower cover, so
                    // the cover and the click gate agree on the threshold. The handler relies only
                    // on the returned bool.
                    if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Infinity"), NConstantsCS.ContentsLock.infiTowerUserLevel))
                    {
                        return;
                    }
                }
            }
            else
            {
                Debug.LogError("OnClick_Infinity NUserInstance.sm_Instance is null");
                return;
            }
        }
       
       // A missing lobby manager skips the mode change, but control still falls through to
       // RegistPopup.
       if(NLobbyManager.sm_Instance)
       {
          NLobbyManager.sm_Instance.ChangeToInfinity();
       }
		
		// Registration comes after the mode change request and runs on every path that passes the
		// checks.
		RegistPopup();
    }

    /// <summary>
    /// Same gate as OnClick_Infinity, using the PvP label and pvpUserLevel, and then requests
    /// ChangeToChallenge.
    /// </summary>
    public void OnClick_Pvp()
    {
        if (!Application.isEditor)
        {
            if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
            {
                if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
                {
                    if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_PvP"), NConstantsCS.ContentsLock.pvpUserLevel))
                    {
                        return;
                    }
                }
            }
            else
            {
                Debug.LogError("OnClick_Pvp NUserInstance.sm_Instance is null");
                return;
            }
        }

        if (NLobbyManager.sm_Instance)
        {
            NLobbyManager.sm_Instance.ChangeToChallenge();
        }
        
		RegistPopup();
	}

    /// <summary>
    /// Same gate pattern with the daily label and dailyUserLevel, and then requests ChangeToDaily.
    /// </summary>
    public void OnClick_Daily()
    {
        if (!Application.isEditor)
        {
            if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
            {
                if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
                {
                    if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Daily"), NConstantsCS.ContentsLock.dailyUserLevel))
                    {
                        return;
                    }
                }
            }
            else
            {
                Debug.LogError("OnClick_Raid NUserInstance.sm_Instance is null");
                return;
            }
        }

        if(NLobbyManager.sm_Instance)
        {
            NLobbyManager.sm_Instance.ChangeToDaily();
        }
		
		RegistPopup();
	}
	
    /// <summary>
    /// Same gate pattern with the invade label and invadeUserLevel, and then requests
    /// ChangeToInvade.
    /// </summary>
    public void OnClick_Invade()
    {
        if (!Application.isEditor)
        {
            if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
            {
                if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
                {
                    if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Invade"), NConstantsCS.ContentsLock.invadeUserLevel))
                    {
                        return;
                    }
                }
            }
            else
            {
                Debug.LogError("OnClick_Invade NUserInstance.sm_Instance is null");
                return;
            }
        }

        if (NLobbyManager.sm_Instance)
        {
            NLobbyManager.sm_Instance.ChangeToInvade();
        }
		
		RegistPopup();
	}

    /// <summary>
    /// Same gate pattern, passing the temple label and deathTowerUserLevel to UserLevelMessage, and
    /// then requests ChangeToSurvival.
    /// </summary>
    public void OnClick_Survival()
    {
        if (!Application.isEditor)
        {
            if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
            {
                if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
                {
                    if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Temple"), NConstantsCS.ContentsLock.deathTowerUserLevel))
                    {
                        return;
                    }
                }
            }
            else
            {
                Debug.LogError("OnClick_Survival NUserInstance.sm_Instance is null");
                return;
            }
        }

       if(NLobbyManager.sm_Instance)
       {
           NLobbyManager.sm_Instance.ChangeToSurvival();
       }
		
		RegistPopup();
    }
    
	/// <summary>
	/// Same gate pattern with the raid label and raidUserLevel, and then requests ChangeToRaid.
	/// </summary>
	public void OnClick_Raid()
	{
		if (!Application.isEditor)
		{
			if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
			{
				if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
				{
					if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_Raid"), NConstantsCS.ContentsLock.raidUserLevel))
					{
						return;
					}
				}
			}
			else
			{
				Debug.LogError("OnClick_Raid NUserInstance.sm_Instance is null");
				return;
			}
		}

        if(NLobbyManager.sm_Instance)
        {
            NLobbyManager.sm_Instance.ChangeToRaid();
        }
		
		RegistPopup();
    }

	/// <summary>
	/// Same gate pattern with the road trial label and roadTrialLevel, and then requests
	/// ChangeToRoadTrial.
	/// </summary>
	public void OnClick_RoadTrial()
	{
		if (!Application.isEditor)
		{
			if (NUserInstance.sm_Instance != null && NConstants.sm_Instance)
			{
				if (NUserInstance.sm_Instance.m_UserType < UserType.QA)
				{
					if (NUserInstance.sm_Instance.UserLevelMessage(NUtil.Localize("Label_BattleMenu_RoadTrial"), NConstantsCS.ContentsLock.roadTrialLevel))
					{
						return;
					}
				}
			}
			else
			{
				Debug.LogError("OnClick_RoadTrial NUserInstance.sm_Instance is null");
				return;
			}
		}

		if(NLobbyManager.sm_Instance)
		{
			NLobbyManager.sm_Instance.ChangeToRoadTrial();
		}
		
		RegistPopup();
    }
	
    /// <summary>
    /// Queues this dialog's prefab with NPopupManager for the lobby stage, passing 0.2f as the last
    /// argument. It does nothing when the popup manager is absent, and every click handler that
    /// gets past its checks calls it.
    /// </summary>
    void RegistPopup()
    {
        if (NPopupManager.sm_Instance != null)
        {
            NPopupManager.sm_Instance.Add_Popup("bundle/gui/lobby/NBattleSelectDlgPrefab.prefab", global::NSceneStage.SceneStage_Lobby, 0.2f);
        }
    }
}
