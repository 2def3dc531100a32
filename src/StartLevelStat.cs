using System;

public static class StartLevelStat
{
    public static void ReportLevelStart(int levelIndexTotal, int lives, int gold, int rubies, int rubiesDelta, int rubiesAfter)
    {
        throw new NotImplementedException("online");
    }
}
