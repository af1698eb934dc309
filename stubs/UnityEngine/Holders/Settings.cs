// Stands in for Unity's QualitySettings and RenderSettings: plain holders of the values the game sets.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int qualityLevel { get; private set; }
		public static void SetQualityLevel(int index) { qualityLevel = index; }
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Material skybox { get; set; }
	}
}
