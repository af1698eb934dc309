/// <summary>
/// Tutorial indexes named by group, as GetTutorialInfo takes them. TUTORIAL_ADVENTURE is the
/// tutorial whose clear marks the end of the first-play tutorial (the same index, 40, that the
/// stage-3 clear check of the challenge path reads).
/// </summary>
public enum NetTutorialGroup : int
{
	TUTORIAL_ADVENTURE = 40,
}
