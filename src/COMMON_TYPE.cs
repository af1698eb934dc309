/// <summary> Popup of NUserInstance.CheckWealthBalance when spending falls short: 2 the go-to-shop price box. </summary>
public static class COMMON_TYPE
{
	public const int ECONOMIC_SPEND = 2;
}
