/// <summary>
/// A library reward for one creature type or monster.
/// </summary>
public class RewardDB
{
    public long Gold;
    public int Gem;
}
