// Board: a copy of a candy flying to its target counter in the GUI.
using System;
using UnityEngine;

public class CandyMovementObject : MonoBehaviour
{
    public void InitMovement(CandyObject candy, CandyMovementTarget target, ItemKind itemKind, ColorKind colorKind)
    {
        throw new NotImplementedException("board");
    }
}
