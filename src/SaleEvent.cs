/// <summary>
/// Special event variant that adds an integer bonusPercent.
/// </summary>
public class SaleEvent : SpecialEvent
{
    public int bonusPercent;
}
