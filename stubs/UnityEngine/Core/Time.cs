// Stands in for UnityEngine.Time. Here it follows the real clock: EngineLoop advances it once per frame
// (scaled by timeScale, a single step capped at a third of a second).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_Last;
		internal static float s_LevelLoadTime;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }

		internal static void BeginFrame()
		{
			double now = s_Clock.Elapsed.TotalSeconds;
			float dt = frameCount == 0 ? 0f : (float)System.Math.Min(now - s_Last, 1.0 / 3.0);
			s_Last = now;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			s_Clock = Stopwatch.StartNew();
			s_Last = 0; s_LevelLoadTime = 0f;
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
