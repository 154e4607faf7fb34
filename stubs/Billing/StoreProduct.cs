// Stand-in for a product as the platform store lists it: id and localized price text.
namespace Billing
{
    public class StoreProduct
    {
        public string Id;
        public string Price;
    }
}
