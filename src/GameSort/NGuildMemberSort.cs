namespace GameSort
{
	/// <summary> Guild member list sorts; the value is the index in the sort popup. </summary>
	public enum NGuildMemberSort
	{
		Authority = 0,
		Contribution,
		Tax,
		BattlePoint,
	}
}
