/// <summary>
/// Guild grades: None 0, Master 1, SubMaster 2, Normal 5; 3 and 4 are unnamed.
/// </summary>
public enum NGuildGrade
{
	None,
	Master,
	SubMaster,
	Normal = 5,
}
