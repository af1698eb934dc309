/*
 * Shows a hero card in guild training with its remaining time, its level before training and its
 * estimated level now, and lets the player stop the training. Assigning GuildTrainingInfo finds
 * the card and the training lab, estimates the experience gained so far, adds a card view and
 * fills the labels. It then sets m_ProcTime to 1 so the next Update shows the countdown at once.
 * Update recomputes the remaining time once per second, and the stop button sends a request unless
 * the training is close to ending.
 */
using System;
using UnityEngine;

public class NPanelGuildTrainStopDlg : NGuiBase
{
    public static NPanelGuildTrainStopDlg sm_Instance = null;

    protected NetGuildTrainingInfo m_GuildTrainingInfo = null;
    public NetGuildTrainingInfo GuildTrainingInfo
    {
        get { return m_GuildTrainingInfo; }
        // Assigning runs the refresh, which sets m_CardInst; Update relies on it.
        set { m_GuildTrainingInfo = value; UpdateGuildTrainStopDlg(); }
    }

    // GUI
    public GameObject m_HeroCardInfoGuiParent;
    public GameObject m_HeroCardInfoGuiPrefab;
    public UILabel m_TxRemainTime;
    public UILabel m_TxTrainHelp;
    public UILabel m_TxBeforelevel;
    public UILabel m_TxAfterlevel;

    protected NCardInstance m_CardInst = null;
    /// <summary>
    /// Seconds gathered toward the next countdown refresh; the refresh sets it to 1 to force an
    /// immediate update.
    /// </summary>
    protected float m_ProcTime = 0.0f;

    protected void Awake()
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

    void Update()
    {
        if (m_TxRemainTime != null)
        {
            // Unscaled time keeps the countdown ticking when Time.timeScale changes.
            m_ProcTime += Time.unscaledDeltaTime;
            if (m_ProcTime >= 1.0f)
            {
                m_ProcTime = 0.0f;

                // 마감시간 - 서버 현재 시간
                System.DateTime serverTimeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
                double trainingTime = m_CardInst.MaxLevelTrainingTime(false);
                // The end time is the enter date plus MaxLevelTrainingTime(false) minutes.
                System.DateTime endTnterDate = m_GuildTrainingInfo.trainingEnterDate.AddMinutes(trainingTime);
                // Clamped so a finished training shows zero rather than a negative time.
                System.TimeSpan remainTimer = endTnterDate > serverTimeNow ? endTnterDate - serverTimeNow : System.TimeSpan.FromMinutes(0);
 
                // 남은 시간으로 트레이닝 프로그래스도 셋팅한다.
                m_TxRemainTime.text = NUtil.GetTimeString(remainTimer);
            }
        }
    }

    void UpdateGuildTrainStopDlg()
    {
        if (m_GuildTrainingInfo == null)
            return;

        // The refresh stops early, leaving the labels as they were, when the card or the training
        // lab cannot be found.
        m_CardInst = NCardTroopInven.sm_Instance.TroopDic.FindCardInst(m_GuildTrainingInfo.cardSeq);
        if (m_CardInst == null)
            return;

        NetGuildLabInfo LabTrainInfo = NGuildInven.sm_Instance.FindGuildLabinfo(NGuildLaboratory.Training);
        if (LabTrainInfo == null)
            return;

        int totalExp = NDataManager.GetCardLevelExp(m_CardInst.MaxLevel, m_CardInst.GetCardGrade());
        int expPerTime = NGuildInven.GetLabAbility_Training_ExpPerTime(LabTrainInfo.labLevel);

        // 서버 시간
        System.DateTime serverTimeNow = (NSession.sm_Session != null) ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
        System.TimeSpan trainingTime = serverTimeNow - m_GuildTrainingInfo.trainingEnterDate;
        // Gained experience is elapsed minutes over ABILITY_TRAINING_EXP_MIN times the lab's
        // experience per unit, rounded; 90 minutes with a unit of 30 and 50 per unit gives 150.
        int plusExp = Mathf.RoundToInt((float)(trainingTime.TotalMinutes / NConstantsCS.GuildLaboratory.ABILITY_TRAINING_EXP_MIN) * expPerTime);

        // Hero CardInfo.
        if (m_HeroCardInfoGuiParent != null && m_HeroCardInfoGuiPrefab != null)
        {
            // Every assignment of GuildTrainingInfo creates another card view under the parent.
            GameObject slotGui = NGuiBase.AddChild(m_HeroCardInfoGuiParent, m_HeroCardInfoGuiPrefab, false);
            if (slotGui != null)
            {
                NUpdateCardInstInfo CardInGui = slotGui.GetComponent<NUpdateCardInstInfo>();
                if (CardInGui != null)
                    CardInGui.Card_Inst = m_CardInst;
            }
        }

        // 이전 레벨
        if (m_TxBeforelevel != null)
        {
            m_TxBeforelevel.text = string.Format("Lv.{0}", m_CardInst.Level);
        }

        // 현재 레벨
        if (m_TxAfterlevel != null)
        {
            // The after-level is computed from the card's stored experience plus the estimate,
            // with its grade and transcendence.
            m_TxAfterlevel.text = string.Format("Lv.{0}",
                                                NDataManager.GetCardLevel(m_CardInst.GetCardGrade(),
                                                m_CardInst.m_CardExp + plusExp,
                                                m_CardInst.m_CardTranscendence));
        }

        // Train Help.
        if (m_TxTrainHelp != null)
        {
            // A positive result from MaxLevelTrainingTime(true) picks the stop message; zero or
            // less picks the completed message.
            if (System.TimeSpan.FromMinutes(m_CardInst.MaxLevelTrainingTime(true)).TotalMinutes > 0.0)
            {
                m_TxTrainHelp.text = string.Format(NUtil.Localize("Fomat_Guild_Hero_Training_Stop"), m_CardInst.GetCardName());
            }
            else
            {
                m_TxTrainHelp.text = string.Format(NUtil.Localize("Fomat_Guild_Hero_Training_Complete"), m_CardInst.GetCardName());
            }
        }

        m_ProcTime = 1.0f;
    }

    /// <summary>
    /// Refuses to stop when the training has more than zero but at most TRAIN_STOP_MIN_TIME minutes
    /// left. With a limit of 10, 5 minutes left is refused and 0 is sent. The dialog closes after
    /// the request starts.
    /// </summary>
    public void OnClick_StopTraining()
    {
        if (m_CardInst == null)
            return;

        System.TimeSpan endTime = System.TimeSpan.FromMinutes(m_CardInst.MaxLevelTrainingTime(true));
        if (endTime.TotalMinutes > 0.0 && endTime.TotalMinutes <= NConstantsCS.GuildTraining.TRAIN_STOP_MIN_TIME)
        {
            NOkMessageBox.OpenMessageBox(NUtil.Localize("Label_Common_Notify"), NUtil.Localize("Message_Guild_SendTraining_ErrRemainTime"));
            return;
        }

        // 서버로 전송
        if (NSession.sm_Session != null)
        {
            // The second argument is 0 for this request.
            NSession.sm_Session.StartCoroutine(NSession.sm_Session.Process_GuildCardSendTraining(m_CardInst.Card_Seq, 0));
        }

        OnClick_Close();
    }
}
