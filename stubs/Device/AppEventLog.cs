// Stand-in for the Facebook app-event logger: logged events go nowhere.
namespace Device
{
    public static class AppEventLog
    {
        public static void Log(string name)
        {
        }
    }
}
