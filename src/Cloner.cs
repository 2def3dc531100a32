/*
 * Deep-copies an object by writing it to JSON with Json.NET and reading it back, so only what
 * Json.NET serializes survives the copy. A null source gives the type's default.
 */
using Newtonsoft.Json;

public static class Cloner
{
    public static T Clone<T>(T source)
    {
        if (source == null)
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }
}
