using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Per-card HP and MP rates keyed by card sequence, held in anti-cheat obscured types.
/// </summary>
public class NCardStateInfo
{
    public ObscuredULong  cardSeq;
    public ObscuredSByte cardHpRate;//카드 HP변화 확률
    public ObscuredSByte cardMpRate;//카드 MP변화 확률
}
