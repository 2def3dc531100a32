// Board: chocolate, which spreads onto a neighbour cell when none was destroyed in a move.
using System;
using System.Collections.Generic;

public class Chocolate : CandyObject
{
    public static List<Chocolate> Instances = new List<Chocolate>();

    public static void EatNeighnour()
    {
        throw new NotImplementedException("board");
    }
}
