/*
 * A serializable count of one item kind and colour. Decrease stops at zero, and ToString reads
 * like 3xKind/Red2.
 */
using System;

[Serializable]
public class ItemCount
{
    public ItemKind ItemKind;
    public ColorKind Color;
    public int Count;

    public void Decrease()
    {
        if (Count > 0)
        {
            --Count;
        }
    }

    public override string ToString()
    {
        return Count + "x" + ItemKind + "/" + Color;
    }
}
