// Stands in for FXMaker's NcEffectBehaviour, the base of its effect scripts (with this game's
// ZeroTimeUpdater): gives effects their clock. While a zero-time updater is attached (the game's
// NZeroTimeUpdater, which lives in the game's own assembly and so is typed MonoBehaviour here) the
// clock is unscaled time, else game time.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
	public MonoBehaviour ZeroTimeUpdater { get; set; }

	protected float GetEngineTime()
	{
		return ZeroTimeUpdater != null ? Time.unscaledTime : Time.time;
	}

	protected float GetEngineDeltaTime()
	{
		return ZeroTimeUpdater != null ? Time.unscaledDeltaTime : Time.deltaTime;
	}
}
