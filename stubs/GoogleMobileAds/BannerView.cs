// Stand-in for GoogleMobileAds.Api.BannerView: loads like the plugin (shown once loaded) and keeps
// whether it is visible; nothing is drawn.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public bool IsVisible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            AdLoader.Load(() =>
            {
                IsVisible = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, args => OnAdFailedToLoad?.Invoke(this, args));
        }

        public void Show()
        {
            IsVisible = true;
        }

        public void Hide()
        {
            IsVisible = false;
        }
    }
}
