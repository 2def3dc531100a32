// The plain coloured candy.
public class NormalCandy : ColorCandy
{
    /// <summary>
    /// Always true for plain candies, whatever their colour.
    /// </summary>
    public override bool ReplaceOnShuffle()
    {
        return true;
    }
}
