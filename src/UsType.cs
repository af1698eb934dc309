/// <summary> Currency of a store purchase, as the server sends it (numbered like CountryCode). </summary>
public enum UsType : ushort
{
	TRADE_KO = CountryCode.KR,
	TRADE_US = CountryCode.US,
	TRADE_JP = CountryCode.JP,
}
