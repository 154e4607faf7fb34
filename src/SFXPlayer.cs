/// <summary>
/// Sound effects. A plain stand-in for audio: it keeps the last effect asked for and plays nothing.
/// </summary>
public class SFXPlayer
{
    public float Volumn { get; set; } = 1f;

    public string LastPlayed { get; private set; }

    public void Play(eSFXType type, string clipName, float delay = 0, bool flag = false)
    {
        LastPlayed = clipName;
    }
}
