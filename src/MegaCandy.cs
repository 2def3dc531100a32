// The colour bomb made from five in a line; swapped with a candy it burns every candy of that colour.
using System.Linq;

public class MegaCandy : CandyObject
{
    public override bool CanExplode()
    {
        return true;
    }

    public override int GetEstimatedScore()
    {
        return base.GetEstimatedScore() + 50;
    }

    /// <summary>
    /// Any partner except a HarvestCandy makes a combo, and ActvateOnSwap uses this to refuse the
    /// swap.
    /// </summary>
    protected override bool ComboWith(CandyObject other)
    {
        return !(other is HarvestCandy);
    }

    /// <summary>
    /// Returns false without consuming anything when the partner cannot combo. Otherwise every hit
    /// below shares the combo id returned by Consume, and the method returns true.
    /// </summary>
    public override bool ActvateOnSwap(CandyObject other)
    {
        if (!ComboWith(other))
        {
            return false;
        }
        int comboId = Consume(other);
        // Two colour bombs swapped together hit every visible cell instead of burning one colour.
        if (other is MegaCandy)
        {
            foreach (Cell cell in The.gameLogic.visibleCells)
            {
                cell.Hit(comboId);
            }
        }
        else
        {
            ColorKind color = other.ColorOf();
            // A partner whose colour is Random burns the most common colour instead. A LineCandy
            // or FantikCandy partner passes on its kind, so each burned candy is first turned into
            // that kind.
            BurnColor(color == ColorKind.Random ? MostCommonColor() : color, other is LineCandy || other is FantikCandy ? other.GetKind() : ItemKind.None, comboId);
        }
        return true;
    }

    protected override void Explode(Cell cell, int comboId)
    {
        // When exploded without a swap, the bomb burns the most common colour and converts
        // nothing.
        BurnColor(MostCommonColor(), ItemKind.None, comboId);
    }

    /// <summary>
    /// Counts the colours of BaseColorCandy objects on visible cells and takes the largest group.
    /// OrderByDescending is stable, so on a tie the colour met first wins, and a board with no such
    /// candy gives the default ColorKind value.
    /// </summary>
    static ColorKind MostCommonColor()
    {
        return The.gameLogic.visibleCells.Where(c => c.candy is BaseColorCandy).Select(c => c.candy.ColorOf())
            .GroupBy(c => c).OrderByDescending(g => g.Count()).Select(g => g.Key).FirstOrDefault();
    }

    static void BurnColor(ColorKind color, ItemKind turnInto, int comboId)
    {
        // Loops over a copy of visibleCells, so refilling or hitting cells inside the loop does
        // not change the sequence being enumerated.
        foreach (Cell cell in The.gameLogic.visibleCells.ToList())
        {
            CandyObject candy = cell.candy;
            if (candy == null || candy.killed || !(candy is ColorCandy) || candy.ColorOf() != color)
            {
                continue;
            }
            if (turnInto != ItemKind.None)
            {
                candy.KillSilent(true);
                // Fantik stays Fantik, while any other kind passed in becomes a plain LineCandy of
                // the burned colour; the fresh candy then takes the hit.
                cell.FillCandy(startItem: turnInto == ItemKind.Fantik ? turnInto : ItemKind.LineCandy, startColor: color);
            }
            cell.Hit(comboId);
        }
    }
}
