// Board: creme of one to four layers, or a dummy block of one; a match or explosion next to it takes a layer.
public class CremeCandy : CandyObject
{
    protected override void Init()
    {
        if (kind != ItemKind.Dummy)
        {
            The.gameLogic.TotalNoOfCreme++;
        }
    }

    protected override bool IsMovable()
    {
        return false;
    }

    public override void BurnCoroutine(bool addScore, bool instant, int comboId)
    {
        OnNeighbourKilled(comboId);
    }

    protected override int GetNeighbourEstimatedScore(bool above)
    {
        return 50;
    }

    public override void OnNeighbourKilled(int comboId)
    {
        if (killed || comboId == lastHit)
        {
            return;
        }
        lastHit = comboId;
        The.gameLogic.OnBurned(Cell);
        The.gameLogic.AddScoreNoMult(ScoresSetup.creme, gameObject, ColorKind.Random);
        if (kind > ItemKind.Creme1 && kind <= ItemKind.Creme4)
        {
            kind--;
            gameObject.name = kind.ToString();
        }
        else
        {
            Kill(false);
        }
    }

    void OnDestroy()
    {
        if (kind != ItemKind.Dummy)
        {
            The.gameLogic.TotalNoOfCreme--;
        }
    }
}
