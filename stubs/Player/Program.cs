// The Unity player's part for the game's scripts: points the engine stand-in at the folders (the app's Assets,
// the data folder), loads the host map, registers each scene file Scenes/<sceneName>.json (the scene's root objects
// in the prefab format), loads the first scene (the one holding NPermissionManager) and runs the frame loop until
// Application.Quit. Console commands (one a line, run between frames; the end of the input quits):
//   <object> <method> [arg]   SendMessage on the active object of that name or path (waits up to 10 s for it);
//                             <object>#<n> = the n-th such object in hierarchy order (list items of one prefab)
//   type <object> <text>      sets that object's UIInput value (a slider's value, 0..1, on a UIProgressBar/UISlider)
//   wait <seconds>            runs frames that long
//   ?                         prints the screen: active objects, labels' text, tap handlers (public On* methods)
// Names holding spaces are written in double quotes.
// Options: --hosts <file> (default stubs/Player/hosts), --data <dir> (PlayerPrefs, caches), --assets <dir>
// (default the repo's Assets), --scenes <dir> (default stubs/Player/Scenes), --language <SystemLanguage> (the device's
// language, default English; the title asks for terms consent only on Korean devices).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	static readonly BlockingCollection<string> s_Input = new BlockingCollection<string>();
	static readonly HashSet<string> s_EngineMessages = new HashSet<string>
	{
		"OnEnable", "OnDisable", "OnDestroy", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit", "OnGUI", "OnValidate", "OnLevelWasLoaded",
	};

	public static int Main(string[] args)
	{
		string root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? FindRoot(BuiltFrom());
		string hosts = null, data = null, assets = null, scenes = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--hosts") hosts = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--assets") assets = args[i + 1];
			else if (args[i] == "--scenes") scenes = args[i + 1];
			else if (args[i] == "--language") Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1]);
			else { Console.Error.WriteLine("player: unknown option " + args[i]); return 2; }
		}
		if (root == null && (hosts == null || assets == null || scenes == null)) { Console.Error.WriteLine("player: repo root (the folder holding Assets and stubs) not found"); return 2; }
		hosts = hosts ?? Path.Combine(root, "stubs", "Player", "hosts");
		assets = assets ?? Path.Combine(root, "Assets");
		scenes = scenes ?? Path.Combine(root, "stubs", "Player", "Scenes");
		Application.DataRoot = Path.GetFullPath(data ?? Path.Combine(Path.GetTempPath(), "GamePlayer"));
		Resources.Folder = Path.Combine(assets, "Resources");
		Resources.AssetsFolder = assets;
		HostMap.Load(hosts);
		Application.targetFrameRate = 60;
		Assembly.Load("Assembly-CSharp");  // the game's scripts, where the scene files' component types are found

		string first = null;
		string[] files = Directory.GetFiles(scenes, "*.json");
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			string f = file;
			SceneManager.RegisterScene(Path.GetFileNameWithoutExtension(f), () => PrefabFile.LoadScene(f));
			if (first == null && File.ReadAllText(f).Contains("\"NPermissionManager\"")) first = Path.GetFileNameWithoutExtension(f);
		}
		if (first == null) { Console.Error.WriteLine("player: no scene file in " + scenes + " holds NPermissionManager"); return 1; }
		Console.WriteLine("player: data " + Application.DataRoot + ", " + files.Length + " scenes, first " + first);
		SceneManager.LoadScene(first);

		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) s_Input.Add(line);
			s_Input.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		while (!EngineLoop.QuitRequested)
		{
			EngineLoop.RunFrame();
			string cmd;
			if (s_Input.TryTake(out cmd)) Command(cmd);
			else if (s_Input.IsCompleted) { Console.WriteLine("player: end of input"); Application.Quit(); }
		}
		Console.Out.Flush();
		return 0;
	}

	static string BuiltFrom()
	{
		foreach (AssemblyMetadataAttribute a in typeof(Program).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>())
			if (a.Key == "RepoRoot") return a.Value;
		return null;
	}

	static string FindRoot(string dir)
	{
		if (dir == null) return null;
		for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			if (Directory.Exists(Path.Combine(d.FullName, "Assets")) && Directory.Exists(Path.Combine(d.FullName, "stubs"))) return d.FullName;
		return null;
	}

	// ---- commands ----
	static void Command(string line)
	{
		List<string> w = Words(line, 3);
		if (w.Count == 0 || w[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		try
		{
			if (w[0] == "?") { PrintScreen(); return; }
			if (w[0] == "wait") { RunFor(w.Count > 1 ? float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) : 1f); return; }
			if (w.Count < 2) { Console.WriteLine("player: what to do with " + w[0] + "? (<object> <method> [arg], type <object> <text>, wait <s>, ?)"); return; }
			if (w[0] == "type")
			{
				List<string> t = Words(line, 3);
				GameObject target = WaitFor(t[1]);
				if (target == null) return;
				UIInput input = target.GetComponent<UIInput>() ?? target.GetComponentInChildren<UIInput>();
				UIProgressBar bar = input == null ? target.GetComponent<UIProgressBar>() : null;
				if (bar != null) { bar.value = float.Parse(t.Count > 2 ? t[2] : "0", System.Globalization.CultureInfo.InvariantCulture); return; }
				if (input == null) { Console.WriteLine("player: " + t[1] + " has no UIInput"); return; }
				input.value = t.Count > 2 ? t[2] : "";
				return;
			}
			GameObject go = WaitFor(w[0]);
			if (go == null) return;
			if (w.Count > 2) go.SendMessage(w[1], Arg(go, w[1], w[2]));
			else go.SendMessage(w[1]);
		}
		catch (Exception e) { Console.WriteLine("player: " + line.Trim() + ": " + (e.GetBaseException()).Message); }
	}

	// Up to n words; the last takes the rest of the line. A word may be double-quoted.
	static List<string> Words(string line, int n)
	{
		List<string> w = new List<string>();
		int i = 0;
		line = line.Trim();
		while (i < line.Length)
		{
			while (i < line.Length && char.IsWhiteSpace(line[i])) i++;
			if (i >= line.Length) break;
			if (w.Count == n - 1)
			{
				string rest = line.Substring(i);
				w.Add(rest.Length > 1 && rest[0] == '"' && rest[rest.Length - 1] == '"' ? rest.Substring(1, rest.Length - 2) : rest);
				break;
			}
			int end;
			if (line[i] == '"') { end = line.IndexOf('"', i + 1); if (end < 0) end = line.Length; w.Add(line.Substring(i + 1, end - i - 1)); i = end + 1; }
			else { end = i; while (end < line.Length && !char.IsWhiteSpace(line[end])) end++; w.Add(line.Substring(i, end - i)); i = end; }
		}
		return w;
	}

	// The tap's argument as the handler takes it: a string, or a number/bool/enum when its one parameter is one.
	static object Arg(GameObject go, string method, string arg)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method || m.GetParameters().Length != 1) continue;
					Type p = m.GetParameters()[0].ParameterType;
					if (p.IsEnum) return Enum.Parse(p, arg, true);
					if (p.IsPrimitive) return Convert.ChangeType(arg, p, System.Globalization.CultureInfo.InvariantCulture);
					return arg;
				}
		return arg;
	}

	static void RunFor(float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end && !EngineLoop.QuitRequested) EngineLoop.RunFrame();
	}

	// The active object of that name or path (the newest when several), running frames up to 10 s until it comes.
	static GameObject WaitFor(string name)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(10);
		while (true)
		{
			GameObject go = Find(name);
			if (go != null) return go;
			if (DateTime.UtcNow >= end || EngineLoop.QuitRequested) { Console.WriteLine("player: no active object " + name + " (waited 10 s)"); return null; }
			EngineLoop.RunFrame();
		}
	}

	static GameObject Find(string name)
	{
		// "<name or path>#<n>": the n-th (from 1) active object of that name or path, in hierarchy order
		int hash = name.LastIndexOf('#'), nth;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth) && nth > 0)
		{
			List<GameObject> all = new List<GameObject>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				if (t.parent == null) Matches(t, name.Substring(0, hash), all);
			return nth <= all.Count ? all[nth - 1] : null;
		}
		GameObject found = null;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.name == name || PathOf(t).EndsWith("/" + name) || PathOf(t) == name) found = t.gameObject;
		return found;
	}

	static void Matches(Transform t, string name, List<GameObject> all)
	{
		if (!t.gameObject.activeInHierarchy) return;
		if (t.name == name || PathOf(t).EndsWith("/" + name) || PathOf(t) == name) all.Add(t.gameObject);
		foreach (Transform ch in t) Matches(ch, name, all);
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	// ---- screen ----
	static void PrintScreen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			if (t.parent == null) Print(sb, t, 0);
		Console.Write(sb.ToString());
	}

	static void Print(StringBuilder sb, Transform t, int depth)
	{
		if (!t.gameObject.activeInHierarchy) return;
		sb.Append(' ', depth * 2).Append(t.name);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && label.text.Length > 0) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
		UIInput input = t.GetComponent<UIInput>();
		if (input != null) sb.Append(" [input \"").Append(input.value).Append("\"]");
		List<string> taps = new List<string>();
		foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				string asm = m.DeclaringType.Assembly.GetName().Name;
				if (m.Name.StartsWith("On") && asm != "UnityEngine" && asm != "NGUI" && m.DeclaringType != typeof(object) && !s_EngineMessages.Contains(m.Name)
					&& m.GetParameters().Length <= 1 && !taps.Contains(m.Name)) taps.Add(m.Name);
			}
		if (taps.Count > 0) sb.Append(" {").Append(string.Join(", ", taps)).Append('}');
		sb.Append('\n');
		foreach (Transform ch in t) Print(sb, ch, depth + 1);
	}
}
