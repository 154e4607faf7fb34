// Stand-in for GoogleMobileAds.Api.BannerView: loads like the plugin (shown once loaded) and keeps
// whether it is visible; nothing is drawn. A destroyed banner raises no more events.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private bool destroyed;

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
                if (destroyed)
                    return;
                IsVisible = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, args =>
            {
                if (!destroyed)
                    OnAdFailedToLoad?.Invoke(this, args);
            });
        }

        public void Show()
        {
            IsVisible = true;
        }

        public void Hide()
        {
            IsVisible = false;
        }

        // A destroyed banner is gone from the screen and raises no more events.
        public void Destroy()
        {
            destroyed = true;
            IsVisible = false;
        }
    }
}
