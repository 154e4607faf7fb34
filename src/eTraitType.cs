/// <summary>
/// Creature traits. A value is the text id of the trait's name and value + 1 that of its
/// description. None is skipped when drawing; NoTrait (a creature below level 101) comes after
/// Death, the last trait that can be drawn.
/// </summary>
public enum eTraitType
{
    None = 0,
    Power = 600010,
    Critical = 600020,
    Greed = 600030,
    Swift = 600040,
    Death = 600050,
    NoTrait = 600900
}
