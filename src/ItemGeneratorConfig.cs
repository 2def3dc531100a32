/*
 * A serializable setup for generating items of one kind and colour, with Interval defaulting to 1.
 */
using System;

[Serializable]
public class ItemGeneratorConfig
{
    public ItemKind ItemKind;
    public ColorKind ColorKind;
    public int Count;
    public int Interval = 1;
}
