public class FriendInfoResponse
{
    public bool online;
    public int rating;
    public CampaignsResponse campaigns;
}
