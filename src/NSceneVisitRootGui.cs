/*
 * Drives the menu shown when visiting another user's scene. Start hides every menu object, then
 * shows the set that fits whether the visited user is a friend and repositions the grid. Invite
 * and honor clicks open a yes/no box that calls back by method name, and the send methods run
 * their packets as session coroutines. Other handlers open the visited user's heroes, a challenge
 * ready dialog or a post dialog. All of them use the friend info held by the visit inventory.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;


public class NSceneVisitRootGui : NSceneRootGuiBase
{

    public UIGrid m_Grid;

	/// <summary>
	/// 명예
	/// </summary>
	public GameObject m_Honor;

    /// <summary>
    /// 친구
    /// </summary>
    public GameObject m_Friend;

    /// <summary>
    /// 영웅
    /// </summary>
    public GameObject m_Hero;

    public GameObject m_Pvp;

    public GameObject m_Post;

    /// <summary>
    /// These buttons are only enabled or disabled. The GameObjects above are shown or hidden.
    /// </summary>
    public UIButton m_BtnHonor;
    public UIButton m_BtnFriend;
    public UIButton m_BtnHero;
    public UIButton m_BtnPost;

  /// <summary>
	/// 명예 획득 할 수 있는 남은 시간
	/// </summary>
	public UILabel													m_txtLastCoinTime;


	public UILabel													m_lbSceneName;

    /// <summary>
    /// 인스턴스 
    /// </summary>
    static public NSceneVisitRootGui sm_Instance = null;

    protected override void Awake()
    {
        base.Awake();
        // Set in Awake and cleared in OnDestroy.
        sm_Instance = this;
    }


    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Everything is hidden first, so only what UpdateVisitMenu turns on stays visible. Without
        // a visit inventory the menu stays empty.
        InitButton();

        if(NVisitInven.sm_Instance != null)
	        UpdateVisitMenu(NVisitInven.sm_Instance.IsFriend);

        // Runs after the visible set is chosen, so the grid is laid out for it.
        m_Grid.Reposition();

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }


    public void InitButton()
    {
        if(m_Honor != null)
            m_Honor.SetActive(false);
        if (m_Friend != null)
            m_Friend.SetActive(false);
        if (m_Hero != null)
            m_Hero.SetActive(false);
        if (m_Pvp != null)
            m_Pvp.SetActive(false);
        if (m_Post != null)
            m_Post.SetActive(false);
    }

    public void UpdateVisitMenu(bool bFriend)
    {
        // Friends get honor, hero, PvP and post. Others get friend request, hero and post, with no
        // honor or PvP.
        if (bFriend)
        {
            if (m_Honor != null)
                m_Honor.SetActive(true);
            if (m_Hero != null)
                m_Hero.SetActive(true);
            if (m_Pvp != null)
                m_Pvp.SetActive(true);
            if (m_Post != null)
                m_Post.SetActive(true);

            // Sets the honor button and wait label from the last honor send date.
            if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
                UpdateHonorTime(NVisitInven.sm_Instance.m_FriendInfo.last_send_honor_date);

            if (m_lbSceneName != null)
                m_lbSceneName.text = NUtil.Localize("Label_Visit_Friend");
        }
        else
        {
            if (m_Friend != null)
                m_Friend.SetActive(true);
            if (m_Hero != null)
                m_Hero.SetActive(true);
            if (m_Post != null)
                m_Post.SetActive(true);
            if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
            {
		       // 친구 아니다 = state : NFriendState friendState
				if (m_BtnFriend != null)
		            m_BtnFriend.isEnabled =( NVisitInven.sm_Instance.m_FriendInfo.state == NFriendState.NotFriend);

                // A user_seq that converts to 0 disables the friend, hero and post buttons,
                // overriding the state check above.
                if(NEncoder.StrToULong(NVisitInven.sm_Instance.m_FriendInfo.user_seq) == 0)
                {
                    if (m_BtnFriend != null)
                        m_BtnFriend.isEnabled = false;
                    if (m_BtnHero != null)
                        m_BtnHero.isEnabled = false;
                    if (m_BtnPost != null)
                        m_BtnPost.isEnabled = false;
                }
            }

            if (m_lbSceneName != null)
                m_lbSceneName.text = NUtil.Localize("Label_Visit_User");

        }
    }

    public void OnClick_ChangePreStage()
    {
        if (NLobbyManager.sm_Instance)
        {
            NLobbyManager.sm_Instance.ChangePreStage();
        }
    }

    /// <summary>
    /// Invoked by name as the yes callback from OnClick_FriendInviteSend. The coroutine runs on the
    /// session object.
    /// </summary>
    public void SendPacket_FriendInviteSend()
    {
        if (NSession.sm_Session != null && NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendInviteSend(NVisitInven.sm_Instance.m_FriendInfo.user_seq, ""));
        }
    }


    public void OnClick_FriendInviteSend()
    {
        if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
        {
            string TempMessage = string.Format(NUtil.Localize("Message_Friend_RequestSend"), NVisitInven.sm_Instance.m_FriendInfo.nick_name);
            // The box calls SendPacket_FriendInviteSend by name, so renaming that method breaks
            // the confirmation.
            NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), TempMessage, this, "SendPacket_FriendInviteSend", null, "");
        }
    }


    public void UpdateFriendState(NFriendState friendState)
    {
        if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
        {
            // The state is written into the shared friend info, so later checks see it as well as
            // the button.
            NVisitInven.sm_Instance.m_FriendInfo.state = friendState;

            if (m_BtnFriend != null)
                m_BtnFriend.isEnabled = (NVisitInven.sm_Instance.m_FriendInfo.state == NFriendState.NotFriend);
        }
    }


    public void SendPacket_FriendSendHonor()
    {
        if (NSession.sm_Session != null && NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendSendHonor(NVisitInven.sm_Instance.m_FriendInfo.user_seq, false));
        }
    }


    public void OnClick_FriendSendHonor()
    {
        if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null && NUserInstance.sm_Instance != null)
        {
            // Below HONOR_CNT_MAX the send message is shown, otherwise the cap message. Both boxes
            // name SendPacket_FriendSendHonor as the yes callback.
            if (NUserInstance.sm_Instance.Honor < NConstantsCS.WealthDefine.HONOR_CNT_MAX)
            {
                string TempMessage = string.Format(NUtil.Localize("Message_Friend_SendHonor"), NVisitInven.sm_Instance.m_FriendInfo.nick_name);
                NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), TempMessage, this, "SendPacket_FriendSendHonor", null, "");
            }
            else
            {
                // 강화 재료 상한인걸로 하였으니 강화 재료 보내기 상한인 메시지 를 써준다.
                string TempMessage = string.Format(NUtil.Localize("Message_Friend_SendHonorMax"));
                NYNMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), TempMessage, this, "SendPacket_FriendSendHonor", null, "");
            }
        }
    }


    /// <summary>
    /// Uses server time when a session exists, else local time. Honor can be sent again one day
    /// after lastCoinTime.
    /// </summary>
    public void UpdateHonorTime(DateTime lastCoinTime)
    {
        // 올려준다.
        DateTime now = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
        DateTime nextCoinTime = lastCoinTime;
        TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
        nextCoinTime += oneDay;
        TimeSpan deltaTime = nextCoinTime - now;

        bool bIsTouch = true;
        string sTime = string.Empty;

        // Example: last sent yesterday at 10:00 and now 08:30 gives 1h30m. Days is 0 and Hours is
        // 1, so the hour text shows 1 and the button is disabled. A zero or negative span
        // re-enables the button and hides the label.
        if (deltaTime.TotalSeconds > 0)
        {
            bIsTouch = false;

            // Only the largest nonzero unit is shown. A wait under one minute leaves the text
            // empty but still disables the button.
            if (deltaTime.Days > 0)
            {
                sTime = string.Format(NUtil.Localize("Time_Value_Day"), deltaTime.Days);
            }
            else if (deltaTime.Hours > 0)
            {
                sTime = string.Format(NUtil.Localize("Time_Value_Hour"), deltaTime.Hours);
            }
            else if (deltaTime.Minutes > 0)
            {
                sTime = string.Format(NUtil.Localize("Time_Value_Minute"), deltaTime.Minutes);
            }
        }

        if (m_BtnHonor != null)
            m_BtnHonor.isEnabled = bIsTouch;

        if (m_txtLastCoinTime !=null)
        {
            m_txtLastCoinTime.gameObject.SetActive(!bIsTouch);
            m_txtLastCoinTime.text = sTime;
        }
    }


    public void OnClick_Hero()
    {
        if (NVisitInven.sm_Instance != null && NVisitInven.sm_Instance.m_FriendInfo != null && NSession.sm_Session != null)
        {
            // Requests the visited user's card inventory by their user_seq.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendCardInvenInfo(NVisitInven.sm_Instance.m_FriendInfo.user_seq));
        }
    }


    public void OnClick_Pvp()
    {
        // Both static names are set on NPanelGameReadyGui before its dialog is pushed.
        NPanelGameReadyGui.sm_titleName = NUtil.Localize("Label_Challenge_Ready");
        NPanelGameReadyGui.sm_troopName = NUtil.Localize("Label_Challenge_Mode");
        NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/raid/NPanelGameReadyGuiPreFab.prefab", GameLoad.CachingType.Mortality_LoadStep);
    }


    public void StartPvpGameWidhFriend()
    {

        if (NStageInstance.sm_Instance == null || NVisitInven.sm_Instance == null)
            return;
		int stageID = 5007; // 서버와 약속된 stageID
		
        // Stage data for this ID is stored as the stage to try before the start request is sent.
        NStageInstance.sm_Instance.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(stageID);
        
        NStageInstance.sm_Instance.SendStartPvpGameWithFriend();

    }

    public void OnClick_post()
    {
        if (NVisitInven.sm_Instance == null )
            return;

        GameObject TempDlg = NManagerBase.sm_BaseInstance.PushDialog("bundle/gui/post/NPostSendBoxPrefab.prefab", GameLoad.CachingType.Mortality_LoadStep);
        NPostSendMessage TempPost = TempDlg.GetComponent<NPostSendMessage>();

        // The post dialog is given the visited user's friend info when it carries an
        // NPostSendMessage component.
        if(TempPost != null)
            TempPost.UpdateSetPost(NVisitInven.sm_Instance.m_FriendInfo);

        return;

    }
}
