using System;
using System.Globalization;

/// <summary>
/// Text conversions for labels, PlayerPrefs values and table strings. Numbers are written and read
/// in the invariant culture; the readers trim and return 0/false on empty or bad text.
/// </summary>
public static class NEncoder
{
	public static string Int32ToStr(int value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string LongToStr(long value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary> At most 7 significant digits, without trailing zeros (35.000004 gives "35"). </summary>
	public static string FloatToStr(float value)
	{
		return value.ToString("G7", CultureInfo.InvariantCulture);
	}

	public static int StrToInt32(string str)
	{
		int value;
		if (int.TryParse(Trim(str), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return value;
		return (int)StrToSingle(str);
	}

	public static long StrToLong(string str)
	{
		long value;
		return long.TryParse(Trim(str), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public static ulong StrToULong(string str)
	{
		ulong value;
		return ulong.TryParse(Trim(str), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	public static float StrToSingle(string str)
	{
		float value;
		return float.TryParse(Trim(str), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
	}

	/// <summary> "True"/"False" in any case (bool.ToString writes them), or a number: non-zero is true. </summary>
	public static bool StrToBool(string str)
	{
		string text = Trim(str);
		bool value;
		if (bool.TryParse(text, out value))
			return value;
		long number;
		return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number != 0;
	}

	/// <summary> Remaining time as hours:minutes:seconds ("01:30:00"); a past time shows "00:00:00". </summary>
	public static string TimeToString(TimeSpan span)
	{
		if (span < TimeSpan.Zero)
			span = TimeSpan.Zero;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}

	/// <summary> The enum value named by the text (case-insensitive) or its number; throws on anything else. </summary>
	public static T ParseEnum<T>(string str) where T : struct
	{
		return (T)Enum.Parse(typeof(T), Trim(str), true);
	}

	static string Trim(string str)
	{
		return str == null ? string.Empty : str.Trim();
	}
}
