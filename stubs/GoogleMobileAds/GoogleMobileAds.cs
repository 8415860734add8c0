// Stands in for the Google Mobile Ads (AdMob) plugin, GoogleMobileAds.Api: an ad loads at once; an interstitial's Show reports opened, then closed. Each show prints an "AD ..." line.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    /// <summary>Loads at once; shown or hidden, it reports nothing.</summary>
    public class BannerView
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { if (AdLoaded != null) AdLoaded(this, EventArgs.Empty); }
        public void Show() { Console.WriteLine("AD AdMob banner shown"); }
        public void Hide() { Console.WriteLine("AD AdMob banner hidden"); }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;
        private bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("AD AdMob interstitial shown");
            if (AdOpened != null) AdOpened(this, EventArgs.Empty);
            if (AdClosed != null) AdClosed(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}
