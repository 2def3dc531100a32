/*
 * Server auth reply, read from JSON with Json.NET. bonuses starts as an empty list, so its Count
 * still works when the JSON omits the field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class AuthResponse
{
    public string uid;
    public string sid;
    public string name;
    public string data;
    public List<BonusResponse> bonuses = new List<BonusResponse>();

    public static AuthResponse Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<AuthResponse>(json);
    }
}
