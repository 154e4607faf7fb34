/// <summary>
/// Background music. A plain stand-in for audio: it keeps the paused and loop state, plays nothing.
/// </summary>
public class BGMPlayer
{
    public bool IsPaused { get; private set; }

    public bool Loop { get; set; }

    public void Pause(float fadeTime)
    {
        IsPaused = true;
    }

    public void Resume(float fadeTime)
    {
        IsPaused = false;
    }

    public void Change(string songName, float songToPlayFadeOutTime = 0, bool loop = true)
    {
        Loop = loop;
        IsPaused = false;
    }
}
