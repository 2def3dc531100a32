/// <summary>
/// Tutorial kinds a step can name; None is what a new step holds by default.
/// </summary>
public enum TutorialKind
{
    None,
    BoosterTutorial,
}
