using System;

public static class ZenmerexHelper
{
    public static bool ShowAdsNow()
    {
        throw new NotImplementedException("ads");
    }

    public static void CheckZenmerexOffers()
    {
        throw new NotImplementedException("ads");
    }

    public static void PreloadFullScreenAd()
    {
        throw new NotImplementedException("ads");
    }

    public static void ShowFullscreenAd(float delay, Action onClosed)
    {
        throw new NotImplementedException("ads");
    }
}
