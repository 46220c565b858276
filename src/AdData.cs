using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Dordevel.Purchasing;

/// <summary>
/// Ads: a banner and an interstitial (Google Mobile Ads) while ads are enabled, which the no_ads
/// purchase turns off for good, and the rewarded video (Unity Ads).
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

    private const string BannerId = "YOUR_ADMOB_BANNER_ID";
    private const string InterstitialId = "YOUR_ADMOB_INTERSTITIAL_ID";
    private const string VideoPlacement = "rewardedVideo";

	public static void Init()
	{
        IsEnabled = PlayerPrefs.GetInt(Purchaser.AD_PREFS_KEY, 1) == 1;
        if (IsEnabled)
            AdInit();
	}
	
    private static void AdInit()
    {
        BannerInterstInit();
    }

    public static void AdReInit(bool adEnable = true)
    {
        PlayerPrefs.SetInt(Purchaser.AD_PREFS_KEY, adEnable ? 1 : 0);
        IsEnabled = adEnable;
    }

    /// <summary>
    /// The banner is made once and shows itself when loaded; the interstitial is loaded again
    /// after every show.
    /// </summary>
    private static void BannerInterstInit()
	{
        if (BannerView == null)
        {
            BannerView = new BannerView(BannerId, AdSize.Banner, AdPosition.Bottom);
            BannerView.OnAdLoaded += _showBannerHandler;
            BannerView.LoadAd(new AdRequest.Builder().Build());
        }
        if (InterstitialAd == null)
        {
            InterstitialAd = new InterstitialAd(InterstitialId);
            InterstitialAd.LoadAd(new AdRequest.Builder().Build());
        }
	}

    public static void ShowAd() 
	{
        if (IsEnabled && InterstitialAd != null && InterstitialAd.IsLoaded())
        {
            InterstitialAd.Show();
            InterstitialAd.LoadAd(new AdRequest.Builder().Build());
        }
	}

    /// <summary>
    /// The callback gets item only when the video was watched to the end.
    /// </summary>
    public static void ShowVideoAd(string item, Action<string> callback)
    {
        Advertisement.Show(VideoPlacement, new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished && callback != null)
                    callback(item);
            }
        });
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
