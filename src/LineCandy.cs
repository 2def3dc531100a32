// The striped candy made from four in a line; it burns its row or column.
using UnityEngine;

public class LineCandy : ColorCandy
{
    public override bool CanExplode()
    {
        return true;
    }

    public override int GetEstimatedScore()
    {
        return base.GetEstimatedScore() + 20;
    }

    protected override bool ComboWith(CandyObject other)
    {
        // Combines with another striped candy or a wrapped one; for any other partner
        // ActvateOnSwap returns false.
        return other is LineCandy || other is FantikCandy;
    }

    public override bool ActvateOnSwap(CandyObject other)
    {
        if (!ComboWith(other))
        {
            return false;
        }
        // The lines centre on the other candy's cell, read before Consume.
        Cell center = other.Cell;
        int comboId = Consume(other);
        // Striped plus striped fires one column and one row; striped plus wrapped widens this to
        // three of each, from d = -1 to 1.
        int width = other is FantikCandy ? 1 : 0;
        for (int d = -width; d <= width; d++)
        {
            // With d = 0 both calls cross at the centre; with width 1 they also hit the
            // neighbouring columns and rows.
            HitLine(center.column + d, center.row, LineCandyOrientation.Vertical, color, comboId);
            HitLine(center.column, center.row + d, LineCandyOrientation.Horizontal, color, comboId);
        }
        return true;
    }

    protected override void Explode(Cell cell, int comboId)
    {
        // A horizontal stripe burns its row; any other kind burns its column.
        HitLine(cell.column, cell.row, kind == ItemKind.LineHorizontal ? LineCandyOrientation.Horizontal : LineCandyOrientation.Vertical, color, comboId);
    }

    /// <summary>
    /// Shows a beam if the line effect is allowed, then hits the visible cells along the row or
    /// column, whether or not the beam was shown.
    /// </summary>
    static void HitLine(int column, int row, LineCandyOrientation orientation, ColorKind color, int comboId)
    {
        GameLogic logic = The.gameLogic;
        // A line whose starting cell does not exist does nothing: no beam and no hits.
        if (logic.GetCell(column, row) == null)
        {
            return;
        }
        if (logic.IsLineEffectAllowed(column, row, orientation))
        {
            GameObject beam = Cell.Spawn("Beam", Cell.GetTargetPosition(column, row));
            beam.AddComponent<SpriteRenderer>();
            new GameObject("anim").AddComponent<Animator>().transform.parent = beam.transform;
            BeamColorSwitching switching = beam.AddComponent<BeamColorSwitching>();
            // The sprite list holds one null slot for each colour up to Orange5, so SwitchSprite
            // can index it by colour.
            switching.sprites = new System.Collections.Generic.List<Sprite>(new Sprite[(int)ColorKind.Orange5 + 1]);
            switching.SwitchSprite((int)color);
            // Vertical beams are turned 90 degrees; horizontal ones stay at 0.
            beam.transform.localRotation = Quaternion.Euler(0, 0, orientation == LineCandyOrientation.Vertical ? 90 : 0);
            // The beam is destroyed after half a second.
            Destroy(beam, .5f);
        }
        // Horizontal lines run the width of the level, vertical ones its height.
        int length = orientation == LineCandyOrientation.Horizontal ? The.level.numberOfColumns : The.level.numberOfRows;
        for (int i = 0; i < length; i++)
        {
            Cell cell = orientation == LineCandyOrientation.Horizontal ? logic.GetCell(i, row) : logic.GetCell(column, i);
            // Missing and invisible cells are skipped.
            if (cell != null && cell.IsVisible())
            {
                cell.Hit(comboId);
            }
        }
    }
}
