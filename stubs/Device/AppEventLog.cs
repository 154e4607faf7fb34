// Stand-in for the Facebook app-event logger: keeps the logged event names instead of sending them.
using System.Collections.Generic;

namespace Device
{
    public static class AppEventLog
    {
        public static readonly List<string> Events = new List<string>();

        public static void Log(string name)
        {
            Events.Add(name);
        }
    }
}
