// Board: the corner pieces drawn around the available cells of the board.
using System;
using UnityEngine;

public class Corners : MonoBehaviour
{
    public GameObject[] corners;

    public void FillCorners(int columns, int rows, Func<int, int, bool> isAvailable, Action<int, int, GameObject> add, bool invert)
    {
        throw new NotImplementedException("board");
    }
}
