/*
 * Lets the player choose a recipient from three tabs: friends, guild members and a friend search.
 * Start hides all three lists and clears the recommended-friend dictionary, so the search tab
 * opens empty. Each toggle change calls OnClick_TabChange, which shows and loads or hides the
 * matching list, records the active tab in m_SelectGroup and then has UpdateGuiFrame draw that tab
 * or its warning. OnClick_FriendSearch sends the search text to the session.
 */
using UnityEngine;

public class NPostSendSelect : NGuiBase
{
    public static NPostSendSelect           sm_Instance     =   null;
    public UIToggle [] m_TogglePostSelect;
    /// <summary>
    /// Zero-based index of the tab last switched on; UpdateGuiFrame switches on it.
    /// </summary>
    private int m_SelectGroup;

    public NFriendListBaseGui               m_FriendList;
    public NFriendListBaseGui               m_SearchList;
    public NGuildMemberFrameGui             m_GuildMemberList;

    public GameObject                       m_WarningNoFriend;
    public GameObject                       m_WarningNoGuild;
    public GameObject                       m_WarningNoSearch;

    public UIInput                          m_InputSearch;

    void    Awake()
    {
        sm_Instance     =   this;
    }

    protected override void    Start()
    {
        base.Start();

        if (m_FriendList != null)
        {
            m_FriendList.gameObject.SetActive(false);
        }

        if (m_SearchList != null)
        {
            m_SearchList.gameObject.SetActive(false);
        }

        if (m_GuildMemberList != null)
        {
            m_GuildMemberList.gameObject.SetActive(false);
        }

        if (NFriendInven.sm_Instance != null)
        {
            if (NFriendInven.sm_Instance.m_RecommendFriendDictionary != null && NFriendInven.sm_Instance.m_RecommendFriendDictionary.Count > 0)
            {
                // Emptying the dictionary here means the search tab shows its no-result warning
                // until the dictionary is filled again.
                NFriendInven.sm_Instance.m_RecommendFriendDictionary.Clear();
            }
        }
    }

    protected override void    OnDestroy()
    {
        base.OnDestroy();

        sm_Instance =   null;
    }

    public void OnClick_TabChange(int menuNo)
    {
        if (m_TogglePostSelect != null)
        {
            // Toggle numbers are 1-based: menuNo 1 gives index 0 and menuNo 3 gives 2; menuNo 0
            // gives Clamp(-1, 0, 0) = 0.
            int i = Mathf.Clamp((menuNo - 1), 0, menuNo);
            // Out-of-range indices or missing toggles are ignored, so nothing is shown or
            // refreshed.
            if (i < m_TogglePostSelect.Length && m_TogglePostSelect[i] != null)
            {
                // The same handler runs when a toggle turns on and when it turns off; only turning
                // on changes m_SelectGroup.
                if (m_TogglePostSelect[i].value)
                {
                    m_SelectGroup   =   i;
                    switch (i)
                    {
                        case 0:     // 친구 리스트.
                            if (m_FriendList != null)
                            {
                                m_FriendList.gameObject.SetActive(true);
                            }

                            if (m_FriendList != null)
                            {
                                // Asks for fresh friend data; UpdateGuiFrame below draws whatever
                                // the dictionary holds at this moment.
                                m_FriendList.Refresh_SendPacket();
                            }
                            break;
                        case 1:     // 길드원 리스트.
                            if (m_GuildMemberList != null)
                            {
                                m_GuildMemberList.gameObject.SetActive(true);

                                // With a guild whose info is already loaded, the member list is
                                // drawn directly; otherwise guild info is requested from the
                                // server.
                                if (NGuildInven.sm_Instance.ExistGuild)
                                {
                                    if (m_WarningNoGuild != null)
                                    {
                                        m_WarningNoGuild.SetActive(false);
                                    }

                                    if (NGuildInven.sm_Instance.MyGuildInst != null)
                                    {
                                        if (m_GuildMemberList != null)
                                        {
                                            m_GuildMemberList.UpdateGuildMemberFrameGui();
                                        }
                                    }
                                    else
                                    {
                                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildInfo(NGuildInven.sm_Instance.GuildSeq, false));
                                    }
                                }
                                else
                                {
                                    if (m_WarningNoGuild != null)
                                    {
                                        m_WarningNoGuild.SetActive(true);
                                    }
                                }
                            }
                            break;
                        case 2:     // 친구 검색 리스트.
                            if (m_SearchList != null)
                            {
                                m_SearchList.gameObject.SetActive(true);
                            }

                            // Only the warning is decided here; UpdateGuiFrame draws the results.
                            if (NFriendInven.sm_Instance != null && NFriendInven.sm_Instance.m_RecommendFriendDictionary != null && NFriendInven.sm_Instance.m_RecommendFriendDictionary.Count > 0)
                            {
                                if (m_WarningNoSearch != null)
                                {
                                    m_WarningNoSearch.SetActive(false);
                                }
                            }
                            else
                            {
                                if (m_WarningNoSearch != null)
                                {
                                    m_WarningNoSearch.SetActive(true);
                                }
                            }
                            break;
                        // Indices beyond 2, possible when more toggles are wired, act like the
                        // friends tab.
                        default:
                            if (m_FriendList != null)
                            {
                                m_FriendList.gameObject.SetActive(true);
                            }

                            if (m_FriendList != null)
                            {
                                m_FriendList.Refresh_SendPacket();
                            }
                            break;
                    }
                }
                else
                {
                    // Turning a toggle off only hides its list; the warnings stay as they were.
                    switch (i)
                    {
                        case 0:
                            if (m_FriendList != null)
                            {
                                m_FriendList.gameObject.SetActive(false);
                            }
                            break;
                        case 1:
                            if (m_GuildMemberList != null)
                            {
                                m_GuildMemberList.gameObject.SetActive(false);
                            }
                            break;
                        case 2:
                            if (m_SearchList != null)
                            {
                                m_SearchList.gameObject.SetActive(false);
                            }
                            break;
                        default:
                            if (m_FriendList != null)
                            {
                                m_FriendList.gameObject.SetActive(false);
                            }
                            break;
                    }
                }

                // Runs in both the on and the off case; after a toggle turns off, it redraws the
                // last tab that was switched on.
                UpdateGuiFrame();
            }
        }
    }

    public void UpdateGuiFrame()
    {
        switch (m_SelectGroup)
        {
            case 0:     // 친구 리스트.
                if (m_FriendList != null)
                {
                    // The friend list is drawn only when the game-friend dictionary has entries;
                    // otherwise the no-friend warning is shown instead.
                    if (NFriendInven.sm_Instance != null && NFriendInven.sm_Instance.m_GameFriendDictionary != null && NFriendInven.sm_Instance.m_GameFriendDictionary.Count > 0)
                    {
                        if (m_WarningNoFriend != null)
                        {
                            m_WarningNoFriend.SetActive(false);
                        }

                        m_FriendList.UpdateGui();
                    }
                    else
                    {
                        if (m_WarningNoFriend != null)
                        {
                            m_WarningNoFriend.SetActive(true);
                        }
                    }
                }
                break;
            case 1:     // 길드원 리스트.
                // With guild info loaded but no members yet, the member list is requested from the
                // server instead of drawn.
                if (NGuildInven.sm_Instance.ExistGuild && NGuildInven.sm_Instance.MyGuildInst != null)
                {
                    if (NGuildInven.sm_Instance.MyGuildInst.Memebers != null && NGuildInven.sm_Instance.MyGuildInst.Memebers.Count > 0)
                    {
                        if (m_GuildMemberList != null)
                        {
                            m_GuildMemberList.UpdateGuildMemberFrameGui();
                        }
                    }
                    else
                    {
                        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildMemberList(NGuildInven.sm_Instance.MyGuildInst.Seq));
                    }
                }
                break;
            case 2:     // 친구 검색 리스트.
                if (NFriendInven.sm_Instance != null && NFriendInven.sm_Instance.m_RecommendFriendDictionary != null && NFriendInven.sm_Instance.m_RecommendFriendDictionary.Count > 0)
                {
                    if (m_WarningNoSearch != null)
                    {
                        m_WarningNoSearch.SetActive(false);
                    }

                    if (m_SearchList != null)
                    {
                        m_SearchList.UpdateGui();
                    }
                }
                else
                {
                    if (m_WarningNoSearch != null)
                    {
                        m_WarningNoSearch.SetActive(true);
                    }
                }
                break;
            // Matches the default case of OnClick_TabChange and treats an unknown group as the
            // friends tab.
            default:
                if (m_FriendList != null)
                {
                    m_FriendList.UpdateGui();
                }
                break;
        }
    }

    public void OnClick_FriendSearch()
    {
        string  filterString    =   string.Empty;
        
        if(m_InputSearch != null)
        {
            filterString    =   m_InputSearch.value;
        }

        // Empty or missing input shows an error notice and sends nothing.
        if (string.IsNullOrEmpty(filterString))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize( "Label_Common_Notify" ), NUtil.Localize("Message_NickName_Err1"));
            return;
        }

        if (NSession.sm_Session != null)
        {
            // Results come back through the session; this method does not redraw the search tab
            // itself.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_FriendSearch(filterString));
        }
    }
}
