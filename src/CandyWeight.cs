/*
 * Serializable entry pairing a candy item kind and color with an integer weight.
 */
using System;

[Serializable]
public class CandyWeight
{
    public ItemKind candy;
    public ColorKind color;
    public int weight;
}
