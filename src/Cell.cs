// Board: one cell of the board, with its config, candy, content and walls.
using System;
using UnityEngine;

public class Cell
{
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

    public Cell(int x, int y)
    {
        column = x;
        row = y;
        cellConfig = The.level.GetCell(x, y);
    }

    public static Vector3 GetTargetPosition(float x, float y)
    {
        return new Vector3(x, -y * height, 0);
    }

    public Vector3 localPosition
    {
        get { return GetTargetPosition(column, row); }
    }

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

    public void PostInitialize()
    {
        throw new NotImplementedException("board");
    }

    public bool CanFill()
    {
        throw new NotImplementedException("board");
    }

    public bool CanShuffle()
    {
        throw new NotImplementedException("board");
    }

    public bool CanMove()
    {
        throw new NotImplementedException("board");
    }

    public bool CanExplode()
    {
        throw new NotImplementedException("board");
    }

    public bool CanPassWater()
    {
        throw new NotImplementedException("board");
    }

    public bool TeleportEnabled()
    {
        return cellConfig.TeleportEnabled();
    }

    public void FillCandy(int offsetX = 0, int offsetY = 0, ItemKind startItem = ItemKind.Normal, ColorKind? startColor = null,
        bool forceMaxSimpleColorIfNormal = false, CellConfig initialCellConfig = null)
    {
        throw new NotImplementedException("board");
    }

    public void AddNormalCandy(Vector3? position = null)
    {
        throw new NotImplementedException("board");
    }

    public void AddLineCandy(ColorKind? color, LineCandyOrientation orientation)
    {
        throw new NotImplementedException("board");
    }

    public void AddMegaCandy()
    {
        throw new NotImplementedException("board");
    }

    public void AddJokerCandy()
    {
        throw new NotImplementedException("board");
    }

    public void ActivateKiller()
    {
        throw new NotImplementedException("board");
    }

    public void OnNeighbourKilled(int comboId)
    {
        throw new NotImplementedException("board");
    }
}
