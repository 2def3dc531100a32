/*
 * The server reply that holds the friend list, parsed from JSON with Json.NET into FriendInfo
 * objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GetFriendsResponse
{
    public List<FriendInfo> friends;

    public static GetFriendsResponse Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<GetFriendsResponse>(json);
    }
}
