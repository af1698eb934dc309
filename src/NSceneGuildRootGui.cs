/*
 * Drives the guild scene's tab bar: each tab handler closes the other guild panel dialogs, opens
 * its own panel if none exists, records the current menu and re-selects the matching toggle. A
 * static reservation lets other code choose which tab opens when the scene starts, and Start
 * consumes it once. Each frame, Update reads a pending "last screen" value kept on the guild
 * inventory and, during a guild war, reopens the enemy-guild view and the attack dialog for the
 * remembered gate, then clears the value. New-content badges for lobby, lab and members are
 * refreshed from values on the guild inventory.
 */
using UnityEngine;

public class NSceneGuildRootGui : NSceneRootGuiBase
{
    //------
    public static NSceneGuildRootGui sm_Instance = null;

    // ===========================================================
    public UIToggle[] m_GuildToggles;
    /// <summary>
    /// Badge objects shown or hidden by UpdateGuildNewMark; m_NewLabCount receives the lab count
    /// even while its badge is hidden.
    /// </summary>
    public GameObject m_NewLobbyObj;
    public GameObject m_NewLabObj;
    public UILabel m_NewLabCount;
    public GameObject m_NewMemberObj;

    [HideInInspector]
    public bool m_LockLastScreen = false;                                   // 메뉴 전환에 의한 마지막 화면 유무 결정

    [HideInInspector]
    private GuildMenu m_MenuIndex = GuildMenu.GM_LOBBY;
    /// <summary>
    /// Values double as indices into m_GuildToggles; GM_END has no toggle and no switch case.
    /// </summary>
    public enum GuildMenu
    {
        GM_LOBBY = 0,
        GM_MEMBER = 1,
        GM_CASTLE = 2,
        GM_DUNGEN = 3,
        GM_LABORATORY = 4,
        GM_SHOP = 5,
        GM_RANK = 6,
        GM_END
    }

    /// <summary>
    /// Static so it can be set before this GUI exists; Start reads it through
    /// UpdateToggleReservation, which resets it to GM_LOBBY once taken.
    /// </summary>
    static public GuildMenu m_ToggleReservation = GuildMenu.GM_LOBBY;        // 길드 탭에서 GuildMenu를 메뉴 열어달라고 예약해 놓는 변수
    static public GuildMenu ToggleReservation
    {
        get { return m_ToggleReservation; }
        set { m_ToggleReservation = value; }
    }

    // ===========================================================
    protected override void Awake()
    {
        base.Awake();

        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        // Badges are set from the guild inventory before any tab is opened.
        UpdateGuildNewMark();

        // ToggleReservation에 따라 메뉴의 토글 처리
        UpdateToggleReservation();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Takes the reservation only when it differs from the current menu and resets it to the lobby
    /// so a later scene start defaults to the lobby, then opens the tab for the resulting menu.
    /// Example: reservation GM_SHOP with m_MenuIndex GM_LOBBY leaves m_MenuIndex GM_SHOP, the
    /// reservation GM_LOBBY, and runs OnToggle_Shop.
    /// </summary>
    public void UpdateToggleReservation()
    {
        if (m_MenuIndex != m_ToggleReservation)
        {
            m_MenuIndex = m_ToggleReservation;
            m_ToggleReservation = GuildMenu.GM_LOBBY;
        }

        // GM_END matches no case, so no tab is opened for it.
        switch (m_MenuIndex)
        {
            case GuildMenu.GM_LOBBY:
                OnToggle_Lobby();
                break;
            case GuildMenu.GM_MEMBER:
                OnToggle_Member();
                break;
            case GuildMenu.GM_CASTLE:
                OnToggle_Castle();
                break;
            case GuildMenu.GM_DUNGEN:
                // The dungeon case opens the lobby tab, which sets m_MenuIndex back to GM_LOBBY,
                // then pushes the training dialog on top only if none is open yet.
                OnToggle_Lobby();			// 길드 시작 조건에 맞게 작동
                {
                    if(NGuildManager.sm_Instance != null && NGuildTrainingGui.sm_Instance == null)
                        NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTrainingDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
                }
                break;
            case GuildMenu.GM_LABORATORY:
                OnToggle_Laboratory();
                break;
            case GuildMenu.GM_SHOP:
                OnToggle_Shop();
                break;
            case GuildMenu.GM_RANK:
                OnToggle_Rank();
                break;
        }
    }

    /// <summary>
    /// Selects the toggle for m_MenuIndex; a negative value is clamped to the first toggle, and an
    /// index past the array or a null slot is skipped.
    /// </summary>
    void UpdateToggle()
    {
        int guildMenuIndex = (int)m_MenuIndex;
        if (guildMenuIndex < 0)
            guildMenuIndex = 0;

        if (m_GuildToggles != null && guildMenuIndex < m_GuildToggles.Length && m_GuildToggles[guildMenuIndex] != null)
            m_GuildToggles[guildMenuIndex].value = true;
    }

    // =============================================================================================================
    void Update()
    {
        if (m_LockLastScreen == false)
        {
            // 처리할 대기값이 있는가?
            NGuildLastScreen gls = NGuildLastScreen.None;
            // With no guild inventory gls stays None and hits the default case, so the cases below
            // dereference the inventory only when it exists.
            if(NGuildInven.sm_Instance)
                gls = NGuildInven.sm_Instance.GuildLastScreen;

            switch (gls)
            {
                // Each war case acts only while the castle dialog is open, its target dialog is
                // not, and the war state is Ready or War. The pending value is cleared after this
                // one check even when those conditions fail, so it is not retried on a later
                // frame.
                case NGuildLastScreen.GuildWar_Lobby:
                    {
                        // Unlike the gate cases, this case checks for an open war dialog and opens
                        // no attack dialog.
                        if (NPanelGuildCastleDlg.sm_Instance != null && NPanelGuildWarDlg.sm_Instance == null)
                        {
                            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
                            {
                                NPanelGuildCastleDlg.sm_Instance.OnClick_ShowEnemyGuild();
                            }
                        }
                    }
                    break;
                case NGuildLastScreen.GuildWar_Door:
                    {
                        if (NPanelGuildCastleDlg.sm_Instance != null && NGuildWarAttackDlg.sm_Instance == null)
                        {
                            if(NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
                            {
                                NPanelGuildCastleDlg.sm_Instance.OnClick_ShowEnemyGuild();
                                // Each gate case shows the enemy guild first, then opens the
                                // attack dialog for its own gate.
                                OpenGuildAttackDlg(NGuildGate.GateDoor);
                            }
                        }
                    }
                    break;
                case NGuildLastScreen.GuildWar_Wall:
                    {
                        if (NPanelGuildCastleDlg.sm_Instance != null && NGuildWarAttackDlg.sm_Instance == null)
                        {
                            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
                            {
                                NPanelGuildCastleDlg.sm_Instance.OnClick_ShowEnemyGuild();
                                OpenGuildAttackDlg(NGuildGate.GateWall);
                            }
                        }
                    }
                    break;
                case NGuildLastScreen.GuildWar_Tower:
                    {
                        if (NPanelGuildCastleDlg.sm_Instance != null && NGuildWarAttackDlg.sm_Instance == null)
                        {
                            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
                            {
                                NPanelGuildCastleDlg.sm_Instance.OnClick_ShowEnemyGuild();
                                OpenGuildAttackDlg(NGuildGate.GateTower);
                            }
                        }
                    }
                    break;
                case NGuildLastScreen.GuildWar_Room:
                    {
                        if (NPanelGuildCastleDlg.sm_Instance != null && NGuildWarAttackDlg.sm_Instance == null)
                        {
                            if (NGuildInven.sm_Instance.WarState == NGuildWarState.Ready || NGuildInven.sm_Instance.WarState == NGuildWarState.War)
                            {
                                NPanelGuildCastleDlg.sm_Instance.OnClick_ShowEnemyGuild();
                                OpenGuildAttackDlg(NGuildGate.GateRoom);
                            }
                        }
                    }
                    break;
                // Guild_Member does nothing here but still reaches the reset after the switch,
                // which consumes the value.
                case NGuildLastScreen.Guild_Member:
                    break;

                // None and any unlisted value return before the reset, leaving the inventory's
                // value as it is.
                default:
                    {
                        return;
                    }
            }

            // 해결하고 설정 해제 시켜 버려
            if(NGuildInven.sm_Instance)
                NGuildInven.sm_Instance.GuildLastScreen = NGuildLastScreen.None;
        }

    }
    /// <summary>
    /// Does nothing if an attack dialog already exists or there is no guild manager. After creating
    /// the dialog it records the gate in three places, the current try's stage data, the guild war
    /// instance and the dialog component, skipping any whose target is missing.
    /// </summary>
    void OpenGuildAttackDlg(NGuildGate guildGate)
    {
        if (NGuildWarAttackDlg.sm_Instance == null && NGuildManager.sm_Instance != null)
        {
            GameObject obj = NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NGuildWarAttackDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
            if (obj != null)
            {
                // stageData 설정. NStageInstance.sm_Instance.TryGameData.TryStageData
                if (NStageInstance.sm_Instance != null && NDataManager.sm_Instance != null)
                {
                    // The stage id is 5000 plus the gate's integer value, so each gate looks up
                    // its own stage entry; a gate whose value is 2 would look up stage 5002.
                    NStageInstance.sm_Instance.TryGameData.TryStageData = NDataManager.sm_Instance.FindStageData(5000 + (int)guildGate);
                }

                if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.GuildWarInst != null)
                {
                    NGuildInven.sm_Instance.GuildWarInst.TryGuildGate = guildGate;
                }

                NGuildWarAttackDlg comp = obj.GetComponent<NGuildWarAttackDlg>();
                if (comp != null)
                {
                    comp.GuildGate = guildGate;
                }
            }
        }
    }

    public void OnClick_ChangeToPreSceneStage()
    {
        // Does nothing when no guild manager exists.
        if (NGuildManager.sm_Instance != null)
        {
            NGuildManager.sm_Instance.ChangeToPreSceneStage();
        }
    }

    //-------------------------------------------------
    public void OnToggle_Lobby()
    {
        // Each tab handler sets m_MenuIndex first, closes the other guild panels through their
        // static instances, creates its own panel only if no instance exists, and syncs the toggle
        // last so it reflects the new menu.
        m_MenuIndex = GuildMenu.GM_LOBBY;

        if (NPanelGuildMemberDlg.sm_Instance != null)
            NPanelGuildMemberDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildCastleDlg.sm_Instance != null)
            NPanelGuildCastleDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildDungeonDlg.sm_Instance)
            NPanelGuildDungeonDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildLaboratoryDlg.sm_Instance)
            NPanelGuildLaboratoryDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildShopDlg.sm_Instance)
            NPanelGuildShopDlg.sm_Instance.OnClick_Close();

        // The war dialog is closed as well, although no tab opens it.
        if (NPanelGuildWarDlg.sm_Instance)
            NPanelGuildWarDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildRankDlg.sm_Instance)
            NPanelGuildRankDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildLobbyDlg.sm_Instance == null)
        {
            if(NGuildManager.sm_Instance!= null )
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildLobbyDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
        }

        UpdateToggle();
    }

    /// <summary>
    /// Besides the usual tab switch, the member tab clears and then re-evaluates the new-member
    /// badge.
    /// </summary>
    public void OnToggle_Member()
    {
        m_MenuIndex = GuildMenu.GM_MEMBER;

        // The badge is hidden here, but UpdateGuildNewMark below sets it again from the
        // inventory's m_IsGuildNewMember.
        if (m_NewMemberObj != null)
            m_NewMemberObj.gameObject.SetActive(false);

        if (NPanelGuildLobbyDlg.sm_Instance != null)
            NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildCastleDlg.sm_Instance != null)
            NPanelGuildCastleDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildDungeonDlg.sm_Instance)
            NPanelGuildDungeonDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildLaboratoryDlg.sm_Instance)
            NPanelGuildLaboratoryDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildShopDlg.sm_Instance)
            NPanelGuildShopDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildWarDlg.sm_Instance)
            NPanelGuildWarDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildRankDlg.sm_Instance)
            NPanelGuildRankDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildMemberDlg.sm_Instance == null)
        {
            if(NGuildManager.sm_Instance != null )
            NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildMemberDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
        }

        UpdateGuildNewMark();
        UpdateToggle();
    }

    /// <summary>
    /// Castle does not open: m_MenuIndex is left unchanged, the castle toggle is switched off and
    /// the current menu's toggle turned back on, and a coming-soon message box is shown.
    /// </summary>
    public void OnToggle_Castle()
    {
        m_GuildToggles[(int)GuildMenu.GM_CASTLE].value = false;
        if ((int)m_MenuIndex < m_GuildToggles.Length && m_GuildToggles[(int)m_MenuIndex] != null)
            m_GuildToggles[(int)m_MenuIndex].value = true;
        NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Lobby_Menu_Guild"), NUtil.Localize("Message_Common_ComingSoon"));

        UpdateToggle();
    }

    public void OnToggle_Dungeon()
    {
        // The dungeon handler skips closing the dungeon dialog, since that is the panel it keeps
        // or creates.
        m_MenuIndex = GuildMenu.GM_DUNGEN;

        if (NPanelGuildLobbyDlg.sm_Instance != null)
            NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildMemberDlg.sm_Instance != null)
            NPanelGuildMemberDlg.sm_Instance.OnClick_Close();
        if (NPanelGuildCastleDlg.sm_Instance != null)
            NPanelGuildCastleDlg.sm_Instance.OnClick_Close();


        if (NPanelGuildLaboratoryDlg.sm_Instance)
            NPanelGuildLaboratoryDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildShopDlg.sm_Instance)
            NPanelGuildShopDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildWarDlg.sm_Instance)
            NPanelGuildWarDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildRankDlg.sm_Instance)
            NPanelGuildRankDlg.sm_Instance.OnClick_Close();


        if (NPanelGuildDungeonDlg.sm_Instance == null)
        {
            if(NGuildManager.sm_Instance != null )
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildDungeonDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
        }

        UpdateToggle();
    }

    public void OnToggle_Laboratory()
    {
        m_MenuIndex = GuildMenu.GM_LABORATORY;

        if (NPanelGuildLobbyDlg.sm_Instance != null)
            NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildMemberDlg.sm_Instance != null)
            NPanelGuildMemberDlg.sm_Instance.OnClick_Close();
        if (NPanelGuildCastleDlg.sm_Instance != null)
            NPanelGuildCastleDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildDungeonDlg.sm_Instance)
            NPanelGuildDungeonDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildShopDlg.sm_Instance)
            NPanelGuildShopDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildWarDlg.sm_Instance)
            NPanelGuildWarDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildRankDlg.sm_Instance)
            NPanelGuildRankDlg.sm_Instance.OnClick_Close();


        if (NPanelGuildLaboratoryDlg.sm_Instance == null)
        {
            if(NGuildManager.sm_Instance != null )
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildLaboratoryDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
        }

        UpdateToggle();
    }

    public void OnToggle_Shop()
    {
        m_MenuIndex = GuildMenu.GM_SHOP;

        if (NPanelGuildLobbyDlg.sm_Instance != null)
            NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildMemberDlg.sm_Instance != null)
            NPanelGuildMemberDlg.sm_Instance.OnClick_Close();
        if (NPanelGuildCastleDlg.sm_Instance != null)
            NPanelGuildCastleDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildDungeonDlg.sm_Instance)
            NPanelGuildDungeonDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildLaboratoryDlg.sm_Instance)
            NPanelGuildLaboratoryDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildWarDlg.sm_Instance)
            NPanelGuildWarDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildRankDlg.sm_Instance)
            NPanelGuildRankDlg.sm_Instance.OnClick_Close();


        if (NPanelGuildShopDlg.sm_Instance == null)
        {
            if(NGuildManager.sm_Instance != null )
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildShopDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
        }

        UpdateToggle();
    }

    public void OnToggle_Rank()
    {
        // Same pattern as the other handlers; the shop dialog is simply closed later in the
        // sequence.
        m_MenuIndex = GuildMenu.GM_RANK;

        if (NPanelGuildLobbyDlg.sm_Instance != null)
            NPanelGuildLobbyDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildMemberDlg.sm_Instance != null)
            NPanelGuildMemberDlg.sm_Instance.OnClick_Close();
        if (NPanelGuildCastleDlg.sm_Instance != null)
            NPanelGuildCastleDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildDungeonDlg.sm_Instance)
            NPanelGuildDungeonDlg.sm_Instance.OnClick_Close();


        if (NPanelGuildLaboratoryDlg.sm_Instance)
            NPanelGuildLaboratoryDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildWarDlg.sm_Instance)
            NPanelGuildWarDlg.sm_Instance.OnClick_Close();


        if (NPanelGuildShopDlg.sm_Instance)
            NPanelGuildShopDlg.sm_Instance.OnClick_Close();

        if (NPanelGuildRankDlg.sm_Instance == null)
        {
            if(NGuildManager.sm_Instance != null )
                NGuildManager.sm_Instance.CreateGui("bundle/gui/guild/NPanelGuildRankDlg.prefab", null, GameLoad.CachingType.Mortality_LoadStep);
        }

        UpdateToggle();
    }

    // ================================================================================================
    public void UpdateGuildMemberRegTime(System.DateTime guild_member_reg_time)
    {
        // 플레이어가 갖고 있는 시간이랑 업데이트 된 시간 비교해서 New
        bool isNew = false;
        // New members are flagged only when a previous time was stored and the given time is
        // later; on the first call the stored string is empty, so nothing counts as new. Example:
        // stored 10:00, given 10:05 gives true; given 10:00 again gives false.
        if (string.IsNullOrEmpty(NConfigManager.LastGuildMemberRegTime) == false)
        {
            // Parsed with the current culture, matching the ToString used below to save it.
            System.DateTime lastRegTime = System.DateTime.Parse(NConfigManager.LastGuildMemberRegTime);

            if (guild_member_reg_time > lastRegTime)
            {
                isNew = true;
            }
        }

        // 시간 갱신
        NConfigManager.LastGuildMemberRegTime = guild_member_reg_time.ToString();

        // The flag lives on the guild inventory so UpdateGuildNewMark reads the same value
        // whenever it runs.
        NGuildInven.sm_Instance.m_IsGuildNewMember = isNew;
        UpdateGuildNewMark();
    }

    /// <summary>
    /// With no guild inventory every badge is hidden and the lab count reads 0.
    /// </summary>
    public void UpdateGuildNewMark()
    {
        bool isNewLobby = false;
        int newLab = 0;
        bool isNewMember = false;

        if (NGuildInven.sm_Instance != null)
        {
            isNewLobby = NGuildInven.sm_Instance.IsLobbyNew;
            newLab = NGuildInven.sm_Instance.NewLab;
            isNewMember = NGuildInven.sm_Instance.m_IsGuildNewMember;
        }

        if (m_NewLobbyObj != null)
            m_NewLobbyObj.gameObject.SetActive(isNewLobby);

        // The lab badge shows only for a positive count, while the count label is updated either
        // way.
        if (m_NewLabObj != null)
            m_NewLabObj.gameObject.SetActive(newLab > 0);

        if (m_NewLabCount != null)
            m_NewLabCount.text = newLab.ToString();

        if (m_NewMemberObj != null)
            m_NewMemberObj.gameObject.SetActive(isNewMember);
    }
}
