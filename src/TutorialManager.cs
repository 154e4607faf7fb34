using System;

/// <summary>
/// Runs the lobby tutorial while UserProperty.Tutorial is below its last step (200).
/// </summary>
public class TutorialManager
{
    const int completeStep = 200;

    /// <summary>
    /// The last lesson is the free auto production boost, offered until step 130: once the boost
    /// has been used, the tutorial is complete.
    /// </summary>
    public void RunTutorial()
    {
        UserProperty up = App.Instance.UserProperty;

        if (up.CoolTimeDic[eCoolTime.AutoProductFreeBoost] != DateTime.MinValue)
            up.Tutorial = completeStep;
    }
}
