/// <summary>
/// Sends one "Level" statistics event with the level's total index, score, stars, lost condition,
/// win and replay flags, boosters used and ruby counts, passing true as the collector's last
/// argument.
/// </summary>
public static class LevelStat
{
    public static void CollectLevelStat(int levelIndexTotal, int score, int stars, string lostCondition, bool win, bool replay, int usedBoosters, int startingRubies, int rubiesDelta, int rubies)
    {
        StatisticCollector.Add("Level", new { level = levelIndexTotal, score, stars, lostCondition, win, replay, usedBoosters, startingRubies, rubiesDelta, rubies }, true);
    }
}
