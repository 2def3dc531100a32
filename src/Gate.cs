/*
 * Describes an opening on one side of a grid of columns by rows, at position coord along that
 * side. GetShiftedCoords places the opening outside the grid by the given offsets. FitCoords
 * checks a cell against the position one step out, and GetRotation gives the z rotation for the
 * side.
 */
using System;
using UnityEngine;

[Serializable]
public class Gate
{
    public GateSide side;
    public int coord;
    public int section;

    public void GetShiftedCoords(int columns, int rows, int addX, int addY, out int x, out int y)
    {
        // Up sits at row -addY and Down at row rows-1+addY, so row numbers grow downward. For
        // example, an 8x8 grid with side Down, coord 3 and offset 1 gives (3, 8).
        switch (side)
        {
            case GateSide.Up:
                x = coord;
                y = -addY;
                break;
            case GateSide.Down:
                x = coord;
                y = rows - 1 + addY;
                break;
            case GateSide.Left:
                x = -addX;
                y = coord;
                break;
            // Right, and any value outside the named sides, lands here.
            default:
                x = columns - 1 + addX;
                y = coord;
                break;
        }
    }

    public bool FitCoords(int columns, int rows, int x, int y)
    {
        int gx, gy;
        GetShiftedCoords(columns, rows, 1, 1, out gx, out gy);
        return gx == x && gy == y;
    }

    public Quaternion GetRotation()
    {
        switch (side)
        {
            case GateSide.Down:
                return Quaternion.Euler(0, 0, 180);
            case GateSide.Left:
                return Quaternion.Euler(0, 0, 90);
            case GateSide.Right:
                return Quaternion.Euler(0, 0, -90);
            default:
                // Up, and any unlisted value, keeps no rotation.
                return Quaternion.identity;
        }
    }

    public override string ToString()
    {
        return side + " " + coord + " section " + section;
    }
}
