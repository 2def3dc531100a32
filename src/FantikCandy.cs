// The wrapped candy made from an L or T match; it burns the cells around it.
public class FantikCandy : ColorCandy
{
    public override bool CanExplode()
    {
        return true;
    }

    public override int GetEstimatedScore()
    {
        return base.GetEstimatedScore() + 30;
    }

    protected override bool ComboWith(CandyObject other)
    {
        return other is FantikCandy;
    }

    public override bool ActvateOnSwap(CandyObject other)
    {
        if (!ComboWith(other))
        {
            return false;
        }
        // Two wrapped candies swapped together burn radius two around the other candy's cell. A
        // wrapped candy exploding alone burns radius one.
        Cell center = other.Cell;
        HitAround(center, 2, Consume(other));
        return true;
    }

    protected override void Explode(Cell cell, int comboId)
    {
        HitAround(cell, 1, comboId);
    }
}
