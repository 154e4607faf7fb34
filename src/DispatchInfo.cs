using System;

/// <summary>
/// The running or last dispatch (UserProperty.Dispatch).
/// </summary>
public class DispatchInfo
{
    public bool IsDispatched { get; set; }
    /// <summary>
    /// Minutes of the trip.
    /// </summary>
    public int Duration { get; set; }
    public DateTime ScheduledFinishTime { get; set; }
    public DateTime LastFinishTime { get; set; }
    /// <summary>
    /// Gold paid when the trip ends.
    /// </summary>
    public long GoldReward { get; set; }
}
