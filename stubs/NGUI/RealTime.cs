// Stands in for NGUI's RealTime: time that ignores the time scale. Here it reads Unity's unscaled time.
using UnityEngine;

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
