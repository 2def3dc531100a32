// A coloured candy that gives extra time, extra moves or a booster when it burns.
using System.Linq;

public class BonusCandy : ColorCandy
{
    const int BonusSeconds = 5;
    const int BonusMoves = 3;

    public override int GetEstimatedScore()
    {
        return base.GetEstimatedScore() + 10;
    }

    /// <summary>
    /// BonusTime adds 5 seconds and BonusTurn adds 3 moves. Any other kind grants one random
    /// temporary booster.
    /// </summary>
    protected override void OnKill()
    {
        GameLogic logic = The.gameLogic;
        if (kind == ItemKind.BonusTime)
        {
            logic.AddTime(BonusSeconds);
        }
        else if (kind == ItemKind.BonusTurn)
        {
            logic.AddMoves(BonusMoves);
        }
        else
        {
            // Only boosters usable under this level's limit type can be drawn.
            SpellKind[] boosters = The.rubySetup.GetBoosters().Where(BoosterPanel.IsUsable).ToArray();
            GlobalLogic.AddTempBooster(boosters[logic.RandomRange(0, boosters.Length)], 1);
        }
    }
}
