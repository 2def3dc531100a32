/*
 * The server reply with stars keyed by campaign and then by an integer key, parsed with Json.NET.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GetStarsResponse
{
    public Dictionary<Campaign, Dictionary<int, int>> stars;

    public static GetStarsResponse Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<GetStarsResponse>(json);
    }
}
