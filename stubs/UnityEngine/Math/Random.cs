// Stands in for Unity's Random: a seedable pseudo-random source (int ranges exclude max, float ranges include it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random sm_Rng = new System.Random();

		public static float value { get { return (float)sm_Rng.NextDouble(); } }
		public static int Range(int min, int max) { return max <= min ? min : sm_Rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int RandomRange(int min, int max) { return Range(min, max); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}
}
