// Stand-in for the LitJson library: the game imports its namespace and calls nothing in it.
namespace LitJson
{
    internal static class Unused
    {
    }
}
