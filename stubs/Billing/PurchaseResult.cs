// Stand-in for the platform store's purchase outcome.
namespace Billing
{
    public enum PurchaseResult
    {
        Paid,
        Unpaid
    }
}
