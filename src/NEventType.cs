/// <summary>
/// Event kinds numbered in order from 1001 to 1012; None takes the implicit zero, so values 1 to
/// 1000 name no member.
/// </summary>
public enum NEventType
{
	None,
	ShopRepurchaseDiscount = 1001,
	ShopFirstRubyPurchase = 1002,
	StageClearAttendence = 1003,
	MultipleReward = 1004,
	ExchangeObject = 1005,
	RubyChargeBonus = 1006,
	LoginTimeReward = 1007,
	DiceGame = 1008,
	RouletteGame = 1009,
	Expedition = 1010,
	PurchaseTime = 1011,
	PurchaseStep = 1012,
}
