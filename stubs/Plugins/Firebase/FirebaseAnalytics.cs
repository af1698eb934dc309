// Stands in for the Firebase Analytics wrapper the game calls by its global name. Events are
// accepted and logged; nothing is sent.
using UnityEngine;

public static class FirebaseAnalytics
{
	public static void Init()
	{
		Debug.Log("FirebaseAnalytics.Init");
	}

	public static void LogEvent(string name)
	{
		Debug.Log("FirebaseAnalytics.LogEvent " + name);
	}
}
