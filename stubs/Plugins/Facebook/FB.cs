// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB). App events are accepted and logged;
// nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp");
		}

		public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
		{
			Debug.Log("FB.LogPurchase " + logPurchase + " " + currency);
		}
	}
}
