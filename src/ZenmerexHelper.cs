/*
 * Decides whether fullscreen ads may show and which upsell popup serves as one. Ads show only for
 * accounts with neither premium nor no-ads. The chosen popup type is cached in fullscreenAd:
 * CheckZenmerexOffers clears and re-picks it, and TakeFullScreenAd fills it if empty before
 * fetching the preloaded popup.
 */
using System;

public static class ZenmerexHelper
{
    static Type fullscreenAd;

    public static bool ShowAdsNow()
    {
        return !Wealth.IsPremiumAccount() && !Wealth.IsNoAdsAccount();
    }

    public static void CheckZenmerexOffers()
    {
        fullscreenAd = null;
        if (ShowAdsNow())
        {
            PreloadFullScreenAd();
        }
    }

    public static void PreloadFullScreenAd()
    {
        if (fullscreenAd == null)
        {
            // Premium popup wins when both exist; null when neither does, and the next call tries
            // again.
            fullscreenAd = PremiumPopup.PopupExists() ? typeof(PremiumPopup) : NoAdsPopup.PopupExists() ? typeof(NoAdsPopup) : null;
        }
    }

    internal static IngamePopupGeneral TakeFullScreenAd()
    {
        if (!ShowAdsNow())
        {
            return null;
        }
        PreloadFullScreenAd();
        return fullscreenAd == null ? null : PrefabLibrary.GetPreloadedPopup(fullscreenAd);
    }

    public static void ShowFullscreenAd(float delay, Action onClosed)
    {
        GuiBase.SetBlockedScreen();
        UIUtils.SetTimeout(() =>
        {
            GuiBase.SetUnBlockedScreen();
            GuiBase.ShowBigHouseAds(onClosed);
        }, (int)(delay * 1000), "ZenmerexFullscreenAd", true, true);
    }
}
