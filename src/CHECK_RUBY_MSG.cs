/// <summary> Popup of NUserInstance.CheckWealthBalance when the balance is short: 1 a confirm box. </summary>
public static class CHECK_RUBY_MSG
{
	public const int CONFIRMMSG = 1;
}
