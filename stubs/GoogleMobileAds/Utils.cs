// Stand-in for the Google Mobile Ads plugin's GoogleMobileAds.Common.Utils: placeholder so the namespace exists.
namespace GoogleMobileAds.Common
{
    public class Utils
    {
    }
}
