/// <summary>
/// Achievements; each value is the text id of its name (the description id is in AchieveDB).
/// </summary>
public enum eAchieveItem
{
    PlayTime = 700010,
    SpendGold = 700020,
    SpendCandy = 700030
}
