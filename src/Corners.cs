// The corner pieces drawn around the available cells of the board.
using System;
using UnityEngine;

public class Corners : MonoBehaviour
{
    public GameObject[] corners;

    /// <summary>
    /// For each grid corner (x from 0 to columns, y from 0 to rows), builds a mask from the four
    /// cells around it: up-left 1, up-right 2, down-left 4, down-right 8. For example, only (x, y)
    /// available gives 8. isAvailable is called with -1 and with columns and rows.
    /// </summary>
    public void FillCorners(int columns, int rows, Func<int, int, bool> isAvailable, Action<int, int, GameObject> add, bool invert)
    {
        for (int y = 0; y <= rows; y++)
        {
            for (int x = 0; x <= columns; x++)
            {
                int mask = (isAvailable(x - 1, y - 1) ? 1 : 0) | (isAvailable(x, y - 1) ? 2 : 0) | (isAvailable(x - 1, y) ? 4 : 0) | (isAvailable(x, y) ? 8 : 0);
                if (invert)
                {
                    mask = 15 - mask;
                }
                if (mask < corners.Length && corners[mask] != null)
                {
                    add(x, y, corners[mask]);
                }
            }
        }
    }
}
