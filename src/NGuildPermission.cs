/// <summary>
/// Three guild permissions numbered 0 to 2, the first being the zero default.
/// </summary>
public enum NGuildPermission
{
	NGuildPermission_GiftGold = 0,
	NGuildPermission_GiftLottery = 1,
	NGuildPermission_KickOut = 2
}
