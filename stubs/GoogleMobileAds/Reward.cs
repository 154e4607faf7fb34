// Stand-in for GoogleMobileAds.Api.Reward: a watched video's reward event (no type or amount is kept).
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
    }
}
