/// <summary>
/// The digit pairs name the shape; each has a matching Front/Back pair in NBuffType. Max (5) is the
/// count.
/// </summary>
public enum NFormationType
{
	FormationType_None = 0,
	FormationType_32 = 1,
	FormationType_23 = 2,
	FormationType_41 = 3,
	FormationType_14 = 4,
	FormationType_Max = 5,
	// Other names for no camp and for the count.
	FormationType_00 = 0, FormationType_NONE = 0, NoneFormation = 0, None = 0, FormationType_Base = 0, Max = 5,
	FormationType_22 = 1, FormationType_33 = 4,
}
