// Stand-in for UnityEngine.Screen and SystemInfo: the screen size (UNITY_SCREEN) and the device id (DEVICE_UID).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return Settings.ScreenWidth; } }

		public static int height { get { return Settings.ScreenHeight; } }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Settings.DeviceUid; } }
	}
}
