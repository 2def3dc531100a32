/// <summary>
/// Two statistics kinds, named PHP and Firebase.
/// </summary>
public enum StatisticsKind
{
    PHP,
    Firebase,
}
