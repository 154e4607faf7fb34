/// <summary>
/// A creature type's values at one level.
/// </summary>
public class ZombieLevelDB
{
    /// <summary>
    /// Gold to rise from this level to the next.
    /// </summary>
    public long LevelUpCost;
    public float AttackPower;
    public int AttackCount;
}
