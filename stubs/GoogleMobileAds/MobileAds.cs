// Stand-in for the Google Mobile Ads plugin's MobileAds: placeholder so the namespace exists (nothing is used).
namespace GoogleMobileAds
{
    public class MobileAds
    {
    }
}
