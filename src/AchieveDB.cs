/// <summary>
/// One achievement: its goal, the text id of its description ({0} = goal) and its gem reward.
/// </summary>
public class AchieveDB
{
    public long Count;
    public int DiscriptStringID;
    public int GemReward;
}
