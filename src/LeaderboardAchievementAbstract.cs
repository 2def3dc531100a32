/// <summary>
/// Base for leaderboard and achievement backends. Init does nothing unless overridden, and
/// subclasses supply authentication, UI and per-campaign id lookups.
/// </summary>
public abstract class LeaderboardAchievementAbstract
{
	public virtual void Init()
	{
	}

	public abstract void Authenticate();

	public abstract void ShowLeaderboard(string leaderboardName);

	public abstract string GetLeaderboardId(Campaign campaign, int index);

	public abstract string GetAchievementId(string campaign, int index);

	public abstract void ShowUI();
}
