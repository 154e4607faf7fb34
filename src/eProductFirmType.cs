/// <summary>
/// Production research factors (Overload is a timed boost, not a level).
/// </summary>
public enum eProductFirmType
{
    MaxZombieInven,
    NewbieReduceProductTime,
    MaxNewbieStack,
    AutoProductTime,
    AutoCompositeTime,
    DeadlyMachineUpgrade,
    UpgradeChance,
    Overload
}
