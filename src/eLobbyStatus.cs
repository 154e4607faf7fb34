/// <summary>
/// Lobby bonuses of GameData.LobbyStatusDic; each is given by the eInvention of the same name.
/// </summary>
public enum eLobbyStatus
{
    AddAccountLvReward,
    AddDispatchReward,
    DiscountComposite
}
