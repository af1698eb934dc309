/// <summary> Stage slots of an adventure chapter with a fixed meaning. </summary>
public enum NSlot
{
	CrystalSlot = 9,
}
