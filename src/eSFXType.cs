/// <summary>
/// Sound effect kinds; UI, value 0, is the only one.
/// </summary>
public enum eSFXType
{
    UI
}
