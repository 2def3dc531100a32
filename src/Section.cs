/*
 * Exposes a board's rows, size, gates and checkpoints through properties that forward to level, or
 * to the global The.level when level is null. The setters write straight through to that board, so
 * the board sees every change.
 */
using System.Collections.Generic;

public class Section
{
    public LevelConfigBoard level;
    public int offsetY;

    LevelConfigBoard Board
    {
        get { return level != null ? level : The.level; }
    }

    public List<Row> rows
    {
        get { return Board.rows; }
    }

    public int numberOfRows
    {
        get { return Board.numberOfRows; }
        set { Board.numberOfRows = value; }
    }

    public int numberOfColumns
    {
        get { return Board.numberOfColumns; }
        set { Board.numberOfColumns = value; }
    }

    public List<Gate> gate
    {
        get { return Board.gate; }
    }

    public List<Checkpoint> checkpoints
    {
        get { return Board.checkpoints; }
    }
}
