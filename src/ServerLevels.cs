public static class ServerLevels
{
    public static bool admin;
}
