using System;

/// <summary>
/// Tutorial progress bits as the tutorial list reports them; NEED_NOTICE2 ("guidance finished")
/// is the same bit as NTutorialState.TutorialClear.
/// </summary>
[Flags]
public enum NetTutorialState : int
{
	None = 0x0,
	NEED_NOTICE2 = 0x4,
}
