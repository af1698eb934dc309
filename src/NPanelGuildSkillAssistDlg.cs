/*
 * Lets the player pick gold and ruby to donate toward a guild skill's running research, which
 * shortens its remaining time. Assigning GuildSkillInfo resets the chosen amounts and draws the
 * skill picture and caption. Every up, down and max button goes through ProcessAsisstWealth, which
 * checks the player's balance and keeps the bought minutes below the remaining time before it
 * stores m_Gold and m_Ruby. Update refreshes the countdown and progress bar once per second and
 * closes the dialog when too little time is left. OnClick_Assist sends the stored amounts through
 * a session coroutine and closes.
 */
using System;
using UnityEngine;

public class NPanelGuildSkillAssistDlg : NGuiBase
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it points at the most recently awakened dialog or
    /// null.
    /// </summary>
    public static NPanelGuildSkillAssistDlg sm_Instance;

    protected NetGuildSkillInfo m_GuildSkillInfo = null;
    public NetGuildSkillInfo GuildSkillInfo
    {
        get { return m_GuildSkillInfo; }
        // Assigning runs a full refresh, which also zeroes any gold and ruby chosen for a previous
        // skill.
        set { m_GuildSkillInfo = value; UpdateGuildSkillAssistDlg(); }
    }

    // GUI
    public UISprite m_SkillPic;
    public UILabel m_TxCaption;
    public UILabel m_TxGold;
    public UILabel m_TxRuby;
    public UILabel m_TxReduceTime;
    public UISlider m_SlLapProgress;
    public UILabel m_TxProc;

    /// <summary>
    /// Seconds gathered toward the next once-per-second refresh in Update; Start sets it to 1.0 so
    /// the first eligible frame refreshes at once.
    /// </summary>
    protected float m_ProcTime;

    /// <summary>
    /// Chosen gold, changed only through ProcessAsisstWealth in steps of BASE_RESEARCH_ASSIST_GOLD
    /// and never below zero.
    /// </summary>
    protected int m_Gold = 0;
    protected int m_Ruby = 0;

    protected void Awake()
    {
        sm_Instance = this;
    }

    protected override void Start()
    {
        m_ProcTime = 1.0f;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        sm_Instance = null;
    }

    /// <summary>
    /// Time until the research ends, measured against the server clock, or the local clock when
    /// there is no session; it turns negative once the end has passed and needs GuildSkillInfo to
    /// be set.
    /// </summary>
    System.TimeSpan RemainTimer
    {
        get
        {
            System.DateTime serverTimeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
            return GuildSkillInfo.skillResearchDate - serverTimeNow;
        }
    }

    /// <summary>
    /// Whole remaining minutes times ASSIST_MIN_PER_GOLD, rounded down to a multiple of the base
    /// step; e.g. 125 minutes at 10 per minute gives 1250, and a step of 100 leaves 1200.
    /// </summary>
    int TimeToGold
    {
        get
        {
            // The cast applies to TotalMinutes before the multiply, so partial minutes are dropped
            // first.
            int gold = (int)RemainTimer.TotalMinutes * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;

            // N원 단위가 아닌 부분은 0으로.
            gold -= (gold % (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD);

            return gold;
        }
    }

    /// <summary>
    /// Same rounding as TimeToGold, using the ruby rate and ruby step.
    /// </summary>
    int TimeToRuby
    {
        get
        {
            int ruby = (int)RemainTimer.TotalMinutes * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;

            // N원 단위가 아닌 부분은 0으로.
            ruby -= (ruby % (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY);
            return ruby;
        }
    }

    /// <summary>
    /// Remaining whole minutes not yet covered by the chosen amounts; each currency is divided by
    /// its own rate and floored, e.g. 90 minutes left with 300 gold at 10 per minute leaves 60.
    /// </summary>
    int Redude_RemainTime
    {
        get
        {
            int redude_gold = (m_Gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD);
            int redude_ruby = (m_Ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY);

            return (int)RemainTimer.TotalMinutes - (redude_gold + redude_ruby);
        }
    }

    void Update()
    {
        // 연구가 완료되지 않은 경우에 한해서, 매초 갱신.
        if (m_GuildSkillInfo != null &&
            m_SlLapProgress != null &&
            m_SlLapProgress.gameObject.active == true)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is changed or zero.
            m_ProcTime += Time.unscaledDeltaTime;
            if (m_ProcTime >= 1.0f)
            {
                // Resetting to zero rather than subtracting one drops any overshoot past the
                // second.
                m_ProcTime = 0.0f;

                // 마감시간 - 서버 현재 시간
                System.DateTime serverTimeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
                System.TimeSpan remainTimer = m_GuildSkillInfo.skillResearchDate - serverTimeNow;

                // 남은 시간으로 연구 프로그래스도 셋팅한다.
                if (m_TxProc)
                {
                    m_TxProc.text = NUtil.GetTimeString(remainTimer);
                }

                // 다음시간
                if (remainTimer.TotalMinutes <= NConstantsCS.GuildLaboratory.ASSIST_ABLE_MIN)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_Guild_Assist_Impossible"));
                    OnClick_Close();
                    return;
                }

                // 연구 프로그래스도 셋팅한다.
                {
                    int DevelopSkillMin = 0;
                    int NextLv = m_GuildSkillInfo.skillLevel + 1;
                    // Research length for the next level, e.g. level 2 gives NextLv 3, and with a
                    // multiplier of 10 and a base of 30 that is 60 minutes.
                    DevelopSkillMin = (NextLv * NConstantsCS.GuildDefine.SKILL_MUL_MIN) + NConstantsCS.GuildDefine.SKILL_BASE_MIN;

                    // Subtracting the length from the end date gives the research start, so the
                    // elapsed part over the length is the progress; 60 minutes long with 15 left
                    // gives 45/60 = 0.75.
                    System.DateTime nextTimev = m_GuildSkillInfo.skillResearchDate.Subtract(new System.TimeSpan(0, DevelopSkillMin, 0));

                    System.TimeSpan diffTimer = serverTimeNow - nextTimev;

                    double lapProgress = (diffTimer.TotalMinutes) / DevelopSkillMin;
                    // The clamp holds the bar in 0..1 when the clocks disagree or the level data
                    // does not match the actual start.
                    m_SlLapProgress.value = Mathf.Clamp((float)lapProgress, 0.0f, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Zeroes the chosen amounts and reuses ProcessAsisstWealth(0, 0) to redraw the gold and ruby
    /// labels. The picture and caption are left unchanged when the skill has no table entry.
    /// </summary>
    void UpdateGuildSkillAssistDlg()
    {
        m_Gold = 0;
        m_Ruby = 0;
        ProcessAsisstWealth(0, 0);

        UpdateRemainTime();

        // 정보 이상시 리턴
        if (m_GuildSkillInfo == null)
            return;

        NGuildSkillData guildSkillData = NDataManager.sm_Instance.FindGuildSkillData((int)m_GuildSkillInfo.skillSeq);
        if (guildSkillData == null)
            return;

        // Add Skill Pic.
        if (m_SkillPic != null)
        {
            // Both the sprite name and the caption key are built from the skill type's enum name.
            m_SkillPic.spriteName = string.Format("skGuild{0}", guildSkillData.m_GuildSkillType.ToString());
        }

        // Skill Caption.
        if (m_TxCaption != null)
        {
            m_TxCaption.text = NUtil.Localize(string.Format("LAB_SKILL_{0}", guildSkillData.m_GuildSkillType.ToString()));
        }
    }

    /// <summary>
    /// Adds as much gold as the player can afford without covering the whole remaining time. The
    /// player first needs at least one base step. The minutes bought are capped by the gold not yet
    /// chosen and by Redude_RemainTime, then floored to whole steps. With 5000 gold, a rate of 10,
    /// 90 minutes uncovered and a step of 100, the cap is 90 minutes, which is 9 steps or 900 gold
    /// added.
    /// </summary>
    public void OnClick_GoldMax()
    {
        // 잔여 골드 체크
        string searchStr = string.Empty;
        string subtractStr = string.Empty;
        int AssisstGold = System.Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD);
        if (false == NUserInstance.CheckWealthBalance(WealthType.Gold, AssisstGold, out searchStr, out subtractStr))
        {
            NOkMessageBox.OpenMessageBox(searchStr, subtractStr);
            return;
        }

        long gold = 0;
        if (NUserInstance.sm_Instance != null)
        {
            gold = NUserInstance.sm_Instance.Gold - m_Gold;
        }

        long addTime = gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
        int RemainTime = Redude_RemainTime;
        if (addTime < RemainTime)
        {
            RemainTime = (int)addTime;
        }
        // Integer division floors to whole base steps, so a remainder smaller than one step is not
        // spent.
        int NeedGold = (RemainTime * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD / (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD);

        // 추가할 연구시간이 없으면 리턴
        if (NeedGold <= 0)
            return;
        int totalgold = NeedGold * (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD;

        ProcessAsisstWealth(totalgold, 0);
    }

    public void OnClick_GoldUp()
    {
        int AssisstGold = System.Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD);
        ProcessAsisstWealth(AssisstGold, 0);
    }

    public void OnClick_GoldDn()
    {
        // A step down from zero is clamped back to zero inside ProcessAsisstWealth.
        int AssisstGold = System.Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD) * -1;
        ProcessAsisstWealth(AssisstGold, 0);
    }

    /// <summary>
    /// Mirrors OnClick_GoldMax using the ruby balance, rate and step.
    /// </summary>
    public void OnClick_RubyMax()
    {
        // 잔여 루비 체크
        string searchStr = string.Empty;
        string subtractStr = string.Empty;
        int AssisstRuby = System.Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY);
        if (false == NUserInstance.CheckWealthBalance(WealthType.Ruby, AssisstRuby, out searchStr, out subtractStr))
        {
            NOkMessageBox.OpenMessageBox(searchStr, subtractStr);
            return;
        }

        long ruby = 0;
        if (NUserInstance.sm_Instance != null)
        {
            ruby = NUserInstance.sm_Instance.Ruby - m_Ruby;
        }

        long addTime = ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
        int RemainTime = Redude_RemainTime;
        if (addTime < RemainTime)
        {
            RemainTime = (int)addTime;
        }
        int NeedRuby = (RemainTime * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY / (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY);

        // 추가할 연구시간이 없으면 리턴
        if (NeedRuby <= 0)
            return;
        int totalRuby = NeedRuby * (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY;

        ProcessAsisstWealth(0, totalRuby);
    }

    public void OnClick_RubyUp()
    {
        int AssisstRuby = System.Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY);
        ProcessAsisstWealth(0, AssisstRuby);
    }

    public void OnClick_RubyDn()
    {
        int AssisstRuby = System.Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY) * -1;
        ProcessAsisstWealth(0, AssisstRuby);
    }

    /// <summary>
    /// Applies a change to both amounts as one transaction. Each total is clamped at zero and
    /// checked against the player's balance, and the combined minutes must stay below the remaining
    /// time. On any failure it returns false and leaves m_Gold, m_Ruby and the labels unchanged. A
    /// message box opens only when none is already showing, so repeated clicks do not stack them.
    /// </summary>
    public bool ProcessAsisstWealth(int gold, int ruby)
    {
        string searchStr = string.Empty;
        string subtractStr = string.Empty;
        int calculatedGold = Mathf.Clamp(gold + m_Gold, 0, int.MaxValue);
        int redude_gold = calculatedGold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
        if (false == NUserInstance.CheckWealthBalance(WealthType.Gold, calculatedGold, out searchStr, out subtractStr))
        {
            if (NOkMessageBox.sm_OkMessageBox == null)
            {
                NOkMessageBox.OpenMessageBox(searchStr, subtractStr);
            }
            return false;
        }

        int calculatedRuby = Mathf.Clamp(ruby + m_Ruby, 0, int.MaxValue);
        int redude_ruby = calculatedRuby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
        if (false == NUserInstance.CheckWealthBalance(WealthType.Ruby, calculatedRuby, out searchStr, out subtractStr))
        {
            if (NOkMessageBox.sm_OkMessageBox == null)
            {
                NOkMessageBox.OpenMessageBox(searchStr, subtractStr);
            }
            return false;
        }

        // Minutes bought are each currency floored by its own rate, e.g. 250 gold at 10 plus 30
        // ruby at 1 gives 25 + 30 = 55 minutes.
        System.TimeSpan AssistTimeSpan = new System.TimeSpan(0, redude_gold + redude_ruby, 0);
        System.TimeSpan reserveTimeSpan = RemainTimer - new System.TimeSpan(0, redude_gold + redude_ruby, 0);

        // Equality also fails, so the assist can never finish the research outright.
        if (RemainTimer.TotalMinutes <= AssistTimeSpan.TotalMinutes)
        {
            if (NOkMessageBox.sm_OkMessageBox == null)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_Guild_Assist_Impossible"));
            }
            return false;
        }

        // Both amounts are stored only after every check passes.
        m_Gold = calculatedGold;
        if (m_TxGold != null)
        {
            m_TxGold.text = NUtil.GetMoneyString(m_Gold.ToString());
        }

        m_Ruby = calculatedRuby;
        if (m_TxRuby != null)
        {
            m_TxRuby.text = NUtil.GetMoneyString(m_Ruby.ToString());
        }

        UpdateRemainTime();

        return true;
    }

    /// <summary>
    /// Shows the total minutes bought, using the same per-currency floors as Redude_RemainTime.
    /// </summary>
    void UpdateRemainTime()
    {
        int redude_gold = (m_Gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD);
        int redude_ruby = (m_Ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY);

        if (m_TxReduceTime != null)
        {
            m_TxReduceTime.text = (redude_gold + redude_ruby).ToString();
        }
    }

    /// <summary>
    /// Needs a positive total before sending. The amounts are cast to uint, and clamping keeps them
    /// non-negative. The dialog closes even when there is no session or no skill info and nothing
    /// is sent.
    /// </summary>
    public void OnClick_Assist()
    {
        // 자료 이상시 리턴
        if (m_Gold + m_Ruby <= 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "지원금을 설정해주세요.");
            return;
        }

        // 서버로 전송
        if (NSession.sm_Session && m_GuildSkillInfo != null)
        {
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildSkillResearchAssist(m_GuildSkillInfo.skillSeq, m_GuildSkillInfo.skillLevel, (uint)m_Gold, (uint)m_Ruby));
        }

        OnClick_Close();
    }
}
