public class GiftResponse
{
    public string id;
}
