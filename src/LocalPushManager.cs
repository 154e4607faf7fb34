using Device;

/// <summary>
/// Local push notifications of the device.
/// </summary>
public class LocalPushManager
{
    /// <summary>
    /// The flag's meaning is not visible from its caller; every notification is cancelled either way.
    /// </summary>
    public void CancelAllNotification(bool flag)
    {
        LocalNotifications.CancelAll();
    }
}
