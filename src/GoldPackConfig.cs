/*
 * A serializable pairing of a gold pack with its gold and ruby amounts.
 */
using System;

[Serializable]
public class GoldPackConfig
{
    public GoldPack Pack;
    public int Gold;
    public int Ruby;
}
