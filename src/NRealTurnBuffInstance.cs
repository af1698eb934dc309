using UnityEngine;

/// <summary>
/// 真实回合制buff实例类: 根据真实回合制buff配置创建出来的buff实例, 包含根据回合变化的一些属性
/// </summary>
public partial class NRealTurnBuffInstance : NBuffInstance
{
    /// <summary>
    /// Handle to the running effect coroutine; null until one is started.
    /// </summary>
    protected Coroutine m_Coroutine;                    //协程
    protected NBuffLine m_BuffLine;                     //buff路线轨迹
}
