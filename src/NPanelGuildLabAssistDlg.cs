/*
 * Lets the player put gold and ruby toward a running guild lab research to shorten it. Amounts
 * change in fixed steps or jump to a maximum, and ProcessAsisstWealth checks each change against
 * the player's balance and the remaining time before storing it in m_Gold and m_Ruby. Update runs
 * once per second of unscaled time to refresh the countdown and progress bar, and it closes the
 * dialog when too little time remains. OnClick_Assist sends the chosen amounts through a session
 * coroutine.
 */
using System;
using UnityEngine;

public class NPanelGuildLabAssistDlg : NGuiBase
{
	public static NPanelGuildLabAssistDlg sm_Instance = null;

    /// <summary>
    /// Setting it does not reset the chosen amounts; it re-checks them against the new info and
    /// redraws the caption and picture.
    /// </summary>
    protected NetGuildLabInfo m_GuildLabInfo = null;
	
	public UISprite m_SpTechPic = null;
	public UILabel m_TxCaption = null;
    public UILabel m_TxGold = null;
    public UILabel m_TxRuby = null;
    public UILabel m_TxReduceTime = null;
	public UISlider m_SlLapProgress = null;
    public UILabel m_TxProc = null;

    protected float m_ProcTime = 0.0f;
    protected int m_Gold = 0;
    protected int m_Ruby = 0;

    public NetGuildLabInfo GuildLabInfo
    {
        get { return m_GuildLabInfo; }
        set
        {
            m_GuildLabInfo = value;
            UpdateGuildLabAssistDlg();
        }
    }

    /// <summary>
    /// Time left until labResearchDate, measured against server time when a session exists and
    /// local time otherwise. Needs m_GuildLabInfo set, and it goes negative once the date has
    /// passed.
    /// </summary>
    private TimeSpan RemainTimer
    {
        get
        {        
            DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
            TimeSpan remainTimer = m_GuildLabInfo.labResearchDate - serverTime;

            return remainTimer;
        }
    }

    /// <summary>
    /// Whole remaining minutes times gold per minute, rounded down to a multiple of the gold step;
    /// with 10 per minute and a step of 100, 47.9 minutes gives 470, then 400.
    /// </summary>
    private int TimeToGold
    {
        get
        {
            int gold = (int)RemainTimer.TotalMinutes * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;

            gold -= gold % (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD;

            return gold;
        }
    }

    private int TimeToRuby
    {
        get
        {
            int ruby = (int)RemainTimer.TotalMinutes * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;

            ruby -= ruby % (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY;

            return ruby;
        }
    }

    /// <summary>
    /// Minutes still left after the chosen gold and ruby are converted by integer division; 120
    /// minutes left with 300 gold at 10 per minute and no ruby leaves 90.
    /// </summary>
    private int Redude_RemainTime
    {
        get
        {
            int logGold = m_Gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
            int logRuby = m_Ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
            int logTime = (int)RemainTimer.TotalMinutes - (logGold + logRuby);

            return logTime;
        }
    }

	void Awake()
	{
		sm_Instance = this;
	}
    protected override void Start()
    {
        // Starting at 1 makes the first Update refresh immediately instead of one second later.
        m_ProcTime = 1.0f;
    }

    protected override void OnDestroy()
	{
		base.OnDestroy();
		sm_Instance = null;
	}

    void Update()
    {
        if (m_GuildLabInfo != null && m_SlLapProgress != null && m_SlLapProgress.gameObject.active)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0.
            m_ProcTime += Time.unscaledDeltaTime;
            if (m_ProcTime >= 1.0f)
            {
                m_ProcTime = 0.0f;

                DateTime serverTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                TimeSpan remainTime = m_GuildLabInfo.labResearchDate - serverTime;
                if (m_TxProc)
                {
                    m_TxProc.text = NUtil.GetTimeString(remainTime);
                }

                // Once the remaining minutes reach ASSIST_ABLE_MIN or less, assisting is refused
                // and the dialog closes.
                if (remainTime.TotalMinutes <= NConstantsCS.GuildLaboratory.ASSIST_ABLE_MIN)
                {
                    NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_Guild_Assist_Impossible"));
                    OnClick_Close();

                    return;
                }

                int spendMinute = 0;
                // The research duration is derived from the next level, and castle labs use their
                // own multiplier and base; level 4 becomes 5, giving 5 * MUL + BASE minutes.
                int labLevel = m_GuildLabInfo.labLevel + 1;
                if (m_GuildLabInfo.labType == NGuildLaboratory.Castle)
                {
                    spendMinute = (labLevel * NConstantsCS.GuildDefine.CASTLE_DEVELOP_MUL_MIN) + NConstantsCS.GuildDefine.CASTLE_DEVELOP_BASE_MIN;
                }
                else
                {
                    spendMinute = (labLevel * NConstantsCS.GuildDefine.DEVELOP_MUL_MIN) + NConstantsCS.GuildDefine.DEVELOP_BASE_MIN;
                }

                // Start is the end date minus the duration, and progress is elapsed minutes over
                // the duration, clamped to 0..1; 60 minutes into 240 gives 0.25.
                DateTime beginTime = m_GuildLabInfo.labResearchDate.Subtract(new TimeSpan(0, spendMinute, 0));            
			    TimeSpan gapToiTime = serverTime - beginTime;
                double gapToToal = gapToiTime.TotalMinutes / spendMinute;

			    if(m_SlLapProgress)
                {
                    m_SlLapProgress.value = Mathf.Clamp((float)gapToToal, 0.0f, 1.0f);
                }
            }
        }
    }

    private void UpdateGuildLabAssistDlg()
    {
        // Re-checks the amounts already chosen and refreshes the reduce-time label.
        ProcessAsisstWealth(0, 0);
        UpdateRemainTime();
        

		if( m_TxCaption != null )
		{
			// The caption key and the sprite name both come from the lab type's enum name.
			m_TxCaption.text = NUtil.Localize( string.Format( "GuildLaboratory_{0}", m_GuildLabInfo.labType.ToString() ) );
		}
		
		if( m_SpTechPic != null )
		{
			m_SpTechPic.spriteName = m_GuildLabInfo.labType.ToString();
		}
    }

    /// <summary>
    /// Raises gold to the largest step multiple that both free gold and remaining minutes allow.
    /// With 10 per minute, a step of 100, 950 free gold and 70 minutes left: 95 minutes are capped
    /// to 70, giving 700 gold, or 7 steps, which are added.
    /// </summary>
    public void OnClick_GoldMax()
    {
        string title = string.Empty;
        string content = string.Empty;
        int amount = Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD);
        // At least one step of gold must be affordable before anything is computed.
        if (false == NUserInstance.CheckWealthBalance(WealthType.Gold, amount, out title, out content))
        {
            NOkMessageBox.OpenMessageBox(title, content);
            return;
        }

        long wealthValue = 0;
        if (NUserInstance.sm_Instance != null)
        {
            wealthValue = NUserInstance.sm_Instance.Gold - m_Gold;
        }

        long gold = wealthValue / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
        int logTime = Redude_RemainTime;
        if (gold < logTime)
        {
            logTime = (int)gold;
        }

        int activeTime = logTime * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
        int activeGold = activeTime / (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD;
        // Nothing is added when less than one full step fits.
        if (activeGold <= 0)
        {
            return;
        }

        int assistGold = activeGold * (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD;        
        ProcessAsisstWealth(assistGold, 0);
    }

    /// <summary>
    /// One step up; ProcessAsisstWealth refuses it if the total would exceed the balance or the
    /// remaining time.
    /// </summary>
    public void OnClick_GoldUp()
    {
        int amount = Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD);
        ProcessAsisstWealth(amount, 0);
    }

    /// <summary>
    /// One step down; the total is clamped at zero, so stepping below nothing leaves 0.
    /// </summary>
    public void OnClick_GoldDn()
    {
        int amount = Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_GOLD) * -1;
        ProcessAsisstWealth(amount, 0);
    }

    /// <summary>
    /// Same calculation as OnClick_GoldMax, using the ruby balance, ruby rate and ruby step.
    /// </summary>
    public void OnClick_RubyMax()
    {
        string title = string.Empty;
        string content = string.Empty;
        int amount = Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY);
        if (false == NUserInstance.CheckWealthBalance(WealthType.Ruby, amount, out title, out content))
        {
            NOkMessageBox.OpenMessageBox(title, content);
            return;
        }

        long wealthValue = 0;
        if (NUserInstance.sm_Instance != null)
        {
            wealthValue = NUserInstance.sm_Instance.Ruby - m_Ruby;
        }

        long ruby = wealthValue / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
        int logTime = Redude_RemainTime;
        if (ruby < logTime)
        {
            logTime = (int)ruby;
        }

        int activeTime = logTime * NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
        int activeRuby = activeTime / (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY;
        if (activeRuby <= 0)
        {
            return;
        }

        int assistRuby = activeRuby * (int)NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY;
        ProcessAsisstWealth(0, assistRuby);
    }

    public void OnClick_RubyUp()
    {
        int amount = Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY);
        ProcessAsisstWealth(0, amount);
    }

    public void OnClick_RubyDn()
    {
        int amount = Convert.ToInt32(NConstantsCS.GuildLaboratory.BASE_RESEARCH_ASSIST_RUBY) * -1;
        ProcessAsisstWealth(0, amount);
    }

    /// <summary>
    /// Applies a change only when the new totals pass every check: gold affordable, ruby
    /// affordable, and the minutes bought strictly below the remaining time. On failure nothing
    /// changes, a message box opens only if none is already showing, and false is returned; on
    /// success the labels are refreshed and true is returned.
    /// </summary>
    public bool ProcessAsisstWealth(int gold, int ruby)
    {
        string title = string.Empty;
        string content = string.Empty;       

        int assistGold = Mathf.Clamp(gold + m_Gold, 0, int.MaxValue);
        int goldTime = assistGold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
        if (false == NUserInstance.CheckWealthBalance(WealthType.Gold, assistGold, out title, out content))
        {
            if (NOkMessageBox.sm_OkMessageBox == null)
            {
                NOkMessageBox.OpenMessageBox(title, content);
            }
            return false;
        }
        
        int assistRuby = Mathf.Clamp(ruby + m_Ruby, 0, int.MaxValue);
        int rubyTime = assistRuby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
        if (false == NUserInstance.CheckWealthBalance(WealthType.Ruby, assistRuby, out title, out content))
        {
            if (NOkMessageBox.sm_OkMessageBox == null)
            {
                NOkMessageBox.OpenMessageBox(title, content);
            }
            return false;
        }

        TimeSpan assistTime = new TimeSpan(0, goldTime + rubyTime, 0);
        TimeSpan comparTime = RemainTimer - new TimeSpan(0, goldTime + rubyTime, 0);
        // Equal counts as too much, so with 30.0 minutes left, buying 30 minutes is refused and
        // buying 29 is accepted.
        if (RemainTimer.TotalMinutes <= assistTime.TotalMinutes)
        {
            if (NOkMessageBox.sm_OkMessageBox == null)
            {
                NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Label_Guild_Assist_Impossible"));
            }
            return false;
        }

        m_Gold = assistGold;
        if (m_TxGold != null)
        {
            m_TxGold.text = NUtil.GetMoneyString(m_Gold.ToString());
        }

        m_Ruby = assistRuby;
        if (m_TxRuby != null)
        {
            m_TxRuby.text = NUtil.GetMoneyString(m_Ruby.ToString());
        }

        UpdateRemainTime();
        return true;
    }

    /// <summary>
    /// Each currency adds only whole minutes, so an amount below one minute's rate adds nothing.
    /// </summary>
    private void UpdateRemainTime()
    {
        int logGold = m_Gold / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_GOLD;
        int logRuby = m_Ruby / NConstantsCS.GuildLaboratory.ASSIST_MIN_PER_RUBY;
        if (m_TxReduceTime != null)
        {
            m_TxReduceTime.text = (logGold + logRuby).ToString();
        }
    }


    /// <summary>
    /// A zero total is refused first. The type, current level and both amounts are sent as uint;
    /// the dialog closes even when there is no session or lab info, and in that case nothing is
    /// sent.
    /// </summary>
    public void OnClick_Assist()
    {
        if (m_Gold + m_Ruby <= 0)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), "지원금을 설정해주세요.");
            return;
        }

        if (NSession.sm_Session)
        {
			if( m_GuildLabInfo != null )
		    {
				NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildLabReasearchAssist(m_GuildLabInfo.labType, m_GuildLabInfo.labLevel, (uint)m_Gold, (uint)m_Ruby));
            }
		}
        
        OnClick_Close();
    }
}
