/*
 * Wraps one parsed achievement unit and, on construction, looks up its static NAchieveData by id.
 * Step and ConditionCount read and write the wrapped unit directly. UpdateAchieveCondition adds
 * progress to the count only when the event matches the current step's detail type and, unless the
 * step's method is Count, one of the step's listed conditions.
 */
using UnityEngine;

using System;


public class NAchieveInstance
{
    AchievementParser.Achievement.Unit _Net;
    private NAchieveData m_Data = null;        // 원본

    public NAchieveInstance(AchievementParser.Achievement.Unit netAchieve)
    {
        _Net = netAchieve;

        if (NDataManager.sm_Instance != null && _Net != null)
            m_Data = NDataManager.sm_Instance.FindAchieveDataMap((int)_Net.id);
    }

    public NAchieveData Data { get { return m_Data; } }

    public NAchieveType AchieveType { get { if (m_Data != null) return m_Data.m_AchieveType; return NAchieveType.None; } }

    public ushort Step { get { return _Net.step; } set { _Net.step = value; } }
    
    public uint ConditionCount { get { return _Net.count; } set { _Net.count = value; } }

    public void UpdateAchieveCondition(NAchieveDetailType achieveType, ushort condition, uint condition_count)
    {
        if (m_Data == null)
            return;

        NAchieveData.DetailStep detailStep = m_Data.GetDetail(Step);
        if (detailStep == null)
            return;

        NAchieveData.DetailStep currentDetail = detailStep;

        if (currentDetail.DetailType != achieveType)
            return;

        if (currentDetail.m_MethodType != NAchieveMethod.Count)
        {
            if (currentDetail.m_Condition == null || Array.FindIndex(currentDetail.m_Condition, s => { return s == condition; }) < 0)
                return;
        }

        uint currentConditionCount = ConditionCount;
        // The sum is capped at the step's target: a count of 8 plus 5 against a target of 10
        // stores 10, not 13.
        if (ConditionCount + condition_count > currentDetail.m_ConditionCount)
        {
            ConditionCount = currentDetail.m_ConditionCount;
        }
        else
        {
            ConditionCount = currentConditionCount + condition_count;
        }

    }
}
