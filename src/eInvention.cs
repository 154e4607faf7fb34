/// <summary>
/// Inventions; each value is the text id of its name, and each raises the eLobbyStatus of the
/// same name.
/// </summary>
public enum eInvention
{
    AddAccountLvReward = 510010,
    AddDispatchReward = 510020,
    DiscountComposite = 510030
}
