/*
 * Plays Unity Ads video for the placement id in eventConfig.data. Init starts the SDK once with
 * the configured game id, in test mode only inside the editor. While an ad plays, showing is true
 * and NGUI is disabled; the result callback restores both, counts a watch only on Finished and
 * reports that outcome to the caller.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsProvider : AbstractAdsProvider
{
    private bool showing;

    public override void InitInternal(VideoAdEvent eventConfig, string place)
    {
        base.InitInternal(eventConfig, place);
        // Skipped when the SDK is already initialized or no game id is configured.
        if (!Advertisement.isInitialized && !string.IsNullOrEmpty(The.config.unityVideoAdsGameId))
        {
            Advertisement.Initialize(The.config.unityVideoAdsGameId, Application.isEditor);
        }
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        return Advertisement.IsReady(eventConfig.data);
    }

    public override bool IsShowing()
    {
        return showing;
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        showing = true;
        UnityAdManager.DisableNGUI();
        Advertisement.Show(eventConfig.data, new ShowOptions
        {
            resultCallback = result =>
            {
                // Cleared before onFinished runs, so the caller already sees IsShowing false.
                showing = false;
                UnityAdManager.EnableNGUI();
                Debug.Log("Unity Ads result: " + result);
                if (result == ShowResult.Finished)
                {
                    manager.IncWatched(place);
                }
                onFinished(result == ShowResult.Finished);
            }
        });
    }
}
