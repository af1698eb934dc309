// Stands in for UnityEngine.SystemInfo (device model and OS): plain settable device values.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "StandIn Device";
		public static string operatingSystem { get; set; } = Environment.OSVersion.ToString();
	}
}
