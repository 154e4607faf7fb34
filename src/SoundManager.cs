/// <summary>
/// Sound of the game: effects (Fx) and background music (Bgm).
/// A plain stand-in for audio: it keeps what is playing and plays nothing.
/// </summary>
public class SoundManager
{
    public SoundManager()
    {
        Fx = new SFXPlayer();
        Bgm = new BGMPlayer();
    }

    public SFXPlayer Fx { get; private set; }

    public BGMPlayer Bgm { get; private set; }
}
