// Board: an ingredient that does not match; it is collected when it reaches a collector cell.
public class HarvestCandy : BaseColorCandy
{
    protected override bool Matches(ColorKind matchColor)
    {
        return false;
    }

    public override bool SuitableForMovingJelly()
    {
        return false;
    }

    public override void CheckBurn(bool afterSwap = false)
    {
        if (IsUnlockedAndReadyInProgress() && Cell.cellConfig.collector)
        {
            The.gameLogic.AddScoreNoMult(ScoresSetup.harvest, gameObject, color);
            Kill(false);
        }
    }

    protected override int GetNeighbourEstimatedScore()
    {
        return 100;
    }

    public override void BurnCoroutine(bool addScore, bool instant, int comboId)
    {
    }
}
