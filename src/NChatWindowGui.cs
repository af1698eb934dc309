/*
 * Runs the chat window. It has two sets of group panels, short and expanded, indexed by
 * NChatGroup, and it switches between channel chat and guild chat, showing the current channel and
 * asking NetManager to connect to the matching chat service. The selected chat type is static (0
 * for channel, 1 for guild), so it carries over to the next window. NChatManager pushes new lines
 * through Add_Chat and Add_Chat_Guild, which reach only active panels; a hidden panel is refilled
 * through UpdateGui when it is shown.
 */
using UnityEngine;

public class NChatWindowGui : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; NChatManager checks it before forwarding lines.
    /// </summary>
    public static NChatWindowGui sm_Instance = null;

    public UIInput m_Input = null;

    public GameObject m_ChannelChangeDlg    = null;
    public UILabel m_ChannelLabel           = null;

    /// <summary>
    /// Both arrays are indexed by NChatGroup: 0 Tip, 1 Takes, 2 Chat, 3 Guild.
    /// </summary>
    public NChatGroupGui[] m_ShotChatGuis   = null;
    public NChatGroupGui[] m_ExpandChatGuis = null;

    public UIToggle[] m_ChatTypeToggles     = null;

    /// <summary>
    /// True while one expanded panel replaces the short panels; m_ExpandIndex records which one.
    /// </summary>
    private bool m_bExpand = false;
    private int m_ExpandIndex = 0;
    private static int sm_SelectChatType = 0;

    public enum NChatGroup : int
    {
        Tip,
        Takes,
        Chat,
        Guild,
        Max,
    }

    /// <summary>
    /// Guild mode is value 1; any other value counts as channel chat.
    /// </summary>
    public static bool IsGuildChat() { return sm_SelectChatType == 1; }

    void Awake()
    {
        sm_Instance = this;
    }

    // Use this for initialization
	protected override void Start () {
        base.Start();

        // A player with no guild is put back on channel chat; if NGuildInven does not exist, the
        // stored choice is kept.
        if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild == false)
        {
            sm_SelectChatType = 0;
        }

        InitGui();

        if (NGameManager.sm_GameManager != null)
        {
            NGameManager.sm_GameManager.SetOutlineSystem(false, Color.white, 0);
        }

        // The connection follows InitGui so that it uses the chat type settled above.
        ConnectChat();
    }

	protected override void OnDestroy ()
    {
        base.OnDestroy();

        sm_Instance = null;
	}
	
#region gui method
    /// <summary>
    /// Marks the toggles, shows and refreshes the short panels, and hides the expanded ones.
    /// UpdateChatGroup then shows only one of Chat or Guild to match the selected type, and the
    /// channel label is refreshed last.
    /// </summary>
    public void InitGui()
    {
        UpdateChatToggle();

        if(m_Input != null)
        {
            m_Input.characterLimit = NConstantsCS.Chat.MAX_CHAT_LENGTH;
            m_Input.defaultText = NUtil.Localize("TagDefaultText");
        }

        if(m_ShotChatGuis != null)
        {
            foreach(NChatGroupGui gui in m_ShotChatGuis)
            {
                if(gui == null)
                {
                    continue;
                }

                gui.gameObject.SetActive(true);
                gui.UpdateGui();
            }
        }

        if(m_ExpandChatGuis != null)
        {
            foreach(NChatGroupGui gui in m_ExpandChatGuis)
            {
                if(gui == null)
                {
                    continue;
                }

                gui.gameObject.SetActive(false);
            }
        }

        UpdateChatGroup();

        if(m_ChatTypeToggles != null && sm_SelectChatType < m_ChatTypeToggles.Length && m_ChatTypeToggles[sm_SelectChatType] != null)
        {
            m_ChatTypeToggles[sm_SelectChatType].value = true;
        }

        ChangeChannel(); 
    }

    /// <summary>
    /// Hides every short panel and shows only the expanded panel at index. UpdateGui runs on every
    /// expanded panel, including the hidden ones.
    /// </summary>
    public void OnClick_Expand(int index)
    {
        m_bExpand = true;
        m_ExpandIndex = index;

        if(m_ShotChatGuis != null)
        {
            foreach(NChatGroupGui gui in m_ShotChatGuis)
            {
                if(gui == null)
                {
                    continue;
                }

                gui.gameObject.SetActive(false);
                gui.UnActiveAll();
            }
        }

        if(m_ExpandChatGuis != null)
        {
            for(int i = 0; i < m_ExpandChatGuis.Length; i++)
            {
                if(m_ExpandChatGuis[i] == null)
                {
                    continue;
                }

                m_ExpandChatGuis[i].gameObject.SetActive(i == index);
                m_ExpandChatGuis[i].UpdateGui();
            }
        }
    }

    /// <summary>
    /// Short panels are all shown again, and then UpdateChatGroup hides whichever of Chat or Guild
    /// does not match the selected type.
    /// </summary>
    public void OnClick_CloseExpand()
    {
        m_bExpand = false;

        if(m_ExpandChatGuis != null)
        {
            foreach(NChatGroupGui gui in m_ExpandChatGuis)
            {
                if(gui == null)
                {
                    continue;
                }

                gui.gameObject.SetActive(false);
                gui.UnActiveAll();
            }
        }

        if(m_ShotChatGuis != null)
        {
            foreach(NChatGroupGui gui in m_ShotChatGuis)
            {
                if(gui == null)
                {
                    continue;
                }

                gui.gameObject.SetActive(true);
                gui.UpdateGui();
            }
        }

        UpdateChatGroup();
    }

    public void OnClick_ChangeChannel()
    {
        if(NManagerBase.sm_BaseInstance != null && m_ChannelChangeDlg != null)
        {
            NManagerBase.sm_BaseInstance.PushDialog(m_ChannelChangeDlg);
        }
    }

    public void ChangeChannel()
    {
        if(m_ChannelLabel != null)
        {
            m_ChannelLabel.text = string.Format(NUtil.Localize("Format_Channel"), NChatManager.Channel);
        }
    }

    /// <summary>
    /// Maps the chat type to a group: gains go to Takes, tips and notices go to Tip, and Normal
    /// goes to Chat. Any other type, such as Guild, keeps the starting value 0 and goes to Tip. A
    /// Normal line, for example, goes to index 2.
    /// </summary>
    public void Add_Chat(tsChatData data)
    {
        if(data == null)
        {
            return;
        }

        int groupIndex = 0;
        switch((NChatType)data.chat_type)
        {
            case NChatType.GainItem:
            case NChatType.GainCard:
                {
                    groupIndex = ((int)NChatGroup.Takes);
                }
                break;

            case NChatType.Tip:
            case NChatType.Notice:
                {
                    groupIndex = ((int)NChatGroup.Tip);
                }
                break;

            case NChatType.Normal:
                {
                    groupIndex = ((int)NChatGroup.Chat);
                }
                break;
        }

        // Only a panel that is active gets the line; a hidden one picks up the stored history
        // later from UpdateGui.
        if(m_ShotChatGuis != null && groupIndex < m_ShotChatGuis.Length && m_ShotChatGuis[groupIndex] != null && m_ShotChatGuis[groupIndex].gameObject.activeSelf == true)
        {
            m_ShotChatGuis[groupIndex].Add_Chat(data);
        }

        if(m_ExpandChatGuis != null && groupIndex < m_ExpandChatGuis.Length && m_ExpandChatGuis[groupIndex] != null && m_ExpandChatGuis[groupIndex].gameObject.activeSelf == true)
        {
            m_ExpandChatGuis[groupIndex].Add_Chat(data);
        }
    }

    public void Add_Chat_Guild(tsChatData data)
    {
        if(data == null)
        {
            return;
        }

        int guildIndex = ((int)NChatGroup.Guild);

        if(m_ShotChatGuis != null && guildIndex < m_ShotChatGuis.Length && m_ShotChatGuis[guildIndex] != null && m_ShotChatGuis[guildIndex].gameObject.activeSelf == true)
        {
            m_ShotChatGuis[guildIndex].Add_Chat(data);
        }

        if(m_ExpandChatGuis != null && guildIndex < m_ExpandChatGuis.Length && m_ExpandChatGuis[guildIndex] != null && m_ExpandChatGuis[guildIndex].gameObject.activeSelf == true)
        {
            m_ExpandChatGuis[guildIndex].Add_Chat(data);
        }
    }

    /// <summary>
    /// Acts only on a real change: it connects the channel service and then redraws the toggles and
    /// the Chat/Guild panels.
    /// </summary>
    public void OnClick_ChatChannel()
    {
        if(sm_SelectChatType != 0)
        {
            sm_SelectChatType = 0;
            ConnectChat();

            UpdateChatToggle();
            UpdateChatGroup();
        }
    }

    /// <summary>
    /// Without a guild, the type stays 0 and the toggles are redrawn back to channel with no
    /// connection attempt. If NGuildInven does not exist, guild mode is chosen.
    /// </summary>
    public void OnClick_ChatGuild()
    {
        if(sm_SelectChatType != 1)
        {
            if (NGuildInven.sm_Instance != null && NGuildInven.sm_Instance.ExistGuild == false)
            {
                sm_SelectChatType = 0;
            }
            else
            {
                sm_SelectChatType = 1;
                ConnectChat();
            }

            UpdateChatToggle();
            UpdateChatGroup();
        }
    }

    /// <summary>
    /// Clears every toggle and then sets the selected one. This requires m_ChatTypeToggles to be
    /// assigned with no null entries, or the loop throws NullReferenceException.
    /// </summary>
    public void UpdateChatToggle()
    {
        for(int i = 0; i < m_ChatTypeToggles.Length; i++)
        {
            m_ChatTypeToggles[i].value = false;
        }

        if(sm_SelectChatType < m_ChatTypeToggles.Length)
        {
            m_ChatTypeToggles[sm_SelectChatType].value = true;
        }
    }

    /// <summary>
    /// In expanded mode, only an expanded Chat or Guild panel (index 2 or more) is swapped to match
    /// the chat type, and m_ExpandIndex follows it. For example, an expanded Chat at 2 becomes
    /// Guild at 3 when guild mode is on. Expanded Tip and Takes are left alone. In short mode, the
    /// Chat and Guild panels are swapped the same way.
    /// </summary>
    public void UpdateChatGroup()
    {
        if(m_bExpand)
        {
            if(m_ExpandIndex >= (int)NChatGroup.Chat)
            {
                if(IsGuildChat())
                {
                    m_ExpandIndex = ((int)NChatGroup.Guild);

                    int chatIndex = ((int)NChatGroup.Chat);
                    if(chatIndex < m_ExpandChatGuis.Length)
                    {
                        m_ExpandChatGuis[chatIndex].gameObject.SetActive(false);
                        m_ExpandChatGuis[chatIndex].UnActiveAll();
                    }

                    int guildIndex = (int)NChatGroup.Guild;
                    if(guildIndex < m_ExpandChatGuis.Length)
                    {
                        m_ExpandChatGuis[guildIndex].gameObject.SetActive(true);
                        m_ExpandChatGuis[guildIndex].UpdateGui();
                    }
                }
                else
                {
                    m_ExpandIndex = ((int)NChatGroup.Chat);

                    int chatIndex = ((int)NChatGroup.Chat);
                    if(chatIndex < m_ExpandChatGuis.Length)
                    {
                        m_ExpandChatGuis[chatIndex].gameObject.SetActive(true);
                        m_ExpandChatGuis[chatIndex].UpdateGui();
                    }

                    int guildIndex = ((int)NChatGroup.Guild);
                    if(guildIndex < m_ExpandChatGuis.Length)
                    {
                        m_ExpandChatGuis[guildIndex].gameObject.SetActive(false);
                        m_ExpandChatGuis[guildIndex].UnActiveAll();
                    }
                }
            }
        }
        else
        {
            if(IsGuildChat())
            {
                int chatIndex = ((int)NChatGroup.Chat);
                if(chatIndex < m_ShotChatGuis.Length)
                {
                    m_ShotChatGuis[chatIndex].gameObject.SetActive(false);
                    m_ShotChatGuis[chatIndex].UnActiveAll();
                }

                int guildIndex = (int)NChatGroup.Guild;
                if(guildIndex < m_ShotChatGuis.Length)
                {
                    m_ShotChatGuis[guildIndex].gameObject.SetActive(true);
                    m_ShotChatGuis[guildIndex].UpdateGui();
                }
            }
            else
            {
                int chatIndex = ((int)NChatGroup.Chat);
                if(chatIndex < m_ShotChatGuis.Length)
                {
                    m_ShotChatGuis[chatIndex].gameObject.SetActive(true);
                    m_ShotChatGuis[chatIndex].UpdateGui();
                }

                int guildIndex = ((int)NChatGroup.Guild);
                if(guildIndex < m_ShotChatGuis.Length)
                {
                    m_ShotChatGuis[guildIndex].gameObject.SetActive(false);
                    m_ShotChatGuis[guildIndex].UnActiveAll();
                }
            }
        }
    }

    /// <summary>
    /// Guild mode connects only when the player has a guild and the guild link is down; otherwise
    /// the community link is connected if it is down. NetManager.sm_Instance, and in guild mode
    /// also NGuildInven.sm_Instance, must exist because neither is null-checked here.
    /// </summary>
    public void ConnectChat()
    {
        if(IsGuildChat())
        {
            if (NGuildInven.sm_Instance.ExistGuild && NetManager.sm_Instance.IsConnect_Guild == false)
            {
                NetManager.sm_Instance.Connect_ChatGuild();
            }
        }
        else
        {
            if(NetManager.sm_Instance.IsConnect == false)
            {
                NetManager.sm_Instance.Connect_ChatCommunity();
            }
        }
    }
#endregion
}
