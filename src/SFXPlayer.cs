/// <summary>
/// Sound effects. A plain stand-in for audio: it plays nothing.
/// </summary>
public class SFXPlayer
{
    public float Volumn { get; set; } = 1f;

    public void Play(eSFXType type, string clipName, float delay = 0, bool flag = false)
    {
    }
}
