using UnityEngine;

/// <summary>
/// Item slot of the tutorial's material pointer: a plain item info, cleared on start by
/// NItemCombineMtrlInfoPositionGui.
/// </summary>
public class NItemCombineMtrlInfo : NUpdateItemInfo
{
}
