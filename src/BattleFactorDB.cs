/// <summary>
/// Battle research values (in percent) at one level, and the price of the next level: Cost in
/// gold for the gold table, GemCost in gems for the gem table.
/// </summary>
public class BattleFactorDB
{
    public float AddAttackPowerRatio;
    public float CriticalChance;
    public float CriticalRatio;
    public float AddMoney;
    public long Cost;
    public long GemCost;
}
