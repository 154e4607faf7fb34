// Stand-in for GoogleMobileAds.Api.AdSize: the banner size (no dimensions are kept).
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }
}
