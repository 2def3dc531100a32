/// <summary>
/// Builds icon names: "Icon" plus the icon name, with a size suffix for any size but Normal.
/// </summary>
public static class IconsHelper
{
    public static string Get(Icons icon, IconSize size)
    {
        return size == IconSize.Normal ? "Icon" + icon : "Icon" + icon + size;
    }
}
