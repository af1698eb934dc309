// Stands in for Anti-Cheat Toolkit's ObscuredPrefs: keeps strings in the engine's PlayerPrefs,
// each value XOR-ed with a random key stored beside it (Base64 of key + data), never in plain text.
using System;
using System.Text;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static void SetString(string key, string value)
		{
			byte[] data = Encoding.UTF8.GetBytes(value ?? string.Empty);
			byte[] buf = new byte[data.Length + 4];
			Random.Shared.NextBytes(buf);
			for (int i = 0; i < data.Length; i++)
				buf[i + 4] = (byte)(data[i] ^ buf[i % 4]);
			UnityEngine.PlayerPrefs.SetString(key, Convert.ToBase64String(buf));
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string stored = UnityEngine.PlayerPrefs.GetString(key, null);
			if (string.IsNullOrEmpty(stored))
				return defaultValue;
			try
			{
				byte[] buf = Convert.FromBase64String(stored);
				if (buf.Length < 4)
					return defaultValue;
				for (int i = 4; i < buf.Length; i++)
					buf[i] = (byte)(buf[i] ^ buf[(i - 4) % 4]);
				return Encoding.UTF8.GetString(buf, 4, buf.Length - 4);
			}
			catch (FormatException)
			{
				return defaultValue;
			}
		}
	}
}
