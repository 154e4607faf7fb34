/// <summary>
/// Battle research factors: the *Gold ones are bought with gold, the rest with gems.
/// </summary>
public enum eBattleFirmType
{
    AttackPowerGold,
    CriticalChanceGold,
    CriticalRatioGold,
    AddGoldGold,
    AttackPowerGem,
    CriticalChanceGem,
    CriticalRatioGem,
    AddGoldGem,
    ReduceAutoAttackGem
}
