// A candy that has a colour.
public class BaseColorCandy : CandyObject
{
    public ColorKind color;

    public ColorKind GetColor()
    {
        return color;
    }

    /// <summary>
    /// A coloured candy matches only its own colour, so FindMatch tries that one colour.
    /// </summary>
    protected override bool Matches(ColorKind matchColor)
    {
        return matchColor == color;
    }

    public override bool SuitableForMovingJelly()
    {
        return true;
    }
}
