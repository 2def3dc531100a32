public class OfferData
{
}
