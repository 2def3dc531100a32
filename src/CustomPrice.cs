/*
 * Maps one product id to another and is read from JSON. Expired is true once startTo is at or
 * before Utils.UnixTimeMillis().
 */
using Newtonsoft.Json;

public class CustomPrice
{
    public string originProductId;
    public string targetProductId;
    public long startTo;

    public bool Expired()
    {
        return startTo <= Utils.UnixTimeMillis();
    }

    public static CustomPrice DeserializeJson(string json)
    {
        return JsonConvert.DeserializeObject<CustomPrice>(json);
    }
}
