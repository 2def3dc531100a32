// Stand-in for MiniJSON's JSON class: decodes to Hashtable, ArrayList, string, double, bool or null (Newtonsoft.Json parses).
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JSON
{
    public static object JsonDecode(string json)
    {
        try
        {
            return Convert(JToken.ReadFrom(new JsonTextReader(new StringReader(json ?? "")) { DateParseHandling = DateParseHandling.None }));
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static object Convert(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Object:
                Hashtable table = new Hashtable();
                foreach (JProperty p in ((JObject)t).Properties())
                {
                    table[p.Name] = Convert(p.Value);
                }
                return table;
            case JTokenType.Array:
                ArrayList list = new ArrayList();
                foreach (JToken item in (JArray)t)
                {
                    list.Add(Convert(item));
                }
                return list;
            case JTokenType.Integer:
            case JTokenType.Float:
                return t.Value<double>();
            case JTokenType.Boolean:
                return t.Value<bool>();
            case JTokenType.String:
                return (string)t;
            default:
                return null;
        }
    }
}
