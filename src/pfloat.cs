/*
 * Keeps a float as its raw 32-bit pattern inside a pint, so each read goes through pint's decode
 * and check; copying bits returns the exact value, NaN and negative zero included.
 */
using System;
using Newtonsoft.Json;

[JsonConverter(typeof(PintHelper))]
public struct pfloat
{
    pint bits;

    public pfloat(float value)
    {
        bits = BitConverter.SingleToInt32Bits(value);
    }

    public float Value
    {
        get { return BitConverter.Int32BitsToSingle(bits); }
    }

    public float GetValue()
    {
        return Value;
    }

    public static implicit operator pfloat(float value)
    {
        return new pfloat(value);
    }

    public static implicit operator float(pfloat value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
