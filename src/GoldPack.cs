/// <summary>
/// Six gold pack kinds, named Pack25 up to Pack1000.
/// </summary>
public enum GoldPack
{
    Pack25,
    Pack50,
    Pack100,
    Pack200,
    Pack500,
    Pack1000,
}
