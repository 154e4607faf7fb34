/// <summary>
/// Screen proportion: Wide18_9 for 18:9 and longer screens, Wide3_4 for 4:3 ones.
/// </summary>
public enum eScreenType
{
    Normal,
    Wide18_9,
    Wide3_4
}
