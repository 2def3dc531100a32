public class SaleEvent : SpecialEvent
{
}
