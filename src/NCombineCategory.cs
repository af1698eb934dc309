/// <summary>
/// Four combine categories numbered 0 to 3; CategoryMax, 4, is their count.
/// </summary>
public enum NCombineCategory
{
	Weapons = 0,
	Armors = 1,
	Accessory = 2,
	Etc = 3,
	CategoryMax = 4
}
