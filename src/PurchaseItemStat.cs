using System;

public static class PurchaseItemStat
{
    public static void ReportPurchaseItem(string item, int levelIndexTotal, int amount, int countAfter, int rubiesBefore, int rubiesDelta, int rubiesAfter)
    {
        throw new NotImplementedException("online");
    }
}
