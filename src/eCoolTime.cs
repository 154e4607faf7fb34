/// <summary>
/// Keys of UserProperty.CoolTimeDic, whose values are end times (DateTime.MinValue = never used).
/// </summary>
public enum eCoolTime
{
    ADGoldBuff,
    ADAttBuff,
    ADSpeedBuff,
    ADCandy,
    Overload,
    ShowdownClose,
    AutoProductFreeBoost
}
