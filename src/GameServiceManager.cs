using System;
using GameServices;

/// <summary>
/// Game service (sign-in, leaderboard, achievements) through the platform's game service.
/// </summary>
public class GameServiceManager
{
    public enum ServiceType
    {
        Leaderboard,
        Acheivement
    }

    private bool isSignedIn;

    /// <summary>
    /// isSilent: the title's automatic sign-in; the platform stand-in answers the same either way.
    /// </summary>
    public void SignIn(Action<bool> onResult, bool isSilent)
    {
        PlatformGameService.SignIn((isSuccess) =>
        {
            isSignedIn = isSuccess;
            onResult(isSuccess);
        });
    }

    /// <summary>
    /// Asks the platform for the player's achievement list once signed in.
    /// </summary>
    public void LoadAcheivementList()
    {
        if (isSignedIn)
        {
            PlatformGameService.LoadAchievements();
        }
    }

    /// <summary>
    /// Opens the service's screen, signing in first when needed.
    /// </summary>
    public void OpenGameServiceUI(ServiceType type)
    {
        if (!isSignedIn)
        {
            SignIn((isSuccess) =>
            {
                if (isSuccess)
                {
                    OpenGameServiceUI(type);
                }
            }, false);
            return;
        }

        if (type == ServiceType.Leaderboard)
        {
            PlatformGameService.ShowLeaderboardUI();
        }
        else
        {
            PlatformGameService.ShowAchievementsUI();
        }
    }
}
