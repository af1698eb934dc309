/*
 * Shows one day of the seven-day attendance: a day label from the step data and, for the seven-day
 * event attendance only, that step's free reward view.
 */
using UnityEngine;

public class NPackage7DayGui : MonoBehaviour
{
    public UILabel m_TxDay;
    public NPackage7DayRewardGui m_RewardFree;
    public NPackage7DayRewardGui m_RewardRuby;

    private int m_Index;

    NAttendanceData.NAttendanceStepData m_AttendanceStepData;

    public void UpdateGui(uint AttendanceIndex, NAttendanceData.NAttendanceStepData stepData)
    {
        m_Index = stepData.m_Day;
        m_AttendanceStepData = stepData;

        if (m_TxDay != null)
        {
            // The label comes from the step's m_Day, not the slot's position.
            m_TxDay.text = string.Format("{0}일차", m_AttendanceStepData.m_Day);
        }

        if (AttendanceIndex == NShopPackageInven.ATTENDENCE_7DAY_EVENT)
        {
            if (m_RewardFree != null)
            {
                m_RewardFree.UpdateGui(AttendanceIndex, stepData);
            }
        }
    }
}
