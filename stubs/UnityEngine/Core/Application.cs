// Stands in for UnityEngine.Application and its enums. Here the data folders all lie under one root that the
// host sets (DataRoot, default <temp>/UnityStandIn); platform, version and language are plain settable values;
// Quit ends EngineLoop.Run; OpenURL is only logged.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7,
		IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian,
	}

	public static class Application
	{
		static string s_Root;

		// The folder under which persistentDataPath, dataPath, streamingAssetsPath and temporaryCachePath lie.
		public static string DataRoot
		{
			get { return s_Root ?? (s_Root = Path.Combine(Path.GetTempPath(), "UnityStandIn")); }
			set { s_Root = value; }
		}
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		static string Dir(string name) { string d = Path.Combine(DataRoot, name); Directory.CreateDirectory(d); return d; }

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static string version { get; set; } = "1.0.0";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		/// <summary>
		/// Settable and false unless the host sets it; Unity's is read-only and true only when
		/// running in the Editor.
		/// </summary>
		public static bool isEditor { get; set; }
		/// <summary>
		/// Always true here, unlike Unity, where it is false in the Editor outside Play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit() { Debug.Log("Application.Quit"); EngineLoop.s_QuitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.s_Builders.ContainsKey(levelName); }
	}
}
