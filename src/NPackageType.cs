/// <summary> Attendance ids of the package events (NShopPackageInven.ATTENDENCE_7DAY_EVENT / _RUBY). </summary>
public enum NPackageType : uint
{
	DayEvent_7 = 5,
	DayEvent_Ruby = 6,
}
