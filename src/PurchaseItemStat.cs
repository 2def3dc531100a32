/// <summary>
/// Records one PurchaseItem statistics event with the item, level, amount and the ruby balance
/// before, its change and the balance after, and sends the queue at once.
/// </summary>
public static class PurchaseItemStat
{
    public static void ReportPurchaseItem(string item, int levelIndexTotal, int amount, int countAfter, int rubiesBefore, int rubiesDelta, int rubiesAfter)
    {
        StatisticCollector.Add("PurchaseItem", new { item, level = levelIndexTotal, amount, countAfter, rubiesBefore, rubiesDelta, rubiesAfter }, true);
    }
}
