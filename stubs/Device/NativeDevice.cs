// Stand-in for the native device plugin: the country the phone reports (setting DEVICE_COUNTRY).
using System;

namespace Device
{
    public static class NativeDevice
    {
        public static string CountryISOCode
        {
            get
            {
                string code = Environment.GetEnvironmentVariable("DEVICE_COUNTRY");
                return string.IsNullOrEmpty(code) ? "US" : code;
            }
        }
    }
}
