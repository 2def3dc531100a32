/*
 * Serializable setup for one board cell: its kind, starting item and color, gravity, generator,
 * obstacle flags, and an optional teleport. Clear resets these features but leaves isAvalable and
 * isPassable as they were. SetDefault also restores those two flags and a normal starting item.
 */
using System;

[Serializable]
public class CellConfig
{
    public bool isAvalable = true;
    public bool isPassable;
    public CellKind cellKind;
    public ItemKind startItem = ItemKind.Normal;
    public ColorKind startColor = ColorKind.Random;
    public GravityDirection gravity;
    public GeneratorState generator;
    public bool cage;
    public bool changeling;
    public bool wall;
    public bool wallHorizontal;
    public bool collector;
    public int checkpoint;
    public int lives;
    public TeleportConfig teleport;

    public void Clear()
    {
        cellKind = CellKind.Normal;
        // Clear leaves no starting item, unlike SetDefault and the field default.
        startItem = ItemKind.None;
        startColor = ColorKind.Random;
        gravity = GravityDirection.None;
        generator = GeneratorState.Default;
        cage = false;
        changeling = false;
        wall = false;
        wallHorizontal = false;
        collector = false;
        checkpoint = 0;
        lives = 0;
        teleport = null;
    }

    public void SetDefault()
    {
        Clear();
        isAvalable = true;
        isPassable = false;
        startItem = ItemKind.Normal;
    }

    public bool TeleportEnabled()
    {
        // A teleport counts only when present and its enabled flag is set.
        return teleport != null && teleport.enabled;
    }

    public bool IsCellOverCandy()
    {
        // True only for MovingJelly, the same test as IsJellyOverCandy.
        return cellKind == CellKind.MovingJelly;
    }

    public bool IsJellyOverCandy()
    {
        return cellKind == CellKind.MovingJelly;
    }

    public bool IsJellyInvisible()
    {
        // True for any non-Normal cell kind that starts with a multi-cell candy.
        return cellKind != CellKind.Normal && CandyHelper.IsMultiCellCandy(startItem);
    }
}
