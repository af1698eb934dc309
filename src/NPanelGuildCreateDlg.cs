/*
 * Runs the guild creation form: name, intro, a two-layer mark of frame and symbol, join conditions
 * and a public toggle. The name must pass a duplicate check first: OnClick_OverlapCheck starts the
 * session name-check coroutine, RecvOverlapCheck stores the checked name and its result, and
 * UpdateOverlapCheck drops the result once the label no longer matches that name.
 * OnClick_CreateGuild validates everything and opens a price confirmation that calls
 * Send_CreateGuild by name. That method checks gold, opening an exchange dialog that retries the
 * same callback when gold is short, and then starts the create coroutine.
 */
using System;
using UnityEngine;

public class NPanelGuildCreateDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever the form is not open.
    /// </summary>
    public static NPanelGuildCreateDlg sm_Instance = null;

    public GameObject m_GuildMarkPrefab;
    public UIButton m_CreateButton;
    public NGuildMark m_CreateMark;
    public UIToggle m_OverlapCheck;

    public UILabel m_TxGuildName;
    public UIInput m_IntroInput;
    public UILabel m_TxGuildIntro;
    public UIToggle[] m_TgPublicList;

    public UILabel m_TxJoinUserLevel;
    public UILabel m_TxJoinBattle;
    public UILabel m_TxGuildGold;

    public GameObject m_objSelectMark;
    // 길마 생성 조건
    protected int m_JoinUserLevel = 0;
    /// <summary>
    /// Minimum troop battle value for joining; 0 or less is shown as no condition.
    /// </summary>
    protected int m_JoinBattle = 0;
    public GameObject m_SelectMarkDlg;
    /// <summary>
    /// Result of the last duplicate-name check. It is separate from the m_OverlapCheck toggle,
    /// which only displays it.
    /// </summary>
    protected bool m_OverlabCheck = false;
    /// <summary>
    /// Name the last check result belongs to; UpdateOverlapCheck compares it with the current label
    /// to spot edits.
    /// </summary>
    protected string m_CheckGuildName = string.Empty;

    /// <summary>
    /// Index of the chosen symbol, kept in step with layer 1 of the mark by
    /// OnNotify_SelectGuildMark.
    /// </summary>
    public int SymbolIndex
    {
        get; set;
    }

    /// <summary>
    /// Index of the chosen frame, kept in step with layer 0 of the mark.
    /// </summary>
    public int FrameIndex
    {
        get; set;
    }

    private void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        base.Start();

        InitGui();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        sm_Instance = null;
    }

    /// <summary>
    /// Called once from Start. It resets the mark to index 0 on both layers, fills the placeholder
    /// labels and renders the current join conditions.
    /// </summary>
    protected void InitGui()
    {
        // Layer index 0 is the frame and any other index is the symbol; sprite index 0 is what the
        // mark check in OnClick_CreateGuild rejects, so the user must choose a mark before
        // creating.
        OnNotify_SelectGuildMark(0, 0); // frame
        OnNotify_SelectGuildMark(1, 0); // symbol

        if (m_TxGuildGold != null)
        {
            m_TxGuildGold.text = NUtil.GetMoneyString(NConstantsCS.GuildCreateDefine.NEED_GOLD_GUILD_CREATE.ToString());
        }

        if (m_TxGuildName != null)
        {
            m_TxGuildName.text = NUtil.Localize("Guild_Name_Enter");
        }

        if (m_IntroInput != null)
        {
            // Limits typing in the intro field to the same maximum that the placeholder text below
            // reports.
            m_IntroInput.characterLimit = NConstantsCS.GuildSetting.Guild_Intro_Length_Max;
        }

        if (m_TxGuildIntro != null)
        {
            m_TxGuildIntro.text = string.Format(NUtil.Localize("Label_Guild_Recruit"), NConstantsCS.GuildSetting.Guild_Intro_Length_Max);
        }

        SymbolIndex = 0;
        FrameIndex = 0;
        if (m_objSelectMark != null)
        {
            m_objSelectMark.SetActive(true);
        }

        SetGuildJoinCondition_UserLevel(m_JoinUserLevel);
        SetGuildJoinCondition_Battle(m_JoinBattle);
        // While the name label still shows the placeholder this returns at once and the toggle
        // keeps its state.
        UpdateOverlapCheck();
    }

    /// <summary>
    /// Receives a name-check result. A result that arrives while the placeholder is shown is
    /// dropped, so only a real name can be marked as checked.
    /// </summary>
    public void RecvOverlapCheck(bool isCheck)
    {
        // The placeholder is detected by comparing the label with the localized hint text, so a
        // name typed to equal that text is treated as empty.
        if (m_TxGuildName == null || string.Compare(m_TxGuildName.text, NUtil.Localize("Guild_Name_Enter")) == 0)
        {
            return;
        }

        m_CheckGuildName = m_TxGuildName.text;
        m_OverlabCheck = isCheck;

        UpdateOverlapCheck();
    }

    /// <summary>
    /// Call after the name changes. For example, if "Alpha" passed and the user edits it to
    /// "Alpha2", the two names differ, the flag resets to false and the toggle clears.
    /// </summary>
    public void UpdateOverlapCheck()
    {
        if (m_TxGuildName == null || string.Compare(m_TxGuildName.text, NUtil.Localize("Guild_Name_Enter")) == 0)
        {
            return;
        }

        if (!string.Equals(m_CheckGuildName, m_TxGuildName.text))
        {
            m_OverlabCheck = false;
        }

        if (m_OverlapCheck != null)
        {
            m_OverlapCheck.value = m_OverlabCheck;
        }
    }

    public void OnClick_OpenGuildJoinUserLevelDlg()
    {
        if (NGuildManager.sm_Instance != null)
        {
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildJoinLevelConditionDlg.prefab");
        }
    }

    public void OnClick_OpenGuildJoinBattleDlg()
    {
        if (NGuildManager.sm_Instance != null)
        {
            NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildJoinBattleConditionDlg.prefab");
        }
    }

    /// <summary>
    /// Runs the name and intro checks in order and stops at the first failure with its own message.
    /// Only if all pass does it open the paid confirmation.
    /// </summary>
    public void OnClick_CreateGuild()
    {
        if (NGuildInven.sm_Instance == null)
        {
            return;
        }

        // The duplicate check must have passed for the current name, so any edit made after it
        // forces a new check.
        if (!m_OverlabCheck)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NameCheck"), null, string.Empty);
            return;
        }

        // The same name rules run again here even though OnClick_OverlapCheck already applied them
        // before the server check.
        string _name = m_TxGuildName != null ? m_TxGuildName.text : string.Empty;
        if (string.IsNullOrEmpty(_name) || string.Compare(_name, NUtil.Localize("Guild_Name_Enter")) == 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr0"), null, string.Empty);
            return;
        }

        if (!NConstants.sm_Instance.CheckNicknameLength(_name))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr1"), null, string.Empty);
            return;
        }

        if (!NConstants.sm_Instance.CheckNicknamePossibleChar(_name))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr3"), null, string.Empty);
            return;
        }

        if (NBadWordManager.sm_Instance.IsBadWordContain(_name))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr4"), null, string.Empty);
            return;
        }

        // Only the intro is screened here for bad words; an intro still equal to the recruit
        // placeholder is sent as empty by Send_CreateGuild.
        if (m_TxGuildIntro != null && NBadWordManager.sm_Instance.IsBadWordContain(m_TxGuildIntro.text))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr5"), null, string.Empty);
            return;
        }

        // FindGuildMarkIndex returning 0 means the layer's sprite maps to no mark. Layer 0, the
        // frame, gets the MarkErr2 message and any other layer gets MarkErr1.
        for (int i = 0; i < m_CreateMark.m_GuildMarkLayerList.Length; i++)
        {
            if (NGuildInven.sm_Instance.FindGuildMarkIndex(m_CreateMark.m_GuildMarkLayerList[i].spriteName) == 0)
            {
                if (i == 0)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_MarkErr2"), null, string.Empty);
                }
                else
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_MarkErr1"), null, string.Empty);
                }

                return;
            }
        }

        // The confirmation calls back by method name on this component, so renaming
        // Send_CreateGuild breaks the create flow.
        NYSPriceDlg.OpenNYSPriceDlg(NUtil.Localize("Label_Common_Notify"), string.Format(NUtil.Localize("Fomat_Guild_Create"), m_TxGuildName.text), NUtil.Localize("Label_Create"), WealthType.Gold, (int)NConstantsCS.GuildCreateDefine.NEED_GOLD_GUILD_CREATE, this, "Send_CreateGuild");
    }

    /// <summary>
    /// Reached from the price dialog or from the exchange dialog. It checks gold again, since the
    /// balance may have changed.
    /// </summary>
    public void Send_CreateGuild()
    {
        int need_gold = (int)NConstantsCS.GuildCreateDefine.NEED_GOLD_GUILD_CREATE;
        if (!NUserInstance.CheckWealthBalance(WealthType.Gold, need_gold))
        {
            // When gold is short the user is offered an exchange from ruby to gold for the exact
            // amount, and the same callback retries creation afterwards.
            NExchangeWealthDlg.OpenMessageBox(WealthType.Ruby, WealthType.Gold, (uint)need_gold, this, "Send_CreateGuild");
            return;
        }

        // Mark indices are sent in layer order, frame first and symbol second, from the sprites
        // now shown on the mark.
        int[] markIndexs = new int[m_CreateMark.m_GuildMarkLayerList.Length];
        for (int i = 0; i < m_CreateMark.m_GuildMarkLayerList.Length; i++)
        {
            markIndexs[i] = NGuildInven.sm_Instance.FindGuildMarkIndex(m_CreateMark.m_GuildMarkLayerList[i].spriteName);
        }

        bool isSendLog = false;
        // The first public toggle decides the isSendLog flag sent with the request; it stays false
        // if that toggle is missing.
        if (m_TgPublicList != null && 0 < m_TgPublicList.Length && m_TgPublicList[0] != null)
        {
            isSendLog = m_TgPublicList[0].value;
        }

        string gu_name = string.Empty;
        string gu_comment = string.Empty;

        if (m_TxGuildName != null)
        {
            gu_name = m_TxGuildName.text;
        }

        if (m_TxGuildIntro != null)
        {
            gu_comment = m_TxGuildIntro.text;
        }

        // An intro that still equals the recruit placeholder is sent as an empty comment.
        string recruitIntro = string.Format(NUtil.Localize("Label_Guild_Recruit"), NConstantsCS.GuildSetting.Guild_Intro_Length_Max);
        if (string.Compare(gu_comment, recruitIntro) == 0)
        {
            gu_comment = string.Empty;
        }

        // The best battle point of the first base troop is sent with the request, or 0 when there
        // is no session.
        uint _bestPoint = 0;
        if (NSession.sm_Session != null && NCardTroopInven.sm_Instance.TroopDic != null)
        {
            _bestPoint = NCardTroopInven.sm_Instance.TroopDic.GetBsetBattlePoint(null, TroopType.Troop_Base, NTroopsNo.TroopsNo_1);
        }

        // Without a session the create request cannot be sent.
        if (NSession.sm_Session == null)
        {
            return;
        }

        NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildCreate(gu_name, gu_comment, _bestPoint, isSendLog, markIndexs, m_JoinUserLevel, m_JoinBattle));
    }

    /// <summary>
    /// Stores the level and renders it. A value of 0 or less shows Label_None, so 0 means no level
    /// requirement.
    /// </summary>
    public void SetGuildJoinCondition_UserLevel(int joinUserLevel)
    {
        m_JoinUserLevel = joinUserLevel;
        if (m_TxJoinUserLevel != null)
        {
            if (m_JoinUserLevel > 0)
            {
                m_TxJoinUserLevel.text = string.Format(NUtil.Localize("Format_Guild_LevelCondition"), m_JoinUserLevel);
            }
            else
            {
                m_TxJoinUserLevel.text = NUtil.Localize("Label_None");
            }
        }
    }

    /// <summary>
    /// Same rule as the level condition: a value above 0 is formatted into the label, and anything
    /// else shows Label_None.
    /// </summary>
    public void SetGuildJoinCondition_Battle(int joinBattle)
    {
        m_JoinBattle = joinBattle;
        if (m_TxJoinBattle != null)
        {
            if (m_JoinBattle > 0)
            {
                m_TxJoinBattle.text = string.Format(NUtil.Localize("Format_Guild_TroopCondition"), m_JoinBattle);
            }
            else
            {
                m_TxJoinBattle.text = NUtil.Localize("Label_None");
            }
        }
    }

    /// <summary>
    /// Turns a sprite name into its index and forwards it. Without the guild inventory the index
    /// stays 0, which then counts as no mark.
    /// </summary>
    public void OnNotify_SelectGuildMark(int i, string spriteName)
    {
        int idx = 0;
        if (NGuildInven.sm_Instance != null)
        {
            idx = NGuildInven.sm_Instance.FindGuildMarkIndex(spriteName);
        }

        OnNotify_SelectGuildMark(i, idx);
    }

    /// <summary>
    /// Records the index on FrameIndex or SymbolIndex and writes the matching sprite onto the mark
    /// layer. A layer index past the end of the mark's list only updates the property.
    /// </summary>
    public void OnNotify_SelectGuildMark(int i, int sprite_index)
    {
        string spriteName = string.Empty;
        if (i == 0)
        {
            if (NGuildInven.sm_Instance != null)
                spriteName = NGuildInven.sm_Instance.GetGuildMarkFrame(sprite_index);
            FrameIndex = sprite_index;
        }
        else
        {
            if (NGuildInven.sm_Instance != null)
                spriteName = NGuildInven.sm_Instance.GetGuildMarkSymbol(sprite_index);
            SymbolIndex = sprite_index;
        }

        if (m_CreateMark != null && i < m_CreateMark.m_GuildMarkLayerList.Length && m_CreateMark.m_GuildMarkLayerList[i] != null)
        {
            m_CreateMark.m_GuildMarkLayerList[i].spriteName = spriteName;
        }
    }

    public void OnClick_RandGuildMark()
    {
        // Range(int,int) leaves out the upper bound and starts at 1, so index 0 (no mark) is never
        // picked. The frame call uses the frame count and the symbol call uses the symbol count.
        OnNotify_SelectGuildMark(0, UnityEngine.Random.Range(1, NConstantsCS.GuildSetting.GuildMarkFrameCount));
        OnNotify_SelectGuildMark(1, UnityEngine.Random.Range(1, NConstantsCS.GuildSetting.GuildMarkSymbolCount));
    }

    /// <summary>
    /// Hides the selection hint that InitGui shows.
    /// </summary>
    public void SelectGuildMark()
    {
        if (m_objSelectMark != null)
        {
            m_objSelectMark.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the mark picker dialog through the base manager, and only if both the dialog object
    /// and the manager exist.
    /// </summary>
    public void OnClick_PushMarkSelectDlg()
    {
        if (m_SelectMarkDlg != null && NManagerBase.sm_BaseInstance != null)
        {
            NManagerBase.sm_BaseInstance.PushDialog(m_SelectMarkDlg);
        }
    }

    /// <summary>
    /// Does nothing once the current name has passed, so an edit must first reset the flag through
    /// UpdateOverlapCheck.
    /// </summary>
    public void OnClick_OverlapCheck()
    {
        if (m_OverlabCheck)
        {
            return;
        }

        string _name = m_TxGuildName != null ? m_TxGuildName.text : string.Empty;
        if (string.IsNullOrEmpty(_name) || string.Compare(_name, NUtil.Localize("Guild_Name_Enter")) == 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr0"), null, string.Empty);
            return;
        }

        if (!NConstants.sm_Instance.CheckNicknameLength(_name))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr1"), null, string.Empty);
            return;
        }

        if (!NConstants.sm_Instance.CheckNicknamePossibleChar(_name))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr3"), null, string.Empty);
            return;
        }

        if (NBadWordManager.sm_Instance.IsBadWordContain(_name))
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_Create_NemeErr4"), null, string.Empty);
            return;
        }

        // Only the request starts here; the check result is not handled in this method.
        if (NSession.sm_Session != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildNameCheck(m_TxGuildName.text));
        }
    }
}
