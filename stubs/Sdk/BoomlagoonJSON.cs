// Stand-in for the Boomlagoon JSON library (Boomlagoon.JSON), parsing with Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
    public class JSONValue
    {
        readonly JToken token;

        public JSONValue(JToken token)
        {
            this.token = token;
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }

    /// <summary>
    /// This stub offers only parsing and enumeration; Boomlagoon's JSONArray also has an indexer,
    /// Length and Add.
    /// </summary>
    public class JSONArray : IEnumerable<JSONValue>
    {
        readonly List<JSONValue> values = new List<JSONValue>();

        public static JSONArray Parse(string text)
        {
            JArray array;
            try
            {
                array = JArray.Load(new JsonTextReader(new StringReader(text ?? "")) { DateParseHandling = DateParseHandling.None });
            }
            catch (JsonException)
            {
                return null;
            }
            JSONArray result = new JSONArray();
            foreach (JToken t in array)
            {
                result.values.Add(new JSONValue(t));
            }
            return result;
        }

        public IEnumerator<JSONValue> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
