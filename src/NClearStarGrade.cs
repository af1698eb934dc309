public enum NClearStarGrade
{
	/// <summary>
	/// Star grades whose number equals the star count, from 0 to 4.
	/// </summary>
	Star_0 = 0,
	Star_1 = 1,
	Star_2 = 2,
	Star_3 = 3,
	Star_4 = 4,
}
