/// <summary> Enhance bonus applied when a buff percent is read; NONE reads the base value. </summary>
public enum eAbilityBonusType
{
	NONE = 0,
}
