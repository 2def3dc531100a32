// Board: the plain coloured candy.
public class NormalCandy : ColorCandy
{
}
