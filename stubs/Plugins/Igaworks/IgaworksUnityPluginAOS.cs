// Stands in for the Igaworks/Adbrix Android plug-in (IgaworksUnityAOS.IgaworksUnityPluginAOS).
// Session and analytics calls are accepted and logged; nothing is sent, and no deferred link comes.
using System;
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static Action<string> OnReceiveDeferredLink;

		public static void InitPlugin()
		{
			Debug.Log("Igaworks.InitPlugin");
		}

		public static class Common
		{
			public static void startApplication() { Debug.Log("Igaworks.startApplication"); }
			public static void startSession() { Debug.Log("Igaworks.startSession"); }
			public static void endSession() { Debug.Log("Igaworks.endSession"); }
			public static void setDeferredLinkListener() { }
		}

		public static class Adbrix
		{
			public static class Currency
			{
				public const string US_USD = "USD";
				public const string KR_KRW = "KRW";
				public const string JP_JPY = "JPY";
			}

			public static void firstTimeExperience(string name) { Debug.Log("Adbrix.firstTimeExperience " + name); }
			public static void retention(string name) { Debug.Log("Adbrix.retention " + name); }

			public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
			{
				Debug.Log("Adbrix.purchase " + orderId + " " + productId + " " + price + " " + currency);
			}
		}
	}
}
