using Device;

/// <summary>
/// App events reported to the Facebook app-event logger.
/// </summary>
public class FBAppEventManager
{
    public enum EventName
    {
        AchievedLevel
    }

    public void LogAppEvent(EventName name)
    {
        AppEventLog.Log(name.ToString());
    }
}
