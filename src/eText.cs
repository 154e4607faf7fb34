/// <summary>
/// Notices shown by LanguageManager.Indexing; each value is its text id in Language.json.
/// </summary>
public enum eText
{
    ThisNotInNewbieTime = 1000301,
    MaxInventoryZombieNoti = 1000302,
    InventionMaxNoti = 1000303
}
