using UnityEngine;

public class NGuildRankObjGui : NGuildSRObjectGui
{
    /// <summary>
    /// Never assigned here, so the shown rank stays at 0 unless set elsewhere in this class.
    /// </summary>
    private int m_GuildRank = 0;

    public UILabel m_TxGuildRank;

    protected override void Start()
    {
        base.Start();
    }

    public override void UpdateGuildSRObjGui()
    {
        if (m_TxGuildRank != null)
        {
            m_TxGuildRank.text = string.Format(NUtil.Localize("Format_Rankings"), m_GuildRank);
        }

        base.UpdateGuildSRObjGui();
    }

}
