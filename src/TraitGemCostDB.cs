/// <summary>
/// Gems to reroll a trait at one grade (level / 100).
/// </summary>
public class TraitGemCostDB
{
    public int GemCost;
}
