/// <summary>
/// The game's scenes, in order: Title 0, Lobby 1, Battle 2.
/// </summary>
public enum eScene
{
    Title,
    Lobby,
    Battle
}
