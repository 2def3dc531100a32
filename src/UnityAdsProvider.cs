using System;

public class UnityAdsProvider : AbstractAdsProvider
{
    public override bool IsReady(VideoAdsPlace place)
    {
        throw new NotImplementedException("ads");
    }

    public override bool IsShowing()
    {
        throw new NotImplementedException("ads");
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        throw new NotImplementedException("ads");
    }
}
