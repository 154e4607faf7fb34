// Stand-in for UnityEngine.AndroidJavaObject: a Java object of the device stand-in. It answers only
// the calls the installed-app check makes; installed packages come from the setting DEVICE_PACKAGES
// (a comma list). There is no Java VM on iOS: making one there fails, as JNI does.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                throw new NotSupportedException("JNI: no Java VM on iOS");
            this.className = className;
        }

        // Lets go of the Java reference (nothing is held here).
        public void Dispose()
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject("android.app.Activity");

            throw new NotSupportedException($"{className}.{fieldName} is not in the device stand-in");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == "android.app.Activity" && methodName == "getPackageManager")
                return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");

            if (className == "android.content.pm.PackageManager" && methodName == "getLaunchIntentForPackage")
                return IsInstalled((string)args[0]) ? (T)(object)new AndroidJavaObject("android.content.Intent") : default(T);

            throw new NotSupportedException($"{className}.{methodName}() is not in the device stand-in");
        }

        private static bool IsInstalled(string package)
        {
            string list = Environment.GetEnvironmentVariable("DEVICE_PACKAGES") ?? string.Empty;
            foreach (string installed in list.Split(','))
            {
                if (installed.Trim() == package)
                    return true;
            }
            return false;
        }
    }
}
