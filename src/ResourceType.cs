/// <summary>
/// Resource kinds: rubies, stars, mail, friends, campaigns and lives.
/// </summary>
public enum ResourceType
{
    Ruby,
    Star,
    Mail,
    Friends,
    Campaigns,
    Lives,
}
