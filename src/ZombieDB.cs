/// <summary>
/// One creature type (GameData.ZombieDic, keyed by type id).
/// </summary>
public class ZombieDB
{
    /// <summary>
    /// Gold per dispatched minute.
    /// </summary>
    public long Dispatch1mReward;
    /// <summary>
    /// Gold charged for merging two of this type.
    /// </summary>
    public long CompositeCost;
    /// <summary>
    /// Gems given when this type is made for the first time.
    /// </summary>
    public int FirstCompositeReward;
    /// <summary>
    /// Indexed by level; the last entry is the maximum level.
    /// </summary>
    public ZombieLevelDB[] LevelProperty;
}
