// Gold that falls like a candy but does not match; a match or explosion next to it takes it for a big score.
public class GoldCandy : CandyObject
{
    public override void BurnCoroutine(bool addScore, bool instant, int comboId)
    {
        // Burning gold goes through the neighbour path, so it scores the same way either way.
        OnNeighbourKilled(comboId);
    }

    protected override int GetNeighbourEstimatedScore(bool above)
    {
        return 50;
    }

    public override void OnNeighbourKilled(int comboId)
    {
        // The killed check keeps a second hit from scoring the same gold twice.
        if (killed)
        {
            return;
        }
        lastHit = comboId;
        The.gameLogic.AddScoreNoMult(ScoresSetup.gold, gameObject, ColorKind.Random);
        Kill(false);
    }
}
