// Board: a candy that has a colour.
using System;
using UnityEngine;

public class BaseColorCandy : CandyObject
{
    public ColorKind color;

    public ColorKind GetColor()
    {
        return color;
    }
}
