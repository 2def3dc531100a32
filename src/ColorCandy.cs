// A coloured candy counted in the collected colour statistics.
public class ColorCandy : BaseColorCandy
{
}
