/*
 * Scene root for the guild-less screen. Four toggles each open one guild panel (join, rank,
 * create, request) through NGuildManager and close the other three, so at most one of these panels
 * stays open. Start asks NGuildInven for the guild join request list, and OnClick_PreStage leaves
 * the scene through NGuildManager.
 */
using UnityEngine;

public class NSceneNoneGuildRootGui : NSceneRootGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is non-null only while this scene root is
    /// alive.
    /// </summary>
    public static NSceneNoneGuildRootGui sm_Instance = null;

    /// <summary>
    /// Index order matters to the handlers below: 0 join, 1 rank, 2 create, 3 request. Each handler
    /// checks the array length before indexing.
    /// </summary>
    public UIToggle[] m_GuildToggles = null;

    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;

    }

    protected override void Start()
    {
        // The base Start runs first, then the request is sent only if the guild inventory
        // singleton exists.
        base.Start();

        // 가입 신청 목록 확인은 최초 1회.
        if (NGuildInven.sm_Instance != null)
            NGuildInven.sm_Instance.Request_GuildJoinReqList();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }


    private void Update()
    {
    }

    /// <summary>
    /// Returns to the previous stage. Nothing happens if NGuildManager is absent.
    /// </summary>
    public void OnClick_PreStage()
    {
        if (NGuildManager.sm_Instance != null)
        {
            NGuildManager.sm_Instance.ChangeToPreSceneStage();
        }
    }


    /// <summary>
    /// Toggle callbacks also fire when a toggle turns off, so the value check restricts this to the
    /// on transition. The other panels close first, and the join panel is created only if it is not
    /// already open, so selecting it again never duplicates it.
    /// </summary>
    public void OnToggle_GuildJoin()
    {
        if (m_GuildToggles != null && 0 < m_GuildToggles.Length &&
            m_GuildToggles[0] != null && m_GuildToggles[0].value == true)
        {
            if (NPanelGuildRankDlg.sm_Instance)    NPanelGuildRankDlg.sm_Instance.OnClick_Close();
            if (NPanelGuildCreateDlg.sm_Instance)  NPanelGuildCreateDlg.sm_Instance.OnClick_Close();
			if (NPanelGuildRequestDlg.sm_Instance) NPanelGuildRequestDlg.sm_Instance.OnClick_Close();


            if (NPanelGuildJoinDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildJoinDlg.prefab");
        }
    }

    /// <summary>
    /// Same pattern as the join toggle, for toggle 1: it closes the join, create and request
    /// panels, then opens the rank panel if that panel is absent.
    /// </summary>
    public void OnToggle_GuildRank()
    {
        if (m_GuildToggles != null && 1 < m_GuildToggles.Length &&
            m_GuildToggles[1] != null && m_GuildToggles[1].value == true)
        {
            if (NPanelGuildJoinDlg.sm_Instance)    NPanelGuildJoinDlg.sm_Instance.OnClick_Close();
            if (NPanelGuildCreateDlg.sm_Instance)  NPanelGuildCreateDlg.sm_Instance.OnClick_Close();
			if (NPanelGuildRequestDlg.sm_Instance) NPanelGuildRequestDlg.sm_Instance.OnClick_Close();


            if (NPanelGuildRankDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildRankDlg.prefab");
        }
    }

    /// <summary>
    /// Toggle 2 closes the other three panels and opens the create panel only when no instance
    /// exists yet.
    /// </summary>
    public void OnToggle_GuildCreate()
    {
        if (m_GuildToggles != null && 2 < m_GuildToggles.Length &&
            m_GuildToggles[2] != null && m_GuildToggles[2].value == true)
        {
            if (NPanelGuildJoinDlg.sm_Instance)    NPanelGuildJoinDlg.sm_Instance.OnClick_Close();
            if (NPanelGuildRankDlg.sm_Instance)    NPanelGuildRankDlg.sm_Instance.OnClick_Close();
			if (NPanelGuildRequestDlg.sm_Instance) NPanelGuildRequestDlg.sm_Instance.OnClick_Close();


            if (NPanelGuildCreateDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildCreateDlg.prefab");
        }
    }


	/// <summary>
	/// Toggle 3 closes the join, rank and create panels and opens the request panel if it is not
	/// already open.
	/// </summary>
	public void OnToggle_GuildRequest()
	{
		if (m_GuildToggles != null && 3 < m_GuildToggles.Length &&
			m_GuildToggles[3] != null && m_GuildToggles[3].value == true)
		{
			if (NPanelGuildJoinDlg.sm_Instance) NPanelGuildJoinDlg.sm_Instance.OnClick_Close();
			if (NPanelGuildRankDlg.sm_Instance) NPanelGuildRankDlg.sm_Instance.OnClick_Close();
			if (NPanelGuildCreateDlg.sm_Instance) NPanelGuildCreateDlg.sm_Instance.OnClick_Close();


			if (NPanelGuildRequestDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
				NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildRequestDlg.prefab");
		}
	}

}
