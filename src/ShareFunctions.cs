/// <summary>
/// Builds the share image base URL from the lobby address and the build codename, ending in a
/// slash.
/// </summary>
public static class ShareFunctions
{
    public static string GetImageFolder()
    {
        return The.setup.LobbyServerAddress + "share/" + The.config.codename + "/";
    }
}
