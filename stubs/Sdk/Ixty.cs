// Stand-in for the Ixty analytics SDK: records the session, sends nothing.
public static class Ixty
{
    public static string key;
    public static bool sessionOpen;

    public static void Init(string key, string secret, bool autoSession, object listener)
    {
        Ixty.key = key;
    }

    public static void LogSessionStart()
    {
        sessionOpen = true;
    }

    public static void LogSessionEnd()
    {
        sessionOpen = false;
    }
}
