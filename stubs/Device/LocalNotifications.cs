// Stand-in for the local notification plugin: nothing is delivered; cancels are counted.
namespace Device
{
    public static class LocalNotifications
    {
        public static int CancelAllCount { get; private set; }

        public static void CancelAll()
        {
            CancelAllCount++;
        }
    }
}
