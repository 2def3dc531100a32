using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JsonObject
{
    // Makes the type that "_t" names, found only among the types of T's assembly that are a T.
    public static T Deserialize<T>(string json)
    {
        JObject obj = JObject.Parse(json);
        // Passing true makes GetType throw when "_t" names no type there. A missing "_t" throws as
        // well.
        Type type = typeof(T).Assembly.GetType((string)obj["_t"], true);
        if (!typeof(T).IsAssignableFrom(type))
        {
            throw new JsonSerializationException(type + " is not a " + typeof(T));
        }
        return (T)obj.ToObject(type);
    }
}
