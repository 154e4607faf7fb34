/// <summary>
/// One candy pack of the shop (GameData.CandyShopDic, keyed by store product id).
/// </summary>
public class CandyShopDB
{
    public int GoodsCount;
    public int GoodsBonusCount;
    public long GoldBonusCount;
}
