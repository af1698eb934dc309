// Stands in for FXMaker's NgMath easing helpers: each maps ratio 0..1 from start to end.
using System;

public static class NgMath
{
	/// <summary>Quartic ease-out: fast at first, settling on end (1 - (1 - t)^4).</summary>
	public static float easeOutQuart(float start, float end, float value)
	{
		float rest = 1f - value;
		return start + (end - start) * (1f - rest * rest * rest * rest);
	}

	/// <summary>Spring: overshoots end and swings back, damped to rest exactly on end at 1.</summary>
	public static float spring(float start, float end, float value)
	{
		float t = Math.Clamp(value, 0f, 1f);
		float rest = 1f - t;
		float ratio = 1f - (float)Math.Cos(2.5 * Math.PI * t) * rest * rest * rest;
		return start + (end - start) * ratio;
	}
}
