/// <summary>
/// The auto production offer; only its page argument is used, as the target carried by
/// WatchADPage.GoArg.AnotherGoArg.
/// </summary>
public class AUTO_PRODUCE_UI
{
    public class GoArg
    {
        public eProductFirmType Target;
    }
}
