/*
 * JSON payload with bonus and gift lists and an int sl, read with default Json.NET settings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class P
{
    public List<BonusResponse> bonuses;
    public List<GiftResponse> gifts;
    public int sl;

    public static P Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<P>(json);
    }
}
