/*
 * Keeps a crystal charge point and an entrance time for each chapter, in an array addressed by
 * 1-based chapter numbers. One instance is exposed through a static field that Awake sets and
 * OnDestroy clears. InitCrystalChapterInfo must run first: until then the setters return without
 * storing anything, and the getters return 0 or the current time. GetEnterEnableCrystal compares
 * the stored entrance time with server time from NSession, or with local time when there is no
 * session.
 */
using System;

using UnityEngine;

public class NCrystalInven : MonoBehaviour
{
    private class NCrystalChapterInfo
    {
        public int m_ChargePoint = 0;
        public DateTime m_EntranceTime = DateTime.MinValue;
    }
    [SerializeField]
    private NCrystalChapterInfo[] m_CrystalChapterInfoList;

    public static NCrystalInven sm_Instance = null;

    // Use this for initialization
    void Awake()
    {
        sm_Instance = this;
    }
    void Start()
    {

    }
    void OnDestroy()
    {
        sm_Instance = null;
    }
    // @note. 정보 초기화.
    public void Clear()
    {
        if (m_CrystalChapterInfoList != null)
        {
            for (int ci = 0; ci < m_CrystalChapterInfoList.Length; ++ci)
            {
                m_CrystalChapterInfoList[ci].m_ChargePoint = 0;
                m_CrystalChapterInfoList[ci].m_EntranceTime = DateTime.MinValue;
            }
        }
    }

    // @note. 챕터 배열 할당.
    public void InitCrystalChapterInfo(int nChapterCount)
    {
        // A count of zero or less leaves any existing array untouched. Any other count replaces
        // the old data with fresh entries holding 0 and DateTime.MinValue.
        if (nChapterCount > 0)
        {
            m_CrystalChapterInfoList = new NCrystalChapterInfo[nChapterCount];
            for (int ci = 0; ci < m_CrystalChapterInfoList.Length; ++ci)
            {
                m_CrystalChapterInfoList[ci] = new NCrystalChapterInfo();
            }
        }
    }

    public void SetCrystalChargePoint(int nChapter, int nChargePoint)
    {
        if (m_CrystalChapterInfoList == null)
            return;

        if (nChapter > 0 && nChapter <= m_CrystalChapterInfoList.Length)
        {
            // Chapter 1 maps to index 0. Chapter 0, or a chapter beyond the array length, is
            // ignored.
            m_CrystalChapterInfoList[nChapter - 1].m_ChargePoint = nChargePoint;
        }
    }

    public void SetCrystalEnterTime(int nChapter, DateTime entranceTime)
    {
        if (m_CrystalChapterInfoList == null)
            return;

        int chaptet_index = nChapter - 1;
        if (chaptet_index >= 0 && chaptet_index < m_CrystalChapterInfoList.Length)
        {
            m_CrystalChapterInfoList[chaptet_index].m_EntranceTime = entranceTime;
        }
    }

    public int GetCrystalChargePoint(int nChapter)
    {
        if (m_CrystalChapterInfoList == null)
            return 0;

        if (nChapter > 0 && nChapter <= m_CrystalChapterInfoList.Length)
        {
            return m_CrystalChapterInfoList[nChapter - 1].m_ChargePoint;
        }
        return 0;
    }

    public int GetCrystalLastDifficult(int nChapter)
    {
        if (m_CrystalChapterInfoList == null)
            return 0;

        return 0;
    }

    /// <summary>
    /// A missing array or an out-of-range chapter yields the current time instead of a stored one.
    /// </summary>
    public DateTime GetCrystalEnterTime(int nChapter)
    {
        if (m_CrystalChapterInfoList == null)
            return NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;

        DateTime entranceTime = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
        if (nChapter > 0 && nChapter <= m_CrystalChapterInfoList.Length)
        {
            return m_CrystalChapterInfoList[nChapter - 1].m_EntranceTime;
        }
        return entranceTime;
    }

    public bool GetEnterEnableCrystal(int nChapter)
    {
        if (m_CrystalChapterInfoList == null)
            return false;

        // An unset chapter holds DateTime.MinValue and returns false. Entry is allowed only while
        // the stored time lies in the future.
        DateTime crystalEnterTime = GetCrystalEnterTime(nChapter);
        DateTime serverTimeNow = NSession.sm_Session != null ? NSession.sm_Session.GetServerTimeNow() : System.DateTime.Now;
        if (crystalEnterTime > serverTimeNow)
        {
            return true;
        }
        return false;
    }
}
