// Creme of one to four layers, or a dummy block of one; a match or explosion next to it takes a layer.
public class CremeCandy : CandyObject
{
    /// <summary>
    /// Dummy blocks are left out of TotalNoOfCreme; the flag also lets the count drop only once.
    /// </summary>
    bool counted;

    protected override void Init()
    {
        counted = kind != ItemKind.Dummy;
        if (counted)
        {
            The.gameLogic.TotalNoOfCreme++;
            GameGui.instance.Sync();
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
        // A creme takes at most one hit per combo id.
        if (killed || comboId == lastHit)
        {
            return;
        }
        lastHit = comboId;
        The.gameLogic.OnBurned(Cell);
        // Relies on the enum order: Creme2 to Creme4 lose one layer each. Creme1 and Dummy are
        // removed, and OnDestroy is called first so the counter drops at once; the flag stops a
        // second drop later.
        if (kind > ItemKind.Creme1 && kind <= ItemKind.Creme4)
        {
            kind--;
            gameObject.name = kind.ToString();
        }
        else
        {
            OnDestroy();
            Kill(false);
        }
        // The score is given on every accepted hit, whether it removes a layer or the block.
        The.gameLogic.AddScoreNoMult(ScoresSetup.creme, gameObject, ColorKind.Random);
    }

    void OnDestroy()
    {
        if (counted)
        {
            counted = false;
            The.gameLogic.TotalNoOfCreme--;
        }
    }
}
