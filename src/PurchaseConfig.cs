/// <summary>
/// Plain data record for a purchase entry: a float price, two integer values and a no-ads flag.
/// </summary>
public class PurchaseConfig
{
    public float price;
    public int value;
    public int baseValue;
    public bool givesNoAds;
}
