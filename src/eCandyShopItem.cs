/// <summary>
/// The ad offers of the candy shop, in the order of UICandyShop.Item (0 gold, 1 attack, 2 speed, 3 candy).
/// </summary>
public enum eCandyShopItem
{
    ADGoldBuff,
    ADAttackBuff,
    ADSpeedBuff,
    ADGetCandy
}
