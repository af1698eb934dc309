/// <summary>
/// Graphics quality level stored in the config and given to QualitySettings (0 lowest); the
/// screen resolution option follows one step below it.
/// </summary>
public enum NQualitySetting
{
	SQL_VERYLOW = 0,
	SQL_LOW,
	SQL_MIDDLE_LOW,
	SQL_MIDDLE_HGGH,
	SQL_HIGH,
}
