// Stand-in for the Vungle SDK, used only as an ad mediation adapter.
public static class Vungle
{
    public static string appId;
    public static bool paused;

    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        appId = androidAppId;
    }

    public static void onPause()
    {
        paused = true;
    }

    public static void onResume()
    {
        paused = false;
    }
}
