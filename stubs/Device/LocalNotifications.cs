// Stand-in for the local notification plugin: nothing is delivered, so there is nothing to cancel.
namespace Device
{
    public static class LocalNotifications
    {
        public static void CancelAll()
        {
        }
    }
}
