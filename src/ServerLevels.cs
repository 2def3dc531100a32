/// <summary>
/// Reads the admin pref once, when the type initializes; a stored value of 1 means admin.
/// </summary>
public static class ServerLevels
{
    public static bool admin = Prefs.GetInt(PrefsKind.Admin, 0) == 1;
}
