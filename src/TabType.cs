/// <summary>
/// Tab kinds for rubies, gold, lives and stars.
/// </summary>
public enum TabType
{
    Ruby,
    Gold,
    Lives,
    Stars,
}
