/*
 * Grid helpers for gravity directions: unit step offsets, mapping of scan indices onto board
 * coordinates, diagonal fall offsets, and priority and opposition tests. GetDiagonalFallOffset
 * builds on GetOffset, and FitsDiagonalFall builds on that, so changing an offset changes all
 * three. Each switch throws ArgumentOutOfRangeException for any value other than the four
 * directions.
 */
using System;
using UnityEngine;

public static class DirectionExtensions
{
    /// <summary>
    /// Gives the one-cell step in board coordinates, where y grows downward: Down is (0, +1) and Up
    /// is (0, -1).
    /// </summary>
    public static void GetOffset(this GravityDirection dir, out int dx, out int dy) {
        switch (dir) {
            case GravityDirection.Down:
                dx = 0;
                dy = 1;
                break;
            case GravityDirection.Up:
                dx = 0;
                dy = -1;
                break;
            case GravityDirection.Left:
                dx = -1;
                dy = 0;
                break;
            case GravityDirection.Right:
                dx = +1;
                dy = 0;
                break;
            default:
                throw new ArgumentOutOfRangeException("Invalid direction: " + dir);
        }
    }

    /// <summary>
    /// Maps a scan pair (i across gravity, j along it) to board x,y so one loop can walk any
    /// direction; x is clamped to 0..width and y to heightStart..heightEnd. Example: Up with
    /// heightEnd 8 and j 0 gives y 8, so the scan starts from the far end.
    /// </summary>
    public static void TransposeIndeces(this GravityDirection dir, int i, int j, int width, int heightStart, int heightEnd, out int x, out int y)
    {
        switch (dir) {
            case GravityDirection.Down:
                x = Mathf.Clamp(i, 0, width);
                y = Mathf.Clamp(j, heightStart, heightEnd);
                break;
            case GravityDirection.Up:
                x = Mathf.Clamp(i, 0, width);
                y = Mathf.Clamp(heightEnd - j, heightStart, heightEnd);
                break;
            case GravityDirection.Right:
                // For horizontal gravity the roles swap: j runs along x and i runs along y.
                x = Mathf.Clamp(j, 0, width);
                y = Mathf.Clamp(i, heightStart, heightEnd);
                break;
            case GravityDirection.Left:
                x = Mathf.Clamp(width - j, 0, width);
                y = Mathf.Clamp(i, heightStart, heightEnd);
                break;
            default:
                throw new ArgumentOutOfRangeException("Invalid direction: " + dir);
        }
    }

    /// <summary>
    /// The two diagonal steps keep the gravity component and add ±1 sideways; Down gives (+1, +1)
    /// and (-1, +1), and Left gives (-1, +1) and (-1, -1).
    /// </summary>
    public static void GetDiagonalFallOffset(this GravityDirection dir, out int dx1, out int dy1, out int dx2, out int dy2) {
        int dx, dy;
        dir.GetOffset(out dx, out dy);
        if (dx == 0) {
            dy1 = dy2 = dy;
            dx1 = +1;
            dx2 = -1;
        } else {
            dx1 = dx2 = dx;
            dy1 = +1;
            dy2 = -1;
        }
    }

    /// <summary>
    /// True only when (dx, dy) equals one of the two diagonal steps from GetDiagonalFallOffset.
    /// </summary>
    public static bool FitsDiagonalFall(this GravityDirection dir, int dx, int dy) {
        int dx1, dy1, dx2, dy2;
        dir.GetDiagonalFallOffset(out dx1, out dy1, out dx2, out dy2);
        return (dx == dx1 && dy == dy1) || (dx == dx2 && dy == dy2);
    }

    public static bool Vertical(this GravityDirection dir) {
        switch (dir) {
            case GravityDirection.Down:
            case GravityDirection.Up:
                return true;
            case GravityDirection.Right:
            case GravityDirection.Left:
                return false;
            default:
                throw new ArgumentOutOfRangeException("Invalid direction: " + dir);
        }
    }

    /// <summary>
    /// The comparison is strict, so a direction never has priority over itself; the order is Up,
    /// then Down, then Right, then Left.
    /// </summary>
    public static bool HasPriorityOver(this GravityDirection dir, GravityDirection other) {
        return dir.GetPriority() > other.GetPriority();
    }

    private static int GetPriority(this GravityDirection dir) {
        switch (dir) {
            case GravityDirection.Up:    return 3;
            case GravityDirection.Down:  return 2;
            case GravityDirection.Right: return 1;
            case GravityDirection.Left:  return 0;
            default:
                throw new ArgumentOutOfRangeException("Invalid direction: " + dir);
        }
    }

    public static bool IsOpposite(this GravityDirection dir, GravityDirection other) {
        switch (dir) {
            case GravityDirection.Up:    return other == GravityDirection.Down;
            case GravityDirection.Down:  return other == GravityDirection.Up;
            case GravityDirection.Right: return other == GravityDirection.Left;
            case GravityDirection.Left:  return other == GravityDirection.Right;
            default:
                throw new ArgumentOutOfRangeException("Invalid direction: " + dir);
        }
    }
}
