/// <summary>
/// What a rewarded ad is watched for.
/// </summary>
public enum eRewardAD
{
    BuffGold,
    BuffAtt,
    BuffSpeed,
    GetCandy,
    LevelUpBonus
}
