/// <summary>
/// Level names, with None as zero; LoadLevelState resolves one through LevelDataLibrary before
/// loading.
/// </summary>
public enum LevelName
{
	None,
	TutorialLevel,
	StuntArena,
	SkatePark,
	City,
	Random,
}
