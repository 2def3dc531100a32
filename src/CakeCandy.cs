// A 2x2 cake that loses a life for each match or explosion next to it.
using System.Collections.Generic;

public class CakeCandy : CandyObject
{
    /// <summary>
    /// A cake starts with 4 lives and raises the level's cake count, which the GUI is synced to.
    /// </summary>
    protected override void Init()
    {
        lives = 4;
        The.gameLogic.TotalNoOfCakes++;
        GameGui.instance.Sync();
    }

    /// <summary>
    /// Covers its own cell and the cells one column and one row further, skipping any off the
    /// board.
    /// </summary>
    protected override IEnumerable<Cell> Covered()
    {
        for (int dy = 0; dy < 2; dy++)
        {
            for (int dx = 0; dx < 2; dx++)
            {
                Cell cell = The.gameLogic.GetCell(Cell.column + dx, Cell.row + dy);
                if (cell != null)
                {
                    yield return cell;
                }
            }
        }
    }

    protected override bool IsMovable()
    {
        return false;
    }

    /// <summary>
    /// Burning does not kill a cake; it counts as one neighbour hit.
    /// </summary>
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
        // Each combo id hits at most once, so four different combos are needed to finish a cake.
        if (killed || comboId == lastHit)
        {
            return;
        }
        lastHit = comboId;
        The.gameLogic.OnBurned(Cell);
        if (--lives <= 0)
        {
            The.gameLogic.TotalNoOfCakes--;
            The.gameLogic.AddScoreNoMult(ScoresSetup.cake, gameObject, ColorKind.Random);
            Kill(false);
        }
        else
        {
            TriggerAnimation("Hit");
        }
    }

    void OnDestroy()
    {
        // A killed cake already left the count at zero lives, so only one destroyed with lives
        // left is subtracted here.
        if (lives > 0)
        {
            The.gameLogic.TotalNoOfCakes--;
        }
    }
}
