/// <summary>
/// Share actions: a level win or a bonus.
/// </summary>
public enum ShareActionTypes
{
    Win,
    Bonus,
}
