using UnityEngine;

/// <summary>
/// Device information: id, network, screen proportion, and the consents given on this device
/// (kept in PlayerPrefs).
/// </summary>
public static class PhoneInfo
{
    private const string euAgreementKey = "EUAgreementAccepted";
    private const string krAgreementKey = "KRAgreementAccepted";

    public static string UID
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }

    public static bool IsEnableNetwork
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// From the long side over the short side: 18:9 (2.0) and longer, 4:3 (1.33) up to 3:2, else
    /// Normal (16:9 and the like).
    /// </summary>
    public static eScreenType ScreenType
    {
        get
        {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);
            float ratio = longSide / shortSide;

            if (ratio >= 1.9f)
                return eScreenType.Wide18_9;
            if (ratio <= 1.5f)
                return eScreenType.Wide3_4;
            return eScreenType.Normal;
        }
    }

    /// <summary>
    /// CanvasScaler.matchWidthOrHeight for this screen: long screens match the width (0), the
    /// others the height (1).
    /// </summary>
    public static float ScreenMatchValue
    {
        get { return ScreenType == eScreenType.Wide18_9 ? 0f : 1f; }
    }

    public static bool IsEUAgreementAccepted
    {
        get { return PlayerPrefs.GetInt(euAgreementKey, 0) == 1; }
        set { saveFlag(euAgreementKey, value); }
    }

    public static bool IsKRAgreementAccepted
    {
        get { return PlayerPrefs.GetInt(krAgreementKey, 0) == 1; }
        set { saveFlag(krAgreementKey, value); }
    }

    private static void saveFlag(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
