// A coloured bomb counting down its lives each move; matched it is defused, at zero it explodes around itself.
public class BombCandy : ColorCandy
{
    public TextLabel text;

    protected override void Init()
    {
        lives = 10;
        text = new UnityEngine.GameObject("lives").AddComponent<TextLabel>();
        text.transform.parent = transform;
    }

    void Start()
    {
        text.SetText(lives);
    }

    public override int GetEstimatedScore()
    {
        return base.GetEstimatedScore() + 30;
    }

    /// <summary>
    /// Counts down only while alive and in a visible cell.
    /// </summary>
    public override void AfterMove()
    {
        if (killed || !Cell.IsVisible())
        {
            return;
        }
        text.SetText(--lives);
        if (lives <= 0)
        {
            // At zero it is removed without Kill's scoring or notifications, then hits the 3x3
            // around its old cell under a new combo id.
            Cell cell = Cell;
            lastHit = The.gameLogic.GenerateComboId();
            KillSilent(false);
            HitAround(cell, 1, lastHit);
        }
    }
}
