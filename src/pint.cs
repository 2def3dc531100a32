/*
 * Holds an int XORed with a per-instance key plus a checksum; each read recomputes the checksum
 * and sets PintHelper.hackDetected on mismatch, but still returns the decoded value.
 */
using Newtonsoft.Json;

[JsonConverter(typeof(PintHelper))]
public struct pint
{
    int key;
    int hidden;
    int check;

    public pint(int value)
    {
        key = PintHelper.NextKey();
        hidden = value ^ key;
        check = unchecked(value * 31 + key);
    }

    public int Value
    {
        get
        {
            // A default pint has all fields zero, which decodes to 0 and passes the check (0 * 31
            // + 0 = 0), so it reads as 0 without a flag.
            int value = hidden ^ key;
            if (check != unchecked(value * 31 + key))
            {
                PintHelper.hackDetected = true;
            }
            return value;
        }
    }

    public static implicit operator pint(int value)
    {
        return new pint(value);
    }

    public static implicit operator int(pint value)
    {
        return value.Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
