/// <summary>
/// Auto attack time reduction (percent) at one level, and the gems for the next level.
/// </summary>
public class AutoAttackTimeDB
{
    public float ReduceRatio;
    public long GemCost;
}
