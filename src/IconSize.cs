/// <summary>
/// Icon sizes. Normal is the only value, and it adds no suffix to icon names.
/// </summary>
public enum IconSize
{
    Normal,
}
