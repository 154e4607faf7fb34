/// <summary>
/// Production research at one level: its value (count, seconds, grade or chance) and the gems for
/// the next level.
/// </summary>
public class ProductFirmDB
{
    public float Value;
    public long GemCost;
}
