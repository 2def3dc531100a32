/// <summary>
/// Records a LevelStart statistics event with the level index, lives, gold and ruby balances, and
/// sends the queue at once.
/// </summary>
public static class StartLevelStat
{
    public static void ReportLevelStart(int levelIndexTotal, int lives, int gold, int rubies, int rubiesDelta, int rubiesAfter)
    {
        StatisticCollector.Add("LevelStart", new { level = levelIndexTotal, lives, gold, rubies, rubiesDelta, rubiesAfter }, true);
    }
}
