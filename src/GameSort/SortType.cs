namespace GameSort
{
	/// <summary>
	/// Card and item list sorts. None is the default order (also written Default and NONE); the
	/// others sort by grade, element, job or one stat.
	/// </summary>
	public enum SortType
	{
		None = 0,
		Grade,
		Elemental,
		Job,
		Attack,
		Magic,
		Defence,
		Regist,
		Life,
		Mana,
		Critical,

		Default = None,
		NONE = None,
	}
}
