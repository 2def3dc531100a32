/*
 * Json.NET converter that writes pint and pfloat as plain numbers and reads them back by
 * constructing new protected values. It also holds state those types share. One part is a flag,
 * set outside this class, that a protected value was found modified; CheckHacking logs it as an
 * error once. The other is a key sequence that NextKey advances on each call.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class PintHelper : JsonConverter
{
    internal static bool hackDetected;
    static bool reported;

    public static bool WasHacked
    {
        get { return hackDetected; }
    }
    static int lastKey = 0x5A3C96E1;

    internal static int NextKey()
    {
        // A linear congruential step; unchecked lets the multiply wrap on overflow instead of
        // throwing in a checked context.
        lastKey = unchecked(lastKey * 1103515245 + 12345);
        return lastKey;
    }

    public static void CheckHacking()
    {
        if (hackDetected && !reported)
        {
            reported = true;
            Debug.LogError("Protected value was modified in memory");
        }
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(pint) || objectType == typeof(pfloat);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        if (objectType == typeof(pint))
        {
            // Convert turns the reader's boxed number, such as a long for a JSON integer, into the
            // needed width.
            return new pint(Convert.ToInt32(reader.Value));
        }
        // CanConvert admits only these two types, so anything that is not pint is read as pfloat.
        return new pfloat(Convert.ToSingle(reader.Value));
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        if (value is pint)
        {
            writer.WriteValue(((pint)value).Value);
        }
        else
        {
            writer.WriteValue(((pfloat)value).Value);
        }
    }
}
