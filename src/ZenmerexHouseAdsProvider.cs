/*
 * Shows house ads through GuiBase.ShowBigHouseAds. It is always ready, and Show reports success
 * right after that call returns.
 */
using UnityEngine;

class ZenmerexHouseAdsProvider : AbstractAdsProvider
{
    public ZenmerexHouseAdsProvider()
    {
    }

    public override void InitInternal(VideoAdEvent eventConfig, string place)
    {
        base.InitInternal(eventConfig,place);
    }

    public override bool IsReady(VideoAdsPlace place)
    {
        return true;
    }


    public override bool IsShowing()
    {
        return false;
    }

    public override void Show(UnityAdManager manager, VideoAdsPlace place, OnAdFinished onFinished)
    {
        GuiBase.ShowBigHouseAds();
        onFinished(true);
    }
}
