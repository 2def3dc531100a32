// The joker the Joker booster puts on the board; it matches candies of any colour.
public class JokerCandy : CandyObject
{
    protected override bool Matches(ColorKind color)
    {
        // Matches every colour except ColorKind.Random.
        return color != ColorKind.Random;
    }

    public override bool SuitableForMovingJelly()
    {
        return true;
    }

    public override int GetEstimatedScore()
    {
        return base.GetEstimatedScore() + 5;
    }
}
