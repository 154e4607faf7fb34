/// <summary>
/// What the native device plugin reports (App.GetNativeInfo).
/// </summary>
public class NativeInfo
{
    /// <summary>
    /// The device's country, e.g. "US".
    /// </summary>
    public string CountryISOCode
    {
        get { return Device.NativeDevice.CountryISOCode; }
    }
}
