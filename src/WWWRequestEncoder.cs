/*
 * Turns requests into compact JSON and server replies back into objects with Json.NET, writing
 * enums as names. Every encoded request gets its class name as the leading _t property and, while
 * a login exists, the session id as sid. Replies go through one parse step that turns an error
 * property into an ErrorException. An empty reply decodes to the default value or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

public static class WWWRequestEncoder
{
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

    static JObject Encode(AbstractRequest request, bool withSession)
    {
        JObject json = JObject.FromObject(request, serializer);
        json.AddFirst(new JProperty("_t", request.GetType().Name));
        if (withSession && Auth.currentAuth != null)
        {
            json["sid"] = Auth.currentAuth.sid;
        }
        return json;
    }

    public static string Encode(AbstractRequest request)
    {
        return Encode(request, true).ToString(Formatting.None);
    }

    public static string EncodeArray(AbstractRequest request, List<AbstractRequest> items)
    {
        // A batch is a JSON array with the main request first, carrying sid, followed by the items
        // without it; two items give a three-element array.
        return new JArray(new[] { Encode(request, true) }.Concat(items.Select(i => Encode(i, false)))).ToString(Formatting.None);
    }

    static JToken Parse(WWWRequest request)
    {
        string text = request.ResponseText();
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        JToken json = JToken.Parse(text);
        if (json is JObject && json["error"] != null)
        {
            throw new ErrorException((string)json["error"]);
        }
        return json;
    }

    static T Decode<T>(JToken json, Func<string, T> deserialize)
    {
        string text = json.ToString(Formatting.None);
        // Without a deserializer, the JSON text goes to JsonObject.Deserialize.
        return deserialize != null ? deserialize(text) : JsonObject.Deserialize<T>(text);
    }

    public static T DecodeResponse<T>(WWWRequest request, Func<string, T> deserialize)
    {
        JToken json = Parse(request);
        return json == null ? default(T) : Decode(json, deserialize);
    }

    public static List<T> DecodeResponseArray<T>(WWWRequest request, Func<string, T> deserialize)
    {
        // A reply that is not an array yields null rather than a list.
        JArray json = Parse(request) as JArray;
        return json == null ? null : json.Select(item => Decode(item, deserialize)).ToList();
    }
}
