/// <summary>
/// One monster of GameData.MonsterDic; only its key, the monster id (2001-2999 normal, 3001 and
/// up bosses), is used.
/// </summary>
public class MonsterDB
{
}
