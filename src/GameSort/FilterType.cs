namespace GameSort
{
	/// <summary> Item list filters by equipment slot; the value is the index in a full filter popup. </summary>
	public enum FilterType
	{
		All = 0,
		Weapon,
		Armor,
		Gloves,
		Shose,
		Ring,
		Necklace,
		Devil,
		Etc,
	}
}
