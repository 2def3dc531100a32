/// <summary>
/// Base for video-ad providers. InitInternal stores the event config and place for subclasses,
/// which must report readiness and showing state and implement Show. Preloading and pause handling
/// default to doing nothing.
/// </summary>
public abstract class AbstractAdsProvider
{
    protected VideoAdEvent eventConfig;
    protected string place;

    public virtual void InitInternal(VideoAdEvent eventConfig, string place)
    {
        this.eventConfig = eventConfig;
        this.place = place;
    }

    public abstract bool IsReady(VideoAdsPlace place);

    public abstract bool IsShowing();

    public abstract void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished);

    public virtual void TryPreloadAd(VideoAdsPlace place)
    {
    }

    public virtual void OnApplicationPause(bool pause)
    {
    }
}
