/// <summary>
/// One trait: its weight when drawn and its value per grade (level / 100, 0 to 10).
/// </summary>
public class TraitDB
{
    public int PickChance;
    public float[] LevelFactor;
}
