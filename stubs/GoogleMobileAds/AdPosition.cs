// Stand-in for GoogleMobileAds.Api.AdPosition: where a banner sits.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }
}
