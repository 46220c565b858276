using GoogleMobileAds.Api;
using System;
using UnityEngine.Advertisements;

/// <summary>
/// Ad hooks; apart from the readiness check, all methods here do nothing.
/// </summary>
public static class AdData {
	public static InterstitialAd InterstitialAd;
    private static int AdFlag;
    private static bool _loaded;
    public static bool IsEnabled;
	public static BannerView BannerView = null;
    /// <summary>
    /// Shows the banner when invoked; BannerView must be set first.
    /// </summary>
    private static EventHandler<EventArgs> _showBannerHandler = delegate(object sender, EventArgs args) {
        BannerView.Show();
    };

	public static void Init()
	{
        
	}
	
    private static void AdInit()
    {
    }

    public static void AdReInit(bool adEnable = true)
    {
    }

    private static void BannerInterstInit()
	{
	}

    public static void ShowAd() 
	{
	}

    public static void ShowVideoAd(string item, Action<string> callback)
    {
    }

    public static bool isVideoAdReady
    {
        get 
        {
            // Readiness comes straight from Unity Ads.
            return Advertisement.IsReady();
        }
    }
}
