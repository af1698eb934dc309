/// <summary> Popup of NUserInstance.CheckWealthBalance when the wealth is lacking: 2 the go-to-shop price box. </summary>
public static class WealthPopupType
{
	public const int LackWealth = 2;
}
