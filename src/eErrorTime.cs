/// <summary>
/// State of the time check (App.TimeErrorCode): Unknown until the time is checked.
/// </summary>
public enum eErrorTime
{
    Unknown,
    None
}
