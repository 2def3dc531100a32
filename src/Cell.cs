// One cell of the board, with its config, candy, content and walls.
using UnityEngine;

public class Cell
{
    /// <summary>
    /// Row spacing in local units; GetTargetPosition negates the row, so higher row numbers sit
    /// lower on screen.
    /// </summary>
    public static float height = 1f;

    public int column;
    public int row;
    public CellConfig cellConfig;
    public CandyObject candy;
    public CellContent content;
    public MovingJelly movingJelly;
    public bool cage;
    public bool wall;
    public bool wallHorizontal;
    public int checkpoint;
    public bool IsGenerator;
    /// <summary>
    /// Set only while WillBeFilled is asking the cell that feeds this one, so a chain of empty
    /// cells that loops back here answers false instead of recursing forever.
    /// </summary>
    bool askedToFill;

    public Cell(int x, int y)
    {
        column = x;
        row = y;
        // Only the config is looked up here; the cage, wall and checkpoint values are copied from
        // it later, in PostInitialize.
        cellConfig = The.level.GetCell(x, y);
    }

    /// <summary>
    /// Column stays x and the row goes downward, scaled by height: with height 1, (2, 3) maps to
    /// (2, -3, 0).
    /// </summary>
    public static Vector3 GetTargetPosition(float x, float y)
    {
        return new Vector3(x, -y * height, 0);
    }

    public Vector3 localPosition
    {
        get { return GetTargetPosition(column, row); }
    }

    /// <summary>
    /// Returns null both when there is no cell at the offset and when that cell holds no candy.
    /// </summary>
    public CandyObject GetNeighbour(int dx, int dy)
    {
        Cell cell = The.gameLogic.GetCell(column + dx, row + dy);
        return cell != null ? cell.candy : null;
    }

    public bool IsVisible()
    {
        return row >= The.gameLogic.minVisibleRow && row <= The.gameLogic.maxVisibleRow;
    }

    public bool IsAvailable()
    {
        return cellConfig.isAvalable;
    }

    /// <summary>
    /// Unavailable cells and Normal cells stop after the flags are copied. Other kinds spawn an
    /// object named after the kind at the cell's position. A MovingJelly gets a child "lives" label
    /// and is kept in movingJelly; any other kind gets a Jelly stored as content.
    /// </summary>
    public void PostInitialize()
    {
        cage = cellConfig.cage;
        wall = cellConfig.wall;
        wallHorizontal = cellConfig.wallHorizontal;
        checkpoint = cellConfig.checkpoint;
        if (!IsAvailable() || cellConfig.cellKind == CellKind.Normal)
        {
            return;
        }
        GameObject go = Spawn(cellConfig.cellKind.ToString(), localPosition);
        if (cellConfig.cellKind == CellKind.MovingJelly)
        {
            movingJelly = go.AddComponent<MovingJelly>();
            movingJelly.text = new GameObject("lives").AddComponent<TextLabel>();
            movingJelly.text.transform.parent = go.transform;
            movingJelly.ManualStart(this);
        }
        else
        {
            content = go.AddComponent<Jelly>();
            content.ManualStart(this);
        }
    }

    /// <summary>
    /// The object is parented under the game's candies holder before its localPosition is set, so
    /// the position is relative to that holder.
    /// </summary>
    internal static GameObject Spawn(string name, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = The.gameLogic.CandiesHolder;
        go.transform.localPosition = position;
        return go;
    }

    public bool CanFill()
    {
        return IsAvailable();
    }

    public bool CanShuffle()
    {
        return candy != null && candy.CanMove();
    }

    /// <summary>
    /// A cage, a moving jelly, or content that refuses to move each pins whatever is in the cell.
    /// </summary>
    public bool CanMove()
    {
        return IsAvailable() && !cage && movingJelly == null && (content == null || content.CanMove());
    }

    public bool CanExplode()
    {
        return IsAvailable() && !cage;
    }

    public bool CanPassWater()
    {
        return IsAvailable() && (candy == null || candy.CanPassWater());
    }

    public bool TeleportEnabled()
    {
        return cellConfig.TeleportEnabled();
    }

    /// <summary>
    /// Each wall flag lives on the cell with the smaller index: wallHorizontal separates a cell
    /// from the next row, and wall separates it from the next column. With dy 1, from has the
    /// smaller row, so its flag is read; with dy -1, to's flag is read. The same holds for dx and
    /// wall.
    /// </summary>
    internal static bool IsWallBetween(Cell from, Cell to, int dx, int dy)
    {
        return dy > 0 ? from.wallHorizontal : dy < 0 ? to.wallHorizontal : dx > 0 ? from.wall : to.wall;
    }

    /// <summary>
    /// Generators always fill. Otherwise the loop walks against gravity until it meets a wall, the
    /// board edge, or a cell that is neither available nor passable. The first available cell
    /// decides: a candy there answers by whether it can move, and an empty one is asked the same
    /// question recursively.
    /// </summary>
    public bool WillBeFilled()
    {
        if (IsGenerator)
        {
            return true;
        }
        if (askedToFill)
        {
            // cells that wait on each other (facing gravity): nothing fills them
            return false;
        }
        int dx, dy;
        // Gravity gives the direction candies fall, so (column - dx, row - dy) is the cell that
        // feeds this one: with an offset of (0, 1), cell (4, 5) asks (4, 4), then (4, 3).
        cellConfig.gravity.GetOffset(out dx, out dy);
        Cell below = this;
        for (Cell above = The.gameLogic.GetCell(column - dx, row - dy); above != null && !IsWallBetween(above, below, dx, dy); above = The.gameLogic.GetCell(above.column - dx, above.row - dy))
        {
            below = above;
            if (above.IsAvailable())
            {
                if (above.candy != null)
                {
                    return above.candy.CanMove();
                }
                // The flag is cleared again before returning, so the next query starts clean.
                askedToFill = true;
                bool filled = above.WillBeFilled();
                askedToFill = false;
                return filled;
            }
            // Unavailable but passable cells are stepped over, so candies can fall through gaps.
            if (!above.cellConfig.isPassable)
            {
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Meta kinds are resolved before creation. Both changeling kinds become Normal and are
    /// registered as changelings once the candy exists. LineCandy picks horizontal or vertical with
    /// even odds. BombDefused becomes Bomb.
    /// </summary>
    public void FillCandy(int offsetX = 0, int offsetY = 0, ItemKind startItem = ItemKind.Normal, ColorKind? startColor = null,
        bool forceMaxSimpleColorIfNormal = false, CellConfig initialCellConfig = null)
    {
        if (candy != null || startItem == ItemKind.None)
        {
            return;
        }
        GameLogic logic = The.gameLogic;
        ItemKind kind = startItem;
        if (kind == ItemKind.NormalWithChangeling || kind == ItemKind.AnyChangeling)
        {
            kind = ItemKind.Normal;
        }
        else if (kind == ItemKind.LineCandy)
        {
            kind = logic.RandomRange(0, 2) == 0 ? ItemKind.LineHorizontal : ItemKind.LineVertical;
        }
        else if (kind == ItemKind.BombDefused)
        {
            kind = ItemKind.Bomb;
        }
        ColorKind color = startColor ?? ColorKind.Random;
        if (color == ColorKind.Random)
        {
            // Harvest items draw from the harvest colours. Any other kind avoids an immediate
            // three-in-a-row only when forceMaxSimpleColorIfNormal is set.
            color = kind == ItemKind.Harvest ? logic.GetRandomHarvestColor() : forceMaxSimpleColorIfNormal ? GetColorWithoutMatch() : logic.GetRandomColor();
        }
        Cell anchor = this;
        int width, height;
        CandyHelper.GetCandyDimensions(kind, out width, out height);
        // Worked example on a 9x9 board with a 2x2 cake at column 8, row 8: x = max(0, min(max(8,
        // 1), 9 - 2 - 1 = 6)) = 6, and y = min(8, 9 - 2) = 7. At column 0 the cake moves to column
        // 1. Items given an initialCellConfig keep their own cell.
        if (width > 1 && initialCellConfig == null)
        {
            // a generated cake lies wholly on the board and off its side columns, whose cells beside and under it nothing else could fill
            anchor = logic.GetCell(Mathf.Max(0, Mathf.Min(Mathf.Max(column, 1), The.level.numberOfColumns - width - 1)), Mathf.Min(row, The.level.numberOfRows - height));
        }
        // offsetX and offsetY move only the starting position; the candy still belongs to the
        // anchor cell.
        CandyObject created = CandyObject.Create(kind, color, anchor, GetTargetPosition(anchor.column + offsetX, anchor.row + offsetY));
        // Lives from the level config replace the default only when they are positive.
        if (initialCellConfig != null && initialCellConfig.lives > 0)
        {
            created.lives = initialCellConfig.lives;
        }
        // && binds tighter than ||, so the config's changeling flag counts only when a config is
        // given.
        if (startItem == ItemKind.NormalWithChangeling || startItem == ItemKind.AnyChangeling || initialCellConfig != null && initialCellConfig.changeling)
        {
            logic.AddChangeling(created);
        }
    }

    /// <summary>
    /// Redraws up to 20 times while the two candies to the left, or the two above, share the
    /// colour. After 20 tries the last draw is kept even if it matches.
    /// </summary>
    ColorKind GetColorWithoutMatch()
    {
        ColorKind color = The.gameLogic.GetRandomColor();
        for (int i = 0; i < 20 && (SameColor(-1, 0, color) && SameColor(-2, 0, color) || SameColor(0, -1, color) && SameColor(0, -2, color)); i++)
        {
            color = The.gameLogic.GetRandomColor();
        }
        return color;
    }

    bool SameColor(int dx, int dy, ColorKind color)
    {
        CandyObject neighbour = GetNeighbour(dx, dy);
        // Only BaseColorCandy neighbours count, so any other neighbour never causes a redraw.
        return neighbour is BaseColorCandy && neighbour.ColorOf() == color;
    }

    /// <summary>
    /// Creates a Normal candy of a random colour directly, without going through FillCandy. It
    /// starts at position, or at the cell itself when none is given.
    /// </summary>
    public void AddNormalCandy(Vector3? position = null)
    {
        Vector3 from = position ?? localPosition;
        CandyObject.Create(ItemKind.Normal, The.gameLogic.GetRandomColor(), this, from);
    }

    public void AddLineCandy(ColorKind? color, LineCandyOrientation orientation)
    {
        FillCandy(startItem: orientation == LineCandyOrientation.Horizontal ? ItemKind.LineHorizontal : ItemKind.LineVertical, startColor: color);
    }

    public void AddMegaCandy()
    {
        FillCandy(startItem: ItemKind.Mega);
    }

    public void AddJokerCandy()
    {
        FillCandy(startItem: ItemKind.Joker);
    }

    /// <summary>
    /// Burns with score and not instantly; an empty cell ignores the hit.
    /// </summary>
    public void Hit(int comboId)
    {
        if (candy != null)
        {
            candy.BurnCoroutine(true, false, comboId);
        }
    }

    /// <summary>
    /// Each call draws a fresh combo id for its hit.
    /// </summary>
    public void ActivateKiller()
    {
        Hit(The.gameLogic.GenerateComboId());
    }

    /// <summary>
    /// Passes the event to both the candy and the content under it.
    /// </summary>
    public void OnNeighbourKilled(int comboId)
    {
        if (candy != null)
        {
            candy.OnNeighbourKilled(comboId);
        }
        if (content != null)
        {
            content.OnNeighbourKilled(comboId);
        }
    }
}
