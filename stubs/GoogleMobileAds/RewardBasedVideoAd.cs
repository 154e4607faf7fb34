// Stand-in for GoogleMobileAds.Api.RewardBasedVideoAd (plugin <= v4): the singleton rewarded video.
// A shown video opens, starts, rewards and closes on successive later frames, as a watched ad does.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private bool loaded;

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        /// <summary>
        /// Never raised in this stub, unlike the plugin, which raises it when a click on the ad
        /// leaves the app.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        static RewardBasedVideoAd()
        {
            // A restarted player gets a fresh plugin singleton.
            Player.OnReset += () => instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            // The request and ad unit id are ignored here, while the plugin loads the ad they
            // name.
            AdLoader.Load(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, args => OnAdFailedToLoad?.Invoke(this, args));
        }

        public void Show()
        {
            if (!loaded)
                return;

            loaded = false;
            Device.Later.Run(1, () => OnAdOpening?.Invoke(this, EventArgs.Empty));
            Device.Later.Run(2, () => OnAdStarted?.Invoke(this, EventArgs.Empty));
            Device.Later.Run(3, () => OnAdRewarded?.Invoke(this, new Reward()));
            Device.Later.Run(4, () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }

        public string MediationAdapterClassName()
        {
            // This name is fixed here, while the plugin names the adapter of the network that
            // served the current ad.
            return "AdMobAdapter";
        }
    }
}
