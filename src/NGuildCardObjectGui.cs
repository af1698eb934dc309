using UnityEngine;

/// <summary>
/// One card list of the guild building screen. The screen's refresh steps are empty, so the list
/// holds nothing yet.
/// </summary>
public class NGuildCardObjectGui : MonoBehaviour
{
}
