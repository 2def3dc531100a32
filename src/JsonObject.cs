using System;
using Newtonsoft.Json.Linq;

public static class JsonObject
{
    public static object Deserialize(string json)
    {
        JObject obj = JObject.Parse(json);
        Type type = Type.GetType((string)obj["_t"], true);
        return obj.ToObject(type);
    }
}
