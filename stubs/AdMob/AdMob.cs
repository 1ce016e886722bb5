// Stand-in for the ad service: it records whether the banner is shown and never has an
// interstitial ready, so every caller goes on at once.
using System;

public class AdMob
{
    public static AdMob Instance = new AdMob();

    public bool BannerShown { get; private set; }

    public void ShowBanner(bool instant = false)
    {
        BannerShown = true;
        Console.WriteLine("Ads: banner shown");
    }

    public void HideBanner()
    {
        BannerShown = false;
        Console.WriteLine("Ads: banner hidden");
    }

    /// <summary>No ad is ever ready: the callback is not kept and false is returned.</summary>
    public bool ShowInterstitial(Action onClosed)
    {
        Console.WriteLine("Ads: no interstitial ready");
        return false;
    }
}
