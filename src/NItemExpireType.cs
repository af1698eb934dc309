/*
 * Item expiry kinds numbered 0 to 5; DefaultValue records None, which is also the zero default.
 */
using System.ComponentModel;

[DefaultValue(NItemExpireType.None)]
public enum NItemExpireType
{
	None = 0,
	PeriodEnable = 1,
	PeriodDisable = 2,
	AttendenceNotUse = 3,
	AttendenceEnable = 4,
	AttendenceDisable = 5,
}
