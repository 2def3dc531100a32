/// <summary>
/// Localizes a unit word. For counts other than 1 it tries key plus "Plural", and falls back to key
/// when that lookup returns its input unchanged.
/// </summary>
public static class LanguageUtils
{
    public static string GetUnits(int count, string key, string language = null)
    {
        string plural = key + "Plural";
        if (count != 1)
        {
            string text = Localization.Get(plural);
            if (text != plural)
            {
                return text;
            }
        }
        return Localization.Get(key);
    }
}
