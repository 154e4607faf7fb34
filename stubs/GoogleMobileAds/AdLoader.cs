// Stand-in helper for the Google Mobile Ads plugin: answers an ad load on a later frame, loaded when
// the network is reachable and failed when it is not.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal static class AdLoader
    {
        public static void Load(Action onLoaded, Action<AdFailedToLoadEventArgs> onFailed)
        {
            Device.Later.Run(6, () =>
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                    onLoaded();
                else
                    onFailed(new AdFailedToLoadEventArgs());
            });
        }
    }
}
