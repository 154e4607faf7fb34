// Stand-in for GoogleMobileAds.Api.AdFailedToLoadEventArgs: a failed load's event data (no reason is kept).
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }
}
