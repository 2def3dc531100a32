// The base of the jelly layers that lie under candies.
public abstract class AbstractJelly : CellContent
{
}
