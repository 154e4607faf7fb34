/// <summary>
/// One account level: the reward for reaching it and the experience to leave it.
/// </summary>
public class AccountDB
{
    public long Gold;
    public int Gem;
    public long EXP;
}
