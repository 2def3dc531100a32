// Stand-in for the Chartboost SDK (ChartboostSDK), used only as an ad mediation adapter.
namespace ChartboostSDK
{
    public static class Chartboost
    {
        public static string appId;

        public static void CreateWithAppId(string appId, string appSignature)
        {
            Chartboost.appId = appId;
        }
    }
}
