/// <summary>
/// Balance kinds; Wealth treats any value other than RUBIES as lives.
/// </summary>
public enum WealthType
{
    RUBIES,
    LIVES,
}
