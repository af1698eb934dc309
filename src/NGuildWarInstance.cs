/*
 * Holds the war record it is built with, exposed read-only, plus a settable gate being tried
 * during the war.
 */
using UnityEngine;

// 길드 전쟁

public class NGuildWarInstance
{
    protected NetGuildWarInfo m_NetGuildWarInfo;

    protected NGuildGate m_TryGuildGate;

    public NGuildWarInstance(NetGuildWarInfo netGuildWarInfo)
    {
        m_NetGuildWarInfo = netGuildWarInfo;
    }

    public NetGuildWarInfo NetGuildWarInfo
    {
        get { return m_NetGuildWarInfo; }
    }
    public NGuildGate TryGuildGate
    {
        get { return m_TryGuildGate; }
        set { m_TryGuildGate = value; }
    }
}
