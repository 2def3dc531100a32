/// <summary>
/// Keys for stored preference ints, used by name.
/// </summary>
public enum PrefsKind
{
    EnableNotifications,
    levelsVersion,
    levelsPatch,
    Cheats,
    Admin,
}
