/*
 * Switches a guild panel between training and dungeon modes. Toggle callbacks act only when a
 * toggle turns on, then call SetGuildDungeonMode. That method stores the mode, shows the frame
 * whose array index equals the mode's enum value and hides the others. In training mode it asks
 * the guild inventory for training info and refreshes the training view right away only when that
 * request call returns false. Dungeon mode only swaps the frame.
 */
using UnityEngine;

public class NPanelGuildDungeonDlg : NGuiBase
{
    public static NPanelGuildDungeonDlg sm_Instance = null;
    /// <summary>
    /// Enum values double as indices into m_TgFrameList: Training is 0 and Dungeon is 1.
    /// </summary>
    public enum NGuildDungeonMode
    {
        Training = 0,
        Dungeon,
    }

    public NGuildTrainingGui m_GuildTrainingGui;
    public NGuildDungeonGui m_GuildDungeonGui;

    protected NGuildDungeonMode m_GuildDungeonMode;
    public NGuildDungeonMode GuildDungeonMode
    {
        get { return m_GuildDungeonMode; } 
    }
    /// <summary>
    /// Frame objects ordered by mode value; exactly one is active after a mode change.
    /// </summary>
    public GameObject[] m_TgFrameList;

    protected virtual void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Toggles also fire when they turn off, so the value check lets only the newly selected toggle
    /// change the mode.
    /// </summary>
    public void OnToggle_GuildDungeon(UIToggle thisToggle)
    {
        if (thisToggle != null && thisToggle.value)
        {
            SetGuildDungeonMode(NGuildDungeonMode.Dungeon);
        }
    }

    public void OnToggle_GuildTraining(UIToggle thisToggle)
    {
        if (thisToggle != null && thisToggle.value)
        {
            SetGuildDungeonMode(NGuildDungeonMode.Training);
        }
    }

    private void SetGuildDungeonMode(NGuildDungeonMode guildDungeonMode)
    {
        m_GuildDungeonMode = guildDungeonMode;
        int guildDungeonModeIndex = (int)guildDungeonMode;

        // Frames change only when the selected index is in range and its frame exists; otherwise
        // the mode is still stored and the request below still runs.
        if (m_TgFrameList != null && guildDungeonModeIndex < m_TgFrameList.Length && m_TgFrameList[guildDungeonModeIndex] != null)
        {
            for (int i = 0; i < m_TgFrameList.Length; i++)
            {
                if (i == guildDungeonModeIndex)
                {
                    m_TgFrameList[i].SetActive(true);
                }
                else
                {
                    m_TgFrameList[i].SetActive(false);
                }
            }
        }

        switch (m_GuildDungeonMode)
        {
            case NGuildDungeonMode.Training:
                if (NGuildInven.sm_Instance != null)
                {
                    // The view is refreshed here only when the call returns false; when it returns
                    // true, no refresh happens in this method.
                    if (!NGuildInven.sm_Instance.Request_GuildTrainingInfo(false))
                    {
                        if (m_GuildTrainingGui != null)
                        {
                            m_GuildTrainingGui.UpdateGuildTrainingGui();
                        }
                    }
                }
                break;
            case NGuildDungeonMode.Dungeon:
                // 현재는 존재하지 않음!

                break;
        }

    }
}
