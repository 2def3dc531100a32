// Stand-in for the Adjust attribution SDK (com.adjust.sdk): records the token, sends nothing.
namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static string appToken;

        public static void Init(string appToken)
        {
            Adjust.appToken = appToken;
        }
    }
}
