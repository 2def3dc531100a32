// Stand-in for the AppLovin SDK, used only as an ad mediation adapter.
public static class AppLovin
{
    public static bool initialized;

    public static void InitializeSdk()
    {
        initialized = true;
    }
}
