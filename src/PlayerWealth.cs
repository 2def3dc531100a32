/// <summary>
/// Saved wealth: protected ruby and life counts, premium and no-ads flags, and two time stamps for
/// lives.
/// </summary>
public class PlayerWealth
{
    public pint rubies;
    public pint lives;
    public bool premium;
    public bool noAds;
    public System.DateTime unlimitedLivesUntil;
    public System.DateTime livesRefillFrom;
}
