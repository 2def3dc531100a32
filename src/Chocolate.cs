// Chocolate, which spreads onto a neighbour cell when none was destroyed in a move.
using System.Collections.Generic;
using System.Linq;

public class Chocolate : CandyObject
{
    /// <summary>
    /// Registered in Init and removed in OnDestroy; ChocolateGenerator overrides Init, so
    /// generators never enter this list.
    /// </summary>
    public static List<Chocolate> Instances = new List<Chocolate>();

    protected override void Init()
    {
        Instances.Add(this);
    }

    protected override bool IsMovable()
    {
        return false;
    }

    /// <summary>
    /// Any burn counts as a neighbour hit, so a single hit of any kind kills chocolate.
    /// </summary>
    public override void BurnCoroutine(bool addScore, bool instant, int comboId)
    {
        OnNeighbourKilled(comboId);
    }

    protected override int GetNeighbourEstimatedScore(bool above)
    {
        return 100;
    }

    public override void OnNeighbourKilled(int comboId)
    {
        // Unlike creme, there is no check on lastHit, so only the killed flag stops repeated hits.
        if (killed)
        {
            return;
        }
        lastHit = comboId;
        The.gameLogic.OnBurned(Cell);
        The.gameLogic.anyChocolateKilled = true;
        The.gameLogic.AddScoreNoMult(ScoresSetup.chocolate, gameObject, ColorKind.Random);
        Kill(false);
    }

    void OnDestroy()
    {
        Instances.Remove(this);
    }

    /// <summary>
    /// Collects distinct visible, movable ColorCandy cells next to any live chocolate on its four
    /// sides. It searches with FindObjectsOfType rather than Instances, so generators spread too.
    /// It then replaces one of those cells, chosen at random, with chocolate, so at most one cell
    /// changes per call.
    /// </summary>
    public static void EatNeighnour()
    {
        GameLogic logic = The.gameLogic;
        List<Cell> victims = new List<Cell>();
        foreach (Chocolate chocolate in FindObjectsOfType<Chocolate>().Where(c => !c.killed && c.Cell != null))
        {
            foreach (GameLogic.XY xy in GameLogic.Neighbours4)
            {
                Cell cell = logic.GetCell(chocolate.Cell.column + xy.x, chocolate.Cell.row + xy.y);
                if (cell != null && cell.IsVisible() && cell.candy is ColorCandy && cell.candy.CanMove() && !victims.Contains(cell))
                {
                    victims.Add(cell);
                }
            }
        }
        if (victims.Count > 0)
        {
            Cell victim = victims[logic.RandomRange(0, victims.Count)];
            victim.candy.KillSilent(true);
            victim.FillCandy(startItem: ItemKind.Chocolate);
        }
    }
}
