/*
 * Guild ranking row that adds a rank label to the shared guild row: each update copies the rank
 * from m_GuildInfo, keeping the last value when that info is null, formats it with Format_Rankings
 * and then runs the base update.
 */
using UnityEngine;

public class NGuildRankObjGui : NGuildSRObjectGui
{
    /// <summary>
    /// Taken from the row's guild info on each update.
    /// </summary>
    private int m_GuildRank = 0;

    public UILabel m_TxGuildRank;

    protected override void Start()
    {
        base.Start();
    }

    public override void UpdateGuildSRObjGui()
    {
        if (m_GuildInfo != null)
            m_GuildRank = (int)m_GuildInfo.rank;
        if (m_TxGuildRank != null)
        {
            m_TxGuildRank.text = string.Format(NUtil.Localize("Format_Rankings"), m_GuildRank);
        }

        base.UpdateGuildSRObjGui();
    }

}
