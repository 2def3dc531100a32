/*
 * Friend details from the server (online state, rating and campaigns), parsed from JSON with
 * Json.NET.
 */
using Newtonsoft.Json;

public class FriendInfoResponse
{
    public bool online;
    public int rating;
    public CampaignsResponse campaigns;

    public static FriendInfoResponse Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<FriendInfoResponse>(json);
    }
}
