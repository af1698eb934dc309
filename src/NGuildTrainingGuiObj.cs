/*
 * Drives one slot of a guild training panel. Each refresh works out a TrainingState from the
 * training lab's level, this slot's SlotIndex, the assigned card and the training record. It turns
 * on only the child object whose array index equals that state, hands the card to the matching
 * card widget and fills that state's labels and sliders. Assigning GuildTrainingInfo looks the
 * card up by sequence and refreshes at once, and Update repeats the refresh about once a second.
 * The click handlers start training through the session, open a stop dialog, or clear the slot.
 */
using UnityEngine;
using System;

public class NGuildTrainingGuiObj : NGuiBase
{
    /// <summary>
    /// Values other than Init double as indices into m_TrainingStateObjs and m_CardInfos, so their
    /// order must match those arrays: Lock is 0, None 1, Ready 2, Training 3, EndTraining 4.
    /// </summary>
    public enum TrainingState
    {
        /// <summary>
        /// UpdateGui never computes Init, so a slot starting here always sees a state change on its
        /// first refresh and sets every state object.
        /// </summary>
        Init = -1,

        Lock = 0,
        None,
        Ready,
        Training,
        EndTraining,

        Max,
    }

    //----------------------------------------------------------------------
    protected NetGuildTrainingInfo m_GuildTrainingInfo;     // GuildTrainingInfo
    /// <summary>
    /// Only the GuildTrainingInfo setter, the CardInst property and OnClick_Reset change this; a
    /// card with no training record still yields Ready or Training.
    /// </summary>
    protected NCardInstance m_CardInst;                     // cardSeq, CardInst
    private TrainingState m_TrainingState = TrainingState.Init;

    public int SlotIndex { get; set; }
    public NetGuildTrainingInfo GuildTrainingInfo
    {
        get { return m_GuildTrainingInfo; }
        // A null record clears the card; otherwise the card is looked up by cardSeq in the troop
        // inventory, and if that inventory is unavailable the previous card is kept. The
        // do/while(false) only serves as a block that break can leave.
        set
        {
            m_GuildTrainingInfo = value;
            
            do
            {
                if (m_GuildTrainingInfo == null)
                {
                    CardInst = null;
                    break;
                }

                if (NCardTroopInven.sm_Instance != null && NCardTroopInven.sm_Instance.TroopDic != null)
                    CardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(m_GuildTrainingInfo.cardSeq);
            }
            while (false);

            UpdateGui();
        }
    }
    public NCardInstance CardInst
    {
        get { return m_CardInst; }
        set { m_CardInst = value; }
    }
    public TrainingState TState
    {
        get { return m_TrainingState; }
        set { m_TrainingState = value; }
    }

    /// <summary>
    /// Locked slots count as occupied, so a slot is empty only when it is unlocked and has neither
    /// a training record nor a card.
    /// </summary>
    public bool IsEmpty
    {
        get 
        {
            if (m_GuildTrainingInfo != null || m_CardInst != null || TState == TrainingState.Lock)
                return false;

            return true;
        }
    }

    //----------------------------------------------------------------------
    public UnityEngine.GameObject[] m_TrainingStateObjs;

    /// <summary>
    /// One card widget per state, indexed by the TrainingState value; the entry at index 0 (Lock)
    /// is never returned by CurrentCardInfo.
    /// </summary>
    public NUpdateCardInstInfo[] m_CardInfos;

    public UILabel m_Lab_ReqLevel_Lock;

    public UILabel m_Lab_ReadyMaxLevel;
    public UILabel m_Lab_ReadyTimer;
    public UILabel m_Lab_ReadyExp;
    public UISlider m_Sl_ReadyExp;

    public UILabel m_Lab_TrainingCurLevel;
    public UILabel m_Lab_TrainingMaxLevel;
    public UILabel m_Lab_TrainingTimer;
    public UILabel m_Lab_TrainingTotalExp;
    public UISlider m_Sl_TrainingTotalExp;

    public UILabel m_Lab_EndCurLevel;
    public UILabel m_Lab_EndMaxLevel;
    public UILabel m_Lab_EndTotalExp;
    public UISlider m_Sl_EndTotalExp;

    /// <summary>
    /// Real seconds accumulated since the last timed refresh in Update.
    /// </summary>
    protected float m_ProcTime = 0.0f;

    //----------------------------------------------------------------------
    public NUpdateCardInstInfo CurrentCardInfo
    {
        // Returns the widget at the index equal to the current state, e.g. Training gives
        // m_CardInfos[3] when the array has at least four entries; Lock (0) and Init (-1) give
        // null.
        get 
        {
            if (m_CardInfos != null)
            {
                int tindex = Convert.ToInt32(TState);
                if (tindex > 0 && m_CardInfos.Length > tindex)
                    return m_CardInfos[tindex];
            }

            return null; 
        }
    }

    //----------------------------------------------------------------------
    void Start()
    {
    }

    void Update()
    {
        // Unscaled time keeps the timers ticking while Time.timeScale is changed or zero; the
        // counter is reset to 0 rather than reduced by one second, so leftover fractions are
        // dropped.
        m_ProcTime += Time.unscaledDeltaTime;

        if (m_ProcTime >= 1.0f)
        {
            m_ProcTime = 0f;
            UpdateGui();
        }
    }

    /// <summary>
    /// Recomputes the state from scratch on each call, so it can run any number of times; state
    /// objects are toggled only when the state changes, but the card hand-off and label refresh run
    /// on every call.
    /// </summary>
    public void UpdateGui()
    {
        //-------------------------------------
        ushort labLevel = 0;
        // Lab level stays 0 if the guild inventory or its training lab record is missing.
        if (NGuildInven.sm_Instance != null)
        {
            NetGuildLabInfo guildLabInfo = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
            if (guildLabInfo != null) labLevel = guildLabInfo.labLevel;
        }

        // Slots whose SlotIndex is below the unlocked count start as None, the rest as Lock; e.g.
        // 3 unlocked slots leave indices 0 to 2 open and lock index 3.
        int totalCanTrainingCount = NGuildInven.GetLabAbility_Training_TrainMemberCnt(labLevel);

        //---------------------------------------------
        TrainingState curState = (totalCanTrainingCount > SlotIndex) ? TrainingState.None : TrainingState.Lock;

        if( m_CardInst != null )
        {
            // A card overrides Lock: it shows Training if already sent, else Ready.
            curState = m_CardInst.IsSendTraining ? TrainingState.Training : TrainingState.Ready;
            
            // Training ends once server time (local time if there is no session) reaches the entry
            // date plus MaxLevelTrainingTime in minutes; e.g. entry at 10:00 with 90 minutes ends
            // at 11:30. This check needs only a training record, so it can also replace Ready.
            if (m_GuildTrainingInfo != null)
            {
                double trainingEndTime = m_CardInst.MaxLevelTrainingTime();
                DateTime timeNow = ( NSession.sm_Session != null ) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;
                DateTime dateEnd = m_GuildTrainingInfo.trainingEnterDate.AddMinutes(trainingEndTime);
                if (timeNow >= dateEnd )
                    curState = TrainingState.EndTraining;
            }
        }

        //---------------------------------------------
        if( TState != curState )
        {
            TState = curState;

            if( m_TrainingStateObjs != null )
            {
                // Children are matched by array position against the numeric state, so child 2 is
                // the Ready view; null entries are skipped.
                int curStateNum = Convert.ToInt32(TState);
                for (int i = 0; i < m_TrainingStateObjs.Length; ++i)
                {
                    if (m_TrainingStateObjs[i] == null)
                        continue;

                    m_TrainingStateObjs[i].SetActive(i == curStateNum);
                }
            }
        }

        //---------------------------------------------
        NUpdateCardInstInfo cardInfoGUI = CurrentCardInfo;
        // Hands the card, or null, only to the widget of the new state.
        if (cardInfoGUI != null)
            cardInfoGUI.Card_Inst = m_CardInst;

        //---------------------------------------------
        switch (TState)
        {
            // None has no handler, so an empty unlocked slot only gets its state objects toggled
            // and its widget cleared.
            case TrainingState.Lock:        UpdateGui_Lock();           break;
            case TrainingState.Ready:       UpdateGui_Ready();          break;
            case TrainingState.Training:    UpdateGui_Training();       break;
            case TrainingState.EndTraining: UpdateGui_EndTraining();    break;
        }
    }

    /// <summary>
    /// Repeats the lab-level lookup from UpdateGui and shows how many training slots the next lab
    /// level would give, formatted into the localized unlock text; it runs only in Lock state, so
    /// the label is turned on.
    /// </summary>
    private void UpdateGui_Lock()
    {
        if (m_Lab_ReqLevel_Lock != null)
        {
            ushort labLevel = 0;
            if (NGuildInven.sm_Instance != null)
            {
                NetGuildLabInfo guildLabInfo = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
                if (guildLabInfo != null) 
                    labLevel = guildLabInfo.labLevel;
            }

            int nextCanTrainingCount = NGuildInven.GetLabAbility_Training_NextTrainMemberCnt(labLevel);            
            m_Lab_ReqLevel_Lock.text = string.Format(NUtil.Localize("LAB_ABILITY_TrainingUnlock"), nextCanTrainingCount);            
            m_Lab_ReqLevel_Lock.gameObject.SetActive(TState == TrainingState.Lock);
        }
    }
    /// <summary>
    /// Shows the training time from MaxLevelTrainingTime(true), the card's max level, and its
    /// current experience against the experience needed for that max level.
    /// </summary>
    private void UpdateGui_Ready()
    {
        if (m_CardInst == null)
            return;

        //-------------------------------------
        double trainingTime = m_CardInst.MaxLevelTrainingTime(true);
        // maxLevelExp is the experience needed to reach MaxLevel at the card's grade; the slider
        // below divides current exp by it and clamps to 0..1, so 300 of 1200 shows 0.25.
        int maxLevelExp = NDataManager.GetCardLevelExp(m_CardInst.MaxLevel, m_CardInst.GetCardGrade());
        int curCardExp = m_CardInst.m_CardExp;
        // The training time value is read as minutes.
        TimeSpan ts = TimeSpan.FromMinutes(trainingTime);

        //-------------------------------------        
        if (m_Lab_ReadyMaxLevel != null)
            m_Lab_ReadyMaxLevel.text = m_CardInst.MaxLevel.ToString();

        if( m_Lab_ReadyTimer != null )
            m_Lab_ReadyTimer.text = NUtil.GetTimeString(ts);

        //-------------------------------------
        if (m_Sl_ReadyExp != null)
            m_Sl_ReadyExp.value = Mathf.Clamp(curCardExp / (float)maxLevelExp, 0f, 1f);

        if (m_Lab_ReadyExp != null)
            m_Lab_ReadyExp.text = string.Format("{0}/{1}", curCardExp, maxLevelExp);

    }
    /// <summary>
    /// Projects the card's experience from elapsed time: every full ABILITY_TRAINING_EXP_MIN
    /// minutes since entry adds the lab level's experience per step to the stored experience.
    /// </summary>
    private void UpdateGui_Training()
    {
        //-------------------------------------
        NetGuildLabInfo guildLabInfo = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
        // Returns without touching labels if the card, the training lab record or the training
        // record is missing.
        if (m_CardInst == null || guildLabInfo == null || m_GuildTrainingInfo == null)
            return;

        DateTime timeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : DateTime.Now;

        double trainingEndTime = m_CardInst.MaxLevelTrainingTime();        
        DateTime dateEnd = m_GuildTrainingInfo.trainingEnterDate.AddMinutes(trainingEndTime);
        // Remaining time counts down to the same end moment that UpdateGui uses to switch to
        // EndTraining.
        TimeSpan remainTs = dateEnd - timeNow;

        TimeSpan doingTs = timeNow - m_GuildTrainingInfo.trainingEnterDate;

        //-------------------------------------
        int maxLevelExp = NDataManager.GetCardLevelExp(m_CardInst.MaxLevel, m_CardInst.GetCardGrade());

        // Elapsed minutes are floored and divided by the step length with integer division, so
        // partial steps give nothing; e.g. with a 10-minute step and 50 exp per step, 125 minutes
        // gives 12 steps and 600 exp.
        int curAbilityExp = Mathf.FloorToInt(Convert.ToSingle(doingTs.TotalMinutes)) / Convert.ToInt32(NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN);
        curAbilityExp *= NGuildInven.GetLabAbility_Training_ExpPerTime(guildLabInfo.labLevel);

        // The projected total is shown as a level via grade and transcendence and against
        // max-level exp; the slider is clamped to 1 but the exp label is not.
        int curCardExp = m_CardInst.m_CardExp + curAbilityExp;

        //-------------------------------------
        if (m_Lab_TrainingCurLevel != null)
            m_Lab_TrainingCurLevel.text = string.Format("Lv.{0}", NDataManager.GetCardLevel(m_CardInst.GetCardGrade(), curCardExp, m_CardInst.m_CardTranscendence));
               
        if (m_Lab_TrainingMaxLevel != null)
            m_Lab_TrainingMaxLevel.text = m_CardInst.MaxLevel.ToString();

        if (m_Lab_TrainingTimer != null)
            m_Lab_TrainingTimer.text = NUtil.GetTimeString(remainTs);
        
        //-------------------------------------
        if (m_Sl_TrainingTotalExp != null)
            m_Sl_TrainingTotalExp.value = Mathf.Clamp(curCardExp / (float)maxLevelExp, 0f, 1f);

        if (m_Lab_TrainingTotalExp != null)
            m_Lab_TrainingTotalExp.text = string.Format("{0}/{1}", curCardExp, maxLevelExp);  
    }
    /// <summary>
    /// Shows the card as finished at MaxLevel with a full bar and exp equal to the max-level value,
    /// whatever its stored exp; m_CardInst is not checked because UpdateGui only chooses
    /// EndTraining when a card is set.
    /// </summary>
    private void UpdateGui_EndTraining()
    {
        //-------------------------------------
        if( m_Lab_EndCurLevel != null )
            m_Lab_EndCurLevel.text = string.Format("Lv.{0}", m_CardInst.MaxLevel);

        if (m_Lab_EndMaxLevel != null)
            m_Lab_EndMaxLevel.text = m_CardInst.MaxLevel.ToString();

        //-------------------------------------
        if (m_Sl_EndTotalExp != null)
            m_Sl_EndTotalExp.value = 1f;
        
        int maxLevelExp = NDataManager.GetCardLevelExp(m_CardInst.MaxLevel, m_CardInst.GetCardGrade());
        if (m_Lab_EndTotalExp != null)
            m_Lab_EndTotalExp.text = string.Format("{0}/{1}", maxLevelExp, maxLevelExp);
    }

    //----------------------------------------------------------------------
    public void OnClick_StartTrain()
    {
        if (m_CardInst == null)
            return;

        // Starting needs at least 20 Flag when the user instance exists; with fewer, a notice
        // opens and nothing is sent.
        int tryTrainingLimit = 20;
        if (NUserInstance.sm_Instance != null && NUserInstance.sm_Instance.Flag < tryTrainingLimit)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Common_NotEnoughFlag"), null, string.Empty);
            return;
        }

        // The request runs as a coroutine on the session object; this slot's state changes only
        // once the card reports IsSendTraining on a later refresh.
        if (NSession.sm_Session != null)
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildCardSendTraining(m_CardInst.Card_Seq, 1));
    }

    public void OnClick_StopTrain()
    {
        if (m_CardInst == null)
            return;

        // A live guild manager is needed to push the dialog onto.
        if (!NGuildManager.sm_Instance)
            return;

        // 끊겠습니까
        UnityEngine.GameObject stopDlg = NGuildManager.sm_Instance.PushDialog("bundle/gui/guild/NPanelGuildTrainStopDlg.prefab", GameLoad.CachingType.Mortality_LoadStep);
        if (stopDlg != null)
        {
            NPanelGuildTrainStopDlg stopScript = stopDlg.GetComponent<NPanelGuildTrainStopDlg>();
            if( stopScript != null )
            {
                // The dialog receives this slot's training record, which may be null.
                stopScript.GuildTrainingInfo = m_GuildTrainingInfo;
            }
        }
    }

    /// <summary>
    /// Unselects the card in the hero deck inventory view, clears both fields directly without the
    /// GuildTrainingInfo setter, then refreshes so the slot falls back to None or Lock.
    /// </summary>
    public void OnClick_Reset()
    {
        if( NHeroDeckInvenGui.sm_Instance != null )
        {
            if( m_CardInst != null )
            {
                NUpdateCardInstInfo updateCardInfo = NHeroDeckInvenGui.sm_Instance.FindCharCardGui( m_CardInst );
                if (updateCardInfo != null)
                    updateCardInfo.SetSelected(false);
            }                
        }
        
        m_CardInst = null;
        m_GuildTrainingInfo = null;

        UpdateGui();
    }

}
