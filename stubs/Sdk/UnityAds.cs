// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): never fills unless a test sets testFill (for the host: when ADS_TEST_FILL=1).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool testFill = Environment.GetEnvironmentVariable("ADS_TEST_FILL") == "1";
        public static string gameId;
        public static bool testMode;

        public static bool isInitialized
        {
            get { return gameId != null; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized && testFill;
        }

        public static void Show(string placementId = null, ShowOptions options = null)
        {
            // The result callback runs before Show returns here; the real SDK calls it after the
            // ad closes.
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
