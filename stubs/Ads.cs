// Stand-in for the ad services: UnityEngine.Advertisements (Unity Ads) and GoogleMobileAds.Api (Google
// Mobile Ads). No ad is ever ready or loaded unless a test sets the stand-in's switches
// (Advertisement.ready and .result, AdRequest.fills).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Not Unity's: the stand-in's switches. No video is ready until a test says so;
        /// a shown video then reports <c>result</c>.</summary>
        public static bool ready;
        public static ShowResult result = ShowResult.Finished;

        public static bool IsReady() { return ready; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("ads: show " + placementId + (ready ? " " + result : " not ready"));
            options?.resultCallback?.Invoke(ready ? result : ShowResult.Failed);
        }
    }
}

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        /// <summary>Not Google's: the stand-in's switch. A request is filled (the ad loads) only when a test sets it.</summary>
        public static bool fills;

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (AdRequest.fills) OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { UnityEngine.Debug.Log("ads: banner shown"); }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = AdRequest.fills; }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (loaded) UnityEngine.Debug.Log("ads: interstitial shown");
            loaded = false;
        }
    }
}
