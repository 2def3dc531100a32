// An ingredient that does not match; it is collected when it reaches a collector cell.
public class HarvestCandy : BaseColorCandy
{
    /// <summary>
    /// Never matches any colour, so an ingredient takes no part in colour matches.
    /// </summary>
    protected override bool Matches(ColorKind matchColor)
    {
        return false;
    }

    public override bool SuitableForMovingJelly()
    {
        return false;
    }

    /// <summary>
    /// An ingredient stops only in a cell marked as a collector.
    /// </summary>
    protected override bool StopsIn(Cell cell)
    {
        return cell.cellConfig.collector;
    }

    /// <summary>
    /// When it is ready and sits in a collector cell, it scores ScoresSetup.harvest without the
    /// multiplier and is removed.
    /// </summary>
    public override void CheckBurn(bool afterSwap = false)
    {
        if (IsUnlockedAndReadyInProgress() && StopsIn(Cell))
        {
            The.gameLogic.AddScoreNoMult(ScoresSetup.harvest, gameObject, color);
            Kill(false);
        }
    }

    /// <summary>
    /// Estimated at 100 when above is true and at 0 otherwise.
    /// </summary>
    protected override int GetNeighbourEstimatedScore(bool above)
    {
        return above ? 100 : 0;
    }

    /// <summary>
    /// Empty, so burning does not remove an ingredient.
    /// </summary>
    public override void BurnCoroutine(bool addScore, bool instant, int comboId)
    {
    }
}
