// Stand-in for GoogleMobileAds.Api.InterstitialAd: a shown ad opens and closes on later frames.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private bool loaded;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;

        public InterstitialAd(string adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request)
        {
            AdLoader.Load(() =>
            {
                if (destroyed)
                    return;
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, args =>
            {
                if (!destroyed)
                    OnAdFailedToLoad?.Invoke(this, args);
            });
        }

        public void Show()
        {
            if (!loaded || destroyed)
                return;

            loaded = false;
            Device.Later.Run(1, () => OnAdOpening?.Invoke(this, EventArgs.Empty));
            // Closing is raised shortly after Show with no user action, unlike a real
            // interstitial, which closes only when the user dismisses it.
            Device.Later.Run(2, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        // A destroyed ad raises no more events.
        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
