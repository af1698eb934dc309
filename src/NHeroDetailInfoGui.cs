/*
 * Drives the hero detail panel for one card: Init stores the card and player, fills the card and
 * ability sub-panels, shows the period countdown and lock state, lights the troop-type markers and
 * picks which troop buttons are visible. Update redraws the countdown every frame while the card
 * is time-limited and stops once no time remains. The click handlers check card state, road-trial
 * HP and guild role or war state, then hand work to scene, session, manager or dialog singletons.
 * The static sm_Instance is set in Awake and cleared in OnDestroy, so other GUIs reach only the
 * live panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NHeroDetailInfoGui : NGuiBase
{
	public static NHeroDetailInfoGui sm_Instance = null;

	/// <summary>
	/// Card being shown; most click handlers return at once while it is null, so Init must run
	/// first.
	/// </summary>
	NCardInstance		m_CardInst		= null;
    NPlayer             m_Player        = null;

	public NUpdateCardInstInfo m_CardInfo;
	public NUpdateAbilityInfo m_AbilityInfo;
	public UISprite m_spPeriod;
	public UITable[] m_Tables;
	public UISprite m_spLock;
	public UISprite m_spUnLock;
	public UILabel m_labelLock;
    public UILabel m_lbPeriodTime;
    /// <summary>
    /// Remaining seconds from the last check; UpdatePriodTime compares against it so the label is
    /// rebuilt only when the value moves.
    /// </summary>
    public double m_PeriodTime = 0;
    /// <summary>
    /// Set by InitPeriod for time-limited cards and cleared when the countdown reaches zero; it
    /// gates the per-frame countdown in Update.
    /// </summary>
    public bool m_bPeriod = false;

    public GameObject m_DetailInfoObj;
	public GameObject m_MoreFrameObj;
	public GameObject m_EditFrameObj;
	public GameObject m_LockFrameObj;
    public GameObject m_BtnFrameObj;
    
    public UIGrid m_Grid;
    public UISprite m_Troop_Base;
    public GameObject m_Troop_Pvp;
    public GameObject m_Troop_Invade;
    public GameObject m_Troop_Guild;
    public GameObject m_Troop_Raid;
    public GameObject m_Troop_Road;

    public GameObject m_btnTroopIn;
    public GameObject m_btnTroopOut;
	public GameObject m_btnTroopOutAll;
    public GameObject m_btnSwap;

    void Awake()
    {
        sm_Instance = this;
    }

	// Use this for initialization
	protected override void Start ()
    {
        base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

	void Update()
	{
		if (m_bPeriod && m_CardInst != null)
		{
			UpdatePriodTime();
		}
	}

	public void Init(NCardInstance cardInst, NPlayer nPlayer)
	{
		m_CardInst = cardInst;
        m_Player = nPlayer;
		// Both fields are stored before this check, so a null card clears the panel's card and
		// leaves the widgets showing whatever they showed before.
		if (m_CardInst == null)
			return;

		if (m_DetailInfoObj != null)
		{
			// While the item inventory panel is open the detail block is hidden and its sub-panels
			// are not refreshed.
			if (NPanelItemInvenGui.sm_Instance != null)
			{
				//NPanelItemInvenGui 이게 열리면 Detail info는 꺼지게...
				m_DetailInfoObj.SetActive(false);
			}
			else
			{
                NSceneHeroV3RootGui HeroV3 = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                // Only outside the V3 hero scene is the block forced visible; in the V3 scene its
                // visibility is left to SetActiveDetailInfo.
                if (HeroV3 == null)
                {
                    m_DetailInfoObj.SetActive(true);
                }

				if (m_CardInfo != null && (cardInst != null))
				{
					m_CardInfo.Card_Inst = cardInst;
				}
				if (m_AbilityInfo != null && nPlayer != null)
				{
					m_AbilityInfo.Ability = nPlayer.m_Ability;
				}
			}
		}

		InitPeriod();

		UpdateCardLock();

		// Tables are repositioned after their content changes so NGUI lays the rows out again.
		if (m_Tables != null)
		{
			foreach (UITable table in m_Tables)
			{
				if (table == null)
					continue;

				table.Reposition();
			}
		}

	    if (m_Grid != null)
        {
            // TroopDic 카드체크
            NetCardTroopInfo baseInfo = m_CardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Base);
            // Each flag is true when the card's base info has an entry for that troop type; a card
            // in the Pvp and Raid troops shows only those two markers.
            bool baseEquiped = (baseInfo != null) ? true : false;
            bool pvpEquiped = (m_CardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Pvp) != null) ? true : false;
            bool invadeEquiped = (m_CardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Invade) != null) ? true : false;
            bool raidEquiped = (m_CardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Raid) != null) ? true : false;
            bool guildEquiped = (m_CardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_Guild) != null) ? true : false;
            bool roadEquibed = (m_CardInst.BaseInfo.FindCardTroopInfo(TroopType.Troop_RoadTrial) != null) ? true : false;

            if (m_Troop_Base != null) m_Troop_Base.gameObject.SetActive(baseEquiped);
            if (m_Troop_Pvp != null) m_Troop_Pvp.SetActive(pvpEquiped);
            if (m_Troop_Invade != null) m_Troop_Invade.SetActive(invadeEquiped);
            if (m_Troop_Guild != null) m_Troop_Guild.SetActive(guildEquiped);
            if (m_Troop_Raid != null) m_Troop_Raid.SetActive(raidEquiped);
            if (m_Troop_Road != null) m_Troop_Road.SetActive(roadEquibed);

            // InvenDic 카드체크
            bool isTroopedInThisStage = false;
            List<NCardInstance> inTroop = null;
            // Cards of the currently selected troop number for the current troop type; if either
            // singleton is missing the list stays null and the card counts as not in this deck.
            if (NCardTroopInven.sm_Instance != null && NHeroManager.sm_Instance != null)
                inTroop = NCardTroopInven.sm_Instance.TroopDic.GetDeckCardList(NHeroManager.sm_Instance.GetTroopType(), NCardTroopInven.sm_Instance.SelectedTroopsNo);
            if (inTroop != null && !string.IsNullOrEmpty(NSession.sm_Session.SelectCardGuid))
            {
                NCardInstance inDeckCard = inTroop.Find
                (delegate(NCardInstance card)
                {
                    // The match is on the session's selected card GUID parsed as UInt64 against
                    // card_seq, not on m_CardInst itself; Convert.ToUInt64 throws on a non-numeric
                    // or out-of-range string.
                    return (card.BaseInfo.card_seq == Convert.ToUInt64(NSession.sm_Session.SelectCardGuid));
                });
                if (inDeckCard != null) isTroopedInThisStage = true;
            }

            // Out-all starts hidden; In is shown when the card is not in this deck, and Out and
            // Swap when it is.
            if (m_btnTroopOutAll) m_btnTroopOutAll.SetActive(false);
            if (m_btnTroopIn) m_btnTroopIn.SetActive(!isTroopedInThisStage);
            if (m_btnTroopOut) m_btnTroopOut.SetActive(isTroopedInThisStage);
            if (m_btnSwap) m_btnSwap.SetActive(isTroopedInThisStage);

	        if (!isTroopedInThisStage && NCardTroopInven.sm_Instance != null)
	        {
                // This block runs only while NCardTroopInven.sm_Instance exists.
                List<NCardInstance> troopTotalList = NCardTroopInven.sm_Instance.TroopDic.TroopTotalList();

                // A card that is not in this deck but is found in the total troop list gets the
                // out-all button instead.
                if (troopTotalList != null && !string.IsNullOrEmpty(NSession.sm_Session.SelectCardGuid))
                {
                    NCardInstance troopedCard = troopTotalList.Find
                        (delegate(NCardInstance card)
                        {
                            return (card.BaseInfo.card_seq == Convert.ToUInt64(NSession.sm_Session.SelectCardGuid));
                        });

                    if (troopedCard != null && m_btnTroopOutAll)
                    {
                        m_btnTroopOutAll.SetActive(true);
                    }
                }
	        }

            // The grid is repositioned last so hidden markers and buttons leave no gaps.
            m_Grid.Reposition();
        }
    }

	/// <summary>
	/// Rebuilds the stored player's ability and then starts the ability panel's update coroutine;
	/// nothing happens if Init was given no player.
	/// </summary>
	public void UpdateDetailAbility()
    {
        if (m_Player != null)
        {
            m_Player.BuildPlayerAbility();

            if (m_AbilityInfo != null)
            {
                m_AbilityInfo.StartUpdateGuiCo();
            }
        }
    }

    public void OnClick_DetailAbility()
    {
        if (NSceneHeroRootGui.sm_Instance != null)
        {
            NSceneHeroRootGui.sm_Instance.ToggleAbility();
        }
    }

    public void OnClick_DeckEdit()
    {
        if (NSceneHeroRootGui.sm_Instance)
        {
            NSceneHeroRootGui.sm_Instance.OpenDeckEditdlg();
        }
    }

    /// <summary>
    /// Checks run in order: the card must have a leader skill and its period must not have ended.
    /// After that, the leader dialog opens only in the V3 hero scene.
    /// </summary>
    public void OnClick_Leader()
    {
        if (m_CardInst == null)
            return;

        // 지도자 스킬 체크
        NSkillInstance skillInst = m_CardInst.GetSkillInst(NSKillInstType.Skill_Leader);
        if (skillInst == null)
        {
            // 메세지
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_HeroLeader_0004"), null);
            return;
        }

        if (m_CardInst.GetPeriodEndCheck() == true)	// 기간제 영웅 체크
        {
            // 사망한 영웅입니다.\n지도자가 될 수 없습니다.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Period_MSG_CantBeingLeader"), null);
            return;
        }

        NSceneHeroV3RootGui heroV3Scene = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
        if (heroV3Scene != null)
        {
            heroV3Scene.OpenLeaderDlg(m_CardInst);
        }
    }

	/// <summary>
	/// Sends the opposite of the current lock state to the server; IsLock is not changed here, and
	/// UpdateCardLock later reads it back from the troop inventory copy.
	/// </summary>
	public void OnClick_CardLock()
	{
		if (m_CardInst != null)
		{
			if (m_CardInst.IsLock ==  true)
			{
				StartCoroutine(NSession.sm_Session.Process_CardLockOrUnLock(m_CardInst.CardGuid, (int)Protocol.CardLock.UnLock));
			}
			else
			{
				StartCoroutine(NSession.sm_Session.Process_CardLockOrUnLock(m_CardInst.CardGuid, (int)Protocol.CardLock.Lock));
			}
		}		
	}

    public void OnClick_TroopIn()
    {
        if (m_CardInst == null)
            return;

        if (m_CardInst.GetPeriodEndCheck() == true)	// 기간제 영웅 체크
        {
            // 사망한 영웅입니다.\n참여할 수 없습니다.
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Period_MSG_CantParticipate"), null);
            return;
        }
        // In the road-trial deck stage, a card whose road-trial HP rate is zero cannot join.
        if ((NSession.sm_Session != null) && (NSession.sm_Session.CurrentStage == NSceneStage.SceneStage_RoadTrialDeck) && m_CardInst.BaseInfo.road_trial_hp_rate == 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("사망한 영웅은 0시 이후 사용이 가능합니다."), null);
            return;
        }

		if (NSession.sm_Session != null)
		{
			// Guild castle edit and guild watch need master rights and no war in progress;
			// NGuildInven.sm_Instance is used here without a null check.
			if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit
			||	NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildWatch)
			{
                if (NGuildInven.sm_Instance.IsMaster == false)
                {
                    // 길드원에게는 권한이 없습니다.  길드 마스터나 서브마스터만 수비덱을 편성 할 수 있습니다.
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null);
                    return;
                }
                if (NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
				{
                    // 길드 공성전이 진행 중입니다.  변경할 수 없습니다.
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null);
                    return;
				}
			}
		}

        // From Detail mode the scene switches to Deck mode. When a runtime hero manager exists and
        // the action is HeroDetail, the action is cleared briefly while the spawn deck list is
        // rebuilt from index 0 and the camera is set, then restored.
        if (NSceneHeroRootGui.sm_Instance != null && NSceneHeroRootGui.sm_Instance.HeroDetailMode == NSceneHeroRootGui.NHeroDetailMode.Detail)
        {
            bool toDeckSimul = false;

            if (NRtHeroManager.sm_RtInstance != null && NSession.sm_Session.SessionAction == NSessionAction.SessionAction_HeroDetail)
            {
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_None;
                toDeckSimul = true;
            }

            if (toDeckSimul)
            {
                NRtHeroManager.sm_RtInstance.SetSpawnDeckList(NRtHeroManager.sm_RtInstance.m_SpawnTroopsNo, 0);
                NRtHeroManager.sm_RtInstance.SetCameraForDirectDetail();
                NSession.sm_Session.SessionAction = NSessionAction.SessionAction_HeroDetail;
            }
            NSceneHeroRootGui.sm_Instance.SetHeroDetailMode(NSceneHeroRootGui.NHeroDetailMode.Deck,true);
        }

        // These steps run whether or not the mode switch above happened: the deck GUI is told, the
        // player select GUI is hidden and the troop edit camera is set.
        if (NHeroDeckInfoGui.sm_Instance != null)
        {
            NHeroDeckInfoGui.sm_Instance.UpdateTroopIn();
        }
        if (NRtHeroManager.sm_RtInstance != null)
        {
            NRtHeroManager.sm_RtInstance.SetActivePlayerSelectGui(false);
        }
        if (NRtHeroManager.sm_RtInstance != null)
        {
            NRtHeroManager.sm_RtInstance.SetTroopEditCamera();
        }
    }

    public void OnClick_TroopOut()
    {
        if (m_CardInst == null)
            return;

        if (NSession.sm_Session != null)
        {
            // The master check applies only to castle edit; the war check below applies to any
            // session action once the player has a guild.
            if (NSession.sm_Session.SessionAction == NSessionAction.SessionAction_GuildCastleEdit)
            {
                if (NGuildInven.sm_Instance.IsMaster == false)
                {
                    // 길드원에게는 권한이 없습니다.  길드 마스터나 서브마스터만 수비덱을 편성 할 수 있습니다.
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드권한없음"), null);
                    return;
                }

            }
            if (NGuildInven.sm_Instance.MyGuildInst != null && NGuildInven.sm_Instance.MyGuildInst.War_State == NGuildWarState.War)
            {
                // 길드 공성전이 진행 중입니다.  변경할 수 없습니다.
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("길드전중교체불가"), null);
                return;
            }
            // The coroutine runs on the session object, not on this panel, so it follows the
            // session's lifetime; the card is sent with the current troop type, the selected troop
            // number and 0.
            NSession.sm_Session.StartCoroutine
                (NSession.sm_Session.Process_TroopsCardChange
                    (m_CardInst, NHeroManager.sm_Instance.GetTroopType(), NCardTroopInven.sm_Instance.SelectedTroopsNo, 0));
        }
    }

	public void OnClick_TroopOutAll()
	{
        // The dialog is pushed even when the card is null; InitGui is called only when both the
        // dialog and the card exist.
        GameObject goEditGui = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/hero/NTranscendCheckGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (goEditGui != null && m_CardInst != null)
        {
            NTranscendCheckGui editGui = goEditGui.GetComponent<NTranscendCheckGui>();
            editGui.InitGui(m_CardInst);
        }
	}

	public void OnClick_Emotion()
	{
		if (m_CardInst == null)
			return;

		NCardEmotionData EmotionData = null;
		if (NDataManager.sm_Instance != null)
		{
			// Emotion data is looked up by card group, so cards of one group share it.
			EmotionData = NDataManager.sm_Instance.FindCardEmotionData(m_CardInst.CardData.m_CardGroup);
		}
		if (EmotionData == null)
		{
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "감정이 없습니다.", null);
            return;
		}

		// The dialog opens only when none is open yet, so repeated clicks do not stack copies.
		if (NPanelCardEmotionDlg.sm_Instance == null && NHeroManager.sm_Instance != null)
		{
			GameObject obj = NHeroManager.sm_Instance.PushDialog("bundle/gui/emotion/NPanelCardEmotionDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
			if (obj != null)
			{
				NPanelCardEmotionDlg dlg = obj.GetComponent<NPanelCardEmotionDlg>();
				if (dlg != null)
					dlg.CardInst = m_CardInst;
			}
		}
	}

	/// <summary>
	/// The period sprite and label are shown only for time-limited cards; if either widget is
	/// missing, m_bPeriod stays false and Update never counts down.
	/// </summary>
	public void InitPeriod()
	{
		m_bPeriod = false;
		if (m_spPeriod != null && m_lbPeriodTime != null)
		{
			if (m_CardInst != null)
			{
				if (m_CardInst.GetPeriodCheck() == true)
				{
					m_bPeriod = true;
                    m_PeriodTime = m_CardInst.GetPeriodSpareTimeSeconds();
				}
			}
		    m_spPeriod.gameObject.SetActive(m_bPeriod);
			m_lbPeriodTime.gameObject.SetActive(m_bPeriod);
		}
	}

	/// <summary>
	/// The largest nonzero unit picks the format: 1 day 3 hours uses the D_H format with (1, 3), 0
	/// days 2 hours 5 minutes uses H_M with (2, 5), and 45 seconds uses S with (45). When every
	/// part is zero, the countdown stops and the V3 detail menu is told to show its period frame.
	/// </summary>
	public void UpdatePriodTime()
	{
		string strTimeText = "00:00:00";
		double newslotTime = m_CardInst.GetPeriodSpareTimeSeconds();
		// The label is redrawn only when the seconds changed, or at zero so the expiry branch can
		// run.
		if (m_PeriodTime != newslotTime || newslotTime == 0)
		{
			m_PeriodTime = newslotTime;
			if (m_PeriodTime <= 0)
			{
				m_PeriodTime = 0;
			}

			// The text is built from the card's TimeSpan components, not from m_PeriodTime.
			TimeSpan timeSpan = m_CardInst.GetPeriodSpareTimeSpan();

			// 1일이상이면 *일 00:00
			// 1일이하면 00:00:00
			// 1시간이하면 00:01
			// 1분이하면 00:00

			if (timeSpan.Days > 0)
			{
                // 사용기간 ? 에서 ?로 남음
                strTimeText = string.Format(NUtil.Localize("Fomat_PeriodTime_D_H"), timeSpan.Days, timeSpan.Hours);
			}
			else
			{
				if (timeSpan.Hours > 0)
				{	// 사용기간 ? 에서 ?로 남음
                    strTimeText = string.Format(NUtil.Localize("Fomat_PeriodTime_H_M"), timeSpan.Hours, timeSpan.Minutes);
				}
				else
				{
					if (timeSpan.Minutes > 0)
					{	// 사용기간 ? 에서 ?로 남음
                        strTimeText = string.Format(NUtil.Localize("Fomat_PeriodTime_M_S"), timeSpan.Minutes, timeSpan.Seconds);
					}
					else
					{
						if (timeSpan.Seconds > 0)
						{	// 사용기간 ? 에서 ?로 남음
                            strTimeText = string.Format(NUtil.Localize("Fomat_PeriodTime_S"), timeSpan.Seconds);
						}
						else
						{
							// Clearing this stops Update from calling here again; the label still
							// receives the default text below.
							m_bPeriod = false;

                            NSceneHeroV3RootGui heroV3Scene = NSceneHeroRootGui.sm_Instance as NSceneHeroV3RootGui;
                            if (heroV3Scene != null && heroV3Scene.CurHeroDetailMenuGui != null)
                            {
                                heroV3Scene.CurHeroDetailMenuGui.SetPeriodFrame(true);
                            }
						}
					}
				}
			}
			m_lbPeriodTime.text = strTimeText;
		}
	}

	/// <summary>
	/// Copies IsLock from the inventory's card with the same GUID and switches the sprites and
	/// label; if no such card is found, nothing changes.
	/// </summary>
	public void UpdateCardLock()
	{
        if(m_CardInst != null && NCardTroopInven.sm_Instance != null)
		{
			NCardInstance orgCard = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(m_CardInst.m_CardGuid);
			if(orgCard != null)
            {
				m_CardInst.IsLock = orgCard.IsLock;

				if (m_CardInst.IsLock == true)
				{
					if (m_spLock != null)
						m_spLock.gameObject.SetActive(true);

					if (m_spUnLock != null)
						m_spUnLock.gameObject.SetActive(false);

					if (m_labelLock != null)
						m_labelLock.text = NUtil.Localize("Label_Common_Lock");
				}
				else
				{
					if (m_spLock != null)
						m_spLock.gameObject.SetActive(false);

					if (m_spUnLock != null)
						m_spUnLock.gameObject.SetActive(true);

					if (m_labelLock != null)
						m_labelLock.text = NUtil.Localize("Label_Common_UnLock");
				}
			}
		}
	}

    /// <summary>
    /// Turning the block on also refills its sub-panels; turning it off only hides it.
    /// </summary>
    public void SetActiveDetailInfo(bool active)
    {
        if (m_DetailInfoObj != null)
        {
            m_DetailInfoObj.SetActive(active);

            if (active == true)
            {
                SetHeroDetailInfo();
            }
        }
    }

    /// <summary>
    /// Works only while the block is active, and takes the ability from the runtime hero manager's
    /// PlayerDetail rather than from the player given to Init.
    /// </summary>
    public void SetHeroDetailInfo()
    {
        if (m_DetailInfoObj != null && m_DetailInfoObj.activeSelf == true)
        {
            if (m_CardInfo != null && m_CardInst != null)
            {
                m_CardInfo.Card_Inst = m_CardInst;
            }

            if (m_AbilityInfo != null && NRtHeroManager.sm_RtInstance != null && NRtHeroManager.sm_RtInstance.PlayerDetail != null)
            {
                m_AbilityInfo.Ability = NRtHeroManager.sm_RtInstance.PlayerDetail.m_Ability;
            }
        }
    }

    public void OnClick_GameView()
    {
        // The selected card level is reset to -1 before switching to the game view.
        NSession.sm_Session.m_SelectCardLevel = -1;

        if (NHeroManager.sm_Instance)
        {
            NHeroManager.sm_Instance.ChangeToGameView();
        }
    }



    public void OnClick_PeriodUnLock()
    {
        GameObject PeriodUnLockObj = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/period/NPanelPeriodUnLockGui.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (PeriodUnLockObj != null)
        {
            NPeriodCardUnLockPopup popup = PeriodUnLockObj.GetComponent<NPeriodCardUnLockPopup>();
            if (popup != null)
            {
                // The popup loads through a coroutine started on this panel, so it stops if this
                // panel is destroyed first.
                StartCoroutine(popup.Load_Gui(m_CardInst, NUtil.Localize("Label_TimeLimit_Guide_1")));
    }
		}
	}
}
