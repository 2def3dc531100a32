/*
 * Grid layer of a level: rows of cell configs, gates, checkpoints and a parallel test layer of
 * per-cell rows. AddRow and RemoveRow keep numberOfRows in step with the rows list. CheckAndFix
 * pads rows and cells up to numberOfRows and numberOfColumns and reshapes the test layer to match.
 * Subclasses reuse FitToRows for their own per-cell layers.
 */
using System;
using System.Collections.Generic;

public abstract class LevelConfigBoard : LevelConfigAbstract
{
    public int numberOfRows = 9;
    public int numberOfColumns = 9;
    public List<Row> rows = new List<Row>();
    public List<Gate> gate = new List<Gate>();
    public List<Checkpoint> checkpoints = new List<Checkpoint>();
    public LevelTest test = new LevelTest();

    public static CellConfig GetDefaultCell()
    {
        CellConfig cell = new CellConfig();
        cell.SetDefault();
        return cell;
    }

    public CellConfig GetCell(int x, int y)
    {
        // Rows may differ in length, so x is checked against that row's own cell count; any
        // position outside the grid gives null.
        if (y < 0 || y >= rows.Count || x < 0 || x >= rows[y].cells.Count)
        {
            return null;
        }
        return rows[y].cells[x];
    }

    /// <summary>
    /// Grows the test layer on demand for non-negative coordinates. For example, asking an empty
    /// layer for (2, 4) creates 5 rows and 3 cells in row 4.
    /// </summary>
    public TestCell GetTestCell(int x, int y)
    {
        while (test.rows.Count <= y)
        {
            test.rows.Add(new TestRow());
        }
        List<TestCell> cells = test.rows[y].cells;
        while (cells.Count <= x)
        {
            cells.Add(new TestCell());
        }
        return cells[x];
    }

    public virtual void AddRow(int y)
    {
        Row row = new Row();
        for (int x = 0; x < numberOfColumns; ++x)
        {
            row.cells.Add(GetDefaultCell());
        }
        // Needs y to be at most rows.Count, or List.Insert throws.
        rows.Insert(y, row);
        // A test row is inserted only when the test layer reaches y. For an empty layer this means
        // only y = 0.
        if (test.rows.Count >= y)
        {
            TestRow testRow = new TestRow();
            for (int x = 0; x < numberOfColumns; ++x)
            {
                testRow.cells.Add(new TestCell());
            }
            test.rows.Insert(y, testRow);
        }
        numberOfRows++;
    }

    public virtual void RemoveRow(int y)
    {
        // Keeps at least one row and ignores out-of-range indexes, leaving numberOfRows unchanged
        // in both cases.
        if (numberOfRows <= 1 || y < 0 || y >= rows.Count)
        {
            return;
        }
        rows.RemoveAt(y);
        if (y < test.rows.Count)
        {
            test.rows.RemoveAt(y);
        }
        numberOfRows--;
    }

    public override void CheckAndFix()
    {
        base.CheckAndFix();
        // Only pads: extra rows and extra cells are never trimmed here.
        while (rows.Count < numberOfRows)
        {
            rows.Add(new Row());
        }
        foreach (Row row in rows)
        {
            while (row.cells.Count < numberOfColumns)
            {
                row.cells.Add(GetDefaultCell());
            }
        }
        FitToRows(test.rows, r => r.cells);
    }

    // Gives a layer of per-cell rows (the test's, a tutorial step's) the shape of the board's rows, once it has any.
    protected void FitToRows<TRow, TCell>(List<TRow> layer, Func<TRow, List<TCell>> cellsOf) where TRow : new() where TCell : new()
    {
        // An empty layer stays empty, so it is never created from nothing.
        if (layer.Count == 0)
        {
            return;
        }
        while (layer.Count > rows.Count)
        {
            layer.RemoveAt(layer.Count - 1);
        }
        while (layer.Count < rows.Count)
        {
            layer.Add(new TRow());
        }
        for (int y = 0; y < rows.Count; y++)
        {
            List<TCell> cells = cellsOf(layer[y]);
            // For example, a board row of 7 cells cuts an 8-cell layer row down to 7 cells and
            // pads a 5-cell layer row up to 7.
            while (cells.Count > rows[y].cells.Count)
            {
                cells.RemoveAt(cells.Count - 1);
            }
            while (cells.Count < rows[y].cells.Count)
            {
                cells.Add(new TCell());
            }
        }
    }
}
