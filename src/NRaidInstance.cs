
/// <summary>
/// Holds one raid entry around a NetRaidInfo. Assigning RaidData recomputes m_Time as the seconds
/// left until EndDateTime by server time; the value is not clamped, so an ended raid gives a
/// negative number. m_bNew marks an entry as new. RaidInfoData looks up the static raid data by
/// RaidIdx in DATA_RAIDINFO_MAP and returns null when there is no server data, no data manager or
/// no matching key.
/// </summary>
public class NRaidInstance
{
    protected NetRaidInfo   m_RaidDtata;
    public    NetRaidInfo RaidData { get { return m_RaidDtata; } set { m_RaidDtata = value; UpdateInfo(); } }

    public    bool        m_bNew              = false;

    public    double      m_Time               = 0;


    //==================================================
    //
    //==================================================
    public void UpdateInfo()
    {
        if (m_RaidDtata != null)
        {
            m_Time =  (m_RaidDtata.EndDateTime - NSession.sm_Session.GetServerTimeNow()).TotalSeconds;
        }
    }

    //==================================================
    //
    //==================================================
    public NRaidInfoData RaidInfoData()
    {
        if (m_RaidDtata == null || NDataManager.sm_Instance == null)
            return null;
        if (NDataManager.sm_Instance.DATA_RAIDINFO_MAP.ContainsKey((int)m_RaidDtata.RaidIdx))
        {
            return NDataManager.sm_Instance.DATA_RAIDINFO_MAP[(int)m_RaidDtata.RaidIdx];
        }

        return null;
    }



}
