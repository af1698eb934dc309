/*
 * In-battle raid HUD. Every frame it shows the deck's total damage from NEnemyManager as the
 * formatted score. SetTime displays a countdown from the raid time limit instead of elapsed time.
 * The boss vital gauge is a fixed scene object that is only attached to the boss player.
 */
using UnityEngine;
using System;

public class NSceneRaidGameRootGui : NSceneGameRootGui
{
    public NVitalGauge m_RaidBossVitalGauge;
    public UILabel m_TxRaidScore;

    //------------------------------------------------------------------------------
    protected override void Start()
    {
        base.Start();
    }
    
    //------------------------------------------------------------------------------
    protected override void Update()
    {
        base.Update();

        if (m_TxRaidScore != null && NEnemyManager.sm_Instance != null)
        {
            m_TxRaidScore.text= NUtil.GetMoneyString(NEnemyManager.sm_Instance.DeckTotalDamage.ToString());
        }
    }

    //------------------------------------------------------------------------------
    public override void SetTime(float fTime)
    {
        // fTime is elapsed time. Remaining time is the limit minus fTime, and it stays 0 once
        // fTime passes the limit.
        double remindTime = 0.0;
        if (fTime <= NConstantsCS.Raid.RAID_GAME_LIMIT_TIME)
        {
            remindTime = NConstantsCS.Raid.RAID_GAME_LIMIT_TIME - fTime;
        }
        if (remindTime < 0) remindTime = 0.0;

        TimeSpan timeSpan = TimeSpan.FromSeconds(remindTime);

        if (m_lbTime != null)
        {
            // Shows the TimeSpan's minutes and seconds as two digits each, so 75.4 seconds left
            // shows "01:15".
            m_lbTime.text = string.Format("{0}:{1}", timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
        }
    }

    //------------------------------------------------------------------------------
    public override void CreateBossVitalGauge(NPlayer bossPlayer)
    {
        if (m_RaidBossVitalGauge != null)
        {
            m_RaidBossVitalGauge.SetAttachPlayer(bossPlayer);
        }
    }

    //------------------------------------------------------------------------------
    public override void ClaerBossVitalGaugeObj()
    {
    }
}
